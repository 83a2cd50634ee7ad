/// <summary>
/// クリップボード（コピーした文字列を持つ）
/// </summary>
public class ClipBoard
{
	/// <summary>
	/// Holds only the most recent export, and is null before any export.
	/// </summary>
	public static string Text { get; private set; }

	public static void ExportString(string str)
	{
		Text = str;
	}
}
