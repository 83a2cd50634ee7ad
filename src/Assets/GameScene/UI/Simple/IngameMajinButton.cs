/*
 * Drives one in-game skill slot button. At start it fills the slot's weapon icon and genie texture
 * from the character's majin1 to majin3 data, or marks the slot unused. Each frame it eases the
 * meter toward the slot's SP, shows the charged sign and effects above 99 SP, and toggles the lock
 * sprite. Select and Unselect swap between two sets of sprites, positions and scales, depending on
 * whether the player's current slot is this one. A click either switches the player to this slot
 * or, if it is already current, fires the special skill. A static flag makes every button's icon
 * load wait its turn.
 */
using UnityEngine;
using System.Collections;

public class IngameMajinButton : MonoBehaviourBase
{
	private System.Action<int> OnClickCallBack;

	[SerializeField]
	private int SlotIndex;

    [SerializeField]
    private UISprite ChargedSignSprite;

    [SerializeField]
    private UISprite MeterSprite;

    [SerializeField]
    private UISprite MeterBackGroundSprite;

    [SerializeField]
    private UITexture GenieIconTexture;

    [SerializeField]
    private GameObject MajinIconObject;

    [SerializeField]
    private Transform WeaponIconTrans;

    [SerializeField]
    private UISprite WeaponIconSprite;

    [SerializeField]
    private UISprite WeaponEffectSprite;

    [SerializeField]
    private UISprite GenieEffectSprite;

    [SerializeField]
    private UISprite LockSprite;
    

    private string UNSELECTED_SPRITE_CHARGED_SIGN = "action_skill_frame_effect1";
    private string UNSELECTED_SPRITE_METER = "action_skill_gauge01";
    private string UNSELECTED_SPRITE_METER_BACK = "action_skill_gauge_frame01";

    private Vector3 UNSELECTED_POS_CHARGED_SIGN = Vector3.zero;
    private Vector3 UNSELECTED_POS_WEAPON_ICON = Vector3.zero;
    /// <summary>
    /// Unselected scale of the genie effect, against 1.1 in x and y when selected.
    /// </summary>
    private Vector3 UNSELECTED_SPRITE_GENIE_EFFECT = new Vector3(0.8f, 0.8f, 0.8f);
    private Vector3 UNSELECTED_POS_GENIE_EFFECT = Vector3.zero;

    private string SELECTED_SPRITE_GENIE_EFFECT = "action_skill_frame_effect4";
    private string SELECTED_SPRITE_CHARGED_SIGN = "action_skill_frame_effect2";
    private string SELECTED_SPRITE_METER = "action_skill_gauge02";
    private string SELECTED_SPRITE_METER_BACK = "action_skill_gauge_frame02";

    private Vector3 SELECTED_POS_CHARGED_SIGN = new Vector3(-4, -5, 0);
    private Vector3 SELECTED_POS_WEAPON_ICON = new Vector3(-41, -43, 0);
    private Vector3 SELECTED_POS_GENIE_EFFECT = new Vector3(5, 6, 0);
    private Vector3 SELECTED_SCL_GENIE_EFFECT = new Vector3(1.1f, 1.1f, 0);



    /// <summary>
    /// Width and height forced on the genie texture after loading, whatever the texture's own size.
    /// </summary>
    private int GENIE_ICON_PIXEL_SIZE = 96;

    /// <summary>
    /// Update compares the player's slot with this value to decide between Select and Unselect;
    /// Start sets it to -1 again.
    /// </summary>
    private int PrevSlotIndex = -1;
    /// <summary>
    /// Static, so it is shared by every button and only one genie icon load runs at a time across
    /// all instances.
    /// </summary>
    private static bool NowLoading = false;
    /// <summary>
    /// True while this instance holds NowLoading, so OnDestroy can release it if the object dies
    /// mid-load.
    /// </summary>
    private bool OwnsLoading = false;

    private bool _Initialized;
    public bool Initialized
    {
        get { return _Initialized; }
        private set { _Initialized = value; }
    }

