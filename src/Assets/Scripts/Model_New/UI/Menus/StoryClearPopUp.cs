/*
 * Shows a chain of reward and unlock panels after a story or adventure clear, driven by static
 * flags and data. Other code fills these through the static Get… setters before the overlay opens.
 * OnOpenUI shows the first panel in the order adventure, story, substory, character, and closes at
 * once if no flag is set. Each close handler then moves to the next pending panel, or goes to
 * DungeonMenu or closes the overlay. The handlers only respond after endTween sets canButtonTouch.
 * OnDestroy calls InitData, which resets all static state for the next popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * StoryClearPopUp
 * ストーリー（メインストーリー、イベントストーリー、サブストーリー）クリアPopUp
 */
public class StoryClearPopUp : UIBase
{
	public StoryClearPopUp ()
    {}

    [SerializeField] GameObject StoryClearObject;
    [SerializeField] GameObject ChapterObject;
    [SerializeField] GameObject OpenSideStoryObject;
    [SerializeField] GameObject OpenCharacterObject;
    [SerializeField] GameObject ADVClearObject;

    [SerializeField] UISprite rewardSprite;
    [SerializeField] UILabel rewardText;
    [SerializeField] TweenScale storyLabelObject;
    [SerializeField] TweenScale clearLabelObject;
    [SerializeField] GameObject staminaUpObject;
    [SerializeField] GameObject staminaRecoverObject;

    [SerializeField] UISprite chapterRewardSprite;
    [SerializeField] UILabel chapterRewardText;
    [SerializeField] UILabel otherText;
    [SerializeField] TweenScale chapterClearObject;

    [SerializeField] UILabel openDataTitle;
    [SerializeField] UILabel openScenarioText;
    [SerializeField] UILabel openScenarioManyText;

    [SerializeField] UISprite openCharacterSprite;
    [SerializeField] UILabel openCharaNameText;

    [SerializeField] UISprite advRewardSprite;
    [SerializeField] UILabel advRewardText;

    /// <summary>
    /// Becomes true only in endTween. Each close handler plays its sound and then returns early
    /// until then.
    /// </summary>
    private bool canButtonTouch = false;
    /// <summary>
    /// These per-panel one-shot guards stop repeated taps. The chapter step resets isClearClickOnce
    /// so that the same story handler can run a second time.
    /// </summary>
    private bool isClearClickOnce = false;
    private bool isSideClickOnce = false;
    private bool isCharacterClickOnce = false;
    private bool isADVClickOnce = false;

    /// <summary>
    /// Only ever set to true, so the panel choice in OnOpenUI runs on this instance's first open.
    /// </summary>
    private bool isOpenFirst = false;

    /// <summary>
    /// Total count for the multi-unlock message. It is an instance field, so every SetScenarioData
    /// call adds to it again.
    /// </summary>
    private int listCount = 0;
    /// <summary>
    /// Index of the next entry in openCharacters to display. It is incremented after each
    /// SetCharacterData call.
    /// </summary>
    private int openCharacterCount = 0;

    public static bool isStoryClear = false;              // ストーリーのクリアフラグ（メインストーリー）
    public static bool isChapterClear = false;            // 章のクリアフラグ（メインストーリー，章クリア時にBOOLを渡し、ストーリークリアフラグをFalseにしてさらに章クリアフラグをTrueにする）
    public static bool isChapterOpen = false;             // EXストーリーの開放
    public static bool isOpenSubStory = false;            // サブストーリーの開放
    public static bool isOpenCharacter = false;           // キャラクターの開放
    public static bool isADVClear = false;               // アドベンチャー周回クリアフラグ
    public static bool isLastScenario = false;            // 最終話クリアフラグ(スタミナ回復は返事、アップの表示を消すためのフラグ)
    public static bool isExRecoverStamina = false;        // EX話スタミナ回復
    public static bool isExUpStamina = false;             // EX話スタミナアップ

    /// <summary>
    /// These static lists are replaced by reference in GetSubScenarioData. The Sort and Clear calls
    /// here therefore act on the caller's own lists.
    /// </summary>
    public static List<UserQuestParam> subQuestList = new List<UserQuestParam>();          // クエストリストデータ
    public static List<UserScenarioParam> subScenarioList = new List<UserScenarioParam>();  // 特定シナリオリストデータ
    /// <summary>
    /// Starts null until GetOpenCharacters or InitData assigns it.
    /// </summary>
    public static int[] openCharacters;                           // 開放キャラクターデータ

