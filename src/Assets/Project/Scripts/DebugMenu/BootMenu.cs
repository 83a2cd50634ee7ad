/*
 * Runs the title screen as long as the local clock is before endDate. OnOpenUI asks the server for
 * version info, which sets status and shows or hides the review-mode object. Update waits for
 * UIManager.isPolling, then runs InitMenu and the logo intro coroutine. A tap on the home button
 * starts versionCheck, which sends a user with no stored Guid through the agreement and
 * registration overlays and any other user through login. From there sceneChange fetches items,
 * and LoadingData starts every resource manager and polls their FinishLoading flags through
 * GaugeCheck until the gauge reaches 100%, then opens the next scene. Once endDate has passed,
 * Start shows only the gameEnd screen and Update does nothing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

public class BootMenu : UIBase {

    /// <summary>
    /// Timings for touchMessageAnimation: speed1 is the hidden pause, speed2 the fade-in length,
    /// speed2_2 the wait after the fade-in starts, and speed3 both the fade-out/scale length and
    /// the wait after it.
    /// </summary>
    public float speed1 = 1f;
    public float speed2 = 0.5f;
    public float speed2_2 = 1f;
    public float speed3 = 1f;
    // 拡縮値
    public Vector3 tartgetScale = new Vector3(1.2f, 1.5f, 1.5f);

    [SerializeField]
    private GameObject appleReviewModeTargetObj;
    /// <summary>
    /// True only in the first-run intro, from just after the second logo fades out until
    /// titleAnimationStart clears it; while true, pressing the mouse button restarts the intro.
    /// </summary>
    private bool enableSkipNotice = false;

    [SerializeField]
    private UISprite ElsanorLogo;
    [SerializeField]
    private UISprite ValnovanLogo;
    [SerializeField]
    private UISprite LogoBack;
    [SerializeField]
    private UISprite FadeOutImg;
    [SerializeField]
    private GameObject NoticeObj;

    // コピーライト
    [SerializeField]
    private UISprite copyRightLabel;

    [SerializeField]
    private UISprite TitleBG;

    [SerializeField]
    private GameObject buttonMask;
    [SerializeField]
    private GameObject buttonMask2;

    [SerializeField]
    private UISprite TitleLogo;
    [SerializeField]
    private UILabel apiLabel;
    [SerializeField]
    private GameObject labelFrame;

    [SerializeField]
    private AudioSource titleBGM;
    [SerializeField]
    private AudioSource titleSE;

    [SerializeField]
    private GameObject gaugeObject;
    [SerializeField]
    private UISprite gaugeSprite;
    [SerializeField]
    private UILabel gaugeMaxLabel;
    [SerializeField]
    private UILabel nowGaugeLabel;
    [SerializeField]
    private GameObject touchLabel;

    [SerializeField]
    private GameObject rePayment;
    [SerializeField]
    private GameObject registerEnd;
    [SerializeField]
    private GameObject gameEnd;

    /// <summary>
    /// Filled in asynchronously from the version-info response; until it arrives, versionCheck sees
    /// the default 0, which does not match the special value 5.
    /// </summary>
    private int status;
    private bool isDebugMode = false;

    /// <summary>
    /// While true, Update stops reading skip input and calls GaugeCheck every frame instead.
    /// </summary>
    private bool isLoading;
    /// <summary>
    /// Smoothed gauge value from 0 to 1. InitMenu resets it, and LoadingData waits until it reaches
    /// 1.0.
    /// </summary>
    private float nowPct;

    [SerializeField]
    private GameObject animationObj;

    private bool enableSkipTouch = true;

    /// <summary>
    /// Compared with local DateTime.Now in OnOpenUI, Start and Update. At or after this moment,
    /// only the completion screen is shown.
    /// </summary>
    private System.DateTime endDate = System.DateTime.Parse("2015/12/01");
    /// <summary>
    /// One actor together with three clip resource paths. playVoice uses index 0 and index 1 for
    /// the two logo steps and index 2 for the title.
    /// </summary>
    private class SystemVoiceData
    {
      public ActorName actorName;
      public string[] voiceName;

      public SystemVoiceData(ActorName _actorName, string _voiceName1, string _voiceName2, string _voiceName3)
      {
        actorName = _actorName;
        voiceName = new string[3];

        voiceName[0] = _voiceName1;
        voiceName[1] = _voiceName2;
        voiceName[2] = _voiceName3;
      }
    }

    /// <summary>
    /// playVoice rotates through these entries by Config.systemVoiceCounter modulo 15. For example,
    /// a counter of 16 selects index 1, the second entry.
    /// </summary>
    SystemVoiceData[] systemVoiceName = new SystemVoiceData[]
    {
      new SystemVoiceData(ActorName.ALBERT, "SystemVoice/alber_sys_00001_00",  "SystemVoice/alber_sys_00003_00",  "SystemVoice/alber_sys_00004_00"),
      new SystemVoiceData(ActorName.DASENKA, "SystemVoice/dasen_sys_00001_00", "SystemVoice/dasen_sys_00003_00", "SystemVoice/dasen_sys_00004_00"),
      new SystemVoiceData(ActorName.FRITZ, "SystemVoice/fritz_sys_00001_00",   "SystemVoice/fritz_sys_00003_00",  "SystemVoice/fritz_sys_00004_00"),
      new SystemVoiceData(ActorName.GAUDI, "SystemVoice/gaudi_sys_00001_00",   "SystemVoice/gaudi_sys_00003_00",  "SystemVoice/gaudi_sys_00004_00"),
      new SystemVoiceData(ActorName.KLUGER, "SystemVoice/kluge_sys_00001_00",  "SystemVoice/kluge_sys_00003_00",  "SystemVoice/kluge_sys_00004_00"),
      new SystemVoiceData(ActorName.LILY, "SystemVoice/lily_sys_00001_00",     "SystemVoice/lily_sys_00003_00",   "SystemVoice/lily_sys_00004_00"),
      new SystemVoiceData(ActorName.MISAKI, "SystemVoice/misak_sys_00001_00",     "SystemVoice/misak_sys_00003_00",  "SystemVoice/misak_sys_00004_00"),
      new SystemVoiceData(ActorName.ROWE, "SystemVoice/noel_sys_00001_00",     "SystemVoice/noel_sys_00003_00",   "SystemVoice/noel_sys_00004_00"),
      new SystemVoiceData(ActorName.NUNNALLY, "SystemVoice/nunly_sys_00001_00",   "SystemVoice/nunly_sys_00003_00",  "SystemVoice/nunly_sys_00004_00"),
      new SystemVoiceData(ActorName.POPOTA, "SystemVoice/popo_sys_00001_00",    "SystemVoice/popo_sys_00003_00",   "SystemVoice/popo_sys_00004_00"),      
      new SystemVoiceData(ActorName.RANATE, "SystemVoice/ranet_sys_00001_00",   "SystemVoice/ranet_sys_00003_00",  "SystemVoice/ranet_sys_00004_00"),      
      new SystemVoiceData(ActorName.SINGH, "SystemVoice/sing_sys_00001_00",    "SystemVoice/sing_sys_00003_00",   "SystemVoice/sing_sys_00004_00"),
      new SystemVoiceData(ActorName.TEODOR, "SystemVoice/theo_sys_00001_00",   "SystemVoice/theo_sys_00003_00",   "SystemVoice/theo_sys_00004_00"),      
      new SystemVoiceData(ActorName.TIBERIUS, "SystemVoice/tibe_sys_00001_00",   "SystemVoice/tibe_sys_00003_00",   "SystemVoice/tibe_sys_00004_00"),
      new SystemVoiceData(ActorName.XENA, "SystemVoice/xena_sys_00001_00",   "SystemVoice/xena_sys_00003_00",   "SystemVoice/xena_sys_00004_00"),
    };

    /// <summary>
    /// Static, so it outlives the scene being reopened in the same process. titleAnimationStart
    /// clears it on the first run, and every later run skips straight to the title part.
    /// </summary>
    static bool firstLoad = true;
    
    /// <summary>
    /// Hides every status-dependent panel, so only the version-info response or versionCheck can
    /// show one.
    /// </summary>
    protected override void Awake() {
        appleReviewModeTargetObj.SetActive(false);
        rePayment.SetActive(false);
        registerEnd.SetActive(false);
        gameEnd.SetActive(false);
    }

    /// <summary>
    /// Resets the masks and skip flags. Before endDate it also fires the version request without
    /// waiting for it, stops BGM, clears Initialized so Update re-initializes once polling starts,
    /// and starts the looping touch prompt.
    /// </summary>
    public override IEnumerator OnOpenUI(){
      // 起動時の動き終了させて待機
      base.OnOpenUI ();

      buttonMask.SetActive(false);
      buttonMask2.SetActive(false);

      enableSkipTouch = true;
      enableSkipNotice = false;

      if (endDate > System.DateTime.Now)
      {
        System.Action<Dictionary<string, object>> apifail = dic =>
        {
          Debug.Log("アプリの審査状況の確認ができませんでした");
        };

        // If the response has status 2, the object is hidden; any other value shows it. On failure
        // only a log is written, so status and the object keep their previous state.
        ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetVersionInfo("2.0.0", param =>
        {
          status = param.status;
          Debug.Log(status);

          if(param.status == 2){
            // 審査用モードでない
            appleReviewModeTargetObj.SetActive(false);
          }else{
            // 審査用モード
            appleReviewModeTargetObj.SetActive(true);
          }

        }, apifail));

        if (SoundManager.Instance != null)
        {
          SoundManager.StopBGM();
        }

        // With this false, Update runs InitMenu and the intro once, as soon as UIManager.isPolling
        // turns true.
        Initialized = false;

        StartCoroutine(touchMessageAnimation());
      }

      yield break;
    }

    /// <summary>
    /// The touch prompt loop checks endFlg only at the top of each cycle, so it ends after the
    /// current cycle's waits finish.
    /// </summary>
    public override IEnumerator OnCloseUI()
    {
      endFlg = true;
      yield break;
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    protected override void Start() {
      
      base.Start();
      // The title logo starts fully transparent, and its TweenAlpha fades it in later during
      // titleAnimationStart.
      TitleLogo.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

      if (endDate <= System.DateTime.Now)
      {
        // 配信完了画面
        Initialized = true;
        LogoBack.gameObject.SetActive(true);
        gameEnd.SetActive(true);
      }
    }

    protected override void Update() {

      if (endDate > System.DateTime.Now)
      {
        if (!Initialized)
        {
          // The string form of StartCoroutine is what allows StopCoroutine("titleAnimationStart")
          // to stop a running intro before it is restarted.
          if (UIManager.isPolling)
          {
            ModelManager.MenuDataModel.ClearCache();
            InitMenu();
            StopCoroutine("titleAnimationStart");
            StartCoroutine("titleAnimationStart", firstLoad);

            Initialized = true;
          }

          return;
        }

        if (!isLoading)
        {
          // This can fire only once. The restarted coroutine sees firstLoad as false, runs
          // synchronously up to its first yield, and clears enableSkipNotice before the next
          // frame.
          if (Input.GetMouseButton(0) && enableSkipNotice)
          {
            StopCoroutine("titleAnimationStart");
            StartCoroutine("titleAnimationStart", firstLoad);
          }
        }
        else
        {
          GaugeCheck();
        }
      }
    }

    /// <summary>
    /// Sets the logos and the fade image to alpha 0 and the logo background to alpha 1 instantly,
    /// applies the saved volumes to the title audio sources, and zeroes the gauge.
    /// </summary>
    void InitMenu() {

      copyRightLabel.gameObject.SetActive(true);

      // ロゴ等の初期設定
      TweenAlpha.Begin(ElsanorLogo.gameObject, 0f, 0f);
      TweenAlpha.Begin(ValnovanLogo.gameObject, 0f, 0f);
      TweenAlpha.Begin(LogoBack.gameObject, 0f, 1f);
      TweenAlpha.Begin(FadeOutImg.gameObject, 0f, 0f);
      TweenAlpha.Begin(NoticeObj, 0f, 0f);

      // Configのロード
      Config.LoadConfig();
      titleBGM.volume = Config.bgmVolume;
      titleSE.volume = Config.seVolume;
      nowPct = 0f;
    }

    /// <summary>
    /// Each call adds a new AudioSource component to this object and scales its volume by
    /// Config.voiceVolume times the per-character volume. It then advances the shared counter, so
    /// the three calls in one intro use three consecutive actors.
    /// </summary>
    void playVoice(int index, float delay)
    {
      int num = Config.systemVoiceCounter % systemVoiceName.Length;
      var voiceName = systemVoiceName[num].voiceName[index];
      var actorName = systemVoiceName[num].actorName;

      var clip = Resources.Load<AudioClip>(voiceName.ToString());

      var voice = this.gameObject.AddComponent<AudioSource>();
      float charaVoiceVal = SoundManager.GetCharaVoiceVolume((int)actorName);
      voice.clip = clip;
      voice.volume = Config.voiceVolume * charaVoiceVal;
      voice.PlayDelayed(delay);

      Config.systemVoiceCounter++;
    }

    /// <summary>
    /// First run: wait 1s, fade in the first logo with a voice, hold 2s, fade it out, wait 1s, then
    /// do the same for the second logo. After that, allow the skip, fade FadeOutImg in over 1s, and
    /// save Config. Every run then swaps to the title behind the opaque FadeOutImg and fades the
    /// image back out.
    /// </summary>
    IEnumerator titleAnimationStart()
    {
      // Configの再読み込み(起動してから読み込んだものは反映されていないかも)
      Config.LoadConfig();

      gaugeObject.SetActive(false);
      touchLabel.SetActive(false);

      // The tweens are rewound so that a restarted intro does not resume the title logo from a
      // half-played pose.
      TitleLogo.GetComponent<TweenAlpha>().ResetToBeginning();
      TitleLogo.GetComponent<TweenPosition>().ResetToBeginning();

      if (firstLoad) {

        // アニメーションさせる
        BootMenu.firstLoad = false;

        ElsanorLogo.gameObject.SetActive(true);
        ValnovanLogo.gameObject.SetActive(true);
        LogoBack.gameObject.SetActive(true);
        NoticeObj.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        playVoice(0, 0.2f);
        TweenAlpha.Begin(ElsanorLogo.gameObject, 0.5f, 1f);

        yield return new WaitForSeconds(2f);
        TweenAlpha.Begin(ElsanorLogo.gameObject, 0.5f, 0f);
        yield return new WaitForSeconds(1f);

        playVoice(1, 0.2f);
        TweenAlpha.Begin(ValnovanLogo.gameObject, 0.5f, 1f);


        yield return new WaitForSeconds(2f);
        TweenAlpha.Begin(ValnovanLogo.gameObject, 0.5f, 0f);
        yield return new WaitForSeconds(1f);

        enableSkipNotice = true;

        TweenAlpha.Begin(FadeOutImg.gameObject, 1f, 1f);

        yield return new WaitForSeconds(1f);

        Config.SaveConfig();
      }

      ElsanorLogo.gameObject.SetActive(false);
      ValnovanLogo.gameObject.SetActive(false);
      LogoBack.gameObject.SetActive(false);
      NoticeObj.gameObject.SetActive(false);
      enableSkipTouch = false;
      enableSkipNotice = false;

      // Makes FadeOutImg opaque at once, so hiding the logos and showing the title happen out of
      // sight, both when the intro ends normally and when it is skipped.
      TweenAlpha.Begin(FadeOutImg.gameObject, 0f, 1f);

      yield return new WaitForSeconds(0.5f);

      titleBGM.Play();
      touchLabel.SetActive(true);

      TitleLogo.GetComponent<TweenAlpha>().ResetToBeginning();
      TitleLogo.GetComponent<TweenPosition>().ResetToBeginning();

      TitleLogo.GetComponent<TweenAlpha>().PlayForward();
      TitleLogo.GetComponent<TweenPosition>().PlayForward();

      labelFrame.SetActive(true);
      apiLabel.enabled = true;
      apiLabel.text = VersionCheck.GetAppVersion();

      playVoice(2, 1.0f);

      TweenAlpha.Begin(FadeOutImg.gameObject, 1f, 0f);
      yield return new WaitForSeconds(0.5f);

      Config.SaveConfig();
    }

    /// <summary>
    /// Blocks repeated home-button taps. It is cleared on each path that returns control to the
    /// title: a declined agreement, a declined registration, a failed login, or a status of 5.
    /// </summary>
    bool isAlreadyTap;

    public void OnClickedHomeButton()
    {
      if (isAlreadyTap)
      {
        return;
      }

      isAlreadyTap = true;

      // Hides the logos and the fade image instantly before the version and login flow begins.
      TweenAlpha.Begin(ElsanorLogo.gameObject, 0f, 0f);
      TweenAlpha.Begin(ValnovanLogo.gameObject, 0f, 0f);
      TweenAlpha.Begin(LogoBack.gameObject, 0f, 0f);
      TweenAlpha.Begin(FadeOutImg.gameObject, 0f, 0f);

      StartCoroutine(versionCheck());
    }

    public void OnClickedCachClearButton()
    {
      StartCoroutine(CachClear());
    }

    #region 名前チェック
    /// <summary>
    /// With no Guid, opens the registration overlay and continues to sceneChange only if the user
    /// confirms. With a Guid, logs in and continues only if uParam was filled in.
    /// </summary>
    IEnumerator SetName()
    {
      // ニックネームが設定されていない時は確認ウィンドウ表示
      if (string.IsNullOrEmpty(MenuDataModel.Instance.Guid))
      {
        yield return UIManager.LoadOverlay("UserRegistrationMenu", "Overlay", 
        (GameObject obj) =>
        {
          obj.GetComponent<UserRegistrationMenu>().setDelegate(
          (bool decideFlg) =>
          {
            if(decideFlg)
            {
              StartCoroutine(sceneChange());
            }else{
              isAlreadyTap = false;
              buttonMask.SetActive(false);
              buttonMask2.SetActive(false);
            }
          }
          );
        }, false);

      } else {

        yield return StartCoroutine(login());

        if(ModelManager.UserDataModel.uParam != null)
        {
          StartCoroutine(sceneChange());
        }else{
          // ここで通信エラー
          isAlreadyTap = false;
          buttonMask.SetActive(false);
          buttonMask2.SetActive(false);
        }
      }

      yield break;
    }
    #endregion

    #region バージョンチェック
    /// <summary>
    /// Turning off IsAutoDeleteConnetingMask keeps the connecting mask up across several requests.
    /// Both that setting and the mask are restored after all the branches.
    /// </summary>
    IEnumerator versionCheck()
    {

      buttonMask.SetActive(true);
      buttonMask2.SetActive(true);
      MenuDataModel.Instance.IsAutoDeleteConnetingMask = false;
      UIManager.ConnectingMask(true);

      if (string.IsNullOrEmpty(MenuDataModel.Instance.Guid))
      {
        // Clears Config for a user with no Guid before the agreement flow starts.
        if (string.IsNullOrEmpty(MenuDataModel.Instance.Guid))
        {
          // ログイン時のみGUIDを削除
          Config.ResetConfig();
        }

        // With status 5, a new user sees the registerEnd panel instead of the agreement overlay.
        if (status == 5)
        {
          registerEnd.SetActive(true);
          isAlreadyTap = false;
          buttonMask.SetActive(false);
          buttonMask2.SetActive(false);
        }
       else
       {
        // 利用規約表示
        Coroutine setNameCoroutine = null;
        // setNameCoroutine is assigned only inside the agreement callback, and only when the user
        // agrees.
        yield return UIManager.LoadOverlay("AgreementMenu", "Overlay",
          (GameObject obj) =>
          {
            obj.GetComponent<AgreementMenu>().setDelegate(
              (bool agreeFlg) =>
              {
                if (agreeFlg)
                {
                  setNameCoroutine = StartCoroutine(SetName());

                }
                else
                {
                  isAlreadyTap = false;
                  buttonMask.SetActive(false);
                  buttonMask2.SetActive(false);
                }
              }
            );
          }, false);
        yield return setNameCoroutine;

        Config.SaveConfig();
        }

      }
      else
      {
        // ロード・リロード
        yield return StartCoroutine(login());

        // ユーザーデータ有無を確認
        if(ModelManager.UserDataModel.uParam != null)
        {
          // With status 5, an existing user who logged in successfully sees rePayment instead of
          // going on to sceneChange.
          if (status == 5){
            rePayment.SetActive(true);
            isAlreadyTap = false;
            buttonMask.SetActive(false);
            buttonMask2.SetActive(false);
          }else{
            StartCoroutine(sceneChange());
          }
        }else{
          // ここで通信エラー
          isAlreadyTap = false;
          buttonMask.SetActive(false);
          buttonMask2.SetActive(false);
        }
      }
      MenuDataModel.Instance.IsAutoDeleteConnetingMask = true;
      UIManager.ConnectingMask(false);
      yield break;      
    }
    #endregion

    #region ログイン
    /// <summary>
    /// uParam is cleared first, so a failed request leaves it null; callers read null as a
    /// communication error. The invite code is stored and saved only if none was stored before.
    /// </summary>
    IEnumerator login()
    {
      UIManager.ConnectingMask(true);
      ModelManager.UserDataModel.uParam = null;
      yield return ModelManager.SetCoroutine(
       ModelManager.MenuDataModel.Login (MenuDataModel.Instance.Guid, (UserParam res) => 
       {
         if (string.IsNullOrEmpty(Config.inviteCode_For_ContactUs))
         {
           Config.inviteCode_For_ContactUs = res.invite_code;
           Config.SaveConfig();
         }
         ModelManager.UserDataModel.uParam = res;
       })
      );
      UIManager.ConnectingMask(false);
    }    
    // シーン遷移
    IEnumerator sceneChange()
    {
      // アイテム取得
      UIManager.ConnectingMask(true);
      // The connecting mask is hidden only inside the success callback. After the items are
      // stored, the gauge and the start sound take over the screen.
      yield return ModelManager.SetCoroutine(
      ModelManager.MenuDataModel.GetItems( (GetItemsResponseParam res) => 
         {
           ModelManager.UserDataModel.setItemList(res.items);
           UIManager.ConnectingMask(false);
         })
       );

      isLoading = true;
      gaugeObject.SetActive(true);
      touchLabel.SetActive(false);

      gaugeMaxLabel.text = string.Empty;
      titleSE.Play();

      yield return StartCoroutine(LoadingData());

      // Runs only after LoadingData has returned, which is after it has already asked UIManager
      // for the next scene.
      UserDataModel.Instance.SetAvatarEquipDict(ModelManager.UserDataModel.uParam.characters);
    }
    #endregion

    // キャッシュクリア
    IEnumerator CachClear()
    {
      // Waits one frame at a time until Caching.ready, cleans the cache, and then shows the
      // completion dialog.
      while (!Caching.ready)
      {
        yield return null;
      }

      Caching.CleanCache();

      UIManager.OpenDialog(0, "\n\nキャッシュの削除が\n完了しました。");
    }

    #region 引き継ぎボタンOnClickメソッド
    /// <summary>
    /// 引き継ぎボタン押した時の処理
    /// </summary>
    public void OnClickdedInheritanceButton()
    {
      // Plays the decide sound effect and opens the inheritance overlay without a callback.
      SoundManager.PlaySEWithSeNo(SeNo.Decide,0f,1f,false);
      UIManager.LoadOverlay("InheritanceMenu", "Overlay", null, false);
    }
    #endregion

    #region 公式サイトボタン OnClickedメソッド
    /// <summary>
    /// 公式サイトボタンを押した時の処理
    /// </summary>
    public void OnClickdedOfficialSiteButton()
    {
      SoundManager.PlaySEWithSeNo(SeNo.Decide,0f,1f,false);

      // Plays the decide sound effect, then opens the official site URL with Application.OpenURL.
      Application.OpenURL(MainSystem.OFFICIAL_SITE_URL);
    }
    #endregion

    #region お問い合わせボタン OnClickedメソッド
    /// <summary>
    /// お問い合わせボタンを押した時の処理
    /// </summary>
    public void OnClickedContactUsButton()
    {
      SoundManager.PlaySEWithSeNo(SeNo.Decide,0f,1f,false);

      // Asks before opening the mailer. A positive answer builds the body and appends the stored
      // invite code when there is one; any other answer does nothing.
      UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (GameObject obj) =>
        {
          obj.GetComponent<PopUpSelectMenu>().setPopMenu_simple(
            (PopUpSelectMenu.EPopUpEnum num) =>
            {
              if(num == PopUpSelectMenu.EPopUpEnum.POSITIVE)
              {
                string a = string.Empty;
                if (string.IsNullOrEmpty(Config.inviteCode_For_ContactUs))
                {
                  a += "・お問い合わせ内容\nこちらにお問い合わせ内容を記入してください";
                }
                else
                {
                  a += "・お問い合わせ内容\nこちらにお問い合わせ内容を記入してください";
                  a += "\n\n\n\n・あなたのID\n" + Config.inviteCode_For_ContactUs;
                  a += "\n※あなたのIDはお問い合わせの際に必要になりますので\n削除しないで下さい";
                }
                MySocialSystem.e_Mail("contact@support.example", "お問い合わせ", a);
              }else{
                // ダメだったら何もしないで終わっとく
              }
            },
            "お問い合わせをする際、メーラーが起動します\nよろしいですか？",
            "はい", "いいえ");
        },false);

    }
    #endregion

    #region シーン遷移前に必要なマスター等を読み込む処理
     // 起動時の読み込み項目リスト 値を増やす場合は12個目以下に追加！
    bool[] isFinished = new bool[(int)LoadItem.MAX];

    /// <summary>
    /// MAX equals 12, the number of entries. It sizes isFinished and is the divisor for progress.
    /// </summary>
    enum LoadItem
    {
      Effect, Sound, Factory, Material, Recipe, Avatar, Actor, Genie, Enemy, Tips, Common, Skill, MAX
    }

    /// <summary>
    /// Example: with 6 of 12 managers finished, pct is 0.5. From 0, nowPct moves halfway to the
    /// target each frame, giving 0.25, then 0.375, and the label truncates 0.375 to "37%".
    /// </summary>
    void GaugeCheck()
    {
      // 各リソースの読み込み状況
      isFinished[(int)LoadItem.Effect] = EffectManager.Instance.FinishLoading;
      isFinished[(int)LoadItem.Sound] = SoundManager.Instance.FinishLoading;
      isFinished[(int)LoadItem.Factory] = FactoryAssetManager.Instance.FinishLoading;
      isFinished[(int)LoadItem.Material] = MaterialManager.Instance.FinishLoading;
      isFinished[(int)LoadItem.Recipe] = RecipeManager.Instance.FinishLoading;
      isFinished[(int)LoadItem.Avatar] = AvatarPartsManager.Instance.FinishLoading;
      isFinished[(int)LoadItem.Actor] = ActorManager.Instance.FinishLoading;
      isFinished[(int)LoadItem.Genie] = GenieMasterManager.Instance.FinishLoading;
      isFinished[(int)LoadItem.Enemy] = EnemyParamManager.Instance.FinishLoading;
      isFinished[(int)LoadItem.Tips] = TipsManager.Instance.FinishLoading;
      isFinished[(int)LoadItem.Common] = UIManager.Instance.FinishLoading;
      isFinished[(int)LoadItem.Skill] = AttackDataManager.Instance.FinishLoadingList;

      int finishCount = 0;
      for (int i = 0; i < (int)LoadItem.MAX; ++i)
      {
        if (isFinished[i])
        {
          ++finishCount;
        }
      }

      float pct = (float)finishCount / (float)LoadItem.MAX;

      nowPct = Mathf.Lerp(nowPct, pct, 0.5f);
      gaugeSprite.fillAmount = nowPct;
      nowGaugeLabel.text = ((int)((nowPct) * 100f)) + "%";
    }

    /// <summary>
    /// Starts one loader for each LoadItem entry. UIManager stands for Common, and
    /// AttackDataManager uses the list variant, matching the FinishLoadingList flag that GaugeCheck
    /// reads.
    /// </summary>
    void StartLoadingAll()
    {
      UIManager.Instance.StartLoading();
      EffectManager.Instance.StartLoading();
      SoundManager.Instance.StartLoading();
      FactoryAssetManager.Instance.StartLoading();
      MaterialManager.Instance.StartLoading();
      RecipeManager.Instance.StartLoading();
      AvatarPartsManager.Instance.StartLoading();
      ActorManager.Instance.StartLoading();
      GenieMasterManager.Instance.StartLoading();
      EnemyParamManager.Instance.StartLoading();
      TipsManager.Instance.StartLoading();
      AttackDataManager.Instance.StartLoadingList();
    }

    /// <summary>
    /// Requests master data first, with its callback clearing wait. Then it starts every loader,
    /// waits for the asset bundle manager, and loads the data models and tutorial state. It leaves
    /// the loop only when the masters are done and the smoothed gauge has reached 1.0, then goes to
    /// the tutorial scene or to the next menu scene.
    /// </summary>
    IEnumerator LoadingData()
    {
      isLoading = true;
      bool wait = true;

      // マスター読み込み
      yield return getMaster(
        () =>
        {
          UIManager.ConnectingMask(false);
          wait = false;
        }
      );

      // 読み込み開始！
      StartLoadingAll();
      yield return StartCoroutine(AssetBundleManager.CheckManagerLoaded());
      ModelManager.Instance.gameDataModel.LoadGameDataModel();
      ModelManager.Instance.menuDataModel.LoadDataModel();
      TutorialManager.Initialize();

      while (wait || nowPct < 1.0f)
      {
        yield return null;
      }

      gaugeObject.SetActive(false);

      if (TutorialManager.IsTutorial)
      {
        TutorialManager.NextScene();
      }
      else
      {
        yield return StartCoroutine(DungeonMenu.CreateStoryOpenData());
        UIManager.NextScene(isDebugMode ? "DebugMenu" : "HomeMenu", true, false, null);
      }

      isDebugMode = false;
    }
    #endregion

    /// <summary>
    /// A null input matches only a null hash. Otherwise the UTF-8 MD5 is written as lowercase hex
    /// and compared with ordinal equality, so an uppercase hash string never matches.
    /// </summary>
    static bool md5Check(string s, string md5)
    {
      if (s == null)
        return (md5 == null);
      using (MD5 crypt = MD5.Create())
      {
        var bytes = crypt.ComputeHash(Encoding.UTF8.GetBytes(s));
        var sb = new StringBuilder();
        foreach (var b in bytes)
          sb.Append(b.ToString("x2"));
        return (sb.ToString() == md5);
      }
    }

    /// <summary>
    /// Deserializes the JSON only when its hash matches. On a mismatch it logs a warning and
    /// returns an empty array, never null.
    /// </summary>
    static T[] toMasterArray<T>(MasterParam param)
    {
      if (md5Check(param.json, param.hash))
      {
        return APIBase.ToObject<MasterData<T>>(param.json).data;
      }
      Debug.LogWarning("マスタデータが破損しています。");
      return new T[0];
    }

    /// <summary>
    /// Runs on ModelManager's coroutine host, so the caller can yield on the returned Coroutine.
    /// onCompleted runs after MasterDataModel.Load finishes, and a null callback is skipped.
    /// </summary>
    public static Coroutine getMaster(System.Action onCompleted)
    {
      return ModelManager.SetCoroutine(loadMasterData(onCompleted));
    }

    static IEnumerator loadMasterData(System.Action onCompleted)
    {
      yield return ModelManager.SetCoroutine(ModelManager.MasterDataModel.Load());

      if (onCompleted != null)
        onCompleted();
    }

    /// <summary>
    /// With the default values, one cycle lasts 3s: hidden at scale 1 for 1s, fading in over 0.5s
    /// during a 1s wait, then fading out while scaling to tartgetScale over 1s.
    /// </summary>
    IEnumerator touchMessageAnimation(){

      while(!endFlg){
        TweenAlpha.Begin(animationObj, 0f, 0f);
        TweenScale.Begin(animationObj, 0f, Vector3.one);
        yield return new WaitForSeconds(speed1);


        TweenAlpha.Begin(animationObj, speed2, 1f);
        yield return new WaitForSeconds(speed2_2);

        TweenAlpha.Begin(animationObj, speed3, 0f);
        TweenScale.Begin(animationObj,speed3,tartgetScale);
        yield return new WaitForSeconds(speed3);
      }
    }

    bool endFlg = false;


    /// <summary>
    /// Saves UserData with a null guid, clears the in-memory user and menu data, saves empty lists
    /// under the three story-open keys, resets the tutorial and Config, and finally deletes the
    /// stored Guid, so the next home-button tap takes the new-user path.
    /// </summary>
    public void deleteData()
    {
        UserData userData = new UserData();
        userData.guid = null;
        MenuDataModel.Instance.SaveData<UserData>("UserData", ref userData);

        ModelManager.UserDataModel.uParam = null;
        MenuDataModel.Instance.resetData();
        var list = new List<StoryOpenData>();
        var list2 = new List<SubSectionOpenData>();
        var list3 = new List<SubStoryOpenData>();
        ModelManager.MenuDataModel.SaveData<List<StoryOpenData>>("StoryOpenData", ref list);
        ModelManager.MenuDataModel.SaveData<List<SubSectionOpenData>>("SubStoryOpenData", ref list2);
        ModelManager.MenuDataModel.SaveData<List<SubStoryOpenData>>("SideStoryOpenData", ref list3);
        TutorialManager.Reset();

        // Configのリセット
        Config.ResetConfig();
        Config.SaveConfig();

        ModelManager.MenuDataModel.DeleteGuid();
    }
}