    private bool _IsSelected;
    /// <summary>
    /// The setter applies the visuals at once, running Select for true and Unselect for false, even
    /// if the value did not change.
    /// </summary>
    public bool IsSelected
    {
        get { return _IsSelected; }
        set {
            _IsSelected = value;
            if (_IsSelected)
            {
                Select();
            }
            else
            {
                Unselect();
            }
        }
    }

    private bool _IsUnused = false;
    /// <summary>
    /// Setting true runs Unuse; setting false only stores the flag and restores none of the hidden
    /// widgets.
    /// </summary>
    public bool IsUnused
    {
        get { return _IsUnused; }
        set {
            _IsUnused = value;
            if (_IsUnused)
            {
                Unuse();
            }
        }
    }


    // UIイベントから
    public void OnClickButton()
    {
        // The checks run in order: an unused slot, a skill already playing, CHIKUWA and SHOCK each
        // block the click; with no PlayerActor nothing happens.
        if (IsUnused)
        {
            return;
        }
        if (GameManager.PlayerActor != null && GameManager.PlayerActor.SpecialSkill.NowPlaying)
        {
            return;
        }

        if (GameManager.PlayerActor != null)
        {
            if (GameManager.PlayerActor.Status.IsStatusAilment(StatusAilment.CHIKUWA))
            {
                return;
            }
            if (GameManager.PlayerActor.Status.IsStatusAilment(StatusAilment.SHOCK))
            {
                return;
            }

            // A click on the current slot fires the skill unless SILENCE is on; a click on another
            // slot switches weapon even while silenced.
            if (GameManager.PlayerActor.Status.SlotIndex == SlotIndex)
            {
                if (GameManager.PlayerActor.Status.IsStatusAilment(StatusAilment.SILENCE))
                {
                    return;
                }

                GameManager.PlayerActor.SpecialSkill.Do();

                // Hides both effects right after firing; UpdateChargedSign turns them back on in a
                // later frame if SP is still above 99.
                if (GenieEffectSprite.enabled)
                {
                    GenieEffectSprite.enabled = false;
                    WeaponEffectSprite.enabled = false;
                }
            }
            else
            {
                GameManager.PlayerActor.Status.SetWeaponIndex(SlotIndex);
            }
        }

    }


    private void Select()
    {
        MajinIconObject.SetActive(true);
        WeaponIconTrans.localPosition = SELECTED_POS_WEAPON_ICON;

        ChargedSignSprite.transform.localPosition = SELECTED_POS_CHARGED_SIGN;
        ChargedSignSprite.spriteName = SELECTED_SPRITE_CHARGED_SIGN;
        // MakePixelPerfect follows each sprite name change so the widget takes the new sprite's
        // size.
        ChargedSignSprite.MakePixelPerfect();

        MeterSprite.spriteName = SELECTED_SPRITE_METER;
        MeterSprite.MakePixelPerfect();

        MeterBackGroundSprite.spriteName = SELECTED_SPRITE_METER_BACK;
        MeterBackGroundSprite.MakePixelPerfect();

        GenieEffectSprite.spriteName = SELECTED_SPRITE_GENIE_EFFECT;
        GenieEffectSprite.transform.localPosition = SELECTED_POS_GENIE_EFFECT;
        GenieEffectSprite.transform.localScale = SELECTED_SCL_GENIE_EFFECT;
       

    }

    /// <summary>
    /// Leaves the genie effect sprite name as Select set it, changing only that widget's scale and
    /// position.
    /// </summary>
    private void Unselect()
    {
        MajinIconObject.SetActive(false);
        WeaponIconTrans.localPosition = UNSELECTED_POS_WEAPON_ICON;
        ChargedSignSprite.transform.localPosition = UNSELECTED_POS_CHARGED_SIGN;
        ChargedSignSprite.spriteName = UNSELECTED_SPRITE_CHARGED_SIGN;
        ChargedSignSprite.MakePixelPerfect();
        MeterSprite.spriteName = UNSELECTED_SPRITE_METER;
        MeterSprite.MakePixelPerfect();
        MeterBackGroundSprite.spriteName = UNSELECTED_SPRITE_METER_BACK;
        MeterBackGroundSprite.MakePixelPerfect();

        GenieEffectSprite.transform.localScale = UNSELECTED_SPRITE_GENIE_EFFECT;
        GenieEffectSprite.transform.localPosition = UNSELECTED_POS_GENIE_EFFECT;
        
    }

