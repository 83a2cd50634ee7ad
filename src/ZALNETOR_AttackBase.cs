/*
 * Base attack component holding attack-state flags and a scale factor. Do, Stop and the Photon
 * view serialization hooks are empty virtuals. Only subclasses can set the two state flags, while
 * HasReservation and Scale are publicly writable.
 */
using UnityEngine;

public class ZALNETOR_AttackBase : ActorComponentBase
{
    protected bool _NowAttacking = false;
    protected bool _IsMoveAttack = false;

    public bool HasReservation = false;

    protected float _Scale = 1f;

    public virtual bool NowAttacking
    {
        get { return _NowAttacking; }
        protected set { _NowAttacking = value; }
    }
    public virtual bool IsMoveAttack
    {
        get { return _IsMoveAttack; }
        protected set { _IsMoveAttack = value; }
    }

    public float Scale
    {
        get { return this._Scale; }
        set { this._Scale = value; }
    }

    public virtual void Do()
    {

    }
    public virtual void Do(string _name)
    {

    }
    public virtual void Stop()
    {

    }
    public virtual void SerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }

    public virtual void DeserializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }
}
