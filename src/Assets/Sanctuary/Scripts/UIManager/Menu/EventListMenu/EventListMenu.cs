/*
 * Builds the event menu. When it opens, it fetches event quests, the player's quests and game
 * friends through ModelManager coroutines, one after another. It then picks a starting tab and
 * fills the event scroll view. Three tabs sit on a slider centered by tabCenterChild. Update
 * watches which tab is centered and builds that tab's list when the centered tab changes, and
 * EventListTab buttons call the same Create methods directly. Each Create method replaces one
 * shared container with fresh rows that slide up in turn, while two barrier objects block taps
 * until an animation or a timer clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventListMenu : UIBase
{
	#region Serialize
	[SerializeField] private GameObject eventListBaseObject;
	[SerializeField] private UIScrollView tabScrollView;
	[SerializeField] private UIScrollView eventScrollView;
	[SerializeField] private UICenterOnChild tabCenterChild;
	[SerializeField] private GameObject objectBox;
	[SerializeField] private GameObject tweenBarrier;
	[SerializeField] public GameObject tabBarrier;

	[SerializeField] private Transform[] tabSliderObject;
	#endregion

	#region Property
	/// <summary>
	/// Tab that Update saw centered last frame; a list is rebuilt only when the centered tab's name
	/// differs from this one.
	/// </summary>
	[HideInInspector] public GameObject prevCenterObject;
	private Dictionary<int, UserQuestParam> quests;
	private EventQuestParam[] eventQuests = new EventQuestParam[0];
	private OtherUserParam[] friends;
	private MstDungeon mst_DungeonData;
	/// <summary>
	/// Cleared while the tab slider is dragged and set once a list is built, so one settle on a new
	/// tab builds at most one list.
	/// </summary>
	private bool createListOnce;
	/// <summary>
	/// Becomes true the first time Update finds the centered tab unchanged; only rebuilds after
	/// that play the select sound.
	/// </summary>
	private bool isSliderSoundStart = false;
	/// <summary>
	/// Keeps Update from reacting to the slider until InitMenu has built the first list.
	/// </summary>
	private bool isEventCreateFinish = false;

	/// <summary>
	/// Vertical spacing of rows in the in-session and friend lists: row 3 comes to rest at y = -540
	/// and starts its slide at -1540.
	/// </summary>
	private int heightInterval = 180;
	/// <summary>
	/// Spacing for limited-event rows, which are taller: row 2 rests at y = -560 and starts at
	/// -1560.
	/// </summary>
	private int limitedEventHeightInterval = 280;
	/// <summary>
	/// Each row's tween delay grows by this much, so the first row waits 0.1 s and the third waits
	/// 0.3 s.
	/// </summary>
	private float listDelayTime = 0.1f;
	/// <summary>
	/// Single parent of every row now shown; each Create method destroys it and makes a new one, so
	/// old rows go with it.
	/// </summary>
	private GameObject container;
	private TweenScale tabScaleObject;

	/// <summary>
	/// These tab names are compared with the GameObject name of the centered tab to decide which
	/// list to build.
	/// </summary>
	public static readonly string EventTab_InSession = "InSession";
	public static readonly string EventTab_LimitedEvent = "LimitedEvent";
	public static readonly string EventTab_Friend = "Friend";

	/// <summary>
	/// 0 = in-session, 1 = friend, 2 = limited; -1 until a list is first built. It is static so
	/// EventListTab can read it to ignore taps on the current tab.
	/// </summary>
	public static int tabNumBer = -1;
	/// <summary>
	/// Set at the end of each Create method to the tab it built.
	/// </summary>
	public static string prevSelectTabName;

	#endregion



	#region UIBaseMethod
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		SoundManager.PlayBGM(BgmNo.HOME);
		Initialized = true;

		//イベント
		eventQuests = new EventQuestParam[0];
		// Each fetch is yielded in turn, so InitMenu runs only after all three have returned.
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetEventQuests((res) => { eventQuests = res.events; }));

        yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetQuests((res) =>
        {
            // Indexed by quest_id; a later entry with the same id overwrites an earlier one.
            quests = new Dictionary<int, UserQuestParam>();
            foreach (var quest in res.quests)
            {
                quests[quest.quest_id] = quest;
            }
        }));

        //ゲームフレンド
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetFriends(new[] { FriendStatus.FRIEND }, (res) => { friends = res.friends; }));
		// Menu is built from the fetched data before the Back button is wired up.
		InitMenu();

		// Footer Back button calls SetReturnScene by name on this object.
		UIManager.SetButtonCallback(FooterBase.FooterButtonEnum.Back, gameObject, "SetReturnScene");

		yield break;
	}

	/// <summary>
	/// Opens on the limited-event tab (slider index 2) when at least one event is limitTime,
	/// otherwise on the in-session tab (index 0).
	/// </summary>
	void InitMenu()
	{

			bool isLimited = false; //期間限定ステージあり
			for(int i=0;i<eventQuests.Length;i++)
			{
				if(eventQuests[i].type==(int)MstDungeon.EventType.limitTime) //限定
				{
					isLimited = true;
					break;
				}
			}

			if(isLimited)
			{
				tabCenterChild.CenterOn(tabSliderObject[2]);
				// Recording this tab as already centered stops the first Update from building the
				// same list a second time.
				prevCenterObject = tabSliderObject[2].gameObject;
				tabScaleObject = tabSliderObject[2].GetComponent<TweenScale>();
				tabScaleObject.PlayForward();
				MoveCenter(tabSliderObject[2].transform);
				CreateLimitedEventList();
			}
			else
			{
				tabCenterChild.CenterOn(tabSliderObject[0]);
				prevCenterObject = tabSliderObject[0].gameObject;
				tabScaleObject = tabSliderObject[0].GetComponent<TweenScale>();
				tabScaleObject.PlayForward();
				MoveCenter(tabSliderObject[0].transform);
				CreateInsessionList();
			}


		// Only from here on may Update respond to the tab slider.
		isEventCreateFinish = true;
	}

	public override IEnumerator OnCloseUI()
	{
		base.OnCloseUI();
		Initialized = false;
		// Drops the footer Back button when the menu closes.
		UIManager.FooterController(false, FooterBase.FooterState.BackDelete);
		yield break;
	}
	#endregion

	#region Override
	protected override void Start()
	{
	}

	/// <summary>
	/// While the slider is dragged, the current tab shrinks back and createListOnce is cleared.
	/// Once the slider rests on a tab, that tab grows, and if it is a different tab from last
	/// frame, its list is built once.
	/// </summary>
	protected override void Update()
	{
		if(tabScrollView.isDragging)
		{
			tabScaleObject.PlayReverse();
			createListOnce = false;
		}
		else if (tabCenterChild.centeredObject != null && isEventCreateFinish )
		{
			// Stays true only when the centered tab has changed since last frame.
			bool touchMoveingFlag = true;

			var centerObj = tabCenterChild.centeredObject;


            if (prevCenterObject != null && prevCenterObject.name == centerObj.name)
			{
				touchMoveingFlag = false;
				isSliderSoundStart = true;
			}

			// Whichever tab is now centered becomes the one that shrinks back on the next drag.
			tabScaleObject = centerObj.GetComponent<TweenScale>();
			tabScaleObject.PlayForward();


			if (!createListOnce && touchMoveingFlag)
			{
				if (isSliderSoundStart)
				{
					SoundManager.PlaySEWithSeNo(SeNo.Select);
				}
					
				createListOnce = true;
				// Tab taps stay blocked until the new list's tween finishes or TabBarrierRelease's
				// timer runs out.
				tabBarrier.SetActive(true);

				var centerName = centerObj.name;

				if (centerName == EventTab_InSession)
				{
					tabNumBer = 0;
					CreateInsessionList();
				}
				else if (centerName == EventTab_Friend)
				{
					tabNumBer = 1;
					CreateFriendList();
				}
				else if (centerName == EventTab_LimitedEvent)
				{
					tabNumBer = 2;
					CreateLimitedEventList();
				}
			}

			// Stored every resting frame so the next frame can compare against it.
			prevCenterObject = tabCenterChild.centeredObject;
       	}
    }

	#endregion

	#region Method

	/// <summary>
	/// インセッションタブがアクティブなら、イベントクエストのリストを、
	/// 非アクティブならそのゲームオブジェクトを破棄する。
	/// </summary>
	public void CreateInsessionList()
	{

		// tabNumBer is set first so EventListTab ignores repeat taps on this tab even when the
		// list is called from a button.
		tabNumBer = 0;

		//UIScrollViewのSingleTouchを初期化
		eventScrollView.currentMomentum = Vector3.zero;
		// Stopping momentum and any spring keeps the old scroll motion from moving the new list.
		SpringPanel springPanel = eventScrollView.GetComponent<SpringPanel>();
		if (springPanel != null)
			springPanel.enabled = false;

		//イベントスクロールの初期化
		eventScrollView.transform.localPosition = new Vector3(0, 0, 0);
		// Returns the scroll view to its origin so the new list starts at the top.
		eventScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, -15);

		//もし親オブジェクトが存在するなら破棄（タブ切り替え時部分）
		if(container!=null)
		 Destroy(container);

		int count = 0;
		float tweenDelayTimeCounter = 0;
		// New container comes from the objectBox prefab, placed under the scroll view at unit
		// scale and origin so row positions are relative to it.
		container = Instantiate(objectBox) as GameObject;
		Transform trans = container.transform;
		container.transform.parent = eventScrollView.transform;
		container.name = "Container";
		trans.localScale = new Vector3(1f, 1f, 1f);
		trans.localPosition = new Vector3(0, 0, 0);

		// Count of non-limitTime events; it decides both the empty-list timer and which row's
		// tween clears the barriers.
		int inSessionCount = eventQuests.Count(q => q.type != (int)MstDungeon.EventType.limitTime);

		//クエスト数が０ならリストをタップ不可にする。
		if (inSessionCount == 0)
		{
			// With no rows, no tween finishes to clear the tab barrier, so it is cleared after the
			// 1.1 s wait instead.
			StartCoroutine(TabBarrierRelease());
		}

		// Rows are built only while this tab is actually centered.
		if(tabCenterChild.centeredObject.name == "InSession")
		{
			tweenBarrier.SetActive(true);

			for(int i=0; i<eventQuests.Length;i++)
			{
				if(eventQuests[i].type != (int)MstDungeon.EventType.limitTime)
	            {
					GameObject buttonSectionClone = Instantiate(eventListBaseObject) as GameObject;
					buttonSectionClone.GetComponent<EventListMenuContent>().GetEventData(eventQuests[i]);
					Transform contentTrans = buttonSectionClone.transform;
					contentTrans.parent = container.transform;
					contentTrans.localScale = new Vector3(1, 1, 1);

					TweenPosition sectionTween = buttonSectionClone.GetComponent<TweenPosition>();
					// Row slides 1000 units up into place: count 2 goes from -1360 to -360.
					sectionTween.from = new Vector3(0, -(count * heightInterval) - 1000, 0);
					sectionTween.to = new Vector3(0, -(count * heightInterval), 0);

					tweenDelayTimeCounter += listDelayTime;
					sectionTween.delay = tweenDelayTimeCounter;
					sectionTween.duration = 0.3f;
					sectionTween.PlayForward();

					// With more than five rows, the barriers are cleared when the sixth row (count
					// 5) lands; otherwise when the last row lands. For example, 8 rows clear at
					// count 5 and 3 rows at count 2.
					if (inSessionCount > 5)
					{
						if (count == 5)
						{
							sectionTween.SetOnFinished(BarrierRelease);
						}
					}
					else
					{
						if (count == inSessionCount - 1)
						{
							sectionTween.SetOnFinished(BarrierRelease);
						}
					}

					count++;
				}
			}
		}

		prevSelectTabName = EventTab_InSession;
	}

	/// <summary>
	/// フレンドタブがアクティブなら、フレンドクエストのリストを、
	/// 非アクティブならそのゲームオブジェクトを破棄する。
	/// </summary>
	public void CreateFriendList()
	{

		tabNumBer = 1;

		//UIScrollViewのSingleTouchを初期化
		eventScrollView.currentMomentum = Vector3.zero;

		SpringPanel springPanel = eventScrollView.GetComponent<SpringPanel>();

		if (springPanel != null)
			springPanel.enabled = false;

		//もし親オブジェクトが存在するなら破棄（タブ切り替え時部分）
		if(container!=null)
		 Destroy(container);

		int count = 0;
		float tweenDelayTimeCounter = 0;
		container = Instantiate(objectBox) as GameObject;
		Transform trans = container.transform;
		container.transform.parent = eventScrollView.transform;
		container.name = "Container";
		trans.localScale = new Vector3(1f, 1f, 1f);
		trans.localPosition = new Vector3(0, 0, 0);

		// Maps every quest id inside the events to its quest and to the event that holds it. Null
		// quests and id 0 are skipped, and an id found in two events keeps the later event.
		Dictionary<int, EventQuestDataParam> dict = new Dictionary<int, EventQuestDataParam>();
		Dictionary<int, EventQuestParam> eventDict = new Dictionary<int, EventQuestParam>();
		foreach (var e in eventQuests)
		{
			if (e.quests == null)
				continue;
			foreach (var q in e.quests)
			{
				if (q == null || q.id == 0)
					continue;
				eventDict[q.id] = e;
				dict[q.id] = q;
			}
		}

		if (tabCenterChild.centeredObject.name == "Friend")
		{
			tweenBarrier.SetActive(true);

			//依頼が出ていない人は除く
			List<OtherUserParam> sendedFriends = new List<OtherUserParam>();
			// Keeps only friends with a non-empty room whose quest_id is one of the event quests
			// above.
			foreach (var friend in friends)
			{
				var roomId = friend.room;
				var questId = friend.quest_id;
				if (string.IsNullOrEmpty(roomId))
				{
					continue;
				}
				EventQuestDataParam q = null;
				if (!dict.TryGetValue(questId, out q))
				{
					continue;
				}
				sendedFriends.Add(friend);
			}

			if (sendedFriends.Count == 0)
			{
				StartCoroutine(TabBarrierRelease());
			}

			for (int i = 0; i < sendedFriends.Count; i++)
			{
				var friend = sendedFriends[i];
				var questId = friend.quest_id;
				// Present because the filter above checked dict, and both dictionaries are filled
				// together.
				var e = eventDict[questId];
				GameObject buttonSectionClone = Instantiate(eventListBaseObject) as GameObject;
				buttonSectionClone.GetComponent<EventListMenuContent>().GetEventDataForFriend(friend, e, questId);
				Transform contentTrans = buttonSectionClone.transform;
				contentTrans.parent = container.transform;
				contentTrans.localScale = new Vector3(1, 1, 1);

				TweenPosition sectionTween = buttonSectionClone.GetComponent<TweenPosition>();
				sectionTween.from = new Vector3(0, -(count * heightInterval) - 1000, 0);
				sectionTween.to = new Vector3(0, -(count * heightInterval), 0);

				tweenDelayTimeCounter += listDelayTime;
				sectionTween.delay = tweenDelayTimeCounter;
				sectionTween.duration = 0.3f;
				sectionTween.PlayForward();

				// Barriers clear when the last friend row lands.
				if (i == sendedFriends.Count - 1)
					sectionTween.SetOnFinished(BarrierRelease);

				count++;
			}
		}
		prevSelectTabName = EventTab_Friend;
	}

	/// <summary>
	/// 期間限定イベントタブがアクティブなら、イベントクエストのリストを、
	/// 非アクティブならそのゲームオブジェクトを破棄する。
	/// </summary>
	public void CreateLimitedEventList()
	{

		// tabNumBer is set first so EventListTab ignores repeat taps on this tab.
		tabNumBer = 2;

		//UIScrollViewのSingleTouchを初期化
		eventScrollView.currentMomentum = Vector3.zero;

		SpringPanel springPanel = eventScrollView.GetComponent<SpringPanel>();

		if (springPanel != null)
			springPanel.enabled = false;

		//もし親オブジェクトが存在するなら破棄（タブ切り替え時部分）
		if(container!=null)
		 Destroy(container);


		int count = 0;
		float tweenDelayTimeCounter = 0;
		container = Instantiate(objectBox) as GameObject;
		Transform trans = container.transform;
		container.transform.parent = eventScrollView.transform;
		container.name = "Container";
		trans.localScale = new Vector3(1f, 1f, 1f);
		trans.localPosition = new Vector3(0, 0, 0);

		//クエスト数が０ならリストをタップ不可にする。
		if (eventQuests.Length == 0)
		{
			StartCoroutine(TabBarrierRelease());
		}

		if(tabCenterChild.centeredObject.name == "LimitedEvent")
		{
			tweenBarrier.SetActive(true);

			var limitedEvents = new List<EventQuestParam>(); //期間限定イベントを格納するList

			//期間限定イベントを格納
			for(int i=0; i<eventQuests.Length;i++)
			{
				if(eventQuests[i].type == (int)MstDungeon.EventType.limitTime)
				{
					limitedEvents.Add(eventQuests[i]);
				}
			}
			// Set before the early return so the tab name is recorded even when the list is empty.
			prevSelectTabName = EventTab_LimitedEvent;
			int limitedEventCount = limitedEvents.Count;
			//期間限定イベントが存在しないなら、タブをタップ不可にする。
			if(limitedEventCount <= 0)
			{
				StartCoroutine(TabBarrierRelease());
				Debug.Log("イベントなし");
				return;
			}

			for (int i = 0; i < limitedEventCount; i++)
			{
				GameObject limitedEventObject = Instantiate(eventListBaseObject) as GameObject;
				limitedEventObject.GetComponent<EventListMenuContent>().GetEventData(limitedEvents[i]);

				Transform contentTrans = limitedEventObject.transform;
				contentTrans.parent = container.transform;
				contentTrans.localScale = new Vector3(1, 1, 1);

				TweenPosition sectionTween = limitedEventObject.GetComponent<TweenPosition>();
				// Uses the taller spacing: count 1 slides from -1280 to -280.
				sectionTween.from = new Vector3(0, -(count * limitedEventHeightInterval) - 1000, 0);
				sectionTween.to = new Vector3(0, -(count * limitedEventHeightInterval), 0);

				tweenDelayTimeCounter += listDelayTime;
				sectionTween.delay = tweenDelayTimeCounter;
				sectionTween.duration = 0.3f;
				sectionTween.PlayForward();

				// Barriers clear when the last limited row lands.
				if (i == limitedEvents.Count - 1)
					sectionTween.SetOnFinished(BarrierRelease);

				count++;
			}
		}
	}

	//リストタップ不可解除
	private void BarrierRelease()
	{
		// Re-enables taps on both the list and the tabs; used as the finish callback of one row's
		// tween.
		tweenBarrier.SetActive(false);
		tabBarrier.SetActive(false);
	}

	private IEnumerator TabBarrierRelease()
	{
		// Fixed wait before freeing the tabs when a list has nothing to animate.
		yield return new WaitForSeconds(1.1f);
		tabBarrier.SetActive(false);
	}

	#endregion

	#region CallBackMethod
	public void SetReturnScene()
	{
		//フッターで戻るボタンを押した時
		UIManager.PrevScene("QuestTopMenu", true, null);
	}

	//タブ選択時
	public void MoveCenter(Transform trans)
	{
		tabCenterChild.CenterOn(trans);
	}

	//イベントリスト選択後
	public void OnClickEventListContent(MstDungeon dungeon)
	{

		// Dungeon id is passed for both id arguments, with an empty string for the third.
		mst_DungeonData = dungeon;

		DungeonChallengeMenu.InitMenu(mst_DungeonData.id, mst_DungeonData.id, string.Empty);
		UIManager.NextScene("DungeonChallengeMenu", true, false, (UIBase obj) =>
	    {
			return;
	    });
	}

	//メインストーリーボタン選択時
	public void OnClickMainStoryButton()
	{
	    SoundManager.PlaySEWithSeNo(SeNo.Decide);
	    // After DungeonMenu opens, the callback has it build its section.
	    UIManager.NextScene("DungeonMenu", true, false, (UIBase obj) =>
		{
			obj.GetComponent<DungeonMenu>().CreateSection();
			return;
		});
	}

	//宝の地図ボタン選択時
	public void OnClickTreasuremapButton()
	{
	    SoundManager.PlaySEWithSeNo(SeNo.Decide);
	    UIManager.NextScene("TreasuremapMenu", true, false, null);
	}

	#endregion
}
