/*
 * Builds and animates the scrolling list of quest and story rows for one story section, and hands
 * the player's pick on to the next scene. The section number arrives through the static
 * NewInitializeMenu before the menu opens. OnOpenUI then loads saved subsection-open data, fetches
 * characters, scenarios and quests in that order, and fills the quests and scenarios dictionaries
 * by ID. Next it computes the section's title and clear state and calls CreateNewDungeouList. That
 * method turns master story data into DungeonListData rows, clones a template row for each, and
 * staggers their slide-in tweens. A full-screen barrier stays up until a chosen row's tween
 * finishes. Clicking a row stores its IDs in static fields and opens either the adventure or the
 * challenge scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DungeonListMenu : UIBase
{
	[SerializeField] private UILabel DungeonName;
	[SerializeField] private GameObject[] ContentObj;
	[SerializeField] private UIScrollView ScrollView;
	[SerializeField] private UIPanel scrollViewPanel;
	[SerializeField] private GameObject ScrollBar;
	[SerializeField] private GameObject baseListObject;
	[SerializeField] private UILabel subSectionLabel;
	[SerializeField] private UILabel titleLabel;
	[SerializeField] private GameObject tweenBarrier;
	[SerializeField] private GameObject notEXObject;
	[SerializeField] private GameObject extraObject;

	/// <summary>
	/// One row of the list. The type field decides which scene a click opens and how much vertical
	/// space the row takes.
	/// </summary>
	public class DungeonListData
	{
		public const int TYPE_QUEST = 1;
		public const int TYPE_STORY = 2;

		public string sectionNum;
		public string name;
		/// <summary>
		/// createDungeonListData fills both floor and id with the same story ID, so the two fields
		/// carry equal values for every row it builds.
		/// </summary>
		public int floor;
		public int id;
		public bool isNew;
		public bool isClear;
		public int countNum;
		public int type;

		/// <summary>
		/// This overload leaves type at 0, which matches neither constant. Such a row gets no tween
		/// setup as the first row, and as a later row it is placed using the previous row's type.
		/// </summary>
		public DungeonListData(string sectionNum, string name, int floor, int id, int countNum, bool isNew = false, bool isClear = false)
		{
			this.sectionNum = sectionNum;
			this.name = name;
			this.floor = floor;
			this.id = id;
			this.isNew = isNew;
			this.isClear = isClear;
			this.countNum = countNum;
		}
	
		public DungeonListData(string sectionNum, string name, int floor, int id, int countNum, int type, bool isNew = false, bool isClear = false)
		{
			this.sectionNum = sectionNum;
			this.name = name;
			this.floor = floor;
			this.id = id;
			this.type = type;
			this.isNew = isNew;
			this.isClear = isClear;
			this.countNum = countNum;
		}
	}

	/// <summary>
	/// Saved per-subsection flags, keyed by subsection_title. The flags record whether a subsection
	/// has been shown as new and whether its slide-in effect still has to play. The list is loaded
	/// under "SubStoryOpenData" in OnOpenUI and saved back by TweenNewData.
	/// </summary>
	private List<SubSectionOpenData> subSectionOpenDataList = new List<SubSectionOpenData> ();
	private Dictionary <int, UserQuestParam> quests;
	private Dictionary <int, UserScenarioParam> scenarios;

	/// <summary>
	/// Vertical spacing in local units: 250 after a quest row and 120 after a story row.
	/// </summary>
	private int questInterval = 250;
	private int adventureInterval = 120;

	/// <summary>
	/// Static, so the last built list outlives the menu instance; CreateNewDungeouList clears it
	/// before each build.
	/// </summary>
	private static List<DungeonListData> DungeonList = new List<DungeonListData> ();
	private static int DungeonListID = 0;
	private static int DungeonListFloor = 0;
	private static int DungeonListType = 0;
	/// <summary>
	/// Set by NewInitializeMenu before the menu opens. Its last three digits are the chapter within
	/// the section, and 999 marks an extra section.
	/// </summary>
	private static int sectionNum;
	private static StorySectionData prevStorySectionData;
	/// <summary>
	/// Remembered across openings so the adventure scene can come back to the same chapter. Values
	/// 0 and -1 never overwrite it.
	/// </summary>
	private static int prevChapterNum = -1;
	private MstQuest mst_QuestData;
	private int[] characterLimits;
	private bool isExtra;

	/// <summary>
	/// Set from outside the menu. When a list is built with this set, the StoryClearPopUp overlay
	/// opens and the flag is reset to false.
	/// </summary>
	public static bool isCleard = false;

	public GameObject atlasObj;
	public GameObject staminaTextObj;
	public GameObject staminaObj;

	public static string[] nextRoomName;

	/// <summary>
	/// Coroutine run when the menu opens. Each server call is yielded in turn, so the quest and
	/// scenario dictionaries exist before the list is built from them.
	/// </summary>
	public override IEnumerator	OnOpenUI ()
	{
		base.OnOpenUI();

		SoundManager.PlayBGM (BgmNo.HOME);

		Initialized = true;

		// Cleared so a previous opening's data is not reused. createDungeonListData skips every
		// row while these are null.
		quests = null;
		scenarios = null;

		// When no saved data is found, subSectionOpenDataList stays as the empty list set by its
		// initializer.
		if (ModelManager.MenuDataModel.LoadData<List<SubSectionOpenData>> ("SubStoryOpenData", ref subSectionOpenDataList)) {
			Debug.Log ("LoadOpenDataFinish ********* " + subSectionOpenDataList.Count);
		}

		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetCharacters(
			ModelManager.UserDataModel.uParam.id, 
			ModelManager.UserDataModel.uParam.token, 
			(GetCharactersResponseParam res) => 
			{
				ModelManager.UserDataModel.uParam.characters = res.characters;
		}));
        yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetScenarios(
			(GetScenariosResponseParam res) => 
			{
				// Keyed by scenario_id; if two entries share an ID, the later one wins.
				scenarios = new Dictionary <int, UserScenarioParam> ();
				foreach (UserScenarioParam scenario in res.scenarios) {
					scenarios[scenario.scenario_id] = scenario;
				}
		}));
        yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetQuests(
			(GetQuestsResponseParam res) => 
			{

			quests = new Dictionary <int, UserQuestParam> ();
			foreach (UserQuestParam quest in res.quests) 
			{
				quests[quest.quest_id] = quest;
				}

				Debug.Log ("QuestDataNum ********* " + res.quests.Length);
		}));

		// The dictionaries' values are copied to arrays because getStorySectionData searches
		// arrays with FirstOrDefault.
		UserQuestParam [] questParam = new UserQuestParam [quests.Keys.Count];
		UserScenarioParam [] scenarioParam = new UserScenarioParam [scenarios.Keys.Count];

		quests.Values.CopyTo (questParam, 0);
		scenarios.Values.CopyTo (scenarioParam, 0);

		// Computes the title and cleared state for the current section; SetStoryData then shows
		// the title.
		prevStorySectionData = getStorySectionData (sectionNum, questParam, scenarioParam);
		GetStorySectionData (prevStorySectionData);
		SetStoryData (prevStorySectionData);
		CreateNewDungeouList ();

		// isExtra is set inside CreateNewDungeouList, so this toggle has to come after that call.
		if (isExtra) {
			notEXObject.SetActive (false);
			extraObject.SetActive (true);
		} else {
			notEXObject.SetActive (true);
			extraObject.SetActive (false);
		}


		// The footer Back button calls SetReturnScene on this object by method name.
		UIManager.SetButtonCallback(FooterBase.FooterButtonEnum.Back, gameObject, "SetReturnScene");
	}

	protected override void Start ()
	{
		base.Start ();

		nextRoomName = new string[40];
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	/// <summary>
	/// Builds the visible rows. Each row is cloned from baseListObject, filled through
	/// DungeonListMenuContent, and given a TweenPosition that slides it up 1000 units to its slot.
	/// The same if/else body repeats for each pair of row type and previous-row type; only the
	/// interval differs. The template is destroyed at the end, so this can run only once per menu
	/// instance.
	/// </summary>
	public void CreateNewDungeouList()
	{
		DungeonList.Clear ();

		Debug.Log ("SectionNum *** " + sectionNum);

		// For example, section 2999 gives 999 and marks the list as extra, while 1003 gives
		// chapter 3.
		int chapterNum = sectionNum % 1000;

		if (chapterNum == 999) {
			isExtra = true;
		}


		createDungeonListData (sectionNum, DungeonList);

		// The panel moves down 44 units and its clip offset moves up 44. The visible window stays
		// in place while the content goes back to its starting scroll position.
		ScrollView.transform.localPosition = new Vector3 (0, -44, 0);
		ScrollView.GetComponent<UIPanel> ().clipOffset = new Vector2 (0, 44);

		// count is the row index. preCount is the previous row's target y. prevType is the
		// previous row's type and picks which interval the next row moves down by.
		int count = 0;
		int preCount = 0;
		int prevType = 0;
		// With more than 5 rows, the sixth row (index 5) carries the barrier release and the clear
		// popup check. With fewer, the last row does.
		int dungeonListCountOne = 5;
		bool firstCountCheck = true;
		float currentDelayTime = 0f;
		float addDelayTime = 0.1f;

		TweenPosition newTween = null;

		GameObject newDungeonObj = null;

		SubSectionOpenData subSectionOpenData = new SubSectionOpenData();
		SubSectionOpenData tempSubSectionOpen = null;

		// The barrier blocks input while rows slide in. BarrierRelease hides it when the chosen
		// tween finishes.
		tweenBarrier.SetActive (true);

		for (int i = 0; i < DungeonList.Count; i++) 
		{
			bool existance = false;

			// The same SubSectionOpenData object is reused across rows unless a saved entry with a
			// matching title replaces it, so both flags are reset each pass.
			subSectionOpenData.effect_flag = false;
			subSectionOpenData.new_flag = false;

			if (subSectionOpenDataList.Count != 0) 
			{
				for (int j = 0; j < subSectionOpenDataList.Count; j++) 
				{
					if (subSectionOpenDataList [j].subsection_title == DungeonList [i].name) 
					{
						existance = true;
						subSectionOpenData = subSectionOpenDataList [j];
						break;
					}
				}
			}


			// Only the first row can become a brand-new subsection. It is marked new, flagged for
			// its entry effect, and remembered for TweenNewData.
			if (i == 0 && !existance) 
			{
				subSectionOpenData.subsection_title = DungeonList [i].name;
				subSectionOpenData.new_flag = true;
				subSectionOpenData.effect_flag = true;

				tempSubSectionOpen = subSectionOpenData;
			}


			GameObject obj = Instantiate (baseListObject) as GameObject;

			Transform t = obj.transform;
			t.parent = baseListObject.transform.parent;
			t.localScale = new Vector3 (1, 1, 1);

			obj.GetComponent<DungeonListMenuContent> ().SetListContentData (DungeonList [i], quests, subSectionOpenData);
			// Each clone is parked 1000 units below so it stays out of sight before its tween
			// runs.
			obj.transform.localPosition = new Vector3 (0, -1000, 0);

			// The first row is placed by its own type from y 0. Every later row is placed by the
			// previous row's type, offset from preCount.
			if (firstCountCheck) {
				if (DungeonList [i].type == DungeonListData.TYPE_QUEST) {
					TweenPosition tp = obj.GetComponent<TweenPosition> ();
					tp.ResetToBeginning ();

					if (subSectionOpenData.effect_flag) 
					{
						// A row flagged for the effect is placed at x -1024, off to the left, and
						// later slides in horizontally through TweenNewData.
						tp.from = new Vector3 (-1024, count * -questInterval - 1000, 0);
						tp.to = new Vector3 (-1024, count * -questInterval, 0);

						newTween = tp;
						newDungeonObj = obj;
					}
					else 
					{
						tp.from = new Vector3 (0, count * -questInterval - 1000, 0);
						tp.to = new Vector3 (0, count * -questInterval, 0);
					}

					// For the first row, count is 0, so preCount becomes 0.
					preCount = count * -questInterval;

					// Each row starts 0.1 s after the one before it, so row i waits 0.1 × (i + 1)
					// s.
					currentDelayTime += addDelayTime;
					tp.delay = currentDelayTime;
					tp.duration = 0.3f;
					// The tween is started and then rewound, so it plays from its start position
					// once its delay runs out.
					tp.PlayForward ();
					tp.ResetToBeginning ();

					if (DungeonList.Count > 5) {
						if (i == dungeonListCountOne) {

							// With no new subsection, this row's tween lowers the barrier.
							// Otherwise TweenNewData attaches the release to the new row's tween
							// instead.
							if (tempSubSectionOpen == null) {
								tp.SetOnFinished (new EventDelegate.Callback (BarrierRelease));

								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory + " *** " + StoryClearPopUp.isOpenCharacter);

								// The clear popup opens when any clear flag is set. Only this
								// menu's isCleard is reset here; the StoryClearPopUp flags are
								// left alone.
								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}
							} else {
								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if (isCleard) {
										isCleard = false;
									}
								}

								// newTween and newDungeonObj still point at the flagged first row,
								// because only rows with effect_flag overwrite them.
								TweenNewData (newTween, tempSubSectionOpen, newDungeonObj);
							}							
						}
					} else {
						if (i == DungeonList.Count - 1) {
							if (tempSubSectionOpen == null) {
									tp.SetOnFinished (new EventDelegate.Callback (BarrierRelease));

									Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

									if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter  || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
									{
										UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

										if(isCleard)
										{
											isCleard = false;
										}
									}
								}else {
									Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

									if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
									{
										UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

										if(isCleard)
										{
											isCleard = false;
										}
									}

									TweenNewData (newTween, tempSubSectionOpen, newDungeonObj);
								}							
						}
					}
				} else if (DungeonList [i].type == DungeonListData.TYPE_STORY) {
					// Same placement as the quest branch, but with the 120-unit story interval.
					TweenPosition tp = obj.GetComponent<TweenPosition> ();

					if (subSectionOpenData.effect_flag) 
					{						
						tp.from = new Vector3 (-1024, count * -adventureInterval - 1000, 0);
						tp.to = new Vector3 (-1024, count * -adventureInterval, 0);

						newTween = tp;
						newDungeonObj = obj;
					} 
					else {
						tp.from = new Vector3 (0, count * -adventureInterval - 1000, 0);
						tp.to = new Vector3 (0, count * -adventureInterval, 0);
					}

					preCount = count * -adventureInterval;

					currentDelayTime += addDelayTime;
					tp.delay = currentDelayTime;
					tp.duration = 0.3f;
					tp.PlayForward ();
					tp.ResetToBeginning ();

					if (DungeonList.Count > 5) {
						if (i == dungeonListCountOne) {
							if (tempSubSectionOpen == null) 
							{
								tp.SetOnFinished (new EventDelegate.Callback (BarrierRelease));

								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}
							} else {
								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}
								TweenNewData (newTween, tempSubSectionOpen, newDungeonObj);
							}
						}
					} else {
						if (i == DungeonList.Count - 1) {
							if (tempSubSectionOpen == null) {
								tp.SetOnFinished (new EventDelegate.Callback (BarrierRelease));

								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}
							} else {
								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}
								TweenNewData (newTween, tempSubSectionOpen, newDungeonObj);
							}
						}
					}
				}

				prevType = DungeonList [i].type;
				firstCountCheck = false;
			} else {
				// Rows after the first are spaced by the previous row's type. For example, quest,
				// story, quest land at y 0, -250 and -370.
				Debug.Log ("PrevType ****** " + prevType);

				if (prevType == DungeonListData.TYPE_QUEST) {
					TweenPosition tp = obj.GetComponent<TweenPosition> ();

					if (subSectionOpenData.effect_flag) 
					{
						// A quest row before this one moves it 250 below preCount.
						tp.from = new Vector3 (-1024, preCount - questInterval - 1000, 0);
						tp.to = new Vector3 (-1024, preCount - questInterval, 0);

						newTween = tp;
						newDungeonObj = obj;
					}
					else 
					{
						tp.from = new Vector3 (0, preCount - questInterval - 1000, 0);
						tp.to = new Vector3 (0, preCount - questInterval, 0);
					}

					// preCount and prevType are updated before the barrier checks, ready for the
					// next row.
					preCount = preCount - questInterval;
					prevType = DungeonList [i].type;

					currentDelayTime += addDelayTime;
					tp.delay = currentDelayTime;
					tp.duration = 0.3f;
					tp.PlayForward ();
					tp.ResetToBeginning ();

					if (DungeonList.Count > 5) {
						if (i == dungeonListCountOne) {
							if (tempSubSectionOpen == null) {
								tp.SetOnFinished (new EventDelegate.Callback (BarrierRelease));

								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}
							} else {
								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}

								TweenNewData (newTween, tempSubSectionOpen, newDungeonObj);
							}
						}
					} else {
						if (i == DungeonList.Count - 1) {
							if (tempSubSectionOpen == null) {

								tp.SetOnFinished (new EventDelegate.Callback (BarrierRelease));

								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}
							} else {
								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}
								TweenNewData (newTween, tempSubSectionOpen, newDungeonObj);
							}
						}
					}
				} else if (prevType == DungeonListData.TYPE_STORY) {
					TweenPosition tp = obj.GetComponent<TweenPosition> ();

					if (subSectionOpenData.effect_flag) 
					{
						// A story row before this one moves it 120 below preCount.
						tp.from = new Vector3 (-1024, preCount - adventureInterval - 1000, 0);
						tp.to = new Vector3 (-1024, preCount - adventureInterval, 0);

						newTween = tp;
						newDungeonObj = obj;
					}
					else 
					{
						tp.from = new Vector3 (0, preCount - adventureInterval - 1000, 0);
						tp.to = new Vector3 (0, preCount - adventureInterval, 0);
					}

					preCount = preCount - adventureInterval;
					prevType = DungeonList [i].type;

					currentDelayTime += addDelayTime;
					tp.delay = currentDelayTime;
					tp.duration = 0.3f;
					tp.PlayForward ();
					tp.ResetToBeginning ();

					if (DungeonList.Count > 5) {
						if (i == dungeonListCountOne) {

							if (tempSubSectionOpen == null) {
								tp.SetOnFinished (new EventDelegate.Callback (BarrierRelease));

								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}
							} else {
								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}

								TweenNewData (newTween, tempSubSectionOpen, newDungeonObj);
							}
						}
					} else {
						if (i == DungeonList.Count - 1) {
							if (tempSubSectionOpen == null) {

								tp.SetOnFinished (new EventDelegate.Callback (BarrierRelease));

								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}
							} else {
								Debug.Log ("Flags *** " + isCleard + " *** " + StoryClearPopUp.isOpenSubStory  + " *** " + StoryClearPopUp.isOpenCharacter);

								if (isCleard || StoryClearPopUp.isOpenSubStory  || StoryClearPopUp.isOpenCharacter || StoryClearPopUp.isChapterClear || StoryClearPopUp.isADVClear) 
								{
									UIManager.LoadOverlay ("StoryClearPopUp", "Overlay", null, false);

									if(isCleard)
									{
										isCleard = false;
									}
								}
								TweenNewData (newTween, tempSubSectionOpen, newDungeonObj);
							}
						}
					}
				}
			}

			// count is only used for the first row's position; later rows build on preCount.
			count++;
		}

		// The template row is removed once all clones exist; it is not instantiated again after
		// this.
		Destroy (baseListObject);
	}

	/// <summary>
	/// Plays the new-subsection entry effect. The row's tween is re-aimed to slide from x -1024 to
	/// 0 at y 0, the first row's slot. The subsection is then marked as seen but still new, the
	/// saved list is updated and saved, and the barrier is released when the slide ends.
	/// </summary>
	void TweenNewData(TweenPosition tp, SubSectionOpenData subSectionOpenData ,GameObject obj)
	{
		bool effectAlready = false;

		SoundManager.PlaySEWithSeNo (SeNo.NextPage);

		DungeonListMenuContent newContent = obj.GetComponent<DungeonListMenuContent> ();
		Debug.Log ("TP ********* " + tp + " *** " + subSectionOpenData.subsection_title);

		// Rewinding first drops the staggered settings from CreateNewDungeouList before new from,
		// to, duration and delay are set.
		tp.ResetToBeginning ();
		float currentTime = 0.1f;

		tp.duration = 0.6f;
		tp.from = new Vector3 (-1024, 0, 0);
		tp.to = new Vector3 (0, 0, 0);
		tp.delay = currentTime;
		tp.PlayForward ();

		// Clearing effect_flag stops the slide-in from replaying on the next opening, while
		// new_flag keeps the row marked new.
		subSectionOpenData.effect_flag = false;
		subSectionOpenData.new_flag = true;

		Debug.Log ("TweenObject ********* " + tp.gameObject.name);

		// Checks by title whether the subsection is already in the saved list, so it is not added
		// twice.
		if (subSectionOpenDataList.Count != 0) {
			for (int j = 0; j < subSectionOpenDataList.Count; j++) {
				if (subSectionOpenDataList [j].subsection_title == subSectionOpenData.subsection_title) {
					effectAlready = true;
					break;
				}
			}
		}

		Debug.Log ("EffectAlready ******* " + effectAlready + " *** " + subSectionOpenData.new_flag + " *** " + subSectionOpenData.effect_flag);

		if (!effectAlready) {
			subSectionOpenDataList.Add (subSectionOpenData);
		}

		// Barrier release is tied to the slower 0.6 s entry tween of the new row.
		tp.SetOnFinished (new EventDelegate.Callback (BarrierRelease));

		tp.ResetToBeginning ();
		newContent.BoosterSetUp ();

		// The list is saved only when it holds this entry. The loop overwrites the entry with the
		// same title, then the whole list is written under "SubStoryOpenData".
		if (subSectionOpenDataList.Contains (subSectionOpenData)) {
			for (int j = 0; j < subSectionOpenDataList.Count; j++) {
				if (subSectionOpenDataList [j].subsection_title == subSectionOpenData.subsection_title) {
					subSectionOpenDataList [j] = subSectionOpenData;	

					break;
				}
			}

			List<SubSectionOpenData> saveOpenData = subSectionOpenDataList;

			ModelManager.MenuDataModel.SaveData<List<SubSectionOpenData>> ("SubStoryOpenData", ref saveOpenData);
		}
	}

	/// <summary>
	/// Called as the OnFinished callback of whichever tween CreateNewDungeouList or TweenNewData
	/// picked.
	/// </summary>
	public void BarrierRelease()
	{
		tweenBarrier.SetActive (false);
	}

	public List<SubSectionOpenData> GetSubSectionOpenList()
	{
		return subSectionOpenDataList;
	}

	/// <summary>
	/// Appends rows for the section's stories to list, in reverse of master data order. A story is
	/// kept only when the server returned a user record with the same ID, which hides content the
	/// player has not unlocked.
	/// </summary>
	private void createDungeonListData(int section, List<DungeonListData> list)
	{
		List<StoryHolder> stories = ModelManager.MasterDataModel.GetStoriesBySection(section);
		stories.Reverse();

		foreach (var story in stories)
		{
			if (story.Quest != null)
			{
				if (quests == null || !quests.ContainsKey(story.ID)) 
				{
					continue;
				}

				// Normal sections label rows as chapter-subsection, for example section 1003,
				// subsection 2 gives "3-2". Extra sections (999) use the story's own Chapter field
				// instead.
				if (story.Section % 1000 != 999) {
					list.Add(
						new DungeonListData(string.Format("{0}-{1}", story.Section % 1000, story.SubSection), 
							story.Quest.title, story.ID, story.ID, 1, DungeonListData.TYPE_QUEST));
				} else {
					list.Add(
						new DungeonListData(string.Format("{0}-{1}", story.Chapter, story.SubSection), 
							story.Quest.title, story.ID, story.ID, 1, DungeonListData.TYPE_QUEST));
				}
			}
			else if (story.Scenario != null)
			{
				// Scenarios always use the chapter from the section number, including in extra
				// sections.
				if (scenarios == null || !scenarios.ContainsKey(story.ID))
				{
					continue;
				}

				list.Add(
					new DungeonListData(string.Format("{0}-{1}", story.Section % 1000, story.SubSection), 
						story.Scenario.title, story.ID, story.ID, 1, DungeonListData.TYPE_STORY));
			}
		}
	}

	/// <summary>
	/// Must be called before the menu opens, because OnOpenUI and CreateNewDungeouList read
	/// sectionNum.
	/// </summary>
	public static void NewInitializeMenu(int sectionID, int chapter)
	{
		sectionNum = sectionID;

		// 0 and -1 leave the stored chapter unchanged, so the previous chapter is kept for the
		// back navigation from the adventure scene.
		if (chapter != 0 && chapter != -1) {
			prevChapterNum = chapter;
		}
	}

	/// <summary>
	/// Only stores the given data as the current section data; other scenes can call it to set what
	/// SetStoryData shows.
	/// </summary>
	public static void GetStorySectionData(StorySectionData storyData)
	{
		prevStorySectionData = storyData;
	}

	/// <summary>
	/// Shows the section's number and title in the header. When storyData is null, the section data
	/// is rebuilt from the current quest and scenario lists.
	/// </summary>
	void SetStoryData(StorySectionData storyData)
	{
		UserQuestParam [] questParam = new UserQuestParam [quests.Keys.Count];
		UserScenarioParam [] scenarioParam = new UserScenarioParam [scenarios.Keys.Count];

		quests.Values.CopyTo (questParam, 0);
		scenarios.Values.CopyTo (scenarioParam, 0);

		if (storyData == null) {
			prevStorySectionData = getStorySectionData (sectionNum, questParam, scenarioParam);
		}

		// The number shown is the chapter part of the section, for example 3 for section 1003, set
		// inside fixed text.
		subSectionLabel.text = "第" + (prevStorySectionData.Section % 1000).ToString () + "話";
		titleLabel.text = prevStorySectionData.Title;
	}

	/// <summary>
	/// Given to UIManager.NextScene as the callback for the challenge scene. It logs the selection
	/// and looks up the user quest but changes no state.
	/// </summary>
	private void NextSceneInitialize(UIBase menu)
	{
		Debug.Log ("DungeonListID *** " + DungeonListID + " *** " + DungeonListFloor);

		UserQuestParam quest = null;
		if (quests.TryGetValue(DungeonListID, out quest))
		{
		}
	}

	/// <summary>
	/// Click handler for a row. It saves the selection in statics and branches on row type: story
	/// rows go to AdventurePartMenu, and all other rows go to DungeonChallengeMenu.
	/// </summary>
	public void NewOnClickDungeonListMenu(DungeonListData _data)
	{
		SoundManager.PlaySEWithSeNo (SeNo.Decide);

		// floor and id hold the same story ID for rows built here, so both statics end up equal.
		DungeonListID = _data.floor;
		DungeonListFloor = _data.id;
		DungeonListType = _data.type;

		mst_QuestData = ModelManager.MasterDataModel.GetMstQuest(_data.id);

		if (mst_QuestData != null) 
		{
			// A quest without a character limit gets an empty array. If no master quest is found
			// at all, characterLimits keeps whatever value it had.
			if (mst_QuestData.character_limit != null) {
				characterLimits = mst_QuestData.character_limit;
			} else {
				int [] emptyLimit = new int [0];
				characterLimits = emptyLimit;
			}
		}

		Debug.Log ("DungeonListFloor ******** " + DungeonListFloor + " *** " + DungeonListID + " *** " + DungeonListType);

		if (DungeonListType == DungeonListData.TYPE_STORY) 
		{
			AdventurePartMenu.changeClassData2 (DungeonListFloor, -1);

			// Passes the section, chapter and section data so the adventure scene can return to
			// this list.
			AdventurePartMenu.NewSetBackData (sectionNum, prevChapterNum, prevStorySectionData);

			UIManager.NextScene ("AdventurePartMenu", true, false);
		} else {
			// This local hides the static isCleard; here it only reflects the selected quest's
			// clear_flag.
			bool isCleard = false;

			UserQuestParam quest = null;
			if (quests.TryGetValue (DungeonListID, out quest)) {
				isCleard = quest.clear_flag;
			}

			DungeonChallengeMenu.InitMenu (DungeonListID, DungeonListFloor, string.Empty);
			// Cleared quests get no character limit; uncleared ones get the master quest's limits.
			DungeonChallengeMenu.GetPrevData (isCleard == true ? new int [0] : characterLimits);

			UIManager.NextScene ("DungeonChallengeMenu", true, false, NextSceneInitialize);
		}
	}

	/// <summary>
	/// Back button target set up in OnOpenUI; returns to DungeonMenu.
	/// </summary>
	public void SetReturnScene()
	{
		Debug.Log ("CallBack");
		UIManager.PrevScene("DungeonMenu", true, null);
	}

	/// <summary>
	/// Builds the header data for a section. Cleared is true only when every quest story has a
	/// cleared user quest and every scenario story has a read user scenario. A section with no
	/// stories counts as cleared.
	/// </summary>
	public StorySectionData getStorySectionData(int section, UserQuestParam[] quests, UserScenarioParam[] scenarios)
	{
		bool cleared = true;

		List<StoryHolder> stories = ModelManager.MasterDataModel.GetStoriesBySection(section);

		foreach (var story in stories)
		{
			if (story.Quest != null)
			{
				var quest = quests.FirstOrDefault(x => x.quest_id == story.ID);

				// A quest with no matching user record counts as not cleared. The loop stops at
				// the first failure because one is enough.
				if (quest == null || !quest.clear_flag)
				{
					cleared = false;
					break;
				}
			}
			else if (story.Scenario != null)
			{
				var scenario = scenarios.FirstOrDefault(x => x.scenario_id == story.ID);
				if (scenario == null || !scenario.read_flag)
				{
					cleared = false;
					break;
				}
			}
		}

		// If the master story is missing, Title is an empty string instead of null.
		var mstStory = ModelManager.MasterDataModel.GetMstStory(section);
		return new StorySectionData
		{
			Section = section,
			Title = mstStory != null ? mstStory.name : string.Empty,
			Cleared = cleared
		};
	}
}
