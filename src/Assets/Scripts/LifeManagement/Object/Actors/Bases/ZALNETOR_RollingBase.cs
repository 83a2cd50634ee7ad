using UnityEngine;
#if SCM_PTP_ENABLE
#else
#endif

public class ZALNETOR_RollingBase : ActorComponentBase {
    //===============================================================
    // [Param]
    //===============================================================
    [SerializeField]
    protected float FrontForce;
	[SerializeField]
	protected float UpperForce;
    [SerializeField]
    protected float DefaultRollingTime = 0.3f;
    [SerializeField]
    protected float DefaultCoolTime = 0.3f;

    protected float RollingTime;
    protected float CoolTime;



    //===============================================================
    // [Property]
    //===============================================================
    public virtual bool NowRolling { get; protected set; }
    public virtual bool NowCooling { get; protected set; }

    //===============================================================
    // [Method]
    //===============================================================
    public virtual void Do( float _direction ){
    }

    public virtual void Stop()
    {
    }
}
