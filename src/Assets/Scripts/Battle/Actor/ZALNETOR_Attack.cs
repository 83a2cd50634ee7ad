/*
 * Plays an actor's attacks as timelines fetched by name from AttackDataManager. SetUpAttackData
 * turns one AttackData into lists of delayed one-shot steps: animation, forced move, hit spawning,
 * effect, sound and voice. While NowAttacking, Update counts down LifeTime and FadeStartTime and
 * ticks every step, so each step fires once when its own delay passes. Do() only records a
 * reservation, which is shared with other clients through an RPC and the Serialize/DeserializeView
 * pair. Update turns that reservation into the combo's attack when idle, or chains to
 * Status.GetCombo() once FadeStartTime has passed. Update does nothing until Start has found an
 * actor and set Initialized.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZALNETOR_Attack : ZALNETOR_AttackBase
{
    /// <summary>
    /// Seconds until the attack ends, and seconds until a reserved follow-up may start. Both are
    /// loaded from the AttackData and counted down in Update.
    /// </summary>
    private float LifeTime;
    private float FadeStartTime;
    /// <summary>
    /// All six nested step classes share one pattern. The constructor copies the step's delay.
    /// Update subtracts Time.deltaTime, and on the first call where the delay drops below zero it
    /// fires once, sets IsFinished and drops its references, so later calls return at once. A delay
    /// of 0 fires on the first Update, because the subtraction comes before the test.
    /// </summary>
    private class Motion
    {
        private ZALNETOR_Actor Actor;
        private MotionData Data;
        private float DelayTime;
        private bool IsFinished;

        public Motion( ZALNETOR_Actor _actor, MotionData _data )
        {
            Actor = _actor;
            Data = _data;
            DelayTime = Data.DelayTime;
            IsFinished = false;
        }

        public void Update()
        {
            if( IsFinished )
            {
                return;
            }

            DelayTime -= Time.deltaTime;
            if( DelayTime < 0.0f )
            {
                Actor.ActorMotion.Play(Data.Name, 0.01f, -1, 0.0f);
                IsFinished = true;
                Actor = null;
                Data = null;
            }
        }
    }

    private class Move
    {
        private ZALNETOR_Actor Actor;
        private MoveData Data;
        private float DelayTime;
        private bool IsFinished;

        public Move( ZALNETOR_Actor _actor, MoveData _data )
        {
            Actor = _actor;
            Data = _data;
            DelayTime = Data.DelayTime;
            IsFinished = false;
        }

        public void Update()
        {
            if( IsFinished )
            {
                return;
            }

            DelayTime -= Time.deltaTime;
            if( DelayTime < 0.0f )
            {
                Actor.Move.ForceMove(Data.MoveDirection, Data.Strength);
                IsFinished = true;
                Actor = null;
                Data = null;
            }
        }
    }

    private class Hit
    {
        private ZALNETOR_Actor Actor;
        private AttackData AtkData;
        private HitData Data;
        private float DelayTime;
        private bool IsFinished;

        public Hit( ZALNETOR_Actor _actor, AttackData _atkData, HitData _data )
        {
            Actor = _actor;
            AtkData = _atkData;
            Data = _data;
            DelayTime = Data.DelayTime;
            IsFinished = false;
        }

        public void Update()
        {
            if( IsFinished )
            {
                return;
            }

            DelayTime -= Time.deltaTime;
            if( DelayTime < 0.0f )
            {
                // The yaw offset in degrees for a ranged fan. Each spawned bullet takes the
                // current value, which then advances by Data.Direction.
                float bulletDirection = 0.0f;
                for( int i = 0; i < Data.BulletNum; i++ )
                {
                    ZALNETOR_Actor attackActor = null;

                    // The bullet's team follows the owner's team. MELEE bullets are created under
                    // the owner's transform with Data.Position passed as the offset. RANGED and
                    // STICK bullets are created under GameManager.worldTrans, at the owner's
                    // position plus the offset turned by the owner's rotation, so they do not
                    // follow the owner afterwards. Other bullet types create nothing and are
                    // skipped.
                    switch( Data.TypeOfBullet )
                    {
                        case BulletType.MELEE:
                            attackActor = ActorManager.CreateActor( Data.ActorName, (Actor.Status.Team == ZALNETOR_Status.TeamDef.Player) ? ActorType.PLAYER_BULLET : ActorType.ENEMY_BULLET, Actor.MyTransform, Data.Position );
                            break;
                        case BulletType.RANGED:
                        case BulletType.STICK:
                            attackActor = ActorManager.CreateActor( Data.ActorName, (Actor.Status.Team == ZALNETOR_Status.TeamDef.Player) ? ActorType.PLAYER_BULLET : ActorType.ENEMY_BULLET, GameManager.worldTrans, Actor.MyTransform.position + Actor.MyTransform.rotation * Data.Position, Actor.MyTransform.rotation * Data.Rotation );
                            break;
                    }

                    if( attackActor != null )
                    {
                        // The bullet takes the owner's name, an attack tag for the owner's team
                        // and the owner's Attack stat before Hit.Do hands it the attack and hit
                        // data.
                        attackActor.ParentActorName = Actor.MyActorName;
                        attackActor.tag = (Actor.Status.Team == ZALNETOR_Status.TeamDef.Player) ? "PlayerAttack" : "EnemyAttack";
                        attackActor.Status.Attack = Actor.Status.Attack;
                        attackActor.Hit.Do(Actor, AtkData, Data);

                        switch( Data.TypeOfBullet )
                        {
                            case BulletType.MELEE:
                                break;
                            case BulletType.RANGED:
                                // A single bullet is turned by Direction, while several bullets
                                // fan out from zero. For example, BulletNum 3 with Direction 15
                                // gives yaws 0, 15 and 30, and BulletNum 1 gives 15. The yaw is
                                // multiplied on the left, so the bullet turns about its parent's
                                // up axis.
                                if( Data.BulletNum == 1 )
                                {
                                    bulletDirection += Data.Direction;
                                }
                                attackActor.MyTransform.localRotation = Quaternion.Euler(0.0f, bulletDirection, 0.0f) * attackActor.MyTransform.localRotation;
                                bulletDirection += Data.Direction;
                                attackActor.Move.Do(Data.Speed, new Vector3(0,1,0), true);
                                break;
                            case BulletType.STICK:
                                break;
                        }
                    }

                }
                IsFinished = true;
                Actor = null;
                Data = null;
            }
        }
    }

    private class Effect
    {
        private ZALNETOR_Actor Actor;
        private EffectData Data;
        private float DelayTime;
        private bool IsFinished;

        public Effect( ZALNETOR_Actor _actor, EffectData _data )
        {
            Actor = _actor;
            Data = _data;
            DelayTime = Data.DelayTime;
            IsFinished = false;
        }

        public void Update()
        {
            if (IsFinished)
            {
                return;
            }

            DelayTime -= Time.deltaTime;
            if (DelayTime < 0.0f)
            {
                // Data.Effect may hold a number or an EffectNo name. A numeric string is cast
                // directly; otherwise Enum.Parse is used, which throws on a name EffectNo does not
                // define.
                EffectNo effectNo;
                int effectIndex = -1;
                if (int.TryParse(Data.Effect, out effectIndex))
                {
                    effectNo = (EffectNo)effectIndex;
                }
                else
                {
                    effectNo = (EffectNo)System.Enum.Parse(typeof(EffectNo), Data.Effect);
                }

                // The two danger icons are never created here; the step just finishes.
                if (effectNo == EffectNo.danger_icon
                 || effectNo == EffectNo.danger_icon2)
                {
                    IsFinished = true;
                    Actor = null;
                    Data = null;
                    return;
                }

                string effectLayer = (effectNo == EffectNo.danger_icon) ? "EFFECT2" : "GAME3D";
                // The layer defaults to GAME3D, and a non-empty Data.EffectLayer overrides it.
                if (!string.IsNullOrEmpty(Data.EffectLayer))
                {
                    effectLayer = Data.EffectLayer;
                }
                // ACTOR and ACTOR_RIGHT_HAND attach the effect to that transform, passing
                // Data.Position. WORLD creates it unparented at the owner's position plus the
                // offset turned by the owner's rotation. GRIFFIN_HEAD looks for a child named Head
                // and, if none is found, logs an error and falls back to the actor's transform.
                // Any other Parent value creates nothing, but the step still finishes.
                switch (Data.Parent)
                {
                    case EffectParent.ACTOR:
                        {
                            EffectManager.Create(effectNo, Actor.MyTransform, Data.Position, Quaternion.Euler(Data.Rotation), effectLayer, false);
                        }
                        break;
                    case EffectParent.ACTOR_RIGHT_HAND:
                        {
                            EffectManager.Create(effectNo, Actor.RightHandTransform, Data.Position, Quaternion.Euler(Data.Rotation), effectLayer, false);
                        }
                        break;
                    case EffectParent.WORLD:
                        {
                            Vector3 worldPos = Actor.MyTransform.position + Actor.MyTransform.rotation * Data.Position;
                           
                            EffectManager.Create(effectNo, null, worldPos, Actor.MyTransform.localRotation * Quaternion.Euler(Data.Rotation), effectLayer, false);
                        }
                        break;
                    case EffectParent.GRIFFIN_HEAD:
                        {
                            Transform head = Actor.GetChildTransform("Head");

                            if( head == null )
                            {
                                Debug.LogError("「Head」が見つかりませんでした。");
                                EffectManager.Create(effectNo, Actor.MyTransform, Data.Position, Quaternion.Euler(Data.Rotation), effectLayer, false);
                            }
                            else
                            {
                                EffectManager.Create( effectNo, head, Data.Position, Quaternion.Euler(Data.Rotation), effectLayer, false );
                            }
                        }
                        break;
                }
                IsFinished = true;
                Actor = null;
                Data = null;
            }
        }
    }

    private class SoundEffect
    {
        private SoundEffectData Data;
        private float DelayTime;
        private bool IsFinished;

        public SoundEffect(SoundEffectData _data)
        {
            Data = _data;
            DelayTime = Data.DelayTime;
            IsFinished = false;
        }

        public void Update()
        {
            if (IsFinished)
            {
                return;
            }

            DelayTime -= Time.deltaTime;
            if (DelayTime < 0.0f)
            {
                SeNo seNo;
                int seIndex = -1;
                // Uses the same number-or-name parsing as Effect, here for SeNo.
                if (int.TryParse(Data.SE, out seIndex))
                {
                    seNo = (SeNo)seIndex;
                }
                else
                {
                    seNo = (SeNo)System.Enum.Parse(typeof(SeNo), Data.SE);
                }
                SoundManager.PlaySEWithSeNo(seNo, 0.0f, 1.0f, false);
                IsFinished = true;
                Data = null;
            }
        }
    }

    private class Voice
    {
        private VoiceData Data;
        private float DelayTime;
        private bool IsFinished;
        private ZALNETOR_Actor Actor;

        public Voice(VoiceData _data, ZALNETOR_Actor _actor)
        {
            Data = _data;
            DelayTime = Data.DelayTime;
            IsFinished = false;
            Actor = _actor;
        }

        public void Update()
        {
            if (IsFinished)
            {
                return;
            }

            DelayTime -= Time.deltaTime;
            if (DelayTime < 0.0f)
            {
                // Data.Voice is parsed into a VoiceCategory. The actor name is passed as its int
                // value, and the last flag is true only when Status.SkillIndex is 1.
                VOICEChannel.VoiceCategory voiceCategory = (VOICEChannel.VoiceCategory)System.Enum.Parse(typeof(VOICEChannel.VoiceCategory), Data.Voice);
                SoundManager.PlayVoiceCategory(-1, (int)Actor.MyActorName, -1, voiceCategory, Actor.Status.SkillIndex == 1);
                IsFinished = true;
                Data = null;
            }
        }
    }

    private enum DataType
    {
        MOTION,
        MOVE,
        HIT,
        EFFECT,
        SE,
        COUNT,
    }

    /// <summary>
    /// There is one list per step kind. SetUpAttackData rebuilds them for each new attack, and
    /// Update ticks them in this order. Steps not yet fired are discarded when the next attack is
    /// set up.
    /// </summary>
    private List<Motion> MotionList = new List<Motion>();
    private List<Move> MoveList = new List<Move>();
    private List<Hit> HitList = new List<Hit>();
    private List<Effect> EffectList = new List<Effect>();
    private List<SoundEffect> SoundEffectList = new List<SoundEffect>();
    private List<Voice> VoiceList = new List<Voice>();

    /// <summary>
    /// The AttackData of the running attack. It is null after Stop, after LifeTime runs out, or
    /// when the name was not found.
    /// </summary>
    private AttackData Data;
    /// <summary>
    /// Do() calls this before placing a reservation. It returns false when the component is
    /// uninitialized, has no actor, or the actor is dead, under CHIKUWA or FREEZING, taking damage,
    /// blown away or rolling. It also returns false when input is disabled, or when a special skill
    /// plays while an attack is already running. A special skill with no attack running does not
    /// block.
    /// </summary>
    private bool CanAttack()
    {
        if (!Initialized)
        {
            return false;
        }

        if (Actor == null)
        {
            return false;
        }

        if (!Actor.Status.IsAlive)
        {
            return false;
        }

        if (Actor.Status.IsStatusAilment(StatusAilment.CHIKUWA))
        {
            return false;
        }

		if (Actor.Status.IsStatusAilment(StatusAilment.FREEZING))
		{
			return false;
		}

        if (Actor.Damager.IsDamage || Actor.Damager.NowBlowAway)
        {
            return false;
        }

        if (Actor.Rolling.NowRolling)
        {
            return false;
        }

        if (!InputManager.IsControll)
		{
			return false;
		}

        if (Actor.SpecialSkill.NowPlaying && NowAttacking)
        {
            Debug.Log("SP:" + Actor.SpecialSkill.NowPlaying + " | " + NowAttacking);
            return false;
        }

        return true;
    }

    /// <summary>
    /// An unknown name logs and clears NowAttacking without touching the step lists, so the old
    /// steps stay in place but are no longer ticked.
    /// </summary>
    private void SetUpAttackData(string _attackName)
    {
        Data = AttackDataManager.Instance.GetData(_attackName);

        if( Data == null )
        {
            Debug.Log("存在しない攻撃です。:" + _attackName);
            NowAttacking = false;
            return;
        }

        NowAttacking = true;

        LifeTime = Data.LifeTime;
        FadeStartTime = Data.FadeStartTime;

        // モーションの設定
        MotionList.Clear();
        for (int i = 0; i < Data.MotionDataLength; ++i)
        {
            MotionList.Add(new Motion(Actor, Data.GetMotionData(i)));
        }
        // 移動データの設定
        MoveList.Clear();
        for (int i = 0; i < Data.MoveDataLength; ++i)
        {
            MoveList.Add( new Move( Actor, Data.GetMoveData(i) ) );
        }

        // あたり判定データの設定
        HitList.Clear();
        for (int i = 0; i < Data.HitDataLength; ++i)
        {
            HitList.Add( new Hit( Actor, Data, Data.GetHitData(i) ) );
        }

        // エフェクトデータの設定
        EffectList.Clear();
        for( int i = 0; i < Data.EffectDataLength; ++i )
        {
            EffectList.Add(new Effect(Actor, Data.GetEffectData(i)));
        }

        // SEデータの設定
        SoundEffectList.Clear();
        for (int i = 0; i < Data.SoundEffectDataLength; ++i)
        {
            SoundEffectList.Add(new SoundEffect(Data.GetSoundEffectData(i)));
        }

        // ボイスデータの設定
        VoiceList.Clear();
        for (int i = 0; i < Data.VoiceDataLength; ++i)
        {
            VoiceList.Add(new Voice(Data.GetVoiceData(i), Actor));
        }

        // This reads the owning actor's tag, whereas Update's last-combo check reads this
        // component's own tag.
        if (Actor.tag == "Player")
        {
            // サーチ時の攻撃なら追尾性能が高くなる
            if (Data.TargetFollowType == FollowType.SEARCH
             && Actor.LockOn.IsLockOn)
            {
                Actor.LockOn.LookAtTarget();
            }

            // コンボ数更新
            GameManager.StartKillCountUp();
        }
    }

	/// <summary>
	/// Do() does not start an attack; it only raises HasReservation, which Update consumes. A
	/// failing CanAttack clears any reservation. The RPC is sent once per reservation, only in a
	/// room and only by the PhotonView's owner.
	/// </summary>
	public override void Do()
	{
        if (!CanAttack())
		{
            HasReservation = false;
            return;
		}

        if (!HasReservation)
        {
            HasReservation = true;
            if (NetWorkManager.Instance.IsInRoom && Actor.MyPhotonView.isMine) {
                Actor.MyPhotonView.RPC("ReserveAttack", PhotonTargets.Others);
            }
        }

        return;
	}

	/// <summary>
	/// Starts the named attack at once, bypassing CanAttack and the reservation.
	/// </summary>
	public override void Do(string _name)
	{
        SetUpAttackData(_name);
	}

	/// <summary>
	/// HasReservation is kept, so a pending reservation starts the combo's attack on the next idle
	/// Update.
	/// </summary>
	public override void Stop()
    {
        NowAttacking = false;
        Data = null;
    }
    
    /// <summary>
    /// Only HasReservation travels in the stream, so the write and the read must each stay a single
    /// bool in the same order.
    /// </summary>
    public override void SerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        stream.SendNext(HasReservation);
    }

    public override void DeserializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        HasReservation = (bool)stream.ReceiveNext();
    }
    
	/// <summary>
	/// Without an actor, Initialized stays false, so Update returns early and CanAttack returns
	/// false.
	/// </summary>
	protected override void Start ()
	{
		if ( Actor == null )
		{
			Debug.LogError("【"+gameObject.name+"】component is null");
            return;
        }

        NowAttacking = false;
        HasReservation = false;

        Initialized = true;
    }
	
	protected override void Update ()
	{
        if (!Initialized)
        {
            return;
        }
        
        // Example: LifeTime 1.0 and FadeStartTime 0.6. A Do() at 0.3 s reserves, and at 0.6 s the
        // next combo attack is set up and both timers reload. Without a reservation, the attack
        // ends after 1.0 s.
        if ( NowAttacking )
        {
            LifeTime -= Time.deltaTime;
            FadeStartTime -= Time.deltaTime;

            // ライフが0になったので攻撃終了
            if ( LifeTime < 0.0f )
            {
                NowAttacking = false;
                HasReservation = false;
                Data = null;
                return;
            }

            // 先行入力があり、先行入力開始時間を過ぎたら次の攻撃に移る
            if ( HasReservation && FadeStartTime < 0.0f )
            {
                // On the last combo step of a Player-tagged component, the reservation is dropped
                // and the current attack plays on until its LifeTime ends.
                if( this.tag == "Player" && Actor.Status.IsLastCombo )
                {
                    if( HasReservation )
                    {
                        HasReservation = false;
                    }
                    return;
                }
                
                // Chaining does not call CanAttack again, and the return means this frame's steps
                // are not ticked.
                SetUpAttackData( Actor.Status.GetCombo() );

                HasReservation = false;
                return;
            }

            for( int i = 0; i < MotionList.Count; i++ )
            {
                MotionList[i].Update();
            }
            for (int i = 0; i < MoveList.Count; i++)
            {
                MoveList[i].Update();
            }
            for (int i = 0; i < HitList.Count; i++)
            {
                HitList[i].Update();
            }
            for (int i = 0; i < EffectList.Count; i++)
            {
                EffectList[i].Update();
            }
            for (int i = 0; i < SoundEffectList.Count; i++)
            {
                SoundEffectList[i].Update();
            }
            for (int i = 0; i < VoiceList.Count; i++)
            {
                VoiceList[i].Update();
            }
        }
        // 攻撃していないとき
        else
        {
            // ResetCombo runs on every idle frame before GetCombo, so an attack started from idle
            // uses whatever combo step the reset leaves.
            Actor.Status.ResetCombo();
            if (HasReservation)
            {
                SetUpAttackData(Actor.Status.GetCombo());
                NowAttacking = true;
                HasReservation = false;
            }
        }
		
	}
}
