/*
 * Plays AI combos. Each combo is a list of action indices into the setting's attack names, and the
 * attacks are issued one at a time, moving on when the actor stops attacking. StartCombo resets
 * the state, and Do drives it, called from Update if auto was set and otherwise by the owner. When
 * a combo's actions run out, CheckJump may choose a follow-up combo, which starts without auto. A
 * special-skill combo goes through DoSpecial instead, where the portal attack also commands and
 * moves the first child.
 */
using UnityEngine;

public class ZALNETOR_ComboAI : ActorComponentBase
{

    /// <summary>
    /// Portal attack tuning: up to 3 extra units of distance from the target, 45 degrees of facing
    /// jitter either way, and 0.5 seconds before the child is placed.
    /// </summary>
    const float PortalAttack_RandomPos = 3f;
    const float PortalAttack_RandomAngle = 45f;
    const float PortalAttack_PosAngleDecideTime = 0.5f;
    public AIActionSetting ActionSetting{get;set;}

    public int NowComboIndex{get;private set;}

    public bool ComboEnd{get;private set;}

    public bool ComboHit{get;set;}

    public AIComboSetting NowCombo{get;private set;}

    ZALNETOR_ChildrenManager childrenManager;
    public ZALNETOR_Actor TargetEnemy{get;set;}
    int comboAttackIndex;
    bool useNowAttack;
    string nowAttackName;

    float comboTimer;
    bool setFlag;

    bool autoFlag;

    protected override void Update()
    {
        if(autoFlag)
        {
            Do();
        }
    }

    public void StartCombo(AIComboSetting _combo,bool _auto = false)
    {
        NowCombo = _combo;
        // Matches by reference, and if the combo is not in the list, NowComboIndex keeps its
        // previous value.
        for(int i=0;i<ActionSetting.ComboSettings.Length;i++)
        {
            if(_combo == ActionSetting.ComboSettings[i])
            {
                NowComboIndex = i;
                break;
            }
        }
        comboAttackIndex = 0;

        if (NowCombo.ActionIndex.Length == 0)
        {
            ComboEnd = true;
            return;
        }

        // Only the first action index is range-checked here, and on failure the method returns
        // before the flags and timer below are reset.
        if (ActionSetting.ActionList.Length <= NowCombo.ActionIndex[comboAttackIndex])
        {
            Debug.Log("AI:コンボ中に無効なアクションが設定されています");
            return;
        }

        nowAttackName = ActionSetting.ActionList[NowCombo.ActionIndex[comboAttackIndex]];
        ComboEnd = false;
        ComboHit = false;
        useNowAttack = false;

        comboTimer = 0f;
        setFlag = false;

        childrenManager = this.GetComponent<ZALNETOR_ChildrenManager>();

        // Without auto, nothing calls Do unless the owner does so every frame.
        autoFlag = _auto;
    }

    public void StartCombo(int _comboIndex,bool _auto = false)
    {
        if (ActionSetting.ComboSettings.Length <= _comboIndex)
        {
            Debug.Log("AI:無効なコンボが設定されています");
            return;
        }
        StartCombo(ActionSetting.ComboSettings[_comboIndex], _auto);
    }

    public void Do()
    {

        if (ComboEnd)
        {
            return;
        }

        if (NowCombo.SpecialSkill == AISpecialSkill.None)
        {
            // Each action takes two phases: the first call issues the attack, and later calls wait
            // for NowAttacking to clear before moving on.
            if (useNowAttack == false)
            {
                Actor.Attack.Do(nowAttackName);
                useNowAttack = true;
            }else{
                //コンボ最中
                //Currentの処理
                if(!Actor.Attack.NowAttacking)
                {
                    comboAttackIndex++;
                    if (NowCombo.ActionIndex.Length <= comboAttackIndex)    //コンボ終了？
                    {

                        int nextCombo=CheckJump(NowCombo.JumpSetting);
                        if (nextCombo < 0)
                        {
                            ComboEnd = true;
                        }else
                        {
                            // A jump restarts with auto off, so Update stops driving Do and the
                            // owner must keep calling it.
                            StartCombo(nextCombo,false);    //jumpは非オート
                        }
                    }else
                    {
                        nowAttackName = ActionSetting.ActionList[NowCombo.ActionIndex[comboAttackIndex]];
                        useNowAttack = false;
                    }
                }
            }
        }else
        {
            DoSpecial();
        }
        // Counts only time passed during Do calls, and StartCombo resets it to zero.
        comboTimer += Time.deltaTime;
    }

