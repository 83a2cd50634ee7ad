/*
 * On click, centers this item in the nearest parent UICenterOnChild when that component is
 * enabled, and does nothing when it is disabled. With no UICenterOnChild, it springs a clipped
 * parent panel so the item sits at the panel's center, keeping the current x or y on any axis the
 * scroll view cannot move.
 */
using UnityEngine;

public class QuestSliderContentClick : MonoBehaviour
{
	#region MonoBehaviourMethod
	#endregion
	#region CallBackMethod

	public void OnClick()
	{
		var centerOnChild = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		var panel = NGUITools.FindInParents<UIPanel>(gameObject);

		if (centerOnChild != null)
		{
			if (centerOnChild.enabled)	{ centerOnChild.CenterOn(transform);}
		}
		else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
		{
			var drag = panel.GetComponent<UIScrollView>();
			var target = -panel.cachedTransform.InverseTransformPoint(transform.position);
			if (!drag.canMoveHorizontally) target.x = panel.cachedTransform.localPosition.x;
			if (!drag.canMoveVertically) target.y = panel.cachedTransform.localPosition.y;
			SpringPanel.Begin(panel.cachedGameObject, target, 6f);
		}
  	}
	#endregion

}
