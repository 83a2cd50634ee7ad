/*
 * Runs one battle through static state, with a single GameManager instance hosting the coroutines
 * and Update. Initialize resets the statics, creates a new IngameProgress and starts Loading.
 * Loading reports the quest start, loads the stage, actors, weapons and attack data, joins a room
 * when online, creates the player and feeds data to the generators, then moves through START to
 * GAME. Update watches GAME for a clear or a death and, after three seconds, goes to ResultMenu or
 * opens GameOverMenu. Co-op players come in through CreateCoopPlayer and are pruned by
 * DestroyOfflineCoopPlayer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// インゲーム（バトル）全体の進行管理.
/// クエスト開始からステージ読み込み、プレイヤー生成、クリア／ゲームオーバー、リザルトへの遷移までを受け持つ.
/// </summary>
public class GameManager : SingletonBehaviourBase<GameManager>
{
	/// <summary>ゲームの状態</summary>
	public enum EnumGameStatus
	{
		NONE,		// ゲーム外
		LOADING,	// 読み込み中
		START,		// 開始
		GAME,		// プレイ中
		CLEAR,		// ステージクリア
		GAMEOVER,	// ゲームオーバー
		RESULT,		// リザルトへ
	}

	/// <summary>デバッグ起動の種類</summary>
	public enum DEBUG_MODE
	{
		NONE,			// 通常
		SCENE_START,	// ステージシーンから直接起動
		SKILL_VIEWER,	// スキルビューア
	}

	/// <summary>
	/// Seconds that Update counts down after CLEAR or GAMEOVER before leaving the battle.
	/// </summary>
	const float FinishWaitTime = 3.0f;	// クリア／ゲームオーバーから次の画面までの時間
	const float FeverTime = 5.0f;		// フィーバー表示時間
	/// <summary>
	/// Seconds that Loading and ConnectTargetRoom wait for IsInRoom before going on without a room.
	/// </summary>
	const float JoinRoomTimeOut = 10.0f;	// 部屋入室の待ち時間

	public static EnumGameStatus GameStatus = EnumGameStatus.NONE;
	public static DEBUG_MODE DebugMode = DEBUG_MODE.NONE;

	public static int QuestID;
	public static ActorName SelectedCharacter;
	public static UserCharacterParam CharaParam;
	public static StartGameResponseParam CurrentGameData;
	public static ZALNETOR_Actor PlayerActor;
	public static Transform worldTrans;
	public static Transform StageTrans;

	public static bool isBossStage;
	public static bool IsStageCleared;
	public static bool IsGameOver;
	public static bool IsCleared;

	// 協力プレイ
	public static bool IsOnlineMode;
	public static bool IsClosedRoom;
	public static string ConnectiongRoomName;
	public static string DelPlayerId;
	/// <summary>
	/// Also holds the local player. Entries are unique by UserID, because CreateCoopPlayer ignores
	/// a user ID that is already in the list.
	/// </summary>
	public static List<CoopPlayer> CoopPlayerList = new List<CoopPlayer>();
	public static Dictionary<string, OtherUserParam> CoopPlayerParamDic = new Dictionary<string, OtherUserParam>();

	// 挑戦前のミッション達成状況（ミッション種別 → 達成済み, -1 → クエストクリア済み）
	static Dictionary<int, bool> MissionDic = new Dictionary<int, bool>();

	/// <summary>
	/// Null until the first Initialize. The score properties return 0 and the Add methods do
	/// nothing while it is null.
	/// </summary>
	static IngameProgress progress;
	static int comboNum;
	static float finishTimer;
	static float feverTimer;

	#region 参照
	public static bool IsInGame { get { return GameStatus == EnumGameStatus.GAME; } }
	/// <summary>
	/// IsInGame and IsControl run the same test, and both stay true while paused because SetPause
	/// does not change GameStatus.
	/// </summary>
	public static bool IsControl { get { return GameStatus == EnumGameStatus.GAME; } }

	public static int ComboNum { get { return comboNum; } }
	public static int CoinNum { get { return progress == null ? 0 : progress.CoinNum; } }
	public static int GeniePoint { get { return progress == null ? 0 : progress.GeniePoint; } }
	public static int CommonDropNum { get { return progress == null ? 0 : progress.CommonDropNum; } }
	public static int RareDropNum { get { return progress == null ? 0 : progress.RareDropNum; } }

	/// <summary>達成したミッション番号(1～3). 挑戦前に達成済みのものも含める</summary>
	public static int[] ClearedMisson
	{
		get
		{
			// The results are 1-based slot numbers, not mission types. Slot i+1 is added when the
			// type in that slot was already achieved before the attempt, and Contains prevents a
			// duplicate. For example, types {4, 9, 2}, MissionDic {9: true} and progress [3] give
			// [2, 3].
			if (progress == null || progress.MstDungeon == null)
			{
				return new int[0];
			}
			List<int> list = new List<int>(progress.GetClearedMission());
			int[] types = { progress.MstDungeon.mission_type1, progress.MstDungeon.mission_type2, progress.MstDungeon.mission_type3 };
			for (int i = 0; i < types.Length; i++)
			{
				bool cleared;
				if (MissionDic.TryGetValue(types[i], out cleared) && cleared && !list.Contains(i + 1))
				{
					list.Add(i + 1);
				}
			}
			list.Sort();
			return list.ToArray();
		}
	}
	#endregion

	#region 開始・終了
	/// <summary>
	/// クエスト開始. ステージを読み込み、プレイヤーを生成してゲームを始める.
	/// </summary>
	public static void Initialize(int _questID, ActorName _chara, bool _isOnline = false, string _room = "")
	{
		if (Instance == null)
		{
			new GameObject("GameManager").AddComponent<GameManager>();
		}
		// Stops any coroutine left over from an earlier battle before the statics it writes are
		// reset.
		Instance.StopAllCoroutines();

		QuestID = _questID;
		SelectedCharacter = _chara;
		IsOnlineMode = _isOnline;
		CharaParam = FindCharaParam(_chara);
		CurrentGameData = null;
		PlayerActor = null;

		isBossStage = false;
		IsStageCleared = false;
		IsGameOver = false;
		IsCleared = false;
		IsClosedRoom = false;
		DelPlayerId = null;
		CoopPlayerList.Clear();
		CoopPlayerParamDic.Clear();

		progress = new IngameProgress(_questID, _room, _chara, CharaParam);
		comboNum = 0;
		feverTimer = 0f;

		GameStatus = EnumGameStatus.LOADING;
		Instance.StartCoroutine(Instance.Loading(_room));
	}

	/// <summary>
	/// Returns null when user data is not loaded or the character is not found. CreateMajinList
	/// then equips no genies, and CreatePlayer keeps the actor's own HP and defense.
	/// </summary>
	static UserCharacterParam FindCharaParam(ActorName _chara)
	{
		if (ModelManager.Instance == null || ModelManager.UserDataModel == null || ModelManager.UserDataModel.uParam == null || ModelManager.UserDataModel.uParam.characters == null)
		{
			return null;
		}
		foreach (UserCharacterParam param in ModelManager.UserDataModel.uParam.characters)
		{
			if (param.character_id == (int)_chara)
			{
				return param;
			}
		}
		return null;
	}

	static string MyUserID
	{
		get
		{
			// Returns "0" when user data is missing; Loading also uses this value as the room name
			// when none is given.
			if (ModelManager.Instance == null || ModelManager.UserDataModel == null || ModelManager.UserDataModel.uParam == null)
			{
				return "0";
			}
			return ModelManager.UserDataModel.uParam.id;
		}
	}

	IEnumerator Loading(string _room)
	{
		// サーバーにクエスト開始を通知
		if (DebugMode == DEBUG_MODE.NONE && QuestID != 0)
		{
			// Skipped for debug launches and quest 0, so CurrentGameData stays null in those
			// cases.
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["user_id"] = MyUserID;
			data["token"] = ModelManager.UserDataModel.uParam.token;
			data["quest_id"] = QuestID;
			data["character_id"] = (int)SelectedCharacter;
			data["items"] = DungeonChallengeMenu.getItemID();
			yield return StartCoroutine(ModelManager.APIDataModel.Query<StartGameResponseParam>("quest", "start_quest", data, (res) => { CurrentGameData = res; }));
		}

		// ワールド
		if (worldTrans == null)
		{
			// The World root is kept between battles until ClearWorld destroys it, so it is
			// created only when missing.
			worldTrans = new GameObject("World").transform;
		}

		// ステージ
		if (DebugMode == DEBUG_MODE.SCENE_START)
		{
			// In a scene-start debug launch, the stage is the root object named after the scene
			// already loaded.
			GameObject stage = GameObject.Find(Application.loadedLevelName);
			StageTrans = (stage != null) ? stage.transform : null;
		}
		else if (QuestID != 0)
		{
			// Quest and generator data must be loaded before SceneName and GenerateActorList are
			// read below.
			yield return StartCoroutine(SingletonBehaviourBase<QuestManager>.Instance.LoadData(QuestID));
			yield return StartCoroutine(SingletonBehaviourBase<GeneratorManager>.Instance.LoadData(QuestID));
			string sceneName = SingletonBehaviourBase<QuestManager>.Instance.SceneName;
			if (!string.IsNullOrEmpty(sceneName))
			{
				yield return StartCoroutine(AssetBundleManager.LoadSceneAdditive(sceneName));
				GameObject stage = GameObject.Find(sceneName);
				StageTrans = (stage != null) ? stage.transform : null;
			}
		}
		// Called only once the stage is in place, so the stage's lights exist when actor materials
		// are looked up.
		AvatarPartsManager.FindActorMaterial();

		// アクターと武器のロード
		List<Majin> majinList = CreateMajinList();
		if (DebugMode != DEBUG_MODE.SKILL_VIEWER)
		{
			ActorManager.LoadActor(SelectedCharacter);
			// 攻撃の当たり判定（弾）
			for (ActorName bullet = ActorName.BULLET_MELEE; bullet <= ActorName.SKILL_BULLET_HAMMER3; bullet++)
			{
				// Loads every ActorName from BULLET_MELEE through SKILL_BULLET_HAMMER3 in enum
				// order, so a new bullet actor is loaded only if it sits inside that range.
				ActorManager.LoadActor(bullet);
			}
			foreach (ActorName name in GeneratorManager.GenerateActorList)
			{
				ActorManager.LoadActor(name);
			}
			List<string> weaponList = new List<string>();
			foreach (Majin majin in majinList)
			{
				weaponList.Add(majin.ModelName);
			}
			yield return SingletonBehaviourBase<WeaponManager>.Instance.Load(weaponList);
			yield return SingletonBehaviourBase<AttackDataManager>.Instance.LoadAll();
		}
		// Waits frame by frame for the loads started above until neither ActorManager nor
		// AssetBundleManager reports loading.
		while (ActorManager.IsLoading() || AssetBundleManager.NowLoading)
		{
			yield return null;
		}

		// シーン上のオブジェクトの登録を待つ
		yield return null;

		// 協力プレイの部屋へ
		if (IsOnlineMode && NetWorkManager.Instance != null && !NetWorkManager.Instance.IsInRoom)
		{
			// Passes the given room name, or the user ID when it is empty, along with the quest ID
			// as text. The timer is decremented inside the condition, so Loading carries on after
			// about ten seconds even without a room.
			NetWorkManager.Instance.JoinRandomRoom(string.IsNullOrEmpty(_room) ? MyUserID : _room, QuestID.ToString());
			float timer = JoinRoomTimeOut;
			while (!NetWorkManager.Instance.IsInRoom && (timer -= Time.deltaTime) > 0f)
			{
				yield return null;
			}
		}

		// プレイヤー
		if (DebugMode != DEBUG_MODE.SKILL_VIEWER)
		{
			// The player is created after the room attempt, so CreatePlayer can choose between the
			// RPC and local registration.
			CreatePlayer(majinList);
		}

		// ジェネレーターにデータを渡す
		Generator[] generators = FindObjectsOfType<Generator>();
		for (int i = 0; i < generators.Length; i++)
		{
			// Each Generator in the scene gets the list entry at its own GeneratorIndex; an index
			// outside the list leaves that generator without data.
			int index = generators[i].GeneratorIndex;
			if (index >= 0 && index < GeneratorManager.GeneratorDataList.Count)
			{
				generators[i].SetData(GeneratorManager.GeneratorDataList[index]);
			}
		}
		ActorManager.FindTreasure();

		// インゲームのキャラのボイスを読み込む
		SoundManager.setStartInGame(CoopPlayerList.Count);

		// START lasts a single frame, during which the quest BGM starts, and then play becomes
		// GAME.
		GameStatus = EnumGameStatus.START;
		if (SingletonBehaviourBase<QuestManager>.Instance != null)
		{
			SingletonBehaviourBase<QuestManager>.Instance.PlayQuestBGM();
		}
		yield return null;

		GameStatus = EnumGameStatus.GAME;
	}

	static List<Majin> CreateMajinList()
	{
		List<Majin> list = new List<Majin>();
		if (CharaParam != null)
		{
			// Only slots that are not null are kept, in slot order, so list index 0 is the first
			// filled slot, not always slot one.
			UserMajinParam[] slots = { CharaParam.majin1, CharaParam.majin2, CharaParam.majin3 };
			foreach (UserMajinParam majin in slots)
			{
				if (majin != null)
				{
					list.Add(new Majin(majin));
				}
			}
		}
		progress.SetEquippedMajin(list);
		return list;
	}

	static void CreatePlayer(List<Majin> _majinList)
	{
		Vector3 pos = Vector3.zero;
		Quaternion rot = Quaternion.identity;
		RoadMap roadMap = FindObjectOfType<RoadMap>();
		// With no RoadMap or start point, the player spawns at the origin with no rotation.
		if (roadMap != null && roadMap.StartPos != null)
		{
			pos = roadMap.StartPos.MyTransform.position;
			rot = roadMap.StartPos.MyTransform.rotation;
		}

		PlayerActor = ActorManager.CreateActor(SelectedCharacter, ActorType.PLAYER, worldTrans, pos, rot);
		// If creation fails, PlayerActor stays null and the stats, camera, input and co-op
		// registration are all skipped.
		if (PlayerActor == null)
		{
			return;
		}
		if (PlayerActor.PartsChange)
		{
			PlayerActor.PartsChange.CreateBody(SelectedCharacter, false);
		}
		if (CharaParam != null)
		{
			PlayerActor.Status.MaxHP = CharaParam.hp;
			PlayerActor.Status.HP = CharaParam.hp;
			PlayerActor.Status.Defense = CharaParam.defense;
		}
		PlayerActor.Status.SetMajinSlot(_majinList);
		ActorArrow.CreateArrows(PlayerActor);

		if (SingletonBehaviourBase<InputManager>.Instance != null)
		{
			SingletonBehaviourBase<InputManager>.Instance.SetActor(PlayerActor);
		}
		CameraManager.SetTargetTrans(PlayerActor.MyTransform);

		// 協力プレイヤーとして登録（オンラインなら全員に通知）
		if (IsOnlineMode && NetWorkManager.Instance != null && NetWorkManager.Instance.IsInRoom)
		{
			// Online, a view ID is allocated and sent in the RPC so every client gives this
			// player's copy the same ID; AllBuffered also delivers it to players who join later.
			int viewID = PhotonNetwork.AllocateViewID();
			PlayerActor.MyPhotonView.viewID = viewID;
			NetWorkManager.Instance.SetPlayerName(ModelManager.UserDataModel.uParam.name);
			NetWorkManager.Instance.photonView.RPC("CreateCoopPlayer", PhotonTargets.AllBuffered, MyUserID, PhotonNetwork.player.ID, (int)SelectedCharacter, viewID);
		}
		else
		{
			// Offline, the player registers directly, with 0 as both the Photon ID and the view
			// ID.
			CreateCoopPlayer(MyUserID, 0, (int)SelectedCharacter, 0);
		}

		// 最初のジーニーの武器を持たせる
		if (_majinList.Count > 0)
		{
			// Index 0 is the first genie in the list, so it is selected only when at least one
			// genie is equipped.
			PlayerActor.Status.SetWeaponIndex(0);
		}
	}

	/// <summary>
	/// ワールド上に空のオブジェクトを作る
	/// </summary>
	public static GameObject CreateWorldObject()
	{
		if (worldTrans == null)
		{
			worldTrans = new GameObject("World").transform;
		}
		GameObject obj = new GameObject("WorldObject");
		obj.transform.parent = worldTrans;
		obj.transform.localPosition = Vector3.zero;
		return obj;
	}

	/// <summary>
	/// ワールドとステージを破棄してゲーム外に戻す
	/// </summary>
	public static void ClearWorld()
	{
		// Coroutines stop first, so Loading or co-op actor creation cannot keep spawning into a
		// world that is being destroyed.
		if (Instance != null)
		{
			Instance.StopAllCoroutines();
		}
		EffectManager.DestroyFeverTime();
		if (worldTrans != null)
		{
			Destroy(worldTrans.gameObject);
			worldTrans = null;
		}
		if (StageTrans != null)
		{
			Destroy(StageTrans.gameObject);
			StageTrans = null;
		}
		PlayerActor = null;
		// Pause is cleared as well, so a battle left from the pause menu does not stay paused.
		PauseMenu.PauseFlug = false;
		Pauser.Resume();
		GameStatus = EnumGameStatus.NONE;
	}

	/// <summary>
	/// ゲーム中からメニューへ戻る
	/// </summary>
	public static void GoToMyMenu(string _next)
	{
		LeaveRoom();
		ActorManager.Initialize();
		InputManager.GameOff();
		ClearWorld();
		UIManager.NextScene(_next);
	}

	/// <summary>
	/// ポーズメニューを開く
	/// </summary>
	public static void SetPause()
	{
		// Ignored outside GAME or when a pause is already open, so repeated presses never open a
		// second pause menu.
		if (GameStatus != EnumGameStatus.GAME || PauseMenu.PauseFlug)
		{
			return;
		}
		PauseMenu.PauseFlug = true;
		// Online, only the menu opens and Pauser is not called.
		if (!IsOnlineMode)
		{
			Pauser.Pause();
		}
		UIManager.LoadOverlay("PauseMenu");
	}

	/// <summary>
	/// リタイア（失敗としてリザルトへ）
	/// </summary>
	public static void RetireGame()
	{
		PauseMenu.PauseFlug = false;
		Pauser.Resume();
		// A retire always counts as a failure, even if IsCleared was already set.
		IsCleared = false;
		GoToResult();
	}

	static void GoToResult()
	{
		GameStatus = EnumGameStatus.RESULT;
		LeaveRoom();
		UIManager.NextScene("ResultMenu");
	}

	static void LeaveRoom()
	{
		if (NetWorkManager.Instance != null && NetWorkManager.Instance.IsInRoom)
		{
			NetWorkManager.Instance.LeaveRoom();
		}
	}
	#endregion

	#region 進行
	void Update()
	{
		// Runs in every state. The fever object turns off on the frame the countdown crosses zero,
		// and the timer then stays at or below zero until StartFeverTime.
		if (feverTimer > 0f && (feverTimer -= Time.deltaTime) <= 0f)
		{
			SetFeverObject(false);
		}

		switch (GameStatus)
		{
			case EnumGameStatus.GAME:
				// 乱入の締め切り
				if (IsOnlineMode && !IsClosedRoom && (isBossStage || IsStageCleared) && NetWorkManager.Instance != null && NetWorkManager.Instance.IsInRoom)
				{
					NetWorkManager.Instance.StopBreakIn();
					// Break-ins are stopped once, when isBossStage or IsStageCleared becomes true;
					// IsClosedRoom stops the call from repeating each frame.
					IsClosedRoom = true;
				}

				// Clear is tested before death, so a stage cleared on the same frame the player
				// dies counts as cleared.
				if (IsStageCleared)
				{
					if (NetWorkManager.Instance != null && NetWorkManager.Instance.IsInRoom && NetWorkManager.Instance.IsMaster)
					{
						// Only the master client sends GameClear, so each other client receives it
						// once.
						NetWorkManager.Instance.photonView.RPC("GameClear", PhotonTargets.Others);
					}
					progress.SetKilledAllEnemiesFlag(true);
					IsCleared = true;
					finishTimer = FinishWaitTime;
					GameStatus = EnumGameStatus.CLEAR;
				}
				else if (IsGameOver || (PlayerActor != null && !PlayerActor.Status.IsAlive))
				{
					IsGameOver = true;
					finishTimer = FinishWaitTime;
					GameStatus = EnumGameStatus.GAMEOVER;
				}
				break;

			case EnumGameStatus.CLEAR:
				// Counts down the three seconds; at 60 fps that is about 180 frames. GoToResult
				// then sets RESULT, which no case here handles, so this runs once.
				if ((finishTimer -= Time.deltaTime) <= 0f)
				{
					GoToResult();
				}
				break;

			case EnumGameStatus.GAMEOVER:
				// The positive check lets the overlay open only once: after that, finishTimer is
				// at or below zero while the state stays GAMEOVER.
				if (finishTimer > 0f && (finishTimer -= Time.deltaTime) <= 0f)
				{
					UIManager.LoadOverlay("GameOverMenu");
				}
				break;
		}
	}

	/// <summary>
	/// プレイヤーを指定位置へワープ
	/// </summary>
	public static void Warp(Vector3 _pos)
	{
		if (PlayerActor == null)
		{
			return;
		}
		PlayerActor.MyTransform.position = _pos;
		if (PlayerActor.MyRigidbody != null)
		{
			// Velocity is cleared so the actor does not keep moving with its speed from before the
			// warp.
			PlayerActor.MyRigidbody.velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// フィーバータイム開始
	/// </summary>
	public static void StartFeverTime()
	{
		// Calling this during a fever restarts the full five seconds.
		feverTimer = FeverTime;
		SetFeverObject(true);
	}

	static void SetFeverObject(bool _sw)
	{
		GameMain gameMain = UIManager.GetScene("GameMain") as GameMain;
		if (gameMain != null && gameMain.FeverObject != null)
		{
			gameMain.FeverObject.SetActive(_sw);
		}
	}
	#endregion

	#region 成績
	public static void AddCombo(int _num = 1)
	{
		comboNum += _num;
		if (progress != null)
		{
			// Progress receives the running count after each increase. ResetCombo only zeroes the
			// local count and does not call progress.
			progress.UpdateMaxComboNum(comboNum);
		}
	}

	public static void ResetCombo()
	{
		comboNum = 0;
	}

	public static void AddCoin(int _val)
	{
		if (progress != null) progress.AddCoin(_val);
	}

	public static void AddGeniePoint(int _val)
	{
		if (progress != null) progress.AddGeniePoint(_val);
	}

	public static void AddCommonDropNum(int _val = 1)
	{
		if (progress != null) progress.AddCommonDropNum(_val);
	}

	public static void AddRareDropNum(int _val = 1)
	{
		if (progress != null) progress.AddRareDropNum(_val);
	}

	public static void AddTreasureChestNum()
	{
		if (progress != null) progress.AddTreasureChestNum();
	}

	public static void AddOpenedTreasureChestNum()
	{
		if (progress != null) progress.AddOpenedTreasureChestNum();
	}

	public static void AddBrokenPotNum(int _val)
	{
		if (progress != null) progress.AddBrokenPotNum(_val);
	}

	public static void CountUpKill()
	{
		if (progress != null) progress.CountUpKill();
	}

	public static void StartKillCountUp()
	{
		if (progress != null) progress.StartKillCountUp();
	}

	public static void RegisterUseSkill(string _skillName)
	{
		if (progress != null) progress.RegisterUseSkill(_skillName);
	}

	public static void addMission(Dictionary<int, bool> _missionDic)
	{
		// Replaces the whole dictionary. Initialize does not clear it, so the last value set
		// carries into later battles until it is replaced.
		MissionDic = _missionDic;
	}
	#endregion

	#region 協力プレイ
	/// <summary>
	/// 指定の部屋に入る（乱入）
	/// </summary>
	public static IEnumerator ConnectTargetRoom(string _room, Action _success, Action _failed)
	{
		bool failed = false;
		Action onFailed = () => failed = true;
		// The failure handler only sets a local flag, and it is detached after the wait so it does
		// not outlive this call.
		NetWorkManager.Instance.PhotonJoinRoomFailedEvent += onFailed;
		NetWorkManager.Instance.JoinRoom(_room);

		float timer = JoinRoomTimeOut;
		while (!NetWorkManager.Instance.IsInRoom && !failed && (timer -= Time.deltaTime) > 0f)
		{
			yield return null;
		}
		NetWorkManager.Instance.PhotonJoinRoomFailedEvent -= onFailed;

		// Only IsInRoom decides the outcome, so a timeout runs _failed, just as a reported failure
		// does.
		if (NetWorkManager.Instance.IsInRoom)
		{
			if (_success != null) _success();
		}
		else
		{
			if (_failed != null) _failed();
		}
	}

	/// <summary>
	/// 協力プレイヤーを登録（RPC経由で各端末に届く）
	/// </summary>
	public static void CreateCoopPlayer(string _userID, int _photonID, int _actorName, int _viewID)
	{
		// A user ID already in the list is ignored, so repeated registrations for the same user do
		// nothing.
		for (int i = 0; i < CoopPlayerList.Count; i++)
		{
			if (CoopPlayerList[i].UserID == _userID)
			{
				return;
			}
		}

		// 自分
		if (_userID == MyUserID)
		{
			// The local player reuses the existing PlayerActor instead of spawning a copy.
			CoopPlayerList.Add(new CoopPlayer(_userID, _photonID, (ActorName)_actorName, PlayerActor));
			return;
		}

		// 他のプレイヤー
		OtherUserParam param = new OtherUserParam();
		param.user_id = _userID;
		param.name = string.Empty;
		// The name comes from the Photon player with the matching ID, and stays empty if no player
		// in the list matches.
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			if (player.ID == _photonID)
			{
				param.name = player.name;
			}
		}
		param.last_character = _actorName;
		param.quest_id = QuestID;
		CoopPlayerParamDic[_userID] = param;

		Instance.StartCoroutine(FindCoopUser(param));
		// The list entry for this user is added only after the actor model has loaded, in
		// CreateCoopActor.
		Instance.StartCoroutine(CreateCoopActor(_userID, _photonID, (ActorName)_actorName, _viewID));
	}

	/// <summary>
	/// 協力プレイヤーのキャラとフレンド状態をサーバーで名前から探す（リザルトのフレンド申請用）
	/// </summary>
	static IEnumerator FindCoopUser(OtherUserParam _param)
	{
		// Searches users by display name and keeps only the result whose user_id matches, copying
		// last_character onto it; if none matches, the entry built here stays.
		yield return FriendUtility.SearchUserAPI(Instance, _param.name, null);
		foreach (OtherUserParam user in FriendUtility.SearchUserResult.user)
		{
			if (user.user_id == _param.user_id)
			{
				user.last_character = _param.last_character;
				CoopPlayerParamDic[_param.user_id] = user;
			}
		}
	}

	static IEnumerator CreateCoopActor(string _userID, int _photonID, ActorName _actorName, int _viewID)
	{
		ActorManager.LoadActor(_actorName);
		while (ActorManager.IsLoading())
		{
			yield return null;
		}

		ZALNETOR_Actor actor = ActorManager.CreateActor(_actorName, ActorType.CO_OP, worldTrans);
		if (actor != null)
		{
			actor.MyPhotonView.viewID = _viewID;
			if (actor.PartsChange)
			{
				actor.PartsChange.CreateBody(_actorName, false);
			}
		}
		// Added even when CreateActor returned null; DestroyOfflineCoopPlayer checks for a null
		// Actor before destroying it.
		CoopPlayerList.Add(new CoopPlayer(_userID, _photonID, _actorName, actor));
	}

	/// <summary>
	/// 部屋から抜けたプレイヤーを削除
	/// </summary>
	public static void DestroyOfflineCoopPlayer()
	{
		// Walks backwards so RemoveAt never shifts entries that have not been visited yet.
		for (int i = CoopPlayerList.Count - 1; i >= 0; i--)
		{
			CoopPlayer coop = CoopPlayerList[i];
			// The local player is never removed here.
			if (coop.UserID == MyUserID)
			{
				continue;
			}
			bool isOnline = false;
			foreach (PhotonPlayer player in PhotonNetwork.playerList)
			{
				if (player.ID == coop.PhotonID)
				{
					isOnline = true;
				}
			}
			if (isOnline)
			{
				continue;
			}
			if (coop.Actor != null)
			{
				ActorManager.DestroyActor(coop.Actor);
			}
			// When several players leave at once, only the last one removed stays in DelPlayerId.
			DelPlayerId = coop.UserID;
			CoopPlayerList.RemoveAt(i);
		}
	}
	#endregion
}
