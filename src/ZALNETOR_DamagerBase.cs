/*
 * Base damage receiver that tracks stagger, blow-away and down states, which together make up
 * IsDamage. It also runs a timed over-kill fever phase. StartOverKill sets the timer, spawns the
 * fever effect, plays the rival's rush-start voice when a rival is set, and notifies GameManager.
 * UpdateOverKill counts the timer down by frame time and, once it reaches zero, plays the rush-end
 * voice and removes the fever effect.
 */
using UnityEngine;

public class ZALNETOR_DamagerBase : ActorComponentBase
{
    protected bool CancelStagger = false;

    protected bool _NowStaggering = false;
    protected bool _NowBlowAway = false;
    protected bool _NowDown = false;

	/// <summary>
	/// ライバルのアクター名
	/// </summary>
	ActorName _RivalActorName;

    /// <summary>
    /// Over-kill length in seconds. IsOverKill stays true while the timer is above zero.
    /// </summary>
    const float OverKillTime = 5f;
    float overKillTimer = 0f;

    /// <summary>
    /// ダメージを受けているかどうか。各種状態が重なっています。
    /// </summary>
    /// <value><c>true</c> if this instance is damage; otherwise, <c>false</c>.</value>
    public bool IsDamage
    {
        get { return NowStaggering || NowBlowAway || NowDown; }
    }
    /// <summary>
    /// のけ反り中かどうか取得する。
    /// </summary>
    /// <value><c>true</c> if now staggering; otherwise, <c>false</c>.</value>
    public bool NowStaggering
    {
        get { return _NowStaggering; }
        protected set { _NowStaggering = value; }
    }
    /// <summary>
    /// 吹き飛ばし中かどうか取得する。
    /// </summary>
    /// <value><c>true</c> if now blow away; otherwise, <c>false</c>.</value>
    public bool NowBlowAway
    {
        get { return _NowBlowAway; }
        protected set { _NowBlowAway = value; }
    }
    /// <summary>
    /// ダウン中かどうか取得する。
    /// </summary>
    /// <value><c>true</c> if now down; otherwise, <c>false</c>.</value>
    public bool NowDown
    {
        get { return _NowDown; }
        protected set { _NowDown = value; }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
    }

    public virtual void AddDamage(Collider other)
    {

    }

    public virtual void AddDamage(float _damage, DAMAGE_TYPE _type)
    {

    }

    public virtual void Continue()
    {

    }

	public ActorName RivalActorName {
		get {
			return _RivalActorName;
		}
		set {
			_RivalActorName = value;
		}
	}

    public float GetOverKillTimer()
    {
        return overKillTimer;
    }

    public bool IsOverKill
    {
        get { return overKillTimer > 0f; }
    }

    public void StartOverKill()
    {
        overKillTimer = OverKillTime;

        // フィーバータイム開始
        EffectManager.CreateFeverTime(Actor.MyTransform);
		if(RivalActorName != ActorName.NONE)
		{
			// The rival's enum value is cast to int to select the voice set, and NONE skips the
			// voice.
			SoundManager.PlayVoiceCategory(-1, (int)RivalActorName, -1, VOICEChannel.VoiceCategory.ATTACK_RUSH_START);
		}

        // ゲームマネージャ側
        GameManager.StartFeverTime();
    }

    public void UpdateOverKill()
    {
        // The countdown is frozen while the tutorial opening runs, so fever time cannot expire
        // during it.
        if (TutorialManager.IsOpening)
            return;

        overKillTimer -= Time.deltaTime;
        // At 60 fps, with deltaTime about 0.0167, the 5-second timer reaches zero after about 300
        // calls.
        if (overKillTimer <= 0f)
        {
			if(RivalActorName != ActorName.NONE)
			{
				SoundManager.PlayVoiceCategory(-1, (int)RivalActorName, -1, VOICEChannel.VoiceCategory.ATTACK_RUSH_END);
			}

            EffectManager.DestroyFeverTime();
        }
    }
}