    void DoSpecial()
    {
        switch(NowCombo.SpecialSkill)
        {
            case AISpecialSkill.MirrorMonster_PortalAttack: DoMirrorMonsterPortalAttack(); break;
        }
    }

    void DoMirrorMonsterPortalAttack()
    {
        if (useNowAttack == false)
        {
            Actor.Attack.Do(nowAttackName);
            if(childrenManager)
            {
            // Needs at least one child, and the parent and the first child attack together.
            childrenManager.MyChildren[0].Attack("MirrorMonsterClaw_PortalAttack");
            }
            useNowAttack = true;
        }else{
            if(Actor.Attack.NowAttacking == false)
            {
            comboAttackIndex++;
                if (NowCombo.ActionIndex.Length <= comboAttackIndex)    //コンボ終了？
                {

                    int nextCombo=CheckJump(NowCombo.JumpSetting);
                    if (nextCombo < 0)
                    {
                        ComboEnd = true;
                    }else
                    {
                        StartCombo(nextCombo,false);    //jumpは非オート
                    }
                }else
                {
                    nowAttackName = ActionSetting.ActionList[NowCombo.ActionIndex[comboAttackIndex]];
                    useNowAttack = false;
                }
            }
            // Runs once per started combo, on a later call at or after 0.5 seconds of comboTimer,
            // and setFlag is set even when no point fits.
            if(!setFlag && PortalAttack_PosAngleDecideTime<=comboTimer)
            {
                if(childrenManager)
                {
                    float baseangle = 360f*ZALNETOR_AIBase.RandomValue;
                    // Tries four points 90 degrees apart around a random base angle. With
                    // RandomValue r the distance is 1.5 + 3r, so r = 0.5 places the point 3 units
                    // from the target.
                    for(int i=0; i< 4; i++)
                    {
                        Vector3 childpos = Quaternion.Euler(0f ,baseangle + 90f*i ,0f)*Vector3.forward;
                        childpos*=1.5f+ PortalAttack_RandomPos*ZALNETOR_AIBase.RandomValue;
                        childpos += TargetEnemy.MyTransform.position;
                        // The first point that lies inside the navmesh within 10 units is used,
                        // and if none does, the child stays where it is.
                        if(Actor.Navigation.CheckInsideNavMesh(childpos,10f))
                        {
                        childrenManager.MyChildren[0].MyTransform.position = childpos;
                        // Turns the child toward the target at the child's own height, then shifts
                        // its yaw by -45 + 90r degrees with a new roll r, so r = 0.25 gives -22.5.
                        Vector3 tpos = TargetEnemy.MyTransform.position;
                        tpos.y = childpos.y;
                        childrenManager.MyChildren[0].MyTransform.LookAt(tpos);
                        float angle = childrenManager.MyChildren[0].MyTransform.eulerAngles.y;
                        angle -= PortalAttack_RandomAngle ;
                        angle += 90f*ZALNETOR_AIBase.RandomValue;
                        childrenManager.MyChildren[0].MyTransform.eulerAngles = new Vector3 (0f, angle  ,0f);
                            break;
                        }
                    }
                    
                }
                setFlag = true;
            }
        }
    }

    int CheckJump(AIComboJumpSetting _setting)
    {
        if(_setting == null)
        {
            return -1;
        }
        int index = -1;

        switch(_setting.Condition)
        {
            // ComboHit is set from outside and cleared by StartCombo, so it reflects hits during
            // the current combo only.
            case AIComboJumpCondition.Hit:
            {
                if(ComboHit)
                {
                    index = _setting.TrueJump;
                }else{
                    index = _setting.FalseJump;
                }
            }
            
            break;
            case AIComboJumpCondition.Random:
            {
                // Parameter is the chance of taking the true jump: with Parameter 0.3, a roll of
                // 0.2 picks TrueJump.
                if(ZALNETOR_AIBase.RandomValue < _setting.Parameter)
                {
                    index = _setting.TrueJump;
                }else{
                    index = _setting.FalseJump;
                }
            }
            break;
            case AIComboJumpCondition.None:
            default:
                index = -1;
                break;
        }
        //入っているコンボじゃない場合は無効
        if(ActionSetting.ComboSettings.Length<=index)
        {
            index = -1;
        }

        return index;
    }
}
