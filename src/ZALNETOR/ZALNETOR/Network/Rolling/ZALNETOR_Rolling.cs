/*
 * Performs a dodge roll. Do checks that the actor is free, faces it along the given yaw, clears
 * horizontal velocity and pushes it forward and up. It then starts both the roll and cooldown
 * timers. Update counts the roll time down and calls Stop, which cancels horizontal velocity.
 * Cooldown counts only after the roll ends, so the lockout is roll time plus cooldown.
 */
using UnityEngine;

/// <summary>
/// ローリング処理
/// </summary>
public class ZALNETOR_Rolling : ZALNETOR_RollingBase
{
	/// <summary>
	/// ローリング出来るかどうか
	/// </summary>
	/// <returns></returns>
	private bool CanRolling()
	{
		// 初期化が終わっていなければ NG
		if (!Initialized)
		{
			return false;
		}

		// 現在ローリング中であれば NG
		if (NowRolling)
		{
			return false;
		}

		// 現在クールタイム中であれば NG
		if (NowCooling)
		{
			return false;
		}

		// 死亡状態であれば NG
		if (!Actor.Status.IsAlive)
		{
			return false;
		}

		// 攻撃中であれば NG
		if (Actor.Attack.NowAttacking)
		{
			return false;
		}
		
		// 必殺技発動中であれば NG
		if (Actor.SpecialSkill.NowPlaying)
		{
			return false;
		}

		// ダメージ中であれば NG
		if (Actor.Damager.IsDamage || Actor.Damager.NowBlowAway)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// ローリングを行う
	/// </summary>
	/// <param name="_direction">方向</param>
	public override void Do(float _direction)
	{
		if (!CanRolling())
		{
			return;
		}
		// 回避のSE
		SoundManager.PlaySEWithSeNo(SeNo.Avoid, 0.0f, 1.0f);

		// 正面方向
		var front = Quaternion.Euler(0.0f, _direction, 0.0f) * Vector3.forward;

		// 移動ベクトルを適用
		Actor.Move.MoveVector = front;
		transform.localRotation = Quaternion.LookRotation(front);

		// 縦方向の速度だけ残して水平方向の速度をリセットする
		Vector3 currentVelocity = Vector3.zero;
		currentVelocity.y = Actor.MyRigidbody.velocity.y;
		Actor.MyRigidbody.velocity = currentVelocity;

		// 前方向の移動力
		Vector3 targetVelocity = front * 10.0f;

		// 速度が足りなかった部分を計算する
		Vector3 diffVelocity = targetVelocity - Actor.MyRigidbody.velocity;
		// Zeroing y keeps the forward push from cancelling vertical motion; lift comes only from
		// the separate upward force.
		diffVelocity.y = 0.0f;

		// 前方向に加速
		Actor.MyRigidbody.AddForce(diffVelocity * FrontForce, ForceMode.Acceleration);

		// ジャンプ（ちょっと浮かす）
		Actor.MyRigidbody.AddForce(Vector3.up * UpperForce, ForceMode.Acceleration);

		// アニメ再生
		Actor.ActorMotion.Rolling();

		// タイマーをセット
		RollingTime = DefaultRollingTime;
		// Cooldown is armed now, but Update reduces it only once NowRolling is false.
		CoolTime = DefaultCoolTime;
		NowRolling = true;
		NowCooling = true;
	}

	public override void Stop()
	{
		var velocity = Vector3.zero;
		var currentVelocity = Actor.MyRigidbody.velocity;
		var diffVelocity = velocity - currentVelocity;

		diffVelocity.y = 0.0f;

		// 勢いを殺すために後ろ方向加える
		Actor.MyRigidbody.AddForce(diffVelocity, ForceMode.VelocityChange);

		NowRolling = false;
	}


	#region MonoBehaviour functions

	protected override void Start()
	{
		// Without an Actor, Initialized stays false, so Do and Update do nothing.
		if (Actor == null)
		{
			Debug.LogError("【" + gameObject.name + "】component is null");
			return;
		}

		NowRolling = false;
		Initialized = true;
	}

	protected override void Update()
	{
		if (!Initialized)
		{
			return;
		}
			
		// ローリング中
		if (NowRolling)
		{
			RollingTime -= Time.deltaTime;
			
			// The check is strict, so the roll ends on the first frame the timer goes below zero.
			if (RollingTime < 0.0f)
			{
				Stop();
			}
		}
		// クールタイム中
		else if (NowCooling)
		{
			CoolTime -= Time.deltaTime;

			if (CoolTime < 0.0f)
			{
				NowCooling = false;
			}
		}
	}
	#endregion
}
