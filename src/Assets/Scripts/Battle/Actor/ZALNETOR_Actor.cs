/*
 * Holds one battle actor's sibling components, bone transforms and equipped weapon pieces, and
 * keeps its rigidbody in bounds on each physics step. Start sets the body and head scale from
 * Status and only then marks the actor Initialized. SwitchWeapon does the equipping: Unequip
 * destroys the current pieces, the new Majin's weapon prefab is instantiated, and EquipWeapon
 * moves that copy's "Right" and "Left" children onto the hand bones before destroying the leftover
 * root. FixedUpdate calls LimitVelocity, which caps speed and upward rise and calls Move.Stop
 * while Status reports the actor dead.
 */
using UnityEngine;

public class ZALNETOR_Actor : ActorBase
{
    const float ZALNETOR_ActorScale_PLAYER = 0.85f;
    const float ZALNETOR_ActorScale_ENEMY = 0.85f;
    [HideInInspector]
    public ActorLockOnCursor actorLockOnCursor;
    /// <summary>
    /// The weapon pieces currently parented to the hands. EquipToRightHand and EquipToLeftHand set
    /// them, Unequip destroys them, and SetWeaponDisp shows or hides them.
    /// </summary>
    GameObject RightWeapon;
    GameObject LeftWeapon;
    /// <summary>
    /// Every component accessor below uses the same pattern. It returns the serialized reference
    /// when one is set, and otherwise fills it with GetComponent on first access. Unity's == treats
    /// a destroyed component as null, so a destroyed reference is looked up again. The accessor
    /// returns null when the GameObject has no such component.
    /// </summary>
    [SerializeField]
    ZALNETOR_Status _Status;
    public ZALNETOR_Status Status
    {
        get
        {
            if (null == _Status)
            {
                _Status = GetComponent<ZALNETOR_Status>();
            }
            return _Status;
        }
    }
    [SerializeField]
    ZALNETOR_MoveBase _Move;
    public ZALNETOR_MoveBase Move
    {
        get
        {
            if (null == _Move)
            {
                _Move = GetComponent<ZALNETOR_MoveBase>();
            }
            return _Move;
        }

    }
    [SerializeField]
    ZALNETOR_RollingBase _Rolling;
    public ZALNETOR_RollingBase Rolling
    {
        get
        {
            if (null == _Rolling)
            {
                _Rolling = GetComponent<ZALNETOR_RollingBase>();
            }
            return _Rolling;
        }
    }
    [SerializeField]
    ZALNETOR_AttackBase _Attack;
    public ZALNETOR_AttackBase Attack
    {
        get
        {
            if (null == _Attack)
            {
                _Attack = GetComponent<ZALNETOR_AttackBase>();
            }
            return _Attack;
        }
    }
    [SerializeField]
    ZALNETOR_SpecialSkillBase _SpecialSkill;
    public ZALNETOR_SpecialSkillBase SpecialSkill
    {
        get
        {
            if (null == _SpecialSkill)
            {
                _SpecialSkill = GetComponent<ZALNETOR_SpecialSkillBase>();
            }
            return _SpecialSkill;
        }
    }
    [SerializeField]
    ZALNETOR_LockOnBase _LockOn;
    public ZALNETOR_LockOnBase LockOn
    {
        get
        {
            if (null == _LockOn)
            {
                _LockOn = GetComponent<ZALNETOR_LockOnBase>();
            }
            return _LockOn;
        }
    }
    [SerializeField]
    ZALNETOR_HitBase _Hit;
    public ZALNETOR_HitBase Hit
    {
        get
        {
            if (null == _Hit)
            {
                _Hit = GetComponent<ZALNETOR_HitBase>();
            }
            return _Hit;
        }
    }
    [SerializeField]
    ZALNETOR_NavigationBase _Navigation;
    public ZALNETOR_NavigationBase Navigation
    {
        get
        {
            if (null == _Navigation)
            {
                _Navigation = GetComponent<ZALNETOR_NavigationBase>();
            }
            return _Navigation;
        }
    }
    [SerializeField]
    ZALNETOR_NavMoveBase _NavMove;
    public ZALNETOR_NavMoveBase NavMove
    {
        get
        {
            if (null == _NavMove)
            {
                _NavMove = GetComponent<ZALNETOR_NavMoveBase>();
            }
            return _NavMove;
        }
    }
    [SerializeField]
    ZALNETOR_ActorMotionBase _ActorMotion;
    public ZALNETOR_ActorMotionBase ActorMotion
    {
        get
        {
            if (null == _ActorMotion)
            {
                _ActorMotion = GetComponent<ZALNETOR_ActorMotionBase>();
            }
            return _ActorMotion;
        }
    }
    [SerializeField]
    ZALNETOR_DamagerBase _Damager;
    public ZALNETOR_DamagerBase Damager
    {
        get
        {
            if (null == _Damager)
            {
                _Damager = GetComponent<ZALNETOR_DamagerBase>();
            }
            return _Damager;
        }
    }
    [SerializeField]
    ZALNETOR_AIBase _AI;
    public ZALNETOR_AIBase AI
    {
        get
        {
            if (null == _AI)
            {
                _AI = GetComponent<ZALNETOR_AIBase>();
            }
            return _AI;
        }
    }
    [SerializeField]
    ZALNETOR_PartsChangeBase _PartsChange;
    public ZALNETOR_PartsChangeBase PartsChange
    {
        get
        {
            if (null == _PartsChange)
            {
                _PartsChange = GetComponent<ZALNETOR_PartsChangeBase>();
            }
            return _PartsChange;
        }
    }
    /// <summary>
    /// This field is private and not serialized, so the PhotonView is always found through
    /// GetComponent on first use.
    /// </summary>
    private PhotonView _MyPhotonView;
    public PhotonView MyPhotonView
    {
        get
        {
            if (null == _MyPhotonView)
            {
                _MyPhotonView = GetComponent<PhotonView>();
            }
            return _MyPhotonView;
        }
    }
    /// <summary>
    /// Bone transforms set in the Inspector. The *Transform properties return them unchanged, so
    /// they are null when left unassigned.
    /// </summary>
    [SerializeField]
    Transform Head;
    [SerializeField]
    Transform RightHand;
    [SerializeField]
    Transform LeftHand;
    [SerializeField]
    Transform RightFoot;
    [SerializeField]
    Transform LeftFoot;
    public Transform HeadTransform
    {
        get
        {
            return Head;
        }
    }
    public Transform LeftHandTransform
    {
        get
        {
            return LeftHand;
        }
    }
    public Transform RightHandTransform
    {
        get
        {
            return RightHand;
        }
    }
    public Transform RightFootTransform
    {
        get
        {
            return RightFoot;
        }
    }
    public Transform LeftFootTransform
    {
        get
        {
            return LeftFoot;
        }
    }
    /// <summary>
    /// SwitchWeapon compares against this Majin to skip re-equipping the same one.
    /// </summary>
    Majin CurrentMajin = null;
    public void OnEventFootStep()
    {
        // Actors LILY, DASENKA and RANATE play RunWomanB, and SINGH, ROWE and ALBERT play RunManB.
        // Any other actor plays no sound but still gets the effect below.
        switch (MyActorName)
        {
            case ActorName.LILY:
            case ActorName.DASENKA:
            case ActorName.RANATE:
                SoundManager.PlaySEWithSeNo(SeNo.RunWomanB, 0.0f, 1.0f, false);
                break;
            case ActorName.SINGH:
            case ActorName.ROWE:
            case ActorName.ALBERT:
                SoundManager.PlaySEWithSeNo(SeNo.RunManB, 0.0f, 1.0f, false);
                break;
        }
        // Random.Range with int bounds excludes the upper bound, so this picks one of four
        // EffectNo values from run01 to run01+3. The effect is parented to the actor, offset 0.1
        // upward.
        EffectManager.Create(
            (EffectNo)((int)EffectNo.run01) + Random.Range(0, 4),
            MyTransform,
            new Vector3(0, 0.1f, 0),
            "GAME3D",
            false
            );
    }
    public void StartRolling()
    {
    }
    public void EndRolling()
    {

    }
    /// <summary>
    /// The "Right" and "Left" children are reparented to the hands first, so destroying the wrapper
    /// afterwards removes the rest of the prefab but not them. A weapon missing one of those
    /// children leaves that hand's field unchanged.
    /// </summary>
    public void EquipWeapon(GameObject _obj)
    {
        if (_obj == null)
        {
            return;
        }

        EquipToRightHand(_obj);
        EquipToLeftHand(_obj);

        Destroy(_obj);
        
    }

