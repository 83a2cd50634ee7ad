/*
 * Tracks one quest run. The constructor takes the quest ID, room, character and character
 * parameters, and looks up the dungeon, map and event-quest master records for that ID. During
 * play, calls add up coins, drops, the best combo, distinct skills used, pots broken, chests
 * placed and opened, and kill streaks. At the end, GetClearedMission tests the dungeon's three
 * mission type/parameter pairs against those counters. Kill streaks depend on call order:
 * CountUpKill grows the current streak, and StartKillCountUp banks it into the maximum and then
 * resets it.
 */
using UnityEngine;
using System.Collections.Generic;
using Partner;

public class IngameProgress {

	private MstDungeon MstDungeonData;
	public int QuestID { get; private set;}
	/// <summary>
	/// Returns an empty string when no dungeon record exists for the quest ID.
	/// </summary>
	public string QuestName {
		get {
			if( MstDungeonData == null )
				return string.Empty;
			
			return MstDungeonData.name;
		}
	}
	public string RoomName { get; private set;}
	public  ActorName Character { get; private set; }
	public int _MaxComboNum;
	public int MaxComboNum { get { return _MaxComboNum; } private set { _MaxComboNum = value; } }

	//ミッション判定データ
	MstMap MstMapData;
	UserQuestParam UserQuestParam;
	MstEventQuest MstEventQuestData;
	private List<string> UsedSkill;			//使用したスキル名一覧
	private int BrokenPotNum;				//割った壺の数
	private int MaxTreasureChestNum;		//ステージに設置されている宝箱の数
	private int OpenedTreasureChestNum;	//プレイヤーが開けた宝箱の数
	private bool KilledAllEnemies;			//全滅させたかフラグ
	private List<Majin> MajinList;			//装備させたジーニーの一覧
	private int KilledNum;					//敵を倒したカウント
	private int MaxKilledNum;				//一度に敵を倒した最大数
	

	//ゲーム結果用データ
	public int _CoinNum;
	public int _GeniePoint;
	public int _CommonDropNum;
	public int _RareDropNum;
	public int CoinNum { get { return _CoinNum; } private set { _CoinNum = value; } }
	public int GeniePoint { get { return _GeniePoint; } private set { _GeniePoint = value; } }
	public int CommonDropNum { get { return _CommonDropNum; } private set { _CommonDropNum = value; } }
	public int RareDropNum { get { return _RareDropNum; } private set { _RareDropNum = value; } }
	public UserCharacterParam CharaParam { get; private set; }

	/// <summary>
	/// クエストIDを設定
	/// </summary>
	/// <param name="_questID">クエストID</param>
	/// <param name="_roomName">ルーム名</param>
	/// <param name="_chara">キャラ名</param>
	/// <param name="_charaParam">キャラパラメーター</param>
	public IngameProgress( int _questID,
							string _roomName,
							ActorName _chara,
							UserCharacterParam _charaParam)
	{
		QuestID = _questID;
		RoomName = _roomName;
		Character = _chara;

		MaxComboNum = 0;
		CoinNum = 0;
		GeniePoint = 0;
		CommonDropNum = 0;
		RareDropNum = 0;

		CharaParam = _charaParam;

		// ミッション用データの初期化
		UsedSkill = new List<string>();
		MajinList = new List<Majin>();
		BrokenPotNum = 0;
		MaxTreasureChestNum = 0;
		OpenedTreasureChestNum = 0;
		KilledAllEnemies = false;
		KilledNum = 0;
		MaxKilledNum = 0;

		// All three lookups use the same quest ID and any may give null. QuestName and MapId cover
		// null, but GetClearedMission reads the dungeon record directly, so it needs one to exist.
		MstDungeonData = ModelManager.MasterDataModel.GetMstDungeon( _questID );
		MstMapData = ModelManager.MasterDataModel.GetMstMap(_questID);
		MstEventQuestData = ModelManager.MasterDataModel.GetMstEventQuest(_questID);
		return;
	}

	public MstDungeon MstDungeon {
		get {
			if ( MstDungeonData == null )
				return null;
			
			return MstDungeonData;	
		} 
	}
	public UserQuestParam UserQuest {
		get {
			if ( MstDungeonData == null )
				return null;

			return UserQuestParam;
		}
	}

	/// <summary>
	/// No bounds are applied by any of the Add methods, so a negative value lowers the total.
	/// </summary>
	public void AddCoin( int _val )
	{
		CoinNum += _val;

		return;
	}

	public void AddGeniePoint( int _val )
	{
		GeniePoint += _val;
		
		return;
	}

	public void AddRareDropNum( int _val )
	{
		RareDropNum += _val;


		return;
	}
	/// <summary>
	/// レアドロップ数を設定
	/// </summary>
	/// <param name="_val"></param>
	public void setRareDropNum(int _val){
		RareDropNum = _val;
		return;
	}

	public void AddCommonDropNum( int _val )
	{
		CommonDropNum += _val;

		return;
	}

	public void AddBrokenPotNum( int _val )
	{
		BrokenPotNum += _val;

		return;
	}

	/// <summary>
	/// Returns true only when the value strictly beats the current record. For example, with a
	/// record of 10, passing 12 returns true and stores 12, while passing 10 returns false.
	/// </summary>
	public bool UpdateMaxComboNum( int _val )
	{
		if ( _val > MaxComboNum)
		{
			MaxComboNum = _val;

			return true;
		}
		return false;
	}

