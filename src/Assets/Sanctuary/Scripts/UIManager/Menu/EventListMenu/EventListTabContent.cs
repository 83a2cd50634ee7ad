/*
 * Tab click handler: shrinks the previously centred tab, enlarges and centres this one, then
 * raises the tab barrier unless this tab was already the selected one.
 */
using UnityEngine;

public class EventListTabContent : MonoBehaviour
{
	#region Serialize
	[SerializeField] private EventListMenu eventListMenu;
	#endregion

	#region
	void Start()
	{
	}

	void Update()
	{
	}
	#endregion
	#region CallBackMethod

	//タブ選択時
	public void OnClick()
	{
			//アニメーション
		eventListMenu.prevCenterObject.GetComponent<TweenScale>().PlayReverse();
		// The old tab's reverse tween has to play before this reassignment, or the previous tab
		// would stay enlarged.
		eventListMenu.prevCenterObject = gameObject;
		eventListMenu.prevCenterObject.GetComponent<TweenScale>().PlayForward();
		eventListMenu.MoveCenter(eventListMenu.prevCenterObject.transform); //真ん中の移動
		string objectName = gameObject.name;
		if (EventListMenu.prevSelectTabName == objectName)
			return;

		eventListMenu.tabBarrier.SetActive(true);
	}

	#endregion
}
