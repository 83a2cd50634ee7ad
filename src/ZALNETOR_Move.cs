/*
 * Moves an actor through its Rigidbody and keeps the animator's speed and direction parameters in
 * step with that motion. Do turns a heading into an acceleration toward the wanted horizontal
 * velocity, but only after CanMove clears the actor's state; Stop cancels that velocity in one
 * step. Turn and TurnBase rotate the transform. Nothing moves until Start has found an Actor and
 * set Initialized.
 */
using UnityEngine;

//! ActorMove
public class ZALNETOR_Move : ZALNETOR_MoveBase
{
	public override void Do(float _speed, float _direction, bool _turn)
	{
		//! 向きベクトルを求める
		Vector3 move = Quaternion.Euler(0, _direction, 0) * Vector3.forward;
		
		// The heading is in degrees around Y: 0 maps to world +Z and 90 maps to +X.
		Do(_speed, move, _turn);
	}
	
	public override void Do(float _speed, Vector3 _move, bool _turn = true)
	{
		//! 移動可能かチェック
		if(!CanMove())
		{
			return;
		}

		//! 向きを初期化
		var direction = 0.0f;

		//! 移動する向きを保存
		MoveVector = _move;

		//! 加える力を求める
		var force = MoveVector * MoveSpeed * _speed;

		//! 加える力 - 現在の速度
		var velocity = force - Actor.MyRigidbody.velocity;
		// Only horizontal velocity is steered, so vertical motion is left to gravity and other
		// forces.
		velocity.y = 0;

		// The push is the gap between wanted and current velocity, scaled by MoveSnappyness, so it
		// shrinks as velocity nears the target: wanted 5, current 3 and snappyness 10 give an
		// acceleration of 20.
		Actor.MyRigidbody.AddForce(velocity * MoveSnappyness, ForceMode.Acceleration);

		//! 向きを変える
		if (_turn)
		{
			TurnBase(_move);
		}

		//! 向き量を求める
		var cross = Vector3.Cross(Actor.MyTransform.forward, MoveVector);
		// This is the signed angle from facing to movement, positive when movement lies to the
		// right: facing +Z and moving +X gives a cross y of 1, so +90.
		direction = Vector3.Angle(Actor.MyTransform.forward, MoveVector) * (cross.y < 0 ? -1 : 1);

		//! モーターを更新
		Actor.ActorMotion.SetSpeed(_speed);

		//! 走りモーションを再生していない場合は強制的に再生(上をキーを押しっぱなしで、Wキーを押すと上へかえれないバグ修正)
		if (!Actor.ActorMotion.GetCurrentAnimatorStateInfo(0).IsName("RunFront"))
		{	
			Actor.ActorMotion.Play("RunFront", 0.0f, -1, 0.0f);
		}
		
		//! モーションの向きが少しIdleに戻るため、近いといろいろ補完させる。
		Actor.ActorMotion.SetDirection(direction);

		//! 移動中フラグを立てる
		NowMoving = true;
	}
	
	// 停止する
	public override void Stop()
	{
		if(Actor.Rolling.NowRolling)
		{
			return;
		}
		if (NowMoving)
		{
			// 現在の速度
			Vector3 velocity = Vector3.zero - Actor.MyRigidbody.velocity;
			// With gravity on, vertical velocity is kept so the actor still falls; without
			// gravity, all velocity is cancelled.
			if (Actor.MyRigidbody.useGravity)
			{
				velocity.y = 0;
			}

			// モーターを更新
			Actor.ActorMotion.SetSpeed(0.0f);
			Actor.ActorMotion.SetDirection(0.0f);

			// 速度を打ち消す
			Actor.MyRigidbody.AddForce(velocity, ForceMode.VelocityChange);

			//! 移動中フラグを下ろす
			NowMoving = false;
		}
	}

	public override void Turn(float _direction)
	{
		//! 向きベクトルを求める
		Vector3 direction = Quaternion.Euler(0, _direction, 0) * Vector3.forward;
		
		Turn(direction);
	}

