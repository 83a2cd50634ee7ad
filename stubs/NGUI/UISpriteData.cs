// Stand-in for the NGUI asset's UISpriteData: one sprite's entry in an atlas.
public class UISpriteData
{
	public int width;
	public int height;
}
