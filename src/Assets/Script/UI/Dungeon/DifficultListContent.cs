/*
 * Fills one row of the dungeon difficulty list from one of three sources: an event quest, a
 * scenario, or a user map. Event and map rows look up MstDungeon by id. They then set the title
 * and stamina labels, the mission clear marks, the owned character icons and the location
 * background. If the master entry is missing, the row deactivates itself. Scenario rows show the
 * title, a full-voice marker and an unread marker. OnClick jumps to the adventure scene for a
 * scenario, or passes the dungeon and its clear state to DungeonDifficultyMenu. The mission button
 * opens a popup filled with whichever param this row holds.
 */
using UnityEngine;

public class DifficultyListContent : MonoBehaviour
{
    //UI部品
    [SerializeField]
    GameObject questObj;
    [SerializeField]
    GameObject storyObj;
    [SerializeField]
    DungeonDifficultyMenu dungeonDifficultyMenu;
    [SerializeField]
    UILabel questTitleLabel;
    [SerializeField]
    UILabel needStaminaLabel;
    [SerializeField]
    UILabel otherCondition;
    [SerializeField]
    UILabel clearCondition;
    [SerializeField]
    UISprite locationSprite;
    [SerializeField]
    GameObject otherObject;
    [SerializeField]
    UISprite[] missionSprits;
    [SerializeField]
    GameObject[] missionClearStars;

    [SerializeField]
    UISprite[] charaSprits;

    //データ
    EventQuestDataParam eventQuestDataParam;
    UserMapParam userMapParam;

    //マスタ
    MstDungeon mst_DungeonData;
    MstScenario mst_SecenarioData;

    [SerializeField]
    UILabel titleLabel;
    [SerializeField]
    GameObject fullVoiceObj;
    [SerializeField]
    GameObject isReadObj;

    //受け取るオブジェクトの種類
    int storyHoldertype = -1;
    /// <summary>
    /// A mission slot shows the first sprite name when that mission is cleared and the second name
    /// otherwise.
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

    //StoryHolderから所得した際の実行関数
    public int setDifficultyContentForEvent(StoryHolder sHolder)
    {
        //データフォルダを調べる
        storyHoldertype = sHolder.holderType;

        // Returns 290 for an event quest, 115 for a scenario and 0 for any other holder type; only
        // types 2 and 3 fill the row.
        switch (sHolder.holderType)
        {
            //イベントクエストの場合
            case 2:
                //obj切換
                questObj.SetActive(true);
                storyObj.SetActive(false);
                //所得したStoryHolderから所得したEventQuestHolderを所得
                EventQuestHolder eHolder = (EventQuestHolder)sHolder;
                //所得したクエスト情報からタイトル、必要なスキルを計算
                GetDifficultyDataForEvent(eHolder.eDataParam);
                return 290;

            //シナリオの場合
            case 3:
                StoryScenarioHolder sScenario = (StoryScenarioHolder)sHolder;
                //所得したScenarioのデータをセットする
                setScenarioDataContent(sScenario.Scenario, sHolder.isClear);
                return 115;

            //それ以外
            default:
                Debug.Log("対応外のデータ " + sHolder.holderType);
                return 0;
        }
    }

    //Scenarioデータから表示内容をセットする
    private void setScenarioDataContent(MstScenario mstScenario, bool isRead)
    {
        mst_SecenarioData = mstScenario;


        //マスタデータから
        titleLabel.text = mstScenario.title;

        if (mstScenario.full_voice == VoiceStatus.FULLVOICE)
            fullVoiceObj.SetActive(true);
        else
            fullVoiceObj.SetActive(false);

        //未読の場合だけ表示する
        isReadObj.SetActive(!isRead);
    }


    //イベント用のデータをセットする
    private void GetDifficultyDataForEvent(EventQuestDataParam param)
    {
        eventQuestDataParam = param;

        //マスターから必要なクエスト情報を取得
        this.mst_DungeonData = ModelManager.MasterDataModel.GetMstDungeon(eventQuestDataParam.id);

        // Without a master dungeon entry none of the labels can be filled, so the whole row is
        // hidden instead.
        if (this.mst_DungeonData != null)
        {
            //ラベル部分の書き換えを行う
            LabelSet();

            //ユーザーパラメーターからミッションの達成状況を探索
            SetMissionForEvent(eventQuestDataParam);

            //冒険に行くときに所有しておくキャラクターのアイコンを設定
            SetUseCharacter();

            //表示する画像を変更
            ChangeLocation(locationSprite, this.mst_DungeonData.map_theme);
            // Event rows hide otherObject, while map rows show it with the number of maps held.
            otherObject.SetActive(false);
        }
        else
        {
            Debug.Log("mst_Dungeonデータがないよ イベント");
            this.gameObject.SetActive(false);
        }
    }


