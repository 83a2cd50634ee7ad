/*
 * Tab buttons for the event menu. Each plays the select sound, then rebuilds its list through
 * EventListMenu unless the static tabNumBer shows that tab (0 in-session, 1 friend, 2 limited) is
 * already current.
 */
using UnityEngine;

public class EventListTab : MonoBehaviour
{
	#region Serialize
	[SerializeField] private EventListMenu eventListMenu;
	#endregion

	#region MonoBehaviourMethod
	void Start()
	{
	}

	void Update()
	{
	}
	#endregion

	#region CallBackMethod

	//インセッションボタン
	public void OnClickInSessionButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select);
		if (EventListMenu.tabNumBer == 0)
			return;
		eventListMenu.CreateInsessionList();
	}

	//フレンドリストボタン
	public void OnClickFriendListButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select);
		if (EventListMenu.tabNumBer == 1)
			return;
 		eventListMenu.CreateFriendList();
	}

	//期間限定イベントボタン
	public void OnClickLimitedEventButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select);
		if (EventListMenu.tabNumBer == 2)
			return;
		eventListMenu.CreateLimitedEventList();
	}

	#endregion
}
