// Stand-in for the NGUI asset's UILabel: a widget showing text. It keeps the text and its settings;
// the printed size is an estimate (a full-width character is fontSize wide, an ASCII one half that).
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	// フォントのテクスチャが作り直された時に呼ばれる（描画しないので呼ばれることはない）
	public static System.Action TextureRebuildCallback;

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; FitSize(); }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; FitSize(); }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; FitSize(); }
	}

	public Vector2 printedSize { get { return Measure(); } }

	// Resize* の時は、文字列に合わせて大きさを変える
	void FitSize()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		Vector2 size = Measure();
		if (mOverflow == Overflow.ResizeFreely) width = Mathf.CeilToInt(size.x);
		height = Mathf.CeilToInt(size.y);
	}

	// [b] や [ff0000] などの書式記号を除いて、行ごとに幅を測る（ResizeFreely 以外は幅で折り返す）
	Vector2 Measure()
	{
		string plain = Regex.Replace(mText, @"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bius]|/?su[bp])\]", "");
		float maxWidth = mOverflow == Overflow.ResizeFreely ? float.MaxValue : width;
		float widest = 0f;
		int lines = 0;
		foreach (string line in plain.Split('\n'))
		{
			float w = 0f;
			lines++;
			foreach (char c in line)
			{
				float cw = c < 0x80 ? mFontSize * 0.5f : mFontSize;
				if (w + cw > maxWidth && w > 0f)
				{
					widest = Mathf.Max(widest, w);
					w = 0f;
					lines++;
				}
				w += cw;
			}
			widest = Mathf.Max(widest, w);
		}
		return new Vector2(widest, lines * mFontSize);
	}
}