    /// <summary>
    /// Hides the weapon icon, charged sign and both effects, uses the unselected sprites and
    /// empties the meter; Update returns early for unused slots, so none of this is redrawn.
    /// </summary>
    private void Unuse()
    {
        WeaponIconSprite.enabled = false;

        WeaponIconTrans.localPosition = UNSELECTED_POS_WEAPON_ICON;
        ChargedSignSprite.enabled = false;

        ChargedSignSprite.spriteName = UNSELECTED_SPRITE_CHARGED_SIGN;
        ChargedSignSprite.MakePixelPerfect();

        MajinIconObject.SetActive(false);
        

        MeterSprite.spriteName = UNSELECTED_SPRITE_METER;
        MeterSprite.MakePixelPerfect();

        MeterBackGroundSprite.spriteName = UNSELECTED_SPRITE_METER_BACK;
        MeterBackGroundSprite.MakePixelPerfect();

        GenieEffectSprite.enabled = false;
        WeaponEffectSprite.enabled = false;

        MeterSprite.fillAmount = 0;

    }

    private void UpdateChargedSign()
    {
        // Strictly above 99: an SP of 99.5 counts as charged, 99.0 does not. Reads PlayerActor
        // without a null check and is called from Update only after that check.
        bool IsCharged = GameManager.PlayerActor.Status.MajinSP[SlotIndex] > 99.0f;

        // 変更があったらEnabledを変更する
        if (ChargedSignSprite.enabled != IsCharged)
        {
            ChargedSignSprite.enabled = IsCharged;
        }

        // Only turns effects on; turning them off is left to the first block of Update once the
        // charged sign is disabled.
        if (IsCharged)
        {
            GenieEffectSprite.enabled = true;
            WeaponEffectSprite.enabled = true;
        }
    }

    private void SetWeaponIcon(WEAPON_TYPE _type)
    {

        // Unknown weapon types disable the icon; known types set the name but do not re-enable a
        // sprite disabled earlier.
        switch (_type)
        {
            case  WEAPON_TYPE.HAMMER:
                WeaponIconSprite.spriteName = "action_skill_hammer";
                break;
            case  WEAPON_TYPE.BOW:
                WeaponIconSprite.spriteName = "action_skill_arrow";
                break;
            case  WEAPON_TYPE.SWORD:
                WeaponIconSprite.spriteName = "action_skill_sword";
                break;
            case  WEAPON_TYPE.GUN:
                WeaponIconSprite.spriteName = "action_skill_gun";
                break;
            case  WEAPON_TYPE.KNUCKLE:
                WeaponIconSprite.spriteName = "action_skill_punch";
                break;
            case  WEAPON_TYPE.AXE:
                WeaponIconSprite.spriteName = "action_skill_axe";
                break;
            default:
                WeaponIconSprite.enabled = false;
                break;
        }

        WeaponIconSprite.MakePixelPerfect();


    }

    IEnumerator SetUpGenieIcon(int _genieID)
    {
        // Waits frame by frame while any button is loading, then claims the shared flag for this
        // instance.
        while (NowLoading)
        {
            yield return null;
        }

        NowLoading = true;
        OwnsLoading = true;
        // ロード終わり
        yield return AssetBundleManager.LoadAssetStart(Majin.GetGenieIconTexturePath(_genieID), (UnityEngine.Object obj) => {
            GenieIconTexture.mainTexture = obj as Texture;

            GenieIconTexture.width = GENIE_ICON_PIXEL_SIZE; ;
            GenieIconTexture.height = GENIE_ICON_PIXEL_SIZE;
        });

        NowLoading = false;
        OwnsLoading = false;
    }

    private void OnDestroy()
    {
        // Releases the shared flag only if this button holds it, so buttons waiting in
        // SetUpGenieIcon can go on.
        if (OwnsLoading)
        {
            NowLoading = false;
            OwnsLoading = false;
        }
    }

