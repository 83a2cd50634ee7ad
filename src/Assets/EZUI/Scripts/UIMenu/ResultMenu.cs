/*
 * Runs the result screen shown after a quest. On open it waits for sound loading, then reports the
 * quest outcome to the server through EndQuest. EndQuestCallback stores the returned character,
 * reward and unlock data and decides which of up to four result pages will be shown. A per-frame
 * mode machine in Update then caches the page components, fills them once the request has
 * finished, and starts the first page's animation. The phase flags set by the callback pick the
 * button labels in InitMenu, and the click handlers clear them one by one as each later page
 * opens. When no page is left, SelectScene leaves for a list screen chosen by dungeon type, using
 * the next chapter and section found by NextSection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultMenu : UIBase {

    /// <summary>
    /// Sprite names for the page buttons: the first marks a button that leads to another page, the
    /// second a button that closes the result screen.
    /// </summary>
    private const string spriteName_next = "big_button01";
    private const string spriteName_close = "big_button02";

    /// <summary>
    /// True from sending EndQuest until EndQuestCallback has stored everything; the FinishEndQuest
    /// mode waits on it so InitMenu never builds the pages before the response and phase flags are
    /// in place.
    /// </summary>
    private bool isConnecting = false;

    [SerializeField]
    private GameObject[] resultMenus;
    [SerializeField]
    private UILabel[] buttonLabels;
    [SerializeField]
    private UISprite[] buttonSprites;
    [SerializeField]
    private GameObject titleObject;       // クエストマップがクリアフラッシュした時に消えるタイトルオブジェクト

    /// <summary>
    /// Filled by EndQuestCallback: after is the character returned by the server, before is the
    /// user-data entry it replaced; both go to FirstResult.InitMenu together with LastResult.
    /// </summary>
    public UserCharacterParam beforeCharacterParam;
    public UserCharacterParam afterCharacterParam;
    public EndGameResponseParam LastResult;

    private FirstResult firstResult;
    private SecondResult secondResult;
    private ThiredResult thiredResult;
    private FourthResult fourthResult;

    /// <summary>
    /// Set at the end of InitMenu; FinishEndQuest drops the connecting mask and moves to First only
    /// once this is true.
    /// </summary>
    private bool initFinish = false;

    /// <summary>
    /// Both are set in EndQuestCallback from stamina and reward results, and SelectScene checks
    /// isChapterSelect before isSectionSelect.
    /// </summary>
    private bool isChapterSelect = false;   // 章選択に戻るかのフラグ
    private bool isSectionSelect = false;   // 節選択に戻るかのフラグ

    /// <summary>
    /// Each flag means one more page waits after the current one: phase 2 for achievements or a
    /// first clear, phase 3 for a quest bonus, phase 4 for co-op players, all only on a clear. The
    /// click handlers clear a flag as its page opens, so the next click moves past it.
    /// </summary>
    private bool isPhase2Start = false;
    private bool isPhase3Start = false;
    private bool isPhase4Start = false;

    /// <summary>
    /// Zero means not yet known; SelectScene and NextSceneInitialize then fall back to the current
    /// quest's own chapter and section.
    /// </summary>
    private int nextChapter = 0;    // 次に潜るクエストの章番号
    private int nextSection = 0;    // 次に潜るクエストの節番号

    /// <summary>
    /// Quests and scenarios unlocked by this result whose chapter is 0, collected in
    /// EndQuestCallback and handed to StoryClearPopUp.GetSubScenarioData.
    /// </summary>
    private List<UserQuestParam> userQuestParamList = new List<UserQuestParam>();
    private List<UserScenarioParam> userScenarioParamList = new List<UserScenarioParam>();

    /// <summary>
    /// Steps of the Update state machine; Second, Thired and Fourth do nothing per frame and only
    /// record which page the click handlers opened.
    /// </summary>
    private enum Mode {
        WaitStart,
        Start,

        WaitEndQuest,
        FinishEndQuest,

        First,
        Second,
        Thired,
        Fourth,
    }

    /// <summary>
    /// Start() replaces this with WaitStart, and only EndQuestCallback moves the machine on to
    /// Start.
    /// </summary>
    private Mode nowMode= Mode.Start;

    /// <summary>
    /// On a clear the coroutine waits for the whole EndQuest request before it finishes; on a
    /// failure it only starts the request, so OnOpenUI ends while the request is still running.
    /// </summary>
    public override IEnumerator OnOpenUI() {

		SoundManager.PlayBGM( BgmNo.HOME );
        if (GameManager.IsCleared)
        {
            base.OnOpenUI();

            if (!Initialized) {
                Initialized = true;
            }

            yield return StartCoroutine(fadeTime());
            yield return StartCoroutine(EndQuestAPI(true));
        } else {
            yield return StartCoroutine(fadeTime());
            StartCoroutine(EndQuestAPI(false));
        }
    }

    /// <summary>
    /// Waits for any running sound copy to end, starts the next load with the value 70 and waits
    /// for it to finish; on a clear with co-op players it also fetches the friend list and stores
    /// the friend count in FriendTopMenu.NowFriendNum.
    /// </summary>
    private IEnumerator fadeTime()
    {
        while (SoundManager.CopyNowLoading)
            yield return null;

        Debug.LogWarning("ResultMenu:");
        SoundManager.setStart(70);

        while (!SoundManager.LoadEnd())
            yield return null;

        //クリア時、協力者がいるなら友達一覧を取る
        if (GameManager.CoopPlayerParamDic.Count != 0 && GameManager.IsCleared==true)
        {
            yield return FriendUtility.GetFriendsAPI(this, FriendStatus.FRIEND);
            FriendTopMenu.NowFriendNum = FriendUtility.GetFriendsResult.friends.Length;
        }
    }
    
    public override IEnumerator OnCloseUI() {
        base.OnCloseUI();
        Initialized = false;
        UIManager.FooterController(false, FooterBase.FooterState.BackDelete);
        yield break;
    }

    protected override void Start() {
        base.Start();
        // Both branches pick WaitStart, so the mode machine stays idle until EndQuestCallback sets
        // Start.
        if (GameManager.IsCleared) {
            nowMode = Mode.WaitStart;
        } else {
            nowMode = Mode.WaitStart;
        }
    }

	// Update is called once per frame
	protected override void Update () {
        base.Update();
        // Advances at most one step per frame. On a clear: the callback sets Start; the next frame
        // caches the pages and moves to WaitEndQuest; the next moves to FinishEndQuest; the next,
        // with isConnecting false, fills the pages and moves to First; the next starts the
        // animation.
        switch (nowMode) {
            case Mode.WaitStart:
                break;

            case Mode.Start:
                // Only a clear advances from here; on a failure the callback never sets Start and
                // calls OnClickFirstEndButton instead.
                if (GameManager.IsCleared) {
                    InitMenuFirst();
                    nowMode = Mode.WaitEndQuest;
                }
                break;

            case Mode.WaitEndQuest:
                nowMode = Mode.FinishEndQuest;
                break;

            case Mode.FinishEndQuest:
                if (!isConnecting) {
                    InitMenu();
                    if (initFinish) {
                        UIManager.ConnectingMask(false);
                        nowMode = Mode.First;
                    }
                }
                break;

            case Mode.First:
                // isAnimationStart keeps StartAnimation from being started again on later frames
                // while the mode stays First.
                if (!isAnimationStart) {
                    isAnimationStart = true;
                    StartCoroutine(StartAnimation());
                }
                break;

            case Mode.Second:
                break;

            case Mode.Thired:
                break;

            case Mode.Fourth:
                break;

        }
	}

    private bool isAnimationStart = false;

    private IEnumerator StartAnimation()
    {
        // Polls once per frame until FirstResult reports its data ready, then starts its
        // animation.
        Debug.Log("Wait **** " + firstResult.CheckData());
        while (!firstResult.CheckData())
        {
            yield return null;
        }

        Debug.Log("StartAnim **** " + firstResult.CheckData());
        firstResult.StartAnim();
    }


    /// <summary>
    /// 初期化
    /// </summary>
    private void InitMenuFirst() {
        // Caches the page components; this must run before InitMenu and the click handlers, which
        // call them.
        firstResult = resultMenus[0].GetComponent<FirstResult>();
        secondResult = resultMenus[1].GetComponent<SecondResult>();
        thiredResult = resultMenus[2].GetComponent<ThiredResult>();
    }

    private void InitMenu() {

        // Passes the stored server result to the first three pages, then labels the page buttons:
        // a button reads 次へ with the next sprite when a later page is pending and 閉じる with the
        // close sprite when its page is the last. Example: phases 2 and 4 pending, 3 not: indexes
        // 0 and 2 read 次へ, index 3 reads 閉じる, and index 1 keeps its scene setting.
        firstResult.InitMenu(beforeCharacterParam, afterCharacterParam, LastResult);

        secondResult.InitMenu(LastResult);
        
        thiredResult.InitMenu(LastResult);


        Debug.Log("Phase2: "+isPhase2Start+" *** Phase3: "+isPhase3Start+" *** Phase4: "+isPhase4Start);
        if (isPhase2Start || isPhase3Start || isPhase4Start) {
            buttonLabels[0].text = "次へ";
            buttonSprites[0].spriteName = spriteName_next;
        }

        if (isPhase2Start) {
            if (!isPhase3Start && !isPhase4Start) {
                buttonLabels[2].text = "閉じる";
                buttonSprites[2].spriteName = spriteName_close;
            } else {
                buttonLabels[2].text = "次へ";
                buttonSprites[2].spriteName = spriteName_next;
            }
        }
        if (isPhase3Start) {
            if (!isPhase4Start) {
                buttonLabels[1].text = "閉じる";
                buttonSprites[1].spriteName = spriteName_close;
            } else {
                buttonLabels[1].text = "次へ";
                buttonSprites[1].spriteName = spriteName_next;
            }
        }
        if (isPhase4Start) {
            buttonLabels[3].text = "閉じる";
            buttonSprites[3].spriteName = spriteName_close;
        }
        initFinish = true;
    }

    public void OnClickFirstEndButton() {
        // The decide sound plays only on a clear, because on a failure EndQuestCallback calls this
        // handler without a tap. Every phase flag needs a clear, so on a failure the handler goes
        // straight to SelectScene.
        if (GameManager.IsCleared) {
            SoundManager.PlaySEWithSeNo(SeNo.Decide);
        }

        GameObject nowMenu = resultMenus[0];

        // Hides page 0 and opens the first pending page in the order 2, 3, 4, clearing that flag
        // so later handlers skip it.
        if (isPhase2Start || isPhase3Start || isPhase4Start) {
            resultMenus[0].SetActive(false);
            if (isPhase2Start) {

                nowMenu.SetActive(false);

                nowMode = Mode.Second;
                resultMenus[1].SetActive(true);
                nowMenu = resultMenus[1];
                secondResult.StartAnim();
                isPhase2Start = false;
            } else if (isPhase3Start) {
                // The title is hidden for the bonus page and shown again for the co-op page.
                titleObject.SetActive(false);
                nowMenu.SetActive(false);
                nowMode = Mode.Thired;
                resultMenus[2].SetActive(true);
                nowMenu = resultMenus[2];
                ThiredResult thiredResult = resultMenus[2].GetComponent<ThiredResult>();
                thiredResult.StartAnim();
                isPhase3Start = false;
            } else if (isPhase4Start) {
                titleObject.SetActive(true);
                nowMenu.SetActive(false);
                nowMode = Mode.Fourth;
                resultMenus[3].SetActive(true);
                isPhase4Start = false;
            }
        } else {
            SelectScene();
        }
    }

    public void OnClickSecondEndButton() {

        SoundManager.PlaySEWithSeNo(SeNo.Decide);

        if (isPhase3Start || isPhase4Start) {
            resultMenus[1].SetActive(false);
            if (isPhase3Start) {
                titleObject.SetActive(false);
                nowMode = Mode.Thired;
                ThiredResult thiredResult = resultMenus[2].GetComponent<ThiredResult>();
                thiredResult.StartAnim();
                isPhase3Start = false;
                resultMenus[2].SetActive(true);
            } else if (isPhase4Start) {
                titleObject.SetActive(true);
                nowMode = Mode.Fourth;
                resultMenus[3].SetActive(true);
                isPhase4Start = false;
            }
        } else {
            SelectScene();
        }
    }

    public void OnClickTherdEndButton() {

        SoundManager.PlaySEWithSeNo(SeNo.Decide);

        if (isPhase4Start) {
            resultMenus[2].SetActive(false);
            if (isPhase4Start) {
                titleObject.SetActive(true);
                nowMode = Mode.Fourth;
                resultMenus[3].SetActive(true);
                isPhase4Start = false;
            }
        } else {
            SelectScene();
        }
    }

    public void OnclickFourthEndButton() {
        SoundManager.PlaySEWithSeNo(SeNo.Decide);
        SelectScene();
    }

    //次のストーリーが解放されるなら初期化する
    private void NextSceneInitialize(UIBase menu)
    {
        // Prepares the target list for the current quest's dungeon type: type 1 sets the dungeon
        // list to the next section and chapter, type 2 or 3 rebuilds the list on the given menu's
        // TreasuremapMenu or EventListMenu component, and type 4 does nothing.
        MstQuest mst_QuestData = ModelManager.MasterDataModel
                                            .GetMstQuest(GameManager.QuestID);

        MstDungeon mst_DungeonData= ModelManager.MasterDataModel
                                              .GetMstDungeon(GameManager.QuestID);

        if (mst_DungeonData.type == 1)
        {
            if (nextChapter == 0 || nextSection == 0)
            {
                nextChapter = mst_QuestData.chapter;
                nextSection = mst_QuestData.section;
            }
            DungeonListMenu.NewInitializeMenu(nextSection, nextChapter);
        }
        else if (mst_DungeonData.type == 2)
        {
            menu.GetComponent<TreasuremapMenu>().CreateMyMapList();
        }
        else if (mst_DungeonData.type == 3)
        {
            menu.GetComponent<EventListMenu>().CreateInsessionList();
        }
        else if (mst_DungeonData.type == 4)
        {

        }
    }

    private void SelectScene() {
        // In a tutorial, control passes to TutorialManager; otherwise the dungeon type of
        // GameManager.QuestID picks the next scene.
        if (TutorialManager.IsTutorial) {
            TutorialManager.NextScene();
        } else {
            //クエストならばクエストリストへ
            MstDungeon mst_Dungeon = ModelManager.MasterDataModel.GetMstDungeon(GameManager.QuestID);
            Debug.Log("DungeonType ******** "+mst_Dungeon.type);

            if (mst_Dungeon.type == 1)
            {

                //クエストIDから節章情報を拾って次に挑むクエストを決定する

                MstQuest mst_Quest = ModelManager.MasterDataModel.GetMstQuest(GameManager.QuestID);

                // With neither flag set, the dungeon list is opened at the next section found in
                // EndQuestCallback; isChapterSelect takes precedence over isSectionSelect and also
                // sets DungeonMenu.isCleared.
                if (!isChapterSelect && !isSectionSelect) {
                    if (mst_Dungeon.type == 1)
                    {
                        // Either value being zero means no next place was stored, so the current
                        // quest's chapter and section are used.
                        if (nextChapter == 0 || nextSection == 0)
                        {
                            nextChapter = mst_Quest.chapter;
                            nextSection = mst_Quest.section;
                        }
                        DungeonListMenu.NewInitializeMenu(nextSection, nextChapter);
                    }
                    UIManager.NextScene("DungeonListMenu", true);
                } else if (isChapterSelect) {
                    // The next chapter and clear state are passed through static fields here
                    // instead of through NewInitializeMenu.
                    DungeonMenu.prevChapterNum = nextChapter;
                    DungeonMenu.isCleared = true;
                    DungeonListMenu.isCleard = true;
                    UIManager.NextScene("DungeonListMenu", true);

                } else if (isSectionSelect) {
                    DungeonMenu.prevChapterNum = nextChapter;
                    DungeonListMenu.isCleard = true;
                    UIManager.NextScene("DungeonListMenu", true);

                }
            }
            else if (mst_Dungeon.type == 2)
            {
                UIManager.NextScene("TreasuremapMenu");
            }
            else if (mst_Dungeon.type == 3)
            {
                UIManager.NextScene("EventListMenu");
            }
            else if (mst_Dungeon.type == 4)
            {
                UIManager.NextScene("SubStoryListMenu");
            }
        }
    }


    IEnumerator EndQuestAPI(bool _isCleared) {
        // The quest end is sent only when user data is loaded; with no user data nothing is sent
        // and EndQuestCallback does not run.
        if (ModelManager.UserDataModel.uParam != null) {
            Debug.Log("UserParam ******* " + ModelManager.UserDataModel.uParam);

            isConnecting = true;

            // On a failure, coins, genie points, drops and missions go out as zero or empty, and
            // only the clear flag differs.
            yield return StartCoroutine(ModelManager.MenuDataModel.EndQuest(GameManager.CurrentGameData.game_id, ((_isCleared) ? GameManager.CoinNum : 0), ((_isCleared) ? GameManager.GeniePoint : 0), ((_isCleared) ? GameManager.CommonDropNum : 0), ((_isCleared) ? GameManager.RareDropNum : 0), _isCleared, ((_isCleared) ? GameManager.ClearedMisson : new int[0]), EndQuestCallback));
        }
    }

    private void EndQuestCallback(EndGameResponseParam param) {
        
        // A null response only clears isConnecting and returns, leaving the mode unchanged.
        if (param == null) {
            isConnecting = false;
            return;
        }
        if (param != null) {
            Debug.Log("やったぜ。 **** " + param.quest_id);
            LastResult = param;

            afterCharacterParam = LastResult.user.character;

        }
        // Swaps the stored entry for the returned character with the new one, keeping the old
        // entry in beforeCharacterParam, and copies majin1 to majin3 from the old entry onto the
        // stored one.
        for (int i = 0; i < ModelManager.UserDataModel.uParam.characters.Length; i++) {
            if (ModelManager.UserDataModel.uParam.characters[i].character_id == afterCharacterParam.character_id) {
                beforeCharacterParam = ModelManager.UserDataModel.uParam.characters[i];
                ModelManager.UserDataModel.uParam.characters[i] = afterCharacterParam;
                ModelManager.UserDataModel.uParam.characters[i].majin1 = beforeCharacterParam.majin1;
                ModelManager.UserDataModel.uParam.characters[i].majin2 = beforeCharacterParam.majin2;
                ModelManager.UserDataModel.uParam.characters[i].majin3 = beforeCharacterParam.majin3;
            }
        }

        Debug.Log("First ************ ");
        // Phase 2 needs a non-null achievements array and either at least one achievement or a
        // first clear.
        if (param.achievements != null && GameManager.IsCleared) {
            if (param.achievements.Length != 0 || param.init_cleared) {
                isPhase2Start = true;
            }
        }

        Debug.Log("Second ************ ");
        bool isBonus = ThiredResult.isQuestBonus(param.quest_id, param.init_cleared);
        if (GameManager.IsCleared && isBonus) {
            isPhase3Start = true;
        }

        Debug.Log("Thired ************ ");
        if (GameManager.CoopPlayerParamDic.Count != 0 && GameManager.IsCleared==true) {
            isPhase4Start = true;
        }

        Debug.Log("Map ******* " + param.maps.Length + " *** " + param.materials.Length);

        Debug.Log("Fourth ************ ");

        // Everything below is skipped when the quest has no master data, so nextChapter and
        // nextSection stay zero and StoryClearPopUp is not initialised here.
        MstQuest questData = ModelManager.MasterDataModel.GetMstQuest(param.quest_id);
        if (questData != null)
        {

            int next_chatpter = 0;
            int next_section = 0;
            NextSection(questData.chapter,questData.section,param.open_quests, param.open_scenarios,out next_chatpter,out next_section);
            nextChapter=next_chatpter;
            nextSection=next_section;

            StoryClearPopUp.InitData();

            bool isTopStamina = false;
            bool isMaxStamina = false;
            if (param.init_cleared)
            {
                // A section ending in 999 is checked for its last subsection (for example 2999 %
                // 1000 is 999); the largest SubSection among that section's stories, starting from
                // the quest's own, marks the last one.
                if (questData.section % 1000 == 999)
                {
                    //現在のクリア状況をチェックするため、OpenSubstoryCheck:クリア前の最大数。何話あるか計算したい
                    int maxSubSection = questData.subsection;

                    List<StoryHolder> mstStories = MasterDataModel.Instance.GetStoriesBySection(questData.section);
                    foreach (StoryHolder mstStory in mstStories)
                        if (mstStory.SubSection > maxSubSection)
                            maxSubSection = mstStory.SubSection;

                    //付属しているSubStoryが存在しているかを比較し最大であるかチェック
                    if (questData.subsection == maxSubSection)
                    {
                        // isTopStamina compares the returned max stamina with the stored one
                        // before setNewStaminaParam overwrites it; isMaxStamina is true when the
                        // returned stamina is full.
                        isTopStamina = param.user.max_stamina > UserDataModel.Instance.uParam.max_stamina;
                        isMaxStamina = (param.user.stamina == param.user.max_stamina);
                    }
                }
            }
            
            // Only when the stamina is full are the new stamina values stored and the
            // section-clear popup prepared with the extra stamina flags.
            if (isMaxStamina)
            {
                ModelManager.UserDataModel.setNewStaminaParam(param.user.stamina, param.user.stamina_time_second, param.user.max_stamina);
                isSectionSelect = true;
                StoryClearPopUp.isStoryClear = true;
                StoryClearPopUp.isExRecoverStamina = true;
                StoryClearPopUp.isExUpStamina = isTopStamina;
                StoryClearPopUp.GetSectionRewardData(param.story_clear_reward, questData.section);
            }
            //クエストクリア時にチャプタークリア報酬が発生した場合
            if (param.story_clear_reward != 0) {
                isChapterSelect = true;
                StoryClearPopUp.isChapterClear = true;
                StoryClearPopUp.isChapterOpen = true;
                StoryClearPopUp.GetSectionRewardData(param.story_clear_reward, questData.section);
            }
            //節クリア報酬情報
            if (param.chapter_clear_reward != 0) {
                isSectionSelect = true;
                StoryClearPopUp.isStoryClear = true;
                StoryClearPopUp.GetChapterRewardData(param.chapter_clear_reward, questData.chapter);
            }
            if (param.open_quests != null) {
                for (int i = 0; i < param.open_quests.Length; i++) {
                    // A chapter of 0 marks a side story; such unlocks go to the lists and set
                    // isOpenSubStory, while NextSection ignores them.
                    if (param.open_quests[i].chapter == 0) {
                        userQuestParamList.Add(param.open_quests[i]);
                        StoryClearPopUp.isOpenSubStory = true;
                        Debug.Log("SideStoryCheckFirst ************* " + StoryClearPopUp.isOpenSubStory);
                    }
                }
            }
            if (param.open_scenarios != null) {
                for (int i = 0; i < param.open_scenarios.Length; i++) {
                    if (param.open_scenarios[i].chapter == 0) {
                        userScenarioParamList.Add(param.open_scenarios[i]);
                        StoryClearPopUp.isOpenSubStory = true;
                        Debug.Log("SideStoryCheckSecond ************* " + StoryClearPopUp.isOpenSubStory);
                    }
                }

            }
            if (param.open_characters != null && param.open_characters.Length != 0) {
                StoryClearPopUp.isOpenCharacter = true;
                StoryClearPopUp.GetOpenCharacters(param.open_characters);
            }
            StoryClearPopUp.GetSubScenarioData(userQuestParamList, userScenarioParamList);
        }

        // Cleared only after all fields above are set, so FinishEndQuest cannot build the pages
        // from partial data.
        isConnecting = false;

        ModelManager.UserDataModel.uParam.magic_stone = param.user.magic_stone;

        Debug.Log("Fifth ************ ");
        //失敗リザルトに遷移したらすぐさま呼んでしまう
        if (!GameManager.IsCleared) {
            OnClickFirstEndButton();
        } else {
            // On a clear, setting Start lets Update build and animate the pages.
            nowMode = Mode.Start;
        }
    }

    /// <summary>
    /// 解放されているクエストの中で最新の節章を検索する
    /// </summary>
    public static void NextSection(int chapter, int section,UserQuestParam[] open_quests, UserScenarioParam[] open_scenarios, out int next_chapter, out int next_section)
    {
        // Collects the chapter and section of each open quest and scenario that has master data
        // and a nonzero chapter, then keeps the largest pair, compared by chapter and then by
        // section. If the current pair is among them, or there are no candidates, the current pair
        // is returned. Example: current (2,3) with open (1,5) and (3,1) gives (3,1); open (3,1)
        // then (2,3) gives (2,3).
        next_chapter = 0;
        next_section = 0;

        List<KeyValuePair<int,int>> chapterSectionList = new List<KeyValuePair<int, int>>();

        if (open_quests != null)
        {
            foreach (UserQuestParam questParam in open_quests)
            {
                MstQuest mstQuest = ModelManager.MasterDataModel.GetMstQuest(questParam.quest_id);
                if (mstQuest != null && mstQuest.chapter != 0)
                {
                    chapterSectionList.Add(new KeyValuePair<int, int>(mstQuest.chapter, mstQuest.section));
                }
            }
        }

        if (open_scenarios != null)
        {
            foreach (UserScenarioParam scenarioParam in open_scenarios)
            {
                MstScenario mstScenario = ModelManager.MasterDataModel.GetMstScenario(scenarioParam.scenario_id);
                if (mstScenario != null && mstScenario.chapter != 0)
                {
                    chapterSectionList.Add(new KeyValuePair<int, int>(mstScenario.chapter, mstScenario.section));
                }
            }
        }

        bool isUpdate = false;
        foreach (KeyValuePair<int,int> keyvalue in chapterSectionList)
        {
            int tmpChapter = keyvalue.Key;
            int tmpSection = keyvalue.Value;

            // A match stops the search at once, so pairs listed after it are never compared.
            if (tmpChapter == chapter && tmpSection == section)
            {
                next_chapter = chapter;
                next_section = section;
                break;
            }


            if (next_chapter < tmpChapter)
            {
                next_chapter = tmpChapter;
                next_section = tmpSection;
                isUpdate = true;
            } else if (next_chapter == tmpChapter && next_section < tmpSection)
            {
                next_chapter = tmpChapter;
                next_section = tmpSection;
                isUpdate = true;
            }
        }

        //最後まで節章選択されなかった場合は、「まだ解放されていない」ため、現在の節章を入れ直す
        if (!isUpdate) {
            next_chapter = chapter;
            next_section = section;
        }
    }

}
