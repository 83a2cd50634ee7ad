// The battle's actors (combo, melee hits and damage, death), through ActorManager as the
// battle creates them.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a battle, spawns enemies with their parameters filled in, then advances frames
/// through Run commands ("key", "wait") and checks actor state. Run output is gathered in log so
/// that a failing assert shows what happened; one second is 60 frames, as the ailment timing check
/// divides frames by 60.
/// </summary>
public class ActorTests : BattleTest
{
	// an enemy as the Generator creates it: the actor, then its EnemyParam
	protected ZALNETOR_Actor SpawnEnemy(ActorName name, Vector3 pos, int maxHP)
	{
		// The prefab and the EnemyParam must both be registered under this name before CreateActor
		// can build the actor and GetData can find its data.
		AddActorPrefab(name, EnemyParts);
		EnemyParam param = AddEnemyParam(name);
		// This is set before SetParamForEnemy reads the param, which is why the spawned enemy
		// starts with this HP; later asserts compare against it (for example, 1000).
		param.MaxHP = maxHP;
		ZALNETOR_Actor enemy = ActorManager.CreateActor(name, ActorType.ENEMY, null, pos, Quaternion.identity);
		// The data is fetched by the status's own useEnemyParamName, not by the ActorName passed
		// in.
		enemy.Status.SetParamForEnemy(EnemyParamManager.Instance.GetData(enemy.Status.useEnemyParamName, 1));
		return enemy;
	}

	/// <summary>
	/// Registers hammer attacks A and B so that pressing Fire1 can step the combo from one to the
	/// next; each carries a melee hit of power 10.
	/// </summary>
	void StartWithHammer()
	{
		StartBattle(1);
		AttackData a = AddAttackData("HammerAttackA", 0.5f, 0.2f, MeleeHit(10f, 2f));
		a.Weapon = WEAPON_TYPE.HAMMER;
		AttackData b = AddAttackData("HammerAttackB", 0.5f, 0.2f, MeleeHit(10f, 2f));
		b.Weapon = WEAPON_TYPE.HAMMER;
	}

	[Fact]
	public void EachPressStepsTheComboAndAMeleeHitTakesTheEnemysHpUntilItDies()
	{
		StartWithHammer();
		ZALNETOR_Actor player = GameManager.PlayerActor;
		ZALNETOR_Actor enemy = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(0f, 0f, 1f), 1000);
		player.Status.IsAvoid = false;

		// The first press moves the skill index to 1 and the combo count to 1, and its hit lowers
		// the enemy's HP.
		log = Run("key Fire1");
		log += Run("wait 10");
		Assert.Equal(1, player.Status.SkillIndex);
		float hp1 = enemy.Status.HP;
		Assert.True(hp1 < 1000f, log);
		Assert.Equal(1, GameManager.ComboNum);

		// The second press is given 30 frames; it must move to skill 2 and take more HP than the
		// first hit left.
		log += Run("key Fire1");
		log += Run("wait 30");
		Assert.Equal(2, player.Status.SkillIndex);
		Assert.True(enemy.Status.HP < hp1, log);
		Assert.Equal(2, GameManager.ComboNum);

