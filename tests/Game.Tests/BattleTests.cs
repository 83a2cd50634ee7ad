// GameMain, GameManager, the stage, input, camera, pause and results, from the player's start.
using System;
using UnityEngine;
using Xunit;

// The battle's start, shared by the battle, actor and field tests.
public abstract class BattleTest : PlayerTest
{
	/// <summary>
	/// Prefixes of the scene paths used with Player.Resolve, Player.Dump and "call".
	/// </summary>
	protected const string Menu = "HUDRoot/HUDCamera/Menu/";
	protected const string Overlay = "HUDRoot/HUDCamera/Overlay/";

	// The actor prefabs' content (the asset bundles are blank here), as the player gives it
	protected static readonly Type[] PlayerParts = Player.PlayerParts;
	/// <summary>
	/// AddActorPrefab compares a parts array to PlayerParts by reference, so only this exact array
	/// gives the "Player" tag.
	/// </summary>
	protected static readonly Type[] EnemyParts = Player.EnemyParts;

	// logged in: the first launch to the home screen
	protected void LogIn()
	{
		// Fails with the launch log if the home menu has not appeared.
		log = FirstLaunchToHome();
		Assert.True(Player.Resolve(Menu + "HomeMenu") != null, log);
	}

	// an inactive object stands for the prefab asset: its components' Actor is the root's actor
	protected static void AddActorPrefab(ActorName name, Type[] parts)
	{
		// The prefab is kept inactive; it is stored at the name's index in the prefab list,
		// replacing any earlier entry for that name.
		GameObject prefab = new GameObject(name.ToString());
		prefab.SetActive(false);
		Player.ActorContent(prefab, parts, Player.BlankAI());
		prefab.tag = parts == PlayerParts ? "Player" : "Enemy";
		ZALNETOR_Status status = prefab.GetComponent<ZALNETOR_Status>();
		// SpawnEnemy reads this name back to look up the level-1 parameters that AddEnemyParam
		// stored under the same string.
		status.useEnemyParamName = name.ToString();
		ActorPrefabData data = new ActorPrefabData(name.ToString(), true, false);
		data.prefabObject = prefab;
		ModelManager.GameDataModel.ActorPrefabModel.actorPrefabList[(int)name] = data;
	}

	// a skill's melee hit of the power, radius m round
	protected static HitData MeleeHit(float power, float radius)
	{
		// A melee sphere with one bullet, a 0.2 s life, the "ef_hit" effect and the "NONE" sound;
		// tests overwrite fields afterwards to turn it into ranged or stick bullets.
		HitData hit = new HitData();
		SetField(hit, "_Power", power);
		SetField(hit, "_TypeOfBullet", BulletType.MELEE);
		SetField(hit, "_TypeOfCollider", ColliderType.SPHERE);
		SetField(hit, "_ActorName", ActorName.BULLET_MELEE);
		SetField(hit, "_LifeTime", 0.2f);
		SetField(hit, "_BulletNum", 1);
		SetField(hit, "_Radius", radius);
		SetField(hit, "_Effect", "ef_hit");
		SetField(hit, "_SE", "NONE");
		return hit;
	}

	// an enemy's parameters (the EnemyParam asset's content)
	protected static EnemyParam AddEnemyParam(ActorName name)
	{
		// Only level 1 is stored, and the assignment replaces any earlier level map for that name
		// in the manager's private dictionary; the returned object is the one stored there.
		EnemyParam param = new EnemyParam();
		System.Collections.Generic.Dictionary<int, EnemyParam> lv = new System.Collections.Generic.Dictionary<int, EnemyParam>();
		lv[1] = param;
		((System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, EnemyParam>>)GetField(EnemyParamManager.Instance, "enemyParamDic"))[name.ToString()] = lv;
		return param;
	}

	// a skill asset (the skill bundles are blank here): its name, life, the time the next combo step may
	// start, and its hits
	protected static AttackData AddAttackData(string name, float lifeTime, float fadeStartTime, params HitData[] hits)
	{
		// One MotionData named after the skill, empty move, effect, sound and voice arrays, and
		// the given hits; the dictionary indexer replaces any skill already stored under the same
		// name.
		AttackData data = ScriptableObject.CreateInstance<AttackData>();
		data.AttackName = name;
		data.LifeTime = lifeTime;
		data.FadeStartTime = fadeStartTime;
		SetField(data, "Motion", new MotionData[] { new MotionData() });
		SetField(data, "Hit", hits);
		SetField(data, "Move", new MoveData[0]);
		SetField(data, "Effect", new EffectData[0]);
		SetField(data, "SoundEffect", new SoundEffectData[0]);
		SetField(data, "Voice", new VoiceData[0]);
		data.GetMotionData(0).Name = name;
		((System.Collections.Generic.Dictionary<string, AttackData>)GetField(AttackDataManager.Instance, "AttackDataDic"))[name] = data;
		return data;
	}

