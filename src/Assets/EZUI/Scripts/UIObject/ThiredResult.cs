/*
 * Builds and animates the item reward list on a quest result screen. InitMenu stores the end-game
 * response, and when it is not null CreateList looks up the quest's dungeon record. CreateList
 * clones listObject into one row per reward, putting first-clear items first when init_cleared is
 * set and regular clear items after, then destroys the template. The header reports the row count.
 * StartAnim plays the title tweens and slides the rows in with a staggered delay, and isQuestBonus
 * uses the same master data to tell whether a clear yields any rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThiredResult : MonoBehaviour {

    /// <summary>
    /// Row n sits at y = n * -110.
    /// </summary>
    private const int heightInterval = 110;

    [SerializeField]
    private GameObject nextButton;

    [SerializeField]
    private GameObject listObject;

    [SerializeField]
    private UILabel getMapText;

    [SerializeField]
    private TweenScale tweenTitleObj1;

    [SerializeField]
    private TweenScale tweenTitleObj2;

    /// <summary>
    /// Added once per row to a running delay, so row i starts after (i + 1) * listDelayTime.
    /// </summary>
    [SerializeField]
    private float listDelayTime;

    private EndGameResponseParam endGameParam;

    private List<TweenPosition> list = new List<TweenPosition>();
	// Use this for initialization
	void Start () {
        list.Clear();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void InitMenu(EndGameResponseParam _param) {
        endGameParam = _param;

        if (endGameParam != null) {
            CreateList();
            // The count is the number of rows, so first-clear and regular items are summed; 2
            // first-clear plus 3 clear items reports 5. Bracketed tags are NGUI colour markup.
            getMapText.text = string.Format("[0050aa]{0}[-][000000]個のアイテムを手に入れました![-]", list.Count);
        }
    }
    
    private void CreateList() {
        int index = 0;

        MstDungeon mst_DungeonData = ModelManager.MasterDataModel.GetMstDungeon(endGameParam.quest_id);

        MstDungeonDropItem[] tmpItemArray;

        // index keeps running across both loops, so regular items stack below the first-clear ones
        // instead of overlapping them.
        if (endGameParam.init_cleared)
        {
            tmpItemArray = mst_DungeonData.init_clear_items;
            for (int i = 0; i < tmpItemArray.Length; i++)
            {

                GameObject obj = Instantiate(listObject) as GameObject;
                obj.GetComponent<TreasureMapObject>().SetData(tmpItemArray[i].type, tmpItemArray[i].id);
                Transform objTransform = obj.transform;
                objTransform.parent = listObject.transform.parent;
                objTransform.localScale = Vector3.one;
                // Placed at x = -2048 while the tween runs from x = -1024 to 0 at the row's
                // height.
                objTransform.localPosition = new Vector3(-2048f, index * -heightInterval, 0f);
                TweenPosition tweenPos = obj.GetComponent<TweenPosition>();
                tweenPos.from = new Vector3(-1024f, index * -heightInterval, 0f);
                tweenPos.to = new Vector3(0f, index * -heightInterval, 0f);
                list.Add(tweenPos);
                index++;
            }
        }

        tmpItemArray = mst_DungeonData.clear_items;

        for (int i = 0; i < tmpItemArray.Length; i++) {
                
            GameObject obj = Instantiate(listObject) as GameObject;
            obj.GetComponent<TreasureMapObject>().SetData(tmpItemArray[i].type, tmpItemArray[i].id);
            Transform objTransform = obj.transform;
            objTransform.parent = listObject.transform.parent;
            objTransform.localScale = Vector3.one;
            objTransform.localPosition = new Vector3(-2048f, index * -heightInterval, 0f);
            TweenPosition tweenPos = obj.GetComponent<TweenPosition>();
            tweenPos.from = new Vector3(-1024f, index * -heightInterval, 0f);
            tweenPos.to = new Vector3(0f, index * -heightInterval, 0f);
            list.Add(tweenPos);
            index++;
        }

        // Only the clones remain once the template is destroyed.
        Destroy(listObject);
    }

    public void TweenFinish() {
        nextButton.SetActive(true);
    }

    public void StartAnim() {
        float delayTime = 0;
        tweenTitleObj1.PlayForward();
        tweenTitleObj2.PlayForward();
        // Each row waits one listDelayTime longer than the one before it.
        for (int i = 0; i < list.Count; ++i) {
            delayTime = delayTime + listDelayTime;
            list[i].delay = delayTime;
            list[i].PlayForward();
        }
        SoundManager.PlaySEWithSeNo(SeNo.QuestMap);
    }

    //クリア時に獲得アイテムがあるクエストかを判定する
    public static bool isQuestBonus(int questID, bool isFirstClear)
    {
        MstDungeon dungeonData = ModelManager.MasterDataModel.GetMstDungeon(questID);

        // Mirrors CreateList: true on a first clear with first-clear items, or whenever regular
        // clear items exist.
        if (isFirstClear)
        {
            if (dungeonData.init_clear_items.Length > 0)
            {
                return true;
            }
        }

        if (dungeonData.clear_items.Length > 0)
        {
            return true;
        }

        return false;
    }
}
