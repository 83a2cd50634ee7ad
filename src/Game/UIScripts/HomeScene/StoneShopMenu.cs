/*
 * Sells the magic-stone currency behind an age check. OnOpenUI fills the age buttons from the
 * pay-limit master and shows page 1 after a short delay. An age with limit -1 loads the shop at
 * once, and any other age passes a confirm page first. connectGetShopMenu fetches the items and
 * this month's spend, sorts the items by price, registers paymentCallBack and starts an inventory
 * query, and the RESTORE_FINISH result of that query builds the purchase buttons. A purchase is
 * refused if it would push holdings past 99999 or, for a limited age, push spending past the
 * monthly limit.
 */
using System.Collections;
using System.Collections.Generic;
using Master;
using UnityEngine;
using System;

public class StoneShopMenu : UIBase {

	/// <summary>
	/// Sets the vertical spacing of the generated buttons. Button n sits at y = -133n, so the third
	/// button (n = 2) is at -266.
	/// </summary>
	private const int BUTTON_INTERVAL_HEIGHT = 133;
	/// <summary>
	/// These are the help ids looked up when the legal-notice buttons are pressed.
	/// </summary>
	private const int Agreement_Specific_Commercial = 205;
	private const int Agreement_Fund_settlement = 206;

	/// <summary>
	/// Set in Start and cleared in OnDestroy, so the static setData reaches the live menu or does
	/// nothing when there is none.
	/// </summary>
	private static StoneShopMenu instance = null;

	[SerializeField]
	PurchaseButton buttonPre;

	/// <summary>
	/// 今月中の課金数
	/// 警告の判定をするため、ボタンリスト生成後に受け取る
	/// </summary>
	int monthlyCharge = 0;

	/// <summary>
	/// 今月中の課金上限数
	/// 警告の判定をするため、ボタンリスト生成後に受け取る
	/// </summary>
	int limitCharge = 0;

	/// <summary>
	/// 年齢確認を押すまでID保持
	/// </summary>
	int ageCheckID = 0;

	// UI変数

	[SerializeField]
	GameObject ageCheckPanel;

	[SerializeField]
	GameObject ageCheckPage1;

	[SerializeField]
	GameObject ageCheckPage2;

	/// <summary>
	/// Filled in the order given by MstPayLimit.getAgeList, so that list must not be longer than
	/// this array.
	/// </summary>
	[SerializeField]
	AgeCheckButton[] ageCheckButtonArray;

	[SerializeField]
	UIPanel scrollView;

	/// <summary>
	/// メニューと各魔光石ボタンのリスト
	/// </summary>
	MstMagicStone[] stoneList;

	#region LoadCallback
	/// <summary>
	/// Unregisters the payment callback so PurchaseManager stops calling this menu. It also
	/// restores the connecting-mask auto-delete that OnOpenUI turned off.
	/// </summary>
	protected override void OnDestroy()
	{
		instance = null;
		PurchaseManager.setCallBackFunction(null);
		MenuDataModel.Instance.IsAutoDeleteConnetingMask = true;
	}
	#endregion

	#region OpenCloseCallback
	public override IEnumerator OnOpenUI() {
        base.OnOpenUI();

		// Stacks the depths as menu 91, scroll list 92 and age-check panel 93, so the age check
		// covers the list.
		GetComponent<UIPanel>().depth = 91;
		scrollView.depth= 92;
		ageCheckPanel.GetComponent<UIPanel>().depth = 93;

		ageCheckPage1.SetActive(false);
		ageCheckPage2.SetActive(false);
		MstPayLimit[] payLimitList = MstPayLimit.getAgeList();			// 順序生まれ年度、上限金額の順に

		ageCheckPanel.SetActive(true);
		int cnt = 0;
		foreach (var payData in payLimitList)
			{
			// cnt walks ageCheckButtonArray in step with the age list.
			ageCheckButtonArray[cnt].setData(payData);
			cnt++;
		}

		// The panel is active now, but page 1 appears only after the 0.3 s delay in
		// openAgeCheckPanel.
		StartCoroutine(openAgeCheckPanel());

        Initialized = true;
		MenuDataModel.Instance.IsAutoDeleteConnetingMask = false;

		// The template button stays hidden, and RESTORE_FINISH turns it on only briefly to clone
		// it.
		buttonPre.gameObject.SetActive(false);
		yield break;
    }

