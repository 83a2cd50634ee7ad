/*
 * Applies incoming hits to an actor and drives its reactions: damage numbers, ailments, stagger,
 * blow-away, knockback, down, death, drops and removal. Trigger contacts go through
 * AddDamage(Collider), which changes HP at once and only sets the damaged/blowDamaged flags and
 * damageDirection. The next Update reads those flags, picks a single reaction branch, then clears
 * both flags, so a reaction is decided at most once per frame. Stagger and blow-away timing is
 * finished by the Stagger and BlowOff coroutines, which clear NowStaggering and CancelStagger
 * after fixed waits. Continue brings a dead actor back into the live branch of Update.
 */
using UnityEngine;


// 当たり判定クラス
public class ZALNETOR_Damager : ZALNETOR_DamagerBase
{
	const float ForceBackDirection = 30.0f;	// 吹っ飛び時の方向判定
	const float BlowAwayPower = 10.0f;	// 吹っ飛び飛ばし力
	const float WeakPointDamageRatio = 1.5f;	// 弱点属性倍率
	const float ResistDamageRatio = 0.5f;	// 耐性属性倍率
	/// <summary>
	/// When true, hits set no stagger flag, so Update never starts the stagger path from a hit.
	/// </summary>
	[SerializeField]	bool DisableStagger = false;	// ひるみを発生させない
	/// <summary>
	/// When true, a blow-away hit is downgraded to a stagger (unless DisableStagger), and a killing
	/// hit no longer sets blowDamaged.
	/// </summary>
	[SerializeField]	bool DisableBlowAway = false;	// 吹き飛ばしを発生させない
	[SerializeField]	float StaggerTime = 0.0f;	// ひるみ時間
	/// <summary>
	/// Compared with Random.value in Update, so 1.0 staggers on every eligible hit and 0.0 almost
	/// never.
	/// </summary>
	[SerializeField]	float StaggerProbability = 1.0f;	// ひるみ確率
	
	// ---Cache---
	bool damaged = false;
	bool blowDamaged = false;
	/// <summary>
	/// Once cleared on death, Update stops taking the live branch; only Continue sets it back to
	/// true.
	/// </summary>
	bool isAlive = true;    // NPCの復活をさせない
	Vector3 damageDirection = Vector3.zero;
	/// <summary>
	/// Counts seconds spent in the Death animation state.
	/// </summary>
	float groundedTimer = 0.0f;
	/// <summary>
	/// Seconds since the last BlowAway; an enemy's blow-away ends when this reaches 10.
	/// </summary>
	float blowTimer = 0.0f;
	bool damageShakeFlag = false;
	/// <summary>
	/// Seconds of knockback left; when it runs out in Update, KnockBackStop cancels the sliding
	/// velocity.
	/// </summary>
	float knockBackTime = 0.0f;
	// -----------

	float AbsoluteDestroyTime = 3.0f;

