// Issue "battle": GameMain, GameManager, the stage, input, camera, pause and results, from the player's start.
using System;
using System.Collections;
using UnityEngine;
using Xunit;

// The battle's start, shared by the battle, actor and field tests.
public abstract class BattleTest : PlayerTest
{
	protected const string Menu = "HUDRoot/HUDCamera/Menu/";
	protected const string Overlay = "HUDRoot/HUDCamera/Overlay/";

	// The actor prefabs' content (the asset bundles are blank here): the components the battle code
	// asks the actor for, as the prefab would hold them.
	protected static readonly Type[] PlayerParts = { typeof(ZALNETOR_Actor), typeof(ZALNETOR_Status), typeof(ZALNETOR_Move), typeof(ZALNETOR_Attack), typeof(ZALNETOR_Damager), typeof(ZALNETOR_LockOn), typeof(ZALNETOR_ActorMotion), typeof(ZALNETOR_Rolling), typeof(ZALNETOR_SpecialSkill), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(PhotonView) };
	protected static readonly Type[] EnemyParts = { typeof(ZALNETOR_Actor), typeof(ZALNETOR_Status), typeof(ZALNETOR_Move), typeof(ZALNETOR_Attack), typeof(ZALNETOR_Damager), typeof(ZALNETOR_ActorMotion), typeof(ZALNETOR_AI), typeof(ZALNETOR_NavMove), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(PhotonView) };

	// logged in as the title's login does (user/login, the master, the managers' loading)
	protected void LogIn()
	{
		Run("wait 900");
		bool done = false;
		ModelManager.SetCoroutine(LogInRoutine(() => done = true));
		log = "";
		for (int i = 0; i < 3000 && !done; i++) { log += Run("wait"); System.Threading.Thread.Sleep(1); }
		Assert.True(done, "login: " + step + " " + (ModelManager.UserDataModel.uParam != null) + " " + MainSystem.SERVER_API_URL + " " + ModelManager.MenuDataModel.ErrorMsg + " " + log);
	}

	int step;
	IEnumerator LogInRoutine(Action end)
	{
		step = 1;
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.Login("tester", (UserParam res) => ModelManager.UserDataModel.uParam = res));
		step = 2;
		yield return BootMenu.getMaster(null);
		step = 3;
		UIManager.Instance.StartLoading();
		EffectManager.Instance.StartLoading();
		SoundManager.Instance.StartLoading();
		ActorManager.Instance.StartLoading();
		EnemyParamManager.Instance.StartLoading();
		FactoryAssetManager.Instance.StartLoading();
		MaterialManager.Instance.StartLoading();
		RecipeManager.Instance.StartLoading();
		AvatarPartsManager.Instance.StartLoading();
		GenieMasterManager.Instance.StartLoading();
		TipsManager.Instance.StartLoading();
		while (!ActorManager.Instance.FinishLoading || !EffectManager.Instance.FinishLoading) yield return null;
		step = 4;
		ModelManager.Instance.gameDataModel.LoadGameDataModel();
		end();
	}

	protected static void AddActorPrefab(ActorName name, Type[] parts)
	{
		GameObject prefab = UnityEngine.Object.MakePlaceholder(name.ToString());
		foreach (Type t in parts) prefab.AddComponent(t);
		ActorPrefabData data = new ActorPrefabData(name.ToString(), true, false);
		data.prefabObject = prefab;
		ModelManager.GameDataModel.ActorPrefabModel.actorPrefabList[(int)name] = data;
	}

	// GameMain opened and the quest started as DungeonChallengeMenu.StartQuest does
	protected string log;

	protected void StartBattle(int questID)
	{
		LogIn();
		AddActorPrefab(ActorName.LILY, PlayerParts);
		Run("open GameMain");
		GameManager.Initialize(questID, ActorName.LILY, false, "");
		log = "";
		for (int i = 0; i < 3000 && GameManager.GameStatus != GameManager.EnumGameStatus.GAME; i++) { log += Run("wait"); System.Threading.Thread.Sleep(1); }
	}
}

public class BattleTests : BattleTest
{
	[Fact]
	public void TheQuestStartsWithThePlayerAtTheStartPoint()
	{
		StartBattle(1);

		Assert.True(GameManager.GameStatus == GameManager.EnumGameStatus.GAME, log);
		Assert.NotNull(GameManager.CurrentGameData);
		Assert.NotNull(GameManager.PlayerActor);
		Assert.Same(GameManager.worldTrans, GameManager.PlayerActor.MyTransform.parent);
		Assert.StartsWith("GameMain [", Player.Dump("HUDRoot/HUDCamera/Game/GameMain"));
	}
}
