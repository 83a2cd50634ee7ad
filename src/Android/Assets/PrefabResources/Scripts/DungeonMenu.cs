/*
 * Builds the dungeon story menu: it loads the player's quests and scenarios, groups those with IDs
 * from 10,000,000 up to but not including 30,000,000 into a chapter-to-section tree, and shows a
 * horizontal chapter carousel above a vertical list of that chapter's sections. OnOpenUI must load
 * the data before createStoryTree, CreateList and CreateSection run in that order. Update then
 * watches the carousel and rebuilds the section list when a new chapter settles in the center.
 * Section titles already seen are kept in saved "StoryOpenData", so titles missing from it slide
 * in with a new-story effect and are then saved.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using CommonProject;
using ExitGames.Client.Photon;
using ExitGamesLibs;
using PN;

/// <summary>
/// Static fields prevChapterNum and isCleared outlive scene changes and decide which chapter is
/// centered and how the list opens on the next visit.
/// </summary>
public class DungeonMenu : UIBase
{
	/// <summary>
	/// Event type whose presence among the current event quests turns on the event badge.
	/// </summary>
	private const int DigEventQuestType = 8;

	[SerializeField]
	private UILabel _NavigateLabel;
	[SerializeField]
	private GameObject chapterBaseObject;
	[SerializeField]
	private UIScrollView chapterScrollView;
	[SerializeField]
	private UICenterOnChild chapterCenterChild;
	[SerializeField]
	private GameObject dummyBox;
	[SerializeField]
	private UIScrollView subsectionScrollView;
	[SerializeField]
	private GameObject subsectionBaseObject;
	[SerializeField]
	private GameObject objectBox;
	[SerializeField]
	private GameObject tweenBarrier;
	[SerializeField]
	public GameObject chapterTweenBarrier;

    [SerializeField]
    private GameObject[] _DungeonButton;

	[SerializeField]
	private GameObject eventBadgeObj;

	[SerializeField]
	private float MovePower = 1.0f;

	/// <summary>
	/// Chapter number to section number to the quest and scenario holders in that section; built
	/// only by createStoryTree.
	/// </summary>
	private Dictionary<int, Dictionary<int, List<StoryHolder>>> storyTree = new Dictionary<int, Dictionary<int, List<StoryHolder>>>();
	private UserQuestParam[] quests = null;
	private UserScenarioParam[] scenarios = null;
	/// <summary>
	/// Horizontal spacing of carousel entries: entry i sits at x = i * 110.
	/// </summary>
	private int wideInterval = 110;
	/// <summary>
	/// Vertical spacing of section rows: row 2 ends at y = -320.
	/// </summary>
	private int heightInterval = 160;
	/// <summary>
	/// Added to each row's tween delay, so rows start 0.1s, 0.2s, 0.3s after the rebuild.
	/// </summary>
	private float listDelayTime = 0.1f;
	private List<Transform> chapterTransformList = new List<Transform>();
	//chapter毎に出すtransform//chapterBaseObjectから生成されたGameObjectを格納する
	private List<GameObject> subSectionList = new List<GameObject>();
	//subsection毎に出すtransform
	private List<StoryOpenData> storyOpenDataList = new List<StoryOpenData>();
	//新規フラグデータ
	private TweenScale chapterScaleObject;
	private bool createListOnce = false;
	//センターのみを繰り返し処理する為のbool
	public GameObject prevCenterObject = null;
	//一つ前に処理した物を取得
	public static bool isCleared = false;
	/// <summary>
	/// Parallel to tempStoryOpenData: index i in both refers to the same newly shown section row.
	/// </summary>
	private List<TweenPosition> tempTweenList = new List<TweenPosition>();
	private List<StoryOpenData> tempStoryOpenData = new List<StoryOpenData>();
	/// <summary>
	/// Parent of every section row; destroying it clears the whole list before a rebuild.
	/// </summary>
	private GameObject container = null;
	private int sectionID = 0;
	private int chapterNum;
	private StorySectionData storySectionData;
	/// <summary>
	/// Keeps Update's centering logic off until CreateList has filled chapterTransformList.
	/// </summary>
	private bool isChapterCreateFinish = false;
	/// <summary>
	/// False until the first rebuild triggered from Update, so that rebuild plays no select sound.
	/// </summary>
	private bool isSliderSoundStart = false;

	/// <summary>
	/// Chapter entry i is treated as chapter i + 1, so this value minus one is used as an index
	/// into chapterTransformList.
	/// </summary>
	public static int prevChapterNum = -1;
	//前回プレイした際のチャプターを保存

	private float EndTextPositionX;
	private List<string> stringList = new List<string>();
	private Transform _NavigateLabelTrans;
	private float StartTextPositionX = 600.0f;

	/// <summary>
	/// Each yield waits for its request, so scenarios and quests are set before createStoryTree
	/// walks them.
	/// </summary>
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		SoundManager.PlayBGM(BgmNo.HOME, 0);
		Initialized = true;

		bool isDuringEventFlag = false;
		// The badge shows if at least one current event has the dig event type.
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetEventQuests((GetEventQuestsResponseParam res) => {
			int len = res.events.Length;
			for(int i = 0; i < len; i++){
				if(res.events[i].type == DigEventQuestType){
					isDuringEventFlag = true;
					break;
				}
			}
		}));
		eventBadgeObj.SetActive(isDuringEventFlag);

		LoadStoryOpenDataList();

		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetScenarios((res) => {
			this.scenarios = res.scenarios;
		}));

		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetQuests((res) => {
			this.quests = res.quests;
		}));
		// Update may already have checked the dungeon buttons while quests were still null;
		// clearing this flag makes it check again with the loaded data.
		onece = false;
		createStoryTree();
		// 動的にチャプター、サブセクションリストを生成
		CreateList();
		Debug.Log("CreateSection *********** ");
		// After a clear, the section list is built a second later, with the chapter carousel
		// blocked meanwhile.
		if(isCleared){
			StartCoroutine(Test());
		}else{
			CreateSection();
		}

		UIManager.SetButtonCallback(FooterBase.FooterButtonEnum.Back, gameObject, "SetReturnScene");

		yield break;
	}

	/// <summary>
	/// Blocks chapter input, waits one second, then builds the section list for the stored chapter.
	/// </summary>
	private IEnumerator Test(){
		chapterTweenBarrier.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		CreateSection();
	}

	protected override void Start(){
		base.Start();
		_NavigateLabelTrans = _NavigateLabel.transform;
		_NavigateLabelTrans.localPosition = new Vector3(600.0f, 0, 0);
		// Off-screen left stop for the scrolling label: width 400, 10 characters at size 20 gives
		// -(200 + 100 + 20) = -320.
		EndTextPositionX = (_NavigateLabel.width / 2 + _NavigateLabel.text.Length * _NavigateLabel.fontSize / 2 + 20) * -1;
		// Buttons 5 to 9 start hidden; Update shows each one once a loaded quest or scenario
		// belongs to sections 1002 to 1006.
		_DungeonButton[5].SetActive(false);
		_DungeonButton[6].SetActive(false);
		_DungeonButton[7].SetActive(false);
		_DungeonButton[8].SetActive(false);
		_DungeonButton[9].SetActive(false);
		transform.FindChild("2D UI/TreasureMap").gameObject.SetActive(false);

		chapterTransformList.Clear();
		subSectionList.Clear();
	}

	bool onece = false;

	protected override void Update()
	{
        if(!onece){
            
            if(containsStory(1002)){
                _DungeonButton[5].SetActive(true);
            }
            if(containsStory(1003)){
                _DungeonButton[6].SetActive(true);
            }
            if(containsStory(1004)){
                _DungeonButton[7].SetActive(true);
            }
            if(containsStory(1005)){
                _DungeonButton[8].SetActive(true);
            }
            if(containsStory(1006)){
                _DungeonButton[9].SetActive(true);
            }
            onece = true;
        }      

		// Dragging shrinks the centered entry and re-arms the rebuild, so the next entry that
		// settles in the center rebuilds the list.
		if(chapterScrollView.isDragging){
			chapterScaleObject.PlayReverse();
			createListOnce = false;
		}else if(chapterCenterChild.centeredObject != null && isChapterCreateFinish){
			bool isNext = true;
			GameObject centerObject = chapterCenterChild.centeredObject;
			// Names are compared, so settling again on the same chapter does not rebuild the list.
			if(prevCenterObject != null && prevCenterObject.name == centerObject.name){
				isNext = false;
			}
			chapterScaleObject = centerObject.GetComponent<TweenScale>();
			chapterScaleObject.PlayForward();
			//ドラッグ操作してセンターのオブジェクトが止まった瞬間動きがでる。直前のセンターが自分なら繰り返し処理をさせない
			if(!createListOnce && isNext){
				chapterTweenBarrier.SetActive(true);
				if(isSliderSoundStart)
					SoundManager.PlaySEWithSeNo(SeNo.Select, 0F);
				Debug.Log("CenterObject **** " + chapterCenterChild.centeredObject);
				Debug.Log("Before ***** "  + prevChapterNum);
				createListOnce = true;
				isSliderSoundStart = true;
				CreateSectionList(centerObject.GetComponent<ChapterListContent>().GetChapterNum());
				// Saved statically so that returning to this menu centers the same chapter.
				prevChapterNum = centerObject.GetComponent<ChapterListContent>().chapterNum;
				chapterNum = prevChapterNum;
				Debug.Log("After ****** " + prevChapterNum);
			}
			prevCenterObject = chapterCenterChild.centeredObject;
			//直前のセンターを記録する処理
		}
		MoveText();
	}

	/// <summary>
	/// Instantiates one carousel entry per opened chapter in ascending order, pads the carousel to
	/// five entries, centers the stored chapter and then destroys the template, so it can run only
	/// once per menu instance.
	/// </summary>
	public void CreateList(){
		int current = 0;
		int woo = 0;
		Debug.Log("PrevChapter *********** " + prevChapterNum);
		foreach(int iterChaptor in getOpenedChapters()){
			GameObject child = Instantiate(chapterBaseObject) as GameObject;
			woo ++;
			Transform childTran = child.transform;
			childTran.parent = chapterBaseObject.transform.parent;
			childTran.localScale = new Vector3(0.8f, 0.8f, 1.0f);
			childTran.localPosition = new Vector3(current * wideInterval, 0.0f, 0.0f);
			chapterTransformList.Add(child.transform);
			// After a clear, the last (highest) chapter is set up with false instead of true.
			if(isCleared && woo == getOpenedChapters().Count){
				child.GetComponent<ChapterListContent>().SetChapterData(iterChaptor, false);
			}else{
				child.GetComponent<ChapterListContent>().SetChapterData(iterChaptor, true);
			}

			child.name = "Chapter " + iterChaptor;
			current ++;
		}

		//追加
		if(current < 5){
			for(int count = current; count < 5; count++){
				GameObject child = Instantiate(chapterBaseObject) as GameObject;
				Transform childTran = child.transform;
				childTran.parent = dummyBox.transform;
				childTran.localScale = new Vector3(0.8f, 0.8f, 1.0f);
				childTran.localPosition = new Vector3(current * wideInterval, 0.0f, 0.0f);
				chapterTransformList.Add(child.transform);
				child.GetComponent<ChapterListContent>().SetChapterData(0, false);
				child.name = "InActiveChapter";
				current ++;
			}
		}

		// With no stored chapter, the first entry is centered and chapter 1 is assumed.
		if(prevChapterNum == -1 || prevChapterNum == 0){
			chapterScaleObject = chapterTransformList[0].GetComponent<TweenScale>();
			chapterScaleObject.PlayForward();
			Debug.Log("PrevSceneName *** " + UIManager.GetPrevSceneName());
			// Set so that Update does not rebuild the list for this first centering; CreateSection
			// or Test builds it.
			createListOnce = true;
			prevCenterObject = chapterTransformList[0].gameObject;
			chapterCenterChild.CenterOn(chapterTransformList[0]);
			chapterNum = 1;
		}else{
			Debug.Log("PrevChapterNum ******* " + prevChapterNum);
			chapterScaleObject = chapterTransformList[prevChapterNum - 1].GetComponent<TweenScale>();
			chapterScaleObject.PlayForward();
			Debug.Log("PrevSceneName *** " + UIManager.GetPrevSceneName());
			createListOnce = true;
			chapterCenterChild.CenterOn(chapterTransformList[prevChapterNum - 1]);
			prevCenterObject = chapterTransformList[prevChapterNum - 1].gameObject;
			chapterNum = prevChapterNum;
		}
		
		Debug.Log("PrevChapterNum *** " + prevChapterNum + " *** " + chapterNum);
		Destroy(chapterBaseObject);
		isChapterCreateFinish = true;
	}

	/// <summary>
	/// Builds the section list for the stored chapter, or the first entry when none is stored; also
	/// called on a freshly opened menu after COpenStory.
	/// </summary>
	public void CreateSection(){
		if(prevChapterNum <= 0){
			CreateSectionList(chapterTransformList[0].GetComponent<ChapterListContent>().GetChapterNum());
		}else{
			Debug.Log((prevChapterNum - 1) + "ハイ列数" + chapterTransformList.Count);
			CreateSectionList(chapterTransformList[prevChapterNum - 1].GetComponent<ChapterListContent>().GetChapterNum());
		}
	}

	//ここでenabledをfalseにしてなかったらSpringPanelが処理を続けていたのでバグが出てた
	public void CreateSectionList(int _chapterID){
		tempTweenList.Clear();
		tempStoryOpenData.Clear();
		stringList.Clear();
		// Reloaded from storage on each rebuild, so flags saved by an earlier TweenNewData are
		// seen.
		LoadStoryOpenDataList();

		subsectionScrollView.currentMomentum = Vector3.zero;
		var springPanel = subsectionScrollView.GetComponent<SpringPanel>();
		if(springPanel != null)
			springPanel.enabled = false;

		//ドラッグ可能範囲の限界値まで行ってしまったらドラッグ出来なくなる挙動を直す為
		subsectionScrollView.transform.localPosition = new Vector3(0, -12, 0);
		//画面のマスク部分の位置を調整。なぜか-12の位置に毎回「初期位置」が移るので補正
		subsectionScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, 27);
		//マスク部分のリセットポジション
		if(container != null)
			Destroy(container);
		subSectionList.Clear();
		int iter = 0;
		float delay = 0f;
		TweenPosition tween = null;
		container = Instantiate(objectBox) as GameObject;
		Transform containerTran = container.transform;
		container.transform.parent = subsectionScrollView.transform;
		container.name = "Container";
		containerTran.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		containerTran.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		//リセットする為、容器を作成
		tweenBarrier.SetActive(true);
		// Rows follow getOpenedSections order, highest section number first.
		for(int count = 0; count < getOpenedSections(_chapterID).Count; count++){
			bool containsFlag = false;
			StoryOpenData data = new StoryOpenData();
			StoryOpenData forTween = null;
			//data保管の為の型を作成
			if(storyOpenDataList.Count != 0){
				for(int j = 0; j < storyOpenDataList.Count; j++){
					if(storyOpenDataList[j].section_title == getOpenedSections(_chapterID)[count].Title){
						//openDataの中にFor文回していたsubSectio名と一致したものがあったら
						containsFlag = true;
						data = storyOpenDataList[j];
						// A saved section that is now cleared loses its effect flag; this changes
						// the entry held in storyOpenDataList.
						if(getOpenedSections(_chapterID)[count].Cleared){
							data.effect_flag = false;
						}
						break;
					}
				}
			}
			//もし含まれてなかったら入る処理
			if(!containsFlag){
				data.section_title = getOpenedSections(_chapterID)[count].Title;
				//なかった場合保管され無いので保管専用のデータを作る
				data.effect_flag = true;
				data.new_flag = true;
				forTween = data;
			}
			//強制的にnewフラグ以下を上書きする。openDataにsubSectioに該当するデータがなかった場合
			if(subsectionBaseObject != null){
				GameObject childSubSection = Instantiate(subsectionBaseObject) as GameObject;
				childSubSection.GetComponent<SubSectionListContent>().SetSubSectionData(getOpenedSections(_chapterID)[count], data);
				Transform childSecTran = childSubSection.transform;
				childSecTran.parent = container.transform;
				childSecTran.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				TweenPosition subTween = childSubSection.GetComponent<TweenPosition>();
				// New rows start at x = -1024; row 1 starts at y = -1160 and drops to y = -160.
				if(data.effect_flag && forTween != null){
					subTween.from = new Vector3(-1024, -(iter * heightInterval) - 1000, 0);
					subTween.to = new Vector3(-1024, -(iter * heightInterval), 0);
					tween = subTween;
					StoryOpenData tempData = new StoryOpenData();
					tempData.section_title = forTween.section_title;
					tempData.new_flag = true;
					tempData.effect_flag = true;
					tempTweenList.Add(tween);
					tempStoryOpenData.Add(tempData);
				}else{
					subTween.from = new Vector3(0, -(iter * heightInterval) - 1000, 0);
					subTween.to = new Vector3(0, -(iter * heightInterval), 0);
				}
				subSectionList.Add(childSubSection);
				//トゥイーンpositionに値を入れ、動きだけなのでここでresetToBeginningする必要はない
				delay += listDelayTime;
				subTween.delay = delay;
				subTween.duration = 0.3f;
				subTween.PlayForward();
				// With no new rows, the last row's finish releases the barrier; otherwise
				// TweenNewData sets the release.
				if(tempTweenList.Count == 0 && count == getOpenedSections(_chapterID).Count - 1){
					subTween.SetOnFinished(new EventDelegate.Callback(this.BarrierRelease));
				}
				iter ++;
			}
		}
		//一回動きが終わったら保存からやり直した保管を行う
		if(tempTweenList.Count != 0){
			TweenNewData();
		}
	}
	//ここはNewがついている時だけ呼ばれる

	private void TweenNewData(){
		for(int i = 0; i < tempTweenList.Count; i++){
			SubSectionListContent subContent = tempTweenList[i].gameObject.GetComponent<SubSectionListContent>();
			SoundManager.PlaySEWithSeNo(SeNo.OpenStory, 0F);
			subContent.BoosterSetUp();
			tempTweenList[i].ResetToBeginning();
			float delay = 0.1f;
			tempTweenList[i].duration = 0.6f;
			tempTweenList[i].from = new Vector3(-1024, tempTweenList[i].to.y, 0.0f);
			tempTweenList[i].to = new Vector3(0, tempTweenList[i].to.y, 0.0f);
			tempTweenList[i].delay = delay;
			tempTweenList[i].PlayForward();
			// Cleared before saving so the saved entry carries no effect flag.
			tempStoryOpenData[i].effect_flag = false;
			if(!storyOpenDataList.Contains(tempStoryOpenData[i]))
				storyOpenDataList.Add(tempStoryOpenData[i]);
			if(i == tempTweenList.Count - 1){
				// The last new row's finish releases both barriers.
				tempTweenList[i].SetOnFinished(new EventDelegate.Callback(BarrierRelease));
			}
		}
		List<StoryOpenData> saveData = storyOpenDataList;
		ModelManager.MenuDataModel.SaveData("StoryOpenData", ref saveData);
	}

	//tween後、できなくなってるのを解除する
	private void BarrierRelease(){
		tweenBarrier.SetActive(false);
		chapterTweenBarrier.SetActive(false);
	}

	public void ChapterBarrierRelease(){
		chapterTweenBarrier.SetActive(false);
	}

	//外部から参照できるStoryOpenDataを返すだけのメソッド
	public List<StoryOpenData> GetStoryOpenList(){
		return storyOpenDataList;
	}

	/// <summary>
	/// Cleared first so that repeated loads do not pile up entries.
	/// </summary>
	private void LoadStoryOpenDataList(){
		storyOpenDataList.Clear();
		if(ModelManager.MenuDataModel.LoadData("StoryOpenData", ref storyOpenDataList)){
			Debug.Log("FinishLoad ********** ");
		}
	}

    /// <summary>
    /// Removes all three saved open-data files; CreateStoryOpenData rebuilds them when any is
    /// missing.
    /// </summary>
    public static void DeleteStoryOpenData(){
		ModelManager.MenuDataModel.DeleteSaveData("StoryOpenData");
		ModelManager.MenuDataModel.DeleteSaveData("SubStoryOpenData");
		ModelManager.MenuDataModel.DeleteSaveData("SideStoryOpenData");
	}

	/// <summary>
	/// Returns at once only when all three files exist; otherwise rebuilds all three from the
	/// server's quests and scenarios.
	/// </summary>
	public static IEnumerator CreateStoryOpenData(){
		if(ModelManager.MenuDataModel.ExistFile("StoryOpenData") 
			&& ModelManager.MenuDataModel.ExistFile("SubStoryOpenData")
			&& ModelManager.MenuDataModel.ExistFile("SideStoryOpenData")){
			yield break;
		}
				
		UserQuestParam[]			quests		= new UserQuestParam[0];
		UserScenarioParam[]			scenarios	= new UserScenarioParam[0];
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetQuests((GetQuestsResponseParam res) => { quests = res.quests; }));
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetScenarios((res) => { scenarios = res.scenarios; }));

		// A set, so each section gets only one StoryOpenData entry however many quests and
		// scenarios it has.
		var sections                 = new HashSet<int>();
		var subStoryOpenData = new List<SubSectionOpenData>();
		var sideStoryOpenData = new List<SubStoryOpenData>();
		foreach(var quest in quests)
		{
			var mst_quest = ModelManager.MasterDataModel.GetMstQuest(quest.quest_id);
			if(mst_quest == null)
				continue;
			
			sections.Add(mst_quest.section);
			// Chapter 0 items go to the side-story list, all others to the sub-section list;
			// new_flag is set while the quest is uncleared or the scenario unread.
			if (mst_quest.chapter != 0) {
				subStoryOpenData.Add (
				new SubSectionOpenData{
					subsection_title = mst_quest.title,
					new_flag = !quest.clear_flag
				}
				);
			} else {
				sideStoryOpenData.Add(
					new SubStoryOpenData{
						subStoryTitle = mst_quest.title,
						new_flag = !quest.clear_flag
					}
				);
			}
		}
		foreach(var scenario in scenarios)
		{
			var mst_scenario = ModelManager.MasterDataModel.GetMstScenario(scenario.scenario_id);
			if(mst_scenario == null)
				continue;
			
			sections.Add(mst_scenario.section);
			if (mst_scenario.chapter != 0) {
				subStoryOpenData.Add(
				new SubSectionOpenData{
					subsection_title = mst_scenario.title,
					new_flag = !scenario.read_flag
				});
			} else {
				sideStoryOpenData.Add(
					new SubStoryOpenData{
						subStoryTitle = mst_scenario.title,
						new_flag = !scenario.read_flag
					}
				);
			}
		}
		
		var storyOpenData = new List<StoryOpenData>();
		foreach(int section in sections)
		{
			var mst_story = ModelManager.MasterDataModel.GetMstStory(section);
			if(mst_story == null)
				continue;
			// Only the section name is set here; the flags keep their default values.
			storyOpenData.Add(
					new StoryOpenData{
					section_title = mst_story.name
				}
			);
		}	
		ModelManager.MenuDataModel.SaveData("StoryOpenData", ref storyOpenData);
		ModelManager.MenuDataModel.SaveData("SubStoryOpenData", ref subStoryOpenData);
		ModelManager.MenuDataModel.SaveData("SideStoryOpenData", ref sideStoryOpenData);
	}

	/// <summary>
	/// True when any loaded quest or scenario has master data in the given section; a null array
	/// counts as none.
	/// </summary>
	private bool containsStory(int section){
		return (quests != null && quests.FirstOrDefault(x => {
			var mst = ModelManager.MasterDataModel.GetMstQuest(x.quest_id);
			return mst != null && mst.section == section;
		}) != null) || (scenarios != null && scenarios.FirstOrDefault(x =>{
			var mst = ModelManager.MasterDataModel.GetMstScenario(x.scenario_id);
			return mst != null && mst.section == section;
		}) != null);
	}

	/// <summary>
	/// Moves the label left by MovePower units per second and jumps it back to x = 600 once it
	/// passes EndTextPositionX; with MovePower 100 and a 0.02s frame it moves 2 units.
	/// </summary>
	private void MoveText(){
		if (_NavigateLabelTrans.localPosition.x > EndTextPositionX) {
			_NavigateLabelTrans.localPosition -= new Vector3(MovePower * Time.deltaTime, 0, 0);
		} else {
			_NavigateLabelTrans.localPosition = new Vector3(StartTextPositionX, 0, 0);
		}
	}

    /// <summary>
    /// Plays the decide sound and opens DungeonListMenu with an empty initializer.
    /// </summary>
    public static void OnClickDungeonButton(int num)
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f);
        UIManager.NextScene("DungeonListMenu", true, false, NextSceneInitialize);
    }


    /// <summary>
    /// The section, data and current chapter are passed to DungeonListMenu's static members before
    /// the scene switch.
    /// </summary>
    public void OnClickSubSectionButton(int section, StorySectionData storyData){
		sectionID = section;
		storySectionData = storyData;
		DungeonListMenu.NewInitializeMenu(sectionID, chapterNum);
		DungeonListMenu.GetStorySectionData(storySectionData);
		Debug.Log("PrevChapterNum ********* " + prevChapterNum);
		UIManager.NextScene("DungeonListMenu", true, false, null);
		//なぜか後に遷移した情報が入る処理をここでも飛ばしているので、一旦ここで引数省いている。
	}

	public void OnClickEventButton(){
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f);
		UIManager.NextScene("EventListMenu", true, false);
	}

	public void OnClickTreasureMapButton(){
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f);
		UIManager.NextScene("TreasuremapMenu", true, false);
	}

	private static void NextSceneInitialize(UIBase menu){
	}

	private void NewNextSceneInitialize(UIBase menu){
		Debug.Log("GO to NextScene **** " + sectionID + " **** " + chapterNum);
	}

	//サンプルデータ
	public void OnClickTreasureMap(){
		Debug.Log("Click TreasureMap");
	}

	public void OpenStory(){
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f);
		StartCoroutine(COpenStory());
	}

	/// <summary>
	/// Masks input during the request, then reopens this menu and builds the section list on the
	/// new instance.
	/// </summary>
	public IEnumerator COpenStory(){
		UIManager.ConnectingMask(true);
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.OpenStory((OpenStoryResponseParam res) => {}));
		UIManager.ConnectingMask(false);
		UIManager.NextScene("DungeonMenu", true, false, (menu) => CallBack(menu));
	}

	private void CallBack(UIBase menu){
		menu.GetComponent<DungeonMenu>().CreateSection();
	}

	/// <summary>
	/// Set as the footer Back button callback in OnOpenUI.
	/// </summary>
	public void SetReturnScene(){
		Debug.Log("CallBack");
		UIManager.PrevScene("QuestTopMenu");
	}

	/// <summary>
	/// Groups quests and scenarios with IDs from 10,000,000 up to 29,999,999 by chapter and
	/// section; 30,000,000 is skipped. Both arrays must be loaded first.
	/// </summary>
	private void createStoryTree()
	{
		storyTree = new Dictionary<int, Dictionary<int, List<StoryHolder>>>();

		foreach( var quest in quests )
		{
			if( quest.quest_id < 10*1000*1000 || 30*1000*1000 <= quest.quest_id )
				continue;
			
			MstQuest mst = ModelManager.MasterDataModel.GetMstQuest(quest.quest_id);
			if( mst == null )
				continue;
			
			if( !storyTree.ContainsKey(mst.chapter) )
				storyTree[mst.chapter] = new Dictionary<int, List<StoryHolder>>();
			if( !storyTree[mst.chapter].ContainsKey(mst.section) )
				storyTree[mst.chapter][mst.section] = new List<StoryHolder>();
			
			// Items with no master data are skipped, so they never open a chapter or section.
			storyTree[mst.chapter][mst.section].Add(new StoryQuestHolder(mst));
		}
		
		foreach( var scenario in scenarios )
		{
			if( scenario.scenario_id < 10*1000*1000 || 30*1000*1000 <= scenario.scenario_id )
				continue;
			
			MstScenario mst = ModelManager.MasterDataModel.GetMstScenario(scenario.scenario_id);
			if (mst == null)
				continue;
			
			if( !storyTree.ContainsKey(mst.chapter) )
				storyTree[mst.chapter] = new Dictionary<int, List<StoryHolder>>();
			if( !storyTree[mst.chapter].ContainsKey(mst.section) )
				storyTree[mst.chapter][mst.section] = new List<StoryHolder>();
			
			storyTree[mst.chapter][mst.section].Add(new StoryScenarioHolder(mst));
		}
		
		foreach(var iterChapter in storyTree) {
			foreach(var iterSection in iterChapter.Value) {
				// Sorts each section's items by SubSection, highest first.
				iterSection.Value.Sort((x, y) => { 
					if(x.SubSection < y.SubSection) return 1;
					if(y.SubSection < x.SubSection) return -1;
					return 0;});
			}
		}
	}

	/// <summary>
	/// Ascending chapter numbers; CreateList places them in this order.
	/// </summary>
	public List<int> getOpenedChapters()
	{
		var chapters = ((IEnumerable<int>)storyTree.Keys).ToList();
		chapters.Sort(); // Keyが昇順に並び変わった
		return chapters;
	}
	
	/// <summary>
	/// Returns an empty list for an unknown chapter. A section counts as cleared only when every
	/// master story in it has a cleared quest or a read scenario; a story with neither counts as
	/// uncleared, and a section with no master stories counts as cleared.
	/// </summary>
	public List<StorySectionData> getOpenedSections(int chapter)
	{
		Dictionary<int, List<StoryHolder>> sectionDic = null;
		if( !storyTree.TryGetValue(chapter, out sectionDic) )
			return new List<StorySectionData>();
		
		List<StorySectionData> ret = new List<StorySectionData>();
		foreach( var kv in sectionDic )
		{
			bool cleared = true;
			foreach( var story in ModelManager.MasterDataModel.GetStoriesBySection( kv.Key ) )
			{
				if (story.Quest != null)
				{
					var targetQuest = quests.FirstOrDefault((x) => x.quest_id == story.ID);
					if (targetQuest == null || !targetQuest.clear_flag)
					{
						cleared = false;
						break;
					}
				}
				else if (story.Scenario != null)
				{
					var targetScenario = scenarios.FirstOrDefault((x) => x.scenario_id == story.ID);
					if (targetScenario == null || !targetScenario.read_flag)
					{
						cleared = false;
						break;
					}
				}
				else
				{
					cleared = false;
					break;
				}
			}
			
			MstStory section = ModelManager.MasterDataModel.GetMstStory(kv.Key);
			ret.Add(new StorySectionData{ Section = kv.Key, Title = section.name, Cleared = cleared });
		}
		
		// Highest section number first, so sections 1001 and 1003 are listed as 1003, 1001.
		ret.Sort((x, y) => { 
			if(x.Section < y.Section) return 1;
			if(y.Section < x.Section) return -1;
			return 0;});
		return ret;
	}
}
