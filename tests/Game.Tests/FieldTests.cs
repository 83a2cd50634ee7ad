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

	[Fact]
	public void ThePlayersHpBarFollowsItsHpAndMovesWithTheHandedness()
	{
		StartBattle(1);
		GameObject bar = PlaceHud("PlayerHpBar");
		// the anchors are GameMain's corners, not the bar's children
		foreach (string anchor in new string[] { "BottomRightAnchorTransform", "BottomLeftAnchorTransform" })
		{
			Transform t = bar.transform.Find(anchor);
			t.SetParent(bar.transform.parent, false);
		}
		Config.handedness = HandednessType.RIGHT;
		log = Run("wait 5");
		Assert.True("BottomLeftAnchorTransform" == bar.transform.parent.name, log + Player.Dump(GameMainPath));
		Assert.Equal(new Vector3(50f, 115f, 0f), bar.transform.localPosition);
		UISprite hp = bar.transform.Find("HpSprite").GetComponent<UISprite>();
		UISprite damage = bar.transform.Find("DamageSprite").GetComponent<UISprite>();
		Assert.Equal(1f, hp.fillAmount);

		ZALNETOR_Actor player = GameManager.PlayerActor;
		player.Status.SubHP(player.Status.MaxHP / 4f);
		Run("wait 2");
		Assert.Equal(0.75f, hp.fillAmount, 3);
		Assert.True(damage.fillAmount > 0.75f);
		Run("wait 70");
		Assert.Equal(0.75f, damage.fillAmount, 3);

		Config.handedness = HandednessType.LEFT;
		Run("wait 2");
		Assert.Equal("BottomRightAnchorTransform", bar.transform.parent.name);
		Assert.Equal(new Vector3(-270f, 115f, 0f), bar.transform.localPosition);
	}

	[Fact]
	public void AHitOpensTheTreasureChestWhichCountsAndDropsAndTheWarpTriggerMovesThePlayer()
	{
		StartBattle(1);
		ZALNETOR_Actor player = GameManager.PlayerActor;
		AddActorPrefab(ActorName.BULLET_MELEE, new System.Type[] { typeof(ZALNETOR_Actor), typeof(ZALNETOR_Status), typeof(ZALNETOR_BulletHit) });
		HitData hit = new HitData();
		SetField(hit, "_TypeOfBullet", BulletType.MELEE);
		SetField(hit, "_TypeOfCollider", ColliderType.SPHERE);
		SetField(hit, "_ActorName", ActorName.BULLET_MELEE);
		SetField(hit, "_LifeTime", 0.2f);
		SetField(hit, "_BulletNum", 1);
		SetField(hit, "_Radius", 2f);
		SetField(hit, "_SE", "NONE");
		AddAttackData("HammerAttackA", 0.5f, 0.2f, hit).Weapon = WEAPON_TYPE.HAMMER;
		GameManager.CurrentGameData.normal_drop_rate = 10000;

		// the stage's chest (found by ActorManager.FindTreasure as the battle's loading does) and warp
		GameObject chest = new GameObject("TreasureChest");
		chest.tag = "TreasureChest";
		chest.transform.position = new Vector3(0f, 0f, 1f);
		chest.AddComponent<BoxCollider>().isTrigger = true;
		chest.AddComponent<Animation>();
		TreasureChest box = chest.AddComponent<TreasureChest>();
		SetField(box, "MyAnimation", chest.GetComponent<Animation>());
		ActorManager.FindTreasure();
		Run("wait 2");

		log = Run("key Fire1");
		log += Run("wait 60");
		Assert.True(box.IsOpen, log);
		Assert.False(chest.GetComponent<ZALNETOR_Status>().IsAlive);
		Assert.Equal(1, GameManager.ComboNum);
		Assert.Equal(1, GameManager.CommonDropNum);
		Assert.True(Player.Resolve("World/itemBag(Clone)") != null, Player.Dump("World"));

		Vector3 start = player.MyTransform.position;
		Run("key Horizontal+ 10");
		Vector3 dir = (player.MyTransform.position - start).normalized;
		GameObject warp = new GameObject("WarpPoint");
		GameObject trigger = new GameObject("Trigger");
		trigger.transform.SetParent(warp.transform, false);
		trigger.transform.position = start + dir * 5f;
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		trigger.AddComponent<WarpTrigger>();
		GameObject pop = new GameObject("PopUpPoint");
		pop.transform.SetParent(warp.transform, false);
		pop.transform.position = new Vector3(30f, 0f, 30f);
		warp.AddComponent<WarpPoint>();
		Run("wait 2");
		Assert.True(Vector3.Distance(player.MyTransform.position, pop.transform.position) > 10f);

		Run("key Horizontal+ 40");
		Assert.True(Vector3.Distance(player.MyTransform.position, pop.transform.position) < 1f, player.MyTransform.position.ToString());
	}

	[Fact]
	public void AnEnemysLifeBarFollowsItAndItsHpAndGoesWhenItDies()
	{
		StartBattle(1);
		Generator gen = PlaceStage(Vector3.zero, new Vector3(0f, 0f, 3f), false, ActorName.PYOKOPYOKO);
		Run("wait 5");
		ZALNETOR_Actor enemy = ActorManager.GetActorList(ActorType.ENEMY)[0];
		ActorLifeBar bar = (ActorLifeBar)Object.FindObjectOfType(typeof(ActorLifeBar));
		Assert.True(bar != null);
		Assert.Same(enemy, bar.Actor);
		Assert.Equal(enemy.MyTransform.position + new Vector3(0f, ActorLifeBar.LifeBarOffset, 0f), bar.MyTransform.position);

		enemy.Status.SubHP(enemy.Status.MaxHP * 0.3f);
		Run("wait 1");
		Assert.Equal(0.3f, bar.Anim["LifeBar"].time, 3);

		enemy.Status.HP = 0f;
		Run("wait 2");
		Assert.True(bar == null);
	}

	[Fact]
	public void TheMajinButtonIsChargedByTheGeniesSpAndStartsTheSkillWithItsCutIn()
	{
		StartBattle(1);
		ZALNETOR_Actor player = GameManager.PlayerActor;
		AddAttackData(player.Status.GetSkill(), 1f, 0.5f);
		player.Status.ResetCombo();
		GameObject button = PlaceHud("IngameMajinButton");
		PlaceHud("IngameCutIn");
		UISprite charged = button.transform.Find("ChargedSignSprite").GetComponent<UISprite>();
		UISprite meter = button.transform.Find("MeterSprite").GetComponent<UISprite>();
		log = Run("wait 5");
		Assert.True(charged.enabled, log);

		player.Status.SubSP(50f);
		Run("wait 10");
		Assert.False(charged.enabled);
		Assert.Equal(0.5f, meter.fillAmount, 2);
		Run("call " + GameMainPath + "/IngameMajinButton(Clone) OnClickButton");
		Assert.False(player.SpecialSkill.NowPlaying);

		player.Status.AddSP(50f);
		Run("wait 10");
		Assert.True(charged.enabled);
		log = Run("call " + GameMainPath + "/IngameMajinButton(Clone) OnClickButton");
		Run("wait 1");
		Assert.True(player.SpecialSkill.NowPlaying, log);
		Assert.True(IngameCutIn.Instance.IsPlaying);
		Assert.Equal(0f, player.Status.SP);
		log += Run("wait 300");
		Assert.False(IngameCutIn.Instance.IsPlaying);
		Assert.False(player.SpecialSkill.NowPlaying, log);
	}
}
