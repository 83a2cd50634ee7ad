// Stand-in for the NGUI asset's UICenterOnChild: springs the scroll view so that a child of this
// object comes to the middle of the view, and remembers that child.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	public void CenterOn(Transform target)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null || target == null) return;
		mCenteredObject = target.gameObject;

		// パネルから見た子の位置と、見えている範囲の中心との差だけパネルを動かす
		Transform pt = panel.cachedTransform;
		Vector3 local = pt.InverseTransformPoint(target.position);
		Vector2 center = panel.clipOffset;
		Vector3 offset = new Vector3(local.x - center.x, local.y - center.y, 0f);
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		if (sv != null && !sv.canMoveHorizontally) offset.x = 0f;
		if (sv != null && !sv.canMoveVertically) offset.y = 0f;
		// The strength is fixed at 8, while NGUI reads its springStrength field.
		SpringPanel.Begin(panel.cachedGameObject, pt.localPosition - offset, 8f);
	}
}