    /// <summary>
    /// A value of -1 marks reward data as unset. SetChapterRewardData writes nothing while
    /// clearChapter is -1.
    /// </summary>
    private static int rewardNum = -1;              // シナリオクリア報酬格納用
    private static int chapterRewardNum = -1;       // 章クリア報酬格納用
    private static int clearSection = -1;           // クリアセクション格納用
    private static int clearChapter = -1;           // クリア章格納用
    private static int advRewardNum = -1;           // アドベンチャー周回クリア報酬格納用

        
    // 初期化処理
    public override IEnumerator OnOpenUI ()
    {
        // 親クラスの初期化処理を呼ぶ
        base.OnOpenUI();

        Initialized = true;

        // When set, the overlay has been closed and the subscenario data setup below is skipped.
        bool isClose = false;

        // データセット
        if(isOpenFirst == false){

            Debug.Log("Flag *** " + isStoryClear + " *** " + isOpenSubStory + " *** " + isOpenCharacter);

            // The chain is checked in the order adventure, story, substory, character, and only
            // the first set flag chooses the starting panel. The later flags are used by the close
            // handlers.
            if (isADVClear == true)
            {
                SoundManager.PlaySEWithSeNo(SeNo.QuestOpen);   // ストーリークリア、またはクエストオープン
                SetADVRewardData();

                StoryClearObject.SetActive(false);
                ChapterObject.SetActive(false);
                OpenSideStoryObject.SetActive(false);
                OpenCharacterObject.SetActive(false);
                ADVClearObject.SetActive(true);

                isOpenFirst = true;
            }else if (isStoryClear == true)
            {
                SoundManager.PlaySEWithSeNo(SeNo.QuestOpen);   // ストーリークリア、またはクエストオープン
                SetStoryRewardData();

                StoryClearObject.SetActive(true);
                ChapterObject.SetActive(false);      
                OpenSideStoryObject.SetActive(false);
                OpenCharacterObject.SetActive(false);
                ADVClearObject.SetActive(false);

                storyLabelObject.PlayForward();          // 各ラベルのアニメーションスタート
                clearLabelObject.PlayForward();

                isOpenFirst = true;
            }
            else if (isOpenSubStory == true)
            {
                SoundManager.PlaySEWithSeNo(SeNo.QuestOpen);   // ストーリークリア、またはクエストオープン

                StoryClearObject.SetActive(false);
                ChapterObject.SetActive(false);
                OpenSideStoryObject.SetActive(true);
                OpenCharacterObject.SetActive(false);
                ADVClearObject.SetActive(false);

                isOpenFirst = true;
            }
            else if (isOpenCharacter == true)
            {
                SoundManager.PlaySEWithSeNo(SeNo.QuestOpen);   // ストーリークリア、またはクエストオープン
                // The first character shown is index 0, and the counter then moves to 1 for
                // CloseCharacterButton.
                SetCharacterData(openCharacterCount);
                openCharacterCount++;

                StoryClearObject.SetActive(false);
                ChapterObject.SetActive(false);
                OpenSideStoryObject.SetActive(false);
                OpenCharacterObject.SetActive(true);
                ADVClearObject.SetActive(false);

                isOpenFirst = true;
            }
            else
            {
                // No flag is set, so there is nothing to show and the overlay closes at once.
                UIManager.CloseOverlay("Overlay");

                isClose = true;
            }            
        }

        if(isClose == false)
        {
            // This runs on every open that does not close, not just the first, because it depends
            // only on isClose.
            SetScenarioData();
        }
        
        yield break;
    }


    // 後処理
    public override IEnumerator OnCloseUI()
    {
        // 親クラスの終了処理を呼ぶ
        base.OnCloseUI();

        Initialized = false;
       
        
        // The footer is updated every time the popup closes.
        UIManager.FooterController(false, FooterBase.FooterState.BackDelete);

        yield break;    
    }

