/*
 * Floating life gauge that follows its Actor two units above it and faces the game camera. It
 * shows health by scrubbing its animation clip to time 1 − HP/MaxHP. For example, full health is
 * time 0, and 30 of 120 HP gives 0.75.
 */
using UnityEngine;

public class ActorLifeBar : MonoBehaviourBase
{
	// offset
	public const float LifeBarOffset = 2f;

	// アタッチするライフバーの主
	private ZALNETOR_Actor _Actor;
	public ZALNETOR_Actor Actor
	{
		get
		{
			return _Actor;
		}
		set
		{
			_Actor = value;
		}
	}

	// ライフバーへのアニーメーション参照
	private Animation _Anim;
	public new Animation Anim
	{
		get
		{
			if( _Anim == null )
			{
				_Anim = gameObject.animation;
			}
			return _Anim;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		// アタッチしているアクターが消えたとき
		if ( Actor == null || ( !Actor.Status.IsAlive && !Actor.Damager.IsOverKill ) )
		{
			// Removes the bar once the actor is gone, or dead without overkill.
			Destroy( gameObject );
			return;
		}

		// 表示座標更新
		Vector3 newpos = Actor.MyTransform.position;
		newpos.y += LifeBarOffset ;
		MyTransform.position = newpos;
		MyTransform.rotation = CameraManager.GameCamera.transform.rotation;

		// ゲージ更新
		if( Anim != null )
		{
			float lifeMax = Actor.Status.MaxHP;
			float life = Actor.Status.HP;
			Anim[Anim.clip.name].time = 1.0f - (life / lifeMax);
		}
	}
}
