/*
 * Forwards animation commands to every Animator in MyAnimator so several animated parts stay in
 * step. Parameter setters and triggers use hashed IDs from ZALNETOR_MotionManager, and Play
 * cross-fades all animators to a named state. The query methods read layer 0 of one animator
 * chosen by index. Most setters return early when the array is null. Start only marks the
 * component initialized and does not call the base Start.
 */
using UnityEngine;

public class ZALNETOR_ActorMotionBase : ActorComponentBase
{
    [SerializeField]
    public Animator[] MyAnimator;

    /// <summary>
    /// Only layer 0 is read. number indexes MyAnimator and must be below its length, or an
    /// IndexOutOfRangeException is thrown.
    /// </summary>
    public virtual AnimatorStateInfo GetCurrentAnimatorStateInfo(int number)
    {
        return MyAnimator[number].GetCurrentAnimatorStateInfo(0);
    }

    public virtual AnimatorStateInfo GetNextAnimatorStateInfo(int number)
    {
        return MyAnimator[number].GetNextAnimatorStateInfo(0);
    }

    public virtual bool IsInTransition(int number)
    {
        return MyAnimator[number].IsInTransition(0);
    }

    protected override void Start()
    {
        Initialized = true;
    }
    public virtual void SetSpeed(float _speed)
    {
        if (MyAnimator == null)
            return;
        foreach (Animator anim in MyAnimator)
            anim.SetFloat(ZALNETOR_MotionManager.SpeedID, _speed);
    }
    public virtual void SetDirection(float _direction)
    {
        if (MyAnimator == null)
            return;
        foreach (Animator anim in MyAnimator)
            anim.SetFloat(ZALNETOR_MotionManager.DirectionID, _direction);
    }
    public virtual void SetRollingTrigger()
    {
        if (MyAnimator == null)
            return;
        foreach (Animator anim in MyAnimator)
            anim.SetTrigger(ZALNETOR_MotionManager.RollingID);
    }
    public virtual void Rolling()
    {
        if (MyAnimator == null)
            return;
        // Layer -1 with normalized time 0 restarts Rolling from its start even if it is already
        // playing, unlike the trigger used by SetRollingTrigger.
        foreach (Animator anim in MyAnimator)
            anim.Play("Rolling", -1, 0f);
    }
    public virtual void SetAttackNo(int _attackNo)
    {
        if (MyAnimator == null)
            return;
        foreach (Animator anim in MyAnimator)
            anim.SetInteger(ZALNETOR_MotionManager.AttackNoID, _attackNo);
    }
    public virtual void SetAttackTrigger()
    {
        if (MyAnimator == null)
            return;
        foreach (Animator anim in MyAnimator)
            anim.SetTrigger(ZALNETOR_MotionManager.AttackTriggerID);
    }
    public virtual void SetDamageTrigger()
    {
        if (MyAnimator == null)
            return;
        foreach (Animator anim in MyAnimator)
            anim.SetTrigger(ZALNETOR_MotionManager.DamageID);
    }
    public virtual void SetDeathTrigger()
    {
        if (MyAnimator == null)
            return;
        foreach (Animator anim in MyAnimator)
            anim.SetTrigger(ZALNETOR_MotionManager.DeathID);
    }
    public virtual void SetDestroyTrigger()
    {
        if (MyAnimator == null)
            return;
        foreach (Animator anim in MyAnimator)
            anim.SetTrigger(ZALNETOR_MotionManager.DeathID);
    }
    public virtual void SetLockOnFlag(bool _flg)
    {
        // Only the null check is done; the flag is not passed to any animator.
        if (MyAnimator == null)
            return;
    }
    public virtual void SetChagrgeSkillStep(int _stepNo)
    {
        if (MyAnimator == null)
            return;
        foreach (Animator anim in MyAnimator)
            anim.SetInteger(ZALNETOR_MotionManager.ChargeSkillStepID, _stepNo);

    }
    public virtual void SetSpecialSkill()
    {
        if (MyAnimator == null)
            return;
        foreach (Animator anim in MyAnimator)
            anim.SetTrigger(ZALNETOR_MotionManager.SpecialSkillID);
    }

    public virtual void Play(string _stateName, float _transitionDuration=0.01f, int _layer = -1, float _normalizedTime = 0f)
    {
        if (MyAnimator == null)
            return;
        foreach (Animator anim in MyAnimator)
            anim.CrossFade(_stateName, _transitionDuration, _layer, _normalizedTime);
    }

    public virtual void SetIdleType(WEAPON_TYPE _type){
        foreach (Animator anim in MyAnimator)
            anim.SetFloat(ZALNETOR_MotionManager.WeaponTypeID, (float)_type);
    }
}
