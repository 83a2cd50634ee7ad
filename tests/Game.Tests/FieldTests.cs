// Issue "field": spawners, drops and the HUD counters, in a battle started as the battle tests do.
using UnityEngine;
using Xunit;

public class FieldTests : BattleTest
{
	// a HUD part of GameMain's prefab, as the prefab holds it (a placeholder carrying the class)
	static GameObject PlaceHud(string className)
	{
		GameObject hud = (GameObject)Object.Instantiate(Object.MakePlaceholder(className));
		hud.transform.SetParent(Player.Resolve(GameMainPath).transform, false);
		return hud;
	}

	[Fact]
	public void WalkingIntoTheTriggerSpawnsTheGeneratorsEnemyBehindItsWallUntilItDies()
	{
		StartBattle(1);
		ZALNETOR_Actor player = GameManager.PlayerActor;
		Run("key Horizontal+ 10");
		Vector3 dir = player.MyTransform.position.normalized;
		Generator gen = PlaceStage(dir * 5f, dir * 9f, false, ActorName.PYOKOPYOKO);
		GameObject wall = Player.Resolve("Stage/Generator/GeneratorWall");
		Run("wait 5");
		Assert.Equal(Generator.GeneratorMode.READY, gen.Mode);
		Assert.False(wall.activeSelf);
		Assert.Equal(0, ActorManager.GetActorCount(ActorType.ENEMY));

		log = Run("key Horizontal+ 40");
		Assert.True(gen.Mode == Generator.GeneratorMode.CHECK, dir + " " + player.MyTransform.position + log);
		Assert.True(wall.activeSelf);
		ZALNETOR_Actor enemy = ActorManager.GetActorList(ActorType.ENEMY)[0];
		Assert.True(Vector3.Distance(dir * 9f, enemy.MyTransform.position) < 1.5f, log);

		enemy.Status.HP = 0f;
		log += Run("wait 900");
		Assert.Equal(Generator.GeneratorMode.FINISH, gen.Mode);
		Assert.False(wall.activeSelf);
		Assert.False(GameManager.IsStageCleared);
	}

	[Fact]
	public void ADeadEnemysGranaGeniePointsAndDropAreCountedAndTheHudShowsThem()
	{
		StartBattle(1);
		GameObject coins = PlaceHud("IngameCoinViewController");
		GameObject drops = PlaceHud("IngameCommonDropNumViewController");
		Generator gen = PlaceStage(Vector3.zero, new Vector3(0f, 0f, 3f), false, ActorName.PYOKOPYOKO);
		Run("wait 5");
		ZALNETOR_Actor enemy = ActorManager.GetActorList(ActorType.ENEMY)[0];
		enemy.Status.MyEnemyParam.Gold = 30;
		enemy.Status.MyEnemyParam.GeniePoint = 5;
		GameManager.CurrentGameData.normal_drop_rate = 10000;

		enemy.Status.HP = 0f;
		log = Run("wait 5");
		Assert.Equal(30, GameManager.CoinNum);
		Assert.Equal(5, GameManager.GeniePoint);
		Assert.Equal(1, GameManager.CommonDropNum);
		Assert.True(Player.Resolve("World/grana_S(Clone)") != null, Player.Dump("World"));

		// the grana fly to the player and go
		log += Run("wait 120");
		Assert.Null(Player.Resolve("World/grana_S(Clone)"));
		Assert.Contains("\"30\"", Player.Dump(GameMainPath + "/" + coins.name));
		Assert.Contains("\"1\"", Player.Dump(GameMainPath + "/" + drops.name));
	}
}