	public override void Turn(Vector3 _direction)
	{
		//! 向きを初期化
		var chara_direction = 0.0f;

		//! 目標方向に向きを変える
		Vector3 direction = _direction;
		TurnBase(_direction);
		
		//! 向き量を求める
		var cross = Vector3.Cross(Actor.MyTransform.forward, direction);
		chara_direction = Vector3.Angle(Actor.MyTransform.forward, direction) * (cross.y < 0 ? -1 : 1);

		//! モーターを更新
		Actor.ActorMotion.SetDirection(chara_direction);

		//! 向きを変えているフラグを立てる
		NowMoving = true;
	}

	public override void Turn(Quaternion _quaternion)
	{
		Actor.MyTransform.localRotation = _quaternion;

		//! 向きを変えているフラグを立てる
		NowMoving = true;
	}
	
	public override void TurnStop()
	{
		// 向きを変えている場合に止める
		if (NowTurning)
		{
			Actor.ActorMotion.SetDirection(0.0f);

			//! 向きを変えているフラグを下ろす
			NowTurning = false;
		}
	}

	private bool CanMove()
	{
		//! スタートしていない場合
		if (!Initialized)
		{
			return false;
		}

		//! 生きていない場合
		if (!Actor.Status.IsAlive)
		{
			return false;
		}

		//! ちくわ状態の場合
		if (Actor.Status.IsStatusAilment(StatusAilment.CHIKUWA))
		{
			return false;
		}

		//! 凍結状態の場合
		if (Actor.Status.IsStatusAilment(StatusAilment.FREEZING))
		{
			return false;
		}
		
		//! 回避中の場合
		if (Actor.Rolling.NowRolling)
		{
			return false;
		}
		
		//! 特殊スキル中の場合
		if (Actor.SpecialSkill.NowPlaying)
		{
			return false;
		}

		//! ダメージ中の場合
		if (Actor.Damager.IsDamage || Actor.Damager.NowBlowAway)
		{
			return false;
		}

		//! 攻撃中の場合
		if (Actor.Attack.NowAttacking)
		{
			return false;
		}

		//! 警告メッセージが表示されている場合は動いたらだめ。
		if (GeneratorManager.IsWarning)
		{
			// An actor already moving is halted before the move is refused while a warning shows.
			Stop();
			return false;
		}
		
		//! 移動可能
		return true;
	}

	private void TurnBase(Vector3 _direction)
	{
		// プレイヤーの場合
		if (tag == "Player")
		{
			// Players ease toward the heading by using TurnSpeed as a per-call interpolation
			// fraction, regardless of frame time.
			Actor.MyTransform.localRotation = Quaternion.Lerp(Actor.MyTransform.localRotation, Quaternion.LookRotation(_direction), Actor.Status.TurnSpeed);
		}
		else
		{
			float goal_direction	= Mathf.Atan2(_direction.x, _direction.z) * Mathf.Rad2Deg;
			Vector3 cross			= Vector3.Cross(MyTransform.forward, _direction);
			float angle				= Vector3.Angle(MyTransform.forward, _direction);

			// 目標回転量
			if (Actor.Status.TurnSpeed * Time.deltaTime > angle)
			{
				// Others turn at TurnSpeed degrees per second and snap to the goal once a frame's
				// step would pass it: TurnSpeed 180 at 0.02 s gives 3.6°.
				MyTransform.localEulerAngles = new Vector3(0.0f, goal_direction, 0.0f);
			}
			else
			{
				var my_y = MyTransform.localEulerAngles.y;
				// The sign from the cross product makes the turn go the shorter way.
				my_y += Actor.Status.TurnSpeed * Time.deltaTime * (cross.y < 0 ? -1 : 1);

				MyTransform.localEulerAngles = new Vector3(0.0f, my_y, 0.0f);
			}
		}
	}
	
    // 移動
    protected override void Start()
    {
		// 取得に失敗している場合
		if (Actor == null)
		{
			// Without an Actor, Initialized stays false, so CanMove refuses every move.
			Debug.LogError("【" + gameObject.name + "】component is null");
			return;
		}

		Initialized = true;
    }
    
    // 移動
    protected override void Update()
    {
		if (!Initialized)
		{
			return;
		}
	}

	//! 移動
	public void setSpeed(int speed)
	{
		// This replaces MoveSpeed, which scales the force in Do.
		MoveSpeed = speed;
	}
}
