/*
 * Builds the side story list screen. On opening it fetches the user's characters, scenarios and
 * quests one after another. It groups the quests and scenarios whose ids fall in a fixed range by
 * section, then shows the list for one of three tabs (2, 3 or 4). The tab comes from the static
 * prevTabNum, which outlives the screen, so returning here restores the last tab; later tab
 * changes come from Update watching which tab UICenterOnChild centers, and from SubStoryTab
 * clicks. Each rebuild replaces the row container, spawns one sliding row per story and records
 * every listed title in a saved open-data list, while two barrier objects block input until
 * BarrierRelease or TabBarrierRelease lowers them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SubStoryListMenu : UIBase
{
    /// <summary>
    /// Static so the chosen tab survives closing and reopening this menu; -1 means no tab was
    /// chosen yet, and OnOpenUI then opens tab 2. SubStoryTab reads it to skip rebuilding the tab
    /// already shown.
    /// </summary>
    public static int prevTabNum = -1;
    [UnityEngine.SerializeField] private SubStoryTab subStoryTab;
    [UnityEngine.SerializeField] private UIScrollView subStoryScrollView;
    [UnityEngine.SerializeField] private UIScrollView subStoryTabScrollView;
    [UnityEngine.SerializeField] private UICenterOnChild subStoryCenterChild;
    [UnityEngine.SerializeField] private UnityEngine.GameObject subStoryBaseObject;
    [UnityEngine.SerializeField] private UnityEngine.GameObject objectBox;
    [UnityEngine.SerializeField] private UnityEngine.GameObject tweenBarrier;
    [UnityEngine.SerializeField] private TweenAlpha notStoryText;
    [UnityEngine.SerializeField] private UnityEngine.GameObject costumeObject;
    [UnityEngine.SerializeField] private UnityEngine.GameObject expeditionObject;
    [UnityEngine.SerializeField] private UnityEngine.GameObject imperialArmyObject;
    /// <summary>
    /// Maps a section number to its stories, sorted by CreateSubStoryTree; the section number is
    /// also the tab number that CreateSubStoryList looks up.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<StoryHolder>> substories =
        new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<StoryHolder>>();

    /// <summary>
    /// Per-title records of stories that have already been listed; reloaded from saved data at each
    /// rebuild and appended to for titles not found there.
    /// </summary>
    private System.Collections.Generic.List<SubStoryOpenData> subStoryOpenDataList =
        new System.Collections.Generic.List<SubStoryOpenData>();

    /// <summary>
    /// Public so SubStoryTab can raise it before a rebuild. BarrierRelease lowers it when the
    /// chosen row's tween finishes, or TabBarrierRelease lowers it after a delay when the tab has
    /// no stories.
    /// </summary>
    [UnityEngine.SerializeField] public UnityEngine.GameObject tabBarrier;

    /// <summary>
    /// Filled by the fetch callbacks in OnOpenUI; both this and scenarios must be set before
    /// CreateSubStoryTree runs, because it iterates both.
    /// </summary>
    UserQuestParam[] quests = null;

    UserScenarioParam[] scenarios = null;

    /// <summary>
    /// Parent of the current rows; it is destroyed and replaced on each rebuild, so the previous
    /// tab's rows go away together.
    /// </summary>
    UnityEngine.GameObject container = null;

    /// <summary>
    /// Vertical gap, in local units, placed below a quest row; adventureInterval is the gap below a
    /// scenario row.
    /// </summary>
    int questInterval = 280;

    int adventureInterval = 130;

    /// <summary>
    /// Set once a list is built for the current centering and cleared while the tab strip is
    /// dragged, so the next settle may build again.
    /// </summary>
    bool createListOnce;

    /// <summary>
    /// Stays false until Update sees the same tab centered on two frames in a row, so the first
    /// settle after opening plays no select sound.
    /// </summary>
    bool isSliderSoundStart;

    /// <summary>
    /// Keeps Update idle until OnOpenUI has built the first list.
    /// </summary>
    bool isFirstCreate;

    /// <summary>
    /// Scale tween of the centered tab; played forward to enlarge the tab and reversed while the
    /// strip is dragged.
    /// </summary>
    TweenScale tabScaleObject;

    /// <summary>
    /// Orders by descending SubSection: holders with SubSections 1, 3, 2 end up as 3, 2, 1.
    /// </summary>
    static System.Comparison<StoryHolder> subSectionComparison = new System.Comparison<StoryHolder>
        ((StoryHolder x, StoryHolder y) =>
    {
        if (x.SubSection < y.SubSection)
        {
            return 1;
        }
        else if (y.SubSection < x.SubSection)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    });

    /// <summary>
    /// Last centered tab, compared by name in Update. SubStoryTab.OnClick sets it to the clicked
    /// tab before centering, so Update sees no change and does not build the list a second time.
    /// </summary>
    public UnityEngine.GameObject prevCenterObject;

    int tabNum;

    /// <summary>
    /// Lets the StoryClearPopUp overlay load at most once per menu instance, however many times the
    /// list is rebuilt.
    /// </summary>
    bool isCreateOnce;

    public override System.Collections.IEnumerator OnOpenUI()
    {
        base.OnOpenUI();

        SoundManager.PlayBGM(BgmNo.HOME, 0, 0f, 1.0f, 1.0f, 0f, 1.0f, 0f);

        Initialized = true;
        // Each yield waits for its request to finish, so the three requests run in order and
        // quests and scenarios are both filled before CreateSubStoryTree below.
        yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetCharacters(
                ModelManager.UserDataModel.uParam.id,
                ModelManager.UserDataModel.uParam.token,
                (res) =>
                {
                    ModelManager.UserDataModel.uParam.characters = res.characters;
                }
            )
        );

        yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetScenarios(delegate(
          GetScenariosResponseParam res)
      {
          scenarios = res.scenarios;
      }
        ));

        yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetQuests(delegate(
           GetQuestsResponseParam res)
       {
           quests = res.quests;
       }
        ));

        Debug.Log("QuestsLength ******** " + quests.Length);

        CreateSubStoryTree();

        Debug.Log("PrevTabNum *********** " + prevTabNum);

        // A saved tab also centers the tab strip on that tab's object; a saved value other than 2,
        // 3 or 4 still builds that list, but without centering.
        if (prevTabNum != -1)
        {
            switch (prevTabNum)
            {
                case 2:
                    subStoryCenterChild.CenterOn(costumeObject.transform);
                    break;

                case 3:
                    subStoryCenterChild.CenterOn(expeditionObject.transform);
                    break;

                case 4:
                    subStoryCenterChild.CenterOn(imperialArmyObject.transform);
                    break;
            }

            CreateSubStoryList(prevTabNum);
        }
        else
        {
            CreateSubStoryList(2);
        }

        // From here on, Update reacts to the tab strip.
        isFirstCreate = true;

        // Registers SetReturnScene by name as the handler for the footer Back button.
        UIManager.SetButtonCallback(FooterBase.FooterButtonEnum.Back, gameObject, "SetReturnScene");

        yield break;
    }

    public override System.Collections.IEnumerator OnCloseUI()
    {
        base.OnCloseUI();

        Initialized = false;
        UIManager.FooterController(false, FooterBase.FooterState.BackDelete);
        yield break;
    }

    protected override void Update()
    {
        if (!isFirstCreate)
        {
            return;
        }

        // While the strip is dragged, the enlarged tab shrinks and createListOnce is cleared, so a
        // list may be built once it settles.
        if (subStoryTabScrollView.isDragging)
        {
            tabScaleObject.PlayReverse();

            createListOnce = false;
        }
        else if (subStoryCenterChild.centeredObject != null)
        {
            // isSame stays true only when the centered tab's name differs from last frame's, or
            // when there was no previous tab. An unchanged tab sets it false, so the list is built
            // only on the frame the centered tab changes.
            bool isSame = true;

            UnityEngine.GameObject nowCenterObject = subStoryCenterChild.centeredObject;

            if (prevCenterObject != null)
            {
                if (prevCenterObject.name == nowCenterObject.name)
                {
                    isSame = false;

                    isSliderSoundStart = true;
                }
            }

            tabScaleObject = nowCenterObject.GetComponent<TweenScale>();

            tabScaleObject.PlayForward();

            // Builds at most once per change. The names Costume, Expedition and ImperialArmy map
            // to tabs 2, 3 and 4, and the choice is stored in prevTabNum; an object with any other
            // name builds nothing.
            if (!createListOnce && isSame)
            {
                if (isSliderSoundStart)
                {
                    SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);
                }
                
                // Blocks tab input until the new rows reach the row that calls BarrierRelease.
                tabBarrier.SetActive(true);

                Debug.Log("CenterObject **** " + subStoryCenterChild.centeredObject);

                createListOnce = true;

                if (nowCenterObject.name == "Costume")
                {
                    CreateSubStoryList(2);

                    prevTabNum = 2;
                }
                else if (nowCenterObject.name == "Expedition")
                {
                    CreateSubStoryList(3);

                    prevTabNum = 3;
                }
                else if (nowCenterObject.name == "ImperialArmy")
                {
                    CreateSubStoryList(4);

                    prevTabNum = 4;
                }

                Debug.Log("NowPrevNum ******* " + prevTabNum);
            }

            prevCenterObject = subStoryCenterChild.centeredObject;
        }
    }

    /// <summary>
    /// Footer Back handler; returns to QuestTopMenu.
    /// </summary>
    public void SetReturnScene()
    {
        Debug.Log("CallBack");

        UIManager.PrevScene("QuestTopMenu", true);
    }

    /// <summary>
    /// Called by SubStoryTab.OnClick to center the tab strip on a clicked tab.
    /// </summary>
    public void MoveCenter(UnityEngine.Transform trans)
    {
        subStoryCenterChild.CenterOn(trans);
    }

    /// <summary>
    /// Reloads open data, resets the scroll view and replaces the container, then places the rows
    /// of section tabNum from top to bottom, each with a staggered slide-in tween.
    /// </summary>
    public void CreateSubStoryList(int tabNum)
    {
        bool isHadStory = false;

        LoadSubStoryOpenDataList();

        // Stops leftover momentum and spring motion, then sets the panel position and clip offset
        // to an opposite pair (y 5 and -5), so each new list starts from the same scroll position.
        subStoryScrollView.currentMomentum = UnityEngine.Vector3.zero;

        var springPanel = subStoryScrollView.GetComponent<SpringPanel>();

        if (springPanel != null)
        {
            springPanel.enabled = false;
        }

        subStoryScrollView.transform.localPosition = new UnityEngine.Vector3(0f, 5f, 0f);

        subStoryScrollView.GetComponent<UIPanel>().clipOffset = new UnityEngine.Vector2(0f, -5f);

        // Unity destroys the old container at the end of the frame, so for that frame its rows
        // exist alongside the new ones.
        if (container != null)
        {
            Destroy(container);
        }

        // objectCount counts the rows placed and posCount holds the last row's y.
        // questPrevOrAdventurePrev records whether the previous row was a quest (1) or a scenario
        // (2), and delayTime grows by buttonInterval for each row.
        int objectCount = 0;
        int posCount = 0;
        int questPrevOrAdventurePrev = 0;
        bool isFirstPos = true;
        float delayTime = 0f;
        float buttonInterval = 0.1f;

        container = Instantiate(objectBox) as UnityEngine.GameObject;
        UnityEngine.Transform containerTrans = container.transform;
        container.transform.parent = subStoryScrollView.transform;
        container.name = "Container";
        containerTrans.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
        containerTrans.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);

        // Same outcome as ContainsKey(tabNum).
        foreach (int key in substories.Keys)
        {
            if (tabNum == key)
            {
                isHadStory = true;
            }
        }

        // An empty tab shows the fading no-story text and lowers tabBarrier after 1.1 seconds.
        // tweenBarrier is not raised, and the new container stays empty.
        if (!isHadStory)
        {
            notStoryText.gameObject.SetActive(true);
            notStoryText.ResetToBeginning();

            notStoryText.PlayForward();

            StartCoroutine(TabBarrierRelease());
        }
        else
        {
            notStoryText.gameObject.SetActive(false);
        }

        if (!isHadStory)
        {
            return;
        }

        tweenBarrier.SetActive(true);

        for (int i = 0; i < substories[tabNum].Count; i++)
        {
            SubStoryOpenData nowSubStoryOpenData = new SubStoryOpenData();
            bool nowCanOpenData = false;

            // Looks up this story's title among the saved records. A holder with only a Quest
            // matches on the quest title and one with only a Scenario on the scenario title. If
            // several records share a title, the last one wins.
            if (subStoryOpenDataList.Count != 0)
            {
                for (int k = 0; k < subStoryOpenDataList.Count; k++)
                {
                    if (substories[tabNum][i].Quest != null && substories[tabNum][i].Scenario == null)
                    {
                        //Quest
                        if (subStoryOpenDataList[k].subStoryTitle == substories[tabNum][i].Quest.title)
                        {
                            nowCanOpenData = true;

                            nowSubStoryOpenData = subStoryOpenDataList[k];
                        }
                    }
                    else if (substories[tabNum][i].Quest == null && substories[tabNum][i].Scenario != null)
                    {
                        //Scenario
                        if (subStoryOpenDataList[k].subStoryTitle == substories[tabNum][i].Scenario.title)
                        {
                            nowCanOpenData = true;

                            nowSubStoryOpenData = subStoryOpenDataList[k];
                        }
                    }

                }
            }

            // A title with no record gets a new record with new_flag set, and the whole list is
            // then saved under the SideStoryOpenData key. A holder with both or neither of Quest
            // and Scenario adds no record but still triggers the save.
            if (!nowCanOpenData)
            {
                if (substories[tabNum][i].Quest != null && substories[tabNum][i].Scenario == null)
                {
                    // Quest
                    nowSubStoryOpenData.subStoryTitle = substories[tabNum][i].Quest.title;
                    nowSubStoryOpenData.new_flag = true;
                    subStoryOpenDataList.Add(nowSubStoryOpenData);
                }
                else if (substories[tabNum][i].Quest == null && substories[tabNum][i].Scenario != null)
                {
                    //Scenario
                    nowSubStoryOpenData.subStoryTitle = substories[tabNum][i].Scenario.title;
                    nowSubStoryOpenData.new_flag = true;
                    subStoryOpenDataList.Add(nowSubStoryOpenData);
                }

                List<SubStoryOpenData> subStoryOpenData = subStoryOpenDataList;

                ModelManager.MenuDataModel.SaveData("SideStoryOpenData", ref subStoryOpenData);
            }

            UnityEngine.GameObject subStoryListContent =
                Instantiate(subStoryBaseObject) as UnityEngine.GameObject;

            // Each row receives its holder, the full quest array and its matching open-data
            // record.
            subStoryListContent.GetComponent<SubStoryListContent>().GetSubStoryData(substories[tabNum][i], quests, nowSubStoryOpenData);

            UnityEngine.Transform contentTrans = subStoryListContent.transform;
            contentTrans.parent = container.transform;
            contentTrans.localScale = new UnityEngine.Vector3(1f, 1f, 1f);

            if (isFirstPos)
            {
                if (substories[tabNum][i].Quest != null)
                {
                    TweenPosition tween = subStoryListContent.GetComponent<TweenPosition>();
                    // For the first row objectCount is 0, so it slides from y -1000 to 0, and
                    // posCount becomes 0.
                    tween.from = new UnityEngine.Vector3(0f, objectCount * -questInterval - 1000, 0f);
                    tween.to = new UnityEngine.Vector3(0f, objectCount * -questInterval, 0f);

                    posCount = objectCount * -questInterval;

                    // The delays add up: the first row waits 0.1 s, the second 0.2 s and so on,
                    // and each row slides for 0.3 s.
                    delayTime += buttonInterval;
                    tween.delay = delayTime;

                    tween.duration = 0.3f;

                    tween.PlayForward();

                    // If the first row is also the only row, it carries the popup check and
                    // BarrierRelease.
                    if (i == substories[tabNum].Count - 1)
                    {
                        if (!isCreateOnce)
                        {
                            // The overlay opens only when one of StoryClearPopUp's flags is set
                            // and it has not opened yet for this instance.
                            if (StoryClearPopUp.isOpenSubStory || StoryClearPopUp.isOpenCharacter ||
                                StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear)
                            {
                                isCreateOnce = true;

                                UIManager.LoadOverlay("StoryClearPopUp", "Overlay");
                            }
                        }

                        tween.SetOnFinished(BarrierRelease);
                    }
                }
                else if (substories[tabNum][i].Scenario != null)
                {
                    TweenPosition tween = subStoryListContent.GetComponent<TweenPosition>();
                    tween.from = new UnityEngine.Vector3(0f, objectCount * -adventureInterval - 1000, 0f);
                    tween.to = new UnityEngine.Vector3(0f, objectCount * -adventureInterval, 0f);

                    posCount = objectCount * -adventureInterval;

                    delayTime += buttonInterval;
                    tween.delay = delayTime;

                    tween.duration = 0.3f;

                    tween.PlayForward();

                    if (i == substories[tabNum].Count - 1)
                    {
                        if (!isCreateOnce)
                        {
                            if (StoryClearPopUp.isOpenSubStory || StoryClearPopUp.isOpenCharacter ||
                                StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear)
                            {
                                isCreateOnce = true;

                                UIManager.LoadOverlay("StoryClearPopUp", "Overlay");
                            }
                        }

                        tween.SetOnFinished(BarrierRelease);
                    }
                }

                isFirstPos = false;
            }
            else if (questPrevOrAdventurePrev == 1)
            {
                TweenPosition tween = subStoryListContent.GetComponent<TweenPosition>();
                tween.from = new UnityEngine.Vector3(0f, posCount - questInterval - 1000, 0f);
                tween.to = new UnityEngine.Vector3(0f, posCount - questInterval, 0f);

                posCount -= questInterval;

                delayTime += buttonInterval;
                tween.delay = delayTime;

                tween.duration = 0.3f;

                tween.PlayForward();

                // With more than five rows, the popup check and BarrierRelease go on index 5, the
                // sixth row, so input returns before the later rows finish; otherwise they go on
                // the last row.
                if (substories[tabNum].Count > 5)
                {
                    if (i == 5)
                    {
                        if (!isCreateOnce)
                        {
                            if (StoryClearPopUp.isOpenSubStory || StoryClearPopUp.isOpenCharacter ||
                                StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear)
                            {
                                isCreateOnce = true;

                                UIManager.LoadOverlay("StoryClearPopUp", "Overlay");
                            }
                        }

                        tween.SetOnFinished(BarrierRelease);
                    }
                }
                else
                {
                    if (i == substories[tabNum].Count - 1)
                    {
                        if (!isCreateOnce)
                        {
                            if (StoryClearPopUp.isOpenSubStory || StoryClearPopUp.isOpenCharacter ||
                                StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear)
                            {
                                isCreateOnce = true;

                                UIManager.LoadOverlay("StoryClearPopUp", "Overlay");
                            }
                        }

                        tween.SetOnFinished(BarrierRelease);
                    }
                }
            }
            else if (questPrevOrAdventurePrev == 2)
            {
                TweenPosition tween = subStoryListContent.GetComponent<TweenPosition>();
                tween.from = new UnityEngine.Vector3(0f, posCount - adventureInterval - 1000, 0f);
                tween.to = new UnityEngine.Vector3(0f, posCount - adventureInterval, 0f);
                  
                posCount -= adventureInterval;

                delayTime += buttonInterval;
                tween.delay = delayTime;

                tween.duration = 0.3f;

                tween.PlayForward();

                if (substories[tabNum].Count > 5)
                {
                    if (i == 5)
                    {
                        if (!isCreateOnce)
                        {
                            if (StoryClearPopUp.isOpenSubStory || StoryClearPopUp.isOpenCharacter ||
                                StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear)
                            {
                                isCreateOnce = true;

                                UIManager.LoadOverlay("StoryClearPopUp", "Overlay");
                            }
                        }

                        tween.SetOnFinished(BarrierRelease);
                    }
                }
                else
                {
                    if (i == substories[tabNum].Count - 1)
                    {
                        if (!isCreateOnce)
                        {
                            if (StoryClearPopUp.isOpenSubStory || StoryClearPopUp.isOpenCharacter ||
                                StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear)
                            {
                                isCreateOnce = true;

                                UIManager.LoadOverlay("StoryClearPopUp", "Overlay");
                            }
                        }

                        tween.SetOnFinished(BarrierRelease);
                    }
                }
            }

            // Records this row's type so the next row's spacing can use it.
            objectCount++;

            if (substories[tabNum][i].Quest != null)
            {
                questPrevOrAdventurePrev = 1;
            }
            else if (substories[tabNum][i].Scenario != null)
            {
                questPrevOrAdventurePrev = 2;
            }
        }	
    }

    /// <summary>
    /// Returns the live list itself, so callers see and share later changes.
    /// </summary>
    public List<SubStoryOpenData> GetSubStoryOpenDataList()
    {
        return subStoryOpenDataList;
    }

    public void OnClickADVButton(MstScenario scenarioData)
    {
        Debug.Log("ScenarioID ******* " + scenarioData.id);
        // Hands the scenario id to AdventurePartMenu before switching to that scene.
        AdventurePartMenu.changeClassData2(scenarioData.id, 0);
        UIManager.NextScene("AdventurePartMenu", true, false);
    }

    public void OnClickQuestButton(MstDungeon dungeonData, bool isClear)
    {
        // The dungeon id fills both id arguments and the use-character setting before the scene
        // switch.
        DungeonChallengeMenu.InitMenu(dungeonData.id, dungeonData.id, string.Empty);
        DungeonChallengeMenu.SetUseCharacter(dungeonData.id);
        UIManager.NextScene("DungeonChallengeMenu", true);
    }
    
    
    public void OnClickMainStoryButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
        
        // MainStoryCallback is handed to NextScene and calls CreateSection on the DungeonMenu
        // component of the menu it receives.
        UIManager.NextScene("DungeonMenu", true, false, MainStoryCallback);
    }
    
    void MainStoryCallback(UIBase menu)
    {
        menu.GetComponent<DungeonMenu>().CreateSection();
    }

    /// <summary>
    /// Fired by the finish callback of the row tween chosen in CreateSubStoryList; it lowers both
    /// barriers.
    /// </summary>
    void BarrierRelease()
    {
        tweenBarrier.SetActive(false);
        tabBarrier.SetActive(false);
    }

    /// <summary>
    /// Used for an empty tab, which has no row tween to fire BarrierRelease; only tabBarrier is
    /// lowered.
    /// </summary>
    IEnumerator TabBarrierRelease()
    {
        yield return new WaitForSeconds(1.1f);

        tabBarrier.SetActive(false);
    }

    void LoadSubStoryOpenDataList()
    {
        // Clearing first makes the title lookups start from what LoadData supplies, not from
        // records added by an earlier rebuild; the log line only marks a successful load.
        subStoryOpenDataList.Clear();

        if (ModelManager.MenuDataModel.LoadData("SideStoryOpenData", ref subStoryOpenDataList))
        {
            Debug.Log("FinishLoad ********** ");
        }
    }

    private void CreateSubStoryTree()
    {
        // Starts from an empty map each time. Ids outside 50000000 to 69999999 and ids with no
        // master record are skipped. List.Sort is not stable, so holders with equal SubSection
        // keep no fixed order.
        substories = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<StoryHolder>>();

        foreach (UserQuestParam q in quests)
        {
            if (q.quest_id < 50000000 || q.quest_id >= 70000000)
            {
                continue;
            }

            MstQuest quest = ModelManager.MasterDataModel.GetMstQuest(q.quest_id);
            if (quest == null)
            {
                continue;
            }

            if (!substories.ContainsKey(quest.section))
            {
                substories[quest.section] = new System.Collections.Generic.List<StoryHolder>();
            }

            substories[quest.section].Add(new StoryQuestHolder(quest));
        }

        foreach (UserScenarioParam s in scenarios)
        {
            if (s.scenario_id < 50000000 || s.scenario_id >= 70000000)
            {
                continue;
            }

            MstScenario scenario = ModelManager.MasterDataModel.GetMstScenario(s.scenario_id);
            if (scenario == null)
            {
                continue;
            }

            if (!substories.ContainsKey(scenario.section))
            {
                substories[scenario.section] = new System.Collections.Generic.List<StoryHolder>();
            }

            substories[scenario.section].Add(new StoryScenarioHolder(scenario));
        }

        foreach (var pair in substories)
        {
            pair.Value.Sort(subSectionComparison);
        }
    }
}
