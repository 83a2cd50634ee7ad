/*
 * Holds one character's combat state: HP and other stats with clamping setters, the equipped
 * weapon slot with its combo step and special-point gauge, an invincibility countdown, and the
 * status ailments that affect the character. Ailments are stored as bits in Status, with
 * per-ailment countdowns, damage amounts and effect objects kept in parallel arrays indexed by
 * AILMENT_TYPE. SetAilment starts an ailment and Update drives all timers each frame, through
 * UpdateAilment. For enemies in an online room, only the master client runs these timers; other
 * clients forward requests over RPC and only mirror the visuals. SerializeView and DeserializeView
 * carry the slot index and ailment bits across Photon, and must write and read in the same order.
 */
using System;
using System.Collections.Generic;
using FittingData;
using UnityEngine;

/// <summary>
/// キャラステータスクラス
/// </summary>
public class ZALNETOR_Status : MonoBehaviourBase
{
  //チクワ回復に必要なタップ回数
  const int ChikuwaRecoverTapNum = 10;
  
  //状態異常のダメージ発生間隔
  const float AILMENT_DAMAGE_INTERVAL = 2.0f;
  //状態異常の持続時間
  const float AILMENT_TIME_ATTACK_UP    = 10.0f;
  /// <summary>
  /// Durations are in seconds, because UpdateAilment subtracts Time.deltaTime from the matching
  /// AilmentTimer slot every frame.
  /// </summary>
  const float AILMENT_TIME_DEFENSE_UP   = 10.0f;
  const float AILMENT_TIME_POISON       = 10.0f;
  const float AILMENT_TIME_SILENCE      = 10.0f;
  const float AILMENT_TIME_CHARM        = 10.0f;
  const float AILMENT_TIME_RAGE         = 3.0f;
  const float AILMENT_TIME_TIRE         = 10.0f;
  const float AILMENT_TIME_CHIKUWA      = 5.0f;
  const float AILMENT_TIME_BURN         = 10.0f;
  const float AILMENT_TIME_SHOCK        = 10.0f;
  const float AILMENT_TIME_FREEZING     = 3.0f;
  //毒とかのダメージ割合
  const float POISON_DAMAGE_RATE_MIN      = 0.17f;
  /// <summary>
  /// These rates are fractions of MaxHP and set the total damage over one ailment; for example,
  /// with MaxHP 200 poison rolls between 34 and 44 in total.
  /// </summary>
  const float POISON_DAMAGE_RATE_MAX      = 0.22f;
  const float BURN_DAMAGE_RATE_MIN        = 0.08f;
  const float BURN_DAMAGE_RATE_MAX        = 0.12f;
  const float SHOCK_DAMAGE_RATE_MIN       = 0.10f;
  const float SHOCK_DAMAGE_RATE_MAX       = 0.14f;
  //操作キャラクターアクター
  [SerializeField]
  ZALNETOR_Actor Actor = null;
  //所属
  [SerializeField]
  private TeamDef _Team = TeamDef.Player;
  //弱点
  [SerializeField]
  private WEAK_WEAPON_TYPE _WeakWeaponType = WEAK_WEAPON_TYPE.SWORD;

  /// <summary>
  /// 所属
  /// </summary>
  public TeamDef Team
  {
    // Read by other code to decide sides; this class only stores it.
    get { return _Team; }
    set { _Team = value; }
  }

  ///最大HP
  [SerializeField]
  private float _MaxHP = 100.0f;
  ///HP
  [SerializeField]
  private float _HP = 100.0f;
  /// <summary>
  /// 状態異常
  /// </summary>
  private StatusAilment _Status;
  /// <summary>
  /// 攻撃力
  /// </summary>
  [SerializeField]
  private int _Attack = 10;
  /// <summary>
  /// 防御力
  /// </summary>
  [SerializeField]
  private int _Defense = 10;
  /// <summary>
  /// 移動速度
  /// </summary>
  [SerializeField]
  private float _MoveSpeed = 1.0f;
  /// <summary>
  /// 旋回速度
  /// </summary>
  [SerializeField]
  private float _TurnSpeed = 180.0f;
  /// <summary>
  /// 体の大きさ
  /// </summary>
  [SerializeField]
  private float _BodyScale = 1.0f;
  /// <summary>
  /// 頭の大きさ
  /// </summary>
  [SerializeField]
  private float _HeadScale = 1.0f;
  /// <summary>
  /// 所持金額
  /// </summary>
  [SerializeField]
  private int _Gold = 100;
  //敵だけの変数
  /// <summary>
  /// 敵を撃破した時にプレイヤーに与えられる経験値
  /// </summary>
  [SerializeField]
  private int _Exp = 100;

  /// <summary>
  /// 死亡後のエフェクト終了フラグ
  /// </summary>
  private bool deathEffectEnd = false;
  /// <summary>
  /// 最大HP
  /// </summary>
  public float MaxHP
  {
    get { return _MaxHP; }
    // Zero and negative values are ignored and the previous maximum is kept. Assigning MaxHP does
    // not clamp the HP that is already stored.
    set { if (value > 0) _MaxHP = value; }
  }
  /// <summary>
  /// HP
  /// </summary>
  public float HP
  {
    get { return _HP; }
    set
    {
      // Every write to HP goes through this clamp, so HP stays within 0..MaxHP; for example, with
      // MaxHP 100, setting 130 stores 100 and setting -5 stores 0.
      if (value > MaxHP) value = MaxHP;
      if (value < 0) value = 0.0f;
      _HP = value;
    }
  }

  /// <summary>
  /// 攻撃力
  /// </summary>
  public int Attack
  {
    get { return _Attack; }
    // Negative values are ignored, so a negative parameter from SetParamForEnemy leaves the old
    // value.
    set { if (value >= 0) _Attack = value; }
  }
  /// <summary>
  /// 防御力
  /// </summary>
  public int Defense
  {
    get { return _Defense; }
    set { if (value >= 0) _Defense = value; }
  }
  /// <summary>
  /// 移動速度
  /// </summary>
  public float MoveSpeed
  {
    get { return _MoveSpeed; }
    // Only positive speeds are accepted, so a zero speed in a parameter set leaves the previous
    // speed in place.
    set { if (value > 0f) _MoveSpeed = value; }
  }
  /// <summary>
  /// 旋回速度
  /// </summary>
  public float TurnSpeed
  {
    get { return _TurnSpeed; }
    set { if (value > 0f) _TurnSpeed = value; }
  }
  /// <summary>
  /// 体の大きさ
  /// </summary>
  public float BodyScale
  {
    get { return _BodyScale; }
    set { _BodyScale = value; }
  }
  /// <summary>
  /// 頭の大きさ
  /// </summary>
  public float HeadScale
  {
    get { return _HeadScale; }
    set { _HeadScale = value; }
  }
  /// <summary>
  /// 所持金額
  /// </summary>
  public int Gold
  {
    get { return _Gold; }
    set { _Gold = value; }
  }

