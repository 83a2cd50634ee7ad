// Stand-in for the NGUI asset's NGUIText: the text helper; here only its alignment kinds.
public static class NGUIText
{
	/// <summary>
	/// NGUI also has Justified, which this stub leaves out.
	/// </summary>
	public enum Alignment { Automatic, Left, Center, Right }
}
