/*
 * Overlay that warns the player lacks stones for a pull. Both buttons close the overlay, and the
 * negative one also returns to GachaTopMenu.
 */
using UnityEngine;
using System.Collections;

public class GachaResultWorningMenu : UIBase {
	[SerializeField] private UILabel textLabel = null;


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
	/// Yesボタンのクリックイベント
	/// </summary>
	public void OnClickedPositiveButton() {
		UIManager.CloseOverlay("Overlay");
	}

	//No
	public void OnClickedNegativeButton() {
		UIManager.CloseOverlay("Overlay");
		UIManager.NextScene("GachaTopMenu");
	}

	public void setGachaCost(int costNum, int myStoneNum = 0) {
		string text = "魔光石が{0}こ不足しています。\n魔光石を購入しますか？\n(所持魔光石：{1}個)";
		// Shows the shortfall and the held count. For example, a cost of 5 with 2 held shows 3
		// missing. With myStoneNum left at 0, the whole cost counts as missing.
		textLabel.text = string.Format(text, costNum - myStoneNum, myStoneNum);
	}
}
