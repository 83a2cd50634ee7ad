/*
 * Drives the footer tab bar. Each tab, Back or Home click plays a sound, then either forwards to a
 * callback registered with SetButtonCallback (SendMessage with the stored method name) or destroys
 * the overlay and loads that section's scene. The footer slides vertically by tweening
 * headerObject between y=0 (shown) and a negative offset. isFooterFadeOut records which side it is
 * on, and isMoving blocks overlapping slides. A static instance, set in Start and cleared in
 * OnDestroy, lets other screens update notice badges, mark the current tab and request slides
 * without holding a reference. isEnable, set through setEnableFotter, gates every slide requested
 * by the player or by MoveFooter.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// フッタークラス
/// </summary>
public class DefaultFooter : FooterBase
{
	/// <summary>
	/// Offsets below the shown position: 130 for a normal slide-down and 190 when setEnableFotter
	/// hides the footer completely. FADE_SPEED is the tween length in seconds and also how long
	/// isMoving stays set.
	/// </summary>
	const int HYDE_HEIGHT				= 130;
	const int ALL_HYDE_HEIGHT			= 190;
	const float FADE_SPEED				= 0.3f;		
	/// <summary>
	/// Set in Start and cleared in OnDestroy. setNoticeNum and changeFooterButton dereference it
	/// directly, so they need a footer that has already started.
	/// </summary>
	private static DefaultFooter instance;

	/// <summary>
	/// The object that init, fadeInFooter and moveFooter move to slide the footer.
	/// </summary>
	[SerializeField]  GameObject headerObject;
	
	[SerializeField]  GameObject    backButton;                 // 「戻る」ボタン
	[SerializeField]  GameObject    homeButton;					// 「ホームへ」ボタン
	
	[SerializeField]  UISprite			arrowSprite;
	
	private GameObject selectButton;
	
	[SerializeField]  UILabel    majin_buttonMessageLabel;	// 悪魔infoメッセージラベル	
	[SerializeField]  UILabel    factory_buttonMessageLabel;	// 工房infoメッセージラベル	
	private bool isMoving;
	/// <summary>
	/// True while the footer sits at a hidden offset. moveFooter flips it when a slide begins, not
	/// when the tween ends.
	/// </summary>
	private bool isFooterFadeOut;

	/// <summary>
	/// Tab buttons indexed by FooterButtonEnum Dungeon through Shop. Max - 2 gives six slots, since
	/// Back and Home are handled as plain GameObjects.
	/// </summary>
	[SerializeField]
	private UIButton[] btn = new UIButton[(int)FooterButtonEnum.Max - 2];

	/// <summary>
	/// One slot per FooterButtonEnum value below Max, including Back and Home. A non-null object at
	/// an index replaces that button's default navigation.
	/// </summary>
	private GameObject[] buttonCallbackObject = new GameObject[(int)FooterButtonEnum.Max];
	private string[]     buttonCallbackMethod = new string[(int)FooterButtonEnum.Max];
	
	// 通知数表示
	public static void setNoticeNum(FooterButtonEnum target, int num)
	{
		UILabel messageLabel;
		// Only Devil and Factory have badges; any other target returns without changes.
		switch(target){
		case FooterButtonEnum.Devil:	// 悪魔
				messageLabel = instance.majin_buttonMessageLabel;
				break;
		case FooterButtonEnum.Factory:	// 工房
				messageLabel = instance.factory_buttonMessageLabel;
				break;
		default: return;
		}
		
		// Zero or negative counts hide the badge. Larger counts are capped at 999, so the badge
		// shows at most three digits.
		if( num <= 0 ) {
			messageLabel.gameObject.SetActive(false);
			return;
		}
		messageLabel.gameObject.SetActive(true);
		if( num >= 999 ) {
			num = 999;
		}
		messageLabel.text = num.ToString();
		
		int width = (int)messageLabel.printedSize.x;
		
		//  かっこわるいですね。text が再更新されてから，幅を再取得しているので・・
		UIRect rect;
		UISpriteData data;
		UISprite back1Sprite;
		UISprite back2Sprite;		
		
		GameObject back1 = messageLabel.transform.FindChild("back1").gameObject;
		GameObject back2 = messageLabel.transform.FindChild("back2").gameObject;
		back1Sprite = back1.GetComponent<UISprite>();
		data = back1Sprite.GetAtlasSprite();
		rect = back1Sprite.GetComponent<UIRect>();
		
		// Each background is stretched to the text width plus padding and keeps its atlas sprite
		// height. For example, a printed width of 30 makes back1 52 wide and back2 64.
		rect.SetRect(0,0,width+22 , data.height);
		// The local position is reset to the label origin after resizing, so both backgrounds stay
		// on the number.
		back1Sprite.transform.localPosition = Vector3.zero;
		
		back2Sprite = back2.GetComponent<UISprite>();
		data = back2Sprite.GetAtlasSprite();
		rect = back2Sprite.GetComponent<UIRect>();
		rect.SetRect(0,0, width+22+12 , data.height);
		back2Sprite.transform.localPosition = Vector3.zero;
	}
	
    /// <summary>
    /// UI開くとき
    /// </summary>
    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
		// No setup beyond flagging the UI as initialized; the instance and badges are handled in
		// Start.
		Initialized = true;
 		yield break;
    }

    /// <summary>
    /// UIを破棄するとき
    /// </summary>
    protected override void OnDestroy()
    {
        instance = null;
    }
    /// <summary>
    /// UI開始時
    /// </summary>
    protected override void Start()
    {
        // Registers this footer for the static helpers. Both badges stay hidden until setNoticeNum
        // reports a positive count.
        instance = this;			
		majin_buttonMessageLabel.gameObject.SetActive(false);	// 悪魔
		factory_buttonMessageLabel.gameObject.SetActive(false); //工房　
        base.Start();
    }
    /// <summary>
    /// Empty override, so UIBase's per-frame Update does not run for the footer.
    /// </summary>
    protected override void Update()
    {
    }
	
	/// <summary>
	/// Resets the footer for a new screen. Home and Back are made active (flg true), the footer is
	/// pushed to the hidden offset if it is not already there, callbacks are dropped, all tabs are
	/// re-enabled and the arrow is updated.
	/// </summary>
	public override void init()
	{
		isEnableFooterButton(true,FooterState.Home_Back_delete);
		if(isFooterFadeOut == false){
			isFooterFadeOut = true;
			// Moves instantly without a tween. The isFooterFadeOut check keeps repeated init calls
			// from pushing it down twice.
			headerObject.transform.localPosition = headerObject.transform.localPosition + new Vector3(0,-HYDE_HEIGHT,0); 
		}	
		ClearButtonCallbackAll ();
		enableButtonAll ();
		SetFooterArrow();
	}
    /// <summary>
    /// 選択中のタブボタンだけを無効にする
    /// </summary>
    /// <param name="num">選択中のボタン</param>
    public static void changeFooterButton(FooterBase.FooterButtonEnum num)
    {
		instance.checkSwitchButton ((int)num);
    }

	/// <summary>
	/// Re-enables the six tabs, then disables only the chosen one so the current section cannot be
	/// selected again. id must be a tab value below Back, since btn has no slots for Back or Home.
	/// </summary>
	bool checkSwitchButton(int id)
	{
		for(int i = 0; i < (int)FooterButtonEnum.Back; i++){
			btn[i].isEnabled = true;
		}
		btn[id].isEnabled = false;
		return true;
	}
    /// <summary>
    /// ダンジョン遷移
    /// </summary>
	/// 通知あればコールバック
	/// +チュートリアルログ
 	/// 通常遷移
    public void OnClickedDungeonButton()
    {
		// The menu visit is logged only once HomeMenu reports the tutorial finished; sound and
		// navigation run either way.
		if(HomeMenu.FinishTutorialFlg == true){
			ModelManager.UserDataModel.LogShowMenuAfterTutorial(FirstHomeLog.Footer_Quest) ;
		}
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1.0f, false);

        // Unity's object test treats a destroyed target as null, so a receiver destroyed since
        // registration falls through to default navigation.
        if ( buttonCallbackObject[(int)FooterButtonEnum.Dungeon] ) {
			buttonCallbackObject[(int)FooterButtonEnum.Dungeon].SendMessage(buttonCallbackMethod[(int)FooterButtonEnum.Dungeon]);
		}else{			
	        // Unlike the other tab handlers, this path leaves registered callbacks in place before
	        // changing scene.
	        UIManager.DestroyOverlay("Overlay");
	        UIManager.NextScene("QuestTopMenu");	
		}
    }
	//遷移
    private void StartQuest(string quest)
    {
        // The quest argument is not read; this always loads GameMain.
        UIManager.DestroyOverlay("Overlay");
        UIManager.NextScene("GameMain");
    }
	/// <summary>
    /// 工房遷移
	/// +チュートリアルログ
    /// </summary>
	/// 通知あればコールバック
 	/// 通常遷移
    public void OnClickedFactoryButton()
    {
		if(HomeMenu.FinishTutorialFlg == true){
			ModelManager.UserDataModel.LogShowMenuAfterTutorial(FirstHomeLog.Footer_Factory) ;
		}
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1.0f, false);
			if ( buttonCallbackObject[(int)FooterButtonEnum.Factory] ) {
				buttonCallbackObject[(int)FooterButtonEnum.Factory].SendMessage(buttonCallbackMethod[(int)FooterButtonEnum.Factory]);
			} else {
				// Callbacks are cleared before leaving, so a registration made by the current
				// screen does not take over the button on the next one.
				ClearButtonCallbackAll();
				UIManager.DestroyOverlay("Overlay");
				UIManager.NextScene("FactoryMenu");
			}
    }
	/// <summary>
    /// 悪魔遷移
	/// &ログ
    /// </summary>
	/// 通知あればコールバック
 	/// 通常遷移
    public void OnClickedDevilButton()
    {
		if(HomeMenu.FinishTutorialFlg == true){
			ModelManager.UserDataModel.LogShowMenuAfterTutorial(FirstHomeLog.Footer_Majin) ;
		}
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1.0f, false);
			if ( buttonCallbackObject[(int)FooterButtonEnum.Devil] ) {
				buttonCallbackObject[(int)FooterButtonEnum.Devil].SendMessage(buttonCallbackMethod[(int)FooterButtonEnum.Devil]);
			} else {
				ClearButtonCallbackAll();
				UIManager.DestroyOverlay("Overlay");
				UIManager.NextScene("ReinforcementMenu");
			}
    }
	/// <summary>
    /// 着替え遷移
	/// </summary>
	/// +チュートリアルログ
	/// 通知あればコールバック
 	/// 通常遷移
   public void OnClickedClothesButton()
    {
		if(HomeMenu.FinishTutorialFlg == true){
			ModelManager.UserDataModel.LogShowMenuAfterTutorial(FirstHomeLog.Footer_Cloak) ;
		}
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1.0f, false);			
		if ( buttonCallbackObject[(int)FooterButtonEnum.Cloak] ) {
			buttonCallbackObject[(int)FooterButtonEnum.Cloak].SendMessage(buttonCallbackMethod[(int)FooterButtonEnum.Cloak]);
		} else {
			ClearButtonCallbackAll();
			UIManager.DestroyOverlay("Overlay");
			UIManager.NextScene("CloakMenu");
		}
    }
	/// <summary>
    /// ガチャ遷移
	/// </summary>
	/// +チュートリアルログ
	/// 通知あればコールバック
 	/// 通常遷移
    public void OnClickedGachaButton()
    {
		if(HomeMenu.FinishTutorialFlg == true){
			ModelManager.UserDataModel.LogShowMenuAfterTutorial(FirstHomeLog.Footer_Gacha) ;
		}
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1.0f, false);
		if ( buttonCallbackObject[(int)FooterButtonEnum.Gacha] ) {
			buttonCallbackObject[(int)FooterButtonEnum.Gacha].SendMessage(buttonCallbackMethod[(int)FooterButtonEnum.Gacha]);
		} else {
			ClearButtonCallbackAll();
        	UIManager.DestroyOverlay("Overlay");
			UIManager.NextScene("GachaTopMenu");
		}
    }
	/// <summary>
    /// ショップ遷移
	/// +チュートリアルログ
    /// </summary>
	/// 通知あればコールバック
 	///  通常遷移
    public void OnClickedShopButton()
    {
		if(HomeMenu.FinishTutorialFlg == true){
			ModelManager.UserDataModel.LogShowMenuAfterTutorial(FirstHomeLog.Footer_Shop) ;	
		}
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1.0f, false);
		if ( buttonCallbackObject[(int)FooterButtonEnum.Shop] ) {
			buttonCallbackObject[(int)FooterButtonEnum.Shop].SendMessage(buttonCallbackMethod[(int)FooterButtonEnum.Shop]);
		} else {
			ClearButtonCallbackAll();
        	UIManager.DestroyOverlay("Overlay");
			UIManager.NextScene("ShopMenu");
		}
    }
	/// <summary>
    /// ホーム遷移
    /// </summary>
	/// 通知あればコールバック
 	///  通常遷移
    public void OnClickedHomeButton()
    {
		// Home has no tutorial log, unlike the tab handlers.
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1.0f, false);
     if ( buttonCallbackObject[(int)FooterButtonEnum.Home] ) {
			buttonCallbackObject[(int)FooterButtonEnum.Home].SendMessage(buttonCallbackMethod[(int)FooterButtonEnum.Home]);
		} else {
			ClearButtonCallbackAll();
        	UIManager.DestroyOverlay("Overlay");
			UIManager.NextScene("HomeMenu");
		}
    }
	/// <summary>
    /// 戻るボタン
    /// </summary>
	/// バックキーも同じ処理なのでmenu.csで代用してもOK
	/// 通知あればコールバック
 	///  通常遷移
    public void OnClickedBackButton()
    {
		// Back uses the Cancel sound. Its default path closes the overlay and returns to the
		// previous scene without clearing callbacks.
		SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0, 1.0f, false);
		if ( buttonCallbackObject[(int)FooterButtonEnum.Back] ) {
			buttonCallbackObject[(int)FooterButtonEnum.Back].SendMessage(buttonCallbackMethod[(int)FooterButtonEnum.Back]);
		} else {
			UIManager.CloseOverlay("Overlay");
        	UIManager.PrevScene();
		}
    }
	/// <summary>
	/// ボタンクリック処理分岐
	/// </summary>
	/// <param name='button'>
	/// Button.
	/// </param>
	public void OnClickButton(FooterBase.FooterButtonEnum button)
	{
		// Routes a button value to its handler; Max matches no case and does nothing.
		switch(button)
		{
			case FooterButtonEnum.Back:				// 戻る
				OnClickedBackButton();
				break;
			case FooterButtonEnum.Home:				// ホーム
				OnClickedHomeButton();
				break;
			case FooterButtonEnum.Dungeon:			// ダンジョン
				OnClickedDungeonButton();
				break;
			case FooterButtonEnum.Factory:			// 工房
				OnClickedFactoryButton();
				break;
			case FooterButtonEnum.Devil:			// 悪魔
				OnClickedDevilButton();
				break;
			case FooterButtonEnum.Cloak:			// 装備
				OnClickedClothesButton();
				break;
			case FooterButtonEnum.Gacha:			// ガチャ
				OnClickedGachaButton();
				break;
			case FooterButtonEnum.Shop:				// ショップ
				OnClickedShopButton();
				break;
		}
	}
	
    /// <summary>
    /// フッタボタン機能ON/OFF
    /// </summary>
    /// <param name="flg">できる/できない</param>
    /// <param name="s">処理切替用引数</param>
    public override void isEnableFooterButton(bool flg, FooterState s)
    {
        // flg applies to whichever of Back and Home the state names, so passing true shows them
        // despite the Delete names. All leaves both untouched.
        switch(s){
            case FooterState.All:
                break;
            case FooterState.BackDelete:
                backButton.SetActive(flg);  //戻るボタン
                break;				
			case FooterState.HomeDelete:  	   
				homeButton.SetActive(flg);  //ホームへボタン
				break;
			case FooterState.Home_Back_delete:
				homeButton.SetActive(flg);  //ホームへボタン
                backButton.SetActive(flg);  //戻るボタン
                break;
        }
    }
	/// <summary>
    /// Buttonを全て有効にする
    /// </summary>
 	public override void enableButtonAll()
    {
        // Only the six tabs are enabled; Back and Home visibility goes through
        // isEnableFooterButton.
        for(int i = 0; i < (int)FooterButtonEnum.Back ; i++){
			btn [i].isEnabled = true;
		}
    }
	
    /// <summary>
    /// 各フッタボタンからのコールバックを登録する
    /// </summary>
	public override void SetButtonCallback(FooterBase.FooterButtonEnum _button, GameObject _obj, string _method)
    {
		// A later call for the same button replaces the earlier pair. The name is passed to
		// SendMessage on click, so the target needs a method of that name.
		buttonCallbackObject[(int)_button] = _obj;
		buttonCallbackMethod[(int)_button] = _method;
    }

  	/// <summary>
    /// 各フッタボタンのコールバック情報をクリアする
    /// </summary>
    public override void ClearButtonCallback(FooterBase.FooterButtonEnum _button)
    {
		buttonCallbackObject[(int)_button] = null;
		buttonCallbackMethod[(int)_button] = null;
    }

  	/// <summary>
    /// 各フッタボタンのコールバック情報をクリアする（全部一気に捨てる）
 	/// </summary>
	public override void ClearButtonCallbackAll()
    {
		// Covers every slot, including Back and Home.
		for ( int i = 0; i < buttonCallbackObject.Length; i++ ) {
			buttonCallbackObject[i] = null;
			buttonCallbackMethod[i] = null;
		}
    }
	
	// フッターの開閉 ボタンから呼ばれる．
    public void OnClickedMoveFooterButton()
    {
		// Player toggles are ignored while setEnableFotter(false) is in effect.
		if (!isEnable ){
			return;
		}
        StartCoroutine(moveFooter());
    }
	public void MoveFooterReq(bool sw){
		if (!isEnable ){
			return;
		}
		// Slides only when the state matches sw. With the footer hidden, MoveFooter(true) opens
		// it; with it shown, MoveFooter(false) hides it. Any other combination does nothing.
		if(isFooterFadeOut == sw){	// 外から見えている時 可変するフッタ
            StartCoroutine(moveFooter());
		}
	}
	
   public static void MoveFooter(bool sw)
    {
		// Does nothing when no footer instance exists.
		if(instance != null){
			instance.MoveFooterReq(sw);
		}
    }

	public override void fadeInFooter()
	{
		// Shows the footer at once, without tween or sound, by adding 130 back to its current
		// position. This matches the offset init leaves.
		if(isFooterFadeOut == true){
			isFooterFadeOut = false;
			headerObject.transform.localPosition = headerObject.transform.localPosition + new Vector3(0,HYDE_HEIGHT,0); 
		}
		SetFooterArrow();		
	}
	private IEnumerator moveFooter(bool allHydeFlg = false)
    {

		// A slide requested while another runs is dropped, not queued.
		if (isMoving) {
            yield break;
        }

        isMoving = true;
        TweenPosition tp;
		
		int hydeHeight = HYDE_HEIGHT;
		if(allHydeFlg){
			hydeHeight = ALL_HYDE_HEIGHT;
		}

		if(isFooterFadeOut == true){	// 現在地が退避済み
   			// From hidden, the target is always y=0, whichever offset was used to hide it.
   			tp = TweenPosition.Begin(headerObject, FADE_SPEED, Vector3.zero);
            // Slide sounds are muted during the tutorial.
            if (TutorialManager.IsTutorial == false)
            {
				SoundManager.PlaySEWithSeNo(SeNo.OpenPopup, 0, 1.0f, false);
            }
		} else {
			tp = TweenPosition.Begin(headerObject, FADE_SPEED, new Vector3(0,-hydeHeight,0));
			if (TutorialManager.IsTutorial == false)
			{
				SoundManager.PlaySEWithSeNo(SeNo.ClosePopup, 0, 1.0f, false);
			}
		}
		if (tp != null) {
			tp.method = UITweener.Method.BounceIn;
		}

        // The state flips as the tween starts, so the arrow and later MoveFooterReq checks see the
        // destination at once.
        isFooterFadeOut = ! isFooterFadeOut;
		SetFooterArrow();
		
		yield return new WaitForSeconds(FADE_SPEED);
        isMoving = false;
    }
	
	public override void setEnableFotter(bool flg)
	{
		// Disabling forces the state to shown, so moveFooter takes its hide branch with the 190
		// offset: a footer at 0 goes to y=-190, and isFooterFadeOut ends true. Enabling slides it
		// back to 0 only if it is currently hidden.
		isEnable = flg;
		if(flg == false){
			isFooterFadeOut = false;
            StartCoroutine(moveFooter(allHydeFlg: true));
		}else{
			if (!isFooterFadeOut ){
				return;
			}
            StartCoroutine(moveFooter(false));			
		}
	}
	
	private void SetFooterArrow()
	{
		// Suffix a while hidden, b while shown; a missing sprite reference is skipped.
		if( arrowSprite != null ) {
			arrowSprite.spriteName = "footer_arrow_" + (isFooterFadeOut ? "a" : "b");
		}
	}
}