	protected static void SetField(object target, string name, object value)
	{
		// The name must be a field of the object's runtime type, since private fields declared on
		// a base class are not found with these flags; an unknown name makes GetField return null
		// and the call throw.
		target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
	}

	protected static object GetField(object target, string name)
	{
		return target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
	}

	// The stage scene's content (the stage scenes are blank here): a Generator (the last or not) with its trigger
	// (a 4 m box at area), spawn point 0 and a wall; its GeneratorData (the quest's asset) handed to it
	// as GameManager does, before the trigger is reached.
	protected Generator PlaceStage(Vector3 area, Vector3 spawn, bool last, params ActorName[] enemies)
	{
		// The trigger stays inactive until SetData has run, so the generator holds its data before
		// the player can enter the 4 m box.
		GameObject stage = new GameObject("Stage");
		Generator gen = new GameObject("Generator").AddComponent<Generator>();
		gen.transform.SetParent(stage.transform, false);
		SetField(gen, "IsLastGenerator", last);
		GameObject trigger = new GameObject("GenerateTrigger");
		trigger.SetActive(false);
		trigger.transform.SetParent(gen.transform, false);
		trigger.transform.position = area;
		BoxCollider box = trigger.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4f, 4f, 4f);
		trigger.AddComponent<GenerateTrigger>();
		GameObject point = new GameObject("SpawnPoint0");
		point.transform.SetParent(gen.transform, false);
		point.transform.position = spawn;
		point.AddComponent<GeneratorSpawnPoint>();
		GameObject wall = new GameObject("GeneratorWall");
		wall.transform.SetParent(gen.transform, false);
		wall.AddComponent<GeneratorWall>();
		// Two frames let the new objects start before SetData is called.
		Run("wait 2");

		SO_Generator data = ScriptableObject.CreateInstance<SO_Generator>();
		data.GeneratData = new GenerateData[enemies.Length];
		for (int i = 0; i < enemies.Length; i++)
		{
			AddActorPrefab(enemies[i], EnemyParts);
			AddEnemyParam(enemies[i]);
			data.GeneratData[i] = new GenerateData();
			data.GeneratData[i].name = enemies[i];
			data.GeneratData[i].type = ActorType.ENEMY;
			data.GeneratData[i].lv = 1;
			data.GeneratData[i].position = 0;
		}
		gen.SetData(data);
		trigger.SetActive(true);
		return gen;
	}

	// GameMain opened and the quest started as DungeonChallengeMenu.StartQuest does
	protected string log;
	protected const string GameMainPath = "HUDRoot/HUDCamera/Game/GameMain";

	protected void StartBattle(int questID)
	{
		LogIn();
		BeginQuest(questID);
	}

	protected void BeginQuest(int questID, bool online = false)
	{
		// The loop waits up to 3000 frames, sleeping 1 ms on each, until the status is GAME and
		// GameMain can be found; it ends without failing, leaving the checks to the callers.
		log = Run("open GameMain");
		GameManager.Initialize(questID, ActorName.LILY, online, "");
		for (int i = 0; i < 3000 && (GameManager.GameStatus != GameManager.EnumGameStatus.GAME || Player.Resolve(GameMainPath) == null); i++) { log += Run("wait"); System.Threading.Thread.Sleep(1); }
		log += Run("wait 2");
	}
}

public class BattleTests : BattleTest
{
	[Fact]
	public void TheQuestStartsWithThePlayerAtTheStartPoint()
	{
		LogIn();
		// the stage's road map: its start point, and the next point
		GameObject map = new GameObject("RoadMap");
		map.AddComponent<RoadMap>();
		RoadMapPoint start = new GameObject("Start").AddComponent<RoadMapPoint>();
		RoadMapPoint next = new GameObject("Next").AddComponent<RoadMapPoint>();
		start.transform.SetParent(map.transform, false);
		next.transform.SetParent(map.transform, false);
		start.transform.position = new Vector3(5f, 0f, 2f);
		start.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		SetField(start, "_Type", RoadMapPoint.PointType.START);
		SetField(start, "_NextPoint", new RoadMapPoint[] { next });
		SetField(next, "_NextPoint", new RoadMapPoint[0]);
		Run("wait 2");

		BeginQuest(1);

		Assert.True(GameManager.GameStatus == GameManager.EnumGameStatus.GAME, log);
		Assert.NotNull(GameManager.CurrentGameData);
		Assert.NotNull(GameManager.PlayerActor);
		Assert.Same(GameManager.worldTrans, GameManager.PlayerActor.MyTransform.parent);
		Assert.Equal(new Vector3(5f, 0f, 2f), GameManager.PlayerActor.MyTransform.position);
		// The precision argument of 1 compares the yaw to one decimal place.
		Assert.Equal(90f, GameManager.PlayerActor.MyTransform.eulerAngles.y, 1);
		Assert.StartsWith("GameMain [", Player.Dump(GameMainPath));
		// the cameras: the input's game and HUD cameras, the game camera following the player
		Assert.Same(GameManager.PlayerActor, InputManager.Instance.Actor);
		Assert.Same(CameraManager.GameCamera, InputManager.Instance.GameCamera);
		Assert.Same(UIManager.Instance.HUDCamera, InputManager.Instance.HUDCamera);
		Assert.Same(GameManager.PlayerActor.MyTransform, CameraManager.GetTargetTrans());
	}

