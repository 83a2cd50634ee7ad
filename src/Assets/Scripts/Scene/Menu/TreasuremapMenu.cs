/*
 * Drives a tabbed map-selection menu. On open it fetches event quests, map genres and rooms
 * through ModelManager coroutines, derives a friend subset from the rooms, then builds the first
 * list. Update watches which tab the tab scroll view has centered, enlarges that tab with a tween,
 * and rebuilds the list when the centered tab changes. Each of the three list builders destroys
 * the previous container, creates a fresh one under the map scroll view and slides rows up with
 * staggered delays. Two barrier objects block input while rows animate; a tween callback or a
 * timed coroutine clears them. Row and button clicks hand off to other scenes through UIManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class TreasuremapMenu : UIBase
{
	/*** UI ***/
	[SerializeField]
	private Transform[] tabSliderObject;
	[SerializeField]
	private UIScrollView tabScrollView;
	[SerializeField]
	private UIScrollView mapScrollView;
	[SerializeField]
	private UICenterOnChild tabCenterChild;
	[SerializeField]
	private GameObject mapListBaseObject;
	[SerializeField]
	private GameObject objectBox;
	[SerializeField]
	private GameObject tweenBarrier;
	[SerializeField]
	public GameObject tabBarrier;
	[SerializeField]
	private GameObject eventBadgeObj;
	private GameObject nowCenterObject;
	/// <summary>
	/// Last tab seen centered. TreasuremapTabContent overwrites it on tab clicks, and Update
	/// compares it by name to detect a tab change.
	/// </summary>
	public GameObject prevCenterObject;
	private TweenScale tabScaleObject;
	/// <summary>
	/// Set once a list has been built for the current centering and cleared while the tab strip is
	/// dragged, so Update builds at most one list each time the strip settles.
	/// </summary>
	private bool createListOnce;
	/// <summary>
	/// Root of the rows currently shown; every rebuild replaces it whole.
	/// </summary>
	private GameObject container;
	private MstDungeon mst_Dungeon;

	public static readonly string TreasureTab_MyMap = "MyMap";
	public static readonly string TreasureTab_Open = "Open";
	public static readonly string TreasureTab_Friend = "Friend";
	private bool isSliderSoundStart;

	/// <summary>
	/// Static, so it outlives this instance; TreasuremapTabContent reads it to skip rebuilding the
	/// list already shown.
	/// </summary>
	public static string prevSelectTabName;

	private List<MapGenreParam> mapGenreList = new List<MapGenreParam>();
	private List<UserRoomParam> roomList = new List<UserRoomParam>();
	private List<UserRoomParam> friendList = new List<UserRoomParam>();

	/// <summary>
	/// Vertical spacing between rows. Row j rests at y = -j*160 and starts 1000 below that; for
	/// example the third row (j = 2) moves from -1320 to -320.
	/// </summary>
	private int heightInterval = 160;
	/// <summary>
	/// Added to the delay once per row, so row i starts after (i+1)*0.1 seconds; for example the
	/// sixth row starts after 0.6 s.
	/// </summary>
	private float listDelayTime = 0.1f;
	
	/// <summary>
	/// Raises the open UI event.
	/// </summary>
	public override IEnumerator OnOpenUI ()
	{
		base.OnOpenUI ();
		Initialized = true;

		SoundManager.PlayBGM (BgmNo.HOME);
		// Any event of type 8 turns on the badge. The flag is set inside the callback and read
		// only after the coroutine has been yielded on.
		bool isDuringEventFlag = false;
		yield return ModelManager.SetCoroutine (ModelManager.MenuDataModel.GetEventQuests (
			(res)=>{
				for(int i = 0, max = res.events.Length; i < max; i++){
					if(res.events[i].type == 8){
						isDuringEventFlag = true;
						break;
					}
				}
			}
			));
		eventBadgeObj.SetActive (isDuringEventFlag);
		// Results are appended to the lists, not replacing them; InitMenu is what clears them.
		yield return ModelManager.SetCoroutine (ModelManager.MenuDataModel.GetMaps (
			(res) =>{
				foreach(MapGenreParam dataParm in res.map_info){
					mapGenreList.Add(dataParm);
				}
			}));
		yield return ModelManager.SetCoroutine (ModelManager.MenuDataModel.GetRooms (
			(res) => {
				for(int i=0,max = res.rooms.Length;i<max;i++){
					roomList.Add(res.rooms[i]);
				}
			}));
		// The friend list is filtered from roomList, so it must follow the room fetch. The MyMap
		// build that follows only adds rows if the MyMap tab is centered.
		CreateFriendList ();
		CreateMyMapList ();		
		UIManager.SetButtonCallback (FooterBase.FooterButtonEnum.Back, gameObject, "SetReturnScene");
	}

	/// <summary>
	/// Raises the close UI event.
	/// </summary>
	public override System.Collections.IEnumerator OnCloseUI ()
	{
		base.OnCloseUI ();
		Initialized = false;
		UIManager.FooterController (false, FooterBase.FooterState.BackDelete);
		yield break;
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		InitMenu ();
	}

	/// <summary>
	/// While the strip is dragged, the current tab shrinks and a new build is allowed. Once
	/// centering settles, the centered tab grows and its list is built only if its name differs
	/// from the previous tab.
	/// </summary>
	protected override void Update() {
		if (tabScrollView.isDragging)
		{
			tabScaleObject.PlayReverse();
			createListOnce = false;
		}
		else if (tabCenterChild.centeredObject != null) {
			var createList = true;
			var nextCenterObject = tabCenterChild.centeredObject;
			// When the centered tab is unchanged there is no rebuild, and later changes start
			// playing the select sound. Because InitMenu records the starting tab as previous, the
			// initial settle stays silent.
			if (prevCenterObject != null && prevCenterObject.name == nextCenterObject.name) {
				createList = false;
				isSliderSoundStart = true;
			}
			tabScaleObject = nextCenterObject.GetComponent<TweenScale>();
			tabScaleObject.PlayForward();
			if (!createListOnce && createList) {
				// Sound
				if (isSliderSoundStart) {
					SoundManager.PlaySEWithSeNo(SeNo.Select);
				}

				createListOnce = true;
				// Blocks tab input until the new rows finish; BarrierRelease or TabBarrierRelease
				// clears it.
				tabBarrier.SetActive(true);
				
				if (nextCenterObject.name == TreasureTab_MyMap)
				{
					CreateMyMapList();
				}
				else if (nextCenterObject.name == TreasureTab_Open)
				{
					CreateNowOpenMapList();
				}
				else if (nextCenterObject.name == TreasureTab_Friend)
				{
					CreateFriendMapList();
				}
			}
			prevCenterObject = tabCenterChild.centeredObject;
		}
	}
	
	public void SetReturnScene() {
		UIManager.PrevScene("QuestTopMenu");
	}
	
	private void InitMenu() {
		roomList.Clear();
		friendList.Clear();
		mapGenreList.Clear();

		// Starts centered on the second tab and records it as previous, so Update does not rebuild
		// for this initial centering.
		tabCenterChild.CenterOn(tabSliderObject[1]);
		prevCenterObject = tabSliderObject[1].gameObject;
		tabScaleObject = tabSliderObject[1].GetComponent<TweenScale>();
		tabScaleObject.PlayForward ();
	}

	private void CreateFriendList()
	{
		for (int i = 0; i < roomList.Count; i++) {
			if(roomList[i].user.status == FriendStatus.FRIEND){
				friendList.Add(roomList[i]);
			}
		}
	}

	public void MoveCenter(Transform trans)
	{
		tabCenterChild.CenterOn (trans);
	}

	/// <summary>
	/// Stops scroll momentum and the spring, then resets the scroll view position and clip offset
	/// to the top before rebuilding. The Open and Friend builders repeat these steps with their own
	/// lists.
	/// </summary>
	public void CreateMyMapList() {
		mapScrollView.currentMomentum = Vector3.zero;
		var springPanel = mapScrollView.GetComponent<SpringPanel>();
		if (springPanel != null)
			springPanel.enabled = false;
		mapScrollView.transform.localPosition = new Vector3(0f, -27, 0f);
		mapScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 37f);
		
		// Destroying the old container removes every previous row in one call.
		if(container != null)
			GameObject.Destroy (container);
		
		int j = 0;
		float delayTime = 0f;
		
		container = Instantiate (objectBox)as GameObject;
		Transform containerTrans = container.transform;
		container.transform.parent = mapScrollView.transform;
		container.name = "Container";
		containerTrans.localScale = new Vector3 (1, 1, 1);
		containerTrans.localPosition = new Vector3 (0, 0, 0);

		// With no rows there is no tween to call BarrierRelease, so the tab barrier is released on
		// a 1.1 s timer instead.
		if (mapGenreList.Count == 0) {
			StartCoroutine(TabBarrierRelease());
		}

		// Rows are added only when this tab is centered; otherwise the container stays empty, but
		// prevSelectTabName is still updated.
		if (tabCenterChild.centeredObject.name == "MyMap"){
			tweenBarrier.SetActive (true);
			
			for(int i = 0; i < mapGenreList.Count; i++){
				var obj = Instantiate (mapListBaseObject) as GameObject;
				obj.GetComponent<TreasuremapListContent>().GetMapData(mapGenreList[i]);
				Transform objTrans = obj.transform;
				objTrans.parent = container.transform;
				objTrans.localScale = new Vector3 (1, 1, 1);
				
				var tween = obj.GetComponent<TweenPosition>();
				tween.from = new Vector3(0, -(j * heightInterval) - 1000, 0);
				tween.to = new Vector3(0, -(j * heightInterval), 0);
				delayTime += listDelayTime;
				tween.delay = delayTime;
				tween.duration = 0.3f;
				tween.PlayForward();
				
				// BarrierRelease is hooked to the sixth row (i = 5) when there are more than five
				// rows, otherwise to the last row. With 8 rows it fires when row 5 lands, after
				// 0.6 + 0.3 = 0.9 s, while later rows are still moving.
				if(mapGenreList.Count > 5) {
					if (i == 5) {
						tween.SetOnFinished(new EventDelegate.Callback(BarrierRelease));
					}
				} else {
					if (i == mapGenreList.Count - 1) {
						tween.SetOnFinished(new EventDelegate.Callback(BarrierRelease));
					}
				}
				
				j++;
			}
		}
		
		prevSelectTabName = TreasureTab_MyMap;
	}

	/// <summary>
	/// Same steps as CreateMyMapList, but rows are filled from roomList via GetRoomData and need
	/// the Open tab centered.
	/// </summary>
	public void CreateNowOpenMapList() {
		mapScrollView.currentMomentum = Vector3.zero;
		var springPanel = mapScrollView.GetComponent<SpringPanel>();
		if (springPanel != null)
			springPanel.enabled = false;
		mapScrollView.transform.localPosition = new Vector3(0f, -27, 0f);
		mapScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 37f);
		
		if(container != null)
			GameObject.Destroy (container);
		
		int j = 0;
		float delayTime = 0f;
		
		container = Instantiate (objectBox)as GameObject;
		Transform containerTrans = container.transform;
		container.transform.parent = mapScrollView.transform;
		container.name = "Container";
		containerTrans.localScale = new Vector3 (1, 1, 1);
		containerTrans.localPosition = new Vector3 (0, 0, 0);

		if (roomList.Count == 0) {
			StartCoroutine(TabBarrierRelease());
		}

		if (tabCenterChild.centeredObject.name == "Open"){
			tweenBarrier.SetActive (true);
			
			for(int i = 0; i < roomList.Count; i++){
				var obj = Instantiate (mapListBaseObject) as GameObject;
				obj.GetComponent<TreasuremapListContent>().GetRoomData(roomList[i]);
				Transform objTrans = obj.transform;
				objTrans.parent = container.transform;
				objTrans.localScale = new Vector3 (1, 1, 1);
				
				var tween = obj.GetComponent<TweenPosition>();
				tween.from = new Vector3(0, -(j * heightInterval) - 1000, 0);
				tween.to = new Vector3(0, -(j * heightInterval), 0);
				delayTime += listDelayTime;
				tween.delay = delayTime;
				tween.duration = 0.3f;
				tween.PlayForward();
				
				if(roomList.Count > 5) {
					if (i == 5) {
						tween.SetOnFinished(new EventDelegate.Callback(BarrierRelease));
					}
				} else {
					if (i == roomList.Count - 1) {
						tween.SetOnFinished(new EventDelegate.Callback(BarrierRelease));
					}
				}
				
				j++;
			}
		}
		
		prevSelectTabName = TreasureTab_Open;
	}

	/// <summary>
	/// Same steps as CreateNowOpenMapList, but rows are filled from the friend subset and need the
	/// Friend tab centered.
	/// </summary>
	public void CreateFriendMapList() {
		mapScrollView.currentMomentum = Vector3.zero;
		var springPanel = mapScrollView.GetComponent<SpringPanel>();
		if (springPanel != null)
			springPanel.enabled = false;
		mapScrollView.transform.localPosition = new Vector3(0f, -27, 0f);
		mapScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 37f);
		
		if(container != null)
			GameObject.Destroy (container);
		
		int j = 0;
		float delayTime = 0f;
		
		container = Instantiate (objectBox)as GameObject;
		Transform containerTrans = container.transform;
		container.transform.parent = mapScrollView.transform;
		container.name = "Container";
		containerTrans.localScale = new Vector3 (1, 1, 1);
		containerTrans.localPosition = new Vector3 (0, 0, 0);

		if (friendList.Count == 0) {
			StartCoroutine(TabBarrierRelease());
		}

		if (tabCenterChild.centeredObject.name == "Friend"){
			tweenBarrier.SetActive (true);
			
			for(int i = 0; i < friendList.Count; i++){
				var obj = Instantiate (mapListBaseObject) as GameObject;
				obj.GetComponent<TreasuremapListContent>().GetRoomData(friendList[i]);
				Transform objTrans = obj.transform;
				objTrans.parent = container.transform;
				objTrans.localScale = new Vector3 (1, 1, 1);
				
				var tween = obj.GetComponent<TweenPosition>();
				tween.from = new Vector3(0, -(j * heightInterval) - 1000, 0);
				tween.to = new Vector3(0, -(j * heightInterval), 0);
				delayTime += listDelayTime;
				tween.delay = delayTime;
				tween.duration = 0.3f;
				tween.PlayForward();
				
				if(friendList.Count > 5) {
					if (i == 5) {
						tween.SetOnFinished(new EventDelegate.Callback(BarrierRelease));
					}
				} else {
					if (i == friendList.Count - 1) {
						tween.SetOnFinished(new EventDelegate.Callback(BarrierRelease));
					}
				}
				
				j++;
			}
		}

		prevSelectTabName = TreasureTab_Friend;
	}
	
	private void BarrierRelease() {
		tweenBarrier.SetActive (false);
		tabBarrier.SetActive (false);
	}
	
	/// <summary>
	/// Timed release of the tab barrier, used when a list is empty and no row tween exists to call
	/// BarrierRelease.
	/// </summary>
	private IEnumerator TabBarrierRelease() {
		yield return new WaitForSeconds (1.1f);
		tabBarrier.SetActive (false);
	}
	
	public void OnClickTreasureListContentForMyMap(MapGenreParam mapGenreData){
		DungeonDifficultyMenu.GetMapGenreData(mapGenreData);
		UIManager.NextScene("DungeonDifficultyMenu", true);
	}
	
	/// <summary>
	/// The dungeon id is passed for both of the first two arguments, and a null room name becomes
	/// an empty string.
	/// </summary>
	public void OnClickTreasureListContentForFriend(MstDungeon dungeon, string roomName, bool isClear){
		mst_Dungeon = dungeon;
		DungeonChallengeMenu.InitMenu(mst_Dungeon.id, mst_Dungeon.id, roomName != null ? roomName : string.Empty);
		UIManager.NextScene("DungeonChallengeMenu", true);
	}
	
	private void NextSceneInitialize(UIBase menu){}
	
	public void OnClickMainStoryButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		UIManager.NextScene ("DungeonMenu", true, false, MainStoryCallback);
	}

	/// <summary>
	/// Runs once the DungeonMenu scene is loaded, so that it can build its sections.
	/// </summary>
	private void MainStoryCallback(UIBase menu){
		menu.GetComponent<DungeonMenu>().CreateSection();
	}

	public void OnClickEventButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		UIManager.NextScene ("EventListMenu", true);
	}
}