  //敵だけの変数
  /// <summary>
  /// （敵）経験値
  /// </summary>
  public int Exp
  {
    get { return _Exp; }
    set { _Exp = value; }
  }

  /// <summary>
  /// 弱点
  /// </summary>
  public WEAK_WEAPON_TYPE WeakWeaponType
  {
    // Read-only at run time; it can only be set through the serialized field.
    get { return _WeakWeaponType; }
  }

  /// <summary>
  /// 状態異常
  /// </summary>
  public StatusAilment Status
  {
    get { return _Status; }
    set { _Status = value; }
  }

  /// <summary>
  /// 死亡後のエフェクト終了フラグ
  /// </summary>
  public bool DeathEffectEnd
  {
    get { return deathEffectEnd; }
    set { deathEffectEnd = value; }
  }

  /// <summary>
  /// (readonly) 生存フラグ
  /// </summary>
  public virtual bool IsAlive
  {
    // Depends only on HP, so any HP above zero counts as alive. Derived classes may override it.
    get { return (HP > 0.0f); }
  }

  /// <summary>
  /// プレイヤーからセットしてもらう
  /// </summary>
  /// <param name="actor">プレイヤー</param>
  public void SetActor(ZALNETOR_Actor actor)
  {
    // Actor must be assigned, here or in the inspector, before any ailment, weapon or chikuwa code
    // runs, since those paths use it without a null check.
    this.Actor = actor;
  }

  /// <summary>
  /// HP増加
  /// </summary>
  /// <param name="add">HP増加量</param>
  /// <returns>増加後のHP</returns>
  public float AddHP(float add)
  {
    // Goes through the HP setter, so the result is clamped to MaxHP. Unlike SubHP, it does not
    // call EnemyStatusChange.
    HP += add;
    return HP;
  }
  /// <summary>
  /// HP減少
  /// </summary>
  /// <param name="sub">HP減少量</param>
  /// <returns>減少後のHP</returns>
  public float SubHP(float sub)
  {
    // Example: HP 30 and sub 50 gives 0. The clamped value is then passed to EnemyStatusChange
    // together with this object's transform.
    HP -= sub;
    if (HP < 0.0f) HP = 0.0f;

    // Called for every HP loss, including poison, burn and shock ticks if the damager routes them
    // here.
    ZALNETOR_PhotonEnemy.EnemyStatusChange(MyTransform, HP);

    return HP;
  }


  /// <summary>
  /// Counts taps only while the chikuwa ailment is active. UpdateAilment ends it once the count
  /// goes above ChikuwaRecoverTapNum, which takes 11 taps.
  /// </summary>
  public void Tap()
  {
    if (IsStatusAilment(StatusAilment.CHIKUWA))
    {
      chikuwaTapCount++;
      // Random.Range with int arguments excludes the upper bound, so this picks one of four effect
      // numbers starting at kira1.
      EffectManager.Create((EffectNo.kira1 + UnityEngine.Random.Range(0, 4)), MyTransform, new Vector3(0f, 0.1f, 0f), "EFFECT", false);
    }
  }
  
  public bool IsStatusAilment(StatusAilment _ailments)
  {
    // Checks against the live Status field; the two-argument overload lets DeserializeView test a
    // received value before it is applied.
    return IsStatusAilment(Status, _ailments);
  }
  
  public bool IsStatusAilment(StatusAilment _targetStatus,StatusAilment _targetAilment)
  {
    // Returns true only when every bit of the target is set, so a combined mask needs all of its
    // ailments. A zero target is always true.
    return (_targetStatus & _targetAilment) == _targetAilment;
  }

  public void ClearCharm()
  {
    // Clears only the charm bit and its effect, and leaves every other ailment and its timer
    // alone.
    SetStatusAilment(StatusAilment.CHARM,false);
    if(AilmentEffectObject[4] != null)
    {
      Destroy(AilmentEffectObject[4]);
      AilmentEffectObject[4] = null;
    }
  }

  /// <summary>
  /// Clears each ailment bit and destroys its effect. The literal slot numbers must match the
  /// AILMENT_TYPE values that SetAilment uses as indices; note that freezing uses slot 10 and shock
  /// slot 9.
  /// </summary>
  public void ClearStatusAilment()
  {
    //攻撃上昇解除
    SetStatusAilment(StatusAilment.ATTACK_UP,false);
    if(AilmentEffectObject[0] != null)
    {
      Destroy (AilmentEffectObject[0]);
      AilmentEffectObject [0] = null;
    }
    //防御上昇解除
    SetStatusAilment(StatusAilment.DEFENSE_UP,false);
    if(AilmentEffectObject[1] != null)
    {
      Destroy (AilmentEffectObject[1]);
      AilmentEffectObject [1] = null;
    }
    //毒解除
    SetStatusAilment(StatusAilment.POISON,false);
    if(AilmentEffectObject[2] != null)
    {
      Destroy (AilmentEffectObject[2]);
      AilmentEffectObject [2] = null;
    }
    //沈黙解除
    SetStatusAilment(StatusAilment.SILENCE,false);
    if(AilmentEffectObject[3] != null)
    {
      Destroy (AilmentEffectObject[3]);
      AilmentEffectObject [3] = null;
    }
    //魅了解除
    SetStatusAilment(StatusAilment.CHARM,false);
    if(AilmentEffectObject[4] != null)
    {
      Destroy (AilmentEffectObject[4]);
      AilmentEffectObject [4] = null;
    }
    //激怒解除
    SetStatusAilment(StatusAilment.RAGE,false);
    if(AilmentEffectObject[5] != null)
    {
      Destroy (AilmentEffectObject[5]);
      AilmentEffectObject [5] = null;
    }
    SetStatusAilment(StatusAilment.TIRE,false);
    if(AilmentEffectObject[6] != null)
    {
      Destroy (AilmentEffectObject[6]);
      AilmentEffectObject [6] = null;
    }
    //ちくわ解除
    if (IsStatusAilment(StatusAilment.CHIKUWA))
    {
      SetStatusAilment(StatusAilment.CHIKUWA, false);
      // Chikuwa is handled apart from the others because it also hides the body and weapon. Those
      // are restored only if the ailment was actually active.
      if (AilmentEffectObject[(int)AILMENT_TYPE.CHIKUWA])
      {
        Destroy(AilmentEffectObject[(int)AILMENT_TYPE.CHIKUWA]);
        AilmentEffectObject[(int)AILMENT_TYPE.CHIKUWA] = null;
      }
      // Undoes what the CHIKUWA case of SetAilment hid: the part display, the child named Model,
      // and the weapon.
      if (Actor.PartsChange)
        Actor.PartsChange.SetDisp(true);
      var model = MyTransform.FindChild("Model");
      if (model)
        model.gameObject.SetActive(true);
      Actor.SetWeaponDisp(true);
    }
    
    SetStatusAilment(StatusAilment.BURN,false);
    if(AilmentEffectObject[8] != null)
    {
      Destroy (AilmentEffectObject[8]);
      AilmentEffectObject [8] = null;
    }
    SetStatusAilment(StatusAilment.FREEZING,false);
    if(AilmentEffectObject[10] != null)
    {
      Destroy (AilmentEffectObject[10]);
      AilmentEffectObject [10] = null;
    }
    SetStatusAilment(StatusAilment.SHOCK,false);
    if(AilmentEffectObject[9] != null)
    {
      Destroy (AilmentEffectObject[9]);
      AilmentEffectObject [9] = null;
    }
  }
  
