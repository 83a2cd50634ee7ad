// Stand-in for the NGUI asset's UISprite: a sprite of an atlas, named by spriteName.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas { get; set; }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	// アトラスの中身（絵）は無いので、スプライトの大きさはウィジェット自身の大きさとする
	public UISpriteData GetAtlasSprite()
	{
		UISpriteData data = new UISpriteData();
		data.width = width;
		data.height = height;
		return data;
	}
}