    IEnumerator Start()
    {
        PrevSlotIndex = -1;

        // GameManager.Initialize()が終わるのを待つ
        yield return null;

        // Debug SCENE_START skips slot setup entirely, with no icon and no unused mark, then
        // unlocks and starts updating.
        if (GameManager.DebugMode == GameManager.DEBUG_MODE.SCENE_START)
        {
            LockSprite.enabled = false;
			Initialized = true;
            yield break;
        }

        // SKILL_VIEWER also skips setup but falls through to the unlock below; the first tutorial
        // play marks the slot unused.
        if (GameManager.DebugMode == GameManager.DEBUG_MODE.SKILL_VIEWER)
        {
        }
        else if (TutorialManager.IsFirstInGame)
        {
            IsUnused = true;
        }
        else
        {
            // Slots 0 to 2 read majin1 to majin3, and an empty entry marks the slot unused; any
            // other SlotIndex gets no setup.
            if (SlotIndex == 0)
            {
                if (GameManager.CharaParam.majin1 != null)
                {
                    SetWeaponIcon((WEAPON_TYPE)GameManager.CharaParam.majin1.type);
                    StartCoroutine(SetUpGenieIcon(GameManager.CharaParam.majin1.majin_id));
                }
                else
                {
                    IsUnused = true;
                }
            }
            else if (SlotIndex == 1)
            {
                if (GameManager.CharaParam.majin2 != null)
                {
                    SetWeaponIcon((WEAPON_TYPE)GameManager.CharaParam.majin2.type);
                    StartCoroutine(SetUpGenieIcon(GameManager.CharaParam.majin2.majin_id));
                }
                else
                {
                    IsUnused = true;
                }
            }
            else if (SlotIndex == 2)
            {
                if (GameManager.CharaParam.majin3 != null)
                {
                    SetWeaponIcon((WEAPON_TYPE)GameManager.CharaParam.majin3.type);
                    StartCoroutine(SetUpGenieIcon(GameManager.CharaParam.majin3.majin_id));
                }
                else
                {
                    IsUnused = true;
                }
            }
        }

        // Initialized is set without waiting for the genie icon coroutine, so Update may start
        // while the icon is still loading.
        LockSprite.enabled = false;
        Initialized = true;
    }

    // Update is called once per frame
    void Update()
    {
        {
            // Runs before the Initialized check, so effects are hidden whenever the charged sign
            // is off, even during startup.
            if (!ChargedSignSprite.enabled)
            {
                GenieEffectSprite.enabled = false;
                WeaponEffectSprite.enabled = false;
            }
        }

        if (!Initialized)
        {
            return;
        }

        if (IsUnused)
        {
            return;
        }

        if (GameManager.PlayerActor != null)
        {
            // The lock sprite shows for SILENCE or SHOCK; CHIKUWA blocks clicks but does not show
            // it.
            if (GameManager.PlayerActor.Status.IsStatusAilment(StatusAilment.SILENCE) || GameManager.PlayerActor.Status.IsStatusAilment(StatusAilment.SHOCK))
            {
                if (!LockSprite.enabled)
                {
                    LockSprite.enabled = true;
                }
            }
            else
            {
                if (LockSprite.enabled)
                {
                    LockSprite.enabled = false;
                }
            }

            {
                // Moves halfway to the target each frame: a fill of 0.2 with SP 60 targets 0.6 and
                // becomes 0.4, then 0.5, then 0.55.
                float val = MeterSprite.fillAmount;
                float targetVal = GameManager.PlayerActor.Status.MajinSP[SlotIndex] / 100.0f;
                MeterSprite.fillAmount = Mathf.Lerp(val, targetVal, 0.5f);
            }

            UpdateChargedSign();

            // When the player's slot differs from PrevSlotIndex, the matching button runs Select
            // and every other button runs Unselect.
            if(GameManager.PlayerActor.Status.SlotIndex != PrevSlotIndex)
            {
                if (GameManager.PlayerActor.Status.SlotIndex == SlotIndex)
                {
                    Select();
                }
                else
                {
                    Unselect();
                }
            }
        }
    }
}