	IEnumerator openAgeCheckPanel(){
		yield return new WaitForSeconds(0.3f);
		ageCheckPage1.SetActive(true);
		UIAnimationManager.play(ageCheckPage1, null ,UIAnimationType.Overlay_Popup2);
	}

    public override IEnumerator OnCloseUI()
    {
        yield break;
    }

    #endregion

    #region UnityFunction

    // Use this for initialization
    protected override void Start()
    {
		instance = this;
    }

    // Update is called once per frame
    protected override void Update()
    {
    }

    #endregion

	public void ShopError(GameObject menu)
	{
		if (menu != null)
		{
			menu.GetComponent<StoneShopMenuBase>().InitializeMenu(StoneShopMenuBase.SettingUIType.ShopError);
		}
	}

	public void ShopFinish(GameObject menu)
	{
		if (menu != null)
		{
			menu.GetComponent<StoneShopMenuBase>().InitializeMenu(StoneShopMenuBase.SettingUIType.ShopFinish);
		}
	}


	/// <summary>
	/// ショップリスト取得リクエスト
	/// </summary>
	private IEnumerator connectGetShopMenu(int ageID)
	{
		UIManager.ConnectingMask (true);
		int mediaID = 2;

		// アプリ内課金アイテムマスタGET
		mediaID = 2;

		// The response callback stores this month's spend and the item list, and the code below
		// relies on stoneList having been filled.
		yield return ModelManager.SetCoroutine (
			ModelManager.MenuDataModel.GetPayItems (
				mediaID,
				(GetPayItemsResponseParam res) => {
				monthlyCharge = res.monthly_charge;
				stoneList = res.pay_items;
			}));

		List<MstMagicStone> wList = new List<MstMagicStone>();
		int len = stoneList.Length;
		for(int i = 0; i < len; ++i) {
			wList.Add(stoneList[i]);
		}
		// Sorts a copy by ascending price and writes it back into stoneList in place. For example,
		// prices 480, 120 and 960 become 120, 480 and 960.
		wList.Sort(
			(a, b) => 
				{
					return a.price - b.price;
				});
		for(int i = 0; i < len; ++i) {
			stoneList[i] = wList[i];
		}

		// The callback has to be registered before the query starts, because the query's
		// RESTORE_FINISH result is what creates the purchase buttons.
		PurchaseManager.setCallBackFunction(paymentCallBack);
		PurchaseManager.startQueryInventory();

		DefaultHeader.HeaderUpdate();
		UIManager.ConnectingMask(false);
	}

	#region Callback

	/// <summary>
	/// Stores the chosen age's id and monthly limit. A limit of -1 skips the confirm page and loads
	/// the shop directly, and any other limit shows page 2 and waits for OnClickedPositiveButton.
	/// </summary>
	public void OnClickedAgeButton(GameObject obj){
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f);

