/*
 * Spawns enemies in waves from a list of GenerateData entries, tracks when each wave is wiped out,
 * and raises walls while it runs. SetData loads the entries and gives each one an alive flag and a
 * network view id. A trigger callback or a synced start flag then calls Launch, which raises the
 * walls and switches Update into GENERATE. Update then runs a state machine: GENERATE spawns the
 * entries up to the next NONE name, CHECK waits for IsDeathAll, WAIT pauses between waves, and
 * PRE_FINISH waits for linked generators before marking the stage cleared. The alive flags, view
 * ids and started flag travel over Photon through SerializeView and DeserializeView, so every
 * client uses the same view ids and agrees on which enemies are dead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One spawn entry. An entry whose name is ActorName.NONE ends a wave, so the array reads as runs
/// of actors separated by NONE entries.
/// </summary>
[Serializable]
public class GenerateData
{
    /// <summary>
    /// Yaw in degrees for the spawned actor. A value of -1 picks a random yaw, except for entry 0
    /// of the last generator, which faces a player found near the spawn spot.
    /// </summary>
    public int direction = -1;
    public ActorName name;
    public ActorType type;
    /// <summary>
    /// Level that is passed, with the actor's enemy parameter name, to EnemyParamManager to choose
    /// its stats.
    /// </summary>
    public int lv;
    /// <summary>
    /// Key into SpawnPointList. An entry whose key has no registered spawn point is logged and
    /// skipped.
    /// </summary>
    public int position;
    /// <summary>
    /// Filled in at spawn time so that IsDeathAll and DestroyActor can reach the live actor.
    /// </summary>
    [HideInInspector]
    public ZALNETOR_Actor actor;
}

public class Generator : MonoBehaviourBase
{
    [SerializeField]
    public int GeneratorIndex;
    [SerializeField]
    private bool IsLastGenerator;
    [SerializeField]
    private bool IsSurvivalMode;
    [SerializeField]
    private Generator[] LinkGenerator;

    private GenerateData[] GenData;
    /// <summary>
    /// trigger is the index of the first entry of the current wave. GenerateActor moves nextTrigger
    /// on to the NONE entry or array end that closes the wave, so trigger through nextTrigger-1 is
    /// the range IsDeathAll checks.
    /// </summary>
    private int trigger;
    private int nextTrigger;
    // クールタイム
    private float timer;
    private List<GenerateTrigger> TriggerList = new List<GenerateTrigger>();
    /// <summary>
    /// Spawn points keyed by the number given to RegisterSpawnPoint. Registering the same number
    /// again replaces the earlier point.
    /// </summary>
    private Dictionary<int, GeneratorSpawnPoint> SpawnPointList = new Dictionary<int, GeneratorSpawnPoint>();
    private List<GeneratorWall> WallList = new List<GeneratorWall>();
    /// <summary>
    /// Parallel to GenData by index, with one alive flag and one view id per entry. SetData fills
    /// both lists and the network keeps them in step.
    /// </summary>
    private List<bool> AliveList = new List<bool>();
    private List<int> ViewIdList = new List<int>();

    /// <summary>
    /// Seconds of pause between waves (WAIT) and before the stage is cleared (PRE_FINISH).
    /// </summary>
    private float NextTime = 0.5f;
    private float FinishTime = 2f;

    private ActorGameLabel label;
    private float survivalTimer;

    private bool createWarning;

    /// <summary>
    /// Static, so every Generator shares it. Each SetData call clears it and refills it with that
    /// generator's entry names, so the last loaded list wins.
    /// </summary>
    public static List<ActorName> GetListActorNameData = new List<ActorName>();

    private PhotonView MyPhotonView;

    /// <summary>
    /// Update has no case for WAITING_DATA, READY, FINISH or TIME_OVER, so the generator idles in
    /// those states. READY changes only when Launch runs.
    /// </summary>
    public enum GeneratorMode
    {
        WAITING_DATA,
        READY,
        GENERATE,
        CHECK,
        WAIT,
        PRE_FINISH,
        FINISH,
        TIME_OVER,
    }

    private bool _Initialized;
    public bool Initialized
    {
        get { return this._Initialized; }
        set { this._Initialized = value; }
    }

    private bool _IsStarted;
    public bool IsStarted
    {
        get { return this._IsStarted; }
        set { this._IsStarted = value; }
    }

    private GeneratorMode _Mode;
    public GeneratorMode Mode
    {
        get { return this._Mode; }
        private set { this._Mode = value; }
    }

    ////////////////////////////////////////////////////////////////////////////////
    #region Method
    //*************************************************************************
    // NetWorkデータの同期
    //*************************************************************************
    public void SerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // 死亡確認
        stream.SendNext(this.AliveList.ToArray());

        // 並び替え
        stream.SendNext(this.ViewIdList.ToArray());

        // 起動チェック
        stream.SendNext(this.IsStarted);
    }

    /// <summary>
    /// Reads the values in the same order SerializeView writes them. Arrays are copied only when
    /// their length matches the local lists, so data that arrives before SetData fills them is
    /// dropped. A true started flag calls Launch, whose IsStarted guard stops repeated updates from
    /// launching again.
    /// </summary>
    public void DeserializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // 死亡確認
        bool[] alive = (bool[])stream.ReceiveNext();
        if (this.AliveList.Count == alive.Length)
        {
            for (int i = 0; i < this.AliveList.Count; i++)
            {
                this.AliveList[i] = alive[i];
            }
        }

        // 並び替え
        int[] list = (int[])stream.ReceiveNext();
        if (this.ViewIdList.Count == list.Length)
        {
            for (int i = 0; i < this.ViewIdList.Count; i++)
            {
                this.ViewIdList[i] = list[i];
            }
        }

        // 起動チェック
        bool isStarted = (bool)stream.ReceiveNext();
        if (isStarted)
        {
            this.Launch();
        }
    }

    /// <summary>
    /// Each entry starts alive and gets a scene view id from PhotonNetwork.AllocateSceneViewID.
    /// GenerateActor later gives that id to the spawned actor's PhotonView.
    /// </summary>
    public void SetData( SO_Generator data )
    {
        this.GenData = data.GeneratData;
        for (int i = 0; i < this.GenData.Length; i++)
        {
            this.AliveList.Add(true);
            this.ViewIdList.Add(PhotonNetwork.AllocateSceneViewID());
        }
        GetListActorNameData.Clear();
        for(int i = 0; i < this.GenData.Length; i++)
        {
            Debug.Log("???GenData[i].name:" + this.GenData[i].name);
            GetListActorNameData.Add(this.GenData[i].name);
        }
        this.Mode = GeneratorMode.READY;
    }

    /// <summary>
    /// Called from any registered trigger's enter callback and from DeserializeView, and the
    /// IsStarted guard makes it run only once. Inside a room it also asks the master client to
    /// launch through the LaunchGenerator RPC.
    /// </summary>
    public void Launch()
    {
        if ( this.IsStarted ) return;

        this.IsStarted = true;

        if ( NetWorkManager.Instance.IsInRoom )
        {
            this.MyPhotonView.RPC( "LaunchGenerator", PhotonTargets.MasterClient );
        }

        this.LaunchWall( true );

        this.Mode = GeneratorMode.GENERATE;
    }

    /// <summary>
    /// Shows or hides every registered wall. Launch raises them, while Start and a non-last
    /// generator that finishes lower them.
    /// </summary>
    public void LaunchWall( bool _flag )
    {
        for ( int i = 0; i < this.WallList.Count; i++ )
        {
            this.WallList[ i ].gameObject.SetActive( _flag );
        }
    }

    public void RegisterSpawnPoint( GeneratorSpawnPoint _spawnPoint, int no )
    {
        this.SpawnPointList[no] = _spawnPoint;
    }

    /// <summary>
    /// Each trigger calls Launch when entered, so the first trigger entered starts the generator.
    /// </summary>
    public void RegisterTrigger( GenerateTrigger _trigger )
    {
        _trigger.RegisterOnTriggerEnterCallBack( this.Launch );
        this.TriggerList.Add( _trigger );
    }

    public void RegisterWall( GeneratorWall _wall )
    {
        this.WallList.Add( _wall );
    }
    #endregion

    ////////////////////////////////////////////////////////////////////////////////
    #region Private Method
    private bool GenerateActor()
    {
        // Spawns the current wave and returns true only if nextTrigger moved past trigger.
        // Example: with names [A, B, NONE, C] and trigger 0, A and B spawn, nextTrigger stops at 2
        // and the call returns true; WAIT later sets trigger to 3 for C. Entries skipped as dead
        // or as lacking a spawn point still move nextTrigger forward, so they count toward the
        // result.
        if ( this.GenData == null || this.SpawnPointList.Count == 0 )
        {
            return false;
        }

        // 名前無記入アクターに到達したらGenerate関数を抜ける
        while (this.trigger < this.GenData.Length && this.GenData[this.trigger].name == ActorName.NONE)
        {
            this.trigger++;
        }
        // nextTrigger starts at the first named entry, so leading NONE entries, including the
        // separator that WAIT steps over, are never part of the wave.
        this.nextTrigger = this.trigger;
        while (true)
        {
            if (this.nextTrigger >= this.GenData.Length || GenData[nextTrigger].name == ActorName.NONE)
            {
                break;
            }

            // Inside a room, an entry already marked dead in AliveList, possibly by another
            // client's sync, is not spawned again.
            if ( ( NetWorkManager.Instance.IsInRoom && !this.AliveList[ this.nextTrigger ] ) )
            {
                this.nextTrigger++;
                continue;
            }

            Vector3 position  = Vector3.zero;

            bool isFindPos = false;
            if (this.SpawnPointList.Count > 0 && this.SpawnPointList.ContainsKey( this.GenData[ this.nextTrigger ].position ) )
            {
                isFindPos = true;
                position = this.SpawnPointList[ this.GenData[ this.nextTrigger ].position ].Position;
            }

            if ( !isFindPos )
            {
                Debug.LogError( "【存在しないスポーンポイントにMOBを出そうとしています】" +
                    "\n QuestID：[" + GameManager.QuestID + "]" +
                    "  GeneratorIndex：[" + this.GeneratorIndex + "]" +
                    "  Index：[" + this.nextTrigger + "] " +
                    "\n Mob：[" + this.GenData[ this.nextTrigger ].name + "]" +
                    "  Position：[" + this.GenData[ this.nextTrigger ].position + "]" );
                this.nextTrigger++;
                continue;
            }

            while (true)
            {
                float size = 1f;

                // Tests a sphere of radius 0.5 on the ENEMY layer. While anything overlaps, the
                // position moves by a random offset of up to 1 unit on x and z and is tested
                // again, so the loop ends only at a free spot.
                Collider[] Targets = Physics.OverlapSphere(position, size / 2f, 1 << LayerMask.NameToLayer("ENEMY"));
                if (Targets.Length == 0)
                {
                    break;
                }
                position = position + new Vector3(UnityEngine.Random.Range(-size, size), 0f, UnityEngine.Random.Range(-size, size));
            }

            // 向きが設定されていない（＝ランダム）場合
            Quaternion rot = this.MyTransform.localRotation;
            int dir = this.GenData[this.nextTrigger].direction;
            if (dir == -1)
            {
                if (this.IsLastGenerator && this.nextTrigger == 0) // 最終ジェネレータの最初だけ
                {
                    ZALNETOR_Actor target = ActorManager.SearchTarget(position, 100f, ActorType.PLAYER);

                    // rot changes only when a target is found. Otherwise the generator's own local
                    // rotation stays.
                    if (target)
                    {
                        Vector3 dest = target.MyTransform.localPosition - position;
                        // Zeroing y keeps LookRotation to a turn about the vertical axis only.
                        dest.y = 0f;
                        rot = Quaternion.LookRotation(dest);
                    }
                }
                else
                {
                    rot = Quaternion.Euler(0f, UnityEngine.Random.value * 360f, 0f);
                }
            }
            else
            {
                rot = Quaternion.Euler(0f, dir, 0f);
            }
            this.GenData[ this.nextTrigger ].actor = ActorManager.CreateActor( this.GenData[ this.nextTrigger ].name, this.GenData[ this.nextTrigger ].type, null, position, rot );

            // Entry 0 of the last generator is the boss, so its AI and network enemy components
            // are flagged as such.
            if ( this.IsLastGenerator && this.nextTrigger == 0 )
            {
                this.GenData[ this.nextTrigger ].actor.GetComponent<ZALNETOR_AI>().IsBoss           = true;
                this.GenData[ this.nextTrigger ].actor.GetComponent<ZALNETOR_PhotonEnemy>().IsBoss   = true;
            }
            if ( NetWorkManager.Instance.IsInRoom )
            {
                // The id comes from ViewIdList, which was allocated in SetData and is synced, so
                // this actor gets the same view id on every client.
                this.GenData[ this.nextTrigger ].actor.MyPhotonView.viewID = this.ViewIdList[ this.nextTrigger ];
            }

            // Enemyのみ
            if ( this.GenData[ this.nextTrigger ].actor != null )
            {
                EnemyParam param;
                // Parameters are looked up by the actor's parameter name and the entry's level. A
                // null result leaves the actor's stats as they were when created.
                param = SingletonBehaviourBase<EnemyParamManager>.Instance.GetData( this.GenData[ this.nextTrigger ].actor.Status.useEnemyParamName, this.GenData[ this.nextTrigger ].lv );
                if ( param != null ) this.GenData[ this.nextTrigger ].actor.Status.SetParamForEnemy( param );
            }
            this.nextTrigger++;
        }

        if ( IsSurvivalMode )
        {
            if (label == null)
            {
                label = GameObject.Find("GameLabel").GetComponent<ActorGameLabel>();
            }

            // The survival countdown restarts at 30 seconds on every call, and CHECK then counts
            // it down.
            survivalTimer = 30f;
        }

        // createWarning limits the warning effect, boss music, boss-stage flag and warning start
        // to the first call on the last generator outside survival mode.
        if ( !IsSurvivalMode && this.IsLastGenerator && !this.createWarning )
        {
            EffectManager.Create2D( EffectNo.warning, "UI", false );
            SingletonBehaviourBase<QuestManager>.Instance.PlayBossBGM();
            GameManager.isBossStage = true;
            this.createWarning = true;
            GeneratorManager.StartWarning();
            if(this.IsLastGenerator )
            {
                // The boss position is read from the spawn point registered under number 0.
                GeneratorManager.BossPosition = this.SpawnPointList[ 0 ].Position;
            }
        }

        if (this.nextTrigger != this.trigger)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks only the current wave, indices trigger to nextTrigger-1, and returns true when
    /// GenData is null. Besides giving an answer, it writes false into AliveList for missing or
    /// finished actors, reapplies synced view ids, and zeroes HP on actors the synced list marks
    /// dead, so each call also keeps clients consistent.
    /// </summary>
    public bool IsDeathAll()
    {
        if ( this.GenData == null )
        {
            return true;
        }

        bool result = true;

        // 何もない状態(再生開始前)で一度全滅扱いになるので、そのときだけ対象外にする
        if ( this.nextTrigger == 0 )
        {
            result = false;
        }

        for ( int i = this.trigger; i < this.nextTrigger; i++ )
        {
            // アクターが存在している
            if ( this.GenData[ i ].actor != null && this.GenData[ i ].actor.Status != null && !this.GenData[ i ].actor.Status.DeathEffectEnd )
            {
                result = false;

                // 敵
                if (this.GenData[ i ].actor.MyPhotonView != null )
                {
                    // viewIDを差し替える
                    if ( this.GenData[ i ].actor.MyPhotonView.viewID != this.ViewIdList[ i ] )
                    {
                        this.GenData[ i ].actor.MyPhotonView.viewID = this.ViewIdList[ i ];
                    }
                    else if ( NetWorkManager.Instance.IsInRoom && !this.AliveList[ i ] && this.GenData[ i ].actor.Status.HP > 0f )
                    {
                        // Reached only once the view id already matches. A peer reported this
                        // entry dead, so local HP is forced to 0 to agree with it.
                        this.GenData[ i ].actor.Status.HP = 0f;
                    }
                }
            }
            else
            {
                // An actor that is absent, has no status, or has finished its death effect counts
                // as dead. SerializeView then sends this flag to the other clients.
                this.AliveList[ i ] = false;
            }
        }

        return result;
    }

    /// <summary>
    /// True if any named entry remains at or after nextTrigger, meaning another wave exists.
    /// </summary>
    private bool HasNextWave()
    {
        for (int i = this.nextTrigger; i < this.GenData.Length; i++)
        {
            if (this.GenData[i].name != ActorName.NONE) return true;
        }
        return false;
    }

    /// <summary>
    /// Destroys every actor still referenced and clears each reference, so a later call skips it.
    /// </summary>
    private void DestroyActor()
    {
        for ( int i = 0; i < this.GenData.Length; i++ )
        {
            if ( this.GenData[ i ].actor != null )
            {
                ActorManager.DestroyActor( this.GenData[ i ].actor );
                this.GenData[ i ].actor = null;
            }
        }
    }
    #endregion

    ////////////////////////////////////////////////////////////////////////////////
    #region MonoBehaviour
    private IEnumerator Start()
    {
        this.IsStarted = false;
        // In SCENE_START debug mode the generator removes itself and is marked FINISH.
        if ( GameManager.DebugMode == GameManager.DEBUG_MODE.SCENE_START )
        {
            Destroy( this.gameObject );
            this.Mode = GeneratorMode.FINISH;
        }
        else
        {
            this.Mode      = GeneratorMode.WAITING_DATA;
            this.trigger   = 0;
        }

        this.MyPhotonView = this.GetComponent<PhotonView>();

        // Walls are hidden one frame later, and Initialized is set only after that, so Update does
        // nothing during the first frame.
        yield return null;

        this.LaunchWall( false );

        this.Initialized = true;
        yield break;

    }

    private void Update()
    {
        if (!this.Initialized) return;

        //*********************************************************************
        // 終了からデータの有無、アクターの生成、生存チェック、待機
        //*********************************************************************
        switch ( this.Mode )
        {
            //*********************************************************************
            // 通常のアクター生成
            //*********************************************************************
            case GeneratorMode.GENERATE:
                // Stays in GENERATE until a call moves past at least one entry.
                if (GenerateActor())
                {
                    this.Mode = GeneratorMode.CHECK;
                }
                break;
            //*********************************************************************
            //生成したアクターが全員死亡したかチェック
            //*********************************************************************
            case GeneratorMode.CHECK:
                if (IsDeathAll())
                {
                    if (!this.HasNextWave())
                    {
                        if (this.IsLastGenerator)
                        {
                            this.Mode = GeneratorMode.PRE_FINISH;
                            this.timer = this.FinishTime;
                        }
                        else
                        {
                            this.Mode     = GeneratorMode.FINISH;
                            this.LaunchWall(false);
                        }
                    }
                    else
                    {
                        // 各ウェーブ間の待機時間
                        this.Mode = GeneratorMode.WAIT;
                        this.timer = this.NextTime;
                    }
                }

                // Runs after the death check in the same frame, so an expired timer sets TIME_OVER
                // even if the wave was just cleared.
                if (this.IsSurvivalMode && this.label != null )
                {
                    if (this.survivalTimer > 0f)
                    {
                        // The seconds shown round up: 29.4 seconds left displays 30, and 0.2
                        // displays 1.
                        this.label.SetMessage("" + (int)(this.survivalTimer + 1) + "秒以内に敵を倒せ");
                        if ((this.survivalTimer -= Time.deltaTime) <= 0f)
                        {
                            this.survivalTimer = 0f;
                        }
                    }
                    else
                    {
                        this.Mode = GeneratorMode.TIME_OVER;
                        GameManager.IsGameOver = true;
                    }
                }
                break;
            //*********************************************************************
            // 待機
            //*********************************************************************
            case GeneratorMode.WAIT:
                if ( ( this.timer -= Time.deltaTime ) <= 0f )
                {
                    this.Mode = GeneratorMode.GENERATE;
                    // nextTrigger sits on the NONE separator or the array end, so adding one
                    // starts the next wave just after it.
                    this.trigger = this.nextTrigger + 1;
                }
                break;
            //*********************************************************************
            // 終了前の準備
            //*********************************************************************
            case GeneratorMode.PRE_FINISH:
                // If any linked generator's current wave is still alive, this returns before the
                // timer ticks, so the 2-second countdown starts only once all of them are clear.
                // Calling IsDeathAll here also updates their alive flags.
                if ( this.LinkGenerator != null && this.LinkGenerator.Length > 0 )
                {
                    for ( int i = 0; i < this.LinkGenerator.Length; i++ )
                    {
                        if ( this.LinkGenerator[ i ] != null && !this.LinkGenerator[ i ].IsDeathAll() )
                        {
                            return;
                        }
                    }
                }

                if ( ( this.timer -= Time.deltaTime ) <= 0f )
                {
                    GameManager.IsStageCleared = true;
                    this.Mode = GeneratorMode.FINISH;
                }
                break;
        }
    }
    #endregion
}
