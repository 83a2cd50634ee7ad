/*
 * Mission screen whose two buttons open MissionRewardMenu or MissionRewardAllMenu on the Overlay
 * layer, without a sound and without closing this screen.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ミッション画面（ホームのミッションボタンから）。受け取り・一括受け取りのボタンで報酬のオーバーレイを開く
/// </summary>
public class MissionMenu : UIBase
{
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		Initialized = true;
		yield break;
	}

	public void OnClickedReceiveButton()
	{
		UIManager.LoadOverlay("MissionRewardMenu", "Overlay");
	}

	public void OnClickedReceiveAllButton()
	{
		UIManager.LoadOverlay("MissionRewardAllMenu", "Overlay");
	}
}
