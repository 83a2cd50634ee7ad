// Stand-in for the NGUI asset's UIPanel: a group of widgets with a depth, an alpha and a clip region
// that can be offset (scroll views move the panel and shift the offset the other way).
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] int mSortingOrder;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	// クリップ範囲（中心 x, y と大きさ z, w）
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	public Vector2 GetViewSize()
	{
		if (clipping == UIDrawCall.Clipping.None) return new Vector2(Screen.width, Screen.height);
		return new Vector2(mClipRange.z, mClipRange.w);
	}

	public override void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}
}
