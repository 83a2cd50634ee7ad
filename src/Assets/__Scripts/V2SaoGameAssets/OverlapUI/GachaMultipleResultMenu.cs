/*
 * Shows each character from a multiple pull as an icon grid, then leads on to GachaTopMenu when
 * closed. The data arrives through the static MajinDataArray, which the caller sets before the
 * scene change. Clicking an icon opens a detail overlay for the index encoded in the icon's name.
 * Closing may show the overflow popup and then waits for PopupEnd to clear the static
 * IsOverflowPopup flag. GachaAnimationMenu shares the static popup members.
 */
using UnityEngine;
using System.Collections;

public class GachaMultipleResultMenu : UIBase {
	private enum Mode {
		Result,
		Message,
		MessageWait,
		End,
	}

	private const float		IconStartX			= -240.0f;
	private const float		IconStartY			= 350.0f;
	private const float		IconIntervalX		= 160.0f;
	private const float		IconIntervalY		= -170.0f;
	private const int		IconXNum			= 4;

	[SerializeField] private GameObject			MajinIconPrefab		= null;
	/// <summary>
	/// Static so the caller can set it before this menu exists.
	/// </summary>
	private static bool			isOverflow;

	private GenieListContent[] iconArray = null;
	private bool	isDispAttack		= true;
	private Mode	nowMode				= Mode.Result;
	private int		detailIndex			= 0;

	public override IEnumerator OnOpenUI() {
		base.OnOpenUI();
		InitMenu();
		Initialized = true;
		yield break;
	}

	protected override void Start() {
		base.Start();
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clears the static data so the next open does not reuse this pull. Also unloads the
		// textures loaded for the icons.
		if (MajinDataArray != null)
			MajinDataArray = null;
		GenieTextureManager.UnLoadAsset();
	}

	protected override void Update() {
		switch (nowMode) {
		case Mode.Result:
			break;
		case Mode.Message:
			// The close button switches to this state. The popup appears only when characters
			// overflowed.
			if (IsOverflow) {
				IsOverflowPopup = true;
				UIManager.LoadOverlay("PopUpMenu", "Overlay", PopupInit);
			}
			nowMode = Mode.MessageWait;
			break;
		case Mode.MessageWait:
			// Waits for PopupEnd to clear the flag before leaving.
			if (!IsOverflowPopup) {
				UIManager.NextScene("GachaTopMenu");
				nowMode = Mode.End;
			}
			break;
		case Mode.End:
			break;
		}
	}

	/// <summary>
	/// メニューの初期化
	/// </summary>
	private void InitMenu() {
		// The prefab itself is icon 0, and the other icons are clones under the same parent. An
		// empty array builds no icons.
		iconArray = new GenieListContent[MajinDataArray.Length];
		for (int i=0; i<MajinDataArray.Length; ++i) {
			if (i == 0) {
				iconArray[i] = MajinIconPrefab.GetComponent<GenieListContent>();
			}
			else {
				iconArray[i] = (Instantiate(MajinIconPrefab) as GameObject).GetComponent<GenieListContent>();
				// Clones carry two digits of the index, for example GenieIcon07 for i = 7 and
				// GenieIcon12 for i = 12. OnClickMajinIcon parses these back, which covers indices
				// 1 to 99.
				iconArray[i].name = "GenieIcon" + ((int)(i/10)).ToString() + ((int)(i%10)).ToString();
				iconArray[i].transform.parent = MajinIconPrefab.transform.parent;
				iconArray[i].transform.localScale = Vector3.one;
			}
			// 魔神Noからマスターを取ってアイコン設定
			iconArray[i].Level = 1;
			iconArray[i].Rarity = MajinDataArray[i].rarity;
			iconArray[i].WeaponID = MajinDataArray[i].type;
			iconArray[i].SetLabel("攻撃力", MajinDataArray[i].attack);
			GenieTextureSetting setting = iconArray[i].transform.FindChild("Chara").GetComponent<GenieTextureSetting>();
			setting.SetGenieIconTexture(MajinDataArray[i].id, GenieTextureManager.LoadTextureType.Icon);
															
			// Four icons per row: x = -240 + (i % 4) * 160 and y = 350 - (i / 4) * 170, so i = 5
			// lands at (-80, 180).
			iconArray[i].transform.localPosition = new Vector3(IconStartX + (i % IconXNum)*IconIntervalX, IconStartY + (i / IconXNum)*IconIntervalY, 0);
		}
	}

	/// <summary>
	/// 終了ボタンのクリックイベント
	/// </summary>
	public void OnClickedCloseButton() {
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);	
		nowMode = Mode.Message;
	}

	/// <summary>
	/// 表示切り替えボタンのクリックイベント
	/// </summary>
	public void OnClickChanbeViewButton() {
		SoundManager.PlaySEWithSeNo(SeNo.Decide);	
		// Toggles the labels between attack and level. Every icon here is level 1.
		isDispAttack = !isDispAttack;
		if (isDispAttack) {
			for (int i=0; i<iconArray.Length; ++i) {
				iconArray[i].SetLabel("攻撃力", MajinDataArray[i].attack);
			}
		}
		else {
			for (int i=0; i<iconArray.Length; ++i) {
				iconArray[i].SetLabel("Lv.", 1);
			}
		}
	}

	/// <summary>
	/// 魔神アイコンのクリックイベント
	/// </summary>
	public void OnClickMajinIcon() {
		SoundManager.PlaySEWithSeNo(SeNo.Decide);		
		//魔神の詳細パラメータ表示
		string lastChara = UIButton.current.name.Substring(UIButton.current.name.Length-2, 2);
		detailIndex = int.Parse(lastChara);

		UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", SetGenieDetailData);
		
	}

	void SetGenieDetailData(GameObject obj)
	{
		obj.GetComponent<GenieDetailsMenu>().GetGenieParamForMstMajin(MajinDataArray[detailIndex]);
		// The destroy callback is passed by method name.
		obj.GetComponent<GenieDetailsMenu>().SetDestroyCallback(base.gameObject, "GenieDetailsDestroyCallback");
		
	}
	void GenieDetailsDestroyCallback()
	{
	}
	static bool isOverflowPopup = false;
	public static bool IsOverflowPopup
	{
		get { return GachaMultipleResultMenu.isOverflowPopup; }
		set { GachaMultipleResultMenu.isOverflowPopup = value; }
	}
	/// <summary>
	/// Static so GachaAnimationMenu can pass it to LoadOverlay too. PopupEnd is registered as the
	/// popup's end action and releases MessageWait.
	/// </summary>
	public static void PopupInit(GameObject overlay) {
		PopUpMenu popMenu = overlay.GetComponent<PopUpMenu>();
		popMenu.setPopMenu(PopupEnd, "所持枠を超えた魔神は\n\nプレゼントボックスへ送られました", "閉じる", true, 350);
	}
	private static void PopupEnd() {
		IsOverflowPopup = false;
	}

	
	/// <summary>
	/// Static hand-off from GachaAnimationMenu, cleared in OnDestroy.
	/// </summary>
	private static MstMajin[] majinDataArray = null;
	public static MstMajin[] MajinDataArray{
		get { return majinDataArray; }
		set { majinDataArray = value; }
	}
	public static bool IsOverflow
	{
		get { return isOverflow; }
		set { isOverflow = value; }
	}
}