	public void RegisterUseSkill( string _skillName )
	{
		// Names are kept distinct, so USE_SKILL_NUM counts kinds of skill rather than uses; one
		// skill used three times counts once.
		if ( !UsedSkill.Contains( _skillName ) )
		{
			UsedSkill.Add(_skillName);	
		}
		return;
	}

	/// <summary>
	/// Gives 0 when no map record exists for the quest.
	/// </summary>
	public int MapId { get{
		if ( MstMapData == null){
			return 0;
		}

		return MstMapData.id;
	}}

	/// <summary>
	/// Mission numbers come back in ascending order. If only missions 1 and 3 pass, the result is
	/// {1, 3}; if none pass, the array is empty.
	/// </summary>
	public int[] GetClearedMission()
	{
		List<int> clearedList = new List<int>();

		// ミッション１のチェック
		if ( CheckMissionClear( MstDungeonData.mission_type1, MstDungeonData.mission_parameter1 ) )
		{
			clearedList.Add(1);
		}
		// ミッション２のチェック
		if ( CheckMissionClear( MstDungeonData.mission_type2, MstDungeonData.mission_parameter2 ) )
		{
			clearedList.Add(2);
		}
		// ミッション３のチェック
		if ( CheckMissionClear( MstDungeonData.mission_type3, MstDungeonData.mission_parameter3 ) )
		{
			clearedList.Add(3);
		}


		return clearedList.ToArray();
	}
	
	private bool CheckMissionClear( int _missionType, int _param )
	{
		// Mission types without a case here reach the final return false.
		switch( (MISSION_TYPE)_missionType)
		{
		// スキルをX種以上使ってゲームクリアする
		case MISSION_TYPE.USE_SKILL_NUM:
			if ( UsedSkill.Count >= _param )
				return true;
			return false;

			// 壺をX個以上割って、ゲームクリアする
		case MISSION_TYPE.BREAK_POT:
			if ( BrokenPotNum >= _param )
				return true;
			return false;

			// 敵をX体同時に倒して、ゲームクリアする
		case MISSION_TYPE.KILL_ON_ONE_TIME:
			// Checks the current streak as well as the banked maximum, so a streak that
			// StartKillCountUp has not banked yet still counts. For example, max 3, current 5 and
			// param 4 returns true.
			if ( MaxKilledNum >= _param || KilledNum >= _param )
				return true;
			return false;

			// 全滅させる
		case MISSION_TYPE.KILL_ALL:
			return KilledAllEnemies;

			// X以上コンボ数を重ねる
		case MISSION_TYPE.NUM_COMBO:
			if ( MaxComboNum >= _param )
				return true;
			return false;

			// すべての宝箱を開ける
		case MISSION_TYPE.OPEN_ALL_TREASURE_CHEST:
			// With no chests registered both counts are 0, so this mission passes.
			if ( OpenedTreasureChestNum >= MaxTreasureChestNum )
				return true;
			return false;

			// 使用禁止
		case MISSION_TYPE.RESERVED_1:
			return false;

			// ジーニーを1つも使わず、ゲームクリアする
		case MISSION_TYPE.DO_NOT_USE_SKILL:
			// Passes only if RegisterUseSkill was never called during the run.
			if ( UsedSkill.Count == 0 )
				return true;
			return false;

			// ジーニーを1つだけ装備して、ゲームクリアする
		case MISSION_TYPE.EQUIP_ONLY_ONE_GENIE:
			// Counts the list passed to SetEquippedMajin. The initial empty list fails this check.
			if ( MajinList.Count == 1 )
				return true;
			return false;

			// 使用禁止
		case MISSION_TYPE.RESERVED_2:
			return false;

			// ジーニーをX種以上使ってゲームクリアする
		case MISSION_TYPE.NUM_OF_GENIE_TYPE:
			// Collects distinct weapon types, so genies of the same type count once. For example,
			// SWORD, SWORD and BOW give 2.
			List<WEAPON_TYPE> useMajinTypeCheckerList = new List<WEAPON_TYPE>();

			for ( int i = 0; i < MajinList.Count; i++ )
			{
				if ( !useMajinTypeCheckerList.Contains(MajinList[i].WeaponType) )
				{
					useMajinTypeCheckerList.Add( MajinList[i].WeaponType );
				}
			}

			if ( useMajinTypeCheckerList.Count >= _param )
				return true;

			return false;
		}

		return false;
	}

	public void AddTreasureChestNum()
	{
		MaxTreasureChestNum++;

		return;
	}

	public void AddOpenedTreasureChestNum()
	{
		OpenedTreasureChestNum++;

		// The opening is still counted when it goes past the placed total; the error is only
		// logged.
		if ( OpenedTreasureChestNum > MaxTreasureChestNum )
		{
			Debug.LogError("設置されている宝箱の数を超えて、宝箱を開けました：【最大数】" + MaxTreasureChestNum + "  【開けた数】" + OpenedTreasureChestNum ); 
		}

		return;
	}

	public void SetKilledAllEnemiesFlag( bool _flag )
	{
		KilledAllEnemies = _flag;

		return;
	}

	public void SetEquippedMajin( List<Majin> _list )
	{
		// Keeps the caller's list itself, so the caller's later changes show up in mission checks.
		MajinList = _list;

		return;
	}

	public void StartKillCountUp()
	{
		// Banks the finished streak if it beats the maximum, then starts a new streak at zero. For
		// example, KilledNum 4 and MaxKilledNum 2 become max 4 and current 0.
		if ( KilledNum > MaxKilledNum )
		{
			MaxKilledNum = KilledNum;
		}
		KilledNum = 0;

		return;
	}

	public void CountUpKill()
	{
		KilledNum++;

		return;
	}
}
