/*
 * Plays an in-game cut-in: a face image slides across through a shader horizontal offset, a
 * skill-name image slides in from the side, and two flash sprites grow behind them, then
 * everything slides out and is hidden. One instance is kept in a static; Start builds three-slot
 * texture arrays that LoadTexture fills asynchronously per character, and Play picks a slot by
 * index. PlayAnimation runs FadeIn, holds for STOP_TIME, then runs FadeOut, with IsPlaying true
 * throughout so overlapping Play calls are dropped. FaceProgress and SkillProgress are shared by
 * the fade-in and fade-out coroutines, and Config.handedness mirrors the direction of motion.
 */
using UnityEngine;
using System.Collections;

public class IngameCutIn : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Flash scale growth per second; multiplied by 0.2 it also gives the face and skill progress
    /// rate of 5 units per second, so the skill slide-in from 0 to 0.5 takes about 0.1 seconds.
    /// </summary>
    const float Flash_speed = 25.0f;
    const float FADE_SPEED = 7000f;
    /// <summary>
    /// Seconds the cut-in stays fully shown between fade in and fade out.
    /// </summary>
    const float STOP_TIME = 0.5f;
    /// <summary>
    /// Horizontal off-screen distance of the skill name; its sign follows handedness.
    /// </summary>
    const float SKILL_POS_X = 1024.0f;
    const float SKILL_POS_Y = -64.0f;
    /// <summary>
    /// Also used as the 0.01 second delay before the face starts moving in FadeInFace.
    /// </summary>
    const float FLASH_SCALE_MIN = 0.01f;
    const float FLASH_SCALE_MAX = 1.5f;
    /// <summary>
    /// Set by the first instance's Start; cleared in OnDestroy and OnApplicationQuit.
    /// </summary>
    static IngameCutIn _Instance;

    [SerializeField]
    UITexture TopBackTexture;
    [SerializeField]
    UITexture BottomBackTexture;
    [SerializeField]
    UITexture FaceTexture;
    [SerializeField]
    UITexture SkillNameTexture;
    [SerializeField]
    UISprite TopBackFlashSprite;
    [SerializeField]
    UISprite BottomBackFlashSprite;

    /// <summary>
    /// Keeps Update idle until Start has finished setup.
    /// </summary>
    bool Initialized = false;

    bool _IsPlaying;
    public bool IsPlaying
    {
        get { return _IsPlaying; }
        private set { _IsPlaying = value; }
    }

    /// <summary>
    /// カットイン用の顔テクスチャ
    /// </summary>
    Texture[] FaceTextureArray;
    /// <summary>
    /// 幻操術テクスチャ
    /// </summary>
    Texture[] SkillTextureArray;

    public static IngameCutIn Instance
    {
        get { return _Instance; }
        private set { _Instance = value; }
    }

    /// <summary>
    /// シングルプレイ時にGUIの表示を切り替えるオブジェクト
    /// </summary>
    [SerializeField]
    GameObject JoinMember;
    /// <summary>
    /// ハンドネス状態切り替え検知用
    /// </summary>
    HandednessType PrevHandednessType;
    /// <summary>
    /// 現在の部屋状態
    /// </summary>
    bool _IsInroom;
    /// <summary>
    /// フェード進行度
    /// </summary>
    float FaceProgress;
    /// <summary>
    /// Skill-name slide progress on the same scale as FaceProgress: 0 to 0.5 on fade in, 0.5 to 1
    /// on fade out.
    /// </summary>
    float SkillProgress;

    /// <summary>
    /// Writes _HOfs as ±1 plus ∓2 times FaceProgress; when right-handed, 0.45 gives -0.1 and 1
    /// gives +1, and left-handed mirrors these. Does nothing while no draw call or dynamic material
    /// exists.
    /// </summary>
    void SwitchPosition()
    {
        if (FaceTexture.drawCall != null && FaceTexture.drawCall.dynamicMaterial != null)
            FaceTexture.drawCall.dynamicMaterial.SetFloat("_HOfs", (Config.handedness == HandednessType.RIGHT ? -1 : 1) + ((Config.handedness == HandednessType.RIGHT ? 2 : -2) * FaceProgress));
    }

    /// <summary>
    /// The index selects slot 0 to 2 of the arrays; a slot stays null while its load is pending or
    /// when that character is absent.
    /// </summary>
    public void Play(int _index)
    {
        if (IsPlaying)
        {
            return;
        }
        FaceTexture.material.mainTexture = FaceTextureArray[_index];
        SkillNameTexture.mainTexture = SkillTextureArray[_index];
        StartCoroutine("PlayAnimation");
    }

    /// <summary>
    /// Sets IsPlaying before the first yield so a second Play in the same frame returns early.
    /// </summary>
    IEnumerator PlayAnimation()
    {
        IsPlaying = true;
        yield return StartCoroutine(FadeIn());
        yield return new WaitForSeconds(STOP_TIME);
        yield return StartCoroutine(FadeOut());
        IsPlaying = false;
    }

    /// <summary>
    /// Waits only for the face and skill flags, so the flash can still be growing during the hold.
    /// </summary>
    IEnumerator FadeIn()
    {
        // N人協力プレイの表示を非表示
        if (_IsInroom)
        {
            JoinMember.SetActive(false);
        }

        // Resetting progress makes each run start from the off-screen side.
        FaceProgress = 0.0f;
        SkillProgress = 0.0f;

        var backTexture = BottomBackTexture.gameObject;
        backTexture.SetActive(true);
        var topTexture = TopBackTexture.gameObject;
        topTexture.SetActive(true);
        var faceTexture = FaceTexture.gameObject;
        faceTexture.SetActive(true);
        var skillTexture = SkillNameTexture.gameObject;
        skillTexture.SetActive(true);
        var topFlash = TopBackFlashSprite.gameObject;
        topFlash.SetActive(true);
        var bottomFlash = BottomBackFlashSprite.gameObject;
        bottomFlash.SetActive(true);

        var finishedFace = false;
        var finishedSkill = false;
        StartCoroutine(FadeInFace(() =>
        {
            finishedFace = true;
        }));

        StartCoroutine(FadeInSkill(() =>
        {
            finishedSkill = true;
        }));

        StartCoroutine(FadeInFlash());

        while (!finishedFace || !finishedSkill)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Moves FaceProgress from 0 to 0.45, then snaps to exactly 0.45 because the last step can
    /// overshoot; at 60 fps each step adds about 0.083, reaching 0.5 after six frames.
    /// </summary>
    IEnumerator FadeInFace(System.Action _callBack)
    {
        yield return new WaitForSeconds(FLASH_SCALE_MIN);
        FaceProgress = 0.0f;
        while (FaceProgress < 0.45f)
        {
            if (FaceTexture.drawCall.dynamicMaterial != null)
            {
                FaceTexture.drawCall.dynamicMaterial.SetFloat("_HOfs", (Config.handedness == HandednessType.RIGHT ? -1 : 1) + ((Config.handedness == HandednessType.RIGHT ? 2 : -2) * FaceProgress));
            }
            FaceProgress += Time.deltaTime * Flash_speed * 0.2f;
            yield return null;
        }
        FaceProgress = 0.45f;
        SwitchPosition();
        _callBack();
    }

    /// <summary>
    /// With right-handed play x runs -1024 + 2048 × progress, so it reaches the centre at progress
    /// 0.5 and is then set to exactly 0.
    /// </summary>
    IEnumerator FadeInSkill(System.Action _callBack)
    {
        SkillProgress = 0.0f;
        while (SkillProgress < 0.5f)
        {
            SkillNameTexture.transform.localPosition = new Vector3(SKILL_POS_X * (Config.handedness == HandednessType.RIGHT ? -1 : 1) + ((Config.handedness == HandednessType.RIGHT ? 2 : -2) * (SKILL_POS_X * SkillProgress)), SKILL_POS_Y, 0.0f);
            SkillProgress += Time.deltaTime * Flash_speed * 0.2f;
            yield return null;
        }
        SkillNameTexture.transform.localPosition = new Vector3(0, SKILL_POS_Y, 0.0f);
        _callBack();
    }

    /// <summary>
    /// Grows both sprites together from their current x scale, which Start or FadeOut left at the
    /// minimum; at 60 fps the scale goes 0.01, 0.43, 0.84, 1.26, 1.68, and the overshoot is clamped
    /// to 1.5, which ends the loop.
    /// </summary>
    IEnumerator FadeInFlash()
    {
        yield return new WaitForSeconds(0.1f);
        while (TopBackFlashSprite.transform.localScale.x < FLASH_SCALE_MAX)
        {
            float _scl = TopBackFlashSprite.transform.localScale.x + (Time.deltaTime * Flash_speed);
            TopBackFlashSprite.transform.localScale = BottomBackFlashSprite.transform.localScale = new Vector3(_scl, _scl, 1f);
            yield return null;
            if (TopBackFlashSprite.transform.localScale.x > FLASH_SCALE_MAX)
            {
                TopBackFlashSprite.transform.localScale = BottomBackFlashSprite.transform.localScale = new Vector3(FLASH_SCALE_MAX, FLASH_SCALE_MAX, 1f);
            }
        }
    }

    /// <summary>
    /// Continues both progress values from where fade in left them up to 1, then hides everything
    /// and restores JoinMember.
    /// </summary>
    IEnumerator FadeOut()
    {
        var finishedFace = false;
        var finishedSkill = false;
        StartCoroutine(FadeOutFace(() =>
        {
            finishedFace = true;
        }));

        StartCoroutine(FadeOutSkill(() =>
        {
            finishedSkill = true;
        }));

        while (!finishedFace || !finishedSkill)
        {
            yield return null;
        }

        // Resetting the flash scale lets the next FadeInFlash grow from the minimum again.
        BottomBackFlashSprite.transform.localScale = TopBackFlashSprite.transform.localScale = new Vector3(FLASH_SCALE_MIN, FLASH_SCALE_MIN, 1f);
        BottomBackTexture.gameObject.SetActive(false);
        TopBackTexture.gameObject.SetActive(false);
        FaceTexture.gameObject.SetActive(false);
        SkillNameTexture.gameObject.SetActive(false);
        TopBackFlashSprite.gameObject.SetActive(false);
        BottomBackFlashSprite.gameObject.SetActive(false);

        FaceProgress = 0.0f;
        SkillProgress = 0.0f;

        // N人協力プレイの表示を表示
        if (_IsInroom)
        {
            JoinMember.SetActive(true);
        }
    }

    /// <summary>
    /// Runs FaceProgress on from 0.45 to 1, so _HOfs ends at the opposite sign from where fade in
    /// began.
    /// </summary>
    IEnumerator FadeOutFace(System.Action _callBack)
    {
        while (FaceProgress < 1.0f)
        {
            if (FaceTexture.drawCall.dynamicMaterial != null)
            {
                FaceTexture.drawCall.dynamicMaterial.SetFloat("_HOfs", (Config.handedness == HandednessType.RIGHT ? -1 : 1) + ((Config.handedness == HandednessType.RIGHT ? 2 : -2) * FaceProgress));
            }
            FaceProgress += Time.deltaTime * Flash_speed * 0.2f;
            yield return null;
        }
        FaceProgress = 1f;
        SwitchPosition();
        _callBack();
    }

    /// <summary>
    /// From 0.5 to 1 the skill name leaves through the side opposite its entry; the final line puts
    /// it back at the entry position for the next run.
    /// </summary>
    IEnumerator FadeOutSkill(System.Action _callBack)
    {
        while (SkillProgress < 1.0f)
        {
            SkillNameTexture.transform.localPosition = new Vector3(SKILL_POS_X * (Config.handedness == HandednessType.RIGHT ? -1 : 1) + ((Config.handedness == HandednessType.RIGHT ? 2 : -2) * (SKILL_POS_X * SkillProgress)), SKILL_POS_Y, 0.0f);
            SkillProgress += Time.deltaTime * Flash_speed * 0.2f;
            yield return null;
        }
        SkillNameTexture.transform.localPosition = new Vector3(SKILL_POS_X * (Config.handedness == HandednessType.RIGHT ? -1 : 1), SKILL_POS_Y, 0.0f);
        _callBack();
    }

    /// <summary>
    /// Starts up to six loads and returns at once; each callback casts the asset to Texture and
    /// writes its slot, so slots fill whenever loads complete.
    /// </summary>
    IEnumerator LoadTexture()
    {
        if (GameManager.CharaParam.majin1 != null)
        {
            StartCoroutine(AssetBundleManager.LoadAsset(Majin.GetGenieCutInTexturePath(GameManager.CharaParam.majin1.majin_id), (Object obj) =>
            {
                FaceTextureArray[0] = (Texture)obj;
            }));
            StartCoroutine(AssetBundleManager.LoadAsset(Majin.GetGenieSkillTexturePath(GameManager.CharaParam.majin1.majin_id), (Object obj) =>
            {
                SkillTextureArray[0] = (Texture)obj;
            }));
        }

        if (GameManager.CharaParam.majin2 != null)
        {
            StartCoroutine(AssetBundleManager.LoadAsset(Majin.GetGenieCutInTexturePath(GameManager.CharaParam.majin2.majin_id), (Object obj) =>
            {
                FaceTextureArray[1] = (Texture)obj;
            }));
            StartCoroutine(AssetBundleManager.LoadAsset(Majin.GetGenieSkillTexturePath(GameManager.CharaParam.majin2.majin_id), (Object obj) =>
            {
                SkillTextureArray[1] = (Texture)obj;
            }));
        }

        if (GameManager.CharaParam.majin3 != null)
        {
            StartCoroutine(AssetBundleManager.LoadAsset(Majin.GetGenieCutInTexturePath(GameManager.CharaParam.majin3.majin_id), (Object obj) =>
            {
                FaceTextureArray[2] = (Texture)obj;
            }));
            StartCoroutine(AssetBundleManager.LoadAsset(Majin.GetGenieSkillTexturePath(GameManager.CharaParam.majin3.majin_id), (Object obj) =>
            {
                SkillTextureArray[2] = (Texture)obj;
            }));
        }
        yield break;
    }

    /// <summary>
    /// A later duplicate destroys its own GameObject and skips setup, leaving the first instance in
    /// place.
    /// </summary>
    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Object.Destroy(gameObject);
            return;
        }

        FaceTextureArray = new Texture[3];
        SkillTextureArray = new Texture[3];

        FaceTexture.transform.localPosition = new Vector3(0, 0.0f, 0.0f);
        // Places the skill name off-screen on the handedness side that FadeInSkill starts from.
        SkillNameTexture.transform.localPosition = new Vector3(SKILL_POS_X * (Config.handedness == HandednessType.RIGHT ? -1 : 1), SKILL_POS_Y, 0.0f);
        BottomBackFlashSprite.transform.localScale = TopBackFlashSprite.transform.localScale = new Vector3(FLASH_SCALE_MIN, FLASH_SCALE_MIN, 1f);
        BottomBackTexture.gameObject.SetActive(false);
        TopBackTexture.gameObject.SetActive(false);
        FaceTexture.gameObject.SetActive(false);
        SkillNameTexture.gameObject.SetActive(false);
        TopBackFlashSprite.gameObject.SetActive(false);
        BottomBackFlashSprite.gameObject.SetActive(false);

        // Copying the material means changes to its mainTexture in Play affect only this face
        // image, not the shared asset.
        FaceTexture.material = new Material(FaceTexture.material);
        StartCoroutine(LoadTexture());

        IsPlaying = false;

        Initialized = true;
    }

    /// <summary>
    /// _IsInroom is only set to true here. PrevHandednessType starts at the enum default, so the
    /// first Update after Start can call SwitchPosition; that call moves only the face, not the
    /// skill name.
    /// </summary>
    void Update()
    {
        if (!Initialized)
        {
            return;
        }

        if (NetWorkManager.Instance.IsInRoom)
        {
            _IsInroom = true;
        }

        if (Config.handedness != PrevHandednessType)
        {
            PrevHandednessType = Config.handedness;
            SwitchPosition();
        }
    }

    void OnDestroy()
    {
        // Clears the static only when it points to this object, so a destroyed duplicate leaves
        // the live instance registered.
        if (Instance == this)
        {
            Instance = null;
        }
        FaceTextureArray = null;
        SkillTextureArray = null;
    }

    /// <summary>
    /// Clears the static regardless of which object holds it.
    /// </summary>
    void OnApplicationQuit()
    {
        Instance = null;
    }
}