	protected override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// Branches run in priority order: blow-away, down, live reactions, overkill, then the dead
	/// state; only the first matching branch runs each frame.
	/// </summary>
	protected override void Update()
	{
		//--吹っ飛びモーション中の処理-
		if (NowBlowAway) {
			// For the player the blow-away ends when the BlowOff coroutine clears NowBlowAway, not
			// here.
			if (tag == "Player") {
				// プレイヤーの場合
				if (NowBlowAway == false) {
					NowDown = true;
				}
			} else {
				// An enemy lands when it is within 0.15 of the ground and not rising; a 10 second
				// cap on blowTimer ends the flight even if it never lands.
				if (((Actor.Move.IsGrounded(0.15f) == true)&&(Actor.MyRigidbody.velocity.y <= 0.0f)) || (blowTimer >= BlowAwayPower)) {
					NowBlowAway = false;
					// A dead enemy is not put into the down state, so it stays free for the death
					// branch.
					if (isAlive == true) {
						NowDown = true;
					}
				}
				blowTimer += Time.deltaTime;
			}
		}
		//--ダウン中の処理
		else if (NowDown) {
			//ダウン中処理
			AnimatorStateInfo stateInfo = Actor.ActorMotion.GetCurrentAnimatorStateInfo(0);
			// The down state lasts only while the animator is in DamageFall or GetUp; any other
			// state ends both down and stagger.
			if ((stateInfo.IsName("DamageFall") == false) && (stateInfo.IsName("GetUp") == false)) {
				NowDown = false;
				NowStaggering = false;
			}
		//--HPが残っている場合の通常処理
		} else if (isAlive == true) {
			// The HP-based check catches the frame after the killing hit; ailments, actions and
			// movement are stopped before the death trigger so nothing overrides the death motion.
			if (Actor.Status.IsAlive == false) {
                Actor.Status.ClearStatusAilment();
                Actor.Attack.Stop();
				Actor.Move.Stop();
				Actor.ActorMotion.SetDeathTrigger();
				CreateGrana();
				CreateItem();
				// A killing hit sets blowDamaged unless blow-away is disabled, so most deaths
				// launch the body.
				if (blowDamaged == true) {
					BlowAway(damageDirection, BlowAwayPower);
				}
				isAlive = false;

				if (tag == "Enemy"){

					if (Actor.Status.MyEnemyParam != null) {
						// FeverProbability acts as a percentage: with 30, the roll
						// (int)(Random.value*100) gives 0 to 100, and overkill starts on rolls 0
						// to 29.
						if (Actor.Status.MyEnemyParam.FeverProbability > (int)(Random.value*100.0f)) {
							StartOverKill();
						}

                        // No genie points are added during the first in-game tutorial.
                        if (!TutorialManager.IsFirstInGame)
                        {
							GameManager.AddGeniePoint(Actor.Status.MyEnemyParam.GeniePoint);
                        }
					}
				}
			} else if (blowDamaged == true) {
				//--吹っ飛びダメージ--
				if (NowBlowAway == false) {
					// Attack and movement are stopped first so they do not overwrite the launch
					// velocity.
					Actor.Attack.Stop();
					Actor.Move.Stop();
					BlowAway(damageDirection, BlowAwayPower);
					if (tag == "Player") {
						// Coroutines here are started by name so that StopCoroutine can stop them
						// by the same string.
						StartCoroutine("BlowOff");
					} else {
						// For an enemy, a running stagger is stopped and CancelStagger cleared so
						// a new stagger can start after landing.
						StopCoroutine("Stagger");
						CancelStagger = false;
					}
				}
			} else if (damaged == true) {
				//ひるみ中処理
				// AIのひるみ使用/不使用OR現在のモーションがひるみ
				if ((Actor.AI == null)||(Actor.AI.DisableStagger == false)) {
					AnimatorStateInfo stateInfo = Actor.ActorMotion.GetCurrentAnimatorStateInfo(0);
					// Stagger only interrupts Idle or RunFront, so attacks and other motions are
					// not broken.
					if ((stateInfo.IsName("Idle") == true)||(stateInfo.IsName("RunFront") == true)) {
						// CancelStagger stays true for 1.5 seconds after a stagger (see Stagger),
						// so repeated hits in that window do not restart it.
						if ((CancelStagger == false)&&(StaggerProbability >= Random.value)) {
							PlayDamageMotion(damageDirection);
							Actor.Attack.Stop();
							NowStaggering = true;
							CancelStagger = true;
							StartCoroutine("Stagger");
						}
					}
				}
			}
		} else if (IsOverKill == true) {
			UpdateOverKill();
		} else {
			// 死亡中処理
			AnimatorStateInfo stateInfo = Actor.ActorMotion.GetCurrentAnimatorStateInfo(0);	// 未初期化の場合、nameHash=0
			if (stateInfo.IsName("Death") == true) {
				groundedTimer += Time.deltaTime;
                if (Actor.Status.DeathEffectEnd == false)
                {
                    if (tag == "Player")
                    {
                        // プレイヤーの場合
                        if (stateInfo.normalizedTime >= 0.6f)
                        {
                            Actor.Status.DeathEffectEnd = true;

							SoundManager.PlayJingle(SeNo.QuestDeath, false, false);
                        }
                    }
                    else if(tag == "Enemy")
                    {
                        // 敵キャラの場合
                        if (stateInfo.normalizedTime >= 0.25f)
                        {
                            Actor.Status.DeathEffectEnd = true;

                            PlayDestroyEffect();
                            ActorManager.DestroyActor(Actor);

                            // The actor is destroyed, so the flag and knockback updates below are
                            // skipped.
                            return;
                        }
                    }
                }
			}

			if (tag == "Enemy") {
				// Fallback removal after 3 seconds of unscaled time, so an enemy whose Death state
				// never plays, or a paused game, still has it removed.
				AbsoluteDestroyTime -= Time.unscaledDeltaTime;
				if (AbsoluteDestroyTime < 0.0f) {
					Actor.Status.DeathEffectEnd = true;
					PlayDestroyEffect();
					ActorManager.DestroyActor(Actor);
					return;
				}
			}
		}

		//--フラグ類クリア
		damaged = false;
		// Hit flags live for a single Update: they are set by trigger contacts and must be cleared
		// so a hit is not reacted to twice.
		blowDamaged = false;
		
		//--ノックバックタイマー更新処理--
		if (knockBackTime > 0.0f) {
			knockBackTime -= Time.deltaTime;
			if (knockBackTime <= 0.0f) {
				KnockBackStop();
			}
		}
	}
	
