/*
 * Drives the mission part of a quest result screen. InitMenu must be called first. It loads the
 * quest's dungeon master record from the end-game response, lights the cleared mission icons and
 * fills the board labels. When the dungeon type is 2 it uses a single first-clear layout instead.
 * It then clones the scrollObject template into result rows and destroys the template. StartAnim
 * slides those rows in one after another, and when the last row arrives Finish plays the
 * completion effect if isComplete was set, with ClearFinish following after the clear flash ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecondResult : MonoBehaviour {

    /// <summary>
    /// Vertical spacing between result rows in local units: row n sits at y = n * -110, so the
    /// third row (index 2) lands at -220.
    /// </summary>
    private const int heightInterval = 110;

    [SerializeField]
    private GameObject scrollObject;

    /// <summary>
    /// Added once per row to a running delay, so row i starts after (i + 1) * listDelayTime; with
    /// 0.2 the first three rows wait 0.2, 0.4 and 0.6.
    /// </summary>
    [SerializeField]
    private float listDelayTime;

    [SerializeField]
    private GameObject missionLabelObject;
    [SerializeField]
    private TweenAlpha missionEffectBack;
    [SerializeField]
    private TweenAlpha clearFlash;
    [SerializeField]
    private GameObject effectBox;

    [SerializeField]
    private UISprite[] missionIcons;

    [SerializeField]
    private GameObject[] clearLabels;

    [SerializeField]
    private UILabel[] missionBoardLabels;

    [SerializeField]
    private GameObject[] missionFlash;

    [SerializeField]
    private GameObject[] missionObject;

    private EndGameResponseParam endParam;

    private MstDungeon mst_DungeonData;

    /// <summary>
    /// Position tweens of the spawned rows in creation order; the stagger in StartAnim and
    /// OnClickTest follows this order.
    /// </summary>
    private List<TweenPosition> list = new List<TweenPosition>();
    /// <summary>
    /// Row objects created by CreateList, in the same order as list.
    /// </summary>
    private List<GameObject> objList = new List<GameObject>();

    /// <summary>
    /// Set by CreateList and read by Finish to decide whether the completion effect plays.
    /// </summary>
    private bool isComplete = false;
    /// <summary>
    /// Templates indexed by mission type minus one, where {0} takes the mission parameter; entries
    /// 6 and 9 are empty, so mission types 7 and 10 give a blank label.
    /// </summary>
    private string[] missionBoardTexts = new string[]{
        "魔神のスキル\n{0}種類以上使った",
        "壷を{0}個以上\n壊した",
        "いっぺんに\n{0}体同時に倒した",
        "敵を全滅させた",
        "コンボ数が\n{0}を超えた",
        "宝箱を全て\n開けた",
        string.Empty,
        "魔神のスキルを\n使用せずにクリア",
        "魔神を１体のみ\n装備でクリア",
        string.Empty,
        "{0}種類以下の\n魔神でクリア"
    };

	// Use this for initialization
	void Start () {
        list.Clear();
        objList.Clear();
    }
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void InitMenu(EndGameResponseParam _param) {
        endParam = _param;
        // The record's type selects the layout, and its mission_typeN and mission_parameterN
        // fields feed the board labels.
        mst_DungeonData = ModelManager.MasterDataModel.GetMstDungeon(endParam.quest_id);

        Debug.Log("DungeonType ********* "+mst_DungeonData.type);

        // Type 2 hides the first and third mission slots and uses only the middle one.
        if (mst_DungeonData.type == 2)
        {
            missionObject[0].SetActive(false);
            missionObject[2].SetActive(false);
            SetMissionSpriteForMap();
            CreateMissionBoardLabelForMap();
        }
        else
        {
            // Each mission id lights its matching slot; SetMissionSprite ignores ids outside 1 to
            // 3.
            if (endParam.user != null)
            {
                foreach (int misson in endParam.user.missions)
                {
                    SetMissionSprite(misson);
                }
            }
            CreateMissionBoardLabel();
        }

        // Rows are built after icons and labels and use up the scrollObject template.
        CreateList();
    }

    /// <summary>
    /// Each row is cloned from scrollObject under the same parent, placed at x = -2048, and given a
    /// tween from x = -1024 to 0 at its own row height.
    /// </summary>
    private void CreateList() {
        int index = 0;
        isComplete = false;
        // Type 2 gets at most one row, the first-clear row, and isComplete simply follows
        // init_cleared.
        if (mst_DungeonData.type == 2)
        {
            if (endParam.init_cleared)
            {
                GameObject obj = Instantiate(scrollObject) as GameObject;
                obj.GetComponent<MissionResultObject>().SetDataFirstClearForMap();
                Transform objTransform = obj.transform;
                objTransform.parent = scrollObject.transform.parent;
                objTransform.localScale = Vector3.one;
                objTransform.localPosition = new Vector3(-2048f, index * -heightInterval, 0f);
                TweenPosition tweenPos = obj.GetComponent<TweenPosition>();
                tweenPos.from = new Vector3(-1024f, index * -heightInterval, 0f);
                tweenPos.to = new Vector3(0f, index * -heightInterval, 0f);
                list.Add(tweenPos);
                objList.Add(obj);
                index++;
            }
            if (endParam.init_cleared)
            {
                isComplete = true;
            }
        }
        else
        {
            // One row per achievement value, in response order.
            for (int i = 0; i < endParam.achievements.Length; i++)
            {
                if (scrollObject != null)
                {
                    GameObject obj = Instantiate(scrollObject) as GameObject;
                    obj.GetComponent<MissionResultObject>().SetData(endParam, endParam.achievements[i]);
                    Transform objTransform = obj.transform;
                    objTransform.parent = scrollObject.transform.parent;
                    objTransform.localScale = Vector3.one;
                    objTransform.localPosition = new Vector3(-2048f, index * -heightInterval, 0f);
                    TweenPosition tweenPos = obj.GetComponent<TweenPosition>();
                    tweenPos.from = new Vector3(-1024f, index * -heightInterval, 0f);
                    tweenPos.to = new Vector3(0f, index * -heightInterval, 0f);
                    list.Add(tweenPos);
                    objList.Add(obj);
                    index++;
                }
                // Any achievement equal to 4 sets isComplete, which lets Finish play the
                // completion effect.
                if (endParam.achievements[i] == 4)
                {
                    isComplete = true;
                }
            }
            // The first-clear row goes after the achievement rows at the next index; with two
            // achievements it sits at y = -220.
            if (endParam.init_cleared)
            {
                GameObject obj = Instantiate(scrollObject) as GameObject;
                obj.GetComponent<MissionResultObject>().SetDataForFirstClear();
                Transform objTransform = obj.transform;
                objTransform.parent = scrollObject.transform.parent;
                objTransform.localScale = Vector3.one;
                objTransform.localPosition = new Vector3(-2048f, index * -heightInterval, 0f);
                TweenPosition tweenPos = obj.GetComponent<TweenPosition>();
                tweenPos.from = new Vector3(-1024f, index * -heightInterval, 0f);
                tweenPos.to = new Vector3(0f, index * -heightInterval, 0f);
                list.Add(tweenPos);
                objList.Add(obj);
                index++;
            }
        }

        // Only the clones remain once the template is destroyed.
        Destroy(scrollObject);
    }

    /// <summary>
    /// Mission ids 1, 2 and 3 map to slots 0, 1 and 2. For each, the icon switches to the clear
    /// sprite and scales in, the clear label shows, and the flash fades in through its alpha tween.
    /// </summary>
    private void SetMissionSprite(int id) {
        switch (id) {
            case 1:
                missionIcons[0].spriteName = "action_result_clear01";
                missionIcons[0].GetComponent<TweenScale>().PlayForward();
                clearLabels[0].SetActive(true);
                missionFlash[0].SetActive(true);
                missionFlash[0].GetComponent<TweenAlpha>().PlayForward();
                break;
            case 2:
                missionIcons[1].spriteName = "action_result_clear01";
                missionIcons[1].GetComponent<TweenScale>().PlayForward();
                clearLabels[1].SetActive(true);
                missionFlash[1].SetActive(true);
                missionFlash[1].GetComponent<TweenAlpha>().PlayForward();
                break;
            case 3:
                missionIcons[2].spriteName = "action_result_clear01";
                missionIcons[2].GetComponent<TweenScale>().PlayForward();
                clearLabels[2].SetActive(true);
                missionFlash[2].SetActive(true);
                missionFlash[2].GetComponent<TweenAlpha>().PlayForward();
                break;
        }
    }

    /// <summary>
    /// Lights only the middle slot, which the type 2 layout uses for its first-clear entry.
    /// </summary>
    private void SetMissionSpriteForMap()
    {
        missionIcons[1].spriteName = "action_result_clear01";
        missionIcons[1].GetComponent<TweenScale>().PlayForward();
        clearLabels[1].SetActive(true);
        missionFlash[1].SetActive(true);
    }

    private void CreateMissionBoardLabel() {
        // A mission type of 0 means no mission and leaves the label blank. Otherwise type t picks
        // template t - 1; for example, type 2 with parameter 5 formats the second template with 5.
        missionBoardLabels[0].text = (mst_DungeonData.mission_type1 != 0) ? string.Format(missionBoardTexts[mst_DungeonData.mission_type1 - 1], mst_DungeonData.mission_parameter1) : string.Empty;
        missionBoardLabels[1].text = (mst_DungeonData.mission_type2 != 0) ? string.Format(missionBoardTexts[mst_DungeonData.mission_type2 - 1], mst_DungeonData.mission_parameter2) : string.Empty;
        missionBoardLabels[2].text = (mst_DungeonData.mission_type3 != 0) ? string.Format(missionBoardTexts[mst_DungeonData.mission_type3 - 1], mst_DungeonData.mission_parameter3) : string.Empty;
    }

    private void CreateMissionBoardLabelForMap()
    {
        // Only the middle label is set, with a fixed first-clear caption.
        missionBoardLabels[1].text = "初回クリア";
    }

    /// <summary>
    /// Replays the rows with the same stagger as StartAnim, but without the finish callback or
    /// sound.
    /// </summary>
    public void OnClickTest() {
        float delayTime = 0;
        for (int i = 0; i < list.Count; ++i) {
            delayTime = delayTime + listDelayTime;
            list[i].delay = delayTime;
            list[i].PlayForward();
            list[i].ResetToBeginning();
        }
    }

    public void StartAnim() {
        float delayTime = 0;
        for (int i = 0; i < list.Count; ++i) {
            delayTime = delayTime + listDelayTime;
            list[i].delay = delayTime;
            list[i].PlayForward();
            // Only the last row's tween gets the callback, so Finish runs once, after the row with
            // the longest delay arrives.
            if (i == list.Count - 1) {
                list[i].SetOnFinished(Finish);
            }
        }
        SoundManager.PlaySEWithSeNo(SeNo.QuestMap);
    }

    private void Finish() {
        // Without a completion the sequence ends once the rows are in place.
        if (isComplete) {
			SoundManager.PlaySEWithSeNo(SeNo.GenieLvUp);
			missionEffectBack.PlayForward();
            missionLabelObject.GetComponent<TweenScale>().PlayForward();
            missionLabelObject.GetComponent<TweenRotation>().PlayForward();
            missionLabelObject.GetComponent<TweenAlpha>().PlayForward();
            // ClearFinish runs when the clearFlash tween finishes.
            clearFlash.AddOnFinished(ClearFinish);
        }
    }

    private void ClearFinish() {
        // The 0.9 delay holds the backdrop before it fades back out, while the effect box moves
        // and fades in.
        missionEffectBack.delay = 0.9f;
        missionEffectBack.PlayReverse();
        effectBox.GetComponent<TweenPosition>().PlayForward();
        effectBox.GetComponent<TweenAlpha>().PlayForward();
    }

}
