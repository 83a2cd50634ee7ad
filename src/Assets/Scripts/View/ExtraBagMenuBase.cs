/*
 * Drives one confirmation dialog for enlarging the bag, shown in one of three layouts.
 * InitializeMenu sets the texts, positions and button handlers for the chosen layout. The Check
 * layout's confirm button loads a second instance of this overlay and, through the Finish load
 * callback, switches that instance to the Finish layout. The Insufficient layout offers a jump to
 * the shop scene instead. Every wired button ends by closing or destroying the overlay named
 * "Overlay".
 */
using UnityEngine;
using System.Collections;

public class ExtraBagMenuBase : UIBase {

	[SerializeField] UILabel _TitleLabel;
	[SerializeField] UILabel _Label;
	[SerializeField] UILabel _SizeLabel;
	[SerializeField] UISprite _SpriteL;
	[SerializeField] UISprite _SpriteR;
	[SerializeField] UILabel _LabelL;
	[SerializeField] UILabel _LabelR;

	public enum SettingUIType {
		Check,
		Finish,
		Insufficient,
	}
	private SettingUIType _UIType;
	public override IEnumerator OnOpenUI ()
	{
		// Marks the menu ready before handing back the base opening routine.
		Initialized = true;
		return base.OnOpenUI ();
	}

	// Use this for initialization
	protected override void Start () {
		base.Start ();
	}

	/// <summary>
	/// Each case clears a button's onClick list before adding its handler, so calling this again on
	/// the same instance replaces the handler rather than stacking a second one.
	/// </summary>
	public void InitializeMenu( SettingUIType setUIType) {
		_UIType = setUIType;
		int extraBagCost = 0;
		int useMagicStone = 0;
		// This is the sum of the two locals above: 30 held plus a cost of 5 would give 35. It
		// appears only in the Finish text.
		int afterMagicStone = useMagicStone + extraBagCost;
		int nowbackMaxSize = 0;
		int controlableCount = 0;
		// The bag limit after expanding is the current maximum plus the added count: 100 + 20
		// shows 120 in both _Label and _SizeLabel.
		int aftersizeCount = nowbackMaxSize + controlableCount;
		// EventDelegate finds its handler by the methodName string, so renaming an OnClick method
		// breaks the wiring without any compile error.
		EventDelegate ev_1 = new EventDelegate ();
		EventDelegate ev_2 = new EventDelegate ();
		switch (_UIType) {
		case SettingUIType.Check:
			_TitleLabel.text = "カバンを拡張する";
			_Label.fontSize = 30;
			_Label.height = 400;
			_Label.text = "魔光石を" + extraBagCost + "個使って\nカバンの所持上限を拡張しますか？\n\n[b]カバン上限：" + nowbackMaxSize + "->→[00000000]"
					+ aftersizeCount + "[-][/b]\n\n[ffffffff]所持魔光石：" + useMagicStone;
			_LabelL.text = "拡張する";
			_LabelR.text = "やめる";
			_SizeLabel.transform.localPosition = new Vector3( 160f, 28f, 0f );
			_SizeLabel.fontSize = 55;
			_SizeLabel.text = "[b][ff0000ff]" + aftersizeCount + "[-][/b]";
			_SpriteL.transform.localPosition = new Vector3(-150f, -230f, 0f);
			_SpriteR.transform.localPosition = new Vector3(150f, -230f, 0f);
			_SpriteL.gameObject.GetComponent<UIButton>().onClick.Clear();
			ev_1.target = this;
			ev_1.methodName = "OnClickExtraBagFinishButton";
			_SpriteL.gameObject.GetComponent<UIButton>().onClick.Add( ev_1 );
			_SpriteR.gameObject.GetComponent<UIButton>().onClick.Clear();
			ev_2.target = this;
			ev_2.methodName = "OnClickDestroyButton";
			_SpriteR.gameObject.GetComponent<UIButton>().onClick.Add( ev_2 );
			break;
		case SettingUIType.Finish:
			_TitleLabel.text = "購入完了";
			_Label.fontSize = 50;
			_Label.height = 400;
			_Label.text = "魔光石を" + extraBagCost + "個使って\nカバンの所持上限が増えました\n\n[b]カバン上限：" + nowbackMaxSize + "->→[00000000]"
					+ aftersizeCount + "[-][/b]\n\n[ffffffff]所持魔光石：" + useMagicStone + "->→[00ffffff]" + afterMagicStone + "[-]";
			_LabelL.text = "閉じる";
			_SizeLabel.transform.localPosition = new Vector3( 160f, 28f, 0f );
			_SizeLabel.fontSize = 55;
			_SizeLabel.text = "[b][ff0000ff]" + aftersizeCount + "[-][/b]";
			_SpriteL.gameObject.GetComponent<UIButton>().onClick.Clear();
			ev_1.target = this;
			ev_1.methodName = "OnClickDestroyButton";
			_SpriteL.gameObject.GetComponent<UIButton>().onClick.Add( ev_1 );
			// Finish shows a single close button, so the right button is hidden rather than
			// rewired.
			_SpriteR.gameObject.SetActive(false);
			break;
		case SettingUIType.Insufficient:
			_TitleLabel.text = "魔光石が足りません";
			_Label.height = 400;
			_Label.text = "必要な魔光石が足りません\n魔光石を購入しますか？\n\n[b]所持魔光石：" + useMagicStone + "[/b]";
			_LabelL.text = "購入する";
			_LabelR.text = "やめる";
			// The size readout is hidden because this layout shows no new limit.
			_SizeLabel.gameObject.SetActive(false);
			_SpriteL.transform.localPosition = new Vector3(-150f, -230f, 0f);
			_SpriteR.transform.localPosition = new Vector3(150f, -230f, 0f);
			_SpriteL.gameObject.GetComponent<UIButton>().onClick.Clear();
			ev_1.target = this;
			ev_1.methodName = "OnClicGoStoneShopButton";
			_SpriteL.gameObject.GetComponent<UIButton>().onClick.Add( ev_1 );
			_SpriteR.gameObject.GetComponent<UIButton>().onClick.Clear();
			ev_2.target = this;
			ev_2.methodName = "OnClickDestroyButton";
			_SpriteR.gameObject.GetComponent<UIButton>().onClick.Add( ev_2 );
			break;
		default:
			break;
		}
	}
	public void OnClickExtraBagFinishButton() {
		// Loads a fresh instance of this prefab as the overlay and passes Finish as the callback
		// that receives it.
		UIManager.LoadOverlay( "ExtraBagMenuBase", "Overlay", Finish, false );
	}
	public void OnClicGoStoneShopButton() {
		UIManager.DestroyOverlay("Overlay");
		UIManager.NextScene("ShopMenu", true, false, null);
	}
	public void OnClickCancelButton() {
		UIManager.CloseOverlay("Overlay");
	}
	public void OnClickDestroyButton() {
		UIManager.DestroyOverlay("Overlay");
	}
	/// <summary>
	/// The menu argument is the newly loaded overlay, not this object. A null argument is ignored.
	/// </summary>
	public void Finish( UnityEngine.GameObject menu ) {
		if( menu != null) {
			menu.GetComponent<ExtraBagMenuBase>().InitializeMenu( SettingUIType.Finish );
		} 
	}
	public void Insufficient( UnityEngine.GameObject menu ) {
		if( menu != null) {
			menu.GetComponent<ExtraBagMenuBase>().InitializeMenu( SettingUIType.Insufficient );
		} 
	}
}