	/// <summary>
	/// Spawns death effects in rings sized to the collider, then plays the enemy death sound.
	/// </summary>
	void PlayDestroyEffect()
	{
		Collider coll = Actor.gameObject.GetComponent<Collider>();

		float loopCount = 1.0f;
		// エフェクト表示の回数を増やす基準
		if (coll != null) {
			// Ring count is the mean horizontal bounds size divided by 0.85 and by 1.9; a 3.23 by
			// 3.23 footprint gives 2 rings, and anything smaller than one ring is raised to 1.
			loopCount = ((coll.bounds.size.x+coll.bounds.size.z)/2.0f/0.85f/1.9f);
			if (loopCount < 1.0f) {
				loopCount = 1.0f;
			}
		}
		for (int i = 0; i < (int)loopCount; ++i) {
			// Ring i holds i*4 effects at radius i*2; ring 0 would hold none, so it is forced to
			// one effect at the centre.
			int eCount = i*4;
			if (eCount < 1) {
				eCount = 1;
			}
			for (int j = 0; j < eCount; ++j) {
				// Integer math in degrees, converted to radians; odd-indexed effects are shifted
				// two steps, so with 4 effects the angles are 0, 270, 180 and 90.
				float rad = 0.017453292f*((360*j/eCount + j%2*720/eCount)%360);
				float radDist = 2.0f;
				float shootWideRange = 0.3f;
				Vector3 targetPos = Actor.MyTransform.position;
				// A random offset of up to 0.3 on each axis keeps the effects from lining up
				// exactly.
				targetPos.x += Mathf.Sin(rad)*i*radDist + Random.Range(-shootWideRange, shootWideRange);
				targetPos.z += Mathf.Cos(rad)*i*radDist + Random.Range(-shootWideRange, shootWideRange);
				EffectManager.Create(EffectNo.ef_ene_deth1, null, targetPos);
			}
		}
		
		SoundManager.PlaySEWithSeNo(SeNo.DeathEnemyc);
	}

	// 死亡したらグラナ生成
	void CreateGrana()
	{
		ZALNETOR_Actor targetActor = GameManager.PlayerActor;
		
		// Grana is only made by enemies with a positive Gold value while a player actor exists;
		// the reward flies toward the player.
		if ((tag == "Enemy")&&(Actor != null)&&(targetActor != null)&&(Actor.Status != null)&&
			(Actor.Status.MyEnemyParam != null)&&(Actor.Status.MyEnemyParam.Gold > 0)) {
			ActorGrana.Create(Actor.MyTransform, targetActor.MyTransform, Actor.Status.MyEnemyParam.Gold);
		}
	}

	//　アイテムを作る
	void CreateItem()
	{
		if(tag != "Enemy") return;

		// Bosses always drop something: rare when the rare draw succeeds, common otherwise, while
		// ordinary enemies drop only when the common draw succeeds.
		if(((ZALNETOR_AI)Actor.AI).IsBoss){
			if(DrawRareDrop()){
				//レアドロップする
				PopRareDrop();
				GameManager.AddRareDropNum();
			}else{
				//レアドロップしない
				PopCommonDrop();     // ドロップアイテム生成
				GameManager.AddCommonDropNum();
			}
		}else{
			if(DrawCommonDrop()){
				//ドロップする
				PopCommonDrop();     // ドロップアイテム生成
				GameManager.AddCommonDropNum();
			}
		}
	}

	//レアドロップしますか？
	bool DrawRareDrop(){
		// Without game data no drop is allowed.
		if(GameManager.CurrentGameData == null) return false;

		// Integer Random.Range(1,10000) returns 1 to 9999, so rare_drop_rate is roughly out of
		// 10000 (100 gives about 1 percent), and no rare drop happens once the count reaches
		// rare_drop_limit.
		if(
		   GameManager.RareDropNum < GameManager.CurrentGameData.rare_drop_limit &&
		   Random.Range(1,10000) <= GameManager.CurrentGameData.rare_drop_rate
		){
			return true;
		}else{
			return false;
		}
	}

	//ドロップしますか？
	bool DrawCommonDrop(){
		if(GameManager.CurrentGameData == null) return false;
		// Same rule as the rare draw, using the normal drop rate and limit.
		if(
		   GameManager.CommonDropNum < GameManager.CurrentGameData.normal_drop_limit &&
		   Random.Range(1,10000) <= GameManager.CurrentGameData.normal_drop_rate
		){
			return true;
		}else{
			return false;
		}
	}

	//レアドロップを生成する
	void PopRareDrop(){
		Vector3 pos = Actor.MyTransform.position;
		// The bag spawns one unit above the actor and is created with the player's transform.
		pos.y += 1f;
		ActorItemBagRare.Create(pos,GameManager.PlayerActor.MyTransform);
	}

	//コモンドロップを生成する
	void PopCommonDrop(){
		Vector3 pos = Actor.MyTransform.position;
		pos.y += 1f;
		ActorItemBag.Create(pos,GameManager.PlayerActor.MyTransform);
	}

	// 吹っ飛び
	void BlowAway(Vector3 _dir, float _power)
	{
		NowBlowAway = true;
		// With a flat unit direction, y=1 then normalizing gives a 45 degree launch; power 10
		// yields about 7.07 horizontal and 7.07 up.
		_dir.y = 1.0f;
		_dir.Normalize();
		_dir *= _power;
		Actor.MyRigidbody.AddForce(_dir, ForceMode.VelocityChange);
		
		// ---Cache---
		knockBackTime = 0.0f;
		blowTimer = 0.0f;
		// -----------
	}

