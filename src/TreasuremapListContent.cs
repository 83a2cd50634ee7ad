/*
 * Fills one row of the treasure map list in one of two modes. GetMapData shows the player's own
 * map genre. GetRoomData shows another player's room with its dungeon's stamina, level,
 * difficulty, owner name, map count and clear mark. Clicking the row hands it to TreasuremapMenu,
 * and the handler called depends only on whether GetRoomData filled userRoomParam.
 */
using UnityEngine;

public class TreasuremapListContent : MonoBehaviour {

	[SerializeField] private TreasuremapMenu treasureMapMenu;

	[SerializeField] private UISprite mapIcon;

	[SerializeField] private GameObject clearIcon;

	[SerializeField] private UILabel haveMapCount;

	[SerializeField] private UILabel mapName;

	[SerializeField] private UILabel myMapRecommendedLevelLabel;

	[SerializeField] private UILabel myMapNeedStaminaLabel;

	[SerializeField] private UILabel openOrFriendTitleLabel;

	[SerializeField] private UILabel openOrFriendRecommendedLevelLabel;

	[SerializeField] private UILabel openOrFriendNeesStaminaLabel;

	[SerializeField] private UILabel userNameLabel;

	[SerializeField] private GameObject myMapObject;

	[SerializeField] private GameObject openOrFriendObject;

	[SerializeField] private GameObject[] myMapDifficultyObjects;

	/// <summary>
	/// Only one of these pairs is set per row, depending on which Get method filled it.
	/// </summary>
	MapGenreParam mapGenreParam;
	UserRoomParam userRoomParam;

	MstMapGenre mst_MapGenreData;
	MstDungeon mst_DungeonData;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void GetMapData(MapGenreParam genreParam)
	{
		mapGenreParam = genreParam;

		myMapObject.SetActive(true);

		openOrFriendObject.SetActive(false);

		mst_MapGenreData = ModelManager.MasterDataModel.GetMstMapGenre(mapGenreParam.map_genre);

		mapName.text = mst_MapGenreData.name;

		SetMapIcon((int)mst_MapGenreData.quest_genre);
	}

	public void GetRoomData(UserRoomParam roomParam)
	{
		userRoomParam = roomParam;

		myMapObject.SetActive(false);

		openOrFriendObject.SetActive(true);

		// Both master lookups use the room's quest_id, once as a map id and once as a dungeon id.
		MstMap nowMap = ModelManager.MasterDataModel.GetMstMap(userRoomParam.quest_id);

		MstDungeon nowDungeon = ModelManager.MasterDataModel.GetMstDungeon(userRoomParam.quest_id);

		mst_DungeonData = nowDungeon;

		SetMapIcon((int)nowMap.quest_genre);

		SetDifficulty(nowDungeon.difficulty);

		mapName.text = nowMap.name;

		openOrFriendTitleLabel.text = nowMap.name;

		// Stamina shows with a leading minus, so 5 appears as "-5"; the map count below appears as
		// "× 3" for 3.
		openOrFriendNeesStaminaLabel.text = "-" + nowDungeon.need_stamina.ToString();

		openOrFriendRecommendedLevelLabel.text = nowDungeon.recommended_level.ToString();

		userNameLabel.text = userRoomParam.user.name;

		haveMapCount.text = "× " + userRoomParam.count.ToString();

		if (userRoomParam.clear_flag)
		{
			clearIcon.SetActive(true);
		}
		else
		{
			clearIcon.SetActive(false);
		}
	}

	void SetMapIcon(int id)
	{
		// The sprite name is this prefix plus a two-digit number. Ids 2 to 7 give their own
		// number, and 0, 1 and 8 to 15 give 01; any other id adds nothing.
		string str = "quest_icon_map";

		string iconNumber = "";

		switch (id)
		{
		case 0:
			iconNumber = "01";
			break;
		case 1:
			iconNumber = "01";
			break;
		case 2:
			iconNumber = "02";
			break;
		case 3:
			iconNumber = "03";
			break;
		case 4:
			iconNumber = "04";
			break;
		case 5:
			iconNumber = "05";
			break;
		case 6:
			iconNumber = "06";
			break;
		case 7:
			iconNumber = "07";
			break;
		case 8:
			iconNumber = "01";
			break;
		case 9:
			iconNumber = "01";
			break;
		case 10:
			iconNumber = "01";
			break;
		case 11:
			iconNumber = "01";
			break;
		case 12:
			iconNumber = "01";
			break;
		case 13:
			iconNumber = "01";
			break;
		case 14:
			iconNumber = "01";
			break;
		case 15:
			iconNumber = "01";
			break;
		}
		mapIcon.spriteName = str + iconNumber;
	}

	void SetDifficulty(int difficulty)
	{
		// Turns on entries 0 through difficulty, so a difficulty of 2 shows the first three;
		// entries already active stay on.
		for (int i = 0; i < myMapDifficultyObjects.Length; i++)
		{
			if (i <= difficulty)
			{
				myMapDifficultyObjects[i].SetActive(true);
			}
		}
	}

	public void OnClickMyMap()
	{
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);

		// A row filled by GetRoomData goes to the friend handler with its dungeon, room and clear
		// flag; otherwise the own-map handler receives the genre data.
		if (userRoomParam != null)
		{
			Debug.Log("UserRoomParam ********* " + userRoomParam + " *** " + userRoomParam.user.status);

			treasureMapMenu.OnClickTreasureListContentForFriend(mst_DungeonData, userRoomParam.room, userRoomParam.clear_flag);
		}
		else
		{
			Debug.Log("UserRoomParam Null **** ");

			treasureMapMenu.OnClickTreasureListContentForMyMap(mapGenreParam);
		}
	}
}
