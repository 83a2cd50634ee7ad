/*
 * Gacha history screen with navigation only: the back button returns to the previous scene and the
 * home button loads HomeMenu. Opening runs an empty setup and marks the menu initialized.
 */
using UnityEngine;
using System.Collections;

public class GachaHistoryMenu : UIBase {

	public override IEnumerator OnOpenUI() {
		base.OnOpenUI();
		InitMenu();
		Initialized = true;
		yield break;
	}

	protected override void Start() {
		base.Start();
	}

	protected override void Update() {
	
	}


	/// <summary>
	/// メニューの初期化
	/// </summary>
	private void InitMenu() {

	}

	/// <summary>
	/// 戻るボタンのクリックイベント
	/// </summary>
	public void OnClickedBackButton() {
		UIManager.PrevScene();
	}

	/// <summary>
	/// ホームボタンのクリックイベント
	/// </summary>
	public void OnClickedHomeButton() {
		UIManager.NextScene("HomeMenu");
	}
}