    protected override void OnDestroy()
    {
        Debug.Log("CloseOverlay ******* ");

        // Static state is reset when the popup is destroyed, so flags for the next popup must be
        // set after this point.
        InitData();

        base.OnDestroy();
    }



    // サブストーリー報酬データセット
    private void SetScenarioData()
    {
        Debug.Log("DataCount ******* " + subQuestList.Count + " *** " + subScenarioList.Count);

        // クエストデータのクリア
        if (subQuestList.Count != 0)
        {
            // ソート
            subQuestList.Sort(SortQuestList);

            // 開放数記録
            if (subQuestList.Count > 1)
            {
                // A list adds to the count only when it has more than one entry. For example, 1
                // quest and 3 scenarios give 3, while 1 and 1 give 0 and the single-message label.
                listCount += subQuestList.Count;
            }
        }

        // シナリオデータのクリア
        if (subScenarioList.Count != 0)
        {
            // ソート
            subScenarioList.Sort(SortScenarioList);

            // 開放数記録
            if (subScenarioList.Count > 1)
            {
                listCount += subScenarioList.Count;
            }
        }

        // タイトルセット
        if (subScenarioList.Count != 0)
        {
            // After sorting, the title is the scenario with the lowest scenario_id. Only when
            // there are no scenarios does it fall back to the quest with the lowest dungeon_id.
            openDataTitle.text = subScenarioList[0].title;
        }
        else if(subQuestList.Count != 0)
        {
            openDataTitle.text = subQuestList[0].title;
        }

        // メッセージが複数か
        if (listCount != 0)
        {
            openScenarioText.gameObject.SetActive(false);
            openScenarioManyText.gameObject.SetActive(true);

            // The bracketed hex codes are NGUI color tags, and {0} is the accumulated listCount.
            openScenarioManyText.text = string.Format("[1e0a00]など[-][0050aa]{0}[-][1e0a00]件が追加されました[-]",listCount);
        }
        else
        {
            openScenarioText.gameObject.SetActive(true);
            openScenarioManyText.gameObject.SetActive(false);
        }
    }


    // キャラクター開放データセット
    private void SetCharacterData(int count)
    {
        // An empty array leaves the panel unchanged. Otherwise count must be below Length, and the
        // callers increment count after each call.
        if (openCharacters.Length != 0)
        {
            int nowCharacter = openCharacters[count];

            // Only ids 2 to 6 are mapped. Any other id leaves the previous sprite and name in
            // place.
            switch (nowCharacter)
            {
                case 2:
                    // The sprite name is built from the id, so id 3 gives "chara_icon3".
                    openCharacterSprite.spriteName = "chara_icon" + nowCharacter;
                    openCharaNameText.text = "ダーシェンカ";
                    break;

                case 3:
                    openCharacterSprite.spriteName = "chara_icon" + nowCharacter;
                    openCharaNameText.text = "ラネット";
                    break;

                case 4:
                    openCharacterSprite.spriteName = "chara_icon" + nowCharacter;
                    openCharaNameText.text = "シン";
                    break;

                case 5:
                    openCharacterSprite.spriteName = "chara_icon" + nowCharacter;
                    openCharaNameText.text = "ノエル";
                    break;

                case 6:
                    openCharacterSprite.spriteName = "chara_icon" + nowCharacter;
                    openCharaNameText.text = "アルベルト";
                    break;
            }
        }       
    }


    // ストーリー報酬データセット
    private void SetStoryRewardData()
    {
        // If either EX flag is set, a fixed full-recovery text is shown. The stamina-up object is
        // hidden unless isExUpStamina is set, and the recovery object is always hidden.
        if (isExRecoverStamina == true || isExUpStamina == true)
        {
            rewardText.text = "[1e0a00]EX話クリア報酬として\nスタミナが全回復しました";

            if (isExUpStamina == false)
            {
                staminaUpObject.SetActive(false);
            }
            staminaRecoverObject.SetActive(false);

            rewardSprite.spriteName = "shop_top_icon02";
        }
        else
        {
            // clearSection % 1000 keeps the last three digits. For example, section 2005 with
            // reward 30 shows episode 5 and 30 stones.
            rewardText.text = string.Format("[1e0a00]{0}話クリア報酬として\n魔光石を[-][0050aa]{1}[-][1e0a00]個入手しました[-]",clearSection % 1000,rewardNum);

            if (isLastScenario == true)
            {
                staminaUpObject.SetActive(false);
                // On the last scenario the stamina-up object is hidden and the recovery object is
                // moved to (1, -145).
                staminaRecoverObject.transform.localPosition = new Vector3(1f, -145f, 0);
            }
        }      
    }