	[Fact]
	public void KeysMoveThePlayerAndStartItsAttackAndTheCameraFollows()
	{
		StartBattle(1);
		ZALNETOR_Actor player = GameManager.PlayerActor;
		Vector3 start = player.MyTransform.position;

		Run("key Horizontal+ 30");
		Vector3 moved = player.MyTransform.position;
		Assert.True(Vector3.Distance(start, moved) > 1f, "moved " + start + " -> " + moved);
		float distance = Vector3.Distance(CameraManager.GameCamera.transform.position, moved);
		// The camera must stay within 2 m of Config.CameraLength from the moved player.
		Assert.InRange(distance, Config.CameraLength - 2f, Config.CameraLength + 2f);

		Run("key Fire1");
		// The first press starts the attack at once, with no wait between.
		Assert.True(player.Attack.NowAttacking);
		Assert.Equal(1, player.Status.SkillIndex);
	}

	[Fact]
	public void ThePauseButtonStopsTheBattleAndPauseMenuResumesIt()
	{
		StartBattle(1);
		ZALNETOR_Actor player = GameManager.PlayerActor;

		Run("call " + GameMainPath + " OnClickedPauseButton");
		Run("wait 30");
		Assert.True(Pauser.IsPause);
		// With the time scale at 0, 30 frames of input must leave the player where it was.
		Assert.Equal(0f, Time.timeScale);
		Assert.StartsWith("PauseMenu [", Player.Dump(Overlay + "PauseMenu"));
		Vector3 before = player.MyTransform.position;
		Run("key Horizontal+ 30");
		Assert.Equal(before, player.MyTransform.position);

		Run("call " + Overlay + "PauseMenu OnClickResumeButton");
		Run("wait 30");
		Assert.False(Pauser.IsPause);
		Assert.StartsWith("no object", Player.Dump(Overlay + "PauseMenu"));
		Run("key Horizontal+ 30");
		Assert.NotEqual(before, player.MyTransform.position);
	}

	[Fact]
	public void RetireFromPauseMenuEndsTheQuestAndReturnsToTheQuestList()
	{
		StartBattle(1);

		Run("call " + GameMainPath + " OnClickedPauseButton");
		Run("wait 30");
		Run("call " + Overlay + "PauseMenu OnClickRetireButton");
		log = "";
		// The loop waits up to 1500 frames for the quest list; the log must also show the
		// end_quest POST, and the player's clone must be gone from World.
		for (int i = 0; i < 1500 && Player.Resolve(Menu + "DungeonListMenu") == null; i++) { log += Run("wait"); System.Threading.Thread.Sleep(1); }

		Assert.Contains("POST quest/end_quest", log);
		Assert.False(GameManager.IsCleared);
		Assert.True(Player.Resolve(Menu + "DungeonListMenu") != null, log);
		Assert.Null(Player.Resolve("World/LILY(Clone)"));
	}