	/// <summary>
	/// Returns the damage for one hit and the popup colour: player attacks use attack stats and
	/// weapon rates, enemy attacks use defense stats.
	/// </summary>
	float CalcDamage(ZALNETOR_Actor _bullet, out Color _fontCol)
	{
		float damage = 0.0f;
		
		// Colour stays normal unless a target weak or resistant to the weapon, or an enemy attack,
		// changes it.
		_fontCol = Defines.DamagaColorNormal;
		//ダメージ計算
		if (_bullet.MyGameObject.tag == "PlayerAttack") {
			// 自分側がプレイヤーの攻撃の場合=ダメージを与える
            MstCharacter m = ModelManager.MasterDataModel.GetMstCharacter((int)GameManager.SelectedCharacter);
            // ===防御力と攻撃力計算===
            if (m != null)
            {
                // attack.riseをランダムで算出
                float riseF = Random.Range(m.attack_min / 100f, m.attack_max / 100f);

                // 煙玉状態なら攻撃力0.6倍
                float burnF = 1.0f;
                float freezeF = 1.0f;

                // Burn and freeze are only checked when the hit has an attacker actor.
                if (_bullet.Hit.AttackerActor != null)
                {
                    if (_bullet.Hit.AttackerActor.Status.IsStatusAilment(StatusAilment.BURN))
                    {
                        burnF = 0.6f;
                    }

                    if (Actor.Status.IsStatusAilment(StatusAilment.FREEZING))
                    {
                        freezeF = 0.5f;
                    }
                }

                // Burn on the attacker cuts attack to 60 percent; freeze on the target halves its
                // defense.
                float baseAttackF = _bullet.Hit.MajinData.Attack * burnF;
                float powerL = _bullet.Hit.CurrentHitData.Power * 1f;
                float elementF = 100f;
                // 凍結状態なら防御力を半分に
                float defP = Actor.Status.Defense * freezeF;
                float comboDefUpP = 0.0f;


                switch (_bullet.Hit.AtkData.Weapon)
                {
                    case WEAPON_TYPE.AXE:
                        elementF = m.axe_rate;
                        break;
                    case WEAPON_TYPE.BOW:
                        elementF = m.bow_rate;
                        break;
                    case WEAPON_TYPE.GUN:
                        elementF = m.gun_rate;
                        break;
                    case WEAPON_TYPE.HAMMER:
                        elementF = m.hammer_rate;
                        break;
                    case WEAPON_TYPE.KNUCKLE:
                        elementF = m.knuckle_rate;
                        break;
                    case WEAPON_TYPE.SWORD:
                        elementF = m.sword_rate;
                        break;
                }

                // Weapon rates are percentages; an unlisted weapon keeps 100, which gives a factor
                // of 1.
                elementF = elementF / 100f;



                // comboDefUpP is 0, so the divisor is 1. Example: rise 1.0, attack 100, power 2,
                // rate 100, defense 50 gives 1.0*(200-50) = 150.
                damage = riseF * ((baseAttackF * powerL * elementF - defP) / (0.01f * comboDefUpP + 1f));

                // 相手がモンスターだったら対応する属性を反映
                if (Actor.Status.MyEnemyParam != null)
                {
                    int rate = 100;

                    switch (_bullet.Hit.AtkData.Weapon)
                    {
                        // 弱点属性判定
                        case WEAPON_TYPE.AXE:
                            rate = Actor.Status.MyEnemyParam.AxeDamageRate;
                            break;
                        case WEAPON_TYPE.BOW:
                            rate = Actor.Status.MyEnemyParam.BowDamageRate;
                            break;
                        case WEAPON_TYPE.GUN:
                            rate = Actor.Status.MyEnemyParam.GunDamageRate;
                            break;
                        case WEAPON_TYPE.HAMMER:
                            rate = Actor.Status.MyEnemyParam.HammerDamageRate;
                            break;
                        case WEAPON_TYPE.KNUCKLE:
                            rate = Actor.Status.MyEnemyParam.KnuckleDamageRate;
                            break;
                        case WEAPON_TYPE.SWORD:
                            rate = Actor.Status.MyEnemyParam.SwordDamageRate;
                            break;
                    }

                    // 減衰判定
                    if (rate > 100)
                    {
                        _fontCol = Defines.DamagaColorWeak;
                    }
                    else if (rate < 100)
                    {
                        _fontCol = Defines.DamagaColorGuard;
                    }

                    damage *= 0.01f * rate;
                }
            }
        } else if (_bullet.MyGameObject.tag == "EnemyAttack") {
            // 自分側がプレイヤーの場合=ダメージを受ける
            MstCharacter m = ModelManager.MasterDataModel.GetMstCharacter((int)GameManager.SelectedCharacter);
            // ===防御力と攻撃力計算===
            // defense.baseをランダムで算出
            float riseF = Random.Range(m.defense_min / 100f, m.defense_max / 100f);

            // 煙玉状態なら攻撃力0.6倍
            float burnF = 1.0f;
            float freezeF = 1.0f;

            if (_bullet.Hit.AttackerActor.Status.IsStatusAilment(StatusAilment.BURN))
            {
                burnF = 0.6f;
            }

            if (Actor.Status.IsStatusAilment(StatusAilment.FREEZING))
            {
                freezeF = 0.5f;
            }

            float baseAttackF = _bullet.Hit.AttackerActor.Status.Attack * burnF;
            // 防御力を半分に
            float defP = Actor.Status.Defense * freezeF;

            // Example: factor 0.9, attack 80, defense 30 gives 0.9*(80-30) = 45.
            damage = riseF * ((1.0f * baseAttackF - defP) / 1f);
			
			_fontCol = Defines.DamagaColorPlayer;
		}
		
		// Results below 1, negatives included, become 0, so weak hits show 0 and take no HP.
		if (damage < 1.0f) {
			damage = 0.0f;
		}
		
		return damage;
	}
	
