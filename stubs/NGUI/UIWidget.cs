// Stand-in for the NGUI asset's UIWidget: a drawable rectangle that keeps its color, alpha, depth,
// size and pivot. Nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] Pivot mPivot = Pivot.Center;
	UIDrawCall mDrawCall;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = value; } }
	public virtual int height { get { return mHeight; } set { mHeight = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }

	public Material material { get; set; }

	// 描画はしないが、パネルが作るドローコールの代わりに、ウィジェットのマテリアルを持たせて返す
	public UIDrawCall drawCall
	{
		get
		{
			if (mDrawCall == null) mDrawCall = new UIDrawCall();
			mDrawCall.dynamicMaterial = material;
			return mDrawCall;
		}
	}

	// 左下隅 (x, y) と大きさで矩形を決める。位置はピボットに合わせて置く
	public override void SetRect(float x, float y, float width, float height)
	{
		this.width = Mathf.RoundToInt(width);
		this.height = Mathf.RoundToInt(height);
		int p = (int)mPivot;
		float px = (p % 3) * 0.5f;
		float py = 1f - (p / 3) * 0.5f;
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(x + px * width, y + py * height, pos.z);
	}

	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null) box.size = new Vector3(width, height, box.size.z);
	}

	/// <summary>
	/// In this stub this does nothing, unlike NGUI, which snaps the widget to whole pixels.
	/// </summary>
	public virtual void MakePixelPerfect() { }
}