    // 章クリア報酬データセット
    private void SetChapterRewardData()
    {
        if (clearChapter != -1)
        {
            // Both the reward text and the unlock text use the same chapter number.
            chapterRewardText.text = string.Format("[1e0a00]{0}章クリア報酬として\n魔光石を[-][0050aa]{1}[-][1e0a00]個入手しました[-]",clearChapter,chapterRewardNum);
            otherText.text = string.Format("第{0}章 EX話が解禁されました",clearChapter);
        }      
    }

    // アドベンチャー報酬データセット
    private void SetADVRewardData()
    {
        advRewardText.text =   string.Format("[1e0a00]アドベンチャークリア報酬として\n魔光石を[-][0050aa]{0}[-][1e0a00]個入手しました[-]",advRewardNum);
    }

    // データ初期化
    public static void InitData()
    {
        isStoryClear = false;
        isChapterClear = false;
        isChapterOpen = false;
        isOpenSubStory = false;
        isOpenCharacter = false;
        isADVClear = false;
        isLastScenario = false;
        isExRecoverStamina = false;
        isExUpStamina = false;

        // An empty array replaces the previous one, so Length checks afterwards see 0.
        openCharacters = new int[0];
        subQuestList.Clear();
        subScenarioList.Clear();

        rewardNum = -1;
        chapterRewardNum = -1;
        clearSection = -1;
        clearChapter = -1;
        advRewardNum = -1;
    }

    // ストーリークリア時の報酬データ
    public static void GetSectionRewardData(int reward,int section)
    {
        rewardNum = reward;
        clearSection = section;
    }
    
    // 章クリア時の報酬データ
    public static void GetChapterRewardData(int reward, int chapter)
    {
        chapterRewardNum = reward;
        clearChapter = chapter;
    }

    // サブストーリー情報を取得
    public static void GetSubScenarioData(List<UserQuestParam> openQuestList,List<UserScenarioParam> openScenarioList)
    {
        // The caller's lists are stored as they are, not copied.
        subQuestList = openQuestList;
        subScenarioList = openScenarioList;
    }

    // キャラクター開放情報を取得
    public static void GetOpenCharacters(int[] Characters)
    {
        openCharacters = Characters;

        Debug.Log("OpenCharaData ****** " + openCharacters.Length + " ** " + isStoryClear + " ** " + isOpenSubStory + " ** " + isOpenCharacter);
    }

    // アドベンチャー周回クリア時の報酬データ
    public static void GetADVRewardData(int reward)
    {
        advRewardNum = reward;
    }

   
    // シナリオクリア時ソート（昇順：クエストID - シナリオID）
    private int SortQuestList(UserQuestParam a, UserQuestParam b)
    {
        int num = 0;

        // This subtraction comparator sorts in ascending order. Comparing 12 with 7 gives 5, so 7
        // comes first.
        num = a.dungeon_id - b.dungeon_id;

        return num;
    }

    private int SortScenarioList(UserScenarioParam a, UserScenarioParam b)
    {
        int num = 0;

        num = a.scenario_id - b.scenario_id;

        return num;
    }

