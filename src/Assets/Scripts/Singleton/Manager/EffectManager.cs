/*
 * Loads a fixed list of effect prefabs from an asset bundle, stores them in an array indexed by
 * EffectNo, and spawns instances of them. StartLoading runs SetEffectList, which fills the name
 * list and PathDic and then starts the DataLoad coroutine. DataLoad has AssetBundleManager fill
 * loadDataList, waits for it to go idle, and then DataSet matches loaded objects to names by
 * position. Every Create and Create2D overload ends in the full Create, which instantiates,
 * parents, places, sets layers and, for non-looping effects, attaches an ActorEffect timer. Update
 * spawns throttled touch effects once FinishLoading is set, and the fever helpers keep one
 * banner/effect pair in static fields.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// エフェクトマネージャー.
/// </summary>
public class EffectManager : SingletonBehaviourBase<EffectManager>
{
    /// <summary>エフェクト作成時の初期レイヤー.</summary>
    public const string EffectDefaultLayer = "GAME3D";

    /// <summary>エフェクト作成間隔.</summary>
    public const float TouchTime = 0.10f;

    /// <summary>エフェクト作成間隔計測用.</summary>
    float touchTimer = 0f;

    /// <summary>
    /// Cached result of the CenterTrans lookup; it stays null until UIManager and its HUDCamera
    /// exist.
    /// </summary>
    Transform _CenterTrans;
    Transform CenterTrans
    {
        get
        {
            // The lookup is retried on each access while the cache is null, so it starts working
            // once the HUD camera appears.
            if (_CenterTrans == null && UIManager.Instance != null && UIManager.Instance.HUDCamera != null)
            {
                _CenterTrans = UIManager.Instance.HUDCamera.transform.FindChild("Center");
            }
            return _CenterTrans;
        }
    }

    /// <summary>フィーバー用エフェクトのGameObject.</summary>
    static GameObject feverObject = null;

    /// <summary>フィーバー用エフェクトのGameObject.</summary>
    static GameObject feverEffectObject = null;

    /// <summary>
    /// Filled only by DataSet, never from the inspector; slot i holds the prefab for EffectNo i, or
    /// null if no loaded object matched that name.
    /// </summary>
    [NonSerialized] public GameObject[] effectPrefabs = null;
    /// <summary>
    /// Used only by the positioned Create2D, which looks it up by hierarchy path when it has not
    /// been assigned in the inspector.
    /// </summary>
    [SerializeField] Transform center = null;
    /// <summary>エフェクトのデータリスト.</summary>
    private List<string> effectDataList = new List<string>();
	
	// ロードしたエフェクトのオブジェクト.
	private List<UnityEngine.Object> loadDataList = new List<UnityEngine.Object>();

    /// <summary>エフェクトのファイルパス.</summary>
    private Dictionary<string, string> PathDic;

    /// <summary>エフェクト読み込み後の初期化が終わっているか.</summary>
    private bool _FinishLoading;
    /// <summary>
    /// Set to false when SetEffectList starts and to true by DataLoad; Update spawns no touch
    /// effects until it is true.
    /// </summary>
    public bool FinishLoading
    {
        get { return _FinishLoading; }
        set { _FinishLoading = value; }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
    }

    public void StartLoading()
    {
        StartCoroutine(Loading());
    }

    /// <summary>
    /// SetEffectList starts the real load as a separate coroutine, so this ends at once; callers
    /// must poll FinishLoading rather than wait on this coroutine.
    /// </summary>
    public IEnumerator Loading()
    {
        SetEffectList();

        yield break;
    }

    void Update()
    {
        bool isTouch = false;
        Vector3 touchPos = Vector3.zero;

        #region check input
        // Touch is read only after loading, because Create indexes effectPrefabs.
        if (Input.touchCount > 0 && FinishLoading)
        {
            // 最後に動かした指の座標.
            isTouch = true;
            // Takes the last entry in the touch array and shifts it so the screen centre is the
            // origin.
            touchPos = Input.touches[Input.touchCount - 1].position - new Vector2(Screen.width / 2, Screen.height / 2);

            // 解像度に対する補正をかけている.
            float screenAspect = (float)Screen.width / (float)Screen.height;
            // Both axes end up scaled by 1136 / Screen.height, because (1136 / width) * (width /
            // height) reduces to that; at 1920x1080, a touch at the top-right corner gives the
            // offset (960, 540), which becomes about (1009.8, 568).
            touchPos.x *= (1136f / Screen.width) * screenAspect;
            touchPos.y *= (1136f / Screen.height);
        }
        #endregion
        // タッチしていたら.
        if (isTouch && CenterTrans && !GameManager.IsInGame)
        {
            // タッチエフェクトを生成できるか.
            if ((touchTimer -= Time.deltaTime) <= 0f)
            {
                // The effect sits in the plane of CenterTrans; the local z is forced to zero.
                touchPos.z = 0f;
                // The last argument, false, makes it non-looping, so Create gives it an
                // ActorEffect timer.
                Create(EffectNo.ef_touch, CenterTrans, touchPos, "SYSTEM", false);
                // The timer is reset rather than carried over, so touch effects appear at most
                // once per 0.10 s; the first touch spawns at once because the timer starts at 0.
                touchTimer = TouchTime;
            }
        }
    }

    /// <summary>
    /// 指定したTransformとそれ以下のすべてのゲームオブジェクトのレイヤーを変更.
    /// </summary>
    public static void ChangeLayersRecursively(Transform _transform, string _name)
    {
        // Every node in the hierarchy gets the named layer; each child is set in the loop and set
        // again at the top of its own recursive call.
        _transform.gameObject.layer = LayerMask.NameToLayer(_name);
        foreach (Transform child in _transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer(_name);
            ChangeLayersRecursively(child, _name);
        }
    }

    /// <summary>
    /// エフェクトを生成.
    /// </summary>
    /// <param name="no">エフェクト番号.</param>
    /// <param name="parent">親のTransform.</param>
    /// <param name="pos">ポジション.</param>
    /// <param name="rot">回転軸.</param>
    /// <param name="layer">初期レイヤー.</param>
    /// <returns>エフェクトのGameObject.</returns>
    public static GameObject Create(EffectNo no, Transform parent, Vector3 pos, Quaternion rot, string layer = EffectDefaultLayer, bool isLoop = false)
    {
        // Numbers outside 0..137 are rejected before the prefab array is touched; numbers inside
        // that range are also checked against the actual array length below.
        if ((int)no < 0 || (int)no > 137)
        {
            Debug.LogError("エフェクト番号がおかしい : " + no);
            return null;
        }

        // インスタンスが存在しているか.
        if (Instance != null)
        {
            if (Instance.effectPrefabs.Length <= (int)no)
            {
                Debug.LogError("エフェクトの登録がされてない : " + no);
                return null;
            }

            // 生成時のみ画面外に配置.
            Instance.effectPrefabs[(int)no].transform.localPosition = new Vector3(0f, 9999f, 0f);
            // The prefab asset itself was just moved to y = 9999, so the clone starts far away and
            // only reaches its real spot once it is reparented and repositioned below.
            GameObject _effectObj = (GameObject)Instantiate(SingletonBehaviourBase<EffectManager>.Instance.effectPrefabs[(int)no]);

            if (_effectObj != null)
            {
                // 各パラメータを調整.
                Transform _effectTrans = _effectObj.transform;
                // Callers that pass no parent, including Create2D without a position, get the game
                // world transform as parent.
                if (parent == null)
                {
                    parent = GameManager.worldTrans;
                }
                // Assigning parent keeps the world position, so localPosition and localRotation
                // are set after it to make pos and rot relative to the new parent.
                _effectTrans.parent = parent;
                _effectTrans.localPosition = pos;
                _effectTrans.localRotation = rot;

                // Create2D passes a null layer by default, so its effects keep the layers stored
                // in the prefab.
                if (!string.IsNullOrEmpty(layer))
                {
                    ChangeLayersRecursively(_effectTrans, layer);
                }

                // Only the root object's ParticleSystem is checked; a non-looping effect whose
                // root has none gets no ActorEffect timer.
                if (!isLoop)
                {
                    var particle = _effectObj.GetComponent<ParticleSystem>();
                    if (particle != null)
                    {
                        // The particle system's duration becomes the ActorEffect's timer.
                        float timer = particle.duration;
                        var ae = _effectObj.AddComponent<ActorEffect>();
                        if (ae != null)
                        {
                            ae.timer = timer;
                        }
                    }
                }
            }
            // Returns the clone, or null when Instantiate gave null.
            return _effectObj;
        }
        // Reached when there is no EffectManager instance; nothing is spawned.
        return null;
    }

    /// <summary>
    /// エフェクトを生成.
    /// </summary>
    /// <param name="no">エフェクト番号.</param>
    /// <param name="layer">初期レイヤー.</param>
    /// <returns>エフェクトのGameObject.</returns>
    public static GameObject Create(EffectNo no, string layer = EffectDefaultLayer, bool isLoop = false)
    {
        // Identity rotation, with the world transform as parent at its origin.
        return Create(no, null, Vector3.zero, Quaternion.Euler(Vector3.zero), layer, isLoop);
    }

    /// <summary>
    /// エフェクトを生成.
    /// </summary>
    /// <param name="no">エフェクト番号.</param>
    /// <param name="pos">ポジション.</param>
    /// <param name="layer">初期レイヤー.</param>
    /// <returns>エフェクトのGameObject.</returns>
    public static GameObject Create(EffectNo no, Vector3 pos, string layer = EffectDefaultLayer, bool isLoop = false)
    {
        // pos is local to the world transform because the parent is null.
        return Create(no, null, pos, Quaternion.Euler(Vector3.zero), layer, isLoop);
    }

    /// <summary>
    /// エフェクトを生成.
    /// </summary>
    /// <param name="no">エフェクト番号.</param>
    /// <param name="parent">親のTransform.</param>
    /// <param name="layer">初期レイヤー.</param>
    /// <returns>エフェクトのGameObject.</returns>
    public static GameObject Create(EffectNo no, Transform parent, string layer = EffectDefaultLayer, bool isLoop = false)
    {
        return Create(no, parent, Vector3.zero, Quaternion.Euler(Vector3.zero), layer, isLoop);
    }

    /// <summary>
    /// エフェクトを生成.
    /// </summary>
    /// <param name="no">エフェクト番号.</param>
    /// <param name="parent">親のTransform.</param>
    /// <param name="pos">ポジション.</param>
    /// <param name="layer">初期レイヤー.</param>
    /// <returns>エフェクトのGameObject.</returns>
    public static GameObject Create(EffectNo no, Transform parent, Vector3 pos, string layer = EffectDefaultLayer, bool isLoop = false)
    {
        return Create(no, parent, pos, Quaternion.Euler(Vector3.zero), layer,isLoop);
    }

    /// <summary>
    /// 2Dエフェクトを生成.
    /// </summary>
    /// <param name="no">エフェクト番号.</param>
    /// <param name="layer">初期レイヤー.</param>
    /// <returns>エフェクトのGameObject.</returns>
    public static GameObject Create2D(EffectNo no, string layer = null, bool isLoop = false)
    {
        // Despite the 2D name, this uses the world transform as parent, not the HUD centre; only
        // the layer default differs from the 3D overload.
        return Create(no, null, Vector3.zero, Quaternion.Euler(Vector3.zero), layer, isLoop);
    }

    /// <summary>
    /// 2Dエフェクトを生成.
    /// </summary>
    /// <param name="no">エフェクト番号.</param>
    /// <param name="pos">ポジション.</param>
    /// <param name="layer">初期レイヤー.</param>
    /// <returns>エフェクトのGameObject.</returns>
    public static GameObject Create2D(EffectNo no, Vector3 pos, string layer = null, bool isLoop = false)
    {
        if (SingletonBehaviourBase<EffectManager>.Instance.center == null)
        {
            // Caches the "HUDCamera/Center" transform in the serialized field so later calls skip
            // the scene search.
            SingletonBehaviourBase<EffectManager>.Instance.center = GameObject.Find("HUDCamera/Center").transform;
        }
        // pos is local to the HUD centre, for example (0, -390, 0) for the fever banner.
        return Create(no, SingletonBehaviourBase<EffectManager>.Instance.center, pos, Quaternion.Euler(Vector3.zero), layer, isLoop);
    }

    /// <summary>
    /// 指定されたエフェクトプレハブを返す.
    /// </summary>
    public static GameObject GetPrfab(EffectNo no)
    {
        // Indexes the array directly, without the range and length checks that Create makes, so it
        // is only valid after DataSet has run.
        return SingletonBehaviourBase<EffectManager>.Instance.effectPrefabs[(int)no];
    }

    /// <summary>
    /// エフェクトのリストの設定.
    /// </summary>
    private void SetEffectList()
    {
        FinishLoading = false;
        // The position of each name in this list becomes its index in effectPrefabs, which Create
        // reads as (int)EffectNo; inserting, removing or reordering an entry shifts every later
        // effect to a different EffectNo.
        effectDataList.Clear();

        // エフェクトのデータ.
        effectDataList.Add("arrow.prefab");
        effectDataList.Add("lock_on.prefab");
        effectDataList.Add("LifeBar.prefab");
        effectDataList.Add("grana_S.prefab");
        effectDataList.Add("grana_M.prefab");
        effectDataList.Add("grana_L.prefab");
        effectDataList.Add("ef_hit.prefab");
        effectDataList.Add("ef_hit_combo.prefab");
        effectDataList.Add("ef_hit_critical.prefab");
        effectDataList.Add("ef_smoke1a.prefab");
        effectDataList.Add("ef_smoke1b.prefab");
        effectDataList.Add("ef_smoke1c.prefab");
        effectDataList.Add("ef_smoke1d.prefab");
        effectDataList.Add("ef_smoke2.prefab");
        effectDataList.Add("ef_ene_born1.prefab");
        effectDataList.Add("ef_ene_deth1.prefab");
        effectDataList.Add("ef_feaver.prefab");
        effectDataList.Add("ef_attack.prefab");
        effectDataList.Add("ef_attack_rotation.prefab");
        effectDataList.Add("itemBag.prefab");
        effectDataList.Add("warning.prefab");
        effectDataList.Add("questclear.prefab");
        effectDataList.Add("danger.prefab");
        effectDataList.Add("ef_hit_p.prefab");
        effectDataList.Add("ef_ene_sheep.prefab");
        effectDataList.Add("ef_atk_UP.prefab");
        effectDataList.Add("ef_def_UP.prefab");
        effectDataList.Add("ef_poison1.prefab");
        effectDataList.Add("ef_silence1.prefab");
        effectDataList.Add("ef_darkness.prefab");
        effectDataList.Add("ef_charm.prefab");
        effectDataList.Add("ef_rage.prefab");
        effectDataList.Add("ef_tire.prefab");
        effectDataList.Add("ef_skill.prefab");
        effectDataList.Add("ef_skill_bow3.prefab");
        effectDataList.Add("ef_skill_hammer1.prefab");
        effectDataList.Add("danger_icon.prefab");
        effectDataList.Add("ef_ene_bat.prefab");
        effectDataList.Add("ef_attack_beat.prefab");
        

		effectDataList.Add("ef_beat1.prefab");
		effectDataList.Add("ef_bullet1.prefab");
		effectDataList.Add("ef_skill_sword1.prefab");
		effectDataList.Add("ef_attack_thrust.prefab");
		effectDataList.Add("ef_atk_bow1.prefab");
		effectDataList.Add("ef_muzzle.prefab");
		effectDataList.Add("ef_skill_ax1a.prefab");
		effectDataList.Add("ef_skill_ax1b.prefab");
		effectDataList.Add("ef_skill_gun1.prefab");
		effectDataList.Add("ef_skill_bow1a.prefab");
		effectDataList.Add("ef_skill_fist1a.prefab");
		effectDataList.Add("ef_skill_fist1b.prefab");
		effectDataList.Add("chikuwa.prefab");
		effectDataList.Add("ef_skill_bow1b.prefab");
		effectDataList.Add("ef_change.prefab");
		effectDataList.Add("ef_cloak_change.prefab");
		
		effectDataList.Add("ef_touch.prefab");
        effectDataList.Add("damage_0.prefab");
        effectDataList.Add("damage_1.prefab");
        effectDataList.Add("damage_2.prefab");
        effectDataList.Add("damage_3.prefab");
        effectDataList.Add("damage_4.prefab");
        effectDataList.Add("damage_5.prefab");
        effectDataList.Add("damage_6.prefab");
        effectDataList.Add("damage_7.prefab");
        effectDataList.Add("damage_8.prefab");
        effectDataList.Add("damage_9.prefab");
        effectDataList.Add("life_bar.prefab");

		effectDataList.Add("ef_skill_sword2.prefab");
		effectDataList.Add("ef_skill_sword3a.prefab");
		effectDataList.Add("ef_skill_sword3b.prefab");
		effectDataList.Add("ef_skill_ax2a.prefab");
		effectDataList.Add("ef_skill_gun2a.prefab");
		effectDataList.Add("ef_skill_gun2b.prefab");
		effectDataList.Add("ef_skill_gun3a.prefab");
		effectDataList.Add("ef_skill_gun3b.prefab");
		effectDataList.Add("ef_skill_fist3a.prefab");
		effectDataList.Add("ef_skill_fist3b.prefab");
		effectDataList.Add("ef_skill_fist3c.prefab");
		effectDataList.Add("ef_skill_bow2.prefab");
		effectDataList.Add("ef_skill_bow2_2.prefab");
		effectDataList.Add("ef_skill_fist2.prefab");
		effectDataList.Add("ef_get_heart.prefab");
		effectDataList.Add("ef_all_UP.prefab");
		effectDataList.Add("ef_skill_sword1_2.prefab");
		effectDataList.Add("ef_skill_sword2_2.prefab");
		effectDataList.Add("ef_skill_ax1a_2.prefab");
		effectDataList.Add("ef_skill_ax3a.prefab");
		effectDataList.Add("ef_skill_ax3b.prefab");
		effectDataList.Add("ef_skill_ax3a_2.prefab");
		effectDataList.Add("ef_skill_ax3b_2.prefab");
		effectDataList.Add("ef_skill_gun1_2.prefab");
		effectDataList.Add("ef_skill_gun2b_2.prefab");
		effectDataList.Add("ef_skill_bow1a_2.prefab");
		effectDataList.Add("ef_skill_bow1b_2.prefab");
		effectDataList.Add("ef_skill_bow3_2.prefab");
		effectDataList.Add("ef_skill_fist1a_2.prefab");
		effectDataList.Add("ef_skill_fist1b_2.prefab");
		effectDataList.Add("ef_skill_fist3c_2.prefab");
		effectDataList.Add("ef_skill_hammer1_2.prefab");
		effectDataList.Add("ef_skill_hammer3.prefab");
		effectDataList.Add("ef_skill_hammer3_2.prefab");
		effectDataList.Add("ef_smokeChimney.prefab");
		effectDataList.Add("ef_cloak_change2.prefab");
		effectDataList.Add("ef_thunder.prefab");
		effectDataList.Add("ef_fire.prefab");
		effectDataList.Add("ef_freeze.prefab");
		effectDataList.Add("icon_bye.prefab");
		effectDataList.Add("icon_hello.prefab");
		effectDataList.Add("icon_jokes.prefab");
		effectDataList.Add("icon_sorry.prefab");
		effectDataList.Add("icon_thanks.prefab");
		effectDataList.Add("icon_run.prefab");
		effectDataList.Add("icon_ok.prefab");
		effectDataList.Add("ef_skill_fist2_2.prefab");
		effectDataList.Add("danger_icon2.prefab");
		effectDataList.Add("ef_ene_cactus2.prefab");
		effectDataList.Add("ef_ene_slug.prefab");
		effectDataList.Add("ef_ene_wolf.prefab");
		effectDataList.Add("ef_ene_lobster.prefab");
		effectDataList.Add("ef_ene_sandgolem1.prefab");
		effectDataList.Add("ef_ene_sandgolem2.prefab");
		effectDataList.Add("ef_ene_griffin1.prefab");
		effectDataList.Add("ef_ene_griffin2.prefab");
		effectDataList.Add("ef_ene_sheep_L.prefab");
		effectDataList.Add("ef_ene_wolf2.prefab");
		effectDataList.Add("danger_M.prefab");
		effectDataList.Add("danger_L.prefab");
		effectDataList.Add("danger_LL.prefab");
		effectDataList.Add("danger_longS.prefab");
		effectDataList.Add("danger_longM.prefab");
		effectDataList.Add("danger_longL.prefab");
		effectDataList.Add("itemBagRare.prefab");
		effectDataList.Add("HealHeart.prefab");
		effectDataList.Add("FractureHeartPot.prefab");
		effectDataList.Add("Star.prefab");
		effectDataList.Add("FractureStarPot.prefab");
		effectDataList.Add("fevertime.prefab");

        // 読み込むファイルのディレクトリ.
        PathDic = new Dictionary<string, string>();
        // Passed unchanged to AssetBundleManager.ObjectLoad together with the name list.
        PathDic.Add("Effect", "Effect");

        // Starts an asynchronous load; SetEffectList returns before any asset has arrived.
        EffectLoad();
    }

    /// <summary>
    /// エフェクト読み込みの呼び出し.
    /// </summary>
    public void EffectLoad()
    {
        StartCoroutine(DataLoad());
    }

    /// <summary>
    /// エフェクト読み込みの管理.
    /// </summary>
    public IEnumerator DataLoad()
    {
        List<string> dataList = new List<string>();
        // Requests the single "Effect" entry, which is looked up in PathDic.
        dataList.Add("Effect");

        yield return StartCoroutine(LoadData(dataList));

        // Polls once per frame until AssetBundleManager reports it is idle, and only then marks
        // loading as finished.
        while (AssetBundleManager.NowLoading)
        {
            yield return null;
        }
        // 初期化を終わらせる.
        FinishLoading = true;

        // エフェクトのプレハブをセット.
        DataSet();
    }

    /// <summary>
    /// 読み込みデータをセット.
    /// </summary>
    private void DataSet()
    {
        // The array is sized to the name list, so any missing asset leaves a null slot and later
        // indices do not shift.
        GameObject[] assets = new GameObject[effectDataList.Count];

        int count = 0;
        foreach (var effectName in effectDataList)
        {
            GameObject gobj = null;
			// Compares each name without its extension, for example "ef_touch.prefab" becomes
			// "ef_touch", against the object names, skipping null entries; the first match wins,
			// so if two loaded objects share a name, the earlier one is used.
			for (int i = 0; i < loadDataList.Count; i++) {
				if (loadDataList [i] == null) {
					continue;
				}
				if( Path.GetFileNameWithoutExtension( effectName ) == loadDataList[i].name ) 
				{
					// An object with a matching name that is not a GameObject still leaves a null
					// slot.
					gobj = loadDataList [i] as GameObject;
					break;
				}
			}
            assets[count] = gobj;
            count++;
        }
        // The array is replaced as a whole, so earlier references to the old array are not
        // updated.
        effectPrefabs = assets;
    }
	
	/// <summary>
	/// エフェクトの読み込み.
	/// </summary>
	public void Load(List<string> _nameList)
	{
		// Shares loadDataList with DataLoad, and LoadData clears that list, so running this while
		// DataLoad is in progress changes what DataSet finds.
		StartCoroutine(LoadData(_nameList));
	}

	/// <summary>
	/// データ読み込み.
	/// </summary>
	IEnumerator LoadData(List<string> _nameList)
	{
		// Clearing first means DataSet sees only the objects from this load.
		loadDataList.Clear();
		
		// Waits for any running bundle load to finish before starting a new one.
		while( AssetBundleManager.NowLoading ) { yield return null; }

		yield return StartCoroutine(AssetBundleManager.Instance.ObjectLoad(_nameList, PathDic, loadDataList));
	}

    /// <summary>
    /// フィーバー開始通知のエフェクト生成.
    /// </summary>
    public static void CreateFeverTime(Transform t)
    {
        // エフェクトを生成する前に削除
        DestroyFeverTime();

        // The banner is placed under the HUD centre, 390 units below it, on the "MENU" layer; it
        // is non-looping, so it gets the particle duration timer if its root has a ParticleSystem.
        feverObject = EffectManager.Create2D(EffectNo.FeverTime, new Vector3(0, -390, 0), "MENU");
        // The fever effect follows the given transform t and uses the default 3D layer.
        feverEffectObject = EffectManager.Create(EffectNo.ef_feaver, t, EffectManager.EffectDefaultLayer);
        if (feverEffectObject != null)
        {
            // An infinite timer replaces the particle-duration timer, so this effect stays until
            // DestroyFeverTime removes it.
            feverEffectObject.GetComponent<ActorEffect>().timer = float.PositiveInfinity;
        }
    }

    /// <summary>
    /// フィーバー終了通知のエフェクト削除.
    /// </summary>
    public static void DestroyFeverTime()
    {
        // Each static reference is destroyed and cleared on its own, so calling this twice, or
        // with only one object alive, does nothing extra.
        if (feverEffectObject != null)
        {
            GameObject.Destroy(feverEffectObject);
            feverEffectObject = null;
        }

        if (feverObject != null)
        {
            GameObject.Destroy(feverObject);
            feverObject = null;
        }
    }
}
