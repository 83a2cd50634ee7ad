// Spawners, drops and the HUD counters, in a battle started as the battle tests do.
using UnityEngine;
using Xunit;

public class FieldTests : BattleTest
{
	// the hammer's first step (its skill asset): one melee hit of the power, 2 m round
	static void Hammer(float power)
	{
		// Registers the attack data under the hammer's first-step name and tags it with the hammer
		// weapon type, so the Fire1 key in later tests swings this one hit. The chest and pot
		// tests pass power 0 and the combo test passes 10.
		AddAttackData("HammerAttackA", 0.5f, 0.2f, MeleeHit(power, 2f)).Weapon = WEAPON_TYPE.HAMMER;
	}

	[Fact]
	public void WalkingIntoTheTriggerSpawnsTheGeneratorsEnemyBehindItsWallUntilItDies()
	{
		StartBattle(1);
		ZALNETOR_Actor player = GameManager.PlayerActor;
		Run("key Horizontal+ 10");
		// The direction runs from the origin to where ten frames of Horizontal+ carried the
		// player, so the stage is laid along the path that the same key keeps walking.
		Vector3 dir = player.MyTransform.position.normalized;
		// The enemy is later asserted to appear within 1.5 m of dir * 9, beyond the 5 m point that
		// the player reaches by walking on.
		Generator gen = PlaceStage(dir * 5f, dir * 9f, false, ActorName.PYOKOPYOKO);
		GameObject wall = Player.Resolve("Stage/Generator/GeneratorWall");
		Run("wait 5");
		// Five frames after placement, before the player gets there, the generator waits in READY
		// with its wall off and no enemy spawned.
		Assert.Equal(Generator.GeneratorMode.READY, gen.Mode);
		Assert.False(wall.activeSelf);
		Assert.Equal(0, ActorManager.GetActorCount(ActorType.ENEMY));

		// The runner's output is kept in log so that a failing assertion prints it together with
		// the direction and the player's position.
		log = Run("key Horizontal+ 40");
		Assert.True(gen.Mode == Generator.GeneratorMode.CHECK, dir + " " + player.MyTransform.position + log);
		Assert.True(wall.activeSelf);
		ZALNETOR_Actor enemy = ActorManager.GetActorList(ActorType.ENEMY)[0];
		Assert.True(Vector3.Distance(dir * 9f, enemy.MyTransform.position) < 1.5f, log);

		// Setting HP to 0 kills the enemy without an attack. The 900 frames give the generator
		// time to reach FINISH, which turns the wall off again, while the stage itself stays
		// uncleared.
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
		// The HUD counters are looked up before the kill, and their names are reused at the end to
		// dump their labels.
		GameObject coins = Player.Resolve(GameMainPath + "/IngameCoinViewController");
		GameObject drops = Player.Resolve(GameMainPath + "/IngameCommonDropNumViewController");
		Generator gen = PlaceStage(Vector3.zero, new Vector3(0f, 0f, 3f), false, ActorName.PYOKOPYOKO);
		Run("wait 5");
		ZALNETOR_Actor enemy = ActorManager.GetActorList(ActorType.ENEMY)[0];
		// Gold and genie points are set on this enemy's own param, so the expected 30 coins and 5
		// points can only come from its death.
		enemy.Status.MyEnemyParam.Gold = 30;
		enemy.Status.MyEnemyParam.GeniePoint = 5;
		// The drop rate is set to 10000 before the kill, and the test then expects exactly one
		// common drop.
		GameManager.CurrentGameData.normal_drop_rate = 10000;

		enemy.Status.HP = 0f;
		log = Run("wait 5");
		Assert.Equal(30, GameManager.CoinNum);
		Assert.Equal(5, GameManager.GeniePoint);
		Assert.Equal(1, GameManager.CommonDropNum);
		// Right after the kill, grana_S still sits under World. The dump of World is the failure
		// message if it does not.
		Assert.True(Player.Resolve("World/grana_S(Clone)") != null, Player.Dump("World"));

		// the grana fly to the player and go
		log += Run("wait 120");
		Assert.Null(Player.Resolve("World/grana_S(Clone)"));
		// A dump shows label texts in quotes, so "30" and "1" mean that the HUD labels took the
		// new counts.
		Assert.Contains("\"30\"", Player.Dump(GameMainPath + "/" + coins.name));
		Assert.Contains("\"1\"", Player.Dump(GameMainPath + "/" + drops.name));
	}

