/*
 * Base lock-on component that stores the current target, where a non-null target alone means
 * locked on, and measures horizontal distance to it. Locking, cancelling and facing are empty
 * virtuals, configured through the serialized mode and auto-lock distance.
 */
using UnityEngine;

public class ZALNETOR_LockOnBase : ActorComponentBase
{
    public enum LOCK_MODE
    {
        NONE=-1,
        AUTO_NEALY, // ロック時に近くに敵がいる場合は、自動で敵に飛びつきます
        SEMI_AUTO_NEALY, // ボタンを押してロック後は、移動などで敵から離れようとするとロックオン状態を解除します
        MANUAL, // 手動で対象を選択ロックオンを行います。
    }

    protected ZALNETOR_Actor _Target = null;
    protected bool IsManualSelecte = false;

    [SerializeField]
    protected LOCK_MODE Mode;

    [SerializeField]
    protected float AutoLockOnDistance = 5f;

    public virtual bool IsLockOn
    {
        get { return ((_Target == null) ? false : true); }
    }

    public virtual ZALNETOR_Actor Target
    {
        get { return _Target; }
        protected set { _Target = value; }
    }

    /// <summary>ロックオンをかける _isManualはUI:TouchButtonが使用(手動ロックオン)</summary>
    public virtual void Do(GameObject _target, bool _isManual = false)
    {

    }

    /// <summary>ロックオンをかける</summary>
    public virtual void Do(ZALNETOR_Actor _target, bool _isManual = false)
    {

    }

    /// <summary>ロックオン解放</summary>
    public virtual void Cancel()
    {

    }

    public virtual void LookAtTarget()
    {

    }

    public virtual float GetDistance()
    {
        // Returning float.MaxValue with no target makes any within-range comparison fail without a
        // separate null check.
        if (Target == null)
            return float.MaxValue;

        Vector3 pos_a = Actor.MyTransform.position;
        // Both Y values are zeroed so height is ignored. For example, positions (0,5,0) and
        // (3,0,4) are 5 apart.
        pos_a.y = 0;

        Vector3 pos_b = Target.MyTransform.position;
        pos_b.y = 0;

        return Vector3.Distance(pos_a, pos_b);
    }
}
