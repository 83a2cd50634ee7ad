/*
 * Runs the magic-stone gacha top screen. On open it sizes the multi-summon button to what the
 * player's stones can buy, asks the server for banner names, loads their textures from asset
 * bundles and lays them out as a carousel, then waits for voice data before marking itself
 * initialized. Update shows the gacha tutorial once and advances the carousel on a timer unless
 * the user is dragging it. Pull buttons pass a cost check and a confirmation popup before
 * openGachaResult calls the server, updates the cached user counts and hands the results to the
 * animation scene. The drop list is fetched and built once per instance, then only shown again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 魔光石ガチャトップメニュー
/// </summary>
public class GachaTopMenu : UIBase
{
    //--------------------
    // Public Fieldss
    //--------------------
    //各バナーの自動切り替わる時間
    public float BANNER_CHANGE_INTERVAL = 4.0f;

    //--------------------
    // Serialized Fields
    //--------------------
    [SerializeField] private UILabel multipleCostLabel;

    [SerializeField] private GameObject disiableObject;

    [SerializeField] private UIButton simpleButton;

    [SerializeField] private UIButton multipleButton;

    [SerializeField] private UISprite numberSprite1;

    [SerializeField] private UISprite numberSprite10;

    //魔光石購入ボタン
    [SerializeField] private GameObject shopButton;

    //画像スクロール用
    [SerializeField] private UIWrapContent wrapContent;
    [SerializeField] private UICenterOnChild centerOnChild;
    [SerializeField] private UIScrollView scroolView;
    [SerializeField] private GameObject arrorPanel;
    /// <summary>
    /// Banner transforms in display order, rebuilt in OnOpenUI; the next and previous handlers
    /// search it for the centered object.
    /// </summary>
    Transform[] bannerTransList;

    //ガチャバナー表示用
    [SerializeField] private UITexture bannerPre;
    /// <summary>
    /// Textures appended by loadBannerBundle in the order its callback fires; bannerLength copies
    /// its count after loading.
    /// </summary>
    List<Texture> texList = new List<Texture>();
    int bannerIndex = 0;
    int bannerLength = 0;
    /// <summary>
    /// Seconds since the last carousel move; Update compares it with BANNER_CHANGE_INTERVAL (4
    /// seconds by default, overridable in the inspector since the field is public), and every move
    /// or drag release resets it.
    /// </summary>
    float bannerTimer = 0;

    /// <summary>
    /// Makes the tutorial check in Update run at most once per instance.
    /// </summary>
    bool tutorialChecked = false;
    [SerializeField] private GameObject tutorialObj;
    [SerializeField] private GameObject mainObj;

    [SerializeField] private GameObject tuto_dropListBorad;//排出魔人一覧Bord
    [SerializeField] private GameObject tuto_dropObj;//排出魔人一覧Bordが表示されているローラー
    [SerializeField] private UILabel dropMajinNameLabelPre;//排出魔人のラベルPre

    /// <summary>
    /// Set once the drop list is built, so later presses only show the board instead of fetching
    /// and cloning labels again.
    /// </summary>
    private bool isConnectedMajinTable = false;

    [SerializeField] private Transform scroolBottomMarjin;

    //ボイスの音量
    private float volume = SoundManager.GetCharaVoiceVolume(1003);

    //--------------------------------------------
    // MonoBehaviour
    //--------------------------------------------
    //フェード開始直後の処理（オープン時に呼ばれる）
    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        SoundManager.PlayBGM(BgmNo.HOME, 0, 0f, 1f, 1f, 0, 1, 0f);

        // Exactly one of the normal and tutorial layouts is active, chosen by the tutorial flag.
        mainObj.SetActive(!TutorialManager.IsTutorial);
        tutorialObj.SetActive(TutorialManager.IsTutorial);

        if (TutorialManager.IsTutorial)
        {
            //初回チュートリアルの場合にフッターを閉じる。
            UIManager.FooterController(false, FooterBase.FooterState.Home_Back_delete);
            UIManager.setEnableFotter(false);
            DefaultHeader head = UIManager.Header as DefaultHeader;
            if (head)
            {
                head.setEnableShopButton(false);
                head.setEnableStaminaButton(false);
            }
            shopButton.SetActive(false);
            tuto_dropObj.SetActive(false);
        }
        else
        {
            DefaultFooter.changeFooterButton(FooterBase.FooterButtonEnum.Gacha);

            //今の所持魔光石で引けるガチャの回数を計算
            UserParam userParam = ModelManager.UserDataModel.uParam;
            // Integer division by the 50-stone pull cost gives how many pulls the balance covers,
            // capped at 10; 430 stones gives 8 and a cost label of x400.
            int canGachaCnt = userParam.magic_stone / GACHA_COST;
            //最大連続回数を超えている場合は最大数へ変更
            canGachaCnt = Mathf.Min(canGachaCnt, THE_MAXINUM_NUNBERR_OF_CONSECUTIVE);
            // Below the two-pull minimum the multi button is disabled but still shows the two-pull
            // price, while the single button is disabled only at zero. With 60 stones the count is
            // 1, so single stays enabled, multi is disabled and the label reads x100.
            if (canGachaCnt < THE_MINIMAM_NUNBERR_OF_CONSECUTIVE)
            {
                //連続召喚ボタンは無効化
                if (canGachaCnt == 0) simpleButton.isEnabled = false;
                //値は最小連続召喚数とする
                canGachaCnt = THE_MINIMAM_NUNBERR_OF_CONSECUTIVE;
                multipleButton.isEnabled = false;
            }

            multipleCostLabel.text = "x" + (canGachaCnt * GACHA_COST);

            // Read by pushGachaButton_multiple when the multi button is pressed.
            gachaCnt = canGachaCnt;

            string texName = "gacha_button_";
            // Splits the count into tens and ones for the digit sprites; with the cap of 10, the
            // tens digit is 1 only for 10 (sprites 1 and 0), while a count of 8 hides the tens
            // sprite and shows 8.
            int num10 = canGachaCnt / THE_MAXINUM_NUNBERR_OF_CONSECUTIVE;
            int num1 = canGachaCnt % THE_MAXINUM_NUNBERR_OF_CONSECUTIVE;
            if (num10 == 0)
            {
                numberSprite10.gameObject.SetActive(false);
            }
            else
            {
                numberSprite10.spriteName = texName + num10;
            }

            // The position is saved before the ones sprite is swapped and resized to its atlas
            // size, then written back so the resize does not move the digit.
            Vector3 pos = numberSprite1.gameObject.transform.localPosition;
            numberSprite1.spriteName = texName + num1;
            UISpriteData sData = numberSprite1.GetAtlasSprite();
            UIRect rect = numberSprite1.GetComponent<UIRect>();
            rect.SetRect(0, 0, sData.width, sData.height);

            numberSprite1.transform.localPosition = pos;
        }


        //画像のロード（サーバーとやり取り）
        List<string> bannerNameList = new List<string>();
        int newBannerNum = 0;
        // Requests gacha type 1. New banners are collected first and counted, so the first
        // newBannerNum names are the ones marked New, and empty names in either array are skipped.
        yield return ModelManager.SetCoroutine(
             ModelManager.MenuDataModel.GetGachaRate(
                 1, // ガチャのタイプ
                (res) =>
                {
                    int length = res.new_banner.Length;
                    for (int i = 0; i < length; i++)
                    {
                        if (string.IsNullOrEmpty (res.new_banner[i]) == false)
                        {
                            bannerNameList.Add(res.new_banner[i]);
                        }
                    }
                    //new つきの数
                    newBannerNum = bannerNameList.Count;

                    length = res.banner.Length;
                    for (int i = 0; i < length; i++)
                    {
                        if (string.IsNullOrEmpty(res.banner[i]) == false)
                        {
                            bannerNameList.Add(res.banner[i]);
                        }
                    }
                }));

        // Waits for the bundles to load, which fills texList before the carousel is laid out.
        yield return StartCoroutine(loadBannerBundle(bannerNameList));

        //表示するバナー切り替え用のUI部品
        bannerLength = texList.Count;
        bannerTransList = new Transform[bannerLength];
        // The first banner reuses the bannerPre object and each further one is a clone under the
        // same parent, 640 units right of the previous, so index 2 sits at x 1280. With no
        // textures the loop does nothing and bannerPre is left as it is.
        for (int i = 0; i < bannerLength; i++)
        {
            if (i == 0)
            {
                bannerPre.transform.localScale = Vector3.one;
                bannerPre.transform.localPosition = new Vector3(i * 640, 0, 0);
                bannerPre.GetComponent<UITexture>().mainTexture = texList[i];

                bannerTransList[i] = bannerPre.transform;
            }
            else
            {
                var bannerPex = Instantiate(bannerPre.gameObject) as GameObject;
                bannerPex.transform.parent = bannerPre.transform.parent;
                bannerPex.transform.localScale = Vector3.one;
                bannerPex.transform.localPosition = new Vector3(i * 640, 0, 0);
                bannerPex.GetComponent<UITexture>().mainTexture = texList[i];

                bannerTransList[i] = bannerPex.transform;
            }
            //New表示の表示・非表示切り替え
            if (i < newBannerNum)
            {
                // Child 0 of each banner is used as the New badge, shown only for indices below
                // newBannerNum.
                bannerTransList[i].GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                bannerTransList[i].GetChild(0).gameObject.SetActive(false);
            }
        }

        //バナー数によって挙動を変化する
        if (bannerLength <= 1)
        {
            // With zero or one banner there is nothing to page through, so the arrows and dragging
            // are turned off; otherwise wrapping and snap-to-center are enabled.
            arrorPanel.SetActive(false);
            scroolView.enabled = false;
        }
        else
        {
            wrapContent.enabled = true;
            centerOnChild.enabled = true;
        }



        // Initialized is set only after voice loading finishes, so the tutorial check in Update
        // and the greeting voice both come after that wait.
        yield return StartCoroutine(fadeTime());
        Initialized = true;
        SoundManager.PlayVoiceAssetBundleStringPath("npcMenu", "xena", "sys_00001_05.mp3", volume);
        yield break;
    }

    private IEnumerator fadeTime()
    {
        // The volume is read again here because the field initializer ran when the component was
        // created.
        volume = SoundManager.GetCharaVoiceVolume(1003);
        // Waits for any copy in progress before clearing the voice set and starting a new load,
        // then polls LoadEnd once per frame until loading completes.
        while (SoundManager.CopyNowLoading)
        {
            yield return null;
        }
        SoundManager.voiceDataSet = string.Empty;
        SoundManager.setStart(40);
        while (!SoundManager.LoadEnd())
        {
            yield return null;
        }
        yield break;
    }

    //フェードが終わった直後の処理（クローズ時に呼ばれる）
    public override IEnumerator OnCloseUI()
    {
        base.OnCloseUI();
        Initialized = false;
        //ボイスの読み込み終了を最大30秒待つ
        float timer = 30f;
        while (!SoundManager.LoadEnd())
        {
            timer -= Time.deltaTime;
            if (timer < 0f)
            {
                break;
            }
            yield return null;
        }
        yield break;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        // Runs once after initialization: in tutorial mode it opens the gacha tutorial, and in
        // both modes the flag is set so the check does not repeat.
        if (Initialized && !tutorialChecked)
        {
            if(TutorialManager.IsTutorial)
            {
                TutorialManager.OpenTutorialMenu(TutorialKind.Gacha,true);
            }
            tutorialChecked = true;
        }


        // Frame time accumulates and one banner is advanced when the interval is reached;
        // OnClickNextBanner resets the timer, so with the default a move comes about every 4
        // seconds while the user is not dragging.
        if (enableAutoScrool)
        {
            bannerTimer += Time.deltaTime;
            if (bannerTimer >= BANNER_CHANGE_INTERVAL)
            {
                OnClickNextBanner();
            }
        }
    }
    //押された場所によって判定処理を調整する。
    public void pushGachaButton_single()
    {
        openCheckBoard(1);
    }

    public void pushGachaButton_multiple()
    {
        // Uses the pull count worked out in OnOpenUI.
        openCheckBoard(gachaCnt);
    }

    public void pushShopButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1f, false);
        // The shop scene opens with a callback that switches it to the stone shop once loaded.
        UIManager.NextScene("ShopMenu", true, false, (obj) =>
        {
            obj.GetComponent<ShopMenu>().openStoneShop();
        });
    }

    private void openCheckBoard(int cnt)
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1f, false);

        //魔光石足りているか確認
        int myStoneCnt = ModelManager.UserDataModel.uParam.magic_stone;

        // The cost is cnt times 50; a shortfall opens the not-enough-stones popup and nothing more
        // happens.
        if (myStoneCnt < cnt * GACHA_COST)
        {
            //魔光石足りない場合の処理
            UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (pop) =>
            {
                pop.GetComponent<PopUpSelectMenu>().setPopMenu_NotEnoughStone();
            }, false
            );
        }
        else
        {
            // The confirmation popup shows the balance before and after the pull, e.g. 10 pulls
            // with 520 stones shows 520 and 20; only the POSITIVE choice starts the pull, and
            // other results are ignored here.
            UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (obj) =>
            {
                obj.GetComponent<PopUpSelectMenu>().setPopMenu_useStone(
                    (selectNum) =>
                    {
                        switch (selectNum)
                        {
                            case PopUpSelectMenu.EPopUpEnum.POSITIVE:
                                StartCoroutine(openGachaResult(cnt));
                                break;
                        }
                    }, "魔光石を使って魔神を" + cnt + "回召喚します",
                        myStoneCnt,
                        myStoneCnt - cnt * GACHA_COST);
            }, false);
        }
    }

    private IEnumerator openGachaResult(int cnt = 1)
    {
        // Automatic removal of the connecting mask is off until the next scene is requested; the
        // mask is shown and hidden explicitly around the requests.
        MenuDataModel.Instance.IsAutoDeleteConnetingMask = false;
        SoundManager.PlayVoiceAssetBundleStringPath("npcMenu", "xena", "sys_00002_05.mp3", volume);
        UserParam uParam = ModelManager.UserDataModel.uParam;
        MstMajin[] majinParams = null;

        UIManager.ConnectingMask(true);

        bool overflow = false;

        //ガチャ結果取得
        yield return ModelManager.SetCoroutine(
            ModelManager.MenuDataModel.GachaMajin(
                cnt,
                (res) =>
                {
                    // The server's stone balance replaces the cached one, and the owned count
                    // grows by cnt but is clamped to max_majin_slot, which sets overflow for the
                    // animation scene. With 95 owned, 100 slots and 10 pulls the count becomes 100
                    // and overflow is true.
                    majinParams = res.majins;

                    //所持Majinの数 = cntだけ増加
                    uParam.magic_stone = res.magic_stone;
                    ModelManager.UserDataModel.uParam.majins_count += cnt;
                    if(ModelManager.UserDataModel.uParam.majins_count > ModelManager.UserDataModel.uParam.max_majin_slot)
                    {
                        ModelManager.UserDataModel.uParam.majins_count = ModelManager.UserDataModel.uParam.max_majin_slot;
                        overflow = true;
                    }
                    
                }));

        // In tutorial mode the menu cache is cleared and the character list is fetched again
        // before moving on.
        if (TutorialManager.IsTutorial)
        {
            ModelManager.MenuDataModel.ClearCache();
            yield return StartCoroutine(GetCharacter());
        }

        //引いた魔人の中からレアリティが一番高いものを選択
        int index = 0;
        // Keeps the highest rarity and breaks ties by the lower id. For rarities 3, 5, 5 with ids
        // 10, 7, 4, index moves to 1 at the first 5, then to 2 because id 4 is below 7.
        for (int i = 1; i < majinParams.Length; i++)
        {
            if (majinParams[index].rarity < majinParams[i].rarity)
            {
                index = i;
            }
            else if (majinParams[index].rarity == majinParams[i].rarity)
            {
                //レアリティが同じだったら idの値が小さいほうを取得
                if (majinParams[index].id > majinParams[i].id)
                {
                    index = i;
                }
            }
        }

        UIManager.ConnectingMask(false);
        // The animation scene gets the chosen majin, the full result, the single or multiple
        // layout depending on whether cnt exceeds 1, and the overflow flag.
        UIManager.NextScene("GachaAnimationMenu", true, false, (uiBase) =>
        {
            uiBase.GetComponent<GachaAnimationMenu>().setMajinData(majinParams[index], majinParams);
            uiBase.GetComponent<GachaAnimationMenu>().gachaMode = (cnt > 1) ? GachaCheckMenu.LayoutMode.MULTIPLE_GACHA : GachaCheckMenu.LayoutMode.SINGLE_GACHA;
            uiBase.GetComponent<GachaAnimationMenu>().IsOverflow = overflow;
        });
        MenuDataModel.Instance.IsAutoDeleteConnetingMask = true;
        yield break;
    }

    public void OnClickBillboard()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1f, false);
        // Opens the gacha tutorial from the billboard, passing false where the automatic opening
        // in Update passes true.
        TutorialManager.OpenTutorialMenu(TutorialKind.Gacha, false);
    }

    /// <summary>
    /// Fetches help master type 2, keeps the entry whose id matches, parses its content as HelpData
    /// and shows it with its title in an overlay with the back button disabled; if no id matches,
    /// hData stays null and the title empty.
    /// </summary>
    private IEnumerator connectServer(int id)
    {
        UIManager.ConnectingMask(true);

        MstHelp[] mstHelp = null;
        yield return ModelManager.SetCoroutine(
            ModelManager.MenuDataModel.GetHelpMaster(2,
            res =>
            {
                mstHelp = res.help_data;
            }));

        HelpData hData = null;
        string title = string.Empty;
        foreach (MstHelp help in mstHelp)
        {
            if (help.id == id)
            {
                hData = APIBase.ToObject<HelpData>(help.content);
                title = help.title;
            }
            Debug.Log("id" + help.id + "headder" + help.title);
        }

        UIManager.LoadOverlay("ResponseMenuContentBase", "Overlay",
            //WebView表示用ResponseMenuContentBaseをオーバーレイ表示
            (obj) =>
            {
                //戻るボタンを無効化。(オーバーレイの為)
                obj.GetComponent<ResponseMenuContentBase>().disiableBackButton();
                obj.GetComponent<ResponseMenuContentBase>().setPage(hData, ResponseMenuBase.ResponseUIType.Rule, title);

            }, false);
        UIManager.ConnectingMask(false);
        yield break;
    }

    /// <summary>
    /// The connecting mask is cleared inside the callback, after the characters are stored on the
    /// user parameters.
    /// </summary>
    private IEnumerator GetCharacter()
    {
        UIManager.ConnectingMask(true);
        yield return ModelManager.SetCoroutine(
        ModelManager.MenuDataModel.GetCharacters(ModelManager.UserDataModel.uParam.id,
                                     ModelManager.UserDataModel.uParam.token,
                                     res =>
                                     {
                                         ModelManager.UserDataModel.uParam.characters = res.characters;
                                         UIManager.ConnectingMask(false);
                                     }));
    }

    //スクロール中かで処理を切り替える
    public void onPressScrollArea()
    {
        // Dragging pauses auto-scroll; releasing resumes it with the timer reset, so a full
        // interval passes before the next automatic move.
        enableAutoScrool = false;
    }
    public void onReleaseScrollArea()
    {
        enableAutoScrool = true;
        bannerTimer = 0;
    }

    public void OnClickNextBanner()
    {
        // The index is reset first, so if no banner is centered the move goes to banner 1. With 3
        // banners and banner 2 centered, 2 plus 1 wraps to 0 through the modulo. With no banners
        // it returns without touching the timer.
        bannerIndex = 0;
        if (bannerLength == 0)
        {
            return;
        }

        for (int i = 0; i < bannerLength; i++)
        {
            GameObject centerdObj = centerOnChild.centeredObject;
            if (centerdObj == bannerTransList[i].gameObject)
            {
                bannerIndex = i;
            }
        }
        bannerIndex++;

        bannerIndex %= bannerLength;
        centerOnChild.CenterOn(bannerTransList[bannerIndex]);
        bannerTimer = 0;
    }

    public void OnClickPrevBanner()
    {
        // The index is not reset here, so with nothing centered it steps back from the last stored
        // index; going below zero wraps to the last banner, e.g. 0 becomes 2 with three banners.
        for (int i = 0; i < bannerLength; i++)
        {
            GameObject centerdObj = centerOnChild.centeredObject;
            if (centerdObj == bannerTransList[i].gameObject)
            {
                bannerIndex = i;
            }
        }
        bannerIndex--;
        if (bannerIndex < 0)
        {
            bannerIndex = bannerLength - 1;
        }
        centerOnChild.CenterOn(bannerTransList[bannerIndex]);
        bannerTimer = 0;
    }

    public void onClickdedDropListButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1f, false);
        StartCoroutine(getMajinTable());
    }

    private IEnumerator getMajinTable()
    {
        // The table is fetched and the labels built only on the first call; later calls go
        // straight to showing the board.
        if(!isConnectedMajinTable)
        {
            int[] dropMajinIDs = null;
            int dropMajinNum = 0;

            List<MstMajin> mDropList = new List<MstMajin>();

            UIManager.ConnectingMask(true);

            yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetGachaTable(
                (res) =>
                {
                    dropMajinIDs = res.majin_ids;
                    dropMajinNum = dropMajinIDs.Length;
                }));

            // Ids missing from the master data are logged and left out. The list is then sorted by
            // descending rarity with List.Sort, which is not stable, so the order among equal
            // rarities is not guaranteed.
            for (int i = 0; i < dropMajinNum; i++)
            {
                var mMajin = ModelManager.MasterDataModel.GetMstMajin(dropMajinIDs[i]);
                if (mMajin != null)
                {
                    mDropList.Add(mMajin);
                }
                else
                {
                    Debug.LogError("存在しない魔神ＩＤが含まれています ID:" + dropMajinIDs[i]);
                }
            }

            // 魔神レアリティ順に整列
            mDropList.Sort((a, b) => b.rarity - a.rarity);


            dropMajinNum = mDropList.Count;

            int posIndex = 0;
            int labelIntervalW = 251;
            int labelIntervalH = -48;
            // The prefab label is active during cloning so the clones start active, and its text
            // is set before each Instantiate so every clone keeps its own entry, such as a star,
            // the rarity and the name.
            dropMajinNameLabelPre.gameObject.SetActive(true);
            for (int i = 0; i < dropMajinNum; i++)
            {
                dropMajinNameLabelPre.text = "★" + mDropList[i].rarity + " " + mDropList[i].name;
                var nameLabel = Instantiate(dropMajinNameLabelPre.gameObject) as GameObject;
                var trans = nameLabel.transform;
                trans.parent = dropMajinNameLabelPre.transform.parent;
                // Two columns 251 apart, with rows 48 apart going down from the prefab position;
                // entry 3 goes to column 1, row 1, that is the prefab position plus (251, -48).
                trans.localPosition = new Vector3((posIndex % 2) * labelIntervalW,
                                                  (posIndex / 2) * labelIntervalH,
                                                  0) + dropMajinNameLabelPre.transform.localPosition;
                trans.localScale = Vector3.one;
                posIndex++;
            }
            // The bottom marker goes at x 0, count/2 rows below the prefab, so 5 entries put it at
            // the prefab y minus 96.
            scroolBottomMarjin.localPosition = new Vector3(0, (posIndex / 2) * labelIntervalH + dropMajinNameLabelPre.transform.localPosition.y);
            mDropList.Clear();
            // The prefab is hidden again so only the clones stay visible.
            dropMajinNameLabelPre.gameObject.SetActive(false);
            isConnectedMajinTable = true;
            UIManager.ConnectingMask(false);
        }
        // Shown on every call, with the popup animation played on the board.
        tuto_dropObj.SetActive(true);
        UIAnimationManager.play(tuto_dropListBorad, null, UIAnimationType.Overlay_Popup2);
        yield return null;
    }

    public void onClickedCloseDropListBoard()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0, 1f, false);
        tuto_dropObj.SetActive(false);
    }

    //バナー画像をアセットバンドルから読み込む
    public IEnumerator loadBannerBundle(List<string> fileNames)
    {
        // Null or empty input loads nothing and leaves texList empty, so the carousel ends up with
        // no banners.
        if (fileNames == null || fileNames.Count == 0)
        {
            yield break;
        }

        // Each server name becomes a bundle name with the GachaBanner_ prefix; each loaded
        // bundle's main asset is appended to texList as a Texture, or as null if it is not a
        // Texture.
        string firstPath = "GachaBanner_";
        List<string> loadList = new List<string>();
        for (int i = 0; i < fileNames.Count; i++)
        {
            loadList.Add(firstPath + fileNames[i]);
        }

        yield return AssetBundleManager.LoadAssetsStart(loadList, (filename, ab) =>
        {
            Texture tex = ab.mainAsset as Texture;
            texList.Add(tex);
        });
    }


    /// <summary>
    /// 一回ガチャを引くための、魔力
    /// </summary>
    private const int GACHA_COST = 50;

    /// <summary>
    /// ガチャの最大召喚回数
    /// </summary>
    private const int THE_MAXINUM_NUNBERR_OF_CONSECUTIVE = 10;

    /// <summary>
    /// ガチャの最小召喚回数
    /// </summary>
    private const int THE_MINIMAM_NUNBERR_OF_CONSECUTIVE = 2;

    /// <summary>
    /// Pull count for the multi button, set in the non-tutorial branch of OnOpenUI.
    /// </summary>
    private int gachaCnt;
    /// <summary>
    /// True unless the user is holding the banner scroll area.
    /// </summary>
    private bool enableAutoScrool = true;
}