	[Fact]
	public void ThePlayersHpBarFollowsItsHpAndMovesWithTheHandedness()
	{
		StartBattle(1);
		GameObject bar = Player.Resolve(GameMainPath + "/BottomLeftAnchorTransform/PlayerHpBar");
		// With RIGHT handedness the bar hangs under the bottom-left anchor at (50, 115). Switching
		// to LEFT must move it under the bottom-right anchor at (-270, 115) within two frames.
		Config.handedness = HandednessType.RIGHT;
		log = Run("wait 5");
		Assert.True("BottomLeftAnchorTransform" == bar.transform.parent.name, log + Player.Dump(GameMainPath));
		Assert.Equal(new Vector3(50f, 115f, 0f), bar.transform.localPosition);
		UISprite hp = bar.transform.Find("HpSprite").GetComponent<UISprite>();
		UISprite damage = bar.transform.Find("DamageSprite").GetComponent<UISprite>();
		Assert.Equal(1f, hp.fillAmount);

		ZALNETOR_Actor player = GameManager.PlayerActor;
		// Taking a quarter of MaxHP leaves 0.75. The HP sprite reaches that within two frames,
		// while the damage sprite still shows more and only comes down to 0.75 after 70 more
		// frames.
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
	public void ThePlayersSpBarFollowsItsSp()
	{
		StartBattle(1);
		UISprite sp = Player.Resolve(GameMainPath + "/PlayerSpBar/BarSprite").GetComponent<UISprite>();
		// Full SP minus 50 gives a fill of 0.5, so the test relies on the player starting full
		// with a maximum of 100. Adding 50 back gives 1 again.
		Run("call World/LILY(Clone) SubSP 50");
		Run("wait 2");
		Assert.Equal(0.5f, sp.fillAmount);
		Run("call World/LILY(Clone) AddSP 50");
		Run("wait 2");
		Assert.Equal(1f, sp.fillAmount);
	}

	[Fact]
	public void AHitOpensTheTreasureChestWhichCountsAndDropsAndTheWarpTriggerMovesThePlayer()
	{
		StartBattle(1);
		ZALNETOR_Actor player = GameManager.PlayerActor;
		Hammer(0f);
		GameManager.CurrentGameData.normal_drop_rate = 10000;

		// the stage's chest (found by ActorManager.FindTreasure as the battle's loading does) and warp
		GameObject chest = new GameObject("TreasureChest");
		// The tag and the trigger collider let FindTreasure find the chest and let the hammer's
		// hit reach it. SetField puts the added Animation into the chest's MyAnimation field.
		chest.tag = "TreasureChest";
		chest.transform.position = new Vector3(0f, 0f, 1f);
		chest.AddComponent<BoxCollider>().isTrigger = true;
		chest.AddComponent<Animation>();
		TreasureChest box = chest.AddComponent<TreasureChest>();
		SetField(box, "MyAnimation", chest.GetComponent<Animation>());
		// FindTreasure runs only after the chest exists, as the battle's loading would run it. Two
		// frames then pass before the swing.
		ActorManager.FindTreasure();
		Run("wait 2");

		log = Run("key Fire1");
		log += Run("wait 60");
		// One zero-power hit must open the chest, mark its status dead, count as one combo hit and
		// leave one itemBag under World.
		Assert.True(box.IsOpen, log);
		Assert.False(chest.GetComponent<ZALNETOR_Status>().IsAlive);
		Assert.Equal(1, GameManager.ComboNum);
		Assert.Equal(1, GameManager.CommonDropNum);
		Assert.True(Player.Resolve("World/itemBag(Clone)") != null, Player.Dump("World"));

		Vector3 start = player.MyTransform.position;
		Run("key Horizontal+ 10");
		// The walking direction is measured from the player's own start. The warp's trigger goes 5
		// m along it, while the PopUpPoint lies far off at (30, 0, 30).
		Vector3 dir = (player.MyTransform.position - start).normalized;
		GameObject warp = new GameObject("WarpPoint");
		GameObject trigger = new GameObject("Trigger");
		// Both children hang under the WarpPoint object before its component is added. Their world
		// positions are set after parenting.
		trigger.transform.SetParent(warp.transform, false);
		trigger.transform.position = start + dir * 5f;
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		trigger.AddComponent<WarpTrigger>();
		GameObject pop = new GameObject("PopUpPoint");
		pop.transform.SetParent(warp.transform, false);
		pop.transform.position = new Vector3(30f, 0f, 30f);
		warp.AddComponent<WarpPoint>();
		Run("wait 2");
		// Before walking, the player is more than 10 m from the pop-up point, so a distance under
		// 1 m afterwards can only come from the warp.
		Assert.True(Vector3.Distance(player.MyTransform.position, pop.transform.position) > 10f);

		Run("key Horizontal+ 40");
		Assert.True(Vector3.Distance(player.MyTransform.position, pop.transform.position) < 1f, player.MyTransform.position.ToString());
	}

	// the stage's data may end with a wave's empty-name separator: the generator still finishes
	[Fact]
	public void AGeneratorWhoseDataEndsWithASeparatorFinishes()
	{
		StartBattle(1);
		// Passing ActorName.NONE after the enemy makes the data end with the separator. One kill
		// and 900 frames must still bring the generator to FINISH.
		Generator gen = PlaceStage(Vector3.zero, new Vector3(0f, 0f, 3f), false, ActorName.PYOKOPYOKO, ActorName.NONE);
		Run("wait 5");
		ActorManager.GetActorList(ActorType.ENEMY)[0].Status.HP = 0f;
		Run("wait 900");
		Assert.Equal(Generator.GeneratorMode.FINISH, gen.Mode);
	}

	[Fact]
	public void AnEnemysLifeBarFollowsItAndItsHpAndGoesWhenItDies()
	{
		StartBattle(1);
		Generator gen = PlaceStage(Vector3.zero, new Vector3(0f, 0f, 3f), false, ActorName.PYOKOPYOKO);
		Run("wait 5");
		ZALNETOR_Actor enemy = ActorManager.GetActorList(ActorType.ENEMY)[0];
		// The life bar is taken as the first ActorLifeBar found in the scene. It must belong to
		// the spawned enemy and sit LifeBarOffset above it.
		ActorLifeBar bar = (ActorLifeBar)Object.FindObjectOfType(typeof(ActorLifeBar));
		Assert.True(bar != null);
		Assert.Same(enemy, bar.Actor);
		Assert.Equal(enemy.MyTransform.position + new Vector3(0f, ActorLifeBar.LifeBarOffset, 0f), bar.MyTransform.position);

		enemy.Status.SubHP(enemy.Status.MaxHP * 0.3f);
		Run("wait 1");
		// After the enemy loses 30% of MaxHP, the LifeBar animation's time reads 0.3, so the
		// animation position follows the share of HP lost.
		Assert.Equal(0.3f, bar.Anim["LifeBar"].time, 3);

		enemy.Status.HP = 0f;
		Run("wait 2");
		// Unity's == reports a destroyed object as null, so this checks that the bar was destroyed
		// after the death.
		Assert.True(bar == null);
	}

	[Fact]
	public void TheMajinButtonIsChargedByTheGeniesSpAndStartsTheSkillWhoseShippedHitFollowsItsCutIn()
	{
		StartBattle(1);
		ZALNETOR_Actor player = GameManager.PlayerActor;
		player.Status.ResetCombo();
		string path = GameMainPath + "/TopRightAnchorTransform/IngameMajinButtonPositionController/Button1";
		GameObject button = Player.Resolve(path);
		UISprite charged = button.transform.Find("ChargedSignSprite").GetComponent<UISprite>();
		UISprite meter = button.transform.Find("MeterSprite").GetComponent<UISprite>();
		log = Run("wait 5");
		// The button starts charged, which tells that the battle begins with full SP.
		Assert.True(charged.enabled, log);

		player.Status.SubSP(50f);
		Run("wait 10");
		Assert.False(charged.enabled);
		// With half the SP gone, the meter shows 0.5 and a click starts no skill.
		Assert.Equal(0.5f, meter.fillAmount, 2);
		Run("call " + path + " OnClickButton");
		Assert.False(player.SpecialSkill.NowPlaying);

		player.Status.AddSP(50f);
		Run("wait 10");
		Assert.True(charged.enabled);
		// The enemy is made through the debug menu. The actor is loaded first, and the overlay
		// gets 60 frames to load before CreateEnemy is called on it.
		Run("call ActorManager LoadActor PYOKOPYOKO");
		Run("call HUDRoot LoadOverlay DebugMenu");
		Run("wait 60");
		Run("call " + Overlay + "DebugMenu CreateEnemy PYOKOPYOKO");
		ZALNETOR_Actor enemy = ActorManager.GetActorList(ActorType.ENEMY)[0];
		log = Run("call " + path + " OnClickButton");
		Run("wait 1");
		Assert.True(player.SpecialSkill.NowPlaying, log);
		Assert.True(IngameCutIn.Instance.IsPlaying);
		// Right after the click, SP is spent down to 0 while the enemy still has full HP. The hit
		// comes only after the cut-in, which the 300-frame wait lets finish.
		Assert.Equal(0f, player.Status.SP);
		Assert.Equal(enemy.Status.MaxHP, enemy.Status.HP);
		log += Run("wait 300");
		Assert.False(IngameCutIn.Instance.IsPlaying);
		Assert.False(player.SpecialSkill.NowPlaying, log);
		Assert.True(enemy.Status.HP < enemy.Status.MaxHP, log);	// the genie's skill (skill_hammer) hit it
	}

	[Fact]
	public void TheArrowsPointFromThePlayerAtTheEnemiesWithinTheirRange()
	{
		StartBattle(1);
		ZALNETOR_Actor player = GameManager.PlayerActor;
		// MaxArrows arrows exist from the start of the battle. With no enemy, the one looked up
		// has zero scale and so is hidden.
		Assert.Equal(ActorArrow.MaxArrows, Object.FindObjectsOfType(typeof(ActorArrow)).Length);
		ActorArrow arrow = Player.Resolve("World/arrow(Clone)").GetComponent<ActorArrow>();
		Assert.Equal(Vector3.zero, arrow.MyTransform.localScale);

		PlaceStage(Vector3.zero, new Vector3(0f, 0f, 12f), false, ActorName.PYOKOPYOKO);
		log = Run("wait 5");
		ZALNETOR_Actor enemy = ActorManager.GetActorList(ActorType.ENEMY)[0];
		// shown 3 m from the player towards the enemy, 1 m up, turned to it
		Assert.True(Vector3.one == arrow.MyTransform.localScale, log);
		Vector3 to = enemy.MyTransform.localPosition - player.MyTransform.localPosition;
		Assert.True(player.MyTransform.localPosition + to.normalized * 3f + Vector3.up == arrow.MyTransform.localPosition);
		// For an enemy straight along +z from the player, Atan2(to.z, to.x) is 90°, so the
		// expected yaw is Repeat(-90 - 90, 360) = 180°.
		Assert.Equal(Mathf.Repeat(-Mathf.Atan2(to.z, to.x) * Mathf.Rad2Deg - 90f, 360f), arrow.MyTransform.localEulerAngles.y, 1);

		// beyond 30 m the enemy gets no arrow
		enemy.MyTransform.position = new Vector3(0f, 0f, 40f);
		Run("wait 2");
		// Two frames after the enemy moves out to 40 m, the arrow is back at zero scale.
		Assert.Equal(Vector3.zero, arrow.MyTransform.localScale);
	}

	[Fact]
	public void TheHudsComboNumberCountsThePlayersHitsAndGoesWhenTheComboEnds()
	{
		StartBattle(1);
		Hammer(10f);
		GameObject hud = Player.Resolve(GameMainPath + "/TopLeftAnchorTransform/ActorCombo");
		IngameComboNumViewController num = hud.transform.Find("ComboNumView").GetComponent<IngameComboNumViewController>();
		UISprite bg = hud.transform.Find("BackGroundSprite").GetComponent<UISprite>();
		PlaceStage(Vector3.zero, new Vector3(0f, 0f, 1f), false, ActorName.PYOKOPYOKO);
		log = Run("wait 5");
		ZALNETOR_Actor enemy = ActorManager.GetActorList(ActorType.ENEMY)[0];
		// Raising HP and MaxHP to 1000 keeps the enemy alive through two hammer hits of power 10.
		enemy.Status.HP = enemy.Status.MaxHP = 1000f;
		Assert.False(bg.enabled);

		log += Run("key Fire1");
		log += Run("wait 5");
		Assert.Equal(1, GameManager.ComboNum);
		// GameManager counts the hit at once, but the HUD number stays 0 for a while. It shows 1,
		// with its background on, only after 20 more frames.
		Assert.Equal(0, num.Value);
		Run("wait 20");
		Assert.Equal(1, num.Value);
		Assert.True(bg.enabled);
		Run("wait 20");

		log += Run("key Fire1");
		log += Run("wait 60");
		Assert.True(2 == GameManager.ComboNum, log);
		Assert.Equal(2, num.Value);
		// The digit sprite is named after the digit itself, so a combo of 2 shows sprite "2".
		Assert.Equal("2", hud.transform.Find("ComboNumView/DigitSprite0").GetComponent<UISprite>().spriteName);

		// the player's damage ends the combo
		GameManager.ResetCombo();
		// One frame after ResetCombo, the number must read 0 and the background must be hidden.
		Run("wait 1");
		Assert.Equal(0, num.Value);
		Assert.False(bg.enabled);
	}

	[Fact]
	public void AnAttackBreaksAPotWhoseHeartHealsThePlayerAndAStarMakesThePlayerInvincible()
	{
		StartBattle(1);
		Hammer(0f);
		ZALNETOR_Actor player = GameManager.PlayerActor;
		// Half the HP is taken first so that a heal has room. The expected gain is the integer
		// part of 20% of MaxHP; for example, MaxHP 150 gives 30.
		player.Status.SubHP(player.Status.MaxHP / 2f);
		float hp = player.Status.HP;
		// the stage's heart pot
		GameObject pot = new GameObject("Pot");
		pot.transform.position = new Vector3(0f, 0f, 1f);
		pot.AddComponent<BoxCollider>().isTrigger = true;
		pot.AddComponent<ActorPot>();
		Run("wait 2");

		log = Run("key Fire1");
		log += Run("wait 5");
		// The pot that the hit destroyed compares equal to null.
		Assert.True(pot == null, log);
		Assert.Equal(1, GameManager.ComboNum);
		Assert.True(Player.Resolve("World/HealHeart(Clone)") != null, Player.Dump("World"));
		log += Run("wait 120");
		Assert.True(Player.Resolve("World/HealHeart(Clone)") == null, log + Player.Dump("World"));
		Assert.Equal(hp + (int)(player.Status.MaxHP * 0.2f), player.Status.HP);

		// a star as the star pot drops it (its prefab: a body on the ground, a collider, ActorStar); the
		// player touching it after its first second
		GameObject prefab = EffectManager.Instance.effectPrefabs[(int)EffectNo.Star];
		// The Rigidbody without gravity, the collider and ActorStar are added to the Star prefab
		// itself, so the star that EffectManager.Create makes carries them.
		prefab.AddComponent<Rigidbody>().useGravity = false;
		prefab.AddComponent<SphereCollider>();
		prefab.AddComponent<ActorStar>();
		GameObject star = EffectManager.Create(EffectNo.Star, null, new Vector3(0f, 0f, 5f), "FLOOR");
		// The 65 frames pass with the star away from the player, so the player is not invincible
		// yet. The star is then moved onto the player, and within two frames it is gone and the
		// player is invincible.
		log = Run("wait 65");
		Assert.False(player.Status.IsInvincible);
		star.transform.position = player.MyTransform.position;
		log += Run("wait 2");
		Assert.True(star == null, log);
		Assert.True(player.Status.IsInvincible);
	}
}