  /// <summary>
  /// Status is a bit-flag value, so several flags can be set at once. The true branch ORs the bits
  /// in and the false branch masks them out; both are idempotent.
  /// </summary>
  private void SetStatusAilment(StatusAilment _ailments,bool sw)
  {
    if (sw == true)
    {
      Status |= _ailments;
    }
    else
    {
      Status &= ~_ailments;
    }
  }

  /// <summary>
  /// アタッチされているエフェクトオブジェクトを全て削除
  /// </summary>
  private void DestroyAllAilmentEffect()
  {
    // Destroys every effect slot but does not touch the Status bits. It is used by
    // DeserializeView, where the bits come from the network.
    for (int i = 0; i < AilmentEffectObject.Length; i++)
    {
      if(AilmentEffectObject[i] != null)
      {
        Destroy(AilmentEffectObject[i]);
        AilmentEffectObject[i] = null;

        // Restores the chikuwa visuals only when that slot actually held an effect, matching the
        // hiding done when that effect was created.
        if(i == (int)AILMENT_TYPE.CHIKUWA)
        {
          if (Actor.PartsChange)
            Actor.PartsChange.SetDisp(true);
          var model = MyTransform.FindChild("Model");
          if (model)
            model.gameObject.SetActive(true);
          Actor.SetWeaponDisp(true);
        }
      }
    }
  }

  //武器
  public bool IsLastCombo
  {
    get
    {
      // GetCombo increments SkillIndex after reading an attack name, so this is true right after
      // the last attack has been handed out. For example, with MaxComboNum 3 it becomes true after
      // the third call.
      if (SkillIndex == MajinSlot[SlotIndex].MaxComboNum)
        return true;
      else
        return false;
    }
  }

  /// <summary>
  /// The weapon slot list. SetMajinSlot must fill it before GetCombo, GetSkill, IsLastCombo or
  /// SetWeaponIndex run, since those index it without a null check.
  /// </summary>
  public List<Majin> MajinSlot;
  public int SkillIndex = 0;
  public int SlotIndex = 0;
  /// <summary>
  /// Keeps a reference to the caller's list; SlotIndex and SkillIndex are not reset here.
  /// </summary>
  public void SetMajinSlot(List<Majin> _slot)
  {
    MajinSlot = _slot;
  }

  public string GetCombo()
  {
    string ret = string.Empty;
    // コンボ回数が限界に達したら最初からやるように
    if (SkillIndex >= MajinSlot[SlotIndex].MaxComboNum)
      SkillIndex = 0;

    // The wrap check above runs before the read, so SkillIndex stays within 0..MaxComboNum-1 here,
    // as long as AttackName has at least MaxComboNum entries.
    ret = MajinSlot[SlotIndex].AttackName[SkillIndex];
    SkillIndex++;

    return ret;
  }
  public void ResetCombo()
  {
    SkillIndex = 0;
  }

  public string GetSkill()
  {
    return MajinSlot[SlotIndex].SkillName;
  }

  public Majin MyMajin
  {
    get
    {
      // The only slot accessor that tolerates a missing list; it returns null instead of throwing.
      if (MajinSlot == null)
        return null;
      return MajinSlot[SlotIndex];
    }
  }

  public void SetWeaponIndex(int _slotIndex)
  {
    // Out-of-range indexes are ignored, with no weapon switch and no RPC.
    if (_slotIndex < 0 || MajinSlot.Count <= _slotIndex)
      return;

    SlotIndex = _slotIndex;
    SkillIndex = 0;

    // The combo is reset before the switch, so the new weapon always starts from its first attack.
    Actor.SwitchWeapon(MajinSlot[SlotIndex]);
    Actor.ActorMotion.SetIdleType(MajinSlot[SlotIndex].WeaponType);

    // Only the owner of the view broadcasts the change. On a remote copy, where DeserializeView
    // calls this, isMine is false, so the change is not sent back out.
    if (NetWorkManager.Instance.IsInRoom && Actor.MyPhotonView.isMine)
    {
      Actor.MyPhotonView.RPC("SetWeaponIndex",PhotonTargets.Others, _slotIndex);
    }
  }

  /// <summary>
  /// One gauge per weapon slot, each kept in 0..100 by AddSP and SubSP. Its three entries are
  /// indexed by SlotIndex, so a slot index of 3 or more would fall outside the array.
  /// </summary>
  public float[] MajinSP = new float[3] { 100, 100, 100 };

  public void AddSP(float _val)
  {
    // While tired, SP gain is blocked entirely; SubSP has no such check, so spending still works.
    if (IsStatusAilment(StatusAilment.TIRE))
      return;

    MajinSP[SlotIndex] += _val;
    if (MajinSP[SlotIndex] > 100)
      MajinSP[SlotIndex] = 100;
  }

  public void SubSP(float _val)
  {
    // Only the current slot's gauge changes; for example, 30 minus 50 is clamped to 0.
    MajinSP[SlotIndex] -= _val;
    if (MajinSP[SlotIndex] < 0)
      MajinSP[SlotIndex] = 0;
  }

  public float SP
  {
    get { return MajinSP[SlotIndex]; }
  }
  
