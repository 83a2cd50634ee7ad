/*
 * Drives a screen for selecting and selling the user's genies, run by a mode state machine in
 * Update. Start zeroes the screen and requests the genie list. LoadGenieData polls the shared
 * isConnecting flag until the callback has refilled and sorted GenieList, then builds the pages.
 * SellGenie sends the ids collected in SalelList. Tapping icons toggles entries in SalelList and
 * keeps running gold, piece and MP totals. Pages of 12 icons are drawn into three icon arrays for
 * the current and neighbouring pages, and PageChange turns drags and flicks on the panel into an
 * eased page transition every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenieSellMenu : UIBase
{
	/// <summary>
	/// States of the switch in Update: Start leads to LoadGenieData and then Genie, button handlers
	/// enter SellGenie, and Sort falls straight back to Genie.
	/// </summary>
	enum Mode
	{
		Start,

		WaitGetGenieData,
		LoadGenieData,
		Genie,

		SellGenie,

		Sort,
	}

	/// <summary>
	/// Chooses which stat SetStatus writes on each icon; OnClickViewButton flips between the two.
	/// </summary>
	enum ViewMode
	{
		Attack,

		Level,
	}

	/// <summary>
	/// A release counts as a flick only when the press lasted less than this many seconds and the
	/// pointer moved more than FlickMoveShreshold of Screen.width horizontally.
	/// </summary>
	private const float FlickTimeThreshold = 0.2f;    //フリック判定にかかる時間
	private const float FlickMoveShreshold = 0.15f;   //フリック判定の移動閾値

	/// <summary>
	/// Split evenly between pages, so 3 pages give a bar segment of (int)(512/3) = 170; the -256
	/// used for bar positions is half this width, the bar's left edge.
	/// </summary>
	private const float	PageBarWidth = 512.0f;		  		// ページバーの幅
	private const float ViewModeChangeTime = 0.2f;			// ビューモード切替時間
	private const float PageChangeTime = 0.15f;				// ページ切替時間
	private const float ModeChangeTime = 0.15f;				// 切替時間
	private const float CharaChangeTime = 0.15f;			// キャラチェンジ時間

	/// <summary>
	/// The panel's x is clamped to ±200 while dragging, and a release beyond ±150 turns a slow drag
	/// into a page change.
	/// </summary>
	private const float PageDragPosMax = 200.0f;			// ページのドラッグ座標限界
	private const float PageChangePosThreshold = 150.0f;  	// ページを切り替える閾値
	/// <summary>
	/// When idle the panel x is multiplied each frame by 1 - deltaTime*10, so at 60 fps it keeps
	/// about 83% per frame on its way back to 0.
	/// </summary>
	private const float PanelSpringPower = 10.0f;			// パネルのバネ強さ

	private const int GenieIconMax = 12;

	/// <summary>
	/// Icons for the current page; the left and right arrays show pages selectPage-1 and
	/// selectPage+1 so they are ready during a slide.
	/// </summary>
	[SerializeField]
	private GenieListContent[] _GenieIconCenter;

	[SerializeField]
	private GenieListContent[] _GenieIconRight;

	[SerializeField]
	private GenieListContent[] _GenieIconLeft;

	private Mode nowMode = Mode.Start;
	/// <summary>
	/// Set by both API calls but cleared only by GetGenieCallback, so after a sale it stays true
	/// until the reload started from the result popup finishes.
	/// </summary>
	private bool	 isConnecting = false;
	private ViewMode nowViewMode = ViewMode.Attack;

	[SerializeField]
	private UILabel SaleAmount;

	[SerializeField]
	private UILabel SaleAmountMP;

	[SerializeField]
	private GameObject Badge;
	/// <summary>
	/// Looked up under Badge's "Num" child in InitMenu, so it is null until the list has loaded
	/// once.
	/// </summary>
	private UILabel BadgeNum;

	[SerializeField]
	private UIButton sellDecideButton;

	[SerializeField]
	private UILabel geniePageLabel;

	/// <summary>
	/// Running totals for the selection, raised and lowered by CulcSalePrice as icons are toggled.
	/// </summary>
	private int totalAmoumt;
	private int totalPiece;
	private int totalMP;

	/// <summary>
	/// Holds the same UserMajinParam instances as GenieList, so Contains and Remove match by
	/// reference; entries from an older list will not match a refetched one.
	/// </summary>
	private List<UserMajinParam> SalelList = new List<UserMajinParam>();

	/// <summary>
	/// Icon last long-pressed, kept so SetGenieDetailData can hand it to the details overlay once
	/// it loads.
	/// </summary>
	private GenieListContent content;

	private bool isSort = false;

	/// <summary>
	/// Page shown before the current transition and an icon count derived from it, both kept up to
	/// date in UpdateGenieIcon.
	/// </summary>
	private int prevGeniePage;
	private int preIconNum = 0;

	/// <summary>
	/// Page number handed in from another scene and passed back when leaving; -1 until
	/// GetPrevScenePage sets it.
	/// </summary>
	private int prevPage = -1;

	private bool	oldPressEquip;		//前回キーが押されてたか
	private bool	onPressEquip;		//キーが押されているか
	private bool 	pageChanging;		//遷移中フラグ
	private bool	pageChangeMinus;	//ページをマイナスするか
	private Vector3 equipMousePos;		//エルミタージュマウス座標
	private Vector3 startEquipMousePos;	//エルミタージュスタートマウス座標

	private float pressEquipTimer;	//ページ移動キーを押している時間
	private float moveParam;		//遷移割合
	private float moveStartX;		//遷移開始座標
	private float moveTargetX;		//遷移目標座標
	/// <summary>
	/// Zero-based index of the last page: 25 genies give (25-1)/12 = 2, so selectPage runs from 0
	/// to 2.
	/// </summary>
	private int	  pageMax;			//ページの最大値
	private int   selectPage;		//選択ページ

	[SerializeField]
	private GameObject _EquipPanel;

	private GameObject EquipPanel
	{
		get { return this._EquipPanel; }
	}

	[SerializeField]
	private UISprite _PageBarButton;

	private UISprite PageBarButton
	{
		get { return this._PageBarButton; }
	}

	[SerializeField]
	private GameObject scrollBarObject;

	[SerializeField]
	private GameObject dragAreaObject;

	public GenieListContent[] GenieIconCenter
	{
		get { return this._GenieIconCenter; }
	}

	public GenieListContent[] GenieIconRight
	{
		get { return this._GenieIconRight; }
	}

	public GenieListContent[] GenieIconLeft
	{
		get { return this._GenieIconLeft; }
	}

	// Use this for initialization
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();

		Initialized = true;

		SoundManager.PlayBGM(BgmNo.HOME, 0, 0, 1, 1, 0, 1, 0);
		yield break;
	}

	protected override void OnDestroy()
	{
		// Textures are released on close and again on destroy, so either path frees them.
		GenieTextureManager.UnLoadAsset();
		base.OnDestroy();
	}

	public override IEnumerator OnCloseUI()
	{
		base.OnCloseUI();

		GenieTextureManager.UnLoadAsset();

		Initialized = false;

		UIManager.FooterController(false, FooterBase.FooterState.BackDelete);

		yield break;
	}

	protected override void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();

		// Runs before the mode switch on every frame whatever the mode, so dragging works while a
		// request is pending.
		PageChange();

		// 売却画面の動作
		switch (nowMode)
		{
			// Also re-entered after a sale, when the result popup's action sets the mode back to
			// Start, which reloads the list.
			case Mode.Start:

				//画面が開かれた時に行う所
				UIManager.ConnectingMask(true);			//画面暗くするやつ？共通の処理らしい
				InitMenuFirst();						//画面が開かれた時にまずやる所
				GetGenieAPI();							//魔神データを最新に更新する

				nowMode = Mode.LoadGenieData;
				break;

			// Polled each frame; InitMenu only runs once the list request has cleared
			// isConnecting.
			case Mode.LoadGenieData:
				if(isConnecting == false)
				{
					InitMenu();
					UIManager.ConnectingMask(false);

					nowMode = Mode.Genie;
				}
				break;

			case Mode.Genie:
				break;

			// Waits for any pending request, then sends the selection and returns to Genie at
			// once; the outcome is handled in SellMajinCallback.
			case Mode.SellGenie:

				if (isConnecting == false)
				{
					UIManager.ConnectingMask(true);
					SellMajinAPI();
					nowMode = Mode.Genie;
				}
				break;

			case Mode.Sort:
				//最初からソート処理をしても意味ないので普段は空っぽでok
				nowMode = Mode.Genie;
				break;
		}//switch

		// Recomputed every frame from the selection; the collider is disabled too so taps on an
		// empty selection never reach the button.
		if (this.SalelList.Count == 0)
		{
			this.sellDecideButton.state = UIButtonColor.State.Disabled;
			this.sellDecideButton.collider.enabled = false;
		}
		else
		{
			this.sellDecideButton.state = UIButtonColor.State.Normal;
			this.sellDecideButton.collider.enabled = true;
		}
	}

	/// <summary>
	/// Builds the screen from the freshly loaded GenieList at page 0, shows the scroll parts only
	/// for several pages and zeroes the totals; SalelList itself is left as it is.
	/// </summary>
	public void InitMenu()
	{
		InitMenuFirst();

		//画面表示時に魔神の初期データを作成する
		ChangeGenieTab();

		SetScrollObject();

		totalAmoumt = 0;
		totalPiece= 0;
		totalMP = 0;

		this.BadgeNum = this.Badge.transform.FindChild("Num").GetComponent<UILabel>();

		if (ModelManager.UserDataModel.uParam != null)
		{
			// Shows owned count over slot limit, for example 30/100.
			this.geniePageLabel.text = ModelManager.UserDataModel.GenieList.Count + "/" + ModelManager.UserDataModel.uParam.max_majin_slot;
		}
	}

	/// <summary>
	/// Hides the current page's icons, zeroes both amount labels and hides the badge; used before
	/// the request and again before the rebuild.
	/// </summary>
	void InitMenuFirst()
	{
		foreach (GenieListContent obj in GenieIconCenter)
		{
			obj.gameObject.SetActive(false);
		}

		this.SaleAmount.text = "0";
		this.SaleAmountMP.text = "0";
		this.Badge.SetActive(false);
		Debug.Log("First Finish ********** ");
	}

	/// <summary>
	/// pageMax 0 means everything fits on one page, so the scrollbar and drag area are hidden.
	/// </summary>
	void SetScrollObject()
	{
		if (pageMax == 0)
		{
			this.scrollBarObject.SetActive(false);
			this.dragAreaObject.SetActive(false);
		}
		else
		{
			this.scrollBarObject.SetActive(true);
			this.dragAreaObject.SetActive(true);
		}
	}

	void SetGenieDeta(GameObject icon)
	{
		Transform target = icon.transform;

		UISprite element = null;
		TryGetChildComponent(target, "Chara", out element);
		TryGetChildComponent(target, string.Empty, out element);
	}

	#region 売却モード処理
	/// <summary>
	/// Builds a one-entry delegate list; parameters[0] is read after target and methodName are set
	/// and assumes the named method takes one parameter, which receives obj.
	/// </summary>
	List<EventDelegate> CreateDelegate(MonoBehaviour target, string methodName, GameObject obj)
	{
		List<EventDelegate> delegateList = new List<EventDelegate>();
		EventDelegate addDelegate = new EventDelegate();

		addDelegate.target = target;
		addDelegate.methodName = methodName;
		delegateList.Add(addDelegate);

		addDelegate.parameters[0].obj = obj;

		return delegateList;
	}
	#endregion

	/// <summary>
	/// Children are gathered first and destroyed afterwards because detaching them while
	/// enumerating the transform would change the sequence being walked.
	/// </summary>
	void CleanList(GameObject cleanList)
	{
		Transform cleanTransform =  cleanList.transform;

		List<Transform> destroyList = new List<Transform>();

		foreach (Transform child in cleanTransform)
		{
			destroyList.Add(child);
		}

		foreach (Transform child in destroyList)
		{
			// Detaching removes the child from the hierarchy at once, since Destroy only takes
			// effect at the end of the frame.
			child.parent = null;
			Destroy(child.gameObject);
		}

	}

	/// <summary>
	/// Only unequipped genies (EquipCharaID 0) toggle; each toggle adjusts the totals and SalelList
	/// together so they stay in step.
	/// </summary>
	public void OnClickGenie(GameObject obj)
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select, 0);

		GenieListContent content = obj.GetComponent<GenieListContent>();

		if (content.EquipCharaID == 0)
		{
			if (content.IsCheck == true)
			{
				content.IsCheck = false;
				SubractSalePrice(obj);
			}
			else
			{
				content.IsCheck = true;
				AddSalePrice(obj);
			}
		}
	}

	public void OnLongClickGenie(GameObject obj)
	{
		// Clearing the press flag stops the panel drag that the long press would otherwise
		// continue.
		onPressEquip = false;
		this.content = obj.GetComponent<GenieListContent>();
		UIManager.LoadOverlay("GenieDetailsMenu","Overlay",SetGenieDetailData);
	}

	public void OnClickCancel()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0);

		// Returns to the reinforcement screen; ReinforcementCallBack hands prevPage back to it.
		UIManager.NextScene("ReinforcementMenu", true, false, ReinforcementCallBack);
	}

	public void OnClickSellButton()
	{
		if (this.SalelList.Count == 0)
		{
			return;
		}

		Debug.Log("Load OverLay *********** " + this.SalelList.Count);

		UIManager.LoadOverlay("SellPopUpMenu", "Overlay", SetSellInfomation);
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0);
	}

	/// <summary>
	/// Adds every unequipped genie and moves straight to SellGenie without the confirmation popup
	/// or updating the totals.
	/// </summary>
	public void OnClickAllSellButton() //全売却を持ってきた
	{
		List<UserMajinParam> sale = ModelManager.UserDataModel.GenieList;
		for (int i = 0; i < sale.Count; i++)
		{
			if (sale[i].owner == 0)
			{
				this.SalelList.Add(sale[i]);
			}
		}
		nowMode = Mode.SellGenie;
	}

	public void OnClickSortButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0);
		UIManager.LoadOverlay("GenieSortMenu", "Overlay");
	}

	void SetGenieDetailData(GameObject obj)
	{
		obj.GetComponent<GenieDetailsMenu>().GetGenieData(this.content);
		obj.GetComponent<GenieDetailsMenu>().GetPrevPageNum(this.prevPage);
	}

	/// <summary>
	/// Finds the popup by object name instead of using obj, and passes current gold, pieces and MP
	/// alongside the selected totals and list.
	/// </summary>
	void SetSellInfomation(GameObject obj)
	{
		SellPopUpMenu popUPs = GameObject.Find("SellPopUpMenu").GetComponent<SellPopUpMenu>();

		UserParam uParam = ModelManager.UserDataModel.uParam;

		popUPs.GetSellData(
			uParam.gold, totalAmoumt,
			uParam.majin_piece, totalPiece,
			uParam.majin_point, totalMP,
			SalelList
			);
	}

	void CreatePopup(GameObject overlay)
	{

	}

	void CreateConfirmationPopup(GameObject overlay)
	{
	}

	/// <summary>
	/// A positive answer opens a further popup; a negative one only plays the cancel sound.
	/// </summary>
	void CheckSellYesNo(PopUpSelectMenu.EPopUpEnum num)
	{
		switch (num)
		{
			case PopUpSelectMenu.EPopUpEnum.POSITIVE:
				SoundManager.PlaySEWithSeNo(SeNo.Decide, 0);
				UIManager.LoadOverlay("PopUpMenu","Overlay", CreatePopup);
				break;

			case PopUpSelectMenu.EPopUpEnum.NEGATIVE:
				SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0);
				break;
		}
	}

	/// <summary>
	/// Clears the selection, zeroes the gold and piece totals and their labels and sets the badge
	/// count to 0; BadgeNum must already be set by InitMenu.
	/// </summary>
	void SellProcessing()
	{
		Debug.Log("売却額:" + SaleAmount.text);
		this.SalelList.Clear();

		this.totalAmoumt = 0;
		this.totalPiece = 0;
		this.SaleAmount.text = totalAmoumt.ToString();
		this.SaleAmountMP.text = totalAmoumt.ToString();

		BadgeNum.text = SalelList.Count.ToString();
	}
	#region タッチ処理

	/// <summary>
	/// Presses are ignored during a page animation and when there is only one page, so the panel
	/// then never drags.
	/// </summary>
	public void OnPressEquipPanel()
	{
		if (pageChanging)
		{
			return;
		}

		if (pageMax != 0)
		{
			onPressEquip = true;
		}
	}

	public void OnReleaseEquipPanel()
	{
		onPressEquip = false;
	}

	public void OnClickSellOverlayButton()
	{
		nowMode = Mode.SellGenie;
	}

	#endregion


	/// <summary>
	/// Updates the totals, then finds the GenieList entry whose id string parses to the icon's ID
	/// and adds it; int.Parse throws if an id is not numeric.
	/// </summary>
	public void AddSalePrice(GameObject obj)
	{
		GenieListContent icon = obj.GetComponent<GenieListContent>();
		CulcSalePrice(true, icon);
		for (int i=0; i < ModelManager.UserDataModel.GenieList.Count; i++)
		{
			if (int.Parse(ModelManager.UserDataModel.GenieList[i].id) == icon.ID)
			{
				SalelList.Add(ModelManager.UserDataModel.GenieList[i]);
				this.BadgeNum.text = this.SalelList.Count.ToString();
				this.Badge.SetActive(true);
			}
		}

	}

	/// <summary>
	/// Mirror of AddSalePrice; the badge hides once the last selection is removed.
	/// </summary>
	public void SubractSalePrice(GameObject obj)
	{
		GenieListContent icon = obj.GetComponent<GenieListContent>();
		CulcSalePrice(false, icon);
		for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
		{
			if (int.Parse(ModelManager.UserDataModel.GenieList[i].id) == icon.ID)
			{
				SalelList.Remove(ModelManager.UserDataModel.GenieList[i]);
				this.BadgeNum.text = this.SalelList.Count.ToString();

				var bagdeActive = SalelList.Count > 0;
				this.Badge.SetActive(bagdeActive);
			}
		}
	}

	/// <summary>
	/// Gold and MP scale with level and pieces are fixed per rarity: base_gold 100 at level 5 adds
	/// 500, and deselecting the same icon subtracts 500, returning the total to where it was.
	/// </summary>
	void CulcSalePrice(bool add , GenieListContent content)
	{
		MstMajinLimitLevel limitLevel = ModelManager.MasterDataModel.GetMstMajinLimitLevel(content.Rarity);
		int addPrice = limitLevel.base_gold * content.Level;
		int addPeice = CulcGeniePiece(content);
		int addMP = limitLevel.base_mp * content.Level;

		Debug.Log(limitLevel.base_mp + "mplevel : " + content.Level);
		this.totalAmoumt += add ? addPrice : -addPrice;
		this.totalPiece += add ? addPeice : -addPeice;
		this.totalMP += add ? addMP : -addMP;

		this.SaleAmount.text = totalAmoumt.ToString();
		this.SaleAmountMP.text = totalMP.ToString();
	}

	int CulcGeniePiece(GenieListContent content)
	{
		MstMajinLimitLevel limitLevel = ModelManager.MasterDataModel.GetMstMajinLimitLevel(content.Rarity);
		return limitLevel.sell_piece;
	}

	public void GetPrevScenePage(int page)
	{
		this.prevPage = page;
		Debug.Log("PageGet ******** " + this.prevPage);
	}

	/// <summary>
	/// Goes back one scene and, if the screen reached is a ReinforcementMenu, passes prevPage to
	/// it.
	/// </summary>
	public void SetNowPageData()
	{
		Debug.Log("CallBack");
		UIManager.PrevScene(1, true, delegate (UIBase uiBase)
		{
			ReinforcementMenu ReinMenu = uiBase.GetComponent<ReinforcementMenu>();
			if (ReinMenu != null)
			{
				ReinMenu.GetPrevScenePage(this.prevPage);
			}
		}
		);
	}

	void ReinforcementCallBack(UIBase menu)
	{
		// Unlike SetNowPageData this does not check for a missing ReinforcementMenu before calling
		// it.
		ReinforcementMenu popUpMenu = menu.GetComponent<ReinforcementMenu>();
		popUpMenu.GetPrevScenePage(this.prevPage);
	}

	/// <summary>
	/// Smoothstep easing: t = 0.25 gives 0.15625 of the distance and t = 0.5 gives half; t is not
	/// clamped, but the caller ends the transition and resets x once t reaches 1.
	/// </summary>
	private float MoveFunc(float _start, float _end, float _t)
	{
		float diff = (_end - _start);
		return (_t * _t * (3.0f - (2.0f * _t))) * diff + _start;
	}

	//---------------------------------------------------------
	/// <summary>
	/// ページ切替時の処理
	/// </summary>
	void ChangePage()
	{
		//ページの位置変更
		var value = ((-256 + (PageBarButton.width / 2) + (PageBarButton.width * selectPage)));
		// With pageMax 2 the segment is 170 wide, so page 1 sits at -256 + 85 + 170 = -1, the
		// middle of the bar.
		this.PageBarButton.transform.localPosition = new Vector3(
			value, 0.0f, 0.0f);

		UpdateGenieIcon();
	}

	/// <summary>
	/// 12 genies give pageMax 0, 13 give 1 and 25 give 2; the bar is resized only when there is
	/// more than one page.
	/// </summary>
	void ChangeGenieTab()
	{
		selectPage = 0;

		//最大ページ数を計算
		int geniesMaxNum = ModelManager.UserDataModel.GenieList.Count;
		if (geniesMaxNum == 0)
		{
			pageMax = 0;
		}
		else
		{
			pageMax = (geniesMaxNum - 1) / GenieIconMax;
		}

		if (pageMax != 0)
		{
			PageBarButton.width = (int)(PageBarWidth / (pageMax + 1));
			this.PageBarButton.transform.localPosition = new Vector3(-256 + (PageBarButton.width / 2) + (PageBarButton.width * selectPage), 0.0f, 0.0f);
		}

		UpdateGenieIcon();
	}

	/// <summary>
	/// isSort suppresses the preIconNum bookkeeping so a redraw after sorting is not taken for a
	/// page move.
	/// </summary>
	public void SortUpdate()
	{
		this.isSort = true;
		UpdateGenieIcon();
		this.isSort = false;
	}

	/// <summary>
	/// Pages outside 0..pageMax get 0 icons from CalcDispIconNum, so the left array is hidden on
	/// page 0 and the right array on the last page.
	/// </summary>
	void UpdateGenieIcon()
	{
		// エルミタージュのアイコン設定
		// ページ番号と reference 配列に持っているコンポーネントを元にアイコン設定を行う

		// 描画対象
		int[] pageNumber = new int[] { selectPage, selectPage - 1, selectPage + 1 };
		GenieListContent[][] pageIcons = new GenieListContent[][] { GenieIconCenter, GenieIconLeft, GenieIconRight };

		List<UserMajinParam> genieList = ModelManager.UserDataModel.GenieList;

		for (int currentPage = 0; currentPage < 3; currentPage++)
		{
			// 対象ページ
			int nowPage = pageNumber[currentPage];

			// 対象ページのコンポーネント
			GenieListContent[] curComps = pageIcons[currentPage];

			// 対象ページの表示アイコン数
			int dispIconNum = CalcDispIconNum(nowPage);

			// 対象ページの装着魔神の描画開始オフセット
			int iconOffset = nowPage * GenieIconMax;

			for (int i = 0; i < curComps.Length; i++)
			{
				// 表示対象
				if (i < dispIconNum)
				{
					// データの設定
					if (i + iconOffset < genieList.Count)
					{
						// Rarity comes from master data, and the same base_gold times level rule
						// as CulcSalePrice gives the displayed sell price.
						MstMajin majindata = ModelManager.MasterDataModel.GetMstMajin(genieList[i + iconOffset].majin_id);

						MstMajinLimitLevel mstMajinLimitLevel = ModelManager.MasterDataModel.GetMstMajinLimitLevel(majindata.rarity);

						GenieListContentBuider builder = new GenieListContentBuider();

						// ID
						builder.id = int.Parse(genieList[i + iconOffset].id);
						// キャラID(=アイコン)
						builder.charaID = genieList[i + iconOffset].majin_id;
						// キャラーネーム
						builder.charaName = majindata.name;
						// 属性
						builder.attribute = majindata.attribute;
						// スキル名
						builder.skillName = majindata.skill_name;
						// スキル説明
						builder.skillDescription = majindata.skill_description;
						// 装備キャラID
						builder.equipCharaID = genieList[i + iconOffset].owner;

						// レベル
						builder.level = genieList[i + iconOffset].level;
						// レアリティ
						builder.rarity = majindata.rarity;
						// 武器種別
						builder.weaponID = majindata.type;

						// 売却額
						builder.sellPrice = genieList[i + iconOffset].level * mstMajinLimitLevel.base_gold;
						// 攻撃力
						builder.attack = genieList[i + iconOffset].attack;

						// 覚醒状態
						builder.limitBreak = genieList[i + iconOffset].limit_break;
						
						// 選択状態
						builder.isCheck = false;

						GenieTextureSetting icon = curComps[i].transform.FindChild("Chara").GetComponent<GenieTextureSetting>();
						icon.SetGenieIconTexture(genieList[i + iconOffset].majin_id, GenieTextureManager.LoadTextureType.Icon);

						//コンポーネントのオブジェクトをアクティブに
						curComps[i].gameObject.SetActive(true);

						// Restoring the check mark from SalelList keeps selections visible after
						// page changes and sorts.
						if (this.SalelList.Contains(genieList[i + iconOffset]) == true)
						{
							builder.isCheck = true;
						}
						else
						{
							builder.isCheck = false;
						}


						// Equipped genies are drawn at half brightness to match OnClickGenie
						// refusing to select them.
						if (genieList[i + iconOffset].owner != 0)
						{
							curComps[i].charaIconTexture.color = new Color(0.5f, 0.5f, 0.5f);
							curComps[i].charFrame.color = new Color(0.5f, 0.5f, 0.5f);
						}
						else
						{
							curComps[i].charaIconTexture.color = new Color(1.0f, 1.0f, 1.0f);
							curComps[i].charFrame.color = new Color(1.0f, 1.0f, 1.0f);
						}

						curComps[i].GenieContentInitialize(builder);

						// SetStatus refreshes labels on all three pages, so it runs once per
						// filled icon here.
						SetStatus();
					}
				}// if
				else
				{
					//コンポーネントのオブジェクトを非アクティブに
					curComps[i].gameObject.SetActive(false);
				}
			}
		}

		// Moving forward adds the new page's count, moving back subtracts the old page's count,
		// and staying resets to the current count; for example 12 becomes 24 going from page 0 to
		// a full page 1.
		if (this.isSort == false)
		{
			if (prevGeniePage < selectPage)
			{
				if (preIconNum != 0)
				{
					preIconNum = preIconNum + CalcDispIconNum(selectPage);
				}
			}
			else if (prevGeniePage > selectPage)
			{
				if (preIconNum != 0)
				{
					preIconNum = preIconNum - CalcDispIconNum(prevGeniePage);
				}
			}
			else
			{
				this.preIconNum = CalcDispIconNum(selectPage);
			}
		}
		Debug.Log("UpdateIconAfter *********** ");
	}

	/// <summary>
	/// Flips the shown stat and rewrites only the labels, not the icons.
	/// </summary>
	public void OnClickViewButton()
	{
		// SE再生
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0);

		if (nowViewMode == ViewMode.Attack)
		{
			nowViewMode = ViewMode.Level;
		}
		else if (nowViewMode == ViewMode.Level)
		{
			nowViewMode = ViewMode.Attack;
		}
		SetStatus();
	}

	/// <summary>
	/// Uses the same page-to-array mapping and offsets as UpdateGenieIcon but only writes the
	/// attack or level label.
	/// </summary>
	void SetStatus()
	{
		// エルミタージュのアイコン設定
		// ページ番号と reference 配列に持っているコンポーネントを元にアイコン設定を行う

		// 描画対象
		int[] pageNumber = new int[] { selectPage, selectPage - 1, selectPage + 1 };
		GenieListContent[][] pageIcons = new GenieListContent[][] { GenieIconCenter, GenieIconLeft, GenieIconRight };

		for (int currentPage = 0; currentPage < 3; currentPage++)
		{
			// 対象ページ
			int nowPage = pageNumber[currentPage];

			// 対象ページのコンポーネント
			GenieListContent[] curComps = pageIcons[currentPage];

			// 対象ページの表示アイコン数
			int dispIconNum = CalcDispIconNum(nowPage);

			// 対象ページの装着魔神の描画開始オフセット
			int iconOffset = nowPage * GenieIconMax;

			var genieList = ModelManager.UserDataModel.GenieList;

			for (int i = 0; i < curComps.Length; i++)
			{
				
				// 表示対象
				if (i < dispIconNum && i + iconOffset < genieList.Count)
				{
					//----------------------------
					//ステータス表示のレベルと攻撃力の文字を切り変える
					//----------------------------

					if (nowViewMode == ViewMode.Attack)
					{
						curComps[i].SetLabel("攻撃力", genieList[i + iconOffset].attack);
					}
					else if(nowViewMode == ViewMode.Level)
					{
						curComps[i].SetLabel("Lv.", genieList[i + iconOffset].level);
					}
				}//if
			}//for : curComps.Length

		}//for : pageNumber
	}

	/// <summary>
	/// Pages before the last show 12, the last shows the remainder with a full 12 for exact
	/// multiples: 25 genies give 25 - 2*12 = 1, 24 give 12, and 0 give 0 because (0-1)/12 truncates
	/// to 0.
	/// </summary>
	int CalcDispIconNum(int page)
	{
		int geniesMaxNum = ModelManager.UserDataModel.GenieList.Count;  //アイコンの最大数取得
		int dispNum = 0;												//表示対象のアイコン数

		// 表示対象のアイコン数算出
		if (page < 0 || page > pageMax)
		{
			dispNum = 0;
		}
		else if (page < pageMax)
		{
			dispNum = GenieIconMax;
		}
		else
		{
			dispNum = geniesMaxNum - ((geniesMaxNum - 1) / GenieIconMax) * GenieIconMax;
		}

		return dispNum;
	}

	/// <summary>
	/// Handles three cases each frame: the frame the press ends, frames while pressed, and idle
	/// frames where the panel springs back.
	/// </summary>
	void PageChange()
	{
		//キーを離した時に
		if (oldPressEquip && onPressEquip == false && pageChanging == false)
		{
			//タップ時間が短ければフリック判定
			if (pressEquipTimer < FlickTimeThreshold)
			{
				//マウスの移動量を算出
				var value = Input.mousePosition - startEquipMousePos;
				// For example a 200-pixel swipe on a 1080-pixel wide screen is 0.185, past the
				// 0.15 threshold; a rightward move targets +1024 and the previous page.
				var workValue = value.x / Screen.width;

				// 画面の移動量が基準値を超えていれば
				if (workValue > FlickMoveShreshold)
				{
					pageChanging = true;
					pageChangeMinus = true;
					moveTargetX = 1024.0f;
					moveStartX = EquipPanel.transform.localPosition.x;
					moveParam = 0.0f;
				}
				else if (workValue < -FlickMoveShreshold)
				{
					pageChanging = true;
					pageChangeMinus = false;
					moveTargetX = -1024.0f;
					moveStartX = EquipPanel.transform.localPosition.x;
					moveParam = 0.0f;
				}
			}
			//通常ドラッグ時
			else
			{
				var equipPanelX = EquipPanel.transform.localPosition.x;

				if (equipPanelX > PageChangePosThreshold)
				{
					pageChanging = true;
					pageChangeMinus = true;
					moveTargetX = 1024.0f;
					moveStartX = equipPanelX;
					moveParam = 0.0f;
				}
				else if (equipPanelX < -PageChangePosThreshold)
				{
					pageChanging = true;
					pageChangeMinus = false;
					moveTargetX = -1024.0f;
					moveStartX = equipPanelX;
					moveParam = 0.0f;
				}
			}

			// The change is cancelled on a single page, at page 0 going back or at the last page
			// going forward; the idle branch then springs the panel back.
			if (pageChanging)
			{
				if (pageMax == 0)
				{
					pageChanging = false;
				}
				else if (pageChangeMinus)
				{
					if (selectPage == 0)
						pageChanging = false;
				}
				else
				{
					if (selectPage >= pageMax)
						pageChanging = false;
				}
			}
		}
		else if (onPressEquip)
		{
			// The first pressed frame only records the start point and resets the timer; dragging
			// begins after 0.05 s.
			if (oldPressEquip)
			{
				pressEquipTimer += Time.deltaTime;

				if (pressEquipTimer > 0.05f)
				{
					float moveX = Input.mousePosition.x - equipMousePos.x;
					moveX /= Screen.width;

					// Converts a fraction of screen width into panel units (200 * 3.84 = 768), so
					// moving 10% of the screen shifts the panel 76.8 before the ±200 clamp.
					moveX *= PageDragPosMax * 3.84f;

					Vector3 equipPanelPos = EquipPanel.transform.localPosition;
					equipPanelPos.x += moveX;

					if (equipPanelPos.x >= PageDragPosMax)
					{
						equipPanelPos.x = PageDragPosMax;
					}
					else if (equipPanelPos.x <= -PageDragPosMax)
					{
						equipPanelPos.x = -PageDragPosMax;
					}
					EquipPanel.transform.localPosition = equipPanelPos;
				}
			}
			else
			{
				pressEquipTimer = 0.0f;
				startEquipMousePos = Input.mousePosition;
			}
			equipMousePos = Input.mousePosition;
		}
		else
		{
			if (pageChanging == false)
			{
				Vector3 equipPanelPos = EquipPanel.transform.localPosition;

				// This local shadows the transition field; it is clamped at 0 so a long frame
				// snaps the panel to 0 instead of overshooting.
				float moveParam = 1.0f - (Time.deltaTime * PanelSpringPower);
				if (moveParam < 0.0f)
				{
					moveParam = 0.0f;
				}
				equipPanelPos.x *= (moveParam);

				EquipPanel.transform.localPosition = equipPanelPos;
			}
		}
		// Keeps this frame's press state so the next frame can detect the moment of release.
		oldPressEquip = onPressEquip;

		//切り替えボタンを押された時や、装備パネルのX座標が規定値以上に離れた時に切り替え開始
		if (pageChanging)
		{
			prevGeniePage = selectPage;

			this.moveParam += Time.deltaTime;

			// The transition lasts PageChangeTime, so t reaches 1 after 0.15 s of accumulated
			// deltaTime.
			float t = this.moveParam / PageChangeTime;

			var equipPanelPos = this.EquipPanel.transform.localPosition;
			equipPanelPos.x = MoveFunc(this.moveStartX, this.moveTargetX, t);

			// The bar follows a fractional page: halfway through a slide from 0 toward 1024,
			// x/target is 0.5 and the bar sits between the two pages.
			float tempSelectPage = selectPage;
			if (pageChangeMinus)
			{
				tempSelectPage -= equipPanelPos.x / this.moveTargetX;
			}
			else
			{
				tempSelectPage += equipPanelPos.x / this.moveTargetX;
			}
			var value = ((-256 + (PageBarButton.width / 2) + (PageBarButton.width * tempSelectPage)));
			this.PageBarButton.transform.localPosition = new Vector3(
				value, 0.0f, 0.0f);

			// On finishing, the page index moves, the panel snaps to x 0 in the same frame and
			// ChangePage redraws, so the old neighbour's content becomes the centre page.
			if (t >= 1.0f)
			{
				SoundManager.PlaySEWithSeNo(SeNo.Select, 0);
				equipPanelPos.x = 0.0f;
				pageChanging = false;

				if (pageChangeMinus)
				{
					selectPage--;
				}
				else
				{
					selectPage++;
				}
				ChangePage();
			}

			this.EquipPanel.transform.localPosition = equipPanelPos;
		}
	}

	#region 魔神APIComunication
	private void GetGenieAPI()
	{
		if (ModelManager.UserDataModel.uParam != null)
		{
			this.isConnecting = true;
			StartCoroutine(ModelManager.MenuDataModel.GetMajins(GetGenieCallback));
		}
	}

	/// <summary>
	/// GenieList is emptied even on a null response; on success it is refilled, majins_count is set
	/// and GenieSort orders the list, and isConnecting is cleared either way so LoadGenieData can
	/// proceed.
	/// </summary>
	void GetGenieCallback(GetMajinsResponseParam param)
	{
		Debug.Log("Param List ******** " + (param != null ? param.majins.Length.ToString() : "null"));
		ModelManager.UserDataModel.GenieList.Clear();

		if (param != null)
		{

			ModelManager.UserDataModel.GenieList.Clear();
			for (int i = 0; i < param.majins.Length; i++)
			{
				ModelManager.UserDataModel.GenieList.Add(param.majins[i]);
			} 
			Debug.Log("BeforeSort ********** ");

			GenieSort genieSort = new GenieSort();
			//表示しているものだけの数をセットする
			ModelManager.UserDataModel.uParam.majins_count = param.majins.Length;
			genieSort.FirstSort();

			Debug.Log("After Sort ********** ");
		}
		else
		{
			Debug.Log("魔神データがないです.");
		}

		this.isConnecting = false;
		Debug.Log("CallBack ************ ");
	}

	private void SellMajinAPI()
	{
		if (ModelManager.MenuDataModel != null)
		{
			this.isConnecting = true;
			// Only the id strings of the selected entries are sent.
			string[] sendID = new string[SalelList.Count];
			for (int i = 0; i < SalelList.Count; i++)
			{
				sendID[i] = SalelList[i].id;
				Debug.Log("SendID ******** " + sendID[i]);
			}

			StartCoroutine(ModelManager.MenuDataModel.SellMajin(sendID, SellMajinCallback));
		}
	}

	/// <summary>
	/// Applies the server's new gold, pieces and MP, clears the selection and shows a result popup
	/// whose action sets the mode back to Start to reload the list.
	/// </summary>
	void SellMajinCallback(SellMajinResponseParam param)
	{
		SalelList.Clear();
		ModelManager.UserDataModel.uParam.gold = param.gold;

		// Pieces are capped at 99999, so a reported 100200 is stored as 99999.
		var majinPiece = Mathf.Min(99999, param.now_pieces);
		ModelManager.UserDataModel.uParam.majin_piece = majinPiece;

		Debug.Log("mp" + param.mp);
		ModelManager.UserDataModel.uParam.majin_point = param.mp;

		UIManager.LoadOverlay("PopUpMenu", "Overlay", obj => obj.GetComponent<PopUpMenu>().setPopMenu(() => { this.nowMode = Mode.Start; }, "売却しました", "閉じる", true, 350));
		SoundManager.PlaySEWithSeNo(SeNo.GenieSell, 0);
	}
	#endregion
}
