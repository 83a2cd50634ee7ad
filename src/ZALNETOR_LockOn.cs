/*
 * Picks and keeps a lock-on target for the actor. Start marks the component initialized only when
 * Actor is set, and every other entry point does nothing until then. Update then runs automatic or
 * semi-automatic search by Mode; manual mode does nothing per frame, so targets come only from Do,
 * which filters by tag. Most target changes go through SetTarget, which updates the motion lock-on
 * flag and the player's cursor. Semi-auto mode keeps a manually chosen target until it is out of
 * AutoLockOnDistance or dead.
 */
using UnityEngine;

//! ロックオン
public class ZALNETOR_LockOn : ZALNETOR_LockOnBase
{
	// ロックオン
	protected override void Start()
	{
		if (Actor == null)
		{
			Debug.LogError("【" + gameObject.name + "】component is null");
			return;
		}

		Initialized = true;
	}

	// ロックオン
	protected override void Update()
	{
		if (!Initialized)
		{
			return;
		}

		switch (Mode)
		{
		case LOCK_MODE.AUTO_NEALY:
			AutoLockOn();
			break;
		case LOCK_MODE.SEMI_AUTO_NEALY:
			SemiAutoLockOn();
			break;
		case LOCK_MODE.MANUAL:
			ManualLockOn();
			break;
		}
	}

	//! ロックオン対象を決定する
	public override void Do(GameObject _target, bool _isManual = false)
	{
		if (!Initialized)
		{
			return;
		}

		// GetComponent returns null when the object has no ZALNETOR_Actor, and the overload below
		// then returns at its !_target check.
		ZALNETOR_Actor actor = _target.GetComponent<ZALNETOR_Actor>();
		Do(actor, _isManual);
	}

	//! ロックオン対象を決定する
	public override void Do(ZALNETOR_Actor _target, bool _isManual = false)
	{
		if (!Initialized)
		{
			return;
		}

		if(!_target)
		{
			return;
		}

		//プレイヤー視点のロックオン
		if(tag == "Player")
		{
			// A player locks only onto Enemy or TreasureChest tags, and only this branch records
			// whether the pick was manual; a non-player accepts only Player.
			if(_target.tag == "Enemy" || _target.tag == "TreasureChest")
			{
				IsManualSelecte = _isManual;
				SetTarget(_target);
			}
		}
		//敵視点のロックオン
		else
		{
			if(_target.tag == "Player")
			{
				SetTarget(_target);
			}
		}
	}

	//! ロックオン対象を解除する
	public override void Cancel()
	{
		SetTarget(null);
	}

	//! ターゲットを向く
	public override void LookAtTarget()
	{
		if(Target != null)
		{
			// The actor's own Y is used so it turns only around the vertical axis and does not
			// tilt toward a higher or lower target.
			Actor.MyTransform.LookAt(new Vector3(_Target.MyTransform.position.x, Actor.MyTransform.position.y, _Target.MyTransform.position.z));
		}
	}

	//
	//! 自動でターゲットをロックオンする
	//
	void AutoLockOn()
	{
		// プレイヤーのみ
		if (Actor.tag == "Player")
		{
			if(Target == null)
			{
				//! 最も近い敵を設定
				ZALNETOR_Actor target =  ActorManager.SearchTarget(Actor, AutoLockOnDistance, ActorType.ENEMY, ActorType.TREASURE);
				if (Target != target)
				{
					if(target.Status.IsAlive || target.Damager.IsOverKill)
					{
						SetTarget(target);
					}
				}
			}
			else
			{
				// While charmed, a living target is kept, so the re-search below cannot swap it.
				if (Actor.Status.IsStatusAilment(StatusAilment.CHARM))
				{
					if (Target.Status.IsAlive)
					return;
				}

				//! 待機中の自動ロックオンは解除
				AnimatorStateInfo currentBaseState = Actor.ActorMotion.GetCurrentAnimatorStateInfo(0);
				// The target is re-searched only in the Idle or RunFront base-layer state, or when
				// it is dead without overkill; mid-attack, a live target stays locked.
				if(currentBaseState.IsName("Idle") || currentBaseState.IsName("RunFront") || (!Target.Status.IsAlive && !Target.Damager.IsOverKill))
				{
					//! 最も近い敵を設定
					ZALNETOR_Actor target =  ActorManager.SearchTarget(Actor, AutoLockOnDistance, ActorType.ENEMY, ActorType.TREASURE);
					if (Target != target)
					{
						// A null search result clears the lock.
						if(target == null || target.Status.IsAlive || target.Damager.IsOverKill)
						{
							SetTarget(target);
						}
					}
				}
			}
		}
	}

