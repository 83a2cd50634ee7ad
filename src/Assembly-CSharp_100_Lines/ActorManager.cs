/*
 * Keeps actor prefabs and live actor instances for the game. Loading builds a two-way map between
 * actor names and file keys. LoadActor queues names, each Update hands the queue to
 * AssetBundleManager, and LoadActorCallback stores each returned prefab in the shared
 * ActorPrefabData entries. CreateActor builds instances from those prefabs and registers them in
 * static per-type lists; the destroy, count and search methods work on those same lists. Loading
 * (through Initialize) must run before any actor is registered or listed, because the lists do not
 * exist until then.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// アクターマネージャクラス
/// </summary>
public class ActorManager : SingletonBehaviourBase<ActorManager> {

    // キャラクタ一覧
    static private List<ZALNETOR_Actor>[] actorList;         // キャラクターのリスト

    /// <summary>
    /// Set by the load callback in Loading; GetData returns it.
    /// </summary>
    private SO_ActorPrefabModel loadedActorPrefabModel;

    /// <summary>
    /// Set to true at the end of Loading, once both name/key maps are filled.
    /// </summary>
    bool _FinishLoading = false;
    /// <summary>
    /// Release maps each value to a range of integer keys in actorPrefabList; All clears every
    /// entry.
    /// </summary>
    public enum ActorReleaseType {
        Player,     //プレイヤー
        Enemy,      //顔アバター
        Bullet,     //弾データ
        NPC,        //NPC
        TreasureChest,     //宝箱
        All,   
    };
    /// <summary>
    /// updateCounter goes up once per Update. CreateActor copies it into enterCounter when it plays
    /// the enemy-appearance sound, so that sound plays at most once per frame however many enemies
    /// are created.
    /// </summary>
    static int updateCounter = 0;
    static int enterCounter = 0;

    public bool FinishLoading {
        get { return _FinishLoading; }
        set { _FinishLoading = value; }
    }

    /// <summary>
    /// Builds six new lists, dropping anything registered before. Lists are indexed by
    /// (int)ActorType, so the types used with Register must have values 0 to 5.
    /// </summary>
    public static void Initialize(){
        actorList = new List<ZALNETOR_Actor>[6];
        for( int i = 0; i < 6; i ++ ){
            actorList[ i ] = new List<ZALNETOR_Actor>();
        }
    }

	void Start () 
    {
	
	}


    public void StartLoading()
    {
        // Loading runs as a coroutine, so FinishLoading stays false for at least one frame after
        // this returns.
        StartCoroutine(Loading());
    }

    public static bool isInitialized = false;

    /// <summary>
    /// Each dictionary is the inverse of the other. Actor2PathDic turns queued names into file
    /// keys, and Path2ActorDic turns the keys given back in callbacks into names.
    /// </summary>
    static Dictionary<ActorName, string> Actor2PathDic = new Dictionary<ActorName, string>();
    static Dictionary<string, ActorName> Path2ActorDic = new Dictionary<string, ActorName>();
    /// <summary>
    /// Counts file keys handed to AssetBundleManager whose callback has not yet arrived.
    /// </summary>
    static int loadingCounter = 0;
    /// <summary>
    /// Names waiting for the next Update; LoadActor keeps them unique.
    /// </summary>
    static List<ActorName> loadRequestList = new List<ActorName>();

    public IEnumerator Loading()
    {
        Initialize();
        // The coroutine resumes only after the load enumerator finishes, so the callback has
        // already assigned the model when Reload runs.
        yield return AssetBundleManager.LoadAssetStart("SO_ActorPrefabModel", (loadobj) => { loadedActorPrefabModel = loadobj as SO_ActorPrefabModel; });

        loadedActorPrefabModel.Reload();
        Actor2PathDic.Clear();
        Path2ActorDic.Clear();
        var actorConvertList = loadedActorPrefabModel.GetKeyList();
        foreach (var i in actorConvertList) {
            var filename = loadedActorPrefabModel.GetPrefabPath((ActorName)i);
            // Slashes become underscores, e.g. "chara/player01" becomes "chara_player01". That
            // string is the key sent to AssetBundleManager and the key the callback looks up in
            // Path2ActorDic.
            filename = filename.Replace("/", "_");
            // Dictionary.Add throws if two actors give the same converted key; the Clear calls
            // above let Loading run more than once.
            Actor2PathDic.Add((ActorName)i, filename);
            Path2ActorDic.Add(filename, (ActorName)i);
        }
        FinishLoading = true;
        yield break;
    }

    void Update()
    {
        updateCounter++;
        // Drains the load queue every frame, so a LoadActor call is sent in the next Update at the
        // latest.
        StartLoad();
    }


    /// <summary>
    /// 
    /// Actor単位のロード処理
    /// 
    /// </summary>
    public static GameObject GetPrefab(ActorName actor)
    {
        // Returns null until the singleton instance exists.
        if (null == ActorManager.Instance)
        {
            return null;
        }
        
        // Looks up the entry in ModelManager's actor prefab data, keyed by the actor's integer
        // value; that is the same data that LoadActorCallback fills.
        if (ModelManager.GameDataModel.ActorPrefabModel.actorPrefabList.ContainsKey((int)actor))
        {
            ActorPrefabData actorPrefabData = ModelManager.GameDataModel.ActorPrefabModel.actorPrefabList[(int)actor];
            //アクター用のデータの中で
            //すでに生成されているものがあれば、

            //そのプレハブを返す。
            if (actorPrefabData.prefabObject != null)
            {
                // Moves the stored prefab's own local position to (0, 9999, 0) before handing it
                // out. CreateActor sets its own position on each instance.
                actorPrefabData.prefabObject.transform.localPosition = new Vector3(0f, 9999, 0f);
            }
            // Null when the entry exists but has not been loaded yet.
            return actorPrefabData.prefabObject;
        }
        return null;
    }

    /// <summary>
    /// ロードしておく。
    /// </summary>
    public static void LoadActor(ActorName actor)
    {
        // Names with no entry are ignored. Loaded names are skipped, and a name already in the
        // queue is not added twice. A name already sent to AssetBundleManager but not yet returned
        // can still be queued again.
        if (ModelManager.GameDataModel.ActorPrefabModel.actorPrefabList.ContainsKey((int)actor))
        {
            ActorPrefabData actorPrefabData = ModelManager.GameDataModel.ActorPrefabModel.actorPrefabList[(int)actor];
            if (actorPrefabData.prefabObject != null)
            {
                return;
            }
            if (!loadRequestList.Contains(actor))
            {
                loadRequestList.Add(actor);
            }
        }
    }

    void StartLoad()
    {
        if (loadRequestList.Count > 0) {
            var loadlist = new List<string>();
            foreach (var i in loadRequestList) {
                // Actor2PathDic is filled only by Loading, so queued names made before
                // FinishLoading is true make this indexer throw KeyNotFoundException.
                loadlist.Add(Actor2PathDic[i]);
            }
            // The counter goes up before the queue is cleared, so IsLoading stays true while the
            // work moves from the queue to the loader.
            loadingCounter += loadlist.Count;
            loadRequestList.Clear();

            StartCoroutine(LoadActorData(loadlist, LoadActorCallback));
        }
    }

    private IEnumerator LoadActorData(List<string> requestList, Action<string, AssetBundle> callback)
    {
        // AssetBundleManager gets a copy, and the caller's list is cleared.
        var loadlist = new List<string>(requestList);
        requestList.Clear();
        // Nothing waits on this call. Completion is known only through the callback, once for each
        // file key.
        AssetBundleManager.LoadAssetsStart(loadlist, callback);
        yield break;
    }

    static void LoadActorCallback(string file, AssetBundle bundle)
    {
        // file must be one of the converted keys built in Loading.
        ActorName actor = Path2ActorDic[file];
        if (ModelManager.GameDataModel.ActorPrefabModel.actorPrefabList.ContainsKey((int)actor))
        {
            ActorPrefabData actorPrefabData = ModelManager.GameDataModel.ActorPrefabModel.actorPrefabList[(int)actor];
            // Stores the bundle's main asset as the shared prefab. An asset that is not a
            // GameObject is stored as null.
            actorPrefabData.prefabObject = bundle.mainAsset as GameObject;
        }
        // The check stops the counter going below zero on extra callbacks.
        if (loadingCounter > 0)
        {
            loadingCounter --;
        }
    }

    public static bool IsLoading()
    {
        // True while a request is queued or still in flight.
        return (loadingCounter > 0) || (loadRequestList.Count > 0);
    }



    /// <summary>
    /// アクターのタイプ毎にプレハブを削除する
    /// </summary>
    public static void Release(ActorReleaseType type)
    {
        // Walks the shared prefab table and clears only the prefabObject references. The entries
        // stay, so a later LoadActor queues them again.
        Dictionary<int, ActorPrefabData>.Enumerator it = ModelManager.GameDataModel.ActorPrefabModel.actorPrefabList.GetEnumerator();
        switch (type)
        {
            case ActorReleaseType.Player:
                #region プレイヤー
                while (it.MoveNext())
                {
                    // Key ranges: Player up to 7, Enemy 8 to 126, Bullet 127 to 999, NPC 1000 to
                    // 1999, TreasureChest exactly 2000. Keys above 2000 are cleared only by All.
                    if (it.Current.Key <= 7)
                    {
                        it.Current.Value.prefabObject = null;
                    }
                }
                break;
            #endregion プレイヤー
            case ActorReleaseType.Enemy:
                #region 顔データ
                while (it.MoveNext())
                {
                    if (it.Current.Key > 7 && it.Current.Key <= 126)
                    {
                        it.Current.Value.prefabObject = null;
                    }
                }
                break;
            #endregion 顔データ
            case ActorReleaseType.Bullet:
                #region 弾データ
                while (it.MoveNext())
                {
                    if (it.Current.Key > 126 && it.Current.Key < 1000)
                    {
                        it.Current.Value.prefabObject = null;
                    }
                }
                break;
            #endregion 弾データ
            case ActorReleaseType.NPC:
                #region NPCデータ
                while (it.MoveNext())
                {
                    if (it.Current.Key >= 1000 && it.Current.Key < 2000)
                    {
                        it.Current.Value.prefabObject = null;
                    }
                }
                break;
            #endregion NPCデータ
            case ActorReleaseType.TreasureChest:
                #region 宝箱データ
                while (it.MoveNext())
                {
                    if (it.Current.Key == 2000)
                    {
                        it.Current.Value.prefabObject = null;
                    }
                }
                break;
            #endregion 宝箱データ

            case ActorReleaseType.All:
                while (it.MoveNext())
                {
                    it.Current.Value.prefabObject = null;
                }
                break;
        }


    }



    /// <summary>
    /// 
    /// キャラクタ単位の生成処理
    /// 
    /// </summary>
    public static ZALNETOR_Actor CreateActor(ActorName name, ActorType type, Transform parent = null, Vector3? pos = null, Quaternion? rot = null, float scale = 1f)
    {
        // Only prefabs loaded through LoadActor can be used. An unloaded name logs a warning and
        // returns null.
        GameObject prefab = GetPrefab(name);

        if (prefab == null)
        {
            Debug.LogWarning("CreateActor : プレハブが無い " + type + " " + name);
            return null;
        }

        GameObject actorRoot = Instantiate(prefab) as GameObject;
        if (actorRoot == null)
        {
            Debug.LogWarning("CreateActor : Instantiate失敗 " + type);
            return null;
        }

        // The object is inactive while it is parented and placed, then switched back on.
        actorRoot.SetActive(false);
        Transform trans = actorRoot.transform;
        if (parent == null)
        {
            parent = GameManager.worldTrans;
        }
        trans.parent = parent;
        // pos and rot are relative to the parent, which is GameManager.worldTrans when none is
        // given.
        trans.localPosition = pos.HasValue ? pos.Value : Vector3.zero;
        trans.localRotation = rot.HasValue ? rot.Value : Quaternion.Euler(Vector3.zero);
        trans.localScale = new Vector3(scale, scale, scale);

        actorRoot.SetActive(true);
        
        ZALNETOR_Actor actor = actorRoot.GetComponent<ZALNETOR_Actor>();
        if (actor == null)
        {
            Debug.LogWarning("CreateActor : Actorではないようだ " + type);
            // An instance without the actor component is destroyed, so nothing half-built is left.
            GameObject.Destroy(actorRoot);
            return null;
        }

        actor.SetActorType(type);
        actor.MyActorName = name;

        if (type == ActorType.PLAYER)
        {
            actor.actorLockOnCursor = ActorLockOnCursor.Create();
        }

        // Registers the actor before the enemy effect and life bar are made.
        Register(type, actor);

        if (type == ActorType.ENEMY)
        {
            //EnemyActorのBorn演出追加
            EffectManager.Create(EffectNo.ef_ene_born1, parent, pos.HasValue ? pos.Value : Vector3.zero);
            // With several enemies created in the same Update, only the first finds the counters
            // different and plays the sound.
            if (enterCounter != updateCounter)
            {
                enterCounter = updateCounter;
                SoundManager.PlaySEWithSeNo(SeNo.AdvEnemy);
            }
        }
        if (actor.MyRigidbody != null)
        {
            // Players get mass 1 and every other type gets 50.
            actor.MyRigidbody.mass = ((type == ActorType.PLAYER) ? 1f : 50f);       //全キャラの質量を50倍にしてあるが、コレでいい感じになる
        }

        if (actor.PartsChange)
        {
            actor.PartsChange.AvatarBaseType = name;
        }

        if (type == ActorType.ENEMY)
        {
            LifeBarManager.CreateLifeBar(actor);
        }

        return actor;
    }

    /// <summary>
    /// 
    /// メニュー表示用のキャラクタ生成
    /// 
    /// </summary>
    public static ActorMenuPlayer CreateActorForMenu(ActorName name, Transform parent = null, Vector3? pos = null, Quaternion? rot = null)
    {
        GameObject prefab = null;
        // Names whose value is above 1000 use their own prefab. All others, including exactly
        // 1000, share the MENU_PLAYER prefab.
        if( (int)name > 1000 ) {
            prefab = GetPrefab(name);
        } else {
            prefab = GetPrefab(ActorName.MENU_PLAYER);
        }

        if (prefab == null)
        {
            Debug.LogWarning("CreateActor : プレハブが無い " + name);
            return null;
        }

        GameObject actorRoot = (GameObject)Instantiate(prefab);
        actorRoot.SetActive(false);
        Transform trans = actorRoot.transform;
        if (parent == null)
        {
            parent = GameManager.worldTrans;
        }
        trans.parent = parent;
        trans.localPosition = pos.HasValue ? pos.Value : Vector3.zero;
        trans.localRotation = rot.HasValue ? rot.Value : Quaternion.Euler(Vector3.zero);

        actorRoot.SetActive(true);

        // Menu actors are never registered, so the destroy and search methods never see them.
        ActorMenuPlayer actor = actorRoot.GetComponent<ActorMenuPlayer>();
        if (actor == null)
        {
            Debug.LogWarning("CreateActorForMenu : メニュー用のActorではありません" + name);
            GameObject.Destroy(actorRoot);
            return null;
        }


        if (actor.PartsChange)
        {
            // Body and head scale come from the avatar default setting for the name, even when the
            // shared MENU_PLAYER prefab was used.
            AvatarPartsManager.AvatarBaseSetting avatarSetting = AvatarPartsManager.GetAvatarDefaultSetting(name);
            actor.MyTransform.localScale = new Vector3(avatarSetting.bodyScale, avatarSetting.bodyScale, avatarSetting.bodyScale);
            actor.HeadTransform.localScale = new Vector3(avatarSetting.headScale, avatarSetting.headScale, avatarSetting.headScale);
        }

        return actor;
    }


    /// <summary>
    /// 
    /// キャラクタ管理用リストへの登録
    /// 
    /// 各アクタ―のAwakeで実行してほしい
    /// 
    /// </summary>
    public static void Register( ActorType _type, ZALNETOR_Actor _actor ){
        // Indexes by (int)_type and adds without checking for duplicates, so an actor registered
        // twice is listed twice.
        actorList[ (int)_type ].Add( _actor );
    }


    /// <summary>
    /// アクターの一斉破棄
    /// </summary>
    /// <param name="type"></param>
    public static void DestroyActorType(ActorType type, bool isEffect = false)
    {
        // Walks backward because DestroyActor removes items from this same list.
        for (int i = actorList[(int)type].Count - 1; i >= 0; i--)
        {
            ZALNETOR_Actor target = actorList[(int)type][i];
            if (target == null)
            {
                continue;
            }

            // With isEffect set, the actor only gets HP 0 and stays in the list; it is not
            // destroyed here.
            if (isEffect)
            {
                //ステータスのHPを0にしておいて消して！というお願いをしておく
                target.Status.HP = 0;
            }
            else
            {
                DestroyActor(target);
            }
        }
    }

    /// <summary>
    /// 全部破棄
    /// </summary>
    public static void DestroyAll(bool isEffect = false)
    {
        // Goes through type values 0 to 5, the same range Initialize creates.
        for (ActorType type = ActorType.PLAYER; (int)type < 6; type++)
        {
            DestroyActorType(type, isEffect);
        }
    }

    /// <summary>
    /// 特定のアクタ―の破棄
    /// </summary>
    /// <param name="_actor"></param>
    public static void DestroyActor(ZALNETOR_Actor _actor)
    {
        if (_actor == null)
        {
            return;
        }
        // Searches every type list and removes the first match, then destroys its GameObject.
        for (ActorType type = ActorType.PLAYER; (int)type < 6; type++)
        {
            for (int i = 0; i < actorList[(int)type].Count; i++)
            {
                ZALNETOR_Actor target = actorList[(int)type][i];
                if (target == null)
                {
                    continue;
                }

                if (target == _actor)
                {
                    actorList[(int)type].RemoveAt(i);             //リストから外して・・・
                    UnityEngine.Object.Destroy(target.gameObject);    //ゲームオブジェクトを殺して、
                    return;

                }
            }
        }
        //全くみつからなかったら、取り敢えず殺しとく
        Debug.LogWarning("ActorListに登録されてなかったけど、取り敢えずGameObjectは殺しとく:" + _actor.name);
        // Actors that are not registered are still destroyed.
        UnityEngine.Object.Destroy(_actor.gameObject);
    }

    /// <summary>
    /// アクターの数を調べるよ
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static int GetActorCount(ActorType type)
    {
        // Returns 0 and logs an error before Initialize instead of throwing.
        if (actorList == null)
        {
            Debug.LogError("actorList初期化前に参照された");
            return 0;
        }
        return actorList[(int)type].Count;
    }

    /// <summary>
    /// リストを取得
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static List<ZALNETOR_Actor> GetActorList(ActorType type)
    {
        // Returns the live list itself, so changes callers make also change the registry.
        return actorList[(int)type];
    }

    /// <summary>
    /// ターゲットを検索して返す
    /// </summary>
    /// <param name="myActor">自分のゲームオブジェクト</param>
    /// <param name="searchDistance">検索距離</param>
    /// <param name="targetType">ターゲットにしたいアクタータイプ(複数指定可)</param>
    /// <param name="targetType2"></param>
    /// <returns></returns>
    public static ZALNETOR_Actor SearchTarget(ZALNETOR_Actor myActor, float searchDistance, ActorType targetType1, ActorType targetType2 = ActorType.NONE)
    {
        // Searches from the actor's current world position.
        return SearchTarget(myActor.MyTransform.position, searchDistance, targetType1, targetType2);
    }

    /// <summary>
    /// ターゲットを検索して返す
    /// </summary>
    /// <param name="pos">プレイヤなどのポジション</param>
    /// <param name="searchDistance">検索距離</param>
    /// <param name="targetType">ターゲットにしたいアクタータイプ(複数指定可)</param>
    /// <param name="targetType2"></param>
    /// <returns></returns>
    public static ZALNETOR_Actor SearchTarget(Vector3 pos, float searchDistance, ActorType targetType1, ActorType targetType2 = ActorType.NONE)
    {
        // NONE as the second type means a single-type search.
        if (targetType2 != ActorType.NONE)
        {
            //対象が二種類
            float dist1 = 100000;   //適当にデカイ数値
            float dist2 = 100000;   //適当にデカイ数値

            ZALNETOR_Actor res1 = _SearchTarget(pos, searchDistance, targetType1, out dist1);
            ZALNETOR_Actor res2 = _SearchTarget(pos, searchDistance, targetType2, out dist2);
            if (res2 == null)
            {
                return res1;
            }
            else if (res1 == null)
            {
                return res2;
            }

            //距離が近い方を返す
            if (dist1 < dist2)
            {
                return res1;
            }
            else
            {
                return res2;
            }
        }
        else
        {
            //対象が一種類
            float dist = 0f;
            // The single-type path throws away the distance.
            return _SearchTarget(pos, searchDistance, targetType1, out dist);
        }
    }

    /// <summary>
    /// ターゲットを検索して返す
    /// </summary>
    /// <param name="pos">探索座標</param>
    /// <param name="searchDistance">検索距離</param>
    /// <param name="type">ターゲット対象のアクタータイプ</param>
    /// <param name="dist">[out]一番近い距離（呼び出し元に返したい）</param>
    /// <returns></returns>
    private static ZALNETOR_Actor _SearchTarget(Vector3 pos, float searchDistance, ActorType type, out float dist)
    {
        //距離
        dist = 0;

        //探索対象を取得
        List<ZALNETOR_Actor> tgtList = GetActorList(type);
        if (tgtList == null)
        {
            //存在しない
            return null;
        }

        //探索対象が存在している
        if (tgtList.Count > 0)
        {
            // First pass: the first non-null, non-chest actor whose IsOverKill is true and is
            // under 7.5 units away is taken straight away, even if a closer one comes later in the
            // list.
            int retIdx = -1;
            float minDist = 10000f;
            bool finder = false;
            for (int i = 0; i < tgtList.Count; i++)
            {
                if (tgtList[i] != null)
                {
                    if (tgtList[i].gameObject.tag == "TreasureChest")
                    {
                        //宝箱はalifepointで制御されていない
                        continue;
                    }

                    //とりあえず靴底のものならロックオンします
                    if( ! tgtList[ i ].Damager.IsOverKill ) {
                        continue;
                    }

                    if (Vector3.Distance(pos, tgtList[i].MyTransform.position) < 7.5f)
                    {
                        Debug.Log(tgtList[i].name);
                        retIdx = i;
                        minDist = Vector3.Distance(pos, tgtList[i].MyTransform.position);
                        Debug.Log(minDist);
                        finder = true;
                        break;
                    }
                }
            }
            // Second pass runs only when the first pass found nothing, and picks the nearest
            // candidate.
            if (!finder)
            {
                minDist = 10000f;
                for (int i = 0; i < tgtList.Count; i++)
                {
                    if (tgtList[i] != null)
                    {
                        // Chests count only while alive. Other actors are skipped only when they
                        // are dead and not overkill.
                        if (tgtList[i].gameObject.tag == "TreasureChest")
                        {
                            if (!tgtList[i].Status.IsAlive)
                            {
                                continue;
                            }

                        }
                        else if (!tgtList[i].Status.IsAlive && !tgtList[i].Damager.IsOverKill)
                        {
                            continue;
                        }
                        if (Vector3.Distance(pos, tgtList[i].MyTransform.position) < minDist)
                        {
                            minDist = Vector3.Distance(pos, tgtList[i].MyTransform.position);
                            retIdx = i;
                        }

                    }
                }
            }

            // The limit is checked last. For example, a first-pass hit at 5 units with
            // searchDistance 3 returns null without running the second pass.
            if (minDist < searchDistance && retIdx >= 0)
            {
                dist = minDist;
                return tgtList[retIdx];
            }
        }
        //対象なし
        return null;
    }

    public static void FindTreasure()
    {
        //１シーンに１つの宝箱
        GameObject[] objs = GameObject.FindGameObjectsWithTag("TreasureChest");
        // Only chests with no actor component get one and are registered. Chests that already have
        // the component are left as they are.
        if (objs != null)
        {
            //シーン上に設置されている宝箱にアクターリストを付加する
            for (int i = 0; i < objs.Length; i++)
            {
                GameObject obj = objs[i];
                ZALNETOR_Actor actor = obj.GetComponent<ZALNETOR_Actor>();
                if (actor == null)
                {
                    actor = obj.AddComponent<ZALNETOR_Actor>();
                    actor.AddEmptyComponent();
                    actor.SetActorType(ActorType.TREASURE);
                    actor.MyActorName = ActorName.TREASURE_CHEST;

                    Register(ActorType.TREASURE, actor);
                }
            }
        }

    }

    public SO_ActorPrefabModel GetData()
    {
        // Null until Loading's asset load has finished.
        return loadedActorPrefabModel;
    }
}