    private void EquipToRightHand(GameObject _weapon)
    {
        if (_weapon == null)
        {
            return;
        }

        // Reparenting the piece and zeroing its local position and rotation puts its origin on the
        // hand bone, aligned with the bone's axes.
        Transform t = _weapon.transform.FindChild("Right");

        if (t != null)
        {
            t.parent = RightHand.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.Euler(Vector3.zero);
            RightWeapon = t.gameObject;
        }
    }

    private void EquipToLeftHand(GameObject _weapon)
    {
        if (_weapon == null)
        {
            return;
        }

        Transform t = _weapon.transform.FindChild("Left");

        if (t != null)
        {
            t.parent = LeftHand.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.Euler(Vector3.zero);
            LeftWeapon = t.gameObject;
        }
    }

    /// <summary>
    /// Unequip destroys the pieces but leaves the fields set. SwitchWeapon calls EquipWeapon right
    /// after, which overwrites a field when the new weapon has the matching child.
    /// </summary>
    private void Unequip()
    {
        if (RightWeapon != null)
        {
            Destroy(RightWeapon);
        }
        if (LeftWeapon != null)
        {
            Destroy(LeftWeapon);
        }
    }

    /// <summary>
    /// The comparison is by reference, so passing the same Majin again keeps the current weapon.
    /// The copy of WeaponManager's prefab is cast to GameObject, and EquipWeapon returns early if
    /// the cast yields null.
    /// </summary>
    public void SwitchWeapon(Majin _majin)
    {
        if (CurrentMajin == _majin)
        {
            return;
        }

        CurrentMajin = _majin;
        Unequip();

        EquipWeapon(Instantiate(WeaponManager.Instance.Create(_majin.ModelName)) as GameObject);
    }

