/*
 * Base charge-skill component exposing a publicly settable playing flag and cool time. Its skill
 * hooks are empty virtuals, and its empty Start override skips the base Start.
 */
using UnityEngine;

public class ZALNETOR_ChargeSkillBase : ActorComponentBase
{

    protected bool _NowPlaying = false;

    protected float _CoolTime = 0f;

    public bool NowPlaying
    {
        get { return _NowPlaying; }
        set { _NowPlaying = value; }
    }
    public float CoolTime
    {
        get { return _CoolTime; }
        set { _CoolTime = value; }
    }

    protected override void Start()
    {

    }

    public virtual void Ready()
    {

    }

    public virtual void Do()
    {

    }
    public virtual void Stop()
    {

    }

    public virtual void FinishedChargeSkill()
    {

    }

    public virtual void ChargeSkillEffect(int _type)
    {

    }
}
