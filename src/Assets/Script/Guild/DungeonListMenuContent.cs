/*
 * Fills one row of the dungeon list and reacts to taps on it. SetListContentData must run first:
 * it stores the row data, quest progress and open-state record, decides whether the quest is an EX
 * one, and shows the quest, boss or adventure panel. CreateQuestData or CreateAdventureData then
 * fills that panel's labels, mission stars, location art and character icons. OnClick notifies the
 * parent menu, clears and saves the row's NEW state and plays the location tween. BoosterSetUp,
 * BoosterStart and HideBooster run a booster slide-in on the active panel and finish by releasing
 * the parent menu's barrier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ダンジョンリストメニューの中身の制御
/// </summary>
public class DungeonListMenuContent : MonoBehaviour
{

    /// <summary>
    /// Parent menu: it receives row taps, supplies the shared sub-section open list and releases
    /// the barrier after a booster animation.
    /// </summary>
    [SerializeField]
    DungeonListMenu dungeonListMenu;
    /// <summary>
    /// クエストオブジェクト
    /// </summary>
    [SerializeField]
    GameObject questObject;
    /// <summary>
    /// ボスオブジェクト
    /// </summary>
    [SerializeField]
    GameObject bossObject;
    /// <summary>
    /// 冒険オブジェクト
    /// </summary>
    [SerializeField]
    GameObject adventureObject;

    //クエスト用
    /// <summary>
    /// 称号
    /// </summary>
    [SerializeField]
    UILabel questTitle;
    /// <summary>
    /// 名前
    /// </summary>
    [SerializeField]
    UILabel questName;
    /// <summary>
    /// スタミナ
    /// </summary>
    [SerializeField]
    UILabel staminaLabel;
    /// <summary>
    /// NEWマーク
    /// </summary>
    [SerializeField]
    UISprite questNewSprite;

    /// <summary>
    /// Booster for ordinary quest rows: BoosterSetUp activates it, BoosterStart slides it in with
    /// its TweenPosition, and HideBooster resets and hides it.
    /// </summary>
    [SerializeField]
    GameObject questBooster;
    /// <summary>
    /// ボイスアイコン
    /// </summary>
    [SerializeField]
    UISprite voiceIcon;

    /// <summary>
    /// Location art for ordinary quests: ChangeLocation sets its sprite from map_theme, and OnClick
    /// plays its TweenScale and TweenAlpha.
    /// </summary>
    [SerializeField]
    UISprite questLocationSprite;
    /// <summary>
    /// クリアマーク
    /// </summary>
    [SerializeField]
    GameObject questClearObject;
    /// <summary>
    /// EXマークつけるマークついてないオブジェクト
    /// </summary>
    [SerializeField]
    GameObject questNotEXObject;
    /// <summary>
    /// EXマークつけるマークついてるオブジェクト
    /// </summary>
    [SerializeField]
    GameObject questEXObject;
    /// <summary>
    /// Gets the section number in place of questTitle when the quest is EX (isExtra).
    /// </summary>
    [SerializeField]
    UILabel questEXTitleText;//EXあるverではEXリストに出すタイトル
    /// <summary>
    /// その他条件
    /// </summary>
    [SerializeField]
    UISprite otherConditionObject;
    /// <summary>
    /// クリア条件ラベル
    /// </summary>
    [SerializeField]
    UILabel[] clearLabel;

    /// <summary>
    /// 説明用Sprit
    /// </summary>
    [SerializeField]
    UISprite[] missionSprits;

    /// <summary>
    /// キャラ用Sprit
    /// </summary>
    [SerializeField]
    UISprite[] charaSprits;

    /// <summary>
    /// ミッション用スター
    /// </summary>
    [SerializeField]
    GameObject[] missionStars;

    /// <summary>
    /// 冒険タイトル
    /// </summary>
    [SerializeField]
    UILabel advTitle;
    /// <summary>
    /// 冒険名前
    /// </summary>
    [SerializeField]
    UILabel advName;
    /// <summary>
    /// NEW mark for adventure rows, shown while subSectionOpenData.new_flag is true.
    /// </summary>
    [SerializeField]
    UISprite advNewSprite;

    /// <summary>
    /// Booster for adventure rows (type 2), driven by the same three booster methods.
    /// </summary>
    [SerializeField]
    GameObject advBooster;

    //ボス用
    /// <summary>
    /// ボスの称号
    /// </summary>
    [SerializeField]
    UILabel bossTitle;
    /// <summary>
    /// スタミナラベル
    /// </summary>
    [SerializeField]
    UILabel bossStaminaLabel;
    /// <summary>
    /// NEWマーク
    /// </summary>
    [SerializeField]
    UISprite bossNewSprite;

    /// <summary>
    /// Booster for boss rows, chosen over questBooster whenever mstDungeonData.is_boss is true.
    /// </summary>
    [SerializeField]
    GameObject bossBooster;

    /// <summary>
    /// Location art for boss rows, set by ChangeLocation and animated in OnClick.
    /// </summary>
    [SerializeField]
    UISprite bossLocationSprite;
    /// <summary>
    /// その他条件
    /// </summary>
    [SerializeField]
    GameObject bossOtherConditionObject;
    /// <summary>
    /// クリアマーク
    /// </summary>
    [SerializeField]
    GameObject bossClearObject;
    /// <summary>
    /// EXマークつけるマークついてないオブジェクト
    /// </summary>
    [SerializeField]
    GameObject bossNotEXObject;
    /// <summary>
    /// EXマークつけるマークついてるオブジェクト
    /// </summary>
    [SerializeField]
    GameObject bossEXObject;

    /// <summary>
    /// 説明用Sprit
    /// </summary>
    [SerializeField]
    UISprite[] bossMissionSprits;

    /// <summary>
    /// キャラ用Sprit
    /// </summary>
    [SerializeField]
    UISprite[] bossCharaSprits;

    /// <summary>
    /// ミッション用スター
    /// </summary>
    [SerializeField]
    GameObject[] bossMissionStars;

    /// <summary>
    /// Row data from the parent menu: type 1 is a dungeon (quest or boss), type 2 is an adventure,
    /// and id is the master-data key for both.
    /// </summary>
    DungeonListMenu.DungeonListData dungeonListData;

    /// <summary>
    /// User quest progress keyed by quest id; CreateQuestData reads it with the indexer, so the
    /// row's quest id must be present or it throws.
    /// </summary>
    Dictionary<int, UserQuestParam> questData;

    /// <summary>
    /// Points at clearLabel[0] for quest rows or clearLabel[1] for boss rows; it must be set before
    /// CreateQuestData writes the clear-condition text.
    /// </summary>
    UILabel nowClearLabel;

    /// <summary>
    /// Set only in CreateQuestData, so it stays null for adventure rows; OnClick checks for null,
    /// and the booster methods read it only for type 1.
    /// </summary>
    MstDungeon mstDungeonData;

    /// <summary>
    /// Progress for this row's quest; SetUseCharacter reads clear_flag from it, and the mission
    /// popup receives it.
    /// </summary>
    UserQuestParam questParam;

    /// <summary>
    /// Open-state record whose new_flag drives the NEW marks; OnClick clears the flag and saves it.
    /// </summary>
    SubSectionOpenData subSectionOpenData;

    /// <summary>
    /// True when the quest's section ends in 999; it picks the EX objects and the EX title label.
    /// </summary>
    bool isExtra = false;

    /// <summary>
    /// Sprite names for a mission mark that is cleared or not yet cleared.
    /// </summary>
    string missionClearSpriteName = "action_result_clear01";
    string missionNotClearSpriteName = "action_result_clear02";

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// データのセット
    /// </summary>
    public void SetListContentData(DungeonListMenu.DungeonListData _data, Dictionary<int, UserQuestParam> _quest, SubSectionOpenData _subSectionData)
    {
        // These must be stored before the Create methods run, because they read only these fields.
        dungeonListData = _data;
        questData = _quest;
        subSectionOpenData = _subSectionData;

        MstDungeon mstDungeon = ModelManager.MasterDataModel.GetMstDungeon(dungeonListData.id);
        if (mstDungeon != null)
        {
            MstQuest mstQeu = ModelManager.MasterDataModel.GetMstQuest(mstDungeon.id);
            // Only the last three digits of the section decide EX: 1999 % 1000 = 999 marks it
            // extra, while 1003 gives 3 and does not.
            int tmpSeion = mstQeu.section % 1000;
            if (tmpSeion == 999)
            {
                isExtra = true;
            }
        }

        // A type 1 row with no master dungeon, or a type other than 1 or 2, switches no panel and
        // fills nothing.
        if (dungeonListData.type == 1)
        {
            if (mstDungeon != null)
            {
                if (!mstDungeon.is_boss)
                {
                    questObject.SetActive(true);
                    bossObject.SetActive(false);
                    adventureObject.SetActive(false);
                    // The clear label is chosen here because CreateQuestData writes to
                    // nowClearLabel without knowing which panel is active.
                    nowClearLabel = clearLabel[0];
                    // The EX and non-EX objects are toggled as a pair, so exactly one of them is
                    // visible.
                    if (isExtra)
                    {
                        questNotEXObject.SetActive(false);
                        questEXObject.SetActive(true);
                    }
                    else
                    {
                        questNotEXObject.SetActive(true);
                        questEXObject.SetActive(false);
                    }
                }
                else
                {
                    questObject.SetActive(false);
                    bossObject.SetActive(true);
                    adventureObject.SetActive(false);
                    nowClearLabel = clearLabel[1];
                    if (isExtra)
                    {
                        bossNotEXObject.SetActive(false);
                        bossEXObject.SetActive(true);
                    }
                    else
                    {
                        bossNotEXObject.SetActive(true);
                        bossEXObject.SetActive(false);
                    }
                }
                // Runs after the panel and clear label are chosen, because it fills whichever
                // panel is active.
                CreateQuestData();
            }
        }
        else if (dungeonListData.type == 2)
        {
            questObject.SetActive(false);
            bossObject.SetActive(false);
            adventureObject.SetActive(true);
            // Adventure rows skip the quest lookups, which leaves mstDungeonData and questParam
            // unset.
            CreateAdventureData();
        }
    }

    private void CreateQuestData()
    {

        MstDungeon mstDungeon = ModelManager.MasterDataModel.GetMstDungeon(dungeonListData.id);
        MstQuest mstQuest = ModelManager.MasterDataModel.GetMstQuest(dungeonListData.id);

        // Throws if the user data has no entry for this quest id.
        questParam = questData[mstQuest.id];

        mstDungeonData = mstDungeon;

        if (!mstDungeon.is_boss)
        {
            if (!isExtra)
            {
                // The section number goes to the EX title label for EX quests and to the normal
                // title otherwise.
                questTitle.text = dungeonListData.sectionNum;
            }else
            {
                questEXTitleText.text = dungeonListData.sectionNum;
            }
            questName.text = dungeonListData.name;
            // Stamina is shown as a cost: need_stamina 10 displays "-10".
            staminaLabel.text = "-" + mstDungeon.need_stamina.ToString();

            SetMission(questParam);

            ChangeLocation(questLocationSprite, mstDungeon.map_theme);

            // The NEW mark set here can still be hidden below when the quest is already cleared.
            if (subSectionOpenData.new_flag)
            {
                questNewSprite.gameObject.SetActive(true);
            }
            else
            {
                questNewSprite.gameObject.SetActive(false);
            }

            // Only condition 1 writes text; conditions 0 and 2 leave the label as it was.
            switch (mstDungeon.clear_condition)
            {
                //0:クリア条件無し 1:最深部の敵撃破 2:その他
                case 0:
                    break;
                case 1:
                    nowClearLabel.text = "最深部の敵撃破";
                    break;
                case 2:
                    break;
            }

            // The other-condition mark appears only for an uncleared quest that is single_only;
            // clearing the quest hides it.
            if (!questParam.clear_flag)
            {
                if (mstQuest.single_only)
                {
                    otherConditionObject.gameObject.SetActive(true);
                }
                else
                {
                    otherConditionObject.gameObject.SetActive(false);
                }
            }
            else
            {
                otherConditionObject.gameObject.SetActive(false);
            }
            Debug.Log("ClearFlag **** " + questParam.clear_flag);
            // Runs after the NEW check so that a cleared quest shows the clear mark and never the
            // NEW mark.
            if (questParam.clear_flag)
            {
                questNewSprite.gameObject.SetActive(false);
                questClearObject.SetActive(true);
            }
            else
            {
                questClearObject.SetActive(false);
            }

            // Character icons reflect the quest's character_limit, which SetUseCharacter ignores
            // once the quest is cleared.
            SetUseCharacter(mstQuest.character_limit);
        }
        else
        {
            // Boss rows show the dungeon name as their title and have no section-number label.
            bossTitle.text = dungeonListData.name;
            bossStaminaLabel.text = "-" + mstDungeon.need_stamina.ToString();

            SetMissionForBoss(questParam);

            ChangeLocation(bossLocationSprite, mstDungeon.map_theme);

            if (subSectionOpenData.new_flag)
            {
                bossNewSprite.gameObject.SetActive(true);
            }
            else
            {
                bossNewSprite.gameObject.SetActive(false);
            }

            switch (mstDungeon.clear_condition)
            {
                //0:クリア条件無し 1:最深部の敵撃破 2:その他
                case 0:
                    break;
                case 1:
                    nowClearLabel.text = "最深部の敵撃破";
                    break;
                case 2:
                    break;
            }

            if (!questParam.clear_flag)
            {
                if (mstQuest.single_only)
                {
                    bossOtherConditionObject.gameObject.SetActive(true);
                }
                else
                {
                    bossOtherConditionObject.gameObject.SetActive(false);
                }
            }
            else
            {
                bossOtherConditionObject.gameObject.SetActive(false);
            }

            // Same override as for quests: the clear state hides NEW and shows the clear mark.
            if (questParam.clear_flag)
            {
                bossNewSprite.gameObject.SetActive(false);
                bossClearObject.SetActive(true);
            }
            else
            {
                bossClearObject.SetActive(false);
            }
            SetUseCharacterForBoss(mstQuest.character_limit);
        }
    }

    private void CreateAdventureData()
    {
        advTitle.text = dungeonListData.sectionNum;
        advName.text = dungeonListData.name;

        // The scenario is looked up with the same row id; a null result leaves the voice icon as
        // it was.
        MstScenario mstScenario = ModelManager.MasterDataModel.GetMstScenario(dungeonListData.id);
        Debug.Log("MST_Scenario *** " + mstScenario);
        if (subSectionOpenData.new_flag)
        {
            advNewSprite.gameObject.SetActive(true);
        }
        else
        {
            advNewSprite.gameObject.SetActive(false);
        }
        if (mstScenario != null)
        {
            // NONE hides the icon, but FULLVOICE and PARTVOICE only change its sprite, so the icon
            // stays hidden if it was hidden before.
            switch (mstScenario.full_voice)
            {
                case VoiceStatus.NONE:
                    voiceIcon.gameObject.SetActive(false);
                    break;
                case VoiceStatus.FULLVOICE:
                    voiceIcon.spriteName = "quest_vice_icon";
                    break;
                case VoiceStatus.PARTVOICE:
                    voiceIcon.spriteName = "quest_vice_icon_02";
                    break;
            }
        }
    }

    /// <summary>
    /// ミッションの結果を表示
    /// </summary>
    private void SetMission(UserQuestParam questParam)
    {
        // Each of the three mission flags maps to slot 0 to 2. A cleared mission sets the clear
        // sprite, activates its star and plays the star's fade and scale tweens; an uncleared one
        // only sets the sprite and leaves the star's active state alone.
        if (questParam.mission1)
        {
            missionSprits[0].spriteName = missionClearSpriteName;
            missionStars[0].SetActive(true);
            missionStars[0].GetComponent<TweenAlpha>().PlayForward();
            missionStars[0].GetComponent<TweenScale>().PlayForward();
        }
        else
        {
            missionSprits[0].spriteName = missionNotClearSpriteName;
        }

        if (questParam.mission2)
        {
            missionSprits[1].spriteName = missionClearSpriteName;
            missionStars[1].SetActive(true);
            missionStars[1].GetComponent<TweenAlpha>().PlayForward();
            missionStars[1].GetComponent<TweenScale>().PlayForward();
        }
        else
        {
            missionSprits[1].spriteName = missionNotClearSpriteName;
        }

        if (questParam.mission3)
        {
            missionSprits[2].spriteName = missionClearSpriteName;
            missionStars[2].SetActive(true);
            missionStars[2].GetComponent<TweenAlpha>().PlayForward();
            missionStars[2].GetComponent<TweenScale>().PlayForward();
        }
        else
        {
            missionSprits[2].spriteName = missionNotClearSpriteName;
        }
    }

    /// <summary>
    /// Same as SetMission but for the boss panel's arrays, which also need at least three elements
    /// each.
    /// </summary>
    private void SetMissionForBoss(UserQuestParam questParam)
    {
        if (questParam.mission1)
        {
            bossMissionSprits[0].spriteName = missionClearSpriteName;
            bossMissionStars[0].SetActive(true);
            bossMissionStars[0].GetComponent<TweenAlpha>().PlayForward();
            bossMissionStars[0].GetComponent<TweenScale>().PlayForward();
        }
        else
        {
            bossMissionSprits[0].spriteName = missionNotClearSpriteName;
        }

        if (questParam.mission2)
        {
            bossMissionSprits[1].spriteName = missionClearSpriteName;
            bossMissionStars[1].SetActive(true);
            bossMissionStars[1].GetComponent<TweenAlpha>().PlayForward();
            bossMissionStars[1].GetComponent<TweenScale>().PlayForward();
        }
        else
        {
            bossMissionSprits[1].spriteName = missionNotClearSpriteName;
        }

        if (questParam.mission3)
        {
            bossMissionSprits[2].spriteName = missionClearSpriteName;
            bossMissionStars[2].SetActive(true);
            bossMissionStars[2].GetComponent<TweenAlpha>().PlayForward();
            bossMissionStars[2].GetComponent<TweenScale>().PlayForward();
        }
        else
        {
            bossMissionSprits[2].spriteName = missionNotClearSpriteName;
        }
    }

    /// <summary>
    /// プレイアブルキャラ制限
    /// </summary>
    private void SetUseCharacter(int[] _useChara)
    {
        // flag means no restriction: a cleared quest, or a missing or empty limit list, makes
        // every owned character eligible.
        bool flag = false;
        if (questParam.clear_flag || _useChara == null || _useChara.Length == 0)
        {
            flag = true;
        }

        int num = 0;
        if (ModelManager.UserDataModel.uParam.characters != null)
        {
            foreach (UserCharacterParam _userChara in ModelManager.UserDataModel.uParam.characters)
            {
                // Icons fill slots in order and num counts the slots used. With limit [2,5] and
                // owned characters 1, 2, 3 and 5, slot 0 gets chara_icon2 and slot 1 gets
                // chara_icon5. More matches than charaSprits slots would index past the array.
                if (flag || _useChara.Contains(_userChara.character_id))
                {
                    charaSprits[num].gameObject.SetActive(true);
                    charaSprits[num].spriteName = "chara_icon" + _userChara.character_id;
                    num++;
                }
            }
        }
        // Hides every slot left unused, including all of them when the user has no character list.
        for (; num < charaSprits.Length; num++)
        {
            charaSprits[num].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Boss-panel version of SetUseCharacter with the same eligibility rule and slot filling.
    /// </summary>
    private void SetUseCharacterForBoss(int[] _useChara)
    {
        bool flag = false;
        if (questParam.clear_flag || _useChara == null || _useChara.Length == 0)
        {
            flag = true;
        }
        int num = 0;
        if (ModelManager.UserDataModel.uParam.characters != null)
        {
            foreach (UserCharacterParam _userChara in ModelManager.UserDataModel.uParam.characters)
            {
                if (flag || _useChara.Contains(_userChara.character_id))
                {
                    bossCharaSprits[num].gameObject.SetActive(true);
                    bossCharaSprits[num].spriteName = "chara_icon" + _userChara.character_id;
                    num++;
                }
            }
        }
        for (; num < bossCharaSprits.Length; num++)
        {
            bossCharaSprits[num].gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
        Debug.Log("OnClick ***** " + dungeonListData.name);
        // The parent is notified before the NEW state is cleared and saved.
        dungeonListMenu.NewOnClickDungeonListMenu(dungeonListData);

        // The NEW flag is cleared and saved only when the parent's list contains this row's
        // record.
        if (dungeonListMenu.GetSubSectionOpenList().Contains(subSectionOpenData))
        {
            subSectionOpenData.new_flag = false;
            // Every entry with the same subsection_title is replaced by this record, so each one
            // now has new_flag false.
            for (int i = 0; i < dungeonListMenu.GetSubSectionOpenList().Count; i++)
            {
                if(dungeonListMenu.GetSubSectionOpenList()[i].subsection_title == subSectionOpenData.subsection_title)
                {
                    dungeonListMenu.GetSubSectionOpenList()[i] = subSectionOpenData;
                }
            }
            List<SubSectionOpenData> tmpList = dungeonListMenu.GetSubSectionOpenList();
            // The whole list is saved under "SubStoryOpenData", passing a local copy of the
            // reference because the call takes a ref argument.
            ModelManager.MenuDataModel.SaveData("SubStoryOpenData", ref tmpList);
        }
        
        // A null dungeon means an adventure row, which animates the quest location sprite.
        if(mstDungeonData != null)
        {
            if (mstDungeonData.is_boss)
            {
                bossLocationSprite.GetComponent<TweenScale>().PlayForward();
                bossLocationSprite.GetComponent<TweenAlpha>().PlayForward();
            }
            else
            {
                questLocationSprite.GetComponent<TweenScale>().PlayForward();
                questLocationSprite.GetComponent<TweenAlpha>().PlayForward();
            }
        }
        else
        {
            questLocationSprite.GetComponent<TweenScale>().PlayForward();
            questLocationSprite.GetComponent<TweenAlpha>().PlayForward();
        }
    }

    /// <summary>
    /// ミッションボタン
    /// </summary>
    public void OnClickMissionButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
        Debug.Log("MissionClick ******* ");
        // Opens the mission popup overlay; SetMissionData receives the loaded object as a
        // callback.
        UIManager.LoadOverlay("MissionPopUpMenu", "Overlay", SetMissionData, false);
    }

    private void SetMissionData(GameObject obj)
    {
        // Gives the popup the dungeon master data and quest progress filled in by CreateQuestData.
        obj.GetComponent<MissionPopUpMenu>().GetMissionData(mstDungeonData, questParam);
    }

    /// <summary>
    /// ブースターSetUp
    /// </summary>
    public void BoosterSetUp()
    {
        // Only activates the booster of the row's kind; BoosterStart must follow to animate it.
        if(dungeonListData.type == 1)
        {
            if (mstDungeonData.is_boss)
            {
                bossBooster.SetActive(true);
            }
            else
            {
                questBooster.SetActive(true);
            }
        }
        else if(dungeonListData.type == 2)
        {
            advBooster.SetActive(true);
        }
    }

    /// <summary>
    /// ブースター再生
    /// </summary>
    public void BoosterStart()
    {
        Debug.Log("BoosterSetUp ************* " + dungeonListData.type);

        if (dungeonListData.type == 1)
        {
            // Picks the same booster that BoosterSetUp activated, and registers HideBooster to run
            // when the slide finishes.
            GameObject booster = mstDungeonData.is_boss ? bossBooster : questBooster;
            booster.GetComponent<TweenPosition>().PlayForward();
            booster.GetComponent<TweenPosition>().SetOnFinished(HideBooster);
        }
        else if (dungeonListData.type == 2)
        {
            advBooster.GetComponent<TweenPosition>().PlayForward();
            advBooster.GetComponent<TweenPosition>().SetOnFinished(HideBooster);
        }
    }

    public void HideBooster()
    {
        if (dungeonListData.type == 1)
        {
            GameObject booster = mstDungeonData.is_boss ? bossBooster : questBooster;
            // The tween is reset so it can play again, and the parent's barrier is released before
            // the booster is hidden.
            booster.GetComponent<TweenPosition>().ResetToBeginning();
            dungeonListMenu.BarrierRelease();
            booster.SetActive(false);
        }
        else if (dungeonListData.type == 2)
        {          
            advBooster.GetComponent<TweenPosition>().ResetToBeginning();
            dungeonListMenu.BarrierRelease();
            advBooster.SetActive(false);
        }
    }

    /// <summary>
    /// Maps map_theme 1 to 13 onto a "quest_bg" suffix: 5 gives "quest_bg2_2" and 13 gives
    /// "quest_bg3_4", while any other id leaves the bare "quest_bg".
    /// </summary>
    private void ChangeLocation(UISprite sprite, int id)
    {
        string sname = "quest_bg";
        switch (id)
        {
            case 1:
                sname += "1_1";
                break;
            case 2:
                sname += "1_2";
                break;
            case 3:
                sname += "1_3";
                break;
            case 4:
                sname += "2_1";
                break;
            case 5:
                sname += "2_2";
                break;
            case 6:
                sname += "2_3";
                break;
            case 7:
                sname += "3_1";
                break;
            case 8:
                sname += "3_2";
                break;
            case 9:
                sname += "3_3";
                break;
            case 10:
                sname += "4_1";
                break;
            case 11:
                sname += "4_2";
                break;
            case 12:
                sname += "4_3";
                break;
            case 13:
                sname += "3_4";
                break;
        }
        sprite.spriteName = sname;
    }
}
