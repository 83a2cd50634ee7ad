/*
 * Shows a paged tutorial window for the kind set in the static OpenTutorialKind before opening.
 * OnOpenUI takes that kind's entries from the serialized data asset and decides how many pages can
 * be reached. It then loads the matching sprite atlas from an asset bundle, builds one page object
 * per entry, and registers PageChangeCallback with the page changer. Each page change clamps
 * nowPage and calls SetPage, which moves every page around the current one and turns the arrow
 * buttons and swipe directions on or off at the ends. The callback given to SetDestroyCallback
 * runs when the menu object is destroyed.
 */
using UnityEngine;
using System;
using System.Collections;

public class TutorialMenu : UIBase {
	/// <summary>
	///  チュートリアルの種類
	/// </summary>
	public enum WindowType {
		Type1,
		Type2,
		Type3,
		Type4
	};

	/// <summary>
	///  インゲームフィーバーチュートリアルのレンダーキュー
	/// </summary>
	private const int INGAME_FEVER_TUTORIAL_RENDER_QUEUE = 5;

	/// <summary>
	///  開くチュートリアル
	/// </summary>
	public static TutorialKind OpenTutorialKind { get; set; }

	/// <summary>
	///  目的を表示するか
	/// </summary>
	public static bool DispPurpose { get; set; }

	/// <summary>
	/// Indexed by (int)WindowType, so the element order must follow Type1 to Type4.
	/// </summary>
	[SerializeField] private GameObject[] _pageBaseArray;
	[SerializeField] private GameObject _pageButtonLeft;
	[SerializeField] private GameObject _pageButtonRight;
	[SerializeField] private Transform _pageParent;
	[SerializeField] private ActorPageChanger _pageChanger;
	[SerializeField] private SO_TutorialData so_TutorialData;

	private ActorPageChanger PageChanger { get { return _pageChanger; } }

	/// <summary>
	/// Zero-based index of the shown page, kept within 0 to pageMax - 1 by PageChangeCallback.
	/// </summary>
	private int nowPage;
	/// <summary>
	/// Number of pages that can be reached. It is one less than the entry count when a trailing
	/// purpose page is hidden.
	/// </summary>
	private int pageMax;
	private TutorialData[] nowTutorialData;

	private Action callbackFunc;

	/// <summary>
	/// One instantiated page per entry of nowTutorialData, including a trailing purpose page that
	/// cannot be reached.
	/// </summary>
	private ActorTutorialContent[] tutorialPageContent;

	[Serializable]
	public class TutorialData
	{
		public string spriteName;
		public string title;
		public string text;
		public WindowType windowType;
		public bool isPurpose;

		public TutorialData(string _spriteName, string _title, string _text, WindowType _windowType, bool _isPurpose = false)
		{
			spriteName = _spriteName;
			title = _title;
			text = _text;
			windowType = _windowType;
			isPurpose = _isPurpose;
		}

	}

	/// <summary>
	/// Indexed by (int)OpenTutorialKind, so the entries must stay in the same order as the
	/// TutorialKind values.
	/// </summary>
	private readonly string[] AssetBundlePath = new string[] {
		"InGameBasicTutorialAtlas",
		"InGameSkillTutorialAtlas",
		"InGameAreaTutorialAtlas",
		"InGameFeverTutorialAtlas",
		"CloakTutorialAtlas",
		"GachaTutorialAtlas",
		"FactoryTutorialAtlas",
		"QuestTutorialAtlas",
		"MajinEquipTutorialAtlas",
		"MajinPowerUpTutorialAtlas",
		"HomeTutorialAtlas"
	};

	protected override void Start() {}

	protected override void Update() {}

	/// <summary>
	/// Runs the callback given to SetDestroyCallback, so the caller learns when the window is gone.
	/// </summary>
	protected override void OnDestroy()
	{
		if (callbackFunc != null) {
			callbackFunc();
		}
	}