	//! 半自動でターゲットをロックオンする
	private void SemiAutoLockOn()
	{
		// プレイヤーのみ
		if (Actor.tag == "Player")
		{
			if(Target == null)
			{
				//! 最も近い敵を設定
				ZALNETOR_Actor target =  ActorManager.SearchTarget(Actor, AutoLockOnDistance, ActorType.ENEMY, ActorType.TREASURE);
				SetTarget(target);
				IsManualSelecte = false;
				if (Actor.Status.IsStatusAilment(StatusAilment.CHARM))
				{
					Actor.Status.ClearCharm();
				}
			}
			else
			{
				//! 手動選択されたターゲットをはずす
				if (IsManualSelecte)
				{
					bool release = false;
					// Release checks run in order: first distance, then a dead treasure, then a
					// dead non-treasure without overkill.
					if (Vector3.Distance(Target.MyTransform.position, Actor.MyTransform.position) > AutoLockOnDistance)
					{
						release = true;
					}
					else if (Target.Type == ActorType.TREASURE)
					{
						if (!Target.Status.IsAlive)
						{
							release = true;
						}
					}
					else if (!Target.Status.IsAlive && !Target.Damager.IsOverKill)
					{
						release = true;
					}

					if (release)
					{
						Target = null;
						IsManualSelecte = false;
						if (Actor.Status.IsStatusAilment(StatusAilment.CHARM))
						{
							Actor.Status.ClearCharm();
						}
					}
					// A manual target returns here every frame, so the re-search below never
					// replaces it.
					return;
				}

				//! 待機中の自動ロックオンは解除
				AnimatorStateInfo currentBaseState = Actor.ActorMotion.GetCurrentAnimatorStateInfo(0);
				if(currentBaseState.IsName("Idle") || currentBaseState.IsName("RunFront") || Target == null || !Target.Status.IsAlive)
				{
					if(Target != null)
					{
						// 死亡した敵は外す
						if(Target.tag == "Enemy" && Target.Damager.IsOverKill == true)
						{
							// An overkilled enemy target stays locked even in Idle or RunFront.
							return;
						}
					}

					//! 最も近い敵を設定
					ZALNETOR_Actor target =  ActorManager.SearchTarget(Actor, AutoLockOnDistance, ActorType.ENEMY, ActorType.TREASURE);
					if (Target != target)
					{
						SetTarget(target);
					}
				}
			}
		}
	}

	//! 手動でターゲットをロックオンする
	void ManualLockOn()
	{
	}

	/// <summary>
	/// When charmed, a living target is never replaced, and even a null from Cancel returns early.
	/// </summary>
	void SetTarget(ZALNETOR_Actor _target)
	{
		if (!Initialized)
		{
			return;
		}

		// 魅了状態の場合
		if (Actor.Status.IsStatusAilment(StatusAilment.CHARM))
		{
			// すでにターゲットが設定されている場合は解除しない
			if (Target != null && Target.Status.IsAlive)
			{
				return;
			}
		}

		// ターゲットを設定
		if ((Target = _target) == null)
		{
			// 向きを解除
			Actor.ActorMotion.SetLockOnFlag(false);
		}
		else
		{
			// 向きを設定
			Actor.ActorMotion.SetLockOnFlag(true);
		}

		// Refreshed after the flag, so the cursor follows the target just assigned.
		SetLockOnCursor();
	}

	// とりあえず、主人公のみ、対象のターゲットを表示
	void SetLockOnCursor()
	{
		// 主人公のみ、ロックオンカーソルを表示
		if (Actor.IsPlayer && Actor.actorLockOnCursor != null){
			// Only player actors that have a cursor component show it.
			Actor.actorLockOnCursor.SetTarget(_Target);
		}
	}
}
