// Stand-in for the NGUI asset's UIScrollView: a panel whose content is dragged. No finger drags it
// here (widgets have no shapes); the code moves it with SetDragAmount and springs.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	enum Movement { Horizontal, Vertical, Unrestricted }

	[SerializeField] Movement mMovement = Movement.Horizontal;

	public Vector3 currentMomentum = Vector3.zero;
	public bool isDragging { get { return false; } }
	public bool canMoveHorizontally { get { return mMovement != Movement.Vertical; } }
	public bool canMoveVertically { get { return mMovement != Movement.Horizontal; } }

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	// 中身の左上 (0, 0) から右下 (1, 1) のどこを見せるかを決めて、パネルを動かす
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		// In this stub the updateScrollbars argument is ignored and no spring is stopped first,
		// unlike NGUI, which disables the spring and updates the scrollbars when asked.
		UIPanel panel = GetComponent<UIPanel>();
		Transform pt = panel.cachedTransform;
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return;

		// パネルから見た中身の範囲
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, 0f);
		foreach (UIWidget w in widgets)
		{
			Vector3 c = pt.InverseTransformPoint(w.transform.position);
			min = Vector3.Min(min, c - new Vector3(w.width * 0.5f, w.height * 0.5f, 0f));
			max = Vector3.Max(max, c + new Vector3(w.width * 0.5f, w.height * 0.5f, 0f));
		}

		Vector2 view = panel.GetViewSize();
		float cx = Mathf.Lerp(min.x + view.x * 0.5f, max.x - view.x * 0.5f, x);
		float cy = Mathf.Lerp(max.y - view.y * 0.5f, min.y + view.y * 0.5f, y);
		Vector2 offset = panel.clipOffset;
		Vector3 move = new Vector3(canMoveHorizontally ? cx - offset.x : 0f, canMoveVertically ? cy - offset.y : 0f, 0f);
		pt.localPosition -= move;
		panel.clipOffset = new Vector2(offset.x + move.x, offset.y + move.y);
	}
}
