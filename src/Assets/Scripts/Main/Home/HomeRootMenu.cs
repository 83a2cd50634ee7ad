/*
 * Home menu hub. Each button plays the decide sound, closes this overlay and opens another one in
 * the Overlay layer: a named menu, or ResponseMenuBase set up for Help or Rule. Close only plays
 * the cancel sound and closes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ホームの「メニュー」（ユーザー情報・設定・ヘルプ・規約・シリアルコード・クレジットへの入り口）
/// </summary>
public class HomeRootMenu : UIBase
{
	/// <summary>
	/// シリアルコードボタンを出すか（審査版では出さない）
	/// </summary>
	public static bool IsDispSerialButton = false;

	[SerializeField]
	private GameObject serialCodeButton;

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		GetComponent<UIPanel>().depth = 91;
		// The static flag is read only when the menu opens, so it has to be set beforehand;
		// changing it later does not affect a menu that is already open.
		serialCodeButton.SetActive(IsDispSerialButton);
		Initialized = true;
		yield break;
	}

	private void OpenMenu(string menuName)
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		// This menu is closed before the next one loads into the same Overlay layer.
		UIManager.CloseOverlay("Overlay");
		UIManager.LoadOverlay(menuName, "Overlay");
	}

	private void OpenResponseMenu(ResponseMenuBase.ResponseUIType uiType)
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		UIManager.CloseOverlay("Overlay");
		UIManager.LoadOverlay("ResponseMenuBase", "Overlay", (GameObject menu) => {
			// The callback runs on the loaded menu and hands InitializeMenu that menu's own panel
			// depth plus one.
			menu.GetComponent<ResponseMenuBase>().InitializeMenu(uiType, menu.GetComponent<UIPanel>().depth + 1);
		});
	}

	public void OnClickedUserInfoButton()	{ OpenMenu("UserInfoMenu"); }
	public void OnClickedSettingButton()	{ OpenMenu("SettingMenu"); }
	public void OnClickedSerialCodeButton()	{ OpenMenu("SerialCodeMenu"); }
	public void OnClickedCreditButton()		{ OpenMenu("CreditMenu"); }
	public void OnClickedHelpButton()		{ OpenResponseMenu(ResponseMenuBase.ResponseUIType.Help); }
	public void OnClickedRuleButton()		{ OpenResponseMenu(ResponseMenuBase.ResponseUIType.Rule); }

	public void OnClickedCloseButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		UIManager.CloseOverlay("Overlay");
	}
}