	/// <summary>
	/// Applies direct damage such as ailment ticks; the actor takes at least 1 point.
	/// </summary>
	public override void AddDamage(float _damage, DAMAGE_TYPE _type)
	{
		if (Actor == null) {
			return;
		}
		if (Actor.Status == null) {
			return;
		}
		
		float damage = _damage;
		if (damage < 1.0f) {
			damage = 1.0f;
		}
		switch (_type) {
		case DAMAGE_TYPE.ATTACK:
			break;
		case DAMAGE_TYPE.AILMENT:
			// Ailment damage shows its own popup; in a network room the master also sends it to
			// the other clients for enemies.
			ActorDamagePopup.Create(Actor.transform.position, (int)damage, Defines.DamagaColorNormal);
			
			if (NetWorkManager.Instance.IsInRoom && NetWorkManager.Instance.IsMaster && tag == "Enemy") {
				Actor.MyPhotonView.RPC("AilmentDamagePopup", PhotonTargets.Others, (int)damage);
			}
			// Ailment damage cannot kill the player: with HP 5 and damage 10 it becomes 4, leaving
			// 1 HP; if less than 1 point would remain to take, it becomes 0.
			if (tag == "Player" && Actor.Status.HP - damage < 1.0f) {
				damage = Actor.Status.HP - 1.0f;
				if (damage < 1.0f) {
					damage = 0.0f;
				}
			}
			// A shocked actor staggers from ailment damage through the damaged flag read in
			// Update.
			if (Actor.Status.IsStatusAilment(StatusAilment.SHOCK)) {
				damaged = true;
			}
			break;
		}
		
		Actor.Status.SubHP(damage);
		
		// Uses the caller's value, not the clamped one, to decide on shaking.
		if (_damage > 0) {
			StartCoroutine("DamageShake");
		}
	}
	
