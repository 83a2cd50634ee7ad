/*
 * Screen listing difficulties for either one event quest or one map genre. The static setters
 * store that choice before the screen opens. OnOpenUI then fetches characters, the event list when
 * coming from home, and scenarios; scenarios with chapter 999 and section equal to homeEventID
 * become list holders. It then builds the matching list with staggered slide-in tweens. Update
 * refreshes the countdown every frame while an event is selected.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DungeonDifficultyMenu : UIBase
{
	/// <summary>
	/// Starts at -1; set by GetEventData or SetEventDataFromHome, and used to filter scenarios and
	/// to find the event after returning home.
	/// </summary>
	public static int homeEventID = -1;
	
	[SerializeField] GameObject difficultyListBase;
	[SerializeField] UILabel titleLabel;
	[SerializeField] UILabel timerLabel;
	[SerializeField] UISprite iconSprite;
	[SerializeField] GameObject timerObject;
	[SerializeField] GameObject tweenBarrier;
	[SerializeField] UIScrollView scrollView;
	/// <summary>
	/// Static so the choice made before the screen opens survives; GetEventData and GetMapGenreData
	/// each null the other selection.
	/// </summary>
	private static EventQuestParam eventQuestParam;
	private static MapGenreParam mapGenreParam;
	private static MstDungeon mst_DungeonData;
	private EventQuestParam[] eventQuests = new EventQuestParam[0];
	/// <summary>
	/// Read by OnOpenUI and reset at the end of its home branch, so it affects only one open.
	/// </summary>
	private static bool isFromHome;

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		SoundManager.PlayBGM(BgmNo.HOME,0,0.0f,1.0f,1.0f,0.0f,1.0f,0.0f);
		Initialized = true;

		yield return ModelManager.SetCoroutine(
			ModelManager.MenuDataModel.GetCharacters(
				ModelManager.UserDataModel.uParam.id,
				ModelManager.UserDataModel.uParam.token,
				(res) =>
				{
					ModelManager.UserDataModel.uParam.characters = res.characters;
				}));

		// Coming from home clears both selections, so only the home branch at the end of this
		// method builds the list, from homeEventID.
		if(isFromHome)
		{
			yield return ModelManager.SetCoroutine(
				ModelManager.MenuDataModel.GetEventQuests((res) =>
				                                          {
					 eventQuests = res.events;
				 }));
			eventQuestParam = null;
			mapGenreParam = null;
		}
		
		yield return ModelManager.SetCoroutine(
			ModelManager.MenuDataModel.GetScenarios((res) =>
			                                          {
					UserScenarioParam[] scenarios = res.scenarios;
					foreach(UserScenarioParam scenario in scenarios)
					{
						if(scenario.chapter == 999 && scenario.section == homeEventID)
						{
							storyHolderList.Add(new StoryScenarioHolder(scenario.scenario_id,scenario.read_flag));
						}
					}
			}));

		// The event and map branches run only when not from home; at most one selection is
		// non-null after the setters.
		if(eventQuestParam != null && !isFromHome)
		{
			timerObject.SetActive(true);
			SetLeftTime();
			CreateEventDifficultyList();
			titleLabel.text = eventQuestParam.name;
			this.titleLabel.transform.localPosition = new Vector3(0f,-8f,0f);
			SetMapIcon(eventQuestParam.quest_genre);
		}

		if(mapGenreParam != null && !isFromHome)
		{
			timerObject.SetActive(false);
			CreateMapDifficultyList();
			titleLabel.text = ModelManager.MasterDataModel.GetMstMapGenre(mapGenreParam.map_genre).name;
			SetMapIcon((int)ModelManager.MasterDataModel.GetMstMapGenre(mapGenreParam.map_genre).quest_genre);
			this.titleLabel.transform.localPosition = new Vector3(0f,0f,0f);
		}
		
		// ホームからイベントページに移動して戻ってきた時の動作
		if(eventQuestParam == null && mapGenreParam == null && isFromHome)
		{
			// Finds the event by id; if none matches, nothing is built and the title stays as it
			// was, but isFromHome is still reset.
			for(int i=0; i<eventQuests.Length; i++)
			{
				if(eventQuests[i].id == homeEventID)
				{
					eventQuestParam = eventQuests[i];
					break;
				}
			}

			if(eventQuestParam != null)
			{
				CreateEventDifficultyList();
				SetLeftTime();
				titleLabel.text = eventQuestParam.name;
				this.titleLabel.transform.localPosition = new Vector3(0f,-8f,0f);
			}
			isFromHome = false;
		}
	}
	
	public override IEnumerator OnCloseUI()
	{
		base.OnCloseUI();
		Initialized = false;
		UIManager.FooterController(false,FooterBase.FooterState.BackDelete);
		yield break;
	}
	
	protected override void Update() 
	{
		if(eventQuestParam != null)
		{
			SetLeftTime();
		}
	}
	
	public static void GetEventData(EventQuestParam param)
	{
		eventQuestParam = param;//内容やね
		mapGenreParam = null;//ホームの時はヌルでオケや！
		homeEventID = param.id;
	}
	
	public static void GetMapGenreData(MapGenreParam param)
	{
		mapGenreParam = param;//内容やね
		eventQuestParam = null;
	}
	
	void CreateMapDifficultyList()
	{
		// リスト機能まだ使ってないからNGUIのTweenで生成
		tweenBarrier.SetActive(true);
		int cnt = 0;
		float timer = 0.0f;
		float addTime = 0.1f;
		int _height = 290;

		// Walks the maps from last to first; entry k slides from y -290k-1000 to -290k+115, so k 2
		// ends at -465, and each entry starts 0.1 seconds after the previous one.
		for (int i=mapGenreParam.maps.Length-1; i>=0; i--)
		{
			GameObject obj = Instantiate(difficultyListBase) as GameObject;
			
			DifficultyListContent content = obj.GetComponent<DifficultyListContent> ();
			content.GetDifficultyDataForMap(mapGenreParam.maps [i]);
			
			Debug.Log("MapId ******** "+mapGenreParam.maps [i].user_id);
			TweenPosition tween = obj.GetComponent<TweenPosition>();
			Transform trans = obj.transform;
			trans.parent = difficultyListBase.transform.parent;
			trans.localScale = new Vector3(1,1,1);
			tween.from = new Vector3(0f, cnt*-_height-1000, 0f);
			tween.to = new Vector3(0f, cnt*-_height+115, 0f);
			timer += addTime;//それぞれずらしてとんでくる
			tween.delay = timer;
			tween.duration = 0.3f;
			tween.PlayForward();	
			tween.ResetToBeginning();
			
			// i starts at the last index, so this runs while the first entry is being created.
			if(i == mapGenreParam.maps.Length-1)
			{
				BarrierRelease();
			}
			
			cnt++;
		}
	}

	/// <summary>
	/// Holds scenario holders added in OnOpenUI and quest holders added in
	/// CreateEventDifficultyList; both kinds are sorted and laid out together.
	/// </summary>
	List<StoryHolder> storyHolderList = new List<StoryHolder>();
	void CreateEventDifficultyList()
	{
		foreach (var quest in eventQuestParam.quests)
		{
			storyHolderList.Add(new  EventQuestHolder(quest));
		}

		// Sorts by SubSection from high to low.
		storyHolderList.Sort((x, y) =>
		{
			if (x.SubSection < y.SubSection) return 1;
			if (y.SubSection < x.SubSection) return -1;
			return 0;
		});

		// リスト機能まだ使ってないからNGUIのTweenで生成
		tweenBarrier.SetActive(true);
		int cnt = 0;
		float timer = 0.0f;
		float addTime = 0.1f;
		// Each entry's returned height moves the next one down, e.g. heights of 100 place entries
		// at 115, 15 and -85.
		int height = 115;

		int len = storyHolderList.Count;
		for (int i = 0; i < (len); i++)
		{
			GameObject obj = Instantiate(difficultyListBase) as GameObject;
			
			DifficultyListContent content = obj.GetComponent<DifficultyListContent> ();
			var per = content.setDifficultyContentForEvent(storyHolderList[i]);

			TweenPosition tween = obj.GetComponent<TweenPosition>();
			Transform trans = obj.transform;
			trans.parent = difficultyListBase.transform.parent;
			trans.localScale = new Vector3(1,1,1);
			tween.from = new Vector3(0f, height-1000, 0f);
			tween.to = new Vector3(0f, height, 0f);
			timer += addTime;//それぞれずらしてとんでくる
			tween.delay = timer;
			tween.duration = 0.3f;
			tween.PlayForward();	
			tween.ResetToBeginning();
			height -= per;
			
			// Compared with the quest count, not the full list length, which also holds scenario
			// entries.
			if(i == eventQuestParam.quests.Length-1)
			{
				BarrierRelease();
			}
			
			cnt++;
		}

		scrollView.SetDragAmount(0,0,true);
	}
	
	//ここでマップの画像に適した名前をセットします
	void SetMapIcon(int id)
	{
		// Same id-to-suffix mapping as getMapSpriteName: ids 2 to 7 use their own number, while
		// ids 0, 1 and 8 to 15 use 01.
		string str = "quest_icon_map";

		switch(id)
		{
		case 0:
			str += "01";
			break;
		case 1:
			str += "01";
			break;
		case 2:
			str += "02";
			break;
			
		case 3:
			str += "03";
			break;
			
		case 4:
			str += "04";
			break;
			
		case 5:
			str += "05";
			break;

		case 6:
			str += "06";
			break;

		case 7:
			str += "07";
			break;

		case 8:
			str += "01";

			break;

		case 9:
			str += "01";

			break;

		case 10:
			str += "01";

			break;

		case 11:
			str += "01";

			break;

		case 12:
			str += "01";

			break;

		case 13:
			str += "01";

			break;

		case 14:
			str += "01";

			break;

		case 15:
			str += "01";

			break;
		}
		this.iconSprite.spriteName = str;
	}
	
	//　タイマー重い
	public void SetLeftTime()
	{
		// Remaining seconds are end_time_second minus the seconds since get_time, or minus 0
		// without it. With 90000 - 3600 = 86400, type 8 shows 01日00:00:00, while other types print
		// only hours, minutes and seconds and show 00:00:00.
		if(eventQuestParam.end_time_second > 0)
		{
			int elapsedSec = eventQuestParam.get_time != null ? (int)((DateTime.Now - eventQuestParam.get_time.Value).TotalSeconds):0;
			TimeSpan end = new TimeSpan(0, 0, eventQuestParam.end_time_second - elapsedSec);
			
			if(eventQuestParam.type == 8)
			{
				if(end.TotalSeconds > 0)
					timerLabel.text = string.Format("{0:D2}日{1:D2}:{2:D2}:{3:D2}",end.Days,end.Hours,end.Minutes,end.Seconds);
				else
					timerLabel.text = "00日00:00:00";
			}
			else
			{
				if(end.TotalSeconds > 0)
					timerLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}",end.Hours,end.Minutes,end.Seconds);
				else
					timerLabel.text = "00:00:00";
			}
		}
		else
		{
			// With no end time, types 7 and 8 show the format without days and every other type
			// the format with days.
			if(eventQuestParam.type != 7 && eventQuestParam.type != 8)
			{
				timerLabel.text = "00日00:00:00";
			}
			else
			{
				timerLabel.text = "00:00:00";
			}
		}
	}
	
	void BarrierRelease()
	{
		tweenBarrier.SetActive(false);
	}
	
	/// <summary>
	/// Passes the dungeon id as both id arguments to InitMenu, then moves to DungeonChallengeMenu.
	/// </summary>
	public void OnClickDifficultMenu(MstDungeon dungeon, bool isClear)
	{

		DungeonChallengeMenu.InitMenu(dungeon.id,dungeon.id,string.Empty);		
		UIManager.NextScene("DungeonChallengeMenu", true, false, null);
	}
	
	/// <summary>
	/// Marks the next OnOpenUI as coming from home and sets the event id it will look up.
	/// </summary>
	public static void SetEventDataFromHome(int eventID)
	{
		homeEventID = eventID;
		isFromHome = true;
	}
}