    public void SetWeaponDisp(bool _sw)
    {
        if (RightWeapon != null)
        {
            RightWeapon.SetActive(_sw);
        }
        if (LeftWeapon != null)
        {
            LeftWeapon.SetActive(_sw);
        }
    }

    /// <summary>
    /// Kinematic or missing rigidbodies are left alone. Speed above Defines.MaxMagnitude is scaled
    /// down with its direction kept. For example, velocity (6, 0, 8) has magnitude 10, and with a
    /// cap of 5 it becomes (3, 0, 4).
    /// </summary>
    void LimitVelocity()
    {
        if (MyRigidbody != null && !MyRigidbody.isKinematic)
        {
            if (MyRigidbody.velocity.magnitude > Defines.MaxMagnitude)
            {
                MyRigidbody.velocity = MyRigidbody.velocity.normalized * Defines.MaxMagnitude;
            }

            // Move.Stop is called on every physics step while the actor is dead, not just once.
            if (!Status.IsAlive)
            {
                Move.Stop();
            }

            // heightFlagTime counts down on every step and is rearmed to 1 second only when the
            // actor is above Defines.MaxHeight. So after the first second the height is checked on
            // every step until the limit is exceeded, and each time it is exceeded the check
            // pauses for a second.
            if ( (heightFlagTime -= Time.fixedDeltaTime) < 0.0f )
            {
                if ( gameObject.transform.localPosition.y > Defines.MaxHeight )
                {
                    MyRigidbody.velocity = Vector3.zero;
                    heightFlagTime = 1.0f;
                }
            }
            // Upward speed of 7 or more is cut to zero while horizontal speed stays. For example,
            // (2, 7.5, 1) becomes (2, 0, 1).
            if ( MyRigidbody.velocity.y >= 7.0f )
            {
                MyRigidbody.velocity = new Vector3(MyRigidbody.velocity.x, 0.0f, MyRigidbody.velocity.z);
            }
        }
    }

    /// <summary>
    /// This points the Status accessor at a newly added ZALNETOR_StatusTreasure and links that
    /// component back to this actor. Any Status component already on the object stays attached, but
    /// Status no longer returns it.
    /// </summary>
    public void AddEmptyComponent()
    {
        _Status = MyGameObject.AddComponent<ZALNETOR_StatusTreasure>();
        _Status.SetActor(this);
    }

    /// <summary>
    /// Scale is applied uniformly on all axes. The head check uses Unity's bool conversion, which
    /// is false for an unassigned bone.
    /// </summary>
    void Start ()
    {
        MyTransform.localScale = new Vector3(Status.BodyScale, Status.BodyScale, Status.BodyScale);
        if (HeadTransform)
        {
            HeadTransform.localScale = new Vector3(Status.HeadScale, Status.HeadScale, Status.HeadScale);
        }

        Initialized = true;
    }
	
	void Update ()
    {
        if (Initialized == false)
        {
            return;
        }
	}

    /// <summary>
    /// The countdown in seconds for the height check in LimitVelocity. Starting at 1 means the
    /// first check comes one second into physics updates.
    /// </summary>
    float heightFlagTime = 1.0f;
    void FixedUpdate()
    {
        LimitVelocity();
    }
}