  public void ResetSP()
  {
    // Empties every slot's gauge, not just the current one; FullSp below fills them all to 100.
    for (int i = 0; i < MajinSP.Length; i++)
      MajinSP[i] = 0;
  }

  public void FullSp()
  {
    for (int i = 0; i < MajinSP.Length; i++)
      MajinSP[i] = 100;
  }

  public void SetInvincibleTime(float _val, bool isEffect = false)
  {
    // Overwrites any remaining time, and also replaces the effect flag.
    InvincibleTime = _val;
    isInvincibleFx = isEffect;
  }

  public void AddInvincibleTime(float _val)
  {
    // Extends the current time without changing whether the visual effect is shown.
    InvincibleTime += _val;
  }

  private float InvincibleTime = 0;
  private bool isInvincibleFx = false;
  private GameObject invincibleFx = null;

  private bool _IsAvoid = false;

  public bool IsInvincible
  {
    // True while the countdown in Update is above zero.
    get { return InvincibleTime > 0; }
  }

  public bool IsAvoid
  {
    get
    {
      // Rage overrides the stored avoid flag, so the character can never avoid while enraged,
      // whatever was assigned.
      if (IsStatusAilment(StatusAilment.RAGE))
        return false;
      else
        return _IsAvoid;
    }
    set { _IsAvoid = value; }
  }



