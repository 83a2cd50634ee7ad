/*
 * Fills one row of the event list, either as the player's own event row or as a friend's request
 * row, and shows only one of the eventObject, limitedObject and friendObject layouts. Own rows
 * pick a title area and timer label from the event type. They build category and material sprite
 * names from the type and quest_genre, and for limitTime events load a banner from an asset
 * bundle. Update refreshes the countdown every frame only for own rows, since friend rows leave
 * eventQuestParam null. Taps open DungeonDifficultyMenu for own rows, or DungeonChallengeMenu with
 * the friend's room for friend rows.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class EventListMenuContent : MonoBehaviour
{
	#region Serialize
	[SerializeField] private GameObject eventObject;
	[SerializeField] private GameObject friendObject;
	[SerializeField] private GameObject limitedObject;
	[SerializeField] private UITexture limitedEventTexture;

	[SerializeField] private EventListMenu eventListMenu;
	[SerializeField] private GameObject limitedOrGuerrillaObject;
	[SerializeField] private GameObject dayOfWeekObject;
	[SerializeField] private UISprite limitedOrGuerrillaSprite;
	[SerializeField] private UISprite daySprite;
	[SerializeField] private GameObject newObject;
	[SerializeField] private UILabel timeLabel;
	[SerializeField] private UILabel limitedTimeLabel;
	[SerializeField] private UILabel dailyTitleLabel;
	[SerializeField] private UILabel limitedOrGuerrillaTitleLabel;
	[SerializeField] private GameObject materialIconBox;
	[SerializeField] private UISprite materialIcon;
	[SerializeField] private GameObject LimitedOrGuerrillaTitleObject;
	[SerializeField] private GameObject DailyTitleObject;

	[SerializeField] private GameObject limitedOrGuerrillaObjectForFriend;
	[SerializeField] private GameObject dayOfWeekObjectForFriend;
	[SerializeField] private UILabel titleText;
	[SerializeField] private UILabel friendNameText;
	[SerializeField] private UILabel useStaminaText;
	[SerializeField] private UISprite limitedOrGuerrillaSpriteForFriend;
	[SerializeField] private UISprite daySpriteForFriend;
	#endregion

	#region Property
	/// <summary>
	/// Set only by GetEventData; when it is non-null the row is an own row, and Update keeps its
	/// timer running.
	/// </summary>
	private EventQuestParam eventQuestParam;
	/// <summary>
	/// Friend row data; its room is passed on when the row is tapped.
	/// </summary>
	private OtherUserParam eventQuestParamForFriend;
	/// <summary>
	/// Looked up from the friend's quest id; supplies stamina for display and the id used on click.
	/// </summary>
	private MstDungeon mst_Dungeon;
	#endregion

	#region MonoBehaviourMethod

	void Start()
	{
	}

	void Update()
	{
	 	// limitTime rows write the countdown to limitedTimeLabel, and every other type writes to
	 	// timeLabel.
	 	if(eventQuestParam != null)
		{
			if(eventQuestParam.type != (int)MstDungeon.EventType.limitTime)
			{
				SetLeftTime(timeLabel);
			}
			else if(eventQuestParam.type == (int)MstDungeon.EventType.limitTime)
			{
				SetLeftTime(limitedTimeLabel);
			}
		}
	}
	#endregion

	#region Method

	public void GetEventData(EventQuestParam eventData)
	{
		friendObject.SetActive(false);
		eventQuestParam = eventData;
		Debug.Log("EventQuestParam ***** " + eventQuestParam.type);

		// Guerrilla rows and other non-limitTime rows share eventObject but use different title
		// areas. limitTime hides eventObject and shows the banner layout, whose texture arrives
		// later from loadTexture.
		if(eventQuestParam.type == (int)MstDungeon.EventType.guerrilla)
		{
			eventObject.SetActive(true);
			LimitedOrGuerrillaTitleObject.SetActive(true);
			DailyTitleObject.SetActive(false);
			limitedOrGuerrillaTitleLabel.text = eventQuestParam.name;
			SetLeftTime(timeLabel);
		}
		else if(eventQuestParam.type == (int)MstDungeon.EventType.limitTime)
		{
			eventObject.SetActive(false);
			limitedObject.SetActive(true);
			Debug.Log("TextureSet *********** ");
			StartCoroutine(loadTexture(eventQuestParam.banner, limitedEventTexture));
			SetLeftTime(limitedTimeLabel);
		}
		else
		{
			eventObject.SetActive(true);
			LimitedOrGuerrillaTitleObject.SetActive(false);
			DailyTitleObject.SetActive(true);
			dailyTitleLabel.text = eventQuestParam.name;
			SetLeftTime(timeLabel);
		}

		// SetQuestCategory reads eventQuestParam, so it must come after the assignment above.
		SetQuestCategory(eventQuestParam.type);
	}

	public void GetEventDataForFriend(OtherUserParam eventData, EventQuestParam eventParam, int questID)
	{
		// A friend row shows no timer, because eventQuestParam stays null here.
		mst_Dungeon = ModelManager.MasterDataModel.GetMstDungeon(questID);
		eventQuestParamForFriend = eventData;
		eventObject.SetActive(false);
		limitedObject.SetActive(false);
		friendObject.SetActive(true);
		//期間限定か緊急なら

		if(eventParam.type == (int)MstDungeon.EventType.guerrilla || eventParam.type == (int)MstDungeon.EventType.limitTime)
		{
			limitedOrGuerrillaObjectForFriend.SetActive(true);
		}
		else
		{
			limitedOrGuerrillaObjectForFriend.SetActive(false);
		}

		//ラベルをセットする。
		titleText.text = eventParam.name;
		// Stamina cost shown as negative: 10 becomes "-10".
		useStaminaText.text = "-" + mst_Dungeon.need_stamina;
		friendNameText.text = eventData.name;

		SetQuestCategoryForFriend(eventParam.type);
	}

	private void SetDungeonLabel(EventQuestDataParam data, UILabel level, UILabel stamina)
	{
		// Fills recommended level and stamina cost from the master dungeon for the quest's id.
		MstDungeon mstDungeon = ModelManager.MasterDataModel.GetMstDungeon(data.id);
		level.text = mstDungeon.recommended_level.ToString();
		stamina.text = "-" + mstDungeon.need_stamina.ToString();
	}

	private void SetClearIcon(bool isClear, GameObject clearIcon)
	{
		clearIcon.SetActive(isClear);
	}

	/// <summary>
	/// 自分のボタン
	/// </summary>
	/// <param name="id">typeをいれてください</param>
	private void SetQuestCategory(int id)
	{
		// The sprite name is this prefix plus a suffix from the type: 1–5 give 02–06, and 6 gives
		// 09 on a Sunday by the local clock or 07 otherwise. Type 7 gives 11 and type 8 gives 10.
		// Any other type keeps the bare prefix. Types 7 and 8 use the limited/guerrilla badge and
		// hide the material icon; the rest use the day badge.
		const string iconTextPath = "quest_event_part";

		string questCategory = iconTextPath;
		var isLimited = false;//期限付きのラベルにしない場合はfalse
		materialIconBox.SetActive(true);

			// The material icon is set before the switch; types 7 and 8 then hide its box.
			SetDailyQuestSprite(eventQuestParam.quest_genre, id); //素材アイコンセット

			//アイコンをセットする
			switch (id)
			{
				case 1:
					questCategory += "02";
					break;
				case 2:
					questCategory += "03";
					break;
				case 3:
					questCategory += "04";
					break;
				case 4:
					questCategory += "05";
					break;
				case 5:
					questCategory += "06";
					break;
				case 6:
					if(System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday) //日曜
					{
						questCategory += "09";
					}
					else //他の曜日
					{
						questCategory += "07";
					}
					break;
				case 7:
					questCategory += "11";
					isLimited = true;
					materialIconBox.SetActive(false);
					break;
				case 8:
					questCategory += "10";
					isLimited = true;
					materialIconBox.SetActive(false);
					break;
			}


		//ウィークリーではなかった場合
		if (isLimited)
		{
			limitedOrGuerrillaObject.SetActive(true);
			dayOfWeekObject.SetActive(false);
			limitedOrGuerrillaSprite.spriteName = questCategory;
			var sprite = limitedOrGuerrillaSprite.GetAtlasSprite();
			var spriteRect = limitedOrGuerrillaSprite.GetComponent<UIRect>();
			// The rect is resized to the chosen sprite's atlas size so the badge fits whichever
			// sprite was picked.
			spriteRect.SetRect(0, 0, sprite.width, sprite.height);
			limitedOrGuerrillaSprite.transform.localPosition = new Vector3(-2, 2, 0);
			
		}
		else
		{
			limitedOrGuerrillaObject.SetActive(false);
			dayOfWeekObject.SetActive(true);
			daySprite.spriteName = questCategory;
			var sprite = daySprite.GetAtlasSprite();
			var spriteRect = daySprite.GetComponent<UIRect>();
			spriteRect.SetRect(0, 0, sprite.width, sprite.height);
			daySprite.transform.localPosition = new Vector3(-30, 0, 0);
		}

	}

	/// <summary>
	/// Same type-to-suffix mapping as SetQuestCategory, applied to the friend row's badges, with no
	/// material icon.
	/// </summary>
	private void SetQuestCategoryForFriend(int id)
	{
		const string iconTextPath = "quest_event_part";
		string questCategory = iconTextPath;
		var isLimited = false;
		//アイコンをセットする
		switch (id)
		{
			case 1:
				questCategory += "02";
				break;
			case 2:
				questCategory += "03";
				break;
			case 3:
				questCategory += "04";
				break;
			case 4:
				questCategory += "05";
				break;
			case 5:
				questCategory += "06";
				break;
			case 6:
				if(System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday) //日曜
				{
					questCategory += "09";
				}
				else //他の曜日
				{
					questCategory += "07";
				}
				break;
			case 7:
				questCategory += "11";
				isLimited = true;
				break;
			case 8:
				questCategory += "10";
				isLimited = true;
				break;
		}


		//ウィークリーではなかった場合
		if (isLimited)
		{
			limitedOrGuerrillaObjectForFriend.SetActive(true);
			dayOfWeekObjectForFriend.SetActive(false);
			limitedOrGuerrillaSpriteForFriend.spriteName = questCategory;
			var sprite = limitedOrGuerrillaSpriteForFriend.GetAtlasSprite();
			var spriteRect = limitedOrGuerrillaSpriteForFriend.GetComponent<UIRect>();
			spriteRect.SetRect(0, 0, sprite.width, sprite.height);
			limitedOrGuerrillaSpriteForFriend.transform.localPosition = new Vector3(-2, 2, 0);
		}
		else
		{
			limitedOrGuerrillaObjectForFriend.SetActive(false);
			dayOfWeekObjectForFriend.SetActive(true);
			daySpriteForFriend.spriteName = questCategory;
			var sprite = daySpriteForFriend.GetAtlasSprite();
			var spriteRect = daySpriteForFriend.GetComponent<UIRect>();
			spriteRect.SetRect(0, 0, sprite.width, sprite.height);
			daySpriteForFriend.transform.localPosition = new Vector3(-30, 0, 0);
		}
	}

	/// <summary>
	/// Remaining seconds are end_time_second minus the seconds since get_time, or minus 0 if
	/// get_time is missing. Example: end 90000, fetched 100 s ago, leaves 89900 s. A limitTime row
	/// shows "01日00:58:20", and other types show "00:58:20", because their format drops days.
	/// </summary>
	public void SetLeftTime(UILabel label)
	{
		if(eventQuestParam.end_time_second > 0)
		{
			var elapsedTime = eventQuestParam.get_time.HasValue ? (int)(System.DateTime.Now - eventQuestParam.get_time.Value).TotalSeconds : 0;
			TimeSpan leftTime = new System.TimeSpan(0, 0, eventQuestParam.end_time_second - elapsedTime);
            if(eventQuestParam.type == (int)MstDungeon.EventType.limitTime)
            {
				if (leftTime.TotalSeconds > 0)
					label.text = string.Format("{0:D2}日{1:D2}:{2:D2}:{3:D2}", leftTime.Days, leftTime.Hours, leftTime.Minutes, leftTime.Seconds);
				else
					label.text = "00日00:00:00";
            }
			else
			{
				if (leftTime.TotalSeconds > 0)
					label.text = string.Format("{0:D2}:{1:D2}:{2:D2}", leftTime.Hours, leftTime.Minutes, leftTime.Seconds);
				else
					label.text = "00:00:00";
			}
		}
		else //無期限
		{
			// When end_time_second is zero or less, guerrilla and limitTime rows show a zero clock
			// without days and other types show one with days.
			if(eventQuestParam.type == (int)MstDungeon.EventType.guerrilla || eventQuestParam.type == (int)MstDungeon.EventType.limitTime)
				label.text = "00:00:00";
			else
				label.text = "00日00:00:00";
		}
	}

	/// <summary>
	/// Categories 6 and 7 get the money icon at full atlas size. Otherwise genres 11–15 pick a
	/// material sprite and the icon is drawn at 60%, so a 100×80 sprite becomes 60×48. Any other
	/// genre keeps whatever sprite name the icon already had.
	/// </summary>
	private void SetDailyQuestSprite(int _id, int _category)
	{
		const string materialSpritePath = "work_material_";

		UIRect materialIconRoot = null;
		UISpriteData materialIconSpriteData = null;


		if(_category == 6 || _category == 7)
		{
			materialIcon.spriteName = "money";
			materialIconSpriteData = materialIcon.GetAtlasSprite();
			materialIconRoot = materialIcon.GetComponent<UIRect>();
			materialIconRoot.SetRect(0, 0, materialIconSpriteData.width, materialIconSpriteData.height);
			materialIcon.transform.localPosition = Vector3.zero;

			return;
		}

		switch(_id)
		{
		 	case 11:
				materialIcon.spriteName = materialSpritePath + "flower";
				break;
			case 12:
			    materialIcon.spriteName = materialSpritePath + "stone";
				break;
			case 13:
				materialIcon.spriteName = materialSpritePath + "cloth";
				break;
			case 14:
				materialIcon.spriteName = materialSpritePath + "fur";
				break;
			case 15:
				materialIcon.spriteName = materialSpritePath + "metal";
				break;
			default:
                break;
		}

		materialIconSpriteData = materialIcon.GetAtlasSprite();
		materialIconRoot = materialIcon.GetComponent<UIRect>();
		materialIconRoot.SetRect(0, 0, materialIconSpriteData.width * 0.6f, materialIconSpriteData.height * 0.6f);
		materialIcon.transform.localPosition = Vector3.zero;
	}
	#endregion
	#region CallBackMethod

	public void OnClickEventList() //イベントをクリック時の処理
	{
	    SoundManager.PlaySEWithSeNo(SeNo.Decide);
	    // The event data is handed to DungeonDifficultyMenu before the scene switch so that menu
	    // can read it when it opens.
	    DungeonDifficultyMenu.GetEventData(eventQuestParam);//ダンジョン難易度メニューにテーブルを送信
	    UIManager.NextScene("DungeonDifficultyMenu", true, false, null);
	}

	public void OnClickEventListForFriend() //フレンドイベントをクリック時の処理
	{
	    SoundManager.PlaySEWithSeNo(SeNo.Decide);
	    // A null room is passed as an empty string.
	    DungeonChallengeMenu.InitMenu(mst_Dungeon.id, mst_Dungeon.id, (eventQuestParamForFriend.room != null) ? eventQuestParamForFriend.room : string.Empty);
	    UIManager.NextScene("DungeonChallengeMenu", true, false, null);
	}

	void EventListCallback(UIBase menu)
	{
	}

	/// <summary>
	/// Loads the asset named "EventBanner_quest_" plus the banner name. If no texture comes back,
	/// the whole limited layout is hidden and the row shows nothing.
	/// </summary>
	IEnumerator loadTexture(string bannerName, UITexture targetTex)
	{
		Texture loadTex = null;
		string firstPath = "EventBanner_quest_";

		List<string> loadList = new List<string>();
		loadList.Add(firstPath + bannerName);

		yield return AssetBundleManager.LoadAssetsStart(loadList, (filename, ab) =>
		{
			loadTex = ab.mainAsset as Texture;
		});

		if(loadTex != null)
	    {
			targetTex.mainTexture = loadTex;
		}
		else
		{
			Debug.Log("バナーがなかったぜ。 " + bannerName);
			limitedObject.SetActive(false);
		}
	}
	#endregion

}