	/// <summary>
	/// Resolves one attack collider against this actor: damage, ailments, combo, voices, reaction
	/// flags, and rolling or knockback.
	/// </summary>
	public override void AddDamage(Collider other)
	{
		// 自分が死んでいたらダメージ計算を行わない
		if (isAlive == false && IsOverKill==false) {
			return;
		}

		// 自分がプレイヤーなら相手の攻撃タグと被ダメ、それ以外なら相手の攻撃タグとやられ。
		if ((tag == "Player" && other.tag == "EnemyAttack")||(tag == "Enemy" && other.tag == "PlayerAttack")) {
			ZALNETOR_Actor bullet = other.transform.GetComponent<ZALNETOR_Actor>();
			ZALNETOR_HitBase hit = bullet.Hit;
			
			// 被ダメージ状態かどうか（吹っ飛ばし以外攻撃も含め、ダメージを受けたかどうか）
			bool isApplyDamage = false;
			// 回避状態かどうか（ローリングを行ったかどうか）
			bool isAvoid = false;
			
			// 回避中は回避フラグを反映
			if (Actor.Status.IsAvoid &&
                !Actor.Status.IsStatusAilment(StatusAilment.CHIKUWA) && 
                !Actor.Status.IsStatusAilment(StatusAilment.FREEZING) && 
                !hit.CurrentHitData.Inescapable) {
				// ローリング時＝回避
				isAvoid = true;
			} else if (NowBlowAway) {
				// このフラグが立っているときダメージ判定を寄越すなー
			} else {
				// ダメージ計算
				if (Actor.Status.IsInvincible || Actor.SpecialSkill.NowPlaying) {
					return;
				}
				
				Color damageFontCol;
				float giveDamage = CalcDamage(bullet, out damageFontCol);

				// チュートリアルの場合自分のHPが0にならない
				if (tag == "Player" && TutorialManager.IsTutorial && Actor.Status.HP - giveDamage < 1.0f) {
					return;
				}
				
				// 攻撃者がプレイヤーかつクエストIDが０=村、村ではダメージ加算しない
				if (!(bullet.MyGameObject.tag == "EnemyAttack" && GameManager.QuestID == 0)) {
					Actor.Status.SubHP(giveDamage);
				}
				
				//--ダメージポップアップ--
				ActorDamagePopup.Create(Actor.transform.position, (int)giveDamage, damageFontCol);
				
				// isAlive is only cleared by Update, so the killing hit still applies ailments,
				// while hits during overkill do not.
				if (isAlive == true) {
					// 魔神属性
					if (hit.MajinData != null && hit.MajinData.AdditionalEffectProbability >= 0f) {
						// The resist percentage is subtracted from the chance: 0.3 minus a resist
						// of 20 gives 0.1, a 10 percent chance.
						float addProbability = hit.MajinData.AdditionalEffectProbability;					
						
						switch (hit.MajinData.Attribution) {
						case WEAPON_ATTRIBUTION.POISON:
							// 耐性を差し引く
							if (Actor.Status.MyEnemyParam != null) {
								addProbability -= Actor.Status.MyEnemyParam.PoisonResist / 100.0f;
							}
							if (addProbability > 0.0f && addProbability >= Random.value) {
								Actor.Status.SetAilment(AILMENT_TYPE.POISON);
							}
							break;
						case WEAPON_ATTRIBUTION.FIRE:
							// 耐性を差し引く
							if (Actor.Status.MyEnemyParam != null) {
								addProbability -= Actor.Status.MyEnemyParam.BurnResist / 100.0f;
							}							
							if (addProbability > 0.0f && addProbability >= Random.value) {
								Actor.Status.SetAilment(AILMENT_TYPE.BURN);
							}
							break;
						case WEAPON_ATTRIBUTION.THUNDER:
							// 耐性を差し引く
							if (Actor.Status.MyEnemyParam != null) {
								addProbability -= Actor.Status.MyEnemyParam.ShockResist / 100.0f;
							}							
							if (addProbability > 0.0f && addProbability >= Random.value) {
								Actor.Status.SetAilment(AILMENT_TYPE.SHOCK);
							}
							break;
						case WEAPON_ATTRIBUTION.ICE:
							// 耐性を差し引く
							if (Actor.Status.MyEnemyParam != null) {
								addProbability -= Actor.Status.MyEnemyParam.FreezeResist / 100.0f;
							}							
							if (addProbability > 0.0f && addProbability >= Random.value) {
								Actor.Status.SetAilment(AILMENT_TYPE.FREEZING);
							}
							break;
						case WEAPON_ATTRIBUTION.CHIKUWA:
							// 耐性を差し引く
							if (Actor.Status.MyEnemyParam != null) {
								addProbability -= Actor.Status.MyEnemyParam.ChikuwaResist / 100.0f;
							}							
							if (addProbability > 0.0f && addProbability >= Random.value) {
								Actor.Status.SetAilment(AILMENT_TYPE.CHIKUWA);
							}
							break;
						}
					}
					
					// 攻撃による状態異常
					if ((hit.CurrentHitData.GiveStatusAilment & StatusAilment.POISON) != 0) {
						Actor.Status.SetAilment(AILMENT_TYPE.POISON);
					}
					if ((hit.CurrentHitData.GiveStatusAilment & StatusAilment.BURN) != 0) {
						Actor.Status.SetAilment(AILMENT_TYPE.BURN);
					}
					if ((hit.CurrentHitData.GiveStatusAilment & StatusAilment.SHOCK) != 0) {
						Actor.Status.SetAilment(AILMENT_TYPE.SHOCK);
					}
					if ((hit.CurrentHitData.GiveStatusAilment & StatusAilment.FREEZING) != 0) {
						Actor.Status.SetAilment(AILMENT_TYPE.FREEZING);
					}
					if ((hit.CurrentHitData.GiveStatusAilment & StatusAilment.SILENCE) != 0) {
						Actor.Status.SetAilment(AILMENT_TYPE.SILENCE);
					}
					// Charm locks onto the attacker and needs that attacker alive.
					if ((hit.CurrentHitData.GiveStatusAilment & StatusAilment.CHARM) != 0 && hit.AttackerActor != null && hit.AttackerActor.Status.IsAlive) {
						Actor.LockOn.Do(hit.AttackerActor.MyGameObject); // 魅了対象をロックオン
						Actor.Status.SetAilment(AILMENT_TYPE.CHARM);
					}
					if ((hit.CurrentHitData.GiveStatusAilment & StatusAilment.RAGE) != 0) {
						Actor.Status.SetAilment(AILMENT_TYPE.RAGE);
					}
					if ((hit.CurrentHitData.GiveStatusAilment & StatusAilment.TIRE) != 0) {
						Actor.Status.SetAilment(AILMENT_TYPE.TIRE);
					}
					if ((hit.CurrentHitData.GiveStatusAilment & StatusAilment.CHIKUWA) != 0) {
						Actor.Status.SetAilment(AILMENT_TYPE.CHIKUWA);
					}
				}
				
				if (hit.CurrentHitData.GiveStatusAilment != 0 || giveDamage > 0.0f) {
					StartCoroutine("DamageShake");
				}
				
				//--コンボカウント--
				// プレイヤーか、プレイヤーのみの攻撃での被ダメージ判定以外は増減させない
				if (tag == "Enemy") {
					// Only hits on enemies dealing at least 1 whole point add combo; every hit on
					// an enemy gives the player 5 SP.
					if ((int)giveDamage > 0) {
						GameManager.AddCombo();		// コンボ加算
					}
					
					if (IsOverKill == true) {
						// オーバーキル中は、やっつけたときにもグラナ生成
						CreateGrana();
					}

                    // 精神力を回復
					if (SingletonBehaviourBase<GameManager>.Instance != null && GameManager.PlayerActor != null)
					{
						GameManager.PlayerActor.Status.AddSP(5f);
					}
				} else {
					// Any damage the player takes resets the combo.
					GameManager.ResetCombo();		// コンボリセット
					
					// 被ダメージ表情
					if(CharaFaceController.Instance)
					{
						CharaFaceController.Instance.SetDamagedFace();
					}
					
				}
				//ここまで--
				
				//--ひるみ・吹っ飛び--
				if (hit.BlowAwayAttack) {
					if (DisableBlowAway) {
						if (DisableStagger == false) {
							damaged = true;
						}
					} else {
						blowDamaged = true;
					}
				} else {
					if (DisableStagger == false) {
						damaged = true;
					}
				}
				//ここまで--
				
				//--ダウン--
				if (DisableBlowAway == false) {
					// A killing hit always launches unless blow-away is disabled.
					if (Actor.Status.IsAlive == false) {
						//死んだ場合はダウンにならない
						blowDamaged = true;
					}
				}
				//ここまで--
				
				//--やられたか--
				isApplyDamage = true;
				if (Actor.Status.IsAlive == false) {
					if (tag == "Player") {
						SoundManager.PlayVoiceCategory(-1, (int)Actor.MyActorName, -1, VOICEChannel.VoiceCategory.DEAD, false);
					} else if (tag == "Enemy") {
						// チュートリアルの死亡カウント
						GameManager.CountUpKill();
						if(!Actor.Damager.IsOverKill)
						{
							// The kill voice belongs to the parent actor when the bullet has one.
							ActorName pActor = (bullet.ParentActorName == ActorName.NONE) ? bullet.MyActorName : bullet.ParentActorName;
							VOICEChannel.VoiceCategory imote = VOICEChannel.VoiceCategory.NORMAL_ENEMY_KILL;
							if (Actor.Status.BossType >= 2) {
								imote = ModelManager.GameDataModel.ActorPrefabModel.GetIsHumanType(Actor.MyActorName)
									? VOICEChannel.VoiceCategory.BOSS_KILL_HUMAN
									: VOICEChannel.VoiceCategory.BOSS_KILL;
							}
							SoundManager.PlayVoiceCategory(-1, (int)pActor, -1, imote, false);
						}
					}
				}
				//ここまで--
				
				//--追加のダメージ処理--
				if (tag == "Player") {
					// プレイヤーの場合
					Actor.Status.SetInvincibleTime(Defines.MaxNoDamageTime, false);
					
					// 被ダメージボイス
					Debug.Log("ダメージボイス再生");
					// A blow-away hit plays the back damage voice, others the normal one.
					SoundManager.PlayVoiceCategory(-1, (int)Actor.MyActorName, -1, blowDamaged ? VOICEChannel.VoiceCategory.DAMAGE_BACK : VOICEChannel.VoiceCategory.DAMAGE, false);
				} else {
					Actor.Damager.RivalActorName = bullet.ParentActorName;
				}
				//ここまで--
			}
			
			//--ダウン中以外の常時の処理--
			if (isApplyDamage || isAvoid) {	// 被ダメージ状態か回避時のみ
				// 攻撃方向
				damageDirection = CalcDamageDirection(bullet, other);

				// 回避フラグからローリング方向を決める
				if (isAvoid) {
					if (tag == "Player") {
						if (Actor.Attack.NowAttacking == false && Actor.Move.NowMoving == false) {
							// 攻撃中でも移動中でもない場合
							// 自分だけ回避ボイスする
							SoundManager.PlayVoiceCategory(-1, (int)Actor.MyActorName, -1, VOICEChannel.VoiceCategory.AVOIDANCE, false);
							// Rolling heading in degrees from the hit direction: (1,0,0) gives 90.
							// It only happens when the player is neither attacking nor moving.
							float rollingDirection = (Mathf.Atan2(damageDirection.x, damageDirection.z) * Mathf.Rad2Deg);
							Actor.Move.Stop();
							Actor.Rolling.Do(rollingDirection);
							Actor.Status.AddInvincibleTime(0.5f);
							Actor.Status.AddSP(2f);
						}
					}
				} else if (blowDamaged == false) {
					if (Actor.Status.MyEnemyParam != null) {
						int rate = 100;
						
						switch (bullet.Hit.AtkData.Weapon) {
							// 弱点属性判定
						case WEAPON_TYPE.AXE:
							rate = Actor.Status.MyEnemyParam.AxeDamageRate;
							break;
						case WEAPON_TYPE.BOW:
							rate = Actor.Status.MyEnemyParam.BowDamageRate;
							break;
						case WEAPON_TYPE.GUN:
							rate = Actor.Status.MyEnemyParam.GunDamageRate;
							break;
						case WEAPON_TYPE.HAMMER:
							rate = Actor.Status.MyEnemyParam.HammerDamageRate;
							break;
						case WEAPON_TYPE.KNUCKLE:
							rate = Actor.Status.MyEnemyParam.KnuckleDamageRate;
							break;
						case WEAPON_TYPE.SWORD:
							rate = Actor.Status.MyEnemyParam.SwordDamageRate;
							break;
						}
						
						// 通常時の弱点にヒットしたら、ノックバック
						// 吹っ飛ばしはNGなので、ノックバックモーション未対応のキャラもいるが一応実装しておく
						if (rate > 100) {
							KnockBack(bullet, damageDirection);
						}
					}
				}
			}
			//ここまで--
		}
	}
	