    // シナリオ周回クリア時のクリックイベント
    public void CloseADVButton()
    {
        // The decide sound plays even while taps are still blocked.
        SoundManager.PlaySEWithSeNo(SeNo.Decide);  // 決定SEを鳴らす

        if (canButtonTouch == false)
        {
            return;
        }

        if (isADVClickOnce == false)
        {
            isADVClickOnce = true;

            // If the adventure clear is the only pending item, the flag is cleared and the overlay
            // closes. The isADVClear check below then fails, so nothing else runs.
            if (isADVClear == true && isStoryClear == false && isOpenSubStory == false && isOpenCharacter == false && isChapterClear == false)
            {
                isADVClear = false;

                UIManager.CloseOverlay("Overlay");
            }

            if (isADVClear == true)
            {
                // メインストーリークリア時
                if (isStoryClear == true)
                {
                    SoundManager.PlaySEWithSeNo(SeNo.QuestOpen);   // ストーリー出現SEを鳴らす

                    SetStoryRewardData();

                    storyLabelObject.gameObject.SetActive(true);
                    clearLabelObject.gameObject.SetActive(true);
                    chapterClearObject.gameObject.SetActive(false);

                    ADVClearObject.SetActive(false);
                    StoryClearObject.SetActive(true);

                    storyLabelObject.PlayForward();
                    clearLabelObject.PlayForward();

                    // The tweens are reset right after PlayForward so that the story labels
                    // animate again from their start.
                    storyLabelObject.ResetToBeginning();
                    clearLabelObject.ResetToBeginning();

                    UIAnimationManager.play(StoryClearObject, null, UIAnimationType.Overlay_Popup1);
                }
                else if (isOpenSubStory == true)
                {
                    SoundManager.PlaySEWithSeNo(SeNo.QuestOpen);   // サブストーリー出現SEを鳴らす

                    ADVClearObject.SetActive(false);
                    OpenSideStoryObject.SetActive(true);

                    UIAnimationManager.play(OpenSideStoryObject, null, UIAnimationType.Overlay_Popup1);
                }
                else if (isOpenCharacter == true)
                {
                    SoundManager.PlaySEWithSeNo(SeNo.QuestOpen);   // キャラクター開放

                    ADVClearObject.SetActive(false);

                    if (openCharacters.Length != 0)
                    {
                        SetCharacterData(openCharacterCount);
                        openCharacterCount ++;
                    }

                    OpenCharacterObject.SetActive(true);

                    UIAnimationManager.play(OpenCharacterObject, null, UIAnimationType.Overlay_Popup1);
                }
            }            
        }
    }


    // ストーリークリア時のクリックイベント
    public void CloseStoryButton()
    {
        Debug.Log("CloseStoryButton ******** " + canButtonTouch + " *** " + isClearClickOnce);

        SoundManager.PlaySEWithSeNo(SeNo.Decide);  // 決定SEを鳴らす

        if (canButtonTouch == false)
        {
            return;
        }

        if (isClearClickOnce == false)
        {
            isClearClickOnce = true;

            Debug.Log("Clear ********** " + isStoryClear + " *** " + isOpenSubStory + " *** " + isOpenCharacter);

            // A story clear with nothing else pending goes to DungeonMenu and closes the overlay.
            // isStoryClear is cleared, so the branch below is skipped.
            if (isStoryClear == true && isOpenSubStory == false && isOpenCharacter == false && isChapterClear == false)
            {
                UIManager.NextScene("DungeonMenu", true);
                isStoryClear = false;

                UIManager.CloseOverlay("Overlay");
            }

            // メインストーリークリア時
            if (isStoryClear == true)
            {
                // 章クリア時
                if (isChapterClear == true)
                {
                    SoundManager.PlaySEWithSeNo(SeNo.StoryOpen);   // 章クリア時のSEを鳴らす

                    // Re-arming the guard and clearing isChapterClear lets the next tap, from the
                    // chapter panel, go through this handler again. That tap shows the substory or
                    // character panel, or with neither pending, leaves through the DungeonMenu
                    // branch above.
                    isClearClickOnce = false;

                    isChapterClear = false;

                    StoryClearObject.SetActive(false);

                    SetChapterRewardData();
                    
                    storyLabelObject.gameObject.SetActive(false);
                    clearLabelObject.gameObject.SetActive(false);
                    chapterClearObject.gameObject.SetActive(true);

                    ChapterObject.SetActive(true);

                    chapterClearObject.PlayForward();          // 各ラベルのアニメーションスタート

                    UIAnimationManager.play(ChapterObject, null, UIAnimationType.Overlay_Popup1);
                }
                else if(isOpenSubStory == true)
                {
                    Debug.Log("isOpenSub *********** ");

                    SoundManager.PlaySEWithSeNo(SeNo.QuestOpen);   // サブストーリー出現SEを鳴らす

                    StoryClearObject.SetActive(false);
                    ChapterObject.SetActive(false);
                    OpenSideStoryObject.SetActive(true);

                    UIAnimationManager.play(OpenSideStoryObject, null, UIAnimationType.Overlay_Popup1);
                }
                else if (isOpenCharacter == true)
                {
                    SoundManager.PlaySEWithSeNo(SeNo.QuestOpen);   // キャラクター開放時のSEを鳴らす

                    StoryClearObject.SetActive(false);
                    ChapterObject.SetActive(false);

                    if(openCharacters.Length != 0)
                    {
                        SetCharacterData(openCharacterCount);
                        openCharacterCount ++;
                    }

                    OpenCharacterObject.SetActive(true);

                    UIAnimationManager.play(OpenCharacterObject, null, UIAnimationType.Overlay_Popup1);
                }              
            } 
        }  
    }