    //マップ用のデータをセットする処理
    public void GetDifficultyDataForMap(UserMapParam param)
    {
        questObj.SetActive(true);
        storyObj.SetActive(false);
        userMapParam = param;

        this.mst_DungeonData = ModelManager.MasterDataModel.GetMstDungeon(userMapParam.map_id);
        if (this.mst_DungeonData != null)
        {
            //ラベル部分の書き換えを行う
            LabelSet();

            //ユーザーパラメーターからミッションの達成状況を探索
            SetMissionForMap(userMapParam);

            //冒険に行くときに所有しておくキャラクターのアイコンを設定
            SetUseCharacter();

            //表示する画像を変更
            ChangeLocation(locationSprite, this.mst_DungeonData.map_theme);

            otherObject.SetActive(true);
            this.otherCondition.text = ("所持数 " + param.count);
        }
        else
        {
            Debug.Log("mst_DungeonDataがないよ 宝の地図");
            this.gameObject.SetActive(false);
        }
    }


    //ラベルを各内容でセットする
    private void LabelSet()
    {
        questTitleLabel.text = mst_DungeonData.name;
        // Stamina is shown as a cost with a leading minus, so need_stamina 10 gives "-10".
        needStaminaLabel.text = ("-" + mst_DungeonData.need_stamina.ToString());
        // Only clear_condition 1 writes text. For 0, 2 or any other value, clearCondition keeps
        // whatever it showed before.
        switch (mst_DungeonData.clear_condition)
        {
            case 0:
                //一応何も返さない場合を入れる
                break;

            case 1:
                clearCondition.text = ("最深部の敵撃破");
                break;

            case 2:
                break;
        }
    }


    //保持しているキャラクターの表示
    private void SetUseCharacter()
    {
        //表示できなかった回数をもとめる
        int nonShown = 0;

        //キャラクターを所持している場合
        if (ModelManager.UserDataModel.uParam.characters != null)
        {
            // Each owned character takes the next icon slot in list order. The counter then starts
            // the hiding loop at the first unused slot: with 2 characters and 4 slots, slots 0 and
            // 1 are shown and 2 and 3 are hidden.
            foreach (UserCharacterParam param in ModelManager.UserDataModel.uParam.characters)
            {
                charaSprits[nonShown].gameObject.SetActive(true);
                charaSprits[nonShown].spriteName = ("chara_icon" + param.character_id);
                nonShown++;
            }
        }

        //表示できなかった枠を飛ばし非表示にする
        for (; nonShown < charaSprits.Length; nonShown++)
        {
            this.charaSprits[nonShown].gameObject.SetActive(false);
        }
    }

    //mapの場合
    private void SetMissionForMap(UserMapParam mapParam)
    {
        // A map has a single mission, shown in the middle slot; the two outer slots are hidden.
        this.missionSprits[0].gameObject.SetActive(false);
        this.missionSprits[2].gameObject.SetActive(false);

        //クリアしている場合はクリアスプライトをセット
        if (mapParam.clear_flag)
        {
            missionSprits[1].spriteName = missionClearSpriteName;
            missionClearStars[1].SetActive(true);
            // The star fades and scales in only when the map is cleared. An uncleared map only
            // gets the not-cleared sprite, and its star is left as it was.
            missionClearStars[1].GetComponent<TweenAlpha>().PlayForward();
            missionClearStars[1].GetComponent<TweenScale>().PlayForward();
        }
        else
        {
            missionSprits[1].spriteName = missionNotClearSpriteName;
        }
    }


