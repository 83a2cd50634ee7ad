/*
 * Drives a field enemy each frame through two layers of state: a mode taken from the AI setting's
 * mode list, and, inside the Normal mode, a movement or attack state. Update calls UpdateAI, which
 * stops while the actor is disabled, dead, under an ailment or taking damage. Otherwise it checks
 * mode-change conditions, applies any state queued by ChangeAiState, runs the handler for the
 * current mode and only then advances the state and mode timers. Think picks the next behaviour in
 * a fixed order: escape, heal, attack, then move. A chosen combo is handed to comboAI, passes
 * through PrepareAction and optionally WaitAction (the warning icon), and plays in Action until it
 * ends and a stiffness pause in Stay begins.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using XmlSetting;
using Random = UnityEngine.Random;


/// <summary>
/// フィールドで戦う敵のAI.
/// </summary>
public class ZALNETOR_AI : ZALNETOR_AIBase
{
    /// <summary>
    /// Seconds spent in WaitAction after the warning icon appears; attackDelayTimer must reach this
    /// before Action starts.
    /// </summary>
    private const float AttackDelayTime = 0.5f;		//攻撃の前に一瞬止まって動く警告モーション時間
    /// <summary>
    /// UpdateAI_Normal compares it squared (5.5 * 5.5 = 30.25) against CalcTargetDistSq, so lock-on
    /// holds only while targetEnemy is within 5.5 units.
    /// </summary>
    private const float LockOnDistance = 5.5f;		//ロックオン距離

	/// <summary>
	/// Used twice: as the random spread of stiffness after a combo (Stiff * 0.8 + Stiff * 0.2 *
	/// RandomValue, so Stiff 2 with a roll of 0.5 gives 1.6 + 0.2 = 1.8 s), and as the 0.2 s that
	/// moveTimer must reach before TurnAround and MoveCircle set a nav target.
	/// </summary>
	private const float StiffRandomRate = 0.2f;     //硬直のランダムブレ値

	/// <summary>
	/// TurnAround and MoveCircle call Think once stateTimer reaches this many seconds, even if the
	/// circling is not finished.
	/// </summary>
	private const float TurnAroundRethinkTime = 4f;	//旋回シンキングタイム
	/// <summary>
	/// Upper bound on how long ApproachEnemy, LeaveEnemy and MoveTargetPos keep moving before Think
	/// runs again when the nav target has not been reached.
	/// </summary>
	private const float MoveRethinkTime = 2f;		//移動シンキングタイム

	/// <summary>
	/// If PrepareAction has not moved on to Action within this time, the AI drops back to Stay with
	/// 0.5 s of stiffness.
	/// </summary>
	private const float PrepareAttackRethinkTime = 3f;		//攻撃準備警告モーションシンキングタイム

	/// <summary>
	/// Start loads this into stiffTimer; while it is still counting down in Stay, the enemy stands
	/// still instead of thinking.
	/// </summary>
	private const float AppearSleepTime = 1f;		//出現スリープ時間

	/// <summary>
	/// Number of equal sectors around the target (45 degrees each with 8) that CalcTurnAroundTarget
	/// scores when choosing a circling position.
	/// </summary>
	private const int TurnAroundDivNum = 8;
	/// <summary>
	/// Also reused as a plain distance: the length of the sphere cast in ApproachEnemy, the ray
	/// height and base step for escape moves, and the sideways step in LeaveEnemy.
	/// </summary>
	private const float TurnAroundNearThreshold = 1.5f;     //至近距離判定値
	/// <summary>
	/// In CalcTurnAroundTarget only enemies within this distance of the target take points off a
	/// sector.
	/// </summary>
	private const float TurnAroundFarThreshold = 5f;        //遠距離判定値

	/// <summary>
	/// Added to the post-combo stiffness when Start flagged the quest as the first chapter, which
	/// lengthens the pause between attacks.
	/// </summary>
	private const float FirstChapterStiff = 3f;		//初回チュートリアル戦硬直時間調整値

    /// <summary>
    /// Mode kind copied from ModeSettings[aiModeIndex].Mode; UpdateAI switches on it, and
    /// SetAIMode(mode, state) can change it without touching aiModeIndex.
    /// </summary>
    private AIMode aiMode = AIMode.Sleep;               // AIモード
    /// <summary>
    /// Index into ModeSettings; it is -1 when the setting has no modes, which makes
    /// ExecAIModeChange return early. NowAIMode indexes with it directly, so any code that reads
    /// NowAIMode needs it to be non-negative.
    /// </summary>
    private int aiModeIndex;                            // AIモードIndex
	/// <summary>
	/// Changed only by ExecChangeState, which applies the value that ChangeAiState queued.
	/// </summary>
	private AiState aiState = AiState.Stay;				// AI状態
	/// <summary>
	/// Reset by InitializeMode; it drives the Time mode-change condition and the UseTime check for
	/// escape combos.
	/// </summary>
	private float modeTimer;							// AIモード経過時間
	/// <summary>
	/// Reset to zero whenever a queued state is applied and advanced only at the end of UpdateAI,
	/// so stateTimer == 0 marks a handler's first update in a new state.
	/// </summary>
	private float stateTimer;							// AI状態経過時間
	/// <summary>
	/// Counts down in Stay; Think is called only after it goes negative.
	/// </summary>
	private float stiffTimer;							// 硬直時間

	/// <summary>
	/// Shared by ApproachEnemy, TurnAround and MoveCircle as a re-planning interval timer; each
	/// state resets it on its own schedule.
	/// </summary>
	private float moveTimer;							// 不動の間の時間を計るタイマー
	/// <summary>
	/// Set while the actor is taking damage, so that the first update without damage restarts in
	/// Stay.
	/// </summary>
	private bool damageFlag;							//被弾フラグ
	
	/// <summary>
	/// None means nearby allies block both sides; TurnAround and MoveCircle then hand over to
	/// ApproachEnemy.
	/// </summary>
	private TurnAroundDir turnAroundDir;                //円形移動/振り向き方向
	/// <summary>
	/// Yaw in degrees (a multiple of 45) around the target where the enemy wants to end up.
	/// TurnAround ends once the direction from the target to this enemy is within 15 degrees of it.
	/// </summary>
	private float turnAroundAngle;                      //円形移動/振り向き最適位置の角度
	/// <summary>
	/// Radius around the target for circling targets: fixed at 3 by CalcTurnAroundTarget,
	/// randomised on entry to MoveCircle.
	/// </summary>
	private float turnAroundDistance;                   //円形移動/振り向き距離

    /// <summary>
    /// None means no change is pending. ChangeAiState only stores into this field, so if it is
    /// called several times before the next ExecChangeState, only the last call takes effect.
    /// </summary>
    private AiState nextAiState = AiState.None;         //次のAI状態

	/// <summary>
	/// Combo whose range sets the approach and retreat distances, and which Probability mode starts
	/// on arrival; Start sets it to combo 0.
	/// </summary>
	private AIComboSetting nowCombo;					// 現在使用するコンボ
	private bool haveHeal;                              // 回復行動所持
	private bool haveAttack;							// 攻撃行動所持
    private bool haveEscape;                            // 脱出行動所持
	/// <summary>
	/// After InitializeMode these hold each action type's share of the summed frequencies, e.g.
	/// attack weights totalling 3 and heal 1 give 0.75 and 0.25. Think_Heal rolls against
	/// healFrequency.
	/// </summary>
	private float healFrequency;						// 回復行動頻度
	private float attackFrequency;						// 攻撃行動頻度
    private float escapeFrequency;						// 脱出行動頻度
    /// <summary>
    /// Think_Attack halves its attack chance when the previous choice was an action, which makes
    /// back-to-back attacks less likely.
    /// </summary>
    private ActionCategory prevActionCategory = ActionCategory.Move;		//直前行動
	/// <summary>
	/// Set when a combo finishes in Action and cleared by InitializeMode; the EndAction mode-change
	/// condition returns it directly.
	/// </summary>
	private bool endAction;								//一回アクションをしたか

    /// <summary>
    /// Reset by CheckDangerIcon and counted up in WaitAction until it reaches AttackDelayTime.
    /// </summary>
    private float attackDelayTimer;                     //攻撃前の警告待機時間

    /// <summary>
    /// When true, and the client is in a networked room but is not the master, Think and the
    /// WaitAction turning are skipped on that client.
    /// </summary>
    private bool isBoss;

    private bool isFirstChapter;
    
    /// <summary>
    /// AI状態
    /// </summary>
    private enum AiState
    {
        Stay,				//待機中
        ApproachEnemy,		//敵に近づく
        LeaveEnemy,			//敵から離れる
        TurnAround,			//敵の周りを振り向いて移動
        MoveCircle,			//敵の周りを円状に移動
        MoveTargetPos,		//対象座標まで移動
        PrepareAction,		//攻撃準備
		WaitAction,			//攻撃待機(攻撃対象の方を向く）
        Action,				//攻撃中
        None = -1,          //
    }

    /// <summary>
	/// 旋回方向
	/// </summary>
	private enum TurnAroundDir
	{
		Left,
		Right,
		None,
	}

    /// <summary>
    /// 行動頻度カテゴリー
    /// </summary>
    private enum ActionCategory
    {
        Move,       //移動系
        Action      //行動系
    }

    /// <summary>
    /// 移動システムモード
    /// </summary>
    private bool UseNavMesh
    {
        get { return navMove.EnableNavMesh; }
        set
        {
            // Turning the nav mesh on takes effect only when the current mode allows it; a false
            // request, or a mode with UseNavMesh off, disables it.
            if (value && NowAIMode.UseNavMesh)
                navMove.EnableNavMesh = true;
            else
                navMove.EnableNavMesh = false;
        }
    }

    private AISettingData mySetting { get { return _AISetting; } }
    /// <summary>
    /// AIモード設定
    /// </summary>
    private AIModeSetting[] ModeSettings { get { return mySetting.ModeSettings; } }
    /// <summary>
    /// 現在のAI設定
    /// </summary>
    private AIModeSetting NowAIMode { get { return ModeSettings[aiModeIndex]; } }
    /// <summary>
    /// アクション設定
    /// </summary>
    private AIActionSetting ActionSetting { get { return mySetting.ActionSetting; } }

    /// <summary>
    /// boss
    /// </summary>
    public bool IsBoss
    {
        get { return isBoss; }
        set { isBoss = value; }
    }
    
    // デバッグ用
    private void AIDebugLog(object mes)
    {
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    protected override void Start()
    {
        // Without an actor, the rest of setup is skipped, so navMove and comboAI are left
        // unconfigured.
        if (Actor == null)
        {
            Debug.LogError("【" + gameObject.name + "】component is null");
            return;
        }
        // generatedPos is the centre around which KeepGeneratedPos picks its wander points.
        generatedPos = transform.position;
        navMove.MoveSpeed = Actor.Status.MoveSpeed;
        navMove.AIData = mySetting;

        // 最初のAIモードを設定する
        if (mySetting.ModeSettings.Length > 0)
        {
            // Modes start at index 0. With no modes the index stays -1, InitializeMode is skipped
            // and ExecAIModeChange does nothing.
            aiMode = mySetting.ModeSettings[0].Mode;
            aiModeIndex = 0;
        }
        else
        {
            aiMode = AIMode.Sleep;
            aiModeIndex = -1;
        }
        if (aiModeIndex >= 0)
            InitializeMode();
        // タイマーリセット
        modeTimer = 0.0f;
        // 生成直後は出現スリープ
        stiffTimer = AppearSleepTime;

        // ComboSettings[0] is read without a check, so the action setting needs at least one
        // combo.
        nowCombo = ActionSetting.ComboSettings[0];
		comboAI.ActionSetting = ActionSetting;

        // 初心者チュートリアルか確認する
        if (SingletonBehaviourBase<GameManager>.Instance)
        {
            // A chapter 1 quest counts as the first chapter unless the last three digits of its
            // section are 999: section 1005 qualifies, 1999 does not.
            var questData = MasterDataModel.Instance.GetMstQuest(GameManager.QuestID);
            if (questData != null && questData.chapter == 1 && (questData.section%1000) != 999)
            {
                isFirstChapter = true;
            }
        }
    }

	/// <summary>
	/// 更新処理
	/// </summary>
	protected override void Update()
	{
        UpdateAI();
	}

    /// <summary>
    /// AIモード変更条件確認
    /// </summary>
    private bool CheckModeChangeCondition(AIModeChangeSetting _setting)
    {
        // Each condition fills nowValue and paramValue and then CompareParam applies the setting's
        // operator; DeathParent and EndAction return their result directly.
        float nowValue = 0;
        float paramValue = 0;
        switch (_setting.Condition)
        {
            case AIModeChangeCondition.PlayerDistance:      // 対象までの距離
            {
                // The distance is squared with y ignored and compared against ParameterSq. If no
                // player is within 15 units, the condition is false instead of being compared.
                ZALNETOR_Actor target = SearchActor(ActorType.PLAYER, SearchCondition.Near, 15.0f);
                if (target)
                {
                    Vector3 chk = MyTransform.position - target.MyTransform.position;
                    chk.y = 0;
                    nowValue = Vector3.SqrMagnitude(chk);
                }
                else
                {
                    nowValue = -1.0f;
                }
                // ※SQの確認を行うためCompareParamではなく直で実行※
                if (nowValue < 0.0f)
                    return false;

                paramValue = _setting.ParameterSq;
                break;
            }

            case AIModeChangeCondition.StartDistance:       // 開始地点からの距離
            {
                nowValue = CalcBasePosDistSq();
                paramValue = _setting.ParameterSq;
                break;
            }

            case AIModeChangeCondition.HP:                  // HP
            {
                // HP is compared as a fraction of MaxHP, so a Parameter of 0.5 tests against half
                // health.
                nowValue = Actor.Status.HP / Actor.Status.MaxHP;
                paramValue = _setting.Parameter;
                break;
            }

            case AIModeChangeCondition.DeathParent:
            {
                // True when there is no child component, no parent actor, or the parent is no
                // longer alive.
                if (childActorComponent != null && childActorComponent.ParentActor && childActorComponent.ParentActor.Status.IsAlive)
                    return false;
                return true;
            }

            case AIModeChangeCondition.Time:
            {
                nowValue = modeTimer;
                paramValue = _setting.Parameter;
                break;
            }

            case AIModeChangeCondition.EndAction:
            {
                // 条件は行動終了
                return endAction;
            }

        }

        return CompareParam(_setting.Operator, nowValue, paramValue);
    }

    /// <summary>
    /// AI状態変更条件確認
    /// </summary>
    private void ExecAIModeChange()
    {
        // Modes never change in the middle of an attack: preparing, waiting and acting all skip
        // the check.
        if (aiState == AiState.PrepareAction
			|| aiState == AiState.WaitAction
            || aiState == AiState.Action)
            return;

        if (aiModeIndex < 0)
            return;

        // During stiffness in Stay, a non-Sleep mode keeps its place; a Sleep mode can still
        // change.
        if (stiffTimer > 0.0f && aiState == AiState.Stay && NowAIMode.Mode != AIMode.Sleep)
            return;

        // 登録されているモード変更条件の中で条件を満たしたものに変更する
        AIModeChangeSetting[] settings = mySetting.ModeSettings[aiModeIndex].ModeChangeSettings;
        // Entries with NextModeIndex < 0 act as gates for the next entry that has a real index.
        // When a gate fails, CheckFlag skips any further gates and that following entry, and then
        // the flag clears. A passing gate does nothing by itself. For example, with [gate A, go to
        // 2]: if A fails, "go to 2" is not tested; if A passes, it is tested normally.
        bool IsForceChange = false;
        bool CheckFlag = false;
        foreach(AIModeChangeSetting setting in settings)
        {
            //強制移動タイプ
            if ( setting.NextModeIndex < 0 )
            {
                IsForceChange = true;
                if ( CheckFlag )
                    continue;
            }
            else
            {
                IsForceChange = false;
                if (CheckFlag)
                {
                    CheckFlag = false;
                    continue;
                }
            }
            if (CheckModeChangeCondition(setting))
            {
                //強制移動タイプ
                if ( !IsForceChange )
                {
                    // The first passing entry wins, and later entries are not tested this frame.
                    SetAIMode(setting.NextModeIndex);
                    break;
                }
            }
            else
            {
                if ( IsForceChange )
                    CheckFlag = true;
            }
        }
    }

    /// <summary>
    /// AIモード変更
    /// </summary>
    private void SetAIMode(int index)
    {
        // The index is not range-checked here; it must be valid for ModeSettings.
        aiModeIndex = index;
        aiMode = mySetting.ModeSettings[index].Mode;
        InitializeMode();
    }

    /// <summary>
    /// AIモード変更
    /// </summary>
    private void SetAIMode(AIMode mode, AiState state)
    {
        // Sets only the mode kind, so aiModeIndex and the mode's frequencies stay as they were;
        // the state is queued, not applied at once.
        aiMode = mode;
        ChangeAiState(state);
    }

    /// <summary>
    /// AIモード初期化処理（スリープ）
    /// </summary>
    private void Initialize_Sleep()
    {
        UseNavMesh = true;
    }

    /// <summary>
    /// AIモード初期化処理（通常）
    /// </summary>
    private void Initialize_Normal()
    {
        UseNavMesh = true;
		if (aiState != AiState.Action || aiState != AiState.PrepareAction)
		{
			ChangeAiState(AiState.Stay);
		}
    }

    /// <summary>
    /// AIモード初期化処理
    /// </summary>
    private void InitializeMode()
    {
        // Only Sleep and Normal have per-mode setup; any other mode value just gets its timer and
        // frequencies reset.
        switch (aiMode)
        {
            case AIMode.Sleep:
                Initialize_Sleep();
                break;

            case AIMode.Normal:
                Initialize_Normal();
                break;
        }
        // タイマーリセット
        modeTimer = 0.0f;

        // The flags and frequencies are rebuilt from the mode's UseActionSettings on every mode
        // change. haveEscape starts true, so Think_Escape scans for escape combos in every
        // initialised mode.
        haveAttack = false;
        haveHeal = false;
        haveEscape = true;
        endAction = false;
        attackFrequency = 0.0f;
        healFrequency = 0.0f;
        escapeFrequency = 0.0f;

        // AIで使用するアクション情報を取得
        foreach (AIUseActionSetting setting in NowAIMode.UseActionSettings)
        {
            // ComboIndex indexes ActionSetting.ComboSettings; combos of any other type add nothing
            // to these totals.
            AIComboSetting combo = ActionSetting.ComboSettings[setting.ComboIndex];
            // 攻撃
            if (combo.Type == AIActionType.Attack)
            {
                haveAttack = true;
                attackFrequency += setting.Frequency;
            }
            // 回復
            else if (combo.Type == AIActionType.Heal)
            {
                haveHeal = true;
                healFrequency += setting.Frequency;
            }
            // 脱出
            else if (combo.Type == AIActionType.Escape)
            {
                haveEscape = true;
                escapeFrequency += setting.Frequency;
            }
        }

        // 確率を求める
        float sumFrequency = attackFrequency + healFrequency + escapeFrequency;
        // Normalising turns the weights into shares; with no attack, heal or escape entries, all
        // three stay 0.
        if (sumFrequency > 0.0f)
        {
            attackFrequency /= sumFrequency;
            healFrequency   /= sumFrequency;
            escapeFrequency /= sumFrequency;
        }

        AIDebugLog("Attack:" + attackFrequency + " Heal:" + healFrequency + " Escape:" + escapeFrequency);
    }

    /// <summary>
    /// 行動選択
    /// </summary>
    /// <param name="_frequency">頻度リスト</param>
    /// <returns>抽選結果</returns>
    private int ChoiceAction(List<float> _frequency)
    {
        // Weighted random pick that returns an index into the given list, or -1 when the list is
        // empty.
        if (_frequency.Count <= 0)
            return -1;

        float[] frequency = new float[_frequency.Count];
        float sum = 0f;
        for (int i = 0; i < _frequency.Count; i++ )
        {
            frequency[i] = _frequency[i];
            sum += frequency[i];
        }

        // 総合確率が0以上の場合は配分する
        if (sum > 0f)
        {
            for (int i = 0; i < _frequency.Count; i++)
            {
                frequency[i] /= sum;
            }
        }

        // 抽選
        float rand = RandomValue;
        // Walks the cumulative shares: weights 1 and 3 become 0.25 and 0.75, and a roll of 0.4
        // passes 0.25 and stops at index 1. If no cumulative share exceeds the roll, as when every
        // weight is zero, index 0 is returned.
        sum = 0;
        for (int i = 0; i < frequency.Length; i++ )
        {
            sum += frequency[i];
            if (rand < sum)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// AIアクションで脱出を考える
    /// </summary>
    private bool Think_Escape()
    {
        // Escape is checked first in Think. It starts the first escape combo, in UseActionSettings
        // order, whose UseTime has passed in this mode, with no random roll.
        if (haveEscape)
        {
            // 脱出搭載している場合はこちらを最優先とする
            List<int> combos = new List<int>();
            foreach( AIUseActionSetting setting in NowAIMode.UseActionSettings )
            {
                AIComboSetting combo = ActionSetting.ComboSettings[setting.ComboIndex];
                if (combo.Type == AIActionType.Escape && combo.EscapeSetting.UseTime <= modeTimer)
                {
                    combos.Add(setting.ComboIndex);
                }
            }

            if( combos.Count > 0)
            {
                AIDebugLog("Think: ESCAPE");
				prevActionCategory = ActionCategory.Action;
                comboAI.StartCombo( combos[0], false );
                ChangeAiState(AiState.PrepareAction);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// AIアクションで回復を考える
    /// </summary>
    private bool Think_Heal()
    {
        if (haveHeal)
        {
            // A heal combo qualifies when its UseHPRate is at or above the HP fraction of the
            // enemy found; UseHPRate 0.5 qualifies once that enemy is at 40% HP.
            ZALNETOR_Actor search = SearchActor(ActorType.ENEMY, SearchCondition.LowHP, 15.0f);
            if( search != null )
            {
                float searchHP = search.Status.HP / search.Status.MaxHP;
                List<int> combos = new List<int>();
                List<float> frequency = new List<float>();
                foreach (AIUseActionSetting setting in NowAIMode.UseActionSettings)
                {
                    AIComboSetting combo = ActionSetting.ComboSettings[setting.ComboIndex];
                    if (combo.Type == AIActionType.Heal && combo.HealSetting.UseHPRate >= searchHP)
                    {
                        combos.Add(setting.ComboIndex);
                        frequency.Add(setting.Frequency);
                    }
                }

                // Even when combos qualify, healing happens only with chance healFrequency;
                // ChoiceAction then picks among them by Frequency.
                if( combos.Count > 0 && RandomValue <= healFrequency )
                {
                    int index = ChoiceAction(frequency);
                    comboAI.StartCombo(combos[index], false);
                    ChangeAiState(AiState.PrepareAction);
					prevActionCategory = ActionCategory.Action;
                    AIDebugLog("Think: HEAL COMBO["+combos[index]+"]");
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 攻撃が可能かを判定する
    /// </summary>
    private bool CheckCanUse( AIComboSetting _combo, float _distSq, float _angle )
    {
        // 確率で決定する場合はここでは使用しない
        if (NowAIMode.AttackSelectMode == AIAttackSelectMode.Probability)
            return false;

        // 範囲の最小値と比較する
        if (_combo.UseRangeMin >= 0.0f && CalcSq(_combo.UseRangeMin) > _distSq)
            return false;

        // 範囲の最大値と比較する
        if (_combo.UseRangeMax >= 0.0f && CalcSq(_combo.UseRangeMax) < _distSq)
            return false;

        // 扇の範囲を確認する
        if (_combo.UseInsideLimits)
        {
            // 使用する方向を確認する（右側に居るなら使用できない）
            if( _combo.UseSide == AIActionUseSide.Left )
            {
                // The sign of _angle marks the side: a Left-side combo rejects negative angles and
                // a Right-side combo rejects positive ones.
                if (_angle < 0.0f)
                    return false;
            }
            else if (_combo.UseSide == AIActionUseSide.Right)
            {
                if (_angle > 0.0f)
                    return false;
            }

            // The angle limits apply to the magnitude, so the fan is mirrored on both sides; a
            // negative min or max turns that bound off.
            float angl = Mathf.Abs(_angle);

            // 角度の範囲を確認する
            if (_combo.UseAngleMin >= 0.0f && _combo.UseAngleMin > angl)
                return false;
            if (_combo.UseAngleMax >= 0.0f && _combo.UseAngleMax < angl)
                return false;
        }

        // Negative range or angle limits disable that bound, so a combo with every limit negative
        // can be used at any distance and angle. In Probability mode, nothing gets this far.
        return true;
    }

    /// <summary>
    /// AIアクションで攻撃を考える
    /// </summary>
    private bool Think_Attack()
    {
        if (haveAttack == false)
            return false;

        // 攻撃の検討確率
        float attackStandardPob = NowAIMode.Aggressive;
        // With Aggressive 0.8 and an action just before, the roll must be at most 0.4 for the
        // attack check to continue.
        if( prevActionCategory == ActionCategory.Action )
        {
            // 攻撃行動を連続しないように直前が攻撃行動の場合は確率を大きく下げる
            attackStandardPob *= 0.5f;
        }

        // 攻撃の判断を行い、しない場合はfalseを返す
        if (RandomValue > attackStandardPob)
            return false;

        // Prefers the nearest player within 15 units and falls back to a random player within the
        // same radius.
        ZALNETOR_Actor searchActor = SearchActor(ActorType.PLAYER, SearchCondition.Near, 15.0f);
        if (searchActor == null)
            searchActor = SearchActor(ActorType.PLAYER, SearchCondition.Random, 15.0f);


        if ( searchActor != null )
        {
            // This is the full 3D squared distance, unlike the y-flattened distance in
            // CheckModeChangeCondition.
            float distSq = Vector3.SqrMagnitude(MyTransform.position - searchActor.MyTransform.position);
			float dirDiff = CalcDirDiff(searchActor.MyTransform.position);

            // 使用できる攻撃リストを作る
            List<int> combos = new List<int>();
            List<float> frequency = new List<float>();
            foreach (AIUseActionSetting setting in NowAIMode.UseActionSettings)
            {
                AIComboSetting combo = ActionSetting.ComboSettings[setting.ComboIndex];
                // Combos with zero frequency are excluded, so ChoiceAction never picks an attack
                // with no weight.
                if (combo.Type == AIActionType.Attack && setting.Frequency > 0.0f && CheckCanUse(combo, distSq, dirDiff ))
                {
                    combos.Add(setting.ComboIndex);
                    frequency.Add(setting.Frequency);
                }
            }

            if( combos.Count > 0)
            {
                int index = ChoiceAction(frequency);
                // targetEnemy is set only when a combo starts; it becomes the lock-on target, and
                // PrepareAction passes it to comboAI.
                targetEnemy = searchActor;
                comboAI.StartCombo(combos[index], false);
                ChangeAiState(AiState.PrepareAction);
                prevActionCategory = ActionCategory.Action;
                AIDebugLog("Think: ATTACK COMBO[" + combos[index] + "]");
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// AIアクションで攻撃のための移動を考える
    /// </summary>
    private bool Think_MoveForAttack()
    {

        // Searches 300 units, far wider than the attack check, so an enemy can start closing in on
        // a player well outside attack range.
        ZALNETOR_Actor searchActor = SearchActor(ActorType.PLAYER, SearchCondition.Random, 300.0f);
        if (searchActor != null)
        {
            // 8方向から接近するかどうかを決める
            if (RandomValue <= NowAIMode.Aggressive)
            {
                // 使用できる攻撃リストを作る
                List<int> combos = new List<int>();

                // 扇の範囲を関係しない攻撃のリスト作成
                List<float> frequency = new List<float>();
                foreach (AIUseActionSetting setting in NowAIMode.UseActionSettings)
                {
                    AIComboSetting combo = ActionSetting.ComboSettings[setting.ComboIndex];
                    // Only combos without a fan limit are considered, since this move adjusts
                    // distance, not facing.
                    if (combo.Type == AIActionType.Attack && setting.Frequency > 0.0f && combo.UseInsideLimits == false)
                    {
                        combos.Add(setting.ComboIndex);
                        frequency.Add(setting.Frequency);
                    }
                }

                if (combos.Count > 0)
                {
                    int index = ChoiceAction(frequency);
                    float distSq = Vector3.SqrMagnitude(MyTransform.position - searchActor.MyTransform.position);
                    // The chosen combo decides the move: approach when beyond UseRangeMax, retreat
                    // when inside UseRangeMin, otherwise start it now. A zero or negative limit
                    // disables that side. For example, UseRangeMax 3 at distance 4 (distSq 16 > 9)
                    // approaches.
                    if ( distSq > CalcSq(ActionSetting.ComboSettings[combos[index]].UseRangeMax)
                        && ActionSetting.ComboSettings[combos[index]].UseRangeMax > 0.0f )
                    {
                        // 遠すぎる場合は近づく
                        targetEnemy = searchActor;
                        ChangeAiState(AiState.ApproachEnemy);
                        prevActionCategory = ActionCategory.Move;
                        AIDebugLog("Think: APPROACH");
                        AIDebugLog("DISTANCE:"+distSq);
                        AIDebugLog("USE_MAX:"+ActionSetting.ComboSettings[combos[index]].UseRangeMax);
                    }
                    else if (distSq < CalcSq(ActionSetting.ComboSettings[combos[index]].UseRangeMin)
                        && ActionSetting.ComboSettings[combos[index]].UseRangeMin > 0.0f)
                    {
                        // 近すぎる場合は離れる
                        targetEnemy = searchActor;
                        ChangeAiState(AiState.LeaveEnemy);
						prevActionCategory = ActionCategory.Move;
						AIDebugLog("Think: LEAVE");
                    }
                    else
                    {
                        targetEnemy = searchActor;
						comboAI.StartCombo(combos[index], false);
                        ChangeAiState(AiState.PrepareAction);
						prevActionCategory = ActionCategory.Action;
						AIDebugLog("Think: ATTACK COMBO["+combos[index]+"]");
                    }

                    // The choice is kept so that ApproachEnemy and LeaveEnemy size their distance
                    // by it, and Probability mode can start it on arrival.
                    nowCombo = ActionSetting.ComboSettings[combos[index]];

                    return true;
                }
            }
            else
            {
                // Failing the Aggressive roll still counts as a decision: the enemy circles the
                // player instead.
                targetEnemy = searchActor;
                ChangeAiState(AiState.TurnAround);
                prevActionCategory = ActionCategory.Move;
                AIDebugLog("Think: TURN AROUND");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// AIアクションで移動を考える
    /// </summary>
    private bool Think_Move()
    {
        if( NowAIMode.MoveMode == AIMoveMode.Attack )
        {
            // 攻撃のための移動
            return Think_MoveForAttack();
        }
        else if( NowAIMode.MoveMode == AIMoveMode.Escape )
        {
            // 逃走の移動
            ZALNETOR_Actor searchActor = SearchActor(ActorType.PLAYER, SearchCondition.Near, 15.0f);
            if( searchActor != null )
            {

                // chkVec points flat from this enemy toward the player. Escape points are tried in
                // order: forward, straight away, then up to three rotated directions.
                Vector3 chkVec = (searchActor.MyTransform.position - MyTransform.position);
                chkVec.y = 0f;
                chkVec.Normalize();

                Vector3 movePos;
                Vector3 rayPos;
                Vector3 rayPos2;

                rayPos = MyTransform.position;
                rayPos.y += TurnAroundNearThreshold;

                // Each candidate point lies 1.5 * (RandomValue + 1) units away. It is accepted
                // only if navMove's line check passes and no layer-22 collider blocks a line
                // raised 1.5 units at both ends.
                movePos = MyTransform.position + MyTransform.forward * (RandomValue * TurnAroundNearThreshold + TurnAroundNearThreshold);
                rayPos2 = movePos;
                rayPos2.y += TurnAroundNearThreshold;

                // 対象から離れる方向に進む。ただしこちらを向く場合は逃げつつ方向転換を行うこととする。
                float dir = Vector3.Dot(MyTransform.forward, chkVec);
                // Moving forward is tried only when the enemy already faces away from the player,
                // that is, when the dot product is negative.
                if (dir < 0.0f && navMove.MoveCheckLine(movePos) && !Physics.Linecast(rayPos, rayPos2, 1 << 22 ) )
                {
                    navMove.SetTarget(movePos, 0.5f, true);
                    ChangeAiState(AiState.MoveTargetPos);
                    targetEnemy = null;
                    return true;
                }

                // Second attempt: straight back along the direction away from the player.
                movePos = MyTransform.position + chkVec * -(RandomValue * TurnAroundNearThreshold + TurnAroundNearThreshold);
                rayPos2 = movePos;
                rayPos2.y += TurnAroundNearThreshold;

                if (navMove.MoveCheckLine(movePos) && !Physics.Linecast(rayPos, rayPos2, 1 << 22 ) )
                {
                    navMove.SetTarget(movePos, 0.5f, true);
                    ChangeAiState(AiState.MoveTargetPos);
                    targetEnemy = null;
                    return true;
                }

                int RetryCount = 3;

                // 後ろに下がるのがダメだったら3回斜め方向への離脱を行う
                for (int i=0;i < RetryCount; i++)
                {
                    // Each retry rotates chkVec by 30 degrees plus up to 300 degrees times the
                    // roll, on top of the previous attempt's rotation.
                    float angle = RandomValue * 300.0f;
                    chkVec = ( Quaternion.Euler( 0, angle + 30.0f, 0) * chkVec );
                    movePos = MyTransform.position + chkVec * ( RandomValue * TurnAroundNearThreshold + TurnAroundNearThreshold);
                    rayPos2 = movePos;
                    rayPos2.y += TurnAroundNearThreshold;

                    if (navMove.MoveCheckLine(movePos) && !Physics.Linecast(rayPos, rayPos2, 1 << 22 ) )
                    {
                        navMove.SetTarget(movePos, 0.5f, true);
                        ChangeAiState(AiState.MoveTargetPos);
                        targetEnemy = null;
                        return true;
                    }
                }
            }
        }
        else if( NowAIMode.MoveMode == AIMoveMode.KeepPlayer )
        {
            // 対象をなるべくそばにする移動
            ZALNETOR_Actor searchActor = SearchActor(ActorType.PLAYER, SearchCondition.Near, 15.0f);
            if (searchActor != null)
            {
                // KeepPlayer circles the nearest player and keeps targetEnemy so that MoveCircle
                // has a centre.
                targetEnemy = searchActor;
                ChangeAiState(AiState.MoveCircle);
                prevActionCategory = ActionCategory.Move;
            }
        }
        else if (NowAIMode.MoveMode == AIMoveMode.KeepGeneratedPos)
        {
            // 指定位置で円形に移動
            Vector2 rand = Random.insideUnitCircle;
			// Random point in a disc of radius MoveDistance around the spawn position.
			Vector3 movePos = new Vector3(rand.x, 0, rand.y);
			movePos = generatedPos + (movePos * NowAIMode.MoveDistance);
			navMove.SetTarget(movePos, 0.5f, true);
			ChangeAiState(AiState.MoveTargetPos);
			prevActionCategory = ActionCategory.Move;

        }
        else if (NowAIMode.MoveMode == AIMoveMode.Fix)
        {
            // 移動しない
            navMove.Stop();
        }
        // Reached by KeepPlayer, KeepGeneratedPos, Fix and failed searches. Think_Move is the last
        // step of Think, so a false result does not undo any state queued above.
        return false;
    }

    /// <summary>
    /// AI行動検討
    /// </summary>
    private void Think()
    {
        // どちらかが接続している場合で、マスターじゃない方は動作しない
        if (IsBoss && NetWorkManager.Instance.IsInRoom && !NetWorkManager.Instance.IsMaster )
        {
            // In a networked room only the master runs a boss's decisions; the master sends attack
            // starts through the EnemyAttack calls in PrepareAction and CheckDangerIcon.
            return;
        }

        // 脱出を考える
        if (Think_Escape())
            return;

        // 回復を考える
        if (Think_Heal())
            return;

        // 攻撃を考える
        if (Think_Attack())
            return;

        // 移動を考える
        if (Think_Move())
            return;

        // 何も実行できない場合は待機状態に入る
    }

    /// <summary>
    /// 沸き待機中のAI
    /// </summary>
    private void UpdateAI_Sleep()
    {
        // Sleep holds position every frame; leaving it depends only on ExecAIModeChange.
        navMove.Stop();
    }

    /// <summary>
    /// 通常のAI更新
    /// </summary>
    private void UpdateAI_Normal()
    {
        // ロックオン更新
		if (NowAIMode.DisableLockOn == false)
		{
			if(targetEnemy == null)
			{
	            // 対象が居ない
				Actor.LockOn.Cancel();
			}
			else
			{
	            // 対象との距離を求め、ロックオン距離を切ってたら掛け直して外れていたらロックを外す
	            float distSq = CalcTargetDistSq();
	            // Lock-on is refreshed every frame: it is applied within 5.5 units of targetEnemy
	            // and cancelled beyond that.
	            if (distSq <= LockOnDistance * LockOnDistance)
	            {
	                Actor.LockOn.Do(targetEnemy.gameObject, false);
	            }
	            else
	            {
	                Actor.LockOn.Cancel();
	            }
	        }
		}

        switch (aiState)
        {
			// 待機中
        case AiState.Stay:
            // A stiffTimer of exactly 0 still counts down once more; Think starts only after it
            // goes negative.
            if (stiffTimer >= 0)
            {
                stiffTimer -= Time.deltaTime;
                navMove.Stop();
            }
            else
            {
                Think();
            }
            break;

			// 敵に近づく
		case AiState.ApproachEnemy:
            if (targetEnemy == null)
            {
                ChangeAiState(AiState.Stay);
                break;
            }

            // moveTimer paces the re-checks: on entry and every 0.5 s, the crowding count and
            // obstacle cast run again.
            moveTimer += Time.deltaTime;
            bool isHitObject = false;

            // 条件に満たない場合、場所を確認し直しての再移動を行なう
            if (stateTimer == 0.0f || moveTimer >= 0.5f)
			{
                // 複数体出現した際に近くに居た場合は旋回するムーブに入る
                // 対象までの距離を取る
                int count = 0;
                float distSq = Vector3.SqrMagnitude(targetEnemy.MyTransform.position - MyTransform.position);
                List<ZALNETOR_Actor> searchList = ActorManager.GetActorList(ActorType.ENEMY);
                for (int i=0;i < searchList.Count; i++)
                {
                    if (Vector3.SqrMagnitude(targetEnemy.MyTransform.position - searchList[i].MyTransform.position) < distSq)
                    {
                        count++;
                    }
                }

                // 対象に近づいた場合は障害物にぶつかる可能性があるので注意を行なう。

                RaycastHit[] hits;
                Vector3 pos = MyTransform.position;
                pos.y += 0.5f;
                Vector3 direction = targetEnemy.MyTransform.position - MyTransform.position;
                direction.Normalize();
                // A sphere of radius 0.5 is cast 1.5 units toward the target against layer 16; any
                // hit other than this enemy diverts it to TurnAround.
                hits = Physics.SphereCastAll(MyTransform.position, 0.5f, direction, TurnAroundNearThreshold, 1 << 16);
                foreach (RaycastHit hit in hits)
                {
                    if (hit.collider.gameObject == gameObject)
                        continue;

                    // 障害物に衝突するため隣に移動しようとして移動
                    ChangeAiState(AiState.TurnAround);
                    prevActionCategory = ActionCategory.Move;
                    moveTimer = 0;
                    break;
                }
            }

            if (moveTimer >= 0.5f)
            {
                // After 0.5 s, a RandomWalk roll may replace the approach with a 3-unit step in a
                // random direction; otherwise moveTimer restarts. An obstacle hit has already
                // cleared moveTimer, so this runs only when there was no diversion.
                if (Random.value <= mySetting.ActionSetting.RandomWalk)
                {
                    // ランダムウォーク有効になっていたら感度の移動を行う
                    Vector3 move = Quaternion.Euler(0, Random.value * 360.0f, 0) * MyTransform.forward;
                    move = MyTransform.position + move * 3.0f;
                    navMove.SetTarget(move, 0.2f, true);
                    ChangeAiState(AiState.MoveTargetPos);
                    break;
                }
                else
                {
                    // 再起動
                    moveTimer = 0.0f;
                }
            }

            // 行動停止していたら再び近づく
            if (stateTimer == 0.0f && isHitObject == false)
            {
                // The stop distance sits just inside the combo's maximum range (UseRangeMax -
                // 0.1), or MoveDistance - 0.5 when there is no combo. It is set only on the
                // state's first update.
                float distance = (nowCombo == null ? NowAIMode.MoveDistance - 0.5f : nowCombo.UseRangeMax * 1.0f - 0.1f);
                navMove.SetTarget(targetEnemy.MyTransform, distance, true);
            }

			// 攻撃対象優先の場合は目標地点に着いたら、目標行動に移行する
            if (NowAIMode.AttackSelectMode == AIAttackSelectMode.Target)
            {
                // Target mode thinks again on arrival or after 2 s; Probability mode starts
                // nowCombo on arrival and thinks again only on timeout.
                if (navMove.isArrived() || stateTimer >= MoveRethinkTime)
                {
                    Think();
                }
            }
			// 確率で決定する方法は目的の行動範囲内に入ったら行動を行う
            else if (NowAIMode.AttackSelectMode == AIAttackSelectMode.Probability)
            {
                if (navMove.isArrived())
                {
                    comboAI.StartCombo(nowCombo, false);
					ChangeAiState(AiState.PrepareAction);
					prevActionCategory = ActionCategory.Action;
                }
				else if (stateTimer >= MoveRethinkTime)
				{
					Think();
				}
            }
            break;

			// 敵から離れる
		case AiState.LeaveEnemy:
			if (stateTimer == 0.0f)
			{
				Vector3 dir = MyTransform.position - targetEnemy.MyTransform.position;
				dir.y = 0.0f;
				dir.Normalize();
                // The retreat point lies on this enemy's side of the target, UseRangeMin + 0.5
                // units from it (or MoveDistance + 0.5). If it fails the line check, the enemy
                // sidesteps 1.5 units at 90 degrees, and if that also fails, 1.5 units the other
                // way without a check.
                float distance = (nowCombo == null ? NowAIMode.MoveDistance + 0.5f : nowCombo.UseRangeMin * 1.0f + 0.5f);
                Vector3 pos = targetEnemy.MyTransform.position + dir * distance;
                if (navMove.MoveCheckLine( pos ) )
                {
                    navMove.SetTarget(targetEnemy.MyTransform.position + dir * distance, 0.5f, true);
                }
                else
                {
                    dir = Quaternion.Euler(0, 90.0f, 0) * dir;
                    Vector3 pos2 = Actor.MyTransform.position + dir * TurnAroundNearThreshold;
                    if (navMove.MoveCheckLine(pos2))
                    {
                        navMove.SetTarget(Actor.MyTransform.position + dir * TurnAroundNearThreshold, 0.5f, true);
                    }
                    else
                    {
                        // ダメだったので反対側の横方向に進む。
                        navMove.SetTarget(Actor.MyTransform.position + dir * -1.5f, 0.5f, true);
                    }
                }
			}

			// 攻撃対象優先の場合は目標地点に着いたら、目標行動に移行する
			if (NowAIMode.AttackSelectMode == AIAttackSelectMode.Target)
			{
				if (navMove.isArrived() || stateTimer >= MoveRethinkTime)
				{
					Think();
				}
			}
			else if(NowAIMode.AttackSelectMode == AIAttackSelectMode.Probability)
			{
				if (navMove.isArrived())
				{
					comboAI.StartCombo(nowCombo, false);
					ChangeAiState(AiState.PrepareAction);
					prevActionCategory = ActionCategory.Action;
				}
				else if (stateTimer >= MoveRethinkTime)
				{
					Think();
				}
			}
            break;

			// 旋回移動に入る
		case AiState.TurnAround:
            if (stateTimer != 0.0f)
            {
                // 角度確認し向いていいい感じの方向を向いたら旋回を終了する。
                float angle = Vector3.Angle(MyTransform.position - targetEnemy.MyTransform.position, Quaternion.Euler(0, turnAroundAngle, 0) * Vector3.forward);

				if (angle < 15.0f)
				{
					//方向転換が終了した
					Think();
					break;
				}
			}

			moveTimer += Time.deltaTime;

			// 最適な方向を算出したり移動を行う
            if (stateTimer == 0.0f || moveTimer >= 1.0f)
            {
				// The best sector is scored again on entry and every second, as allies move
				// around.
				CalcTurnAroundTarget();
				moveTimer = 0.0f;
            }

			// From 0.2 s after each re-score until the next one, the circle target is recomputed
			// every frame.
			if (moveTimer >= StiffRandomRate)
			{
				// Each target lies 45 degrees further round in turnAroundDir, at
				// turnAroundDistance from the target, so repeated targets walk the enemy around
				// it. With None the state hands over to ApproachEnemy, but this update still sets
				// a target on the current bearing.
				Vector3 pos = MyTransform.position - targetEnemy.MyTransform.position;
				pos.y = 0;
				pos.Normalize();

				if (turnAroundDir == TurnAroundDir.Left)
				{
					pos = Quaternion.Euler(0, 45.0f, 0) * pos;
				}
				else if (turnAroundDir == TurnAroundDir.Right)
				{
					pos = Quaternion.Euler(0, -45.0f, 0) * pos;
				}
				else
				{
					//方向転換が終了した
					ChangeAiState(AiState.ApproachEnemy);
				}

				pos *= turnAroundDistance;
				pos += targetEnemy.MyTransform.position;

				navMove.SetTarget(pos, 0.25f, true);
            }

            // 動作が終了した
            if (stateTimer >= TurnAroundRethinkTime)
            {
                Think();
            }

            break;

			// 敵の周囲を周回運動に入る
        case AiState.MoveCircle:
            moveTimer += Time.deltaTime;
            // 移動を行う
            if (stateTimer == 0.0f)
            {
                // Direction and radius are picked once on entry; with a roll from 0 to 1 the
                // radius is 90–110% of MoveDistance.
                turnAroundDir = RandomValue < 0.5f ? TurnAroundDir.Left : TurnAroundDir.Right;
                turnAroundDistance = NowAIMode.MoveDistance * 0.9f + RandomValue * NowAIMode.MoveDistance * 0.2f;
                moveTimer = 0.0f;
            }

            // moveTimer is reset only on entry, so from 0.2 s on the target is refreshed every
            // frame for the rest of the state.
            if (moveTimer >= StiffRandomRate)
            {
                Vector3 pos = MyTransform.position - targetEnemy.MyTransform.position;
                pos.y = 0;
                pos.Normalize();

                if (turnAroundDir == TurnAroundDir.Left)
                {
                    pos = Quaternion.Euler(0, 45.0f, 0) * pos;
                }
                else if (turnAroundDir == TurnAroundDir.Right)
                {
                    pos = Quaternion.Euler(0, -45.0f, 0) * pos;
                }
                else
                {
					//方向転換が終了した
					ChangeAiState(AiState.ApproachEnemy);
                }

                pos *= turnAroundDistance;
                pos += targetEnemy.MyTransform.position;

                navMove.SetTarget(pos, 0.25f, false);
            }
            Vector3 lookDir = MyTransform.position - targetEnemy.MyTransform.position;
            lookDir.y = 0.0f;
            lookDir.Normalize();

            // Keeps facing the target while circling, whatever direction the path takes.
            Actor.Move.Turn(-lookDir);

            // 動作が終了した
            if (stateTimer >= TurnAroundRethinkTime)
            {
                Think();
            }

            break;

			// 指定座標まで移動する
        case AiState.MoveTargetPos:
            if (navMove.isArrived() || stateTimer >= MoveRethinkTime)
            {
                Think();
            }
            break;

			// 準備中行動に入る
		case AiState.PrepareAction:
			// 方向確認し向いていいい感じの方向を向いたら旋回を終了する。
			if (comboAI.NowCombo.UseInsideLimits || targetEnemy == null)
			{
				// 特攻系の場合は即実行以下は通常系
				TurnStop();

                // A combo with a danger icon goes to WaitAction instead of attacking at once;
                // CheckDangerIcon sends the network attack call itself.
                if (CheckDangerIcon())
                {
                    break;
                }

                ChangeAiState(AiState.Action);
                // 攻撃対象を教える
                comboAI.TargetEnemy = targetEnemy;
                // UpdateAIクラスは、ホストのみ動作するため、攻撃のタイミングを全クライアントに伝搬させる
                ZALNETOR_PhotonEnemy.EnemyAttack(Actor.MyTransform, comboAI.NowComboIndex, targetEnemy);
            }
			else
			{
				// 予備動作実行中は対象の方向に旋回する
				Vector3 lookPos = targetEnemy.MyTransform.position;
                // Combos without a fan limit turn toward the target until TurnTargetForCombo
                // reports done, then take the same icon-or-Action path.
                if ( TurnTargetForCombo(comboAI.NowCombo, lookPos))
                {
					// ロックオン状態かどうかに関係なく、旋回は止めます
					TurnStop();

                    if (CheckDangerIcon())
                    {
                        break;
                    }

                    // 方向転換がされた場合は攻撃に移行する
                    ChangeAiState(AiState.Action);
                    // 攻撃対象を教える
                    comboAI.TargetEnemy = targetEnemy;
                    // UpdateAIクラスは、ホストのみ動作するため、攻撃のタイミングを全クライアントに伝搬させる
                    ZALNETOR_PhotonEnemy.EnemyAttack(Actor.MyTransform, comboAI.NowComboIndex, targetEnemy);
                }
			}

			// 攻撃準備中のモーションが入っている場合はモーションタイマーを確認する。終了したら攻撃を開始する。
            if (stateTimer >= PrepareAttackRethinkTime)
            {
                // 動作が終了したのでstayに移動して、stiffTimerを0.5秒
                ChangeAiState(AiState.Stay);
                comboAI.TargetEnemy = targetEnemy;
                stiffTimer = 0.5f;
            }
            break;

		case AiState.WaitAction:
			// Stagger stays disabled through the warning and the attack; ExecChangeState turns it
			// back on at the next state change.
			DisableStagger = true;
			attackDelayTimer += Time.deltaTime;
			if (attackDelayTimer >= AttackDelayTime)
			{
				// CheckDangerIcon has already sent the network call, so this move to Action does
				// not send it again.
				ChangeAiState(AiState.Action);
                // 攻撃対象を教える
                comboAI.TargetEnemy = targetEnemy;
            }
			else
			{
                // ネットワーク時は主の方だけが動作する
                if (IsBoss && NetWorkManager.Instance.IsInRoom && !NetWorkManager.Instance.IsMaster )
                {
                    break;
                }
                if (targetEnemy != null)
                    TurnTargetForCombo(comboAI.NowCombo, targetEnemy.MyTransform.position);
            }
			break;

			// 攻撃中行動に入る
		case AiState.Action:
			DisableStagger = true;
			// comboAI.Do advances the combo once per frame until ComboEnd is set.
			comboAI.Do();

            if (comboAI.ComboEnd)
            {
                // 脱出行動の場合は時間演出では無くすぐに終了する AIを死亡の方的にリスト登録から外す。実際に当たり判定が外れるのは0.3秒後なので攻撃のヒットは起きない
                if( comboAI.NowCombo.Type == AIActionType.Escape )
                {
                    // An escape combo ends by removing the actor, so no Stay or stiffness follows.
                    ActorManager.DestroyActor(Actor);
                    break;
                }

                ChangeAiState(AiState.Stay);
                stiffTimer = comboAI.NowCombo.Stiff * 0.8f + comboAI.NowCombo.Stiff * StiffRandomRate * RandomValue;
                // First-chapter quests add 3 s, so a stiffness of 1.8 s becomes 4.8 s.
                if (isFirstChapter)
                {
                    stiffTimer += FirstChapterStiff;
                }
                // Lets an EndAction mode-change condition fire on a later update, once the enemy
                // is back in Stay.
                endAction = true;
            }
			break;
        }
    }

    /// <summary>
    /// アタックマークの方角処理
    /// </summary>
    private bool CheckDangerIcon()
    {
        // Only the first action of the combo is checked for warning effects; a combo with no
        // actions never waits.
        if (comboAI.NowCombo.ActionIndex.Length > 0)
        {
            bool StartFlag = false;
            AttackData data = AttackDataManager.Instance.GetData(ActionSetting.ActionList[comboAI.NowCombo.ActionIndex[0]]);
            foreach (var effectData in data.effectData)
            {
                EffectNo eff = EffectNo.NONE;
                // Effects named danger_icon or danger_icon2 map by enum name, and one other
                // literal code also maps to danger_icon.
                if (effectData.Effect == "danger_icon" || effectData.Effect == "danger_icon2")
                {
                    eff = (EffectNo)Enum.Parse(typeof(EffectNo), effectData.Effect);
                }
                else if (effectData.Effect == "36")
                {
                    eff = EffectNo.danger_icon;
                }

                if (eff != EffectNo.NONE)
                {
                    // Every matching effect spawns its own icon at its configured position, so one
                    // combo can show several.
                    EffectManager.Create(eff, Actor.MyTransform, effectData.Position, "EFFECT2", false);
                    StartFlag = true;
                }
            }

            if (StartFlag)
            {
                // Returning true after moving to WaitAction and sending the attack tells callers
                // to skip their own move to Action.
                attackDelayTimer = 0.0f;
                ChangeAiState(AiState.WaitAction);
                ZALNETOR_PhotonEnemy.EnemyAttack(Actor.MyTransform, comboAI.NowComboIndex, targetEnemy);
                return true;
            }
        }
        return false;

    }

	/// <summary>
	/// 最適な旋回方向を考える
	/// </summary>
	protected void CalcTurnAroundTarget()
	{
        // 反対側は壁で塞がれている可能性を計算する
        List<ZALNETOR_Actor> searchList = ActorManager.GetActorList(ActorType.ENEMY);

		// 真正面から8分割にして評価を行う。
		int angle = 360 / TurnAroundDivNum;
		float[] point = new float[TurnAroundDivNum];

		// 相手の真後に有るのが0点基準なのでそれを求める。 
		float[] pointChk = new[] { 4.0f, 3.0f, 2.0f, 1.0f, 0f, 1.0f, 2.0f, 3.0f };
		// Sectors are scored by how close they are to behind the target: the sector containing the
		// target's back direction gets 4, its neighbours 3, down to 0 at the front. A back
		// direction at 100 degrees falls in sector 2 (100 / 45), which gets 4, and sector 6 gets
		// 0.
		Vector3 chk = targetEnemy.MyTransform.forward * -1.0f;
		// Atan2(x, z) measures yaw from +z toward +x, matching the Quaternion.Euler(0, angle, 0) *
		// Vector3.forward used later.
		float baseAngle = Mathf.Atan2(chk.x, chk.z) * Mathf.Rad2Deg;
		if (baseAngle < 0)
		{
			baseAngle += 360.0f;
		}
		// 8分割したうちの一つの基準値
		int baseidx = ((int)baseAngle / angle);  // ぴったり後ろの値である
		for (int i = 0; i < TurnAroundDivNum; i++)
		{
            // 角度から後ろを基準とした評価基準の値を求める
            point[(baseidx + i) % TurnAroundDivNum] = pointChk[i];
		}



		float left = -1.0f;
		float right = -1.0f;


		foreach (ZALNETOR_Actor searchActor in searchList)
		{
			if( searchActor == null )
			{
				// ちょうど消滅して値が居ない場合は抜ける
				continue;
			}
            if (searchActor.gameObject == gameObject)
            {
                continue;
            }
            
            // 近くに居る場合で、自分が敵と別の自分方向に突出している場合、左右どちらが大きいかを計算する
            float dist = Vector3.SqrMagnitude(searchActor.MyTransform.position - MyTransform.position);
            // An ally within 1.5 units marks that side as blocked by storing its squared distance;
            // a cross product with positive y, relative to this enemy's forward, counts as the
            // right side. An ally at exactly zero distance stores 0 and so does not count.
            if ( dist <= 1.5f * 1.5f)
            {
				Vector3 chkPos = (searchActor.MyTransform.position - MyTransform.position);
				chkPos.y = 0;
				Vector3 crossVec = Vector3.Cross(MyTransform.forward, chkPos);
				if (crossVec.y > 0)
				{
					right = dist;
				}
				else
				{
					left = dist;
				}
			}


			// 対象との位置関係から11-3すマスにマイナスを取得するようにする。対象の近くは回避するようにする
			Vector3 targetPos = searchActor.MyTransform.position - targetEnemy.MyTransform.position;
            // Allies more than 5 units from the target are skipped; each one within 5 units takes
            // 5 points off its sector, steering the circle away from crowded sides.
            if (targetPos.sqrMagnitude > TurnAroundFarThreshold * TurnAroundFarThreshold)
			{
				continue;
			}
			// 値を求めて何処の領域にいるかを求めて-5点する。（回避状態にもできるようにする）
			float pointTargetAngle = Mathf.Atan2(targetPos.x, targetPos.z) * Mathf.Rad2Deg;
			if (pointTargetAngle < 0)
			{
				pointTargetAngle += 360.0f;
			}
			point[((int)pointTargetAngle / angle) % TurnAroundDivNum] -= 5.0f;
		}


		// 一番得点が高い位置を求める
		float maxPoint = -10000.0f;
		int maxIdx = -1;
		for (int i = 0; i < point.Length; i++)
		{
			// The strict comparison keeps the lowest-index sector when scores tie.
			if (point[i] > maxPoint)
			{
				maxPoint = point[i];
				maxIdx = i;
			}
		}


		// turnAroundAngle is the sector's starting edge, so sector 2 gives 90 degrees.
		float aroundAngle = maxIdx * angle;
		turnAroundAngle = aroundAngle;


		Vector3 chk1 = MyTransform.position - targetEnemy.MyTransform.position;
		Vector3 chk2 = Quaternion.Euler(0, aroundAngle, 0) * Vector3.forward;
		chk1.y = 0.0f;
		chk2.y = 0.0f;

		// 判定を行なって左に曲がるか右に曲がるかを決める
		Vector3 crossValue = Vector3.Cross(chk1, chk2);
		// The cross product of the current bearing and the goal direction picks the way round that
		// is under 180 degrees: negative y means Right, anything else Left.
		turnAroundDir = crossValue.y < 0 ? TurnAroundDir.Right : TurnAroundDir.Left;

		// 後方位置の最適値からどうしても壁に阻まれて選択したくない方向が出る可能性がある。位置関係より動かせるかどうかを求める。
		if (left > 0 && right > 0)
		{
			// 左右壁で塞がれている為、移動できない。方向を決定する。
			turnAroundDir = TurnAroundDir.None;
		}
		else if( left > 0 && turnAroundDir == TurnAroundDir.Left )
		{
			// 左側に壁が出てる場合は右側にしか曲がれない
			turnAroundDir = TurnAroundDir.Right;
		}
		else if( right > 0 && turnAroundDir == TurnAroundDir.Right )
		{
			// 右側に壁が出てる場合は左側にしか曲がれない
			turnAroundDir = TurnAroundDir.Left;
		}

		// Radius is fixed at 3 units here, while MoveCircle works out its own from MoveDistance.
		turnAroundDistance = 3.0f;
	}

	/// <summary>
	/// AI更新
	/// </summary>
	private void UpdateAI()
	{
		// AI動作無効 or 死亡中 or その他動作停止中はAIは停止する
		if(DisableAI
		   || Actor.Status.IsAlive == false
		   || Actor.Status.IsStatusAilment(StatusAilment.CHIKUWA)
		   || Actor.Status.IsStatusAilment(StatusAilment.FREEZING)
		   || GeneratorManager.IsWarning
		   )
		{
			// Stops movement while the AI is disabled, the actor is dead, under CHIKUWA or
			// FREEZING, or GeneratorManager.IsWarning holds; timers do not advance during this
			// time.
			navMove.Stop();
			return;
        }


        // While a hit is being processed, the AI only stops; its states and timers are left as
        // they are.
        if( Actor.Damager.IsDamage )
        {
            navMove.Stop();
            damageFlag = true;
            return;
        }

		// The first update after damage queues Stay, which ExecChangeState applies further down,
		// so the enemy thinks again instead of resuming its old plan.
		if( damageFlag )
		{
			ChangeAiState(AiState.Stay);
			damageFlag = false;
		}

        // モード変更を実行
        ExecAIModeChange();

        // AI状態変更を実行
        ExecChangeState();

        // AIモード更新
        switch (aiMode)
        {
		// Order matters here. A mode change may queue a state, that state is applied next, then
		// the handler runs with stateTimer already at 0, and only after that do the timers
		// advance.
		case AIMode.Sleep:
			UpdateAI_Sleep();
			break;

        case AIMode.Normal:
            UpdateAI_Normal();
            break;
        }

        // タイマー加算は処理の一番後に入れる事
        stateTimer += Time.deltaTime;

        // モード時間
        modeTimer += Time.deltaTime;
    }

    /// <summary>
    /// AI状態変更
    /// </summary>
    /// <param name="state">変更先</param>
    private void ChangeAiState(AiState state)
    {
        // Deferred: the state takes effect at the next ExecChangeState, so the current handler
        // finishes under the old aiState.
        nextAiState = state;
    }

    /// <summary>
    /// AI状態変更を実行
    /// </summary>
    private void ExecChangeState()
    {
        // 変更が入っていない場合は処理終了
        if (nextAiState == AiState.None)
            return;

        // Applying a state resets stateTimer, so handlers can treat stateTimer == 0 as their entry
        // update, and turns stagger back on.
        aiState = nextAiState;
        nextAiState = AiState.None;
        stateTimer = 0.0f;
        DisableStagger = false;
    }

    // 敵の攻撃判定切り替えと成功したとの通知
    private void HitAttack()
    {
        comboAI.ComboHit = true;
    }
    
    /// <summary>
    /// GeneratorManagerから強制的にコンボ技を発生させるコマンド
    /// </summary>
    /// <param name="_combo"></param>
    /// <param name="_target"></param>
    public void AttackCommand(int _combo, ZALNETOR_Actor _target)
    {
        // Forced combos skip Think and PrepareAction. With a danger icon the enemy waits in
        // WaitAction; otherwise it goes straight to Action, without turning and without the
        // EnemyAttack call that PrepareAction makes.
        comboAI.TargetEnemy = _target;
        comboAI.StartCombo(_combo, true);

        if (!CheckDangerIcon())
        {
            ChangeAiState(AiState.Action);
        }
    }
}