  //状態異常
  /// <summary>
  /// 状態異常の持続時間(残り)
  /// </summary>
  private float[] AilmentTimer = new float[11];
  /// <summary>
  /// 状態異常でダメージが発生する間隔(残り)
  /// </summary>
  private float[] AilmentDamageTimer = new float[11];
  /// <summary>
  /// 毒や火傷などで発生するダメージ量
  /// </summary>
  private float[] AilmentDamage = new float[11];
  /// <summary>
  /// 状態異常のエフェクトオブジェクト
  /// </summary>
  private GameObject[] AilmentEffectObject = new GameObject[11];
  /// <summary>
  /// 状態異常のセット
  /// </summary>
  public void SetAilment(AILMENT_TYPE _ailment)
  {
    // For an enemy in an online room, only the master client applies ailments. Other clients send
    // the request to the master and stop, and the result comes back through the Status sync in
    // DeserializeView.
    if (this.tag == "Enemy")
    {
      if (NetWorkManager.Instance.IsInRoom && !NetWorkManager.Instance.IsMaster)
      {
        Actor.MyPhotonView.RPC("SetAilment", PhotonTargets.MasterClient, (int)_ailment);
        return;
      }
    }

    // In every case, an ailment that is already active is ignored, so its timer is not refreshed.
    // Otherwise ClearStatusAilment first removes all other ailments and their effects, which
    // leaves at most one active ailment from this path.
    switch (_ailment)
    {
      case AILMENT_TYPE.ATTACK_UP:
        // Attack and defense boosts only set the bit and a timer; no effect object is created for
        // them here.
        if(IsStatusAilment(StatusAilment.ATTACK_UP))
          return;
        ClearStatusAilment();
        SetStatusAilment(StatusAilment.ATTACK_UP,true);
        AilmentTimer[(int)_ailment] = AILMENT_TIME_ATTACK_UP;
        break;
      case AILMENT_TYPE.DEFENSE_UP:
        if (IsStatusAilment(StatusAilment.DEFENSE_UP))
          return;
        ClearStatusAilment();
        SetStatusAilment(StatusAilment.DEFENSE_UP, true);
        AilmentTimer[(int)_ailment] = AILMENT_TIME_DEFENSE_UP;
        break;
      case AILMENT_TYPE.POISON:
        if (IsStatusAilment(StatusAilment.POISON))
          return;
        ClearStatusAilment();
        SetStatusAilment(StatusAilment.POISON, true);
        AilmentTimer[(int)_ailment] = AILMENT_TIME_POISON;
        // Rolls the total poison damage once, at the start. UpdateAilment later splits it into
        // equal ticks.
        AilmentDamage[(int)_ailment] = MaxHP * UnityEngine.Random.Range(POISON_DAMAGE_RATE_MIN, POISON_DAMAGE_RATE_MAX);
        AilmentEffectObject[(int)_ailment] = EffectManager.Create(EffectNo.ef_poison1, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT2", false);
        break;
      case AILMENT_TYPE.SILENCE:
        if (IsStatusAilment(StatusAilment.SILENCE))
          return;
        ClearStatusAilment();
        SetStatusAilment(StatusAilment.SILENCE, true);
        AilmentTimer[(int)_ailment] = AILMENT_TIME_SILENCE;
        AilmentEffectObject[(int)_ailment] = EffectManager.Create(EffectNo.ef_silence1, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT2", false);
        break;
      case AILMENT_TYPE.CHARM:
        if (IsStatusAilment(StatusAilment.CHARM))
          return;
        ClearStatusAilment();
        SetStatusAilment(StatusAilment.CHARM, true);
        AilmentTimer[(int)_ailment] = AILMENT_TIME_CHARM;
        AilmentEffectObject[(int)_ailment] = EffectManager.Create(EffectNo.ef_charm, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT2", false);
        break;
      case AILMENT_TYPE.RAGE:
        if (IsStatusAilment(StatusAilment.RAGE))
          return;
        ClearStatusAilment();
        SetStatusAilment(StatusAilment.RAGE, true);
        AilmentTimer[(int)_ailment] = AILMENT_TIME_RAGE;
        AilmentEffectObject[(int)_ailment] = EffectManager.Create(EffectNo.ef_rage, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT2", false);
        break;
      case AILMENT_TYPE.TIRE:
        if (IsStatusAilment(StatusAilment.TIRE))
          return;
        ClearStatusAilment();
        SetStatusAilment(StatusAilment.TIRE, true);
        AilmentTimer[(int)_ailment] = AILMENT_TIME_TIRE;
        AilmentEffectObject[(int)_ailment] = EffectManager.Create(EffectNo.ef_tire, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT2", false);
        break;
      case AILMENT_TYPE.CHIKUWA:
        if (IsStatusAilment(StatusAilment.CHIKUWA))
          return;
        ClearStatusAilment();
        SetStatusAilment(StatusAilment.CHIKUWA, true);
        AilmentTimer[(int)_ailment] = AILMENT_TIME_CHIKUWA;
        // Chikuwa uses a zero offset and the GAME3D layer, and also spawns a smoke effect that is
        // not stored, so that smoke is not destroyed when the ailment ends.
        AilmentEffectObject[(int)_ailment] = EffectManager.Create(EffectNo.chikuwa, Actor.MyTransform, Vector3.zero, "GAME3D", false);
        EffectManager.Create(EffectNo.ef_smoke2, Actor.MyTransform, Vector3.zero, "GAME3D", false);
        if (Actor.PartsChange)
          Actor.PartsChange.SetDisp(false);
        var model = MyTransform.FindChild("Model");
        if (model)
          model.gameObject.SetActive(false);
        if (Actor.Attack)
          Actor.Attack.Stop();
        Actor.SetWeaponDisp(false);
        // The tap count restarts with each new chikuwa, so earlier taps do not count toward
        // recovery.
        chikuwaTapCount = 0;
        break;
      case AILMENT_TYPE.BURN:
        if (IsStatusAilment(StatusAilment.BURN))
          return;
        ClearStatusAilment();
        SetStatusAilment(StatusAilment.BURN, true);
        AilmentTimer[(int)_ailment] = AILMENT_TIME_BURN;
        AilmentDamage[(int)_ailment] = MaxHP * UnityEngine.Random.Range(BURN_DAMAGE_RATE_MIN, BURN_DAMAGE_RATE_MAX);
        AilmentEffectObject[(int)_ailment] = EffectManager.Create(EffectNo.ef_fire, Actor.MyTransform, new UnityEngine.Vector3(0f, 2.0f, 0f), "EFFECT2", false);
        break;
      case AILMENT_TYPE.SHOCK:
        if (IsStatusAilment(StatusAilment.SHOCK))
          return;
        ClearStatusAilment();
        SetStatusAilment(StatusAilment.SHOCK, true);
        AilmentTimer[(int)_ailment] = AILMENT_TIME_SHOCK;
        AilmentDamage[(int)_ailment] = MaxHP * UnityEngine.Random.Range(SHOCK_DAMAGE_RATE_MIN, SHOCK_DAMAGE_RATE_MAX);
        AilmentEffectObject[(int)_ailment] = EffectManager.Create(EffectNo.ef_thunder, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT2", false);
        break;
      case AILMENT_TYPE.FREEZING:
        if (IsStatusAilment(StatusAilment.FREEZING))
          return;
        ClearStatusAilment();
        SetStatusAilment(StatusAilment.FREEZING, true);
        AilmentTimer[(int)_ailment] = AILMENT_TIME_FREEZING;
        AilmentEffectObject[(int)_ailment] = EffectManager.Create(EffectNo.ef_freeze, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT2", false);
        break;
    }
  }

  /// <summary>
  /// 状態異常の更新
  /// </summary>
  private void UpdateAilment()
  {
    // Non-master clients skip the timers for enemies, since the master owns them; those clients
    // only see the result through the Status sync.
    if (this.tag == "Enemy")
    {
      if (NetWorkManager.Instance.IsInRoom && !NetWorkManager.Instance.IsMaster)
        return;
    }

    //攻撃力上昇
    if (IsStatusAilment(StatusAilment.ATTACK_UP))
    {
      // Each ailment expires on the first frame its timer goes below zero; that clears the bit and
      // destroys the effect if one exists.
      AilmentTimer[(int)AILMENT_TYPE.ATTACK_UP] -= Time.deltaTime;
      if (AilmentTimer[(int)AILMENT_TYPE.ATTACK_UP] < 0)
      {
        SetStatusAilment(StatusAilment.ATTACK_UP, false);
      }
    }
    //防御力上昇
    if (IsStatusAilment(StatusAilment.DEFENSE_UP))
    {
      AilmentTimer[(int)AILMENT_TYPE.DEFENSE_UP] -= Time.deltaTime;
      if (AilmentTimer[(int)AILMENT_TYPE.DEFENSE_UP] < 0)
      {
        SetStatusAilment(StatusAilment.DEFENSE_UP, false);
      }
    }
    //毒
    if (IsStatusAilment(StatusAilment.POISON))
    {
      AilmentTimer[(int)AILMENT_TYPE.POISON] -= Time.deltaTime;
      // The damage timer counts up separately from the duration, so ticks fall every
      // AILMENT_DAMAGE_INTERVAL seconds while the ailment lasts.
      AilmentDamageTimer[(int)AILMENT_TYPE.POISON] += Time.deltaTime;

      if (AilmentDamageTimer[(int)AILMENT_TYPE.POISON] > AILMENT_DAMAGE_INTERVAL)
      {
        // Subtracting the interval instead of zeroing keeps any leftover frame time, so ticks do
        // not drift at low frame rates.
        AilmentDamageTimer[(int)AILMENT_TYPE.POISON] -= AILMENT_DAMAGE_INTERVAL;
        //状態異常の持続中の間はダメージを受け続ける
        float damage = AilmentDamage[(int)AILMENT_TYPE.POISON] / (AILMENT_TIME_POISON / AILMENT_DAMAGE_INTERVAL);
        // Each tick deals total damage divided by (10 / 2) = 5. For example, a 20-point roll gives
        // 4 damage every 2 seconds.
        Actor.Damager.AddDamage(damage, DAMAGE_TYPE.AILMENT);
        //エフェクト表示
        EffectManager.Create(EffectNo.ef_hit_p, Actor.MyTransform, new Vector3(0f, 1.5f, 0f), "GAME3D", false);
        //SE
        SoundManager.PlaySEWithSeNo(SeNo.Hit4);

        // While IngameRadioChat is playing, the visual is removed each frame. Once it stops, a
        // missing effect leads to a call to SetAilment for the same ailment.
        if (IngameRadioChat.IsPlaying)
        {
          Destroy(AilmentEffectObject[(int)AILMENT_TYPE.POISON]);
          AilmentEffectObject[(int)AILMENT_TYPE.POISON] = null;
        }
        else if(AilmentEffectObject[(int)AILMENT_TYPE.POISON] == null)
        {
          SetAilment(AILMENT_TYPE.POISON);
        }
      }
      // Expiry is checked after the damage step, so a tick that lands on the last frame still
      // applies.
      if (AilmentTimer[(int)AILMENT_TYPE.POISON] < 0)
      {
        SetStatusAilment(StatusAilment.POISON, false);
        if (AilmentEffectObject[(int)AILMENT_TYPE.POISON])
        {
          Destroy(AilmentEffectObject[(int)AILMENT_TYPE.POISON]);
          AilmentEffectObject[(int)AILMENT_TYPE.POISON] = null;
        }
      }
    }
    //沈黙
    if (IsStatusAilment(StatusAilment.SILENCE))
    {
      AilmentTimer[(int)AILMENT_TYPE.SILENCE] -= Time.deltaTime;

      // Silence, charm, rage and tire share the same pattern: count down, hide the visual during
      // radio chat, and end when the timer drops below zero.
      if (IngameRadioChat.IsPlaying)
      {
        Destroy(AilmentEffectObject[(int)AILMENT_TYPE.SILENCE]);
        AilmentEffectObject[(int)AILMENT_TYPE.SILENCE] = null;
      }
      else if (AilmentEffectObject[(int)AILMENT_TYPE.SILENCE] == null)
      {
        SetAilment(AILMENT_TYPE.SILENCE);
      }

      if (AilmentTimer[(int)AILMENT_TYPE.SILENCE] < 0)
      {
        SetStatusAilment(StatusAilment.SILENCE, false);
        if (AilmentEffectObject[(int)AILMENT_TYPE.SILENCE])
        {
          Destroy(AilmentEffectObject[(int)AILMENT_TYPE.SILENCE]);
          AilmentEffectObject[(int)AILMENT_TYPE.SILENCE] = null;
        }
      }
    }
    //魅了
    if (IsStatusAilment(StatusAilment.CHARM))
    {
      AilmentTimer[(int)AILMENT_TYPE.CHARM] -= Time.deltaTime;
      // For charm, the damage timer is advanced, but no damage is applied anywhere in this block.
      AilmentDamageTimer[(int)AILMENT_TYPE.CHARM] += Time.deltaTime;
      if (IngameRadioChat.IsPlaying)
      {
        Destroy(AilmentEffectObject[(int)AILMENT_TYPE.CHARM]);
        AilmentEffectObject[(int)AILMENT_TYPE.CHARM] = null;
      }
      else if (AilmentEffectObject[(int)AILMENT_TYPE.CHARM] == null)
      {
        SetAilment(AILMENT_TYPE.CHARM);
      }
      if (AilmentTimer[(int)AILMENT_TYPE.CHARM] < 0)
      {
        SetStatusAilment(StatusAilment.CHARM, false);
        if (AilmentEffectObject[(int)AILMENT_TYPE.CHARM])
        {
          Destroy(AilmentEffectObject[(int)AILMENT_TYPE.CHARM]);
          AilmentEffectObject[(int)AILMENT_TYPE.CHARM] = null;
        }
      }
    }
    //激怒
    if (IsStatusAilment(StatusAilment.RAGE))
    {
      AilmentTimer[(int)AILMENT_TYPE.RAGE] -= Time.deltaTime;
      if (IngameRadioChat.IsPlaying)
      {
        Destroy(AilmentEffectObject[(int)AILMENT_TYPE.RAGE]);
        AilmentEffectObject[(int)AILMENT_TYPE.RAGE] = null;
      }
      else if (AilmentEffectObject[(int)AILMENT_TYPE.RAGE] == null)
      {
        SetAilment(AILMENT_TYPE.RAGE);
      }
      if (AilmentTimer[(int)AILMENT_TYPE.RAGE] < 0)
      {
        SetStatusAilment(StatusAilment.RAGE, false);
        if (AilmentEffectObject[(int)AILMENT_TYPE.RAGE])
        {
          Destroy(AilmentEffectObject[(int)AILMENT_TYPE.RAGE]);
          AilmentEffectObject[(int)AILMENT_TYPE.RAGE] = null;
        }
      }
    }
    //疲労
    if (IsStatusAilment(StatusAilment.TIRE))
    {
      AilmentTimer[(int)AILMENT_TYPE.TIRE] -= Time.deltaTime;
      if (IngameRadioChat.IsPlaying)
      {
        Destroy(AilmentEffectObject[(int)AILMENT_TYPE.TIRE]);
        AilmentEffectObject[(int)AILMENT_TYPE.TIRE] = null;
      }
      else if (AilmentEffectObject[(int)AILMENT_TYPE.TIRE] == null)
      {
        SetAilment(AILMENT_TYPE.TIRE);
      }
      if (AilmentTimer[(int)AILMENT_TYPE.TIRE] < 0)
      {
        SetStatusAilment(StatusAilment.TIRE, false);
        if (AilmentEffectObject[(int)AILMENT_TYPE.TIRE])
        {
          Destroy(AilmentEffectObject[(int)AILMENT_TYPE.TIRE]);
          AilmentEffectObject[(int)AILMENT_TYPE.TIRE] = null;
        }
      }
    }
    //チクワ
    if (IsStatusAilment(StatusAilment.CHIKUWA))
    {
      AilmentTimer[(int)AILMENT_TYPE.CHIKUWA] -= Time.deltaTime;
      // Chikuwa ends either when its 5 seconds run out or when the tap count goes above 10. Either
      // way, the body, parts and weapon are shown again.
      if (AilmentTimer[(int)AILMENT_TYPE.CHIKUWA] < 0 || chikuwaTapCount > ChikuwaRecoverTapNum)
      {
        SetStatusAilment(StatusAilment.CHIKUWA, false);
        if (AilmentEffectObject[(int)AILMENT_TYPE.CHIKUWA])
        {
          Destroy(AilmentEffectObject[(int)AILMENT_TYPE.CHIKUWA]);
          AilmentEffectObject[(int)AILMENT_TYPE.CHIKUWA] = null;
        }
        if (Actor.PartsChange)
          Actor.PartsChange.SetDisp(true);
        var model = MyTransform.FindChild("Model");
        if (model)
          model.gameObject.SetActive(true);
        Actor.SetWeaponDisp(true);
      }
    }

    //火傷
    if (IsStatusAilment(StatusAilment.BURN))
    {
      AilmentTimer[(int)AILMENT_TYPE.BURN] -= Time.deltaTime;
      AilmentDamageTimer[(int)AILMENT_TYPE.BURN] += Time.deltaTime;

      // Burn uses the same split as poison: a total of 8% to 12% of MaxHP spread over 10 / 2 = 5
      // ticks.
      if (AilmentDamageTimer[(int)AILMENT_TYPE.BURN] > AILMENT_DAMAGE_INTERVAL)
      {
        AilmentDamageTimer[(int)AILMENT_TYPE.BURN] -= AILMENT_DAMAGE_INTERVAL;
        //状態異常の持続中の間はダメージを受け続ける
        float damage = AilmentDamage[(int)AILMENT_TYPE.BURN] / (AILMENT_TIME_BURN / AILMENT_DAMAGE_INTERVAL);
        Actor.Damager.AddDamage(damage, DAMAGE_TYPE.AILMENT);
        //エフェクト表示
        EffectManager.Create(EffectNo.ef_hit_p, Actor.MyTransform, new Vector3(0f, 1.5f, 0f), "GAME3D", false);
        //SE
        SoundManager.PlaySEWithSeNo(SeNo.Hit4);
      }
      if (AilmentTimer[(int)AILMENT_TYPE.BURN] < 0)
      {
        SetStatusAilment(StatusAilment.BURN, false);
        if (AilmentEffectObject[(int)AILMENT_TYPE.BURN])
        {
          Destroy(AilmentEffectObject[(int)AILMENT_TYPE.BURN]);
          AilmentEffectObject[(int)AILMENT_TYPE.BURN] = null;
        }
      }
    }

    //感電
    if (IsStatusAilment(StatusAilment.SHOCK))
    {
      AilmentTimer[(int)AILMENT_TYPE.SHOCK] -= Time.deltaTime;
      AilmentDamageTimer[(int)AILMENT_TYPE.SHOCK] += Time.deltaTime;

      if (AilmentDamageTimer[(int)AILMENT_TYPE.SHOCK] > AILMENT_DAMAGE_INTERVAL)
      {
        AilmentDamageTimer[(int)AILMENT_TYPE.SHOCK] -= AILMENT_DAMAGE_INTERVAL;
        //状態異常の持続中の間はダメージを受け続ける
        float damage = AilmentDamage[(int)AILMENT_TYPE.SHOCK] / (AILMENT_TIME_SHOCK / AILMENT_DAMAGE_INTERVAL);

        // Each shock tick also interrupts movement and attacks. Unlike the chikuwa path, these
        // calls do not check for null.
        Actor.Move.Stop();
        Actor.Attack.Stop();

        Actor.Damager.AddDamage(damage, DAMAGE_TYPE.AILMENT);
        //エフェクト表示
        EffectManager.Create(EffectNo.ef_hit_p, Actor.MyTransform, new Vector3(0f, 1.5f, 0f), "GAME3D", false);
        //SE
        SoundManager.PlaySEWithSeNo(SeNo.Hit4);
      }
      if (AilmentTimer[(int)AILMENT_TYPE.SHOCK] < 0)
      {
        SetStatusAilment(StatusAilment.SHOCK, false);
        if (AilmentEffectObject[(int)AILMENT_TYPE.SHOCK])
        {
          Destroy(AilmentEffectObject[(int)AILMENT_TYPE.SHOCK]);
          AilmentEffectObject[(int)AILMENT_TYPE.SHOCK] = null;
        }
      }
    }

    //凍結
    if (IsStatusAilment(StatusAilment.FREEZING))
    {
      // Freezing only counts down and clears itself; any effect on movement is left to code that
      // reads the FREEZING bit.
      AilmentTimer[(int)AILMENT_TYPE.FREEZING] -= Time.deltaTime;
      if (AilmentTimer[(int)AILMENT_TYPE.FREEZING] < 0)
      {
        SetStatusAilment(StatusAilment.FREEZING, false);
        if (AilmentEffectObject[(int)AILMENT_TYPE.FREEZING])
        {
          Destroy(AilmentEffectObject[(int)AILMENT_TYPE.FREEZING]);
          AilmentEffectObject[(int)AILMENT_TYPE.FREEZING] = null;
        }
      }
    }
  }

  //===インゲームデータ受け渡し===
  /// <summary>
  /// インゲームで使われる敵のパラメーター
  /// </summary>
  private EnemyParam _myEnemyParam;
  /// <summary>
  /// (readonly) インゲームで使われる敵のパラメーター
  /// </summary>
  public EnemyParam MyEnemyParam
  {
    get { return _myEnemyParam; }
  }
  /// <summary>
  /// インゲームで使われる敵のパラメーターセット
  /// </summary>
  /// <param name="_param"></param>
  public void SetParamForEnemy(EnemyParam _param)
  {
    _myEnemyParam = _param;
    // The HP multiplier depends on how many co-op players are present. For example, a base MaxHP
    // of 1000 at a rate of 1.5 gives 1500.
    float rate = EnemyParamManager.GetMultiPlayHPRate(GameManager.CoopPlayerList.Count);
    // MaxHP must be set before HP, because the HP setter clamps against MaxHP; in the other order,
    // HP would be capped at the old maximum.
    MaxHP = _param.MaxHP * rate;
    HP = _param.MaxHP * rate;
    Attack = _param.Attack;
    Defense = _param.Defense;
    Gold = _param.Gold;
    MoveSpeed = _param.MoveSpeed;
    // This reads MoveSpeed back after it has been assigned, so the navigation speed follows the
    // new value only because of this order.
    Actor.NavMove.MoveSpeed = Actor.Status.MoveSpeed;
    TurnSpeed = _param.TurnSpeed;
    // Exp from the serialized field is always replaced with 0 when parameters come from an
    // EnemyParam.
    Exp = 0;
    _BossType = _param.BossType;
  }

  //外部からパラメーター設定
  public string useEnemyParamName;

  //ボスかのフラグ
  private int _BossType = (int)EnemyBossType.NORMAL;
  public int BossType
  {
    get { return _BossType; }
  }

  public void SerializeView(PhotonStream stream, PhotonMessageInfo info)
  {
    // The slot index is written only for players. DeserializeView checks the same tag before
    // reading, so both sides must agree on the tag or the stream goes out of step.
    if(tag == "Player")
    {
      stream.SendNext(SlotIndex);
    }

    // Status is sent as an int, and the receiver casts it back to StatusAilment.
    stream.SendNext((int)Status);
    stream.SendNext(IsAlive);
  }

  public void DeserializeView(PhotonStream stream, PhotonMessageInfo info)
  {
    if(tag == "Player")
    {
      // Only a changed index triggers SetWeaponIndex, so the weapon is not switched again every
      // sync.
      int index = (int)stream.ReceiveNext();
      if(index != SlotIndex)
      {
        SetWeaponIndex(index);
      }
    }

    // The received bits overwrite Status directly, with no timers set. Remote copies only mirror
    // the visuals; they do not run the ailment logic.
    StatusAilment status = Status = (StatusAilment)((int)stream.ReceiveNext());
    bool alive = (bool)stream.ReceiveNext();

    // Ailments are checked in a fixed priority order and only the first match is handled. An
    // effect is rebuilt only when its slot is empty, after clearing all other effects.
    if(IsStatusAilment(status,StatusAilment.POISON))
    {
      if (AilmentEffectObject[(int)AILMENT_TYPE.POISON] == null)
      {
        DestroyAllAilmentEffect();
        AilmentEffectObject[(int)AILMENT_TYPE.POISON] = EffectManager.Create(EffectNo.ef_poison1, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT", false);
      }
      return;
    }

    if (IsStatusAilment(status,StatusAilment.SILENCE))
    {
      if (AilmentEffectObject[(int)AILMENT_TYPE.SILENCE] == null)
      {
        DestroyAllAilmentEffect();
        AilmentEffectObject[(int)AILMENT_TYPE.SILENCE] = EffectManager.Create(EffectNo.ef_silence1, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT", false);
      }
      return;
    }

    if (IsStatusAilment(status,StatusAilment.CHARM))
    {
      if (AilmentEffectObject[(int)AILMENT_TYPE.CHARM] == null)
      {
        DestroyAllAilmentEffect();
        AilmentEffectObject[(int)AILMENT_TYPE.CHARM] = EffectManager.Create(EffectNo.ef_charm, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT", false);
      }
      return;
    }

    if(IsStatusAilment(status,StatusAilment.RAGE))
    {
      if(AilmentEffectObject[(int)AILMENT_TYPE.RAGE] == null)
      {
        DestroyAllAilmentEffect();
        AilmentEffectObject[(int)AILMENT_TYPE.RAGE] = EffectManager.Create(EffectNo.ef_rage, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT", false);
      }
      return;
    }

    if(IsStatusAilment(status,StatusAilment.TIRE))
    {
      if(AilmentEffectObject[(int)AILMENT_TYPE.TIRE] == null)
      {
        DestroyAllAilmentEffect();
        AilmentEffectObject[(int)AILMENT_TYPE.TIRE] = EffectManager.Create(EffectNo.ef_tire, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT", false);
      }
      return;
    }

    if (IsStatusAilment(status,StatusAilment.CHIKUWA))
    {
      if (AilmentEffectObject[(int)AILMENT_TYPE.CHIKUWA] == null)
      {
        // Hiding the model and weapon here mirrors the CHIKUWA case of SetAilment.
        // DestroyAllAilmentEffect undoes it later, when another ailment or none arrives.
        DestroyAllAilmentEffect();
        AilmentEffectObject[(int)AILMENT_TYPE.CHIKUWA] = EffectManager.Create(EffectNo.chikuwa, Actor.MyTransform, Vector3.zero, "GAME3D", false);
        if (Actor.PartsChange)
          Actor.PartsChange.SetDisp(false);
        var model = MyTransform.FindChild("Model");
        if (model)
          model.gameObject.SetActive(false);
        if (Actor.Attack)
          Actor.Attack.Stop();
        Actor.SetWeaponDisp(false);
      }
      return;
    }

    if(IsStatusAilment(status,StatusAilment.BURN))
    {
      if(AilmentEffectObject[(int)AILMENT_TYPE.BURN] == null)
      {
        DestroyAllAilmentEffect();
        AilmentEffectObject[(int)AILMENT_TYPE.BURN] = EffectManager.Create(EffectNo.ef_fire, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT", false);
      }
      return;
    }

    if(IsStatusAilment(status,StatusAilment.SHOCK))
    {
      if(AilmentEffectObject[(int)AILMENT_TYPE.SHOCK] == null)
      {
        DestroyAllAilmentEffect();
        AilmentEffectObject[(int)AILMENT_TYPE.SHOCK] = EffectManager.Create(EffectNo.ef_thunder, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT", false);
      }
      return;
    }

    if(IsStatusAilment(status,StatusAilment.FREEZING))
    {
      if(AilmentEffectObject[(int)AILMENT_TYPE.FREEZING] == null)
      {
        DestroyAllAilmentEffect();
        AilmentEffectObject[(int)AILMENT_TYPE.FREEZING] = EffectManager.Create(EffectNo.ef_freeze, Actor.MyTransform, new Vector3(0f, 2f, 0f), "EFFECT", false);
      }
      return;
    }

    // Reached when no visual ailment bit is set, for example when only an attack or defense boost
    // is active; every effect is then removed.
    DestroyAllAilmentEffect();
  }

  /// <summary>
  /// 開始処理
  /// </summary>
  void Start()
  {
    // Starts at full health using whatever MaxHP holds at that moment, from the inspector or from
    // an earlier call to SetParamForEnemy.
    HP = MaxHP;

    SkillIndex = 0;
    SlotIndex = 0;

    // Caches the collision size. Any collider type other than capsule or sphere leaves both values
    // at 0.
    Collider collider = gameObject.collider;
    if (collider)
    {
      CapsuleCollider capsule = collider as CapsuleCollider;
      if (capsule) { ColliderRadius = capsule.radius; ColliderHeight = capsule.height; }

      SphereCollider sphere = collider as SphereCollider;
      // A sphere has no height, so 0 is stored.
      if (sphere) { ColliderRadius = sphere.radius; ColliderHeight = 0; }
    }
  }

  /// <summary>
  /// 当たり判定の大きさ
  /// </summary>
  public float ColliderRadius { get; private set; }
  /// <summary>
  /// Set only in Start; reading it earlier returns 0.
  /// </summary>
  public float ColliderHeight { get; private set; }

  /// <summary>
  /// Update
  /// </summary>
  void Update()
  {
    //無敵時間の計算
    if (InvincibleTime > 0)
    {
      // Counts down once per frame and clamps at zero, so IsInvincible turns false on the frame
      // the time runs out.
      InvincibleTime -= Time.deltaTime;
      if (InvincibleTime <= 0)
      {
        InvincibleTime = 0;
      }
    }

    if (InvincibleTime > 0)
    {
      // The effect is created at most once per invincible period, and only if SetInvincibleTime
      // asked for it.
      if (invincibleFx == null && isInvincibleFx)
        invincibleFx = EffectManager.Create(EffectNo.ef_all_UP, Actor.MyTransform, "GAME3D", true);
    }
    else
    {
      // When the time runs out, the effect and its request flag are both cleared, so a later
      // AddInvincibleTime does not bring the effect back.
      if (invincibleFx != null)
      {
        Destroy(invincibleFx);
        invincibleFx = null;
        isInvincibleFx = false;
      }
    }

    //各状態異常の時間経過の計算
    UpdateAilment();
  }

  /// <summary>
  /// LateUpdate
  /// </summary>
  void LateUpdate()
  {
  }

  //===プロパティ/フィールド===
  public enum TeamDef
  {
    /// <summary>
    /// Three sides a status can belong to; the default for the serialized field is Player.
    /// </summary>
    Player, Enemy, Coop,
  }
  //チクワ状態中のタップ回数
  private int chikuwaTapCount;
}