    //イベントクエストの場合
    private void SetMissionForEvent(EventQuestDataParam eventParam)
    {
        //ミッション1を調べる
        if (eventParam.mission1)
        {
            // mission1 to mission3 map to slots 0 to 2 in order, and each cleared mission plays
            // its star animation.
            missionSprits[0].spriteName = missionClearSpriteName;
            missionClearStars[0].SetActive(true);
            missionClearStars[0].GetComponent<TweenAlpha>().PlayForward();
            missionClearStars[0].GetComponent<TweenScale>().PlayForward();
        }
        else
            missionSprits[0].spriteName = missionNotClearSpriteName;

        //ミッション2を調べる
        if (eventParam.mission2)
        {
            missionSprits[1].spriteName = missionClearSpriteName;
            missionClearStars[1].SetActive(true);
            missionClearStars[1].GetComponent<TweenAlpha>().PlayForward();
            missionClearStars[1].GetComponent<TweenScale>().PlayForward();
        }
        else
            missionSprits[1].spriteName = missionNotClearSpriteName;

        //ミッション3を調べる
        if (eventParam.mission3)
        {
            missionSprits[2].spriteName = missionClearSpriteName;
            missionClearStars[2].SetActive(true);
            missionClearStars[2].GetComponent<TweenAlpha>().PlayForward();
            missionClearStars[2].GetComponent<TweenScale>().PlayForward();
        }
        else
            missionSprits[2].spriteName = missionNotClearSpriteName;
    }

    //ダンジョンボタンを押した際の処理
    public void OnClick()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
        //シナリオの場合だけ飛ばす
        if (this.storyHoldertype == 3)
        {
            // Hands the scenario id to AdventurePartMenu before loading that scene.
            AdventurePartMenu.changeClassData2(this.mst_SecenarioData.id, -2);
            UIManager.NextScene("AdventurePartMenu", true, false, null);
        }
        else
        {
            // An event param, when present, supplies the clear state; otherwise the row is a map
            // and its clear_flag is used.
            bool isClear = false;
            //イベントクエストの場合
            if (eventQuestDataParam != null)
                isClear = eventQuestDataParam.cleared;
            //クエストの場合
            else
                isClear = userMapParam.clear_flag;

            //ダンジョン選択部分のオブジェクトをここで書き換えるなら独自に実行する
            dungeonDifficultyMenu.OnClickDifficultMenu(this.mst_DungeonData, isClear);



            // The location background is animated after DungeonDifficultyMenu has been told of the
            // choice.
            this.locationSprite.GetComponent<TweenAlpha>().PlayForward();
            this.locationSprite.GetComponent<TweenScale>().PlayForward();
        }

    }

    //ミッション一覧を開く
    public void OnClickMissionButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
        // The popup opens only when exactly one of the map and event params is set; with both or
        // neither, nothing opens.
        if (this.userMapParam != null && this.eventQuestDataParam == null)
            UIManager.LoadOverlay("MissionPopUpMenu", "Overlay", SetMissionDataForMap, false);
        else if (this.userMapParam == null && this.eventQuestDataParam != null)
            UIManager.LoadOverlay("MissionPopUpMenu", "Overlay", SetMissionDataForEvent, false);

    }

    //ミッションポップアップ用のデータセット　クエスト用
    void SetMissionDataForMap(GameObject obj)
    {
        // Runs as the overlay's load callback, so the popup receives this row's data once the
        // popup object exists.
        obj.GetComponent<MissionPopUpMenu>().GetMissionDataForMap(userMapParam);
    }
    //ミッションポップアップ用のデータセット　イベントクエスト用
    void SetMissionDataForEvent(GameObject obj)
    {
        obj.GetComponent<MissionPopUpMenu>().GetMissionDataForEvent(this.mst_DungeonData, this.eventQuestDataParam);
    }

    private void ChangeLocation(UISprite sprite, int id)
    {
        // map_theme 1 to 12 go in groups of three, giving "quest_bg" plus the group and position;
        // for example, 5 gives "quest_bg2_2". 13 gives "quest_bg3_4", and any other id leaves the
        // bare "quest_bg".
        string spriteName = "quest_bg";

        switch (id)
        {
            case 1:
                spriteName += "1_1";
                break;
            case 2:
                spriteName += "1_2";
                break;
            case 3:
                spriteName += "1_3";
                break;
            case 4:
                spriteName += "2_1";
                break;
            case 5:
                spriteName += "2_2";
                break;
            case 6:
                spriteName += "2_3";
                break;
            case 7:
                spriteName += "3_1";
                break;
            case 8:
                spriteName += "3_2";
                break;
            case 9:
                spriteName += "3_3";
                break;
            case 10:
                spriteName += "4_1";
                break;
            case 11:
                spriteName += "4_2";
                break;
            case 12:
                spriteName += "4_3";
                break;
            case 13:
                spriteName += "3_4";
                break;
        }

        //今回は指定したスプライトを変更するだけ
        sprite.spriteName = spriteName;

    }
}
