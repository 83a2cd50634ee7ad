/*
 * Runs a two-step charge attack. Ready stops any current attack and plays the charge-up motion,
 * and Do plays the release motion and fires the charge attack from a coroutine. Both refuse while
 * the actor is attacking, taking damage, already charging or cooling down, and Update counts
 * CoolTime down by elapsed time.
 */
using UnityEngine;
using System.Collections;

public class ZALNETOR_ChargeSkill : ZALNETOR_ChargeSkillBase
{
    protected override void Start ()
    {
        if(Actor == null)
        {
            Debug.LogError("【" + gameObject.name + "】component is null");
            return;
        }

        Initialized = true;
    }

    protected override void Update ()
    {
        if(Initialized == false){ return; }
        if(0f<CoolTime)
        {
            CoolTime-=Time.deltaTime;
        }
    }

    override public void Ready()
    {
        if(Initialized == false){ return; }


        if(Actor.Attack.NowAttacking)
        {
            return;
        }
        if(Actor.Damager.IsDamage)
        {
            return;
        }
        if(NowPlaying)
        {
            return;
        }
        if(0f<CoolTime)
        {
            return;
        }
        if (NowPlaying == false)
        {
            Actor.Attack.Stop();
            Actor.ActorMotion.SetChagrgeSkillStep(1);
        }
    }

    override public void Do()
    {

        if(Initialized == false){ return; }


        if(Actor.Attack.NowAttacking)
        {
            return;
        }
        if(Actor.Damager.IsDamage)
        {
            return;
        }
        if(NowPlaying)
        {
            return;
        }
        if(0f<CoolTime)
        {
            return;
        }
        NowPlaying = true;
        Actor.ActorMotion.SetChagrgeSkillStep(2);
        // The coroutine is looked up by its method name, so the string and the method must stay
        // identical.
        StartCoroutine("DoChargeSkill");        
    }
    override public void Stop()
    {
        if(Initialized == false){ return; }
        Actor.ActorMotion.SetChagrgeSkillStep(0);
        // A running DoChargeSkill is not halted here and still clears NowPlaying when its wait
        // ends.
        NowPlaying = false;

    }

    IEnumerator DoChargeSkill()
    {
        Actor.Attack.Do("PlayerChargeAttack");
        // NowPlaying stays true for these 0.4 seconds, which blocks Ready and Do until then.
        yield return new WaitForSeconds(0.4f);
        NowPlaying = false;

        yield break;
    }
}
