/*
 * A confirmation dialog shown before a gacha draw. Setting layout rewrites the title, body and
 * button texts for a single or ten-draw, with or without enough stones. The positive button then
 * destroys the overlay and, for the two affordable layouts only, opens GachaAnimationMenu and
 * hands it the layout through callBackFunc.
 */
using UnityEngine;
using System.Collections;

public class GachaCheckMenu : UIBase {

	public enum LayoutMode {
		// 単発レイアウト
		SINGLE_GACHA = 0,
		// 10連レイアウト
		MULTIPLE_GACHA = 1,
		// 単発レイアウト（召喚石が足りないver）
		SINGLE_GACHA_NO_ENOUGH = 2,
		// 10連レイアウト（召喚石が足りないver）
		MULTIPLE_GACHA_NO_ENOUGH = 3,
	}

	[ SerializeField ]
	private UILabel titleLabel;

	[ SerializeField ]
	private UILabel textLabel;

	[ SerializeField ]
	private UILabel positiveLabel;

	[ SerializeField ]
	private UILabel negativeLabel;

	private LayoutMode _layout;
	public LayoutMode layout {
		get { return this._layout; }
		// The serialized labels must be assigned before this setter runs. A value outside the enum
		// leaves the texts unchanged.
		set {
			this._layout = value;
			switch (this._layout) {
			case LayoutMode.SINGLE_GACHA:
				titleLabel.text = "単発召喚";
				textLabel.text = "魔光石を５個消費して\nガチャを回しますか？\n(所持魔光石：９９９個)";
				positiveLabel.text = "はい";
				negativeLabel.text = "いいえ";
				break;
			case LayoutMode.MULTIPLE_GACHA:
				titleLabel.text = "１０連召喚";
				textLabel.text = "魔光石を５０個消費して\nガチャを回しますか？\n(所持魔光石：９９９個)";
				positiveLabel.text = "はい";
				negativeLabel.text = "いいえ";
				break;
			case LayoutMode.SINGLE_GACHA_NO_ENOUGH:
				titleLabel.text = "単発召喚";
				textLabel.text = "ガチャに必要な魔光石が足りません\n魔光石を購入しますか？\n(所持魔光石：９９９個)";
				positiveLabel.text = "購入する";
				negativeLabel.text = "いいえ";
				break;
			case LayoutMode.MULTIPLE_GACHA_NO_ENOUGH:
				titleLabel.text = "１０連召喚";
				textLabel.text = "ガチャに必要な魔光石が足りません\n魔光石を購入しますか？\n(所持魔光石：９９９個)";
				positiveLabel.text = "購入する";
				negativeLabel.text = "いいえ";
				break;
			default:
				break;
			}
		}
	}

	public override IEnumerator OnOpenUI ()
	{
		base.OnOpenUI ();
		InitMenu ();
		Initialized = true;
		yield break;
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	protected override void Update () {	
	}

	private void InitMenu() {
	}

	public void OnClickedPositiveButton() {
		UIManager.DestroyOverlay("Overlay");
		// For the two NO_ENOUGH layouts the dialog is destroyed with no scene change.
		if (this.layout == GachaCheckMenu.LayoutMode.SINGLE_GACHA || this.layout == GachaCheckMenu.LayoutMode.MULTIPLE_GACHA) {
			UIManager.NextScene("GachaAnimationMenu", true, false, callBackFunc);
		}
	}
	
	public void OnClickedNegativeButton() {
		UIManager.CloseOverlay("Overlay");
	}

	/// <summary>
	/// Scene-load callback that copies the current layout into the new GachaAnimationMenu as its
	/// gachaMode.
	/// </summary>
	public void callBackFunc( UIBase obj ) {
		obj.GetComponent<GachaAnimationMenu>().gachaMode = this.layout;
	}
}