	[Fact]
	public void ClearingTheStageEndsTheQuestAndResultMenuShowsItsPages()
	{
		StartBattle(1);
		// A single last generator with its trigger at the origin and its spawn 3 m ahead; one
		// enemy must be out 5 frames later.
		Generator gen = PlaceStage(Vector3.zero, new Vector3(0f, 0f, 3f), true, ActorName.PYOKOPYOKO);
		log = Run("wait 5");
		Assert.True(gen.Mode == Generator.GeneratorMode.CHECK, log);
		Assert.True(1 == ActorManager.GetActorCount(ActorType.ENEMY), log + Player.Dump("World"));

		ActorManager.GetActorList(ActorType.ENEMY)[0].Status.HP = 0f;
		// The loop waits up to 1500 frames for the end_quest POST, then runs 300 more for the
		// result menu to fill.
		for (int i = 0; i < 1500 && !log.Contains("POST quest/end_quest"); i++) { log += Run("wait"); System.Threading.Thread.Sleep(1); }
		log += Run("wait 300");
		Assert.True(GameManager.IsCleared, log);
		Assert.True(log.Contains("POST quest/end_quest"), log);
		string first = Player.Dump(Menu + "ResultMenu/resultMenus0");
		Assert.Contains("AfterMoneyLabel [UILabel] \"5300\"", first);
		Assert.Contains("AfterPointLabel [UILabel] \"330\"", first);

		// the server's achievements and first clear give the second page (experience and genies)
		Run("call " + Menu + "ResultMenu OnClickFirstEndButton");
		Run("wait 30");
		Assert.Contains("(inactive)", Player.Dump(Menu + "ResultMenu/resultMenus0"));
		// Only the first line of the dump, page 1's own entry, must not be marked inactive, since
		// its children may still be.
		Assert.DoesNotContain("(inactive)", Player.Dump(Menu + "ResultMenu/resultMenus1").Split('\n')[0]);
		Run("call " + Menu + "ResultMenu OnClickSecondEndButton");
		Run("wait 30");
		// The third button is pressed only if the result menu is still open after the second.
		if (Player.Resolve(Menu + "ResultMenu") != null) Run("call " + Menu + "ResultMenu OnClickTherdEndButton");
		for (int i = 0; i < 600 && Player.Resolve(Menu + "DungeonListMenu") == null; i++) { log += Run("wait"); System.Threading.Thread.Sleep(1); }
		Assert.True(Player.Resolve(Menu + "DungeonListMenu") != null, log);
	}

	[Fact]
	public void ThePlayersHpAtZeroGivesGameOverMenuWhoseButtonEndsTheQuest()
	{
		StartBattle(1);

		GameManager.PlayerActor.Status.HP = 0f;
		// After 200 frames with the player's HP at 0, the status must be GAMEOVER and the
		// game-over overlay shown.
		Run("wait 200");
		Assert.Equal(GameManager.EnumGameStatus.GAMEOVER, GameManager.GameStatus);
		Assert.StartsWith("GameOverMenu [", Player.Dump(Overlay + "GameOverMenu"));

		Run("call " + Overlay + "GameOverMenu OnClickNextButton");
		log = "";
		for (int i = 0; i < 1500 && Player.Resolve(Menu + "DungeonListMenu") == null; i++) { log += Run("wait"); System.Threading.Thread.Sleep(1); }
		Assert.Contains("POST quest/end_quest", log);
		Assert.False(GameManager.IsCleared);
		Assert.True(Player.Resolve(Menu + "DungeonListMenu") != null, log);
	}

	[Fact]
	public void TheLastPageListsTheCoopPlayerWhoseButtonSendsAFriendRequest()
	{
		LogIn();
		BeginQuest(1, true);
		// another player enters the room and its client's buffered CreateCoopPlayer RPC arrives
		((System.Collections.Generic.List<PhotonPlayer>)GetField(PhotonNetwork.room, "players")).Add(new PhotonPlayer(false, 2, "けんさくユーザー"));
		log += Run("call NetWorkManager CreateCoopPlayer 10005 2 3 2001");
		log += Run("call NetWorkManager GameClear");
		for (int i = 0; i < 1500 && Player.Resolve(Menu + "ResultMenu/resultMenus0") == null; i++) { log += Run("wait"); System.Threading.Thread.Sleep(1); }
		log += Run("wait 300");
		// Going by its path, the friend row checked below is cloned into the last result page, and
		// the search_user POST must appear in the log once results are shown.
		Assert.Contains("POST friend/search_user", log);

		Run("call " + Menu + "ResultMenu OnClickFirstEndButton");
		Run("call " + Menu + "ResultMenu OnClickSecondEndButton");
		Run("call " + Menu + "ResultMenu OnClickTherdEndButton");
		Run("wait 30");
		string row = Menu + "ResultMenu/resultMenus3/_contentsParent/_friendContet(Clone)";
		Assert.Contains("_playerNameLabel [UILabel] \"けんさくユーザー\"", Player.Dump(row));
		Assert.Contains("_LVNumberLabel [UILabel] \"2\"", Player.Dump(row));
		Assert.Contains("_friendButtonLabel [UILabel] \"フレンド申請\"", Player.Dump(row));

		// The request button opens a select pop-up naming the player; its positive button sends
		// the request_friend POST, shows a confirmation pop-up and changes the row's button label.
		Run("call " + row + " OnClickFriendRequestButton");
		Run("wait 30");
		Assert.Contains("けんさくユーザーさんに\\nフレンド申請しますか？", Player.Dump(Overlay + "PopUpSelectMenu"));
		Run("call " + Overlay + "PopUpSelectMenu OnClickedPositiveButton");
		log = Run("wait 60");
		Assert.Contains("POST friend/request_friend", log);
		Assert.Contains("けんさくユーザーさんに\\nフレンド申請しました", Player.Dump(Overlay + "PopUpMenu"));
		Assert.Contains("_friendButtonLabel [UILabel] \"申請済み\"", Player.Dump(row));
	}
}