	public override IEnumerator OnOpenUI()
	{
		// NGUI draws panels with a higher depth on top, so 91 places this window above panels with
		// lower depths.
		gameObject.GetComponent<UIPanel>().depth = 91;

		// Each case points nowTutorialData at the matching array in so_TutorialData.
		switch (OpenTutorialKind) {
			case TutorialKind.InGameBasic :
				nowTutorialData = so_TutorialData.InGameBasicTutorialData;
				break;
			case TutorialKind.InGameSkill :
				nowTutorialData = so_TutorialData.InGameSkillTutorialData;
				break;
			case TutorialKind.InGameArea :
				nowTutorialData = so_TutorialData.InGameAreaTutorialData;
				break;
			case TutorialKind.InGameFever :
				// Only the fever kind also changes the panel's sortingOrder.
				gameObject.GetComponent<UIPanel>().sortingOrder = INGAME_FEVER_TUTORIAL_RENDER_QUEUE;
				nowTutorialData = so_TutorialData.InGameFeverTutorialData;
				break;
			case TutorialKind.Cloak:
				nowTutorialData = so_TutorialData.CloakTutorialData;
				break;
			case TutorialKind.Gacha:
				nowTutorialData = so_TutorialData.GachaTutorialData;
				break;
			case TutorialKind.Factory:
				nowTutorialData = so_TutorialData.FactoryTutorialData;
				break;
			case TutorialKind.Quest:
				nowTutorialData = so_TutorialData.QuestTutorialData;
				break;
			case TutorialKind.GenieEquip:
				nowTutorialData = so_TutorialData.GenieEquipTutorialData;
				break;
			case TutorialKind.GeniePowerUp:
				nowTutorialData = so_TutorialData.GeniePowerUpTutorialData;
				break;
			case TutorialKind.Home:
				nowTutorialData = so_TutorialData.HomeTutorialData;
				break;
		}

		// Assumes at least one entry. A trailing entry flagged isPurpose is kept out of the page
		// range unless DispPurpose is set. For example, 4 entries ending in a purpose page with
		// DispPurpose false give pageMax 3, so only pages 0 to 2 can be shown.
		if (!DispPurpose && nowTutorialData[nowTutorialData.Length - 1].isPurpose) {
			pageMax = nowTutorialData.Length - 1;
		} else {
			pageMax = nowTutorialData.Length;
		}
		nowPage = 0;

		GameObject tutorialAsset = null;
		// Waits for the bundle load. The callback stores the loaded object, and a result that is
		// not a GameObject leaves tutorialAsset null.
		yield return AssetBundleManager.LoadAssetStart(
			AssetBundlePath[(int)OpenTutorialKind],
			asset => {
				tutorialAsset = asset as GameObject;
			}
		);

		// With no atlas the pages are still built and receive a null atlas.
		if (tutorialAsset) {
			CreatePage(tutorialAsset.GetComponent<UIAtlas>());
		} else {
			CreatePage(null);
		}

		// Registered only after the pages exist, because the callback ends in SetPage, which walks
		// tutorialPageContent.
		PageChanger.SetPageChangeCallback(PageChangeCallback);

		// Both buttons are activated here. SetPage then switches off the collider and image of any
		// end button that cannot be used.
		_pageButtonLeft.SetActive(true);
		_pageButtonRight.SetActive(true);

		SetPage();

		Initialized = true;
	}

	/// <summary>
	/// ページ変更時の処理
	/// </summary>
	private void PageChangeCallback(bool minus)
	{
		// true steps back and false steps forward, and both then clamp. For example, with pageMax
		// 3 and nowPage 2, a forward step gives 3, which is clamped back to 2, and SetPage still
		// runs.
		if (minus) {
			nowPage--;
			if (nowPage < 0) {
				nowPage = 0;
			}
			SetPage();
		} else {
			nowPage++;
			if (nowPage >= pageMax) {
				nowPage = pageMax - 1;
			}
			SetPage();
		}
	}

