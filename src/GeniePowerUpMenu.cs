/*
 * Shows the player's owned genies in pages of sixteen icons, lets the player flick or drag between
 * pages, and opens the power-up, details, sort and sell screens. Update drives a small state
 * machine: Start shows a connecting mask, hides the icons, fills the currency labels and starts a
 * coroutine that fetches the genies; LoadGenieData waits until the fetch callback clears
 * isConnecting, then builds the pages and opens the tutorial on a first visit. PageChange runs
 * every frame before that switch and reads press flags set by the panel's press and release
 * handlers to slide the panel and page bar. UpdateGenieIcon fills three icon sets (the selected
 * page and its two neighbours) from UserDataModel.GenieList, and SetStatus relabels them for the
 * attack or level view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 魔神の強化・売却・ソートを行うクラス.
/// </summary>
public class GeniePowerUpMenu : UIBase
{
  //モード
  private enum Mode
  {
    Start,
    WaitGetGenieData,
    LoadGenieData,
    Genie,
  };
  /// <summary>
  /// Update moves this from Start to LoadGenieData to Genie, and Genie does nothing per frame.
  /// </summary>
  private Mode nowMode = Mode.Start;
  /// <summary>
  /// Set only by GetGenieAPI when uParam exists; if uParam is null it stays false, so LoadGenieData
  /// builds the menu on the next frame from whatever GenieList already holds.
  /// </summary>
  private bool isConnecting = false;  //魔神の取得が終ったらfalseに

  private enum ViewMode
  {
    Attack,   //攻撃力
    Level,  //レベル
  };
  /// <summary>
  /// Attack shows the "攻撃力" label with attack, Level shows "Lv." with level; OnClickViewButton
  /// toggles between them.
  /// </summary>
  private ViewMode nowViewMode = ViewMode.Attack;

  //変数
  [SerializeField]
  private GameObject _EquipPanel;
  private GameObject EquipPanel { get { return _EquipPanel; } }

  [SerializeField]
  private UISprite _PageBarButton;
  private UISprite PageBarButton { get { return _PageBarButton; } }

  [SerializeField]
  private UILabel nowMoneyLabel;         //所持金
  [SerializeField]
  private UILabel nowGeniePointLabel;    //現在の所持魔神ポイント
  [SerializeField]
  private UILabel nowGeniePieceLabel;    //現在の所持魔神のかけら
  [SerializeField]
  private UILabel geniePageLabel;         //魔神の所持ページ数
  /// <summary>
  /// Set to selectPage on every frame of a page animation, so after the final increment or
  /// decrement it still holds the page that was left; UpdateGenieIcon compares the two.
  /// </summary>
  private int prevGeniePage;      //別のページに移動したらそのページ番号を記録
  /// <summary>
  /// Stays -1 until GetPrevScenePage is called, and is forwarded to the sell, details and
  /// reinforcement menus.
  /// </summary>
  private int prevPage = -1;      //画面変移前の所持魔神のページ数
  /// <summary>
  /// Running total of icons up to the current page: with 20 genies it starts at 16 on page 0,
  /// moving to page 1 adds 4 to give 20, and moving back subtracts page 1's 4 to give 16.
  /// </summary>
  private int preIconNum = 0;           //変化の直前のアイコン数
  /// <summary>
  /// True only while SortUpdate runs, so a re-sort does not alter preIconNum.
  /// </summary>
  private bool isSort;                 //ソートのフラグ
  [SerializeField]
  private GameObject scrollBarObject;  //スクロールバーのオブジェクト
  [SerializeField]
  private GameObject dragAreaObject;  //ドラッグエリアのオブジェクト

  [SerializeField]
  private GenieListContent[] _GenieIconCenter;
  /// <summary>
  /// The center set is the visible page; the left and right sets hold the neighbouring pages so
  /// they are already filled while the panel slides.
  /// </summary>
  public GenieListContent[] GenieIconCenter { get { return _GenieIconCenter; } }
  [SerializeField]
  private GenieListContent[] _GenieIconRight;
  public GenieListContent[] GenieIconRight { get { return _GenieIconRight; } }
  [SerializeField]
  private GenieListContent[] _GenieIconLeft; 
  public GenieListContent[] GenieIconLeft { get { return _GenieIconLeft; } }

#pragma warning disable 0169
  /// <summary>
  /// The icon last tapped or long-pressed; the overlay and scene callbacks read it later.
  /// </summary>
  private GenieListContent touchContent;
#pragma warning restore 0169

  //ゲニの画面移動用のフラグ群
  private bool oldPressEquip;
  /// <summary>
  /// Set by OnPressEquipPanel and cleared on release; PageChange compares it with oldPressEquip to
  /// find the frame the finger lifts.
  /// </summary>
  private bool onPressEquip;
  private bool pageChanging;
  private bool pageChangeMinus;
  private Vector3 equipMousePos;
  private Vector3 startEquipMousePos;
  /// <summary>
  /// Seconds the panel has been held; a release under FlickTimeThreshold is judged as a flick, a
  /// longer one by the panel's offset.
  /// </summary>
  private float pressEquipTimer;
  /// <summary>
  /// Elapsed seconds of the page slide, divided by PageChangeTime to give the tween parameter.
  /// </summary>
  private float moveParam;
  private float moveStartX;
  private float moveTargetX;
  /// <summary>
  /// Zero-based index of the last page, not a page count; 0 means one page or no genies.
  /// </summary>
  private int pageMax;
  private int selectPage;

  private const float FlickTimeThreshold = 0.2f;  //flick判定の時間閾値
  /// <summary>
  /// A fraction of screen width: on a 1000-pixel-wide screen a flick must travel more than 150
  /// pixels.
  /// </summary>
  private const float FlickMoveShreshold = 0.15f;         //flick判定の移動量閾値
  /// <summary>
  /// Width of the page bar track; the -256 in the bar position formulas is half of it, so page 0's
  /// bar starts at the track's left edge.
  /// </summary>
  private const float PageBarWidth = 512.0f;
  private const float ViewModeChangeTime = 0.2f;
  private const float PageChangeTime = 0.15f;
  private const float ModeChangeTime = 0.15f;
  private const float CharaChangeTime = 0.15f;
  /// <summary>
  /// The panel's drag offset is clamped to plus or minus this, so PageChangePosThreshold is
  /// reachable only near the clamp.
  /// </summary>
  private const float PageDragPosMax = 200.0f;    //ページの移動のドラッグの移動量の最大値
  private const float PageChangePosThreshold = 150.0f;
  /// <summary>
  /// Each released frame multiplies the panel's x by 1 - deltaTime × 10, about 0.83 at 60 fps.
  /// </summary>
  private const float PanelSpringPower = 10.0f;
  private const int GenieIconMax = 16;  //魔神のアイコンの最大数

  public override IEnumerator OnOpenUI()
  {
    base.OnOpenUI();

    SoundManager.PlayBGM(BgmNo.HOME);

    if (!Initialized)
    {
      Initialized = true;
    }

    yield break;
  }

  protected override void OnDestroy()
  {
    // Releases textures loaded through SetGenieIconTexture when the menu is destroyed.
    GenieTextureManager.UnLoadAsset();
    base.OnDestroy();
  }

  public override IEnumerator OnCloseUI()
  {
    base.OnCloseUI();

    // Cleared so the next OnOpenUI marks the menu initialized again.
    Initialized = false;

    GenieTextureManager.UnLoadAsset();

    UIManager.FooterController(false,FooterBase.FooterState.BackDelete);

    yield break;
  }

  /*!
    * @brief 開始処理.
    */
  protected override void Start()
  {
    base.Start();
  }

  /*!
    * @brief 更新.
    */
  protected override void Update()
  {
    base.Update();

    PageChange();

    switch (nowMode)
    {
      case Mode.Start:
        //modeの初期化
        UIManager.ConnectingMask(true);

        //メニューの初期化
        this.InitMenuFirst();

        //魔神情報の取得
        this.GetGenieAPI();
        // The fetch is asynchronous, so the result is checked on later frames rather than here.
        nowMode = Mode.LoadGenieData;

        break;
      case Mode.LoadGenieData:
        if (!isConnecting)
        {
          this.InitMenu();

          //魔神データが取得できたらconnectingを消す.
          UIManager.ConnectingMask(false);

          //チュートリアルがあったらメニューを出す
          if (TutorialManager.IsFirst(TutorialKind.GeniePowerUp))
          {
            TutorialManager.OpenTutorialMenu(TutorialKind.GeniePowerUp, false); 
          }

          //次のモードへ
          nowMode = Mode.Genie;
        }
 
        break;
      case Mode.Genie:
        break;
    }
  }

  /// <summary>
  /// メニューの初期化(最初に見えないようにする).
  /// </summary>
  private void InitMenuFirst()
  {
    Debug.Log("InitMenuFirst ******* ");

    //魔神の絵を非表示に
    GenieListContent[] icon = GenieIconCenter;

    for (int i = 0; i < icon.Length; i++)
    {
      // Only the center icons are hidden here; the left and right sets are set when pages are
      // built.
      icon[i].gameObject.SetActive(false);
    }

    //スクロールバーとドラッグエリアを非表示に
    scrollBarObject.SetActive(false);
    dragAreaObject.SetActive(false);

    // When uParam is null the currency labels keep their previous text.
    if (ModelManager.UserDataModel.uParam != null)
    {
      //プレイヤー情報を設定
        //所持金
      int playerGold = Mathf.Min(99999999, ModelManager.UserDataModel.uParam.gold);
      int majinPoint = Mathf.Min(99999999, ModelManager.UserDataModel.uParam.majin_point);
      int majinPiece = Mathf.Min(99999, ModelManager.UserDataModel.uParam.majin_piece);

      this.nowMoneyLabel.text = playerGold.ToString();
      this.nowGeniePointLabel.text = majinPoint.ToString();
      this.nowGeniePieceLabel.text = majinPiece.ToString();
    }
  }

  /// <summary>
  /// メニューの表示.
  /// </summary>
  private void InitMenu()
  {
    Debug.Log("InitMenu ******* ");

    ////魔神の表示
    ChangeGenieTab();

    ////スクロールバーとドラッグエリアを表示
    SetScrollObject();

    //ページ数を更新
    if (ModelManager.UserDataModel.uParam != null)
    {
      // Shows owned genies over slot capacity, for example "37/50".
      this.geniePageLabel.text = ModelManager.UserDataModel.GenieList.Count + "/" + ModelManager.UserDataModel.uParam.max_majin_slot;
    }
  }

  private void SetScrollObject()
  {
    // The scroll bar and drag area appear only when there is more than one page; with one page
    // they stay hidden from InitMenuFirst.
    if(pageMax > 0)
    {
      scrollBarObject.SetActive(true);
      dragAreaObject.SetActive(true);
    }
  }

  private void SetGenieDeta(GameObject icon)
  {
    Transform iconTransform = icon.transform;
    UISprite name;

    TryGetChildComponent(iconTransform, "Chara", out name);           //魔神のアイコン

    TryGetChildComponent(iconTransform, string.Empty, out name);    //魔神のアイコンの背景
  }

  private List<EventDelegate> CreateDelegate(MonoBehaviour target, string methodName, GameObject obj)
  {
    List<EventDelegate> list = new List<EventDelegate>();
    // The method must take at least one argument, because the first parameter slot is filled with
    // obj after target and methodName are set.
    EventDelegate ev = new EventDelegate();
    ev.target = target;
    ev.methodName = methodName;
    list.Add(ev);

    //引数を設定
    ev.parameters[0].obj = obj;

    return list;
  }

  /// <summary>
  /// ぐじゃぐじゃにしちゃったリストを綺麗に片付けます
  /// </summary>
  /// <param name="cleanList"></param>
  private void CleanList(GameObject cleanList)
  {
    Transform trans = cleanList.transform;
    List<Transform> transList = new List<Transform>();

    // Children are copied first because unparenting them while enumerating the transform would
    // change the collection being walked.
    foreach (Transform t in trans)
    {
      transList.Add(t);
    }

    foreach (Transform t in transList)
    {
      // Unparenting removes the child from the hierarchy at once, while Destroy takes effect later
      // in the frame.
      t.parent = null;
      GameObject.Destroy(t.gameObject);
    }
  }
  /// <summary>
  /// 魔神のアイコンボタンに割り当てる関数
  /// </summary>
  public void OnClickGenie(GameObject obj)
  {
    // Taps during a page slide are ignored so the chosen icon matches the page on screen.
    if (pageChanging)
    {
      return;
    }

    SoundManager.PlaySEWithSeNo(SeNo.Select);

    //選択した魔神の情報を取得
    touchContent = obj.GetComponent<GenieListContent>();

    //魔神データをほかの画面に渡せるようにプレハブセット
    GeniePowerUpExecuteMenu.GetPrevGenieData(touchContent);

    UIManager.NextScene("GeniePowerUpExecuteMenu");
  }

  /// <summary>
  /// ソートボタンに割り当てる関数
  /// </summary>
  public void OnClickSortButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo.Decide);

    UIManager.LoadOverlay("GenieSortMenu", "Overlay");
  }
  
  /// <summary>
  /// 売却ボタンに割り当てる関数
  /// </summary>
  public void OnClickSellButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo.Decide);
    // SellCallBack runs on the opened sell menu to pass it prevPage.
    UIManager.NextScene("GenieSellMenu", true, false, SellCallBack);
  }

  /// <summary>
  /// 魔神のアイコンの長押しに割り当てる関数.
  /// </summary>
  public void OnLongClickGenie(GameObject obj)
  {
    if (pageChanging)
    {
      return;
    }

    // Ends the drag press; on the next frame PageChange treats this as a release, and the panel
    // can flick or spring back.
    onPressEquip = false;
    SoundManager.PlaySEWithSeNo(SeNo.Select);
    touchContent = obj.GetComponent<GenieListContent>();
    // SetGenieDetailData receives the overlay object and fills it from touchContent.
    UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", SetGenieDetailData);
  }

  /// <summary>
  /// GeniePowerUpExecuteMenu表示時の引数.
  /// </summary>
  /// <param name="obj"></param>
  private void GeniePowerUpCallback(UIBase obj)
  {
    obj.GetComponent<GeniePowerUpExecuteMenu>().GetGenieData(touchContent);
  }

  /// <summary>
  /// GenieSellMenu表示時の引数.
  /// </summary>
  /// <param name="menu"></param>
  private void SellCallBack(UIBase menu)
  {
    GenieSellMenu sellMenu = menu.GetComponent<GenieSellMenu>();
    sellMenu.GetPrevScenePage(prevPage);
  }

  /// <summary>
  /// GenieDetailsMenu表示時の引数.
  /// </summary>
  /// <param name="obj"></param>
  private void SetGenieDetailData(GameObject obj)
  {
    obj.GetComponent<GenieDetailsMenu>().GetGenieData(touchContent);
    // Passes prevPage so the details menu can return to the same page.
    obj.GetComponent<GenieDetailsMenu>().GetPrevPageNum(prevPage);
  }

  /// <summary>
  /// 戻るボタンに割り当てる関数
  /// </summary>
  public void OnClickCancel()
  {
    UIManager.PrevScene();
  }

  /// <summary>
  /// GenieDetailsMenuから受け取った画面変移前の所持魔神のページ数.
  /// </summary>
  /// <param name="page"></param>
  public void GetPrevScenePage(int page)
  {
    prevPage = page;
    Debug.Log("PageGet ******** " + prevPage);
  }

  /// <summary>
  /// 魔神強化画面に移行した時に、prevBackPageを送る
  /// </summary>
  public void SetNowPageData()
  {
    Debug.Log("CallBack");
    // The callback passes prevPage only when the screen returned to has a ReinforcementMenu.
    UIManager.PrevScene(1, true, uiBase =>
    {
      ReinforcementMenu reinforcementMenu = uiBase.GetComponent<ReinforcementMenu>();
      if (reinforcementMenu != null)
        reinforcementMenu.GetPrevScenePage(prevPage);
    });
  }

  /// <summary>
  /// Smoothstep easing t²(3 - 2t): from 0 to 1024 at t = 0.5 it gives 0.25 × 2 × 1024 = 512. t is
  /// not clamped, but PageChange resets x to 0 once t reaches 1.
  /// </summary>
  private float MoveFunc(float _start, float _end, float _t)
  {//t=0でstart, t=1でend
    float len = _end - _start;
    return _t * _t * (3 - 2 * _t) * len + _start;
  }

  private void ChangePage()
  {
    // Snaps the bar to selectPage: with four pages the width is 128, so page 2 sits at -256 + 64 +
    // 256 = 64.
    PageBarButton.transform.localPosition =
      new Vector3(
        (-256) + PageBarButton.width/2 + PageBarButton.width * selectPage,
        0,
        0);
    UpdateGenieIcon();
  }

  //魔神ページドラッグ用.
  public void OnPressEquipPanel()
  {
    if (pageChanging)
    {
      return;
    }
    // With a single page presses are ignored, so the panel never drags.
    if (pageMax != 0)
    {
      onPressEquip = true;
    }
  }

  public void OnReleaseEquipPanel()
  {
    onPressEquip = false;
  }

  /// <summary> 魔神画面を初期表示するメソッド </summary>
  private void ChangeGenieTab()
  {
    //魔神のページ数
    selectPage = 0;

    //所持魔神を16体ごとに分割して表示する
    int genieNum = ModelManager.UserDataModel.GenieList.Count;

    //魔神の最大ページ数を算出
    if(genieNum == 0)
    {
      pageMax = 0;
    }
    else
    {
      // Integer division gives the last page index: 16 genies → 0, 17 → 1, 33 → 2.
      pageMax = (genieNum - 1) / GenieIconMax;

    }


    if (pageMax != 0)
    {//ページが２以上なら表示
      // Splits the track evenly, for example 512 / (3 + 1) = 128 for four pages.
      PageBarButton.width = (int)(PageBarWidth / (pageMax + 1));
      PageBarButton.transform.localPosition = new Vector3(
        -256.0f + PageBarButton.width / 2 + PageBarButton.width * selectPage, 0.0f, 0.0f);
    }

    //魔神のアイコンの処理
    UpdateGenieIcon();
  }

  /// <summary>ソートを行った後に、魔神の表示を更新する</summary>
  public void SortUpdate()
  {
    this.isSort = true;
    this.UpdateGenieIcon();
    this.isSort = false;
  }

  /// <summary> 魔神のアイコンを更新するメソッド </summary>
  private void UpdateGenieIcon()
  {
    // Order matches iconObj: center gets selectPage, left gets the page before, right the page
    // after; a page outside 0..pageMax gets zero icons, so its whole set is hidden.
    int[] pages = {
                  selectPage,
                  selectPage - 1,
                  selectPage + 1,
                };
    GenieListContent[][] iconObj = { this.GenieIconCenter, this.GenieIconLeft, this.GenieIconRight };

    List<UserMajinParam> majinList = ModelManager.UserDataModel.GenieList;

    for (int i = 0; i < pages.Length; i++)
    {
      int pageNum = pages[i];
      GenieListContent[] icon = iconObj[i];
      int dispCount = CalcDispIconNum(pageNum);

      // Offset into GenieList of the page's first genie, for example 32 for page 2; dispCount
      // keeps k + memM below the list count.
      int memM = pageNum * GenieIconMax;
      Debug.Log("DispCount **** " + dispCount);
      for (int k = 0; k < icon.Length; k++)
      {
        if (k < dispCount)
        {
          //ボタンのデータを設定
          MstMajin mst_majin = ModelManager.MasterDataModel.GetMstMajin(majinList[k + memM].majin_id);
          MstMajinLimitLevel mst_majin_limit_level_rare = ModelManager.MasterDataModel.GetMstMajinLimitLevel(mst_majin.rarity);
          
          // 値をセット
          GenieListContentBuider builder = new GenieListContentBuider();
          // The id comes as a string; int.Parse throws if it is not numeric.
          builder.id = int.Parse(majinList[k + memM].id);                      //ID
          builder.charaID = majinList[k + memM].majin_id;  //キャラID
          builder.charaName = mst_majin.name;              //キャラ名
          builder.attribute = mst_majin.attribute;                           //属性
          builder.skillName = mst_majin.skill_name;                          //スキル名
          builder.skillDescription = mst_majin.skill_description;       //スキル説明
          builder.equipCharaID = majinList[k + memM].owner;                                   //装備キャラ
          builder.level = majinList[k + memM].level;                                          //現在レベル
          builder.rarity = mst_majin.rarity;                                   //レア度
          builder.weaponID = mst_majin.type;                                        //武器ID
          // Sell price is level times the rarity's base gold, for example level 10 × 50 = 500.
          builder.sellPrice = majinList[k + memM].level * mst_majin_limit_level_rare.base_gold; //売却額
          builder.attack = majinList[k + memM].attack;                                        //攻撃力
          builder.limitBreak = majinList[k + memM].limit_break;                               //突破回数
          icon[k].GenieContentInitialize(builder);

          GenieTextureSetting iconImage = icon[k].transform.FindChild("Chara").GetComponent<GenieTextureSetting>();
          iconImage.SetGenieIconTexture(majinList[k + memM].majin_id, GenieTextureManager.LoadTextureType.Icon);

          icon[k].gameObject.SetActive(true);
          

          // Each call relabels every shown icon in all three sets, so labels end up matching
          // nowViewMode.
          SetStatus();
        }
        else
        {
          icon[k].gameObject.SetActive(false);
        }
      }

    }

    // Adjusts preIconNum only for page moves, and only once it is nonzero; on an unchanged page it
    // is reset to the current page's count.
    if (!isSort)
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
      else { preIconNum = CalcDispIconNum(selectPage); }
    }
  }

  /// <summary>
  /// 切り替えボタンに割り当てる関数
  /// </summary>
  public void OnClickViewButton()
  {
    //音を鳴らす
    SoundManager.PlaySEWithSeNo(SeNo.Decide);

    //次のモードへ
    if (nowViewMode == ViewMode.Attack)
    {
      nowViewMode = ViewMode.Level;
    }
    else if (nowViewMode == ViewMode.Level)
    {
      nowViewMode = ViewMode.Attack;
    }

    //データ変更
    this.SetStatus();
  }

  public void OnClickBillboard()
  {
    SoundManager.PlaySEWithSeNo(SeNo.Decide);
    TutorialManager.OpenTutorialMenu(TutorialKind.GeniePowerUp, false);
  }

  /// <summary>
  /// Uses the same page-to-set mapping as UpdateGenieIcon and touches only the labels of icons
  /// within each page's display count.
  /// </summary>
  private void SetStatus()
  {
    int[] pages = {
                    selectPage,
                    selectPage - 1,
                    selectPage + 1,
                  };
    GenieListContent[][] iconObj = { this.GenieIconCenter, this.GenieIconLeft, this.GenieIconRight };

    for (int i = 0; i < pages.Length; ++i)
    {
      int pageNum = pages[i];
      GenieListContent[] icon = iconObj[i];
      int dispCount = CalcDispIconNum(pageNum);

      int memM = pageNum * GenieIconMax;
      List<UserMajinParam> majinList = ModelManager.UserDataModel.GenieList;
      for (int k = 0; k < icon.Length; k++)
      {
        if (k < dispCount)
        {
          if (nowViewMode == ViewMode.Attack)
          {
            icon[k].SetLabel("攻撃力", majinList[k + memM].attack);//ラベルにデータをセット
                   }
          else if (nowViewMode == ViewMode.Level)
          {
            icon[k].SetLabel("Lv.", majinList[k + memM].level);
                   }
        }
      }
    }
  }

  /// <summary>
  /// With 20 genies pageMax is 1, so page 0 gives 16, page 1 gives 4, and page -1 or 2 gives 0.
  /// </summary>
  private int CalcDispIconNum(int page)
  {
    int genieNum = ModelManager.UserDataModel.GenieList.Count;
    int dispCount = 0;

    if(page < 0 || page > pageMax)
    {
      dispCount = 0;
    }
    else if (page < pageMax)
    {
      dispCount = GenieIconMax;
    }
    else
    {
      // Remainder on the last page, kept at 16 when the count is a multiple: 32 → 32 - 16 = 16;
      // with no genies (-1) / 16 is 0, giving 0.
      dispCount = genieNum - ((genieNum-1) / GenieIconMax) * GenieIconMax;
    }

    return dispCount;
  }


  private void PageChange()
  {
    // True only on the first frame after release while no slide is running.
    if (oldPressEquip && !onPressEquip && !pageChanging)
    {
      //スワイプがされたかどうかの判定
      if (pressEquipTimer < FlickTimeThreshold)
      {
        // Distance since the press began, taken from the position stored on the press's first
        // frame.
        Vector3 v = Input.mousePosition - startEquipMousePos;//移動量
        float x = v.x / Screen.width;
        // A rightward finger move sends the panel to +1024 and steps back one page; a leftward
        // move goes forward.
        if (x > FlickMoveShreshold)
        {//左にフリック
          pageChanging = true;
          pageChangeMinus = true;
          moveTargetX = 1024.0f;
          moveStartX = EquipPanel.transform.localPosition.x;
          moveParam = 0.0f;
        }
        else if (x < -FlickMoveShreshold)
        {//右にフリック
          pageChanging = true;
          pageChangeMinus = false;
          moveTargetX = -1024.0f;
          moveStartX = EquipPanel.transform.localPosition.x;
          moveParam = 0.0f;
        }
      }
      else
      {//ドラッグの判定
        // A slow release is judged by where the drag left the panel, which is clamped to plus or
        // minus 200.
        float x = EquipPanel.transform.localPosition.x;
        if (x > PageChangePosThreshold)
        {//左にドラッグ保存
          pageChanging = true;
          pageChangeMinus = true;
          moveTargetX = 1024.0f;
          moveStartX = x;
          moveParam = 0.0f;
        }
        else if (x < -PageChangePosThreshold)
        {//右にドラッグ保存
          pageChanging = true;
          pageChangeMinus = false;
          moveTargetX = -1024.0f;
          moveStartX = x;
          moveParam = 0.0f;
        }
      }

      //画面の端の判定
      if (pageChanging)
      {
        // A slide past either end or with one page is cancelled, and the panel springs back on
        // later frames.
        if (pageMax == 0)
        {
          pageChanging = false;
        }
        else if (pageChangeMinus)
        {
          if (selectPage == 0)
          {
            pageChanging = false;
          }
        }
        else
        {
          if (selectPage >= pageMax)
          {
            pageChanging = false;
          }
        }
      }
    }
    else if (onPressEquip)
    {
      if (oldPressEquip)
      {
        pressEquipTimer += Time.deltaTime;
        // The first 0.05 seconds of a hold do not move the panel, so short taps leave it still.
        if (pressEquipTimer > 0.05f)
        {
          //動かす
          float param = Input.mousePosition.x - equipMousePos.x;
          param /= Screen.width;
          param *= 768.0f;
          Vector3 v = EquipPanel.transform.localPosition;
          v.x += param;
          if (v.x >= PageDragPosMax)
          {
            v.x = PageDragPosMax;
          }
          else if (v.x <= -PageDragPosMax)
          {
            v.x = -PageDragPosMax;
          }
          EquipPanel.transform.localPosition = v;
        }
      }
      else
      {
        // First frame of a press: starts the timer and records where the press began.
        pressEquipTimer = 0.0f;
        startEquipMousePos = Input.mousePosition;
      }
      // Stored each held frame so the next frame's movement is a per-frame delta.
      equipMousePos = Input.mousePosition;
    }
    else if (!pageChanging)
    {
      //放したら元に戻る
      Vector3 v = EquipPanel.transform.localPosition;
      float param = 1.0f - Time.deltaTime * PanelSpringPower;
      if (param < 0.0f)
      {
        // Clamped so a long frame snaps the panel to 0 instead of flipping its sign.
        param = 0.0f;
      }
      v.x *= param;
      EquipPanel.transform.localPosition = v;
    }

    // Must follow the branches above so the next frame can detect the release.
    oldPressEquip = onPressEquip;

    if (pageChanging)
    {
      prevGeniePage = selectPage;

      moveParam += Time.deltaTime;
      float t = moveParam / PageChangeTime;
      Vector3 v = EquipPanel.transform.localPosition;
      v.x = this.MoveFunc(moveStartX,moveTargetX,t);
      // Fractional page for the bar: v.x / moveTargetX rises from 0 to 1, so the bar moves
      // smoothly from selectPage toward the neighbouring page.
      float key = selectPage;
      if (pageChangeMinus)
      {
        key -= v.x / moveTargetX;
      }
      else
      {
        key += v.x / moveTargetX;
      }
      PageBarButton.transform.localPosition = new Vector3(
        -256.0f + PageBarButton.width / 2 + PageBarButton.width * key, 0.0f, 0.0f);

      if (t >= 1.0f)
      {
        //音を鳴らす
        SoundManager.PlaySEWithSeNo(SeNo.Select);
        // The panel returns to 0 while ChangePage refills the center set with the new page, so the
        // swap looks like a continuous slide.
        v.x = 0.0f;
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

      EquipPanel.transform.localPosition = v;
    }
  }

  /// <summary>
    /// 魔神のデータを取得するAPIに接続.
    /// </summary>
  private void GetGenieAPI()
  {
      // Without uParam no request is made and isConnecting stays false.
      if (ModelManager.UserDataModel.uParam != null)
    {
        isConnecting = true;

        //魔神API実行.
        this.StartCoroutine(ModelManager.MenuDataModel.GetMajins(this.GetGenieCallback));
    }
  }

  /// <summary>
  /// 魔神のデータを取得した後の処理.
  /// </summary>
  /// <param name="param"></param>
  private void GetGenieCallback(GetMajinsResponseParam param)
  {
    // The list is cleared even when param is null, so a failed fetch leaves the menu with no
    // genies.
    ModelManager.UserDataModel.GenieList.Clear();
    if (param != null)
    {
      ModelManager.UserDataModel.GenieList.Clear();
      for (int i = 0; i < param.majins.Length; i++)
      {
        ModelManager.UserDataModel.GenieList.Add(param.majins[i]);
      }
      
          // FirstSort runs only after a successful fetch, once the list has been refilled.
          GenieSort scp = new GenieSort();
          scp.FirstSort();
    }
    else
    {
      Debug.Log("魔神データがないです.");
    }
    // Cleared on success and failure alike, so LoadGenieData always moves on.
    isConnecting = false;
  }


}