	/// <summary>
	/// Revives the actor: isAlive true again and stagger, blow-away and down flags cleared.
	/// </summary>
	public override void Continue()
	{
		// 生きている扱いにする
		isAlive = true;
		
		// ---状態異常系なので、flagをclearする---
		NowStaggering = false;
		NowBlowAway = false;
		NowDown = false;
		// --------------------------------------
	}
	
	protected override void OnTriggerEnter(Collider other)
	{
		// 経験値玉を消さないための対策
		if (Actor.Status.IsAlive == false && Actor.Damager.IsOverKill == false) {
			return;
		}
		
		AddDamage(other);
	}
	
	//--ひるみコルーチン
	System.Collections.IEnumerator Stagger() {
		yield return new WaitForSeconds(0.5f);
		NowStaggering = false;
		yield return new WaitForSeconds(1.0f);
		CancelStagger = false;
	}
	//ここまで--
	
	//--吹っ飛びコルーチン
	// 吹っ飛びの時は被ダメのひるみがキャンセルされない
	System.Collections.IEnumerator BlowOff() {
		Actor.ActorMotion.Play("BlowOff_in");
		yield return new WaitForSeconds(0.5f);
		
		NowStaggering = false;
		yield return new WaitForSeconds(WeakPointDamageRatio);
		CancelStagger = false;
		
		//↓ 無くてもUpdateで勝手に切り替わるが、呼んでも支障は無い
		NowBlowAway = false;
	}
	//ここまで--
	
