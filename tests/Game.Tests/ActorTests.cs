// Issue "actors": the battle's actors (combo, melee hits and damage, death), through ActorManager as the
// battle creates them.
using System;
using UnityEngine;
using Xunit;

public class ActorTests : BattleTest
{
	// the melee hit's bullet: what ZALNETOR_Attack's Hit places (its collider comes from the hit data)
	static readonly Type[] BulletParts = { typeof(ZALNETOR_Actor), typeof(ZALNETOR_Status), typeof(ZALNETOR_BulletHit) };

	// an enemy as the Generator creates it: the actor, then its EnemyParam
	protected ZALNETOR_Actor SpawnEnemy(ActorName name, Vector3 pos, int maxHP)
	{
		AddActorPrefab(name, EnemyParts);
		EnemyParam param = AddEnemyParam(name);
		param.MaxHP = maxHP;
		ZALNETOR_Actor enemy = ActorManager.CreateActor(name, ActorType.ENEMY, null, pos, Quaternion.identity);
		enemy.Status.SetParamForEnemy(EnemyParamManager.Instance.GetData(enemy.Status.useEnemyParamName, 1));
		return enemy;
	}

	protected static HitData MeleeHit(float power, float radius)
	{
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

	void StartWithHammer()
	{
		StartBattle(1);
		AddActorPrefab(ActorName.BULLET_MELEE, BulletParts);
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

		log = Run("key Fire1");
		log += Run("wait 10");
		Assert.Equal(1, player.Status.SkillIndex);
		float hp1 = enemy.Status.HP;
		Assert.True(hp1 < 1000f, log);
		Assert.Equal(1, GameManager.ComboNum);

		log += Run("key Fire1");
		log += Run("wait 30");
		Assert.Equal(2, player.Status.SkillIndex);
		Assert.True(enemy.Status.HP < hp1, log);
		Assert.Equal(2, GameManager.ComboNum);

		enemy.Status.HP = 1f;
		enemy.Status.MyEnemyParam.GeniePoint = 5;
		log += Run("wait 60");
		log += Run("key Fire1");
		log += Run("wait 10");
		Assert.False(enemy.Status.IsAlive);
		Assert.Equal(5, GameManager.GeniePoint);
		// blown away (no ground here: its 10 s limit), then the death motion and the destroy
		Assert.True(enemy.Damager.NowBlowAway);
		log += Run("wait 800");
		Assert.True(enemy == null, log);
		Assert.Equal(0, ActorManager.GetActorCount(ActorType.ENEMY));
	}

	// an enemy's hit on the player, placed as ZALNETOR_Attack's Hit places it
	ZALNETOR_Actor EnemyHit(ZALNETOR_Actor enemy, HitData data)
	{
		AttackData atk = AddAttackData("EnemyAttack", 0.5f, 0.2f, data);
		ZALNETOR_Actor bullet = ActorManager.CreateActor(ActorName.BULLET_MELEE, ActorType.ENEMY_BULLET, enemy.MyTransform, Vector3.zero);
		bullet.tag = "EnemyAttack";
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
		enemy.Status.Attack = 50;
		AddActorPrefab(ActorName.BULLET_MELEE, new Type[] { typeof(ZALNETOR_Actor), typeof(ZALNETOR_Status), typeof(ZALNETOR_BulletHit) });
		float hp = player.Status.HP;
		float defense = player.Status.Defense;

		// no input: InputManager leaves the player avoiding, and the hit makes it roll
		Run("wait 60");
		EnemyHit(enemy, MeleeHit(1f, 2f));
		Run("wait 2");
		Assert.Equal(hp, player.Status.HP);
		Assert.True(player.Rolling.NowRolling);

		// moving: the hit takes rise * (attack - defence), LILY's rise being 10-80 % (master), resets the
		// combo and gives the no-damage time
		Run("wait 90");
		GameManager.AddCombo(3);
		Run("key Horizontal+ 2");
		EnemyHit(enemy, MeleeHit(1f, 2f));
		log = Run("key Horizontal+ 2");
		float damage = hp - player.Status.HP;
		Assert.InRange(damage, 0.1f * (50f - defense) - 0.01f, 0.8f * (50f - defense) + 0.01f);
		Assert.Equal(0, GameManager.ComboNum);
		Assert.True(player.Status.IsInvincible);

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
		ZALNETOR_Actor resistant = SpawnEnemy(ActorName.PYOKOPYOKO, new Vector3(-0.8f, 0f, 1f), 1000);
		resistant.Status.MyEnemyParam.PoisonResist = 100;
		ZALNETOR_Actor weak = SpawnEnemy(ActorName.SHEEP, new Vector3(0.8f, 0f, 1f), 1000);

		Run("key Fire1");
		Run("wait 10");
		Assert.True(weak.Status.IsStatusAilment(StatusAilment.POISON));
		Assert.False(resistant.Status.IsStatusAilment(StatusAilment.POISON));
		Assert.True(resistant.Status.HP < 1000f);

		// a tick every 2 s for 10 s
		float hp = weak.Status.HP;
		Run("wait 130");
		Assert.True(weak.Status.HP < hp);
		Run("wait 500");
		Assert.False(weak.Status.IsStatusAilment(StatusAilment.POISON));
		hp = weak.Status.HP;
		Run("wait 130");
		Assert.Equal(hp, weak.Status.HP);
	}
}
