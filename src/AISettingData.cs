/*
 * Holds serializable settings for AI modes, actions and combos, data for a single attack, and a
 * few plain runtime records. AISettingData is a ScriptableObject that owns one AIActionSetting and
 * an array of AIModeSetting. Each mode lists AIUseActionSetting entries, each pairing a combo
 * index with a frequency, and AIModeChangeSetting rules that name the index of the next mode. Each
 * AIComboSetting lists action indices and carries heal, escape and jump sub-settings. The Init
 * methods on AISettingData, AIActionSetting, AttackData and EffectData overwrite fields from
 * passed-in values, so the data can be filled from code as well as from serialized assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-mode AI parameters serialized by Unity. UseNavMesh starts as true for a new instance. Every
/// other field starts at its type default: zero, false, the zero-valued enum or a null array.
/// </summary>
[System.Serializable]
public class AIModeSetting
{
    [SerializeField]
    private AIMode _mode;
    [SerializeField]
    private AIMoveMode _moveMode;
    [SerializeField]
    private AIAttackSelectMode _attackSelectMode;
    [SerializeField]
    private float _moveDistance;
    [SerializeField]
    private bool _useNavMesh = true;
    [SerializeField]
    private float _aggressive;
    [SerializeField]
    private float _guardRate;
    [SerializeField]
    private float _avoidRate;
    [SerializeField]
    private bool _disableLockOn;
    /// <summary>
    /// Combo choices for this mode. Each entry carries a combo index and a frequency weight.
    /// </summary>
    [SerializeField]
    private AIUseActionSetting[] _useActionSettings;
    /// <summary>
    /// Rules for leaving this mode. Each entry holds a condition, an operator, a threshold and the
    /// index of the next mode.
    /// </summary>
    [SerializeField]
    private AIModeChangeSetting[] _modeChangeSettings;

    public AIMode Mode
    {
        get { return _mode; }
        set { _mode = value; }
    }

    public AIMoveMode MoveMode
    {
        get { return _moveMode; }
        set { _moveMode = value; }
    }

    public AIAttackSelectMode AttackSelectMode
    {
        get { return _attackSelectMode; }
        set { _attackSelectMode = value; }
    }

    public float MoveDistance
    {
        get { return _moveDistance; }
        set { _moveDistance = value; }
    }

    public bool UseNavMesh
    {
        get { return _useNavMesh; }
        set { _useNavMesh = value; }
    }

    public float Aggressive
    {
        get { return _aggressive; }
        set { _aggressive = value; }
    }

    public float GuardRate
    {
        get { return _guardRate; }
        set { _guardRate = value; }
    }

    public float AvoidRate
    {
        get { return _avoidRate; }
        set { _avoidRate = value; }
    }

    public bool DisableLockOn
    {
        get { return _disableLockOn; }
        set { _disableLockOn = value; }
    }

    public AIUseActionSetting[] UseActionSettings
    {
        get { return _useActionSettings; }
        set { _useActionSettings = value; }
    }

    public AIModeChangeSetting[] ModeChangeSettings
    {
        get { return _modeChangeSettings; }
        set { _modeChangeSettings = value; }
    }
}

/// <summary>
/// Names for walking in four directions, turning and death, a random-walk value, and the action
/// name list together with the combos built over it.
/// </summary>
[System.Serializable]
public class AIActionSetting
{
    [SerializeField]
    private float _randomWalk;
    [SerializeField]
    private string _walkFront;
    [SerializeField]
    private string _walkBack;
    [SerializeField]
    private string _walkLeft;
    [SerializeField]
    private string _walkRight;
    [SerializeField]
    private string _turnLeft;
    [SerializeField]
    private string _turnRight;
    [SerializeField]
    private string _death;
    [SerializeField]
    private string[] _actionList;
    [SerializeField]
    private AIComboSetting[] _comboSettings;

    public float RandomWalk
    {
        get { return _randomWalk; }
        set { _randomWalk = value; }
    }

    public string WalkFront
    {
        get { return _walkFront; }
        set { _walkFront = value; }
    }

    public string WalkBack
    {
        get { return _walkBack; }
        set { _walkBack = value; }
    }

    public string WalkLeft
    {
        get { return _walkLeft; }
        set { _walkLeft = value; }
    }

    public string WalkRight
    {
        get { return _walkRight; }
        set { _walkRight = value; }
    }

    public string TurnLeft
    {
        get { return _turnLeft; }
        set { _turnLeft = value; }
    }

    public string TurnRight
    {
        get { return _turnRight; }
        set { _turnRight = value; }
    }

    public string Death
    {
        get { return _death; }
        set { _death = value; }
    }

    public string[] ActionList
    {
        get { return _actionList; }
        set { _actionList = value; }
    }

    public AIComboSetting[] ComboSettings
    {
        get { return _comboSettings; }
        set { _comboSettings = value; }
    }

    /// <summary>
    /// Replaces the action list and combo arrays with the array references held by settingMain, so
    /// both objects then see the same arrays. RandomWalk and the walk, turn and death names keep
    /// their current values.
    /// </summary>
    public void Init(AIActionSettingMain settingMain)
    {
        Debug.Log("ActionSetting ************* ");
        _actionList = settingMain.actionList;
        _comboSettings = settingMain.comboMain;
    }
}

/// <summary>
/// One mode-switch rule: a condition, a comparison operator, a float threshold and the index of the
/// mode to switch to.
/// </summary>
[System.Serializable]
public class AIModeChangeSetting
{
    [SerializeField]
    private AIModeChangeCondition _condition;
    [SerializeField]
    private AIModeChangeOperator _operator;
    [SerializeField]
    private float _parameter;
    [SerializeField]
    private int _nextModeIndex;

    public AIModeChangeCondition Condition
    {
        get { return _condition; }
        set { _condition = value; }
    }

    public AIModeChangeOperator Operator
    {
        get { return _operator; }
        set { _operator = value; }
    }

    public float Parameter
    {
        get { return _parameter; }
        set { _parameter = value; }
    }

    /// <summary>
    /// Squares the threshold on every read, e.g. 3 gives 9. A negative parameter such as -3 also
    /// gives 9, so the sign is lost.
    /// </summary>
    public float ParameterSq
    {
        get { return _parameter * _parameter; }
    }

    /// <summary>
    /// A plain int; this class applies no range check to it.
    /// </summary>
    public int NextModeIndex
    {
        get { return _nextModeIndex; }
        set { _nextModeIndex = value; }
    }
}

/// <summary>
/// Pairs a combo index with a frequency weight for use by a mode.
/// </summary>
[System.Serializable]
public class AIUseActionSetting
{
    [SerializeField]
    private int _comboIndex;
    [SerializeField]
    private float _frequency;

    public int ComboIndex
    {
        get { return _comboIndex; }
        set { _comboIndex = value; }
    }

    public float Frequency
    {
        get { return _frequency; }
        set { _frequency = value; }
    }
}

/// <summary>
/// Read-only heal trigger values: an HP rate and an enemy distance. The distance is also offered
/// squared, e.g. 6 gives 36.
/// </summary>
[System.Serializable]
public class AIHealComboSetting
{
    [SerializeField]
    private float _useHPRate;
    [SerializeField]
    private float _useEnemyDistance;

    public float UseHPRate
    {
        get { return _useHPRate; }
    }

    public float UseEnemyDistance
    {
        get { return _useEnemyDistance; }
    }

    public float UseEnemyDistanceSq
    {
        get { return _useEnemyDistance * _useEnemyDistance; }
    }
}

/// <summary>
/// A single read-only time value for an escape combo.
/// </summary>
[System.Serializable]
public class AIEscapeComboSetting
{
    [SerializeField]
    private float _useTime;

    public float UseTime
    {
        get { return _useTime; }
    }
}

/// <summary>
/// Read-only branch rule for a combo: a condition and a parameter, plus two int jump targets, one
/// for the true outcome and one for the false outcome.
/// </summary>
[System.Serializable]
public class AIComboJumpSetting
{
    [SerializeField]
    private AIComboJumpCondition _condition;
    [SerializeField]
    private float _parameter;
    [SerializeField]
    private int _trueJump;
    [SerializeField]
    private int _falseJump;

    public AIComboJumpCondition Condition
    {
        get { return _condition; }
    }

    public float Parameter
    {
        get { return _parameter; }
    }

    public int TrueJump
    {
        get { return _trueJump; }
    }

    public int FalseJump
    {
        get { return _falseJump; }
    }
}

/// <summary>
/// One combo: the indices of its actions, its type and special skill, a side, distance and angle
/// limits, a stiff value, and heal, escape and jump sub-settings. Only ActionIndex can be written
/// after deserialization; every other property is read-only.
/// </summary>
[System.Serializable]
public class AIComboSetting
{
    [SerializeField]
    private int[] _actionIndex;
    [SerializeField]
    private AIActionType _type;
    [SerializeField]
    private AISpecialSkill _specialSkill;
    [SerializeField]
    private bool _useInsideLimits;
    [SerializeField]
    private AIActionUseSide _useSide;
    [SerializeField]
    private float _useRangeMin;
    [SerializeField]
    private float _useRangeMax;
    [SerializeField]
    private float _useAngleMin;
    [SerializeField]
    private float _useAngleMax;
    [SerializeField]
    private float _stiff;

    [SerializeField]
    private AIHealComboSetting _healSetting;
    [SerializeField]
    private AIEscapeComboSetting _escapeSetting;
    [SerializeField]
    private AIComboJumpSetting _jumpSetting;

    public int[] ActionIndex
    {
        get { return _actionIndex; }
        set { _actionIndex = value; }
    }

    public AIActionType Type
    {
        get { return _type; }
    }

    public AISpecialSkill SpecialSkill
    {
        get { return _specialSkill; }
    }

    public bool UseInsideLimits
    {
        get { return _useInsideLimits; }
    }

    public AIActionUseSide UseSide
    {
        get { return _useSide; }
    }

    public float UseRangeMin
    {
        get { return _useRangeMin; }
    }

    /// <summary>
    /// Squared range bounds, e.g. a UseRangeMin of 2 and a UseRangeMax of 5 give 4 and 25. Nothing
    /// here requires min to be at most max.
    /// </summary>
    public float UseRangeMinSq
    {
        get { return _useRangeMin * _useRangeMin; }
    }


    public float UseRangeMax
    {
        get { return _useRangeMax; }
    }

    public float UseRangeMaxSq
    {
        get { return _useRangeMax * _useRangeMax; }
    }

    public float UseAngleMin
    {
        get { return _useAngleMin; }
    }

    public float UseAngleMax
    {
        get { return _useAngleMax; }
    }

    public float Stiff
    {
        get { return _stiff; }
    }

    public AIHealComboSetting HealSetting
    {
        get { return _healSetting; }
    }

    public AIEscapeComboSetting EscapeSetting
    {
        get { return _escapeSetting; }
    }

    public AIComboJumpSetting JumpSetting
    {
        get { return _jumpSetting; }
    }
}

/// <summary>
/// Asset that bundles one action setting with the array of mode settings.
/// </summary>
public class AISettingData : ScriptableObject
{
    [SerializeField]
    private AIActionSetting _actionSetting;
    [SerializeField]
    private AIModeSetting[] _modeSettings;

    public AIActionSetting ActionSetting
    {
        get { return _actionSetting; }
        set { _actionSetting = value; }
    }

    public AIModeSetting[] ModeSettings
    {
        get { return _modeSettings; }
        set { _modeSettings = value; }
    }

    /// <summary>
    /// Calls _actionSetting.Init first, so _actionSetting must be non-null. Then it replaces the
    /// mode array with the array reference from settingMain.
    /// </summary>
    public void Init(AIActionSettingMain settingMain)
    {
        _actionSetting.Init(settingMain);
        _modeSettings = settingMain.modeSetting;
    }
}

/// <summary>
/// Keeps the first constructed instance in a static field. Later constructions return early without
/// replacing it, so Instance stays on the first object. The finalizer calls the base class Release
/// when the object is collected.
/// </summary>
public class APIDataModel : APIBase
{
    ~APIDataModel()
    {
        Release();
    }
    public APIDataModel()
    {
        if (_instance != null)
        {
            return;
        }
        _instance = this;
    }
    private static APIDataModel _instance = null;
    public static APIDataModel Instance
    {
        get
        {
            return _instance;
        }
    }
}

/// <summary>
/// Attack asset with per-attack arrays of motion, hit, move, effect, sound effect and voice data.
/// Its index getters return null past the end of an array.
/// </summary>
public class AttackData : ScriptableObject
{
    [SerializeField]
    private WEAPON_TYPE _Weapon;
    [SerializeField]
    private string _AttackName;
    [SerializeField]
    private FollowType _TargetFollowType;
    [SerializeField]
    private float _LifeTime;
    [SerializeField]
    private float _FadeStartTime;

    [SerializeField]
    private MotionData[] Motion = null;
    [SerializeField]
    private HitData[] Hit = null;
    [SerializeField]
    private MoveData[] Move = null;
    [SerializeField]
    private EffectData[] Effect = null;
    [SerializeField]
    private SoundEffectData[] SoundEffect = null;
    [SerializeField]
    private VoiceData[] Voice = null;

    public WEAPON_TYPE Weapon
    {
        get { return _Weapon; }
        set { _Weapon = value; }
    }

    public string AttackName
    {
        get { return _AttackName; }
        set { _AttackName = value; }
    }

    public FollowType TargetFollowType
    {
        get { return _TargetFollowType; }
        set { _TargetFollowType = value; }
    }

    public float LifeTime
    {
        get { return _LifeTime; }
        set { _LifeTime = value; }
    }

    public float FadeStartTime
    {
        get { return _FadeStartTime; }
        set { _FadeStartTime = value; }
    }

    public int MotionDataLength
    {
        get { return Motion.Length; }
    }

    public int HitDataLength
    {
        get { return Hit.Length; }
    }

    public int MoveDataLength
    {
        get { return Move.Length; }
    }

    public int EffectDataLength
    {
        get { return Effect.Length; }
    }

    public int SoundEffectDataLength
    {
        get { return SoundEffect.Length; }
    }

    /// <summary>
    /// Unlike the other length properties, this one returns 0 when the voice array is null.
    /// </summary>
    public int VoiceDataLength
    {
        get { return Voice == null ? 0 : Voice.Length; }
    }

    /// <summary>
    /// Returns null for any index at or past the end, e.g. index 3 on a three-element array. The
    /// getters below follow the same pattern.
    /// </summary>
    public MotionData GetMotionData(int _index)
    {
        if (_index < Motion.Length)
        {
            return Motion[_index];
        }
        return null;
    }

    public MotionData[] motionData
    {
        get { return Motion; }
        set { Motion = value; }
    }

    public HitData GetHitData(int _index)
    {
        if (_index < Hit.Length)
        {
            return Hit[_index];
        }
        return null;
    }

    public HitData[] hitData
    {
        get { return Hit; }
        set { Hit = value; }
    }

    public MoveData GetMoveData(int _index)
    {
        if (_index < Move.Length)
        {
            return Move[_index];
        }
        return null;
    }

    public MoveData[] moveData
    {
        get { return Move; }
        set { Move = value; }
    }

    public EffectData GetEffectData(int _index)
    {
        if (_index < Effect.Length)
        {
            return Effect[_index];
        }
        return null;
    }

    public EffectData[] effectData
    {
        get { return Effect; }
        set { Effect = value; }
    }

    public SoundEffectData GetSoundEffectData(int _index)
    {
        if (_index < SoundEffect.Length)
        {
            return SoundEffect[_index];
        }
        return null;
    }

    public SoundEffectData[] soundEffectData
    {
        get { return SoundEffect; }
        set { SoundEffect = value; }
    }

    public VoiceData GetVoiceData(int _index)
    {
        if (_index < Voice.Length)
        {
            return Voice[_index];
        }
        return null;
    }

    public VoiceData[] voiceData
    {
        get { return Voice; }
        set { Voice = value; }
    }



    /// <summary>
    /// Replaces all six arrays at once with the given references. A null argument is stored as
    /// null.
    /// </summary>
    public void Init(MotionData[] motionData, HitData[] hitData, MoveData[] moveData, EffectData[] effectData, SoundEffectData[] seData, VoiceData[] voiceData)
    {
        Motion = motionData;
        Hit = hitData;
        Move = moveData;
        Effect = effectData;
        SoundEffect = seData;
        Voice = voiceData;
    }
}

/// <summary>
/// Record of a co-op player's user ID, Photon ID, actor name and actor. The constructor sets these
/// once, and every setter is private, so they are read-only afterwards.
/// </summary>
public class CoopPlayer
{
    private string _UserID;
    private int _PhotonID;
    private ActorName _ActName;
    private ZALNETOR_Actor _Actor;

    public CoopPlayer(string _userID, int _photonID, ActorName _actorName, ZALNETOR_Actor _actor)
    {
        UserID = _userID;
        PhotonID = _photonID;
        ActName = _actorName;
        Actor = _actor;
    }

    public string UserID
    {
        get { return _UserID; }
        private set { _UserID = value; }
    }

    public int PhotonID
    {
        get { return _PhotonID; }
        private set { _PhotonID = value; }
    }

    public ActorName ActName
    {
        get { return _ActName; }
        private set { _ActName = value; }
    }

    public ZALNETOR_Actor Actor
    {
        get { return _Actor; }
        private set { _Actor = value; }
    }
}

public class Devil
{
    private string _Name;
    private WEAPON_TYPE _Weapon;
    private string _SpecialSkillName;
    private int _SkillSlotNum;
    private float _CoolTime;
    /// <summary>
    /// SkillNum reads this list's count, so the list alone decides how many skills are held.
    /// </summary>
    private List<string> SkillNameList;

    public Devil(string _name, WEAPON_TYPE _weapon, string _spSkillName, int _skillSlotNum)
    {
        Name = _name;
        Weapon = _weapon;
        SpecialSkillName = _spSkillName;
        SkillSlotNum = _skillSlotNum;

        SkillNameList = new List<string>();
    }

    public string Name
    {
        get { return _Name; }
        private set { _Name = value; }
    }

    public WEAPON_TYPE Weapon
    {
        get { return _Weapon; }
        private set { _Weapon = value; }
    }

    public string SpecialSkillName
    {
        get { return _SpecialSkillName; }
        private set { _SpecialSkillName = value; }
    }

    public int SkillSlotNum
    {
        get { return _SkillSlotNum; }
        private set { _SkillSlotNum = value; }
    }

    public int SkillNum
    {
        get { return SkillNameList.Count; }
    }

    /// <summary>
    /// Ignores the name when the list already holds Defines.MaxDevilSkillSlotNum entries, when it
    /// has reached this devil's SkillSlotNum, or when an equal string is already present. Example:
    /// with SkillSlotNum 2 and a global cap of at least 2, adding A, A, B and C leaves only A and
    /// B.
    /// </summary>
    public void AddSkill(string _skillName)
    {
        if (SkillNum >= Defines.MaxDevilSkillSlotNum)
        {
            return;
        }
        if (SkillNum >= SkillSlotNum)
        {
            return;
        }
        foreach (var skillName in SkillNameList)
        {
            if (skillName == _skillName)
            {
                return;
            }
        }
        SkillNameList.Add(_skillName);
    }

    /// <summary>
    /// Returns string.Empty, without throwing, for an index at or past the count.
    /// </summary>
    public string GetSkillName(int _index)
    {
        if (_index < SkillNameList.Count)
        {
            return SkillNameList[_index];
        }
        return string.Empty;
    }
}

/// <summary>
/// Serialized description of one effect: its name, layer, delay, parent choice, and position and
/// rotation as Vector3 values.
/// </summary>
[System.Serializable]
public class EffectData
{
    [SerializeField]
    private string _Effect;
    [SerializeField]
    private string _EffectLayer;
    [SerializeField]
    private float _DelayTime;
    [SerializeField]
    private EffectParent _Parent;

    [SerializeField]
    private Vector3 _Position;
    [SerializeField]
    private Vector3 _Rotation;

    public string Effect
    {
        get { return _Effect; }
        set { _Effect = value; }
    }

    public string EffectLayer
    {
        get { return _EffectLayer; }
        set { _EffectLayer = value; }
    }

    public float DelayTime
    {
        get { return _DelayTime; }
        set { _DelayTime = value; }
    }

    public EffectParent Parent
    {
        get { return _Parent; }
        set { _Parent = value; }
    }

    public Vector3 Position
    {
        get { return _Position; }
        set { _Position = value; }
    }

    public Vector3 Rotation
    {
        get { return _Rotation; }
        set { _Rotation = value; }
    }

    /// <summary>
    /// Sets only position and rotation; the name, layer, delay and parent keep their serialized
    /// values.
    /// </summary>
    public void Init(Vector3 position, Vector3 rotation)
    {
        _Position = position;
        _Rotation = rotation;
    }
}