		// With 1 HP left, the third hit kills the enemy; its GeniePoint of 5 must then be added to
		// GameManager.GeniePoint.
		enemy.Status.HP = 1f;
		enemy.Status.MyEnemyParam.GeniePoint = 5;
		log += Run("wait 60");
		log += Run("key Fire1");
		log += Run("wait 10");
		Assert.False(enemy.Status.IsAlive);
		Assert.Equal(5, GameManager.GeniePoint);
		// blown away (no ground here: its 10 s limit), then the death motion and the destroy
		Assert.True(enemy.Damager.NowBlowAway);
		// 800 frames is about 13.3 s, which covers the 10 s blow-away limit plus the death motion.
		// Unity's overloaded == makes the destroyed enemy compare equal to null.
		log += Run("wait 800");
		Assert.True(enemy == null, log);
		Assert.Equal(0, ActorManager.GetActorCount(ActorType.ENEMY));
	}

	// an enemy's hit on the player, placed as ZALNETOR_Attack's Hit places it
	ZALNETOR_Actor EnemyHit(ZALNETOR_Actor enemy, HitData data)
	{
		// Registers the hit's attack data under the name the bullet's Do call receives.
		AttackData atk = AddAttackData("EnemyAttack", 0.5f, 0.2f, data);
		// The melee bullet is an ENEMY_BULLET parented to the enemy's transform at zero offset, so
		// the hit starts at the enemy.
		ZALNETOR_Actor bullet = ActorManager.CreateActor(ActorName.BULLET_MELEE, ActorType.ENEMY_BULLET, enemy.MyTransform, Vector3.zero);
		bullet.tag = "EnemyAttack";
		// The bullet carries the enemy's Attack, which is why setting enemy.Status.Attack changes
		// the damage the player takes.
		bullet.Status.Attack = enemy.Status.Attack;
		bullet.Hit.Do(enemy, atk, data);
		return bullet;
	}

	[Fact]
	public void AnIdlePlayerRollsAwayFromAnEnemysHitAndAMovingOneTakesAttackLessDefenceByItsRise()
	{
		StartWithHammer();
		ZALNETOR_Actor player = GameManager.PlayerActor;
		ZALNETOR_Actor enemy = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(0f, 0f, 1f), 1000);
		// An attack of 50 is the value the damage range below is worked from.
		enemy.Status.Attack = 50;
		float hp = player.Status.HP;
		float defense = player.Status.Defense;

		// no input: InputManager leaves the player avoiding, and the hit makes it roll
		Run("wait 60");
		// The player is idle and still avoiding, so this hit leaves HP unchanged and starts a
		// roll.
		EnemyHit(enemy, MeleeHit(1f, 2f));
		Run("wait 2");
		Assert.Equal(hp, player.Status.HP);
		Assert.True(player.Rolling.NowRolling);

		// moving: the hit takes rise * (attack - defence), LILY's rise being 10-80 % (master), resets the
		// combo and gives the no-damage time
		Run("wait 90");
		// Raising the combo to 3 makes its reset to 0 by the hit observable.
		GameManager.AddCombo(3);
		// The player is held moving before and after the hit, so it takes damage instead of
		// rolling.
		Run("key Horizontal+ 2");
		EnemyHit(enemy, MeleeHit(1f, 2f));
		log = Run("key Horizontal+ 2");
		float damage = hp - player.Status.HP;
		// For instance, with a defence of 10 the allowed damage is 0.1 × 40 = 4 up to 0.8 × 40 =
		// 32, with 0.01 of float slack at each end.
		Assert.InRange(damage, 0.1f * (50f - defense) - 0.01f, 0.8f * (50f - defense) + 0.01f);
		Assert.Equal(0, GameManager.ComboNum);
		Assert.True(player.Status.IsInvincible);

		// A second hit inside the no-damage time must leave this HP untouched.
		float hp2 = player.Status.HP;
		EnemyHit(enemy, MeleeHit(1f, 2f));
		Run("key Horizontal+ 2");
		Assert.Equal(hp2, player.Status.HP);
	}

	[Fact]
	public void APoisonGeniesHitPoisonsByTheResistAndThePoisonDrainsHpForItsTime()
	{
		// LILY's first genie (login data) is a hammer of attribute 4: POISON, probability 1
		StartWithHammer();
		// The two enemies sit at x −0.8 and 0.8, 1 m ahead, so one hammer hit reaches both.
		ZALNETOR_Actor resistant = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(-0.8f, 0f, 1f), 1000);
		// A resist of 100 blocks the poison while the hit's damage still lands.
		resistant.Status.MyEnemyParam.PoisonResist = 100;
		ZALNETOR_Actor weak = SpawnEnemy(ActorName.SHEEP, new Vector3(0.8f, 0f, 1f), 1000);

		Run("key Fire1");
		Run("wait 10");
		Assert.True(weak.Status.IsStatusAilment(StatusAilment.POISON));
		Assert.False(resistant.Status.IsStatusAilment(StatusAilment.POISON));
		Assert.True(resistant.Status.HP < 1000f);

		// a tick every 2 s for 10 s
		float hp = weak.Status.HP;
		// 130 frames is about 2.2 s, long enough for one 2 s tick.
		Run("wait 130");
		Assert.True(weak.Status.HP < hp);
		// Another 500 frames puts the time about 10.7 s after the hit, past the poison's 10 s.
		Run("wait 500");
		Assert.False(weak.Status.IsStatusAilment(StatusAilment.POISON));
		hp = weak.Status.HP;
		// Another 130 frames would have held a tick if the poison were still running.
		Run("wait 130");
		Assert.Equal(hp, weak.Status.HP);
	}

	[Fact]
	public void LockOnPicksTheNearestEnemyInRangeAndSwitchesToANearerOneWhileRunning()
	{
		StartWithHammer();
		ZALNETOR_Actor player = GameManager.PlayerActor;
		// The sheep is 4.5 m away and the other enemy 3 m away, so the lock goes to the nearer one
		// at 3 m.
		SpawnEnemy(ActorName.SHEEP, new Vector3(0f, 0f, 4.5f), 1000);
		ZALNETOR_Actor near = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(3f, 0f, 0f), 1000);
		Run("wait 5");
		Assert.Same(near, player.LockOn.Target);

		// standing still the lock stays; running, it goes to the nearest
		ZALNETOR_Actor nearer = SpawnEnemy(ActorName.SHEEP_L, new Vector3(-1.5f, 0f, 0f), 1000);
		// The new enemy at 1.5 m is nearer still, but a standing player keeps its lock.
		Run("wait 5");
		Assert.Same(near, player.LockOn.Target);
		Run("key Horizontal+ 3");
		Assert.Same(nearer, player.LockOn.Target);
	}

	/// <summary>
	/// Builds one mode-change rule through its private fields: the condition, the comparison, the
	/// threshold, and the index of the mode to switch to.
	/// </summary>
	static AIModeChangeSetting Change(AIModeChangeCondition condition, AIModeChangeOperator op, float parameter, int next)
	{
		AIModeChangeSetting c = new AIModeChangeSetting();
		SetField(c, "_condition", condition);
		SetField(c, "_operator", op);
		SetField(c, "_parameter", parameter);
		SetField(c, "_nextModeIndex", next);
		return c;
	}

	/// <summary>
	/// Builds a mode with the nav mesh off; with no changes passed, params gives an empty array, so
	/// the mode never switches.
	/// </summary>
	static AIModeSetting Mode(AIMode mode, params AIModeChangeSetting[] changes)
	{
		AIModeSetting m = Player.Blank(new AIModeSetting());
		SetField(m, "_mode", mode);
		SetField(m, "_useNavMesh", false);
		m.ModeChangeSettings = changes;
		return m;
	}

	[Fact]
	public void ASleepingEnemyWakesByThePlayersDistanceOrByItsHp()
	{
		StartWithHammer();
		// Both enemies start 8 m from the player, outside the 4 m wake distance.
		ZALNETOR_Actor first = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(8f, 0f, 0f), 1000);
		ZALNETOR_Actor second = SpawnEnemy(ActorName.SHEEP, new Vector3(-8f, 0f, 0f), 1000);
		// their AIModeSetting: asleep until the player is within 4 m or the HP is under 90 %
		AISettingData setting = ScriptableObject.CreateInstance<AISettingData>();
		// Only the modes are replaced; the action setting is kept from the spawned AI.
		setting.ActionSetting = first.AI.AISetting.ActionSetting;
		setting.ModeSettings = new AIModeSetting[]
		{
			Mode(AIMode.Sleep, Change(AIModeChangeCondition.PlayerDistance, AIModeChangeOperator.LessEqual, 4f, 1), Change(AIModeChangeCondition.HP, AIModeChangeOperator.Less, 0.9f, 1)),
			Mode(AIMode.Normal),
		};
		// Both enemies share the same setting object.
		SetField(first.AI, "_AISetting", setting);
		SetField(second.AI, "_AISetting", setting);
		Run("wait 120");
		Assert.Equal(AIMode.Sleep, GetField(first.AI, "aiMode"));
		Assert.Equal(AIMode.Sleep, GetField(second.AI, "aiMode"));

		// Moving the enemy to 3 m meets the distance rule (3 ≤ 4).
		first.MyTransform.position = new Vector3(3f, 0f, 0f);
		// An HP of 800 out of 1000 is 0.8, which meets the "less than 0.9" rule.
		second.Status.HP = 800f;
		Run("wait 5");
		Assert.Equal(AIMode.Normal, GetField(first.AI, "aiMode"));
		Assert.Equal(AIMode.Normal, GetField(second.AI, "aiMode"));
	}

	[Fact]
	public void ARangedBulletFliesHitsTheEnemyAndEndsOrEndsAtItsLifeTime()
	{
		StartBattle(1);
		// A melee hit is turned into a ranged arrow bullet with speed 0.2 and a 1 s life, starting
		// 1 m ahead at a height of 1.
		HitData arrow = MeleeHit(10f, 0.5f);
		SetField(arrow, "_TypeOfBullet", BulletType.RANGED);
		SetField(arrow, "_ActorName", ActorName.BULLET_ARROW);
		SetField(arrow, "_Speed", 0.2f);
		SetField(arrow, "_LifeTime", 1f);
		SetField(arrow, "_Position", new Vector3(0f, 1f, 1f));
		// No StartWithHammer here, so this arrow attack is the only hammer attack registered.
		AddAttackData("HammerAttackA", 0.5f, 0.2f, arrow).Weapon = WEAPON_TYPE.HAMMER;
		ZALNETOR_Actor enemy = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(0f, 0f, 6f), 1000);

		Run("key Fire1");
		Run("wait 5");
		ZALNETOR_Actor bullet = ActorManager.GetActorList(ActorType.PLAYER_BULLET)[0];
		float z = bullet.MyTransform.position.z;
		// After 5 frames the arrow must have flown past its start at z 1, while the enemy at z 6
		// is still unhit.
		Assert.True(z > 1.5f, "z " + z);
		Assert.Equal(1000f, enemy.Status.HP);
		Run("wait 30");
		Assert.True(enemy.Status.HP < 1000f);
		// After 30 more frames the arrow has hit the enemy and is destroyed.
		Assert.True(bullet == null);

		// nothing in its way: it ends at its life time
		enemy.MyTransform.position = new Vector3(20f, 0f, 0f);
		Run("wait 60");
		Run("key Fire1");
		Run("wait 10");
		bullet = ActorManager.GetActorList(ActorType.PLAYER_BULLET)[0];
		// Ten frames after the press the arrow still exists; 60 more frames pass its 1 s life, and
		// it is gone.
		Assert.True(bullet != null);
		Run("wait 60");
		Assert.True(bullet == null);
	}

	[Fact]
	public void AParentEnemyPlacesItsChildBehindItAsItsFollowerAndTheChildGoesWithIt()
	{
		StartWithHammer();
		// The child prefab is EnemyParts plus ZALNETOR_ChildActor, and the parent prefab is
		// EnemyParts plus ZALNETOR_ChildrenManager.
		Type[] childParts = new Type[EnemyParts.Length + 1];
		EnemyParts.CopyTo(childParts, 0);
		childParts[EnemyParts.Length] = typeof(ZALNETOR_ChildActor);
		AddActorPrefab(ActorName.SHEEP_L, childParts);
		AddEnemyParam(ActorName.SHEEP_L);
		Type[] parentParts = new Type[EnemyParts.Length + 1];
		EnemyParts.CopyTo(parentParts, 0);
		parentParts[EnemyParts.Length] = typeof(ZALNETOR_ChildrenManager);
		AddActorPrefab(ActorName.SHEEP, parentParts);
		AddEnemyParam(ActorName.SHEEP);
		// the parent prefab's setting: one dependent child behind it; no blow-away at death
		GameObject prefab = ModelManager.GameDataModel.ActorPrefabModel.actorPrefabList[(int)ActorName.SHEEP].prefabObject;
		ZALNETOR_ChildrenManager.ChildSetting child = new ZALNETOR_ChildrenManager.ChildSetting();
		SetField(child, "_childActorName", ActorName.SHEEP_L);
		SetField(child, "_relation", ZALNETOR_ChildrenManager.RelationType.Dependence);
		SetField(child, "_generateActorType", ActorType.ENEMY);
		SetField(child, "_startPos", ZALNETOR_ChildrenManager.StartPosType.BackParent);
		SetField(prefab.GetComponent<ZALNETOR_ChildrenManager>(), "_childSettings", new ZALNETOR_ChildrenManager.ChildSetting[] { child });
		// Turning off blow-away lets the dead parent be destroyed within the 240-frame wait
		// instead of flying for up to 10 s.
		SetField(prefab.GetComponent<ZALNETOR_Damager>(), "DisableBlowAway", true);

		ZALNETOR_Actor parent = ActorManager.CreateActor(ActorName.SHEEP, ActorType.ENEMY, null, new Vector3(0f, 0f, 6f), Quaternion.identity);
		parent.Status.SetParamForEnemy(EnemyParamManager.Instance.GetData("SHEEP", 1));
		// Two frames let the manager create its child.
		Run("wait 2");
		ZALNETOR_ChildActor kid = parent.GetComponent<ZALNETOR_ChildrenManager>().MyChildren[0];
		Assert.Same(parent, kid.ParentActor);
		Assert.Same(parent, ((ZALNETOR_AI)kid.BaseActor.AI).FollowTarget);
		// The parent stands at z 6 facing +z (identity rotation), so a child placed behind it
		// lands 1.5 m back, at z 4.5.
		Assert.Equal(new Vector3(0f, 0f, 4.5f), kid.BaseActor.MyTransform.position);

		// As a dependent child, the kid is destroyed together with its dead parent.
		parent.Status.HP = 0f;
		log = Run("wait 240");
		Assert.True(parent == null, log);
		Assert.True(kid == null);
	}

	[Fact]
	public void AComboAiChainsItsActionsInOrderAndEnds()
	{
		StartWithHammer();
		ZALNETOR_Actor enemy = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(0f, 0f, 8f), 1000);
		// Both attack names are registered so the combo's action list can resolve them.
		AddAttackData("EnemyBite", 0.3f, 0.2f);
		AddAttackData("EnemyTail", 0.3f, 0.2f);
		Run("wait 2");
		ZALNETOR_ComboAI combo = enemy.AI.ComboAI;
		combo.ActionSetting.ActionList = new string[] { "EnemyBite", "EnemyTail" };
		AIComboSetting setting = combo.ActionSetting.ComboSettings[0];
		// The combo's action indexes 0 and 1 pick Bite, then Tail, from the action list.
		SetField(setting, "_actionIndex", new int[] { 0, 1 });

		combo.StartCombo(setting, true);
		Run("wait 2");
		Assert.True(enemy.Attack.NowAttacking);
		Assert.Equal("EnemyBite", GetField(combo, "nowAttackName"));
		// Twenty frames later the combo has moved on to its second action and is still attacking;
		// twenty more frames end the combo.
		Run("wait 20");
		Assert.Equal("EnemyTail", GetField(combo, "nowAttackName"));
		Assert.True(enemy.Attack.NowAttacking);
		Assert.False(combo.ComboEnd);
		Run("wait 20");
		Assert.True(combo.ComboEnd);
	}

	[Fact]
	public void APlayersHitTakesRiseTimesGenieAttackPowerAndWeaponRateLessDefenceByTheEnemysWeaponRate()
	{
		StartWithHammer();
		ZALNETOR_Actor weak = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(-0.8f, 0f, 1f), 1000);
		// A hammer rate of 300 triples the damage, and a rate of 30 cuts it to 0.3 times.
		weak.Status.MyEnemyParam.HammerDamageRate = 300;
		ZALNETOR_Actor hard = SpawnEnemy(ActorName.SHEEP, new Vector3(0.8f, 0f, 1f), 1000);
		hard.Status.MyEnemyParam.HammerDamageRate = 30;
		// Both resists are 100 so that poison ticks from the login genie do not add to the HP lost
		// being measured.
		hard.Status.MyEnemyParam.PoisonResist = 100;
		weak.Status.MyEnemyParam.PoisonResist = 100;

		Run("key Fire1");
		Run("wait 10");

		// LILY (master): rise 10-100 %, hammer rate 100 %; the genie's attack 26, the hit's power 10,
		// the enemy's defence 10: 0.1-1.0 x (26 x 10 - 10), then x the enemy's hammer rate
		Assert.InRange(1000f - weak.Status.HP, 0.1f * 250f * 3f - 0.01f, 250f * 3f + 0.01f);
		Assert.InRange(1000f - hard.Status.HP, 0.1f * 250f * 0.3f - 0.01f, 250f * 0.3f + 0.01f);
	}

	[Fact]
	public void AnAwakeEnemyInAttackMoveModeApproachesThePlayerAndAttacksInRange()
	{
		StartWithHammer();
		ZALNETOR_Actor enemy = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(0f, 0f, 8f), 1000);
		enemy.Status.MoveSpeed = 4f;
		AddAttackData("EnemyBite", 0.5f, 0.3f);
		// its setting: awake, moving to attack (aggressive), one attack combo used within 2 m
		AIComboSetting bite = Player.Blank(new AIComboSetting());
		SetField(bite, "_actionIndex", new int[] { 0 });
		SetField(bite, "_type", AIActionType.Attack);
		SetField(bite, "_useRangeMax", 2f);
		SetField(bite, "_useAngleMax", 360f);
		// With frequency 1, the normal mode always picks combo 0 when it is in range.
		AIUseActionSetting use = new AIUseActionSetting();
		SetField(use, "_comboIndex", 0);
		SetField(use, "_frequency", 1f);
		AIModeSetting normal = Mode(AIMode.Normal);
		SetField(normal, "_moveMode", AIMoveMode.Attack);
		SetField(normal, "_aggressive", 1f);
		SetField(normal, "_useActionSettings", new AIUseActionSetting[] { use });
		AISettingData setting = ScriptableObject.CreateInstance<AISettingData>();
		setting.ActionSetting = Player.Blank(new AIActionSetting());
		setting.ActionSetting.ActionList = new string[] { "EnemyBite" };
		setting.ActionSetting.ComboSettings = new AIComboSetting[] { bite };
		setting.ModeSettings = new AIModeSetting[] { normal };
		SetField(enemy.AI, "_AISetting", setting);

		log = "";
		bool attacked = false;
		// Advances one frame at a time, for at most 600 frames, and stops on the first frame the
		// enemy is attacking.
		for (int i = 0; i < 600 && !attacked; i++) { log += Run("wait"); attacked = enemy.Attack.NowAttacking; }
		Assert.True(attacked, log);
		float dist = Vector3.Distance(enemy.MyTransform.position, GameManager.PlayerActor.MyTransform.position);
		// The allowed 2.5 m is the 2 m use range plus 0.5 m of slack.
		Assert.True(dist <= 2.5f, "distance " + dist);
	}

	[Fact]
	public void AStickBulletSticksToTheLockedEnemyHitsItByItsColliderAndEndsAtItsLifeTime()
	{
		StartBattle(1);
		// The needle needs its own prefab built from the stick bullet parts.
		AddActorPrefab(ActorName.BULLET_NEEDLE, Player.StickBulletParts);
		HitData needle = MeleeHit(10f, 0.5f);
		SetField(needle, "_TypeOfBullet", BulletType.STICK);
		SetField(needle, "_ActorName", ActorName.BULLET_NEEDLE);
		SetField(needle, "_LifeTime", 1f);
		SetField(needle, "_Position", new Vector3(0f, 0f, 1f));
		AddAttackData("HammerAttackA", 0.5f, 0.2f, needle).Weapon = WEAPON_TYPE.HAMMER;
		ZALNETOR_Actor enemy = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(3f, 0f, 0f), 1000);
		enemy.Status.MyEnemyParam.PoisonResist = 100;
		// Five frames let the lock-on take the enemy at 3 m, the one the needle goes onto.
		Run("wait 5");

		// placed before the player, it goes onto the lock-on target, follows it and hits it (a sphere)
		log = Run("key Fire1");
		log += Run("wait 1");
		ZALNETOR_Actor bullet = ActorManager.GetActorList(ActorType.PLAYER_BULLET)[0];
		// With no collider type set, the needle gets a sphere collider.
		Assert.IsType<SphereCollider>(bullet.GetComponent<Collider>());
		log += Run("wait 4");
		Assert.InRange(Vector3.Distance(enemy.MyTransform.position, bullet.MyTransform.position), 0f, 0.3f);
		float hp = enemy.Status.HP;
		Assert.True(hp < 1000f, log);
		// Moving the enemy 2 m must leave the needle within 0.3 m of it after 2 frames.
		enemy.MyTransform.position = new Vector3(3f, 0f, 2f);
		Run("wait 2");
		Assert.InRange(Vector3.Distance(enemy.MyTransform.position, bullet.MyTransform.position), 0f, 0.3f);
		// Sixty more frames pass the 1 s life time.
		Run("wait 60");
		Assert.True(bullet == null);

		// a capsule hits as well
		SetField(needle, "_TypeOfCollider", ColliderType.CAPSULE);
		SetField(needle, "_Height", 2f);
		Run("key Fire1");
		Run("wait 1");
		Assert.IsType<CapsuleCollider>(ActorManager.GetActorList(ActorType.PLAYER_BULLET)[0].GetComponent<Collider>());
		Run("wait 4");
		Assert.True(enemy.Status.HP < hp);
	}

	[Fact]
	public void TheChargeSkillChargesThenRunsItsAttacksMotionAndHit()
	{
		StartWithHammer();
		ZALNETOR_Actor player = GameManager.PlayerActor;
		AddAttackData("PlayerChargeAttack", 0.5f, 0.2f, MeleeHit(10f, 2f));
		ZALNETOR_Actor enemy = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(0f, 0f, 1f), 1000);
		enemy.Status.MyEnemyParam.PoisonResist = 100;
		ZALNETOR_ChargeSkill charge = player.GetComponent<ZALNETOR_ChargeSkill>();
		Animator animator = player.ActorMotion.MyAnimator[0];
		// The animator's parameters are read from its private dictionary, keyed by parameter id.
		System.Collections.Generic.Dictionary<int, object> parameters = (System.Collections.Generic.Dictionary<int, object>)GetField(animator, "parameters");
		log = Run("wait 5");

		// held: the charge motion (step 1); released: step 2, the charge attack's motion and hit for 0.4 s
		charge.Ready();
		log += Run("wait 30");
		// While charging, the step is 1 and no hit has landed.
		Assert.Equal(1, parameters[ZALNETOR_MotionManager.ChargeSkillStepID]);
		Assert.Equal(1000f, enemy.Status.HP);
		charge.Do();
		log += Run("wait 5");
		Assert.Equal(2, parameters[ZALNETOR_MotionManager.ChargeSkillStepID]);
		Assert.True(charge.NowPlaying);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerChargeAttack"));
		float hp = enemy.Status.HP;
		Assert.True(hp < 1000f, log);
		// Five plus 25 frames is 0.5 s after release, past the attack's 0.4 s.
		log += Run("wait 25");
		Assert.False(charge.NowPlaying);
	}

	/// <summary>
	/// A Normal mode with a move mode and its distance, keeping the given change rules.
	/// </summary>
	static AIModeSetting MoveMode(AIMoveMode move, float distance, params AIModeChangeSetting[] changes)
	{
		AIModeSetting m = Mode(AIMode.Normal, changes);
		SetField(m, "_moveMode", move);
		SetField(m, "_moveDistance", distance);
		return m;
	}

	/// <summary>
	/// Keeps the enemy's action setting and replaces only its modes, using a fresh setting object
	/// for each call.
	/// </summary>
	void SetAI(ZALNETOR_Actor enemy, params AIModeSetting[] modes)
	{
		AISettingData setting = ScriptableObject.CreateInstance<AISettingData>();
		setting.ActionSetting = enemy.AI.AISetting.ActionSetting;
		setting.ModeSettings = modes;
		SetField(enemy.AI, "_AISetting", setting);
	}

	/// <summary>
	/// Straight-line distance from the actor to the player.
	/// </summary>
	float Distance(ZALNETOR_Actor a)
	{
		return Vector3.Distance(a.MyTransform.position, GameManager.PlayerActor.MyTransform.position);
	}

	[Fact]
	public void AnEnemyChangesModeByItsHpOrThePlayersDistanceAndThenEscapesOrKeepsItsDistance()
	{
		StartWithHammer();
		// The runner starts 2 m from the player and the keeper 12 m away; the 120-frame wait
		// checks that both hold those places in mode 0, to 2 decimals.
		ZALNETOR_Actor runner = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(0f, 0f, 2f), 1000);
		ZALNETOR_Actor keeper = SpawnEnemy(ActorName.SHEEP, new Vector3(12f, 0f, 0f), 1000);
		// the runner stands until its HP is under half, then escapes; the keeper stands until the player is
		// within 8 m, then keeps 4 m from it (moving by the nav mesh)
		SetAI(runner, MoveMode(AIMoveMode.Fix, 0f, Change(AIModeChangeCondition.HP, AIModeChangeOperator.Less, 0.5f, 1)), MoveMode(AIMoveMode.Escape, 0f));
		AIModeSetting keep = MoveMode(AIMoveMode.KeepPlayer, 4f);
		SetField(keep, "_useNavMesh", true);
		SetAI(keeper, MoveMode(AIMoveMode.Fix, 0f, Change(AIModeChangeCondition.PlayerDistance, AIModeChangeOperator.LessEqual, 8f, 1)), keep);
		log = Run("wait 120");
		Assert.Equal(0, GetField(runner.AI, "aiModeIndex"));
		Assert.Equal(0, GetField(keeper.AI, "aiModeIndex"));
		Assert.Equal(2f, Distance(runner), 2);
		Assert.Equal(12f, Distance(keeper), 2);

		// An HP of 400 out of 1000 is 0.4, under the 0.5 threshold, so the runner switches to
		// Escape.
		runner.Status.HP = 400f;
		// At 7 m the keeper meets its "within 8 m" rule.
		keeper.MyTransform.position = new Vector3(7f, 0f, 0f);
		log += Run("wait 30");
		Assert.Equal(1, GetField(runner.AI, "aiModeIndex"));
		Assert.Equal(1, GetField(keeper.AI, "aiModeIndex"));
		Assert.True(keeper.NavMove.EnableNavMesh);
		float away = Distance(runner);
		Assert.True(away > 4f, log);
		// the runner goes on away from the player; the keeper circles it within its distance
		log += Run("wait 90");
		Assert.True(Distance(runner) > away + 4f);
		Vector3 at = keeper.MyTransform.position;
		// Staying between 2.5 and 4.5 m while moving over 1 m in 30 frames shows circling around
		// the 4 m keep distance, not standing still.
		Assert.InRange(Distance(keeper), 2.5f, 4.5f);
		log += Run("wait 30");
		Assert.InRange(Distance(keeper), 2.5f, 4.5f);
		Assert.True(Vector3.Distance(at, keeper.MyTransform.position) > 1f, log);
	}

	[Fact]
	public void EachAilmentIsGivenByItsAttributeAndTheResistAndRunsForItsTimeWithItsEffect()
	{
		StartWithHammer();
		ZALNETOR_Actor player = GameManager.PlayerActor;
		// each ailment given: actor, ailment, its time (s), the frames it was first seen and first gone
		System.Collections.Generic.List<object[]> given = new System.Collections.Generic.List<object[]>();
		// Runs one command, then records, for each entry, the first frame the ailment shows and
		// the first frame after that it is gone.
		Action<string> run = command =>
		{
			Run(command);
			foreach (object[] g in given)
			{
				bool on = ((ZALNETOR_Actor)g[0]).Status.IsStatusAilment((StatusAilment)g[1]);
				if (on && g[3] == null) g[3] = Time.frameCount;
				if (!on && g[3] != null && g[4] == null) g[4] = Time.frameCount;
			}
		};
		Action<int> step = n => { for (int i = 0; i < n; i++) run("wait"); };

		// the player's genie (given as the debug menu gives one) hits a weak and a resistant enemy: the
		// attribute's ailment by the resist. The weak ones' AI: standing, then (hit) wandering round their place.
		object[][] genies = { new object[] { WEAPON_ATTRIBUTION.FIRE, StatusAilment.BURN, 10f }, new object[] { WEAPON_ATTRIBUTION.THUNDER, StatusAilment.SHOCK, 10f }, new object[] { WEAPON_ATTRIBUTION.ICE, StatusAilment.FREEZING, 3f }, new object[] { WEAPON_ATTRIBUTION.CHIKUWA, StatusAilment.CHIKUWA, 5f } };
		ZALNETOR_Actor[] weak = new ZALNETOR_Actor[genies.Length];
		for (int i = 0; i < genies.Length; i++)
		{
			// Each pair sits 20 m from the next, at x = 20i ± 0.8, so a hit reaches only its own
			// pair; for i = 2 that is 39.2 and 40.8.
			ZALNETOR_Actor resistant = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(20f * i - 0.8f, 0f, 1f), 1000);
			EnemyParam r = resistant.Status.MyEnemyParam;
			r.BurnResist = r.ShockResist = r.FreezeResist = r.ChikuwaResist = 100;
			weak[i] = SpawnEnemy(ActorName.SHEEP, new Vector3(20f * i + 0.8f, 0f, 1f), 1000);
			// The weak enemy stands until its HP drops under 0.99 of max; then it keeps within 3 m
			// of where it was created.
			SetAI(weak[i], MoveMode(AIMoveMode.Fix, 0f, Change(AIModeChangeCondition.HP, AIModeChangeOperator.Less, 0.99f, 1)), MoveMode(AIMoveMode.KeepGeneratedPos, 3f));
			player.MyTransform.position = new Vector3(20f * i, 0f, 0f);
			// The player gets a single genie with this row's attribute.
			player.Status.SetMajinSlot(new System.Collections.Generic.List<Majin> { new Majin(1, WEAPON_TYPE.HAMMER, 1, "Majin1", "HammerSkillA", 0, 26f, (WEAPON_ATTRIBUTION)genies[i][0], 1f) });
			given.Add(new object[] { weak[i], genies[i][1], genies[i][2], null, null });
			step(30);
			run("key Fire1");
			step(10);
			Assert.True(weak[i].Status.IsStatusAilment((StatusAilment)genies[i][1]), genies[i][0].ToString());
			// The resistant enemy's status stays at 0, so no ailment is given.
			Assert.Equal((StatusAilment)0, resistant.Status.Status);
		}
		// burn and shock drain the HP; the frozen and the chikuwa enemy's AI stands still while the burning one wanders
		float[] hp = { weak[0].Status.HP, weak[1].Status.HP };
		step(60);
		// The burning enemy has wandered over 0.3 m from its start, while the frozen one at 40.8
		// and the chikuwa one at 60.8 have not moved.
		Assert.True(Vector3.Distance(new Vector3(0.8f, 0f, 1f), weak[0].MyTransform.position) > 0.3f);
		Assert.True(Vector3.Distance(new Vector3(40.8f, 0f, 1f), weak[2].MyTransform.position) < 0.01f);
		Assert.True(Vector3.Distance(new Vector3(60.8f, 0f, 1f), weak[3].MyTransform.position) < 0.01f);
		step(100);
		Assert.True(weak[0].Status.HP < hp[0]);
		Assert.True(weak[1].Status.HP < hp[1]);

		// an enemy's attack gives its hit's ailment to the (moving) player, after its no-damage time
		ZALNETOR_Actor enemy = SpawnEnemy(ActorName.SHEEP_L, new Vector3(100f, 0f, 0f), 1000);
		enemy.Status.Attack = 0;
		Action<StatusAilment, float> hitPlayer = (ailment, time) =>
		{
			while (given.Count > 4 && player.Status.Status != 0) step(1);
			step(60);
			HitData hit = MeleeHit(1f, 2f);
			SetField(hit, "_GiveStatusAilment", ailment);
			// The enemy is placed 1 m ahead of the moving player just before the hit.
			enemy.MyTransform.position = player.MyTransform.position + new Vector3(0f, 0f, 1f);
			run("key Horizontal+ 2");
			EnemyHit(enemy, hit);
			run("key Horizontal+");
			// The start frame is stored at once, since the ailment must already be on.
			given.Add(new object[] { player, ailment, time, Time.frameCount, null });
			Assert.True(player.Status.IsStatusAilment(ailment), ailment.ToString());
		};
		// rage: the idle player no longer avoids
		hitPlayer(StatusAilment.RAGE, 3f);
		step(30);
		Assert.False(player.Status.IsAvoid);
		// tire: the genie's SP doesn't recover
		hitPlayer(StatusAilment.TIRE, 10f);
		// While tired, the +5 is ignored, so SP stays at 50 after dropping by 50.
		player.Status.SubSP(50f);
		player.Status.AddSP(5f);
		Assert.Equal(50f, player.Status.SP);
		hitPlayer(StatusAilment.SILENCE, 10f);
		// charm: the player keeps the enemy that charmed it as its target
		hitPlayer(StatusAilment.CHARM, 10f);
		Assert.Same(enemy, player.LockOn.Target);

		// each ends after its time; then the player avoids and recovers SP again
		step(620);
		foreach (object[] g in given)
			Assert.InRange(((int)g[4] - (int)g[3]) / 60f, (float)g[2] - 0.05f, (float)g[2] + 0.05f);
		Assert.True(player.Status.IsAvoid);
		// With tire over, +5 now raises SP from 50 to 55.
		player.Status.AddSP(5f);
		Assert.Equal(55f, player.Status.SP);
	}

	[Fact]
	public void TheShippedEnemySleepsWhileThePlayerIsFarThenWakesApproachesAndHitsThePlayer()
	{
		StartBattle(1);
		ZALNETOR_Actor player = GameManager.PlayerActor;
		// Loads the real enemy actor rather than a test prefab.
		Run("call ActorManager LoadActor PYOKOPYOKO");
		Run("call HUDRoot LoadOverlay DebugMenu");
		Run("key Horizontal+ 60");	// away from where the debug menu places the enemy (4,0,2): over 6 m
		Run("call " + Overlay + "DebugMenu CreateEnemy PYOKOPYOKO");
		ZALNETOR_Actor enemy = ActorManager.GetActorList(ActorType.ENEMY)[0];
		log = Run("wait 120");
		// After 120 frames the sleeping enemy is still where the debug menu placed it.
		Assert.Equal(new Vector3(4f, 0f, 2f), enemy.MyTransform.position);

		// within its 6 m it wakes, comes and attacks; a moving player takes the hit (a still one dodges)
		log += Run("key Horizontal- 45");
		// Alternates up and down 15 frames at a time, up to 20 times, until HP drops; the player
		// keeps moving so it takes the hit instead of dodging.
		for (int i = 0; i < 20 && player.Status.HP == player.Status.MaxHP; i++) log += Run(i % 2 == 0 ? "key Vertical+ 15" : "key Vertical- 15");
		Assert.True(player.Status.HP < player.Status.MaxHP, log);
		Assert.True(Distance(enemy) < 3f, "distance " + Distance(enemy));
	}
}