	System.Collections.IEnumerator DamageShake() {
		// Only one shake runs at a time; further calls end at once.
		if(damageShakeFlag) yield break;
		damageShakeFlag = true;
		
		float shakeSize = 0.01f;
		CapsuleCollider col = GetComponent<CapsuleCollider>();
		if (col != null) {
			// Shake size is a third of the capsule radius, or 0.01 without a capsule.
			shakeSize = col.radius/3.0f;
		}
		
		Vector3 offsetPos = new Vector3();
		for (int cnt = 0; cnt < 4; ++cnt) {
			Vector3 shakeVec = new Vector3(Random.Range(-shakeSize, shakeSize), 0.0f, Random.Range(-shakeSize, shakeSize));
			// Each of 4 steps moves the transform, waits about one 60 fps frame, and moves it
			// back, so the shake adds no net displacement.
			transform.position += shakeVec;
			offsetPos += shakeVec;
			yield return new WaitForSeconds(1.0f / 60.0f);
			transform.position -= shakeVec;
		}
		damageShakeFlag = false;
	}
	
	Vector3 CalcDamageDirection(ZALNETOR_Actor _bullet, Collider _other)
	{
		ZALNETOR_HitBase hit = _bullet.Hit;

		Vector3 newDirection;
		// Hits with the default bullet type push away from the attacker; other bullets push along
		// the bullet's velocity.
		if (hit.CurrentHitData.TypeOfBullet == default(BulletType)) {
			newDirection = Actor.MyTransform.localPosition - hit.AttackerActor.MyTransform.localPosition;
		} else {
			newDirection = _bullet.MyRigidbody.velocity;
		}

		// The direction is flattened so pushes stay horizontal.
		newDirection.y = 0.0f;
		newDirection.Normalize();
		
		return newDirection;
	}
	
	// ダメージモーションに入る
	void PlayDamageMotion(Vector3 _direction)
	{
		Actor.ActorMotion.Play("Damage");
	}
	
	// ノックバック中取得（アニメーションが止まって地面に滑っているあいだはキャラ側の移動できないフラグはONにしたい）
	public bool IsKnockBack{
		get{
			// True while knockback time remains.
			return (knockBackTime > 0.0f);
		}
	}

	// ノックバック
	void KnockBack(ZALNETOR_Actor _bullet, Vector3 _direction)
	{
		// 現在のアニメーションがノックバック許可対象であるか
		AnimatorStateInfo stateInfo = Actor.ActorMotion.GetCurrentAnimatorStateInfo(0);
		// Knockback only interrupts idle, running or damage motions, so attacks are not pushed.
		if (stateInfo.IsName("Idle") == true || stateInfo.IsName("RunFront") == true || stateInfo.IsName("RunSideRight") == true || stateInfo.IsName("RunSideLeft") == true || stateInfo.IsName("RunBack") == true || stateInfo.IsName("Damage") == true) {
			knockBackTime = Defines.MaxKnockBackTime;
			// A velocity change scaled by the hit's knockback power, independent of mass.
			Actor.MyRigidbody.AddForce( _direction*_bullet.Hit.KnockbackPower ,ForceMode.VelocityChange);
		}
	}
	
	void KnockBackStop() {
		// Adding the negated velocity brings the actor to a stop; with gravity on, vertical speed
		// is kept so falling continues.
		Vector3 newVelocity = Vector3.zero - Actor.MyRigidbody.velocity;
		if (Actor.MyRigidbody.useGravity == true) {	// 重力ON
			newVelocity.y = 0.0f;
		}
		// Zeroing motion speed and direction stops the sliding animation.
		Actor.ActorMotion.SetSpeed(0.0f);
		Actor.ActorMotion.SetDirection(0.0f);
		Actor.MyRigidbody.AddForce(newVelocity, ForceMode.VelocityChange);
		
		knockBackTime = 0.0f;
	}
}