		// オーバーレイ終了、スコア存在無しなのでSetActiveで表示・非表示を制御する
		ageCheckID = obj.GetComponent<AgeCheckButton>().payLimitID;
		limitCharge = obj.GetComponent<AgeCheckButton>().payLimitNum;
		if (limitCharge == -1){
			ageCheckPanel.SetActive(false);
			StartCoroutine(connectGetShopMenu(ageCheckID));
		}else{
			ageCheckPage1.SetActive(false);
			ageCheckPage2.SetActive(true);
			UIAnimationManager.play(ageCheckPage2, null ,UIAnimationType.Overlay_Popup2);
		}
	}
	/// <summary>
	/// Handles the confirm on page 2 by hiding the age panel and loading the shop with the stored
	/// ageCheckID.
	/// </summary>
	public void OnClickedPositiveButton(){
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f);
		ageCheckPanel.SetActive(false);
		StartCoroutine(connectGetShopMenu(ageCheckID));
	}

	public void OnClickedNegativeButton(){
		SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0.0f, 1.0f);
		UIManager.CloseOverlay("Overlay");
	}

	/// <summary>
	/// 購入ボタンを押した時に呼ばれる
	/// </summary>
	public void OnClickedPurchaseButton(GameObject obj)
	{
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f);
		MstMagicStone mStone = obj.GetComponent<PurchaseButton>().itemData;

		// Checks the holdings cap. Owning 99000 and buying a 1200 pack would give 100200, which is
		// over 99999, so a popup explains and no purchase starts.
		int storeNum = ModelManager.UserDataModel.uParam.magic_stone;

		// 8365 【課金】購入画面へ移動前に、上限チェック追加
		if (storeNum + mStone.number > 99999)
		{
			UIManager.LoadOverlay("PopUpMenu", "Overlay", (GameObject res) =>
			{
				res.GetComponent<PopUpMenu>().setPopMenu("魔光石の所持上限を超えてしまうため、\nこれ以上購入する事ができません\n※魔光石の所持上限は" + 99999 + "個です", "閉じる", true, 350);
			}, false);
			return;
		}

		// A limited age may buy only while price plus this month's spend stays within limitCharge.
		// With a limit of 5000, a spend of 4000 and a price of 1200, the total is 5200, which is
		// over 5000, so the purchase is refused.
		if (limitCharge == -1){
			PurchaseManager.StartPurchase(mStone, ageCheckID);
		}
		else if (limitCharge < mStone.price + monthlyCharge){
			UIManager.LoadOverlay("PopUpMenu", "Overlay", (GameObject res) =>
			{
				res.GetComponent<PopUpMenu>().setPopMenu("今月の課金できる上限を超えています\n" + limitCharge + " > " + mStone.price   + " + " + monthlyCharge, "閉じる", true, 350);
			}, false);
		}
		else {
			PurchaseManager.StartPurchase(mStone, ageCheckID);
		}
	}

	/// <summary>
	/// ショップ画面から呼び出される関数
	/// 月途中での再生成時に、月間課金額を渡しておく。
	/// </summary>
	public static void setData(int _monthly_charge, int magicStoneNum)
	{
		if (instance == null)
		{
			return;
		}
		instance.monthlyCharge = _monthly_charge;
	}

    /// <summary>
    /// 決済終了時に呼び出す関数
    /// </summary>
    public void paymentCallBack(PurchaseResult id, int paymentStoneNum, string message = "")
    {
        // Request or validation errors send the user back to the title. A cancel closes the
        // overlay or reloads the shop, depending on the scene. Completion refreshes the header and
        // reports the count, RESTORE_FINISH builds the buttons, and any other result returns to
        // the boot menu.
        switch (id)
        {
            case PurchaseResult.PRODUCT_CHECK_ERROR:
            case PurchaseResult.PURCHASE_REQUEST_ERROR:
            case PurchaseResult.VALIDATE_RECEIPT_ERROR:
                // 項目の確認に失敗した場合は終了
                UIManager.OpenDialog(0, "購入処理に失敗しました。\nタイトルに戻ります", (int pressButton) => { returnTitle(); }, true);
                break;
			case PurchaseResult.PURCHASE_REQUEST_CANCEL:
			{
				// Inside GameMain only the overlay is closed, while elsewhere the overlay is
				// destroyed and the ShopMenu scene is reloaded.
				if (UIManager.GetCurentSceneName() == "GameMain")
				{
					UIManager.OpenDialog(0, "購入をキャンセルしました。", (int pressButton) => { 
						UIManager.CloseOverlay("Overlay"); }, true);
				}
				else
				{
					UIManager.OpenDialog(0, "購入キャンセルしました。\n前の画面に戻ります", (int pressButton) => {
						UIManager.DestroyOverlay("Overlay");
						UIManager.NextScene("ShopMenu");}, true);
				}
				break;
			}
			case PurchaseResult.PURCHASE_COMPLETE:
			{
				UIManager.ConnectingMask(false);

				// ユーザデータ更新、各ボタンの数値を更新する
				DefaultHeader.HeaderUpdate();
				SoundManager.PlaySEWithSeNo( SeNo.ItemBuy , 0.0f, 1.0f );

				// The NPC thank-you voice plays only when the purchase was made from the ShopMenu
				// scene.
				if (UIManager.GetCurentSceneName() == "ShopMenu") {
					float volume1004 = SoundManager.GetCharaVoiceVolume(1004);
					SoundManager.PlayVoiceAssetBundleStringPath("npcMenu", "nunly", "sys_00002_05.mp3", volume1004);
				}

				UIManager.LoadOverlay("PopUpMenu", "Overlay", (GameObject obj) =>
				{
					obj.GetComponent<PopUpMenu>().setPopMenu("魔光石を" + paymentStoneNum + "個購入しました。", "閉じる", true, 350);
				});
				break;
			}
			case PurchaseResult.RESTORE_FINISH:
			{
				DefaultHeader.HeaderUpdate();
				int cnt = 0;

				// The template is activated before cloning so the clones start active, and it is
				// hidden again afterwards.
				buttonPre.gameObject.SetActive(true);

				foreach (var stone in stoneList)
				{
					GameObject obj = Instantiate(buttonPre.gameObject) as GameObject;
					obj.transform.parent = buttonPre.transform.parent;
					obj.transform.localPosition = new Vector3(0, cnt * BUTTON_INTERVAL_HEIGHT * -1, 0);
					obj.transform.localScale = Vector3.one;

					PurchaseButton stoneObj = obj.GetComponent<PurchaseButton>();

					// An unlimited buyer's button gets -1 and the flag true. Every other button
					// gets the remaining monthly budget, for example 5000 - 4000 = 1000.
					if (limitCharge == -1)
					{
						stoneObj.setData(stone, limitCharge, true);
					}
					else
					{
						stoneObj.setData(stone, (limitCharge - monthlyCharge));
					}
					cnt++;
				}
				buttonPre.gameObject.SetActive(false);
				break;
			}
			default:
				UIManager.ConnectingMask(false);
				UIManager.OpenDialog(0, "エラーが発生したため\nタイトルに戻ります", (int pressButton) => { 
					UIManager.DestroyOverlay("Overlay"); 
					UIManager.NextScene("BootMenu", true, false, null); }, true);
                break;
        }
    }

	/// <summary>
	/// タイトルに戻る
	/// </summary>
	void returnTitle()
	{
		UIManager.DestroyOverlay("Overlay");
		UIManager.NextScene("BootMenu", true, false, null);
	}

	public void closeButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0.0f, 1.0f);
		UIManager.CloseOverlay("Overlay");
	}

	#endregion

	/// <summary>
	/// Both legal-notice buttons reuse connectServer, each with a different help id.
	/// </summary>
	public void OnClickSpecific_Commercial()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f);
		StartCoroutine(connectServer(Agreement_Specific_Commercial));
	}

	public void OnClick_UseAgreement()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f);
		StartCoroutine(connectServer(Agreement_Fund_settlement));
	}

	#region helpmenu

	/// <summary>
	/// Fetches the help master, picks the entry with the matching id (a later match overwrites an
	/// earlier one), turns its content into HelpData and opens it as a rule page with the back
	/// button disabled. If no entry matches, hData stays null and the title stays empty.
	/// </summary>
	IEnumerator connectServer(int id)
	{
		UIManager.ConnectingMask(true);

		// ヘルプマスターGET
		MstHelp[] mstHelp = null;
		yield return ModelManager.SetCoroutine(
			ModelManager.MenuDataModel.GetHelpMaster(
				(int)MstHelp.HelpID.GetUserInformation,
				(GetHelpMasterParam res) => {
					mstHelp = res.help_data;
				}));

		// ヘルプマスタ解析
		HelpData hData = null;
		string title = string.Empty;

		foreach (var help in mstHelp){
			if (help.id == id)
			{
				hData = (HelpData)APIBase.ToObject<HelpData>(help.content);
				title = help.title;
			}
			
			Debug.Log("id" + help.id + "headder" + help.title);
		}

		// UIヘルプメニュー呼び出し
		UIManager.LoadOverlay("ResponseMenuContentBase", "Overlay", (GameObject obj) =>
		{
			obj.GetComponent<ResponseMenuContentBase>().disiableBackButton();
			obj.GetComponent<ResponseMenuContentBase>().setPage(hData, ResponseMenuBase.ResponseUIType.Rule, title);
		});

		UIManager.ConnectingMask(false);
		yield break;
	}

	#endregion
}