    // サブストーリー開放を閉じる
    public void CloseSideStoryButton()
    {
        Debug.Log("CloseSideStoryButton ******** " + canButtonTouch);

        SoundManager.PlaySEWithSeNo(SeNo.Decide);  // 決定SEを鳴らす

        if (canButtonTouch == false)
        {
            return;
        }

        if (isSideClickOnce == false)
        {
            isSideClickOnce = true;

            Debug.Log("Sub ********** " + isStoryClear + " *** " + isOpenSubStory + " *** " + isOpenCharacter);

            // サブストーリー開放時
            if (isOpenSubStory == true)
            {
                // キャラクター開放を続けておこなう場合
                if (isOpenCharacter == true)
                {
                    SoundManager.PlaySEWithSeNo(SeNo.QuestOpen);   // キャラクター開放時のSEを鳴らす

                    OpenSideStoryObject.SetActive(false);

                    if (openCharacters.Length != 0)
                    {
                        SetCharacterData(openCharacterCount);
                        openCharacterCount ++;
                    }
                    OpenCharacterObject.SetActive(true);

                    UIAnimationManager.play(OpenCharacterObject, null, UIAnimationType.Overlay_Popup1);
                }
                // メインストーリーの終了報告がある場合
                else if (isStoryClear == true && isOpenCharacter == false)
                {
                    UIManager.NextScene("DungeonMenu", true);
                    isStoryClear = false;
                    
                    isOpenSubStory = false;

                    UIManager.CloseOverlay("Overlay");
                }
                // 何もない場合
                else
                {
                    UIManager.CloseOverlay("Overlay");
                }
            }
        }
    }


    // キャラクター開放を閉じる
    public void CloseCharacterButton()
    {
        Debug.Log("CloseCharacterButton ******** " + canButtonTouch);

        SoundManager.PlaySEWithSeNo(SeNo.Decide);  // 決定SEを鳴らす

        if (canButtonTouch == false)
        {
            return;
        }

        // Further taps step through the characters that remain. With 3 characters and count 1
        // after the first one, taps show index 1 and then 2. At count 3 the else branch leaves.
        if (openCharacters.Length != 0 && openCharacterCount < openCharacters.Length)
        {
            SoundManager.PlaySEWithSeNo(SeNo.QuestOpen);   // キャラクター開放時のSEを鳴らす

            // 続けておこなう場合
            OpenCharacterObject.SetActive(false);
            // Turning the object off and on again restarts its popup animation for the next
            // character.
            OpenCharacterObject.SetActive(true);

            UIAnimationManager.play(OpenCharacterObject, null, UIAnimationType.Overlay_Popup1);

            SetCharacterData(openCharacterCount);
            openCharacterCount++;
        }
        else
        {
            if (isCharacterClickOnce == false)
            {
                isCharacterClickOnce = true;
                // メインストーリーの終了報告がある場合
                if (isStoryClear == true)
                {
                    // Leaving after a story clear goes to DungeonMenu. Otherwise the overlay is
                    // only closed.
                    UIManager.NextScene("DungeonMenu", true);
                    isStoryClear = false;

                    isOpenCharacter = false;

                    UIManager.CloseOverlay("Overlay");
                }
                // 何もない場合
                else
                {
                    UIManager.CloseOverlay("Overlay");
                }
            }
        }
    }


    // 閉じるボタンのタップ許可
    public override void endTween()
    {
        base.endTween();

        // This is the only place that enables the close buttons, once the opening tween has
        // finished.
        canButtonTouch = true;
    }
}
