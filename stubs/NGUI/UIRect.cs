// Stand-in for the NGUI asset's UIRect: the base of widgets and panels (alpha, a rectangle, anchors).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// アンカーの一辺（コードが触るのは absolute だけ）
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint bottomAnchor = new AnchorPoint();

	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }

	public abstract float alpha { get; set; }

	public abstract void SetRect(float x, float y, float width, float height);
}