	/// <summary>
	/// ページ作成
	/// </summary>
	private void CreatePage(UIAtlas atlas)
	{
		// Builds a page for every entry, not only for the pageMax pages that can be reached.
		tutorialPageContent = new ActorTutorialContent[nowTutorialData.Length];
		for (var cnt = 0;cnt < nowTutorialData.Length; cnt++) {
			var pageData = nowTutorialData[cnt];
			// The prefab is picked from _pageBaseArray by the entry's window type.
			tutorialPageContent[cnt] = (Instantiate(_pageBaseArray[(int)pageData.windowType]) as GameObject).GetComponent<ActorTutorialContent>();

			// Type4 pages take only the text. The other types get the atlas plus the title, text
			// and sprite name.
			if (pageData.windowType == WindowType.Type4) {
				tutorialPageContent[cnt].SetParam(pageData.text);
			} else {
				tutorialPageContent[cnt].SetAtlas(atlas);
				tutorialPageContent[cnt].SetParam(pageData.title, pageData.text, pageData.spriteName);
			}

			// Passes a one-based page number, with pageMax as the total.
			tutorialPageContent[cnt].SetPage(cnt + 1, pageMax);

			Transform tFrame = tutorialPageContent[cnt].transform;
			tFrame.parent = _pageParent;
			// Pages start 1024 units apart to the right. SetPage moves them again once OnOpenUI
			// calls it.
			tFrame.localPosition = new Vector3(1024 * cnt, 0, 0);
			tFrame.localScale = Vector3.one;
			tFrame.gameObject.SetActive(true);
		}

		// The first page is used as the target of the open animation.
		OpenAnimationObject = tutorialPageContent[0].gameObject;
	}

	/// <summary>
	/// ページ設定
	/// </summary>
	private void SetPage()
	{
		// Only the current page and its two neighbours sit on the strip, at x -1024, 0 and 1024.
		// Every other page is moved up to y 5000. For example, nowPage 1 puts page 0 on the left,
		// page 1 in the centre, page 2 on the right and page 3 far above.
		int nowLeftPage = nowPage - 1;
		int nowRightPage = nowPage + 1;

		for (int cnt = 0; cnt < tutorialPageContent.Length; cnt++) {
			if (nowPage == cnt) {
				tutorialPageContent[cnt].transform.localPosition = Vector3.zero;
			} else if (nowLeftPage == cnt) {
				tutorialPageContent[cnt].transform.localPosition = new Vector3(-1024, 0, 0);
			} else if (nowRightPage == cnt) {
				tutorialPageContent[cnt].transform.localPosition = new Vector3(1024, 0, 0);
			} else {
				tutorialPageContent[cnt].transform.localPosition = new Vector3(1024, 5000, 0);
			}
		}

		// On the first page, backward movement is disabled both on the button and in the page
		// changer. At pageMax - 1 the same is done for forward movement.
		if (nowPage <= 0) {
			SetActiveChangeButton(_pageButtonLeft, false);
			PageChanger.enablePageChangeMinus = false;
		} else {
			SetActiveChangeButton(_pageButtonLeft, true);
			PageChanger.enablePageChangeMinus = true;
		}

		if (nowPage >= (pageMax - 1)) {
			SetActiveChangeButton(_pageButtonRight, false);
			PageChanger.enablePageChangePlus = false;
		} else {
			SetActiveChangeButton(_pageButtonRight, true);
			PageChanger.enablePageChangePlus = true;
		}
	}

	/// <summary>
	/// メモリ開放時のコールバック
	/// </summary>
	public void SetDestroyCallback(Action func)
	{
		callbackFunc = func;
	}

	/// <summary>
	/// ページ遷移ボタンのアクティブ制御
	/// </summary>
	/// <param name="sw">アクティブのオン/オフ</param>
	private void SetActiveChangeButton(GameObject button, bool sw)
	{
		// Expects the button's visible UISprite on its first child. The button object stays
		// active, and only its collider and that sprite are switched.
		Transform buttonImage = button.transform.GetChild(0);

		button.collider.enabled = sw;
		buttonImage.GetComponent<UISprite>().enabled = sw;
	}

	/// <summary>
	/// ページ左遷移押下
	/// </summary>
	public void OnClickPageChangeL()
	{
		// PageChangeCallback reads true as a step to the previous page and false as a step to the
		// next one.
		PageChanger.PageChangeRequest(true);
	}

	/// <summary>
	/// ページ右遷移押下
	/// </summary>
	public void OnClickPageChangeR()
	{
		PageChanger.PageChangeRequest(false);
	}

	/// <summary>
	/// 閉じるボタン押下
	/// </summary>
	public void OnClickCloseButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		UIManager.CloseOverlay("Overlay");
	}
}
