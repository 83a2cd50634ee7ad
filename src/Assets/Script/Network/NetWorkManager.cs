/*
 * Wraps Photon networking in a single persistent MonoBehaviour that connects, finds or creates
 * four-player rooms filtered by a "map" property, and routes object creation, destruction and RPCs
 * either to Unity (offline) or to Photon. Awake keeps only the first instance alive across scenes
 * and registers the custom serializers and the raised-event handler; Start then applies send
 * rates, region and automatic lobby joining. The connect and join methods start coroutines that
 * subscribe local lambdas to this class's events, send a Photon request and poll every frame until
 * a connection or room appears or a flag is set, then unsubscribe. Photon calls the On… methods
 * below by name, and those raise the events the coroutines wait on. The custom types are packed
 * into fixed-size byte arrays, one 4-byte slot per field.
 */
using UnityEngine;
using System.Collections;
using System;


/// <summary>
/// フォトンを使用したネットワークマネージャー
/// </summary>
public class NetWorkManager:Photon.MonoBehaviour
{

    /// <summary>
    /// ゲームオブジェクトの作成時に、オブジェクトの親を判別するための識別データ
    /// </summary>
	public enum OBJECT_TYPE
	{
		/// <summary>
		/// The enum value is cast to int and passed as the Photon group in CreateGameObject;
		/// SendInstantiate leaves group 0 out of the event.
		/// </summary>
		NONE = 0,

		/// <summary>
		/// Groups 1 and 2 (MANAGER and OBJECT) are the ones OnJoinedRoom enables for receiving.
		/// </summary>
		MANAGER = 1,
        /// <summary>
        /// ここのオブジェクトには必ずオブジェクトが生成される
        /// </summary>
		OBJECT = 2,
		/// <summary>
		/// TERM (3) lies outside the groups 1..2 that OnJoinedRoom enables.
		/// </summary>
		TERM = 3,
	};

    #region メンバー変数.

    //互換性チェック用
    public const string CONNECT_VERSION = "0.0.10";


    //インスタンス化に使用するコード
    public const byte OriginalInstantiation = 101;

	//インスタンス.
	private static NetWorkManager _instance = null;
   
    /// <summary>
    /// Set in Start from this GameObject's own PhotonView and stays null if there is none.
    /// </summary>
    private PhotonView _MyPhotonView;

    //自動接続.
    private bool AUTO_CONNECT = false;

    //自動ロビー入室.
    private bool AUTO_JOIN_LOBBY = true;

    //サーバー地域
    private CloudServerRegion SERVER_REGION = CloudServerRegion.Japan;

    //送信頻度設定
    private int SEND_RATE = 20;
    /// <summary>
    /// Both rates are read only in Start, so changing these fields later has no effect on Photon.
    /// </summary>
    private int SEND_RATE_ON_SERIALIZE = 10;

    #endregion

    #region 接続処理用
    //接続に失敗した時に発生するイベント
    public event System.Action<DisconnectCause> FailedToConnectToPhotonEvent;
    //ランダム入室に失敗した時に発生するイベント
    public event System.Action PhotonRandomJoinFailedEvent;
    //ルーム作成に失敗した時に発生するイベント
    public event System.Action PhotonCreateRoomFailedEvent;
    // ルーム入室に失敗した時に発生するイベント.
    public event System.Action PhotonJoinRoomFailedEvent;
	//ロビー入室時に発生するイベント
	public event System.Action JoinedLobbyEvent;
    #endregion
    

    #region プロパティ.
    //インスタンス取得.
    public static NetWorkManager Instance
	{
		get
		{
			// Null until the first instance's Awake runs, and reset to null in that instance's
			// OnDestroy.
			return _instance;
		}
	}

    //自分の持つフォトンビュー.
	public PhotonView MyPhotonView
    {
        get
        {
            return _MyPhotonView;
        }
        private set
        {
            _MyPhotonView = value;
        }
    }

	/// <summary>
	///   接続中かどうかを取得
	/// </summary>
	public bool IsConnected
	{
		get
        {
            return PhotonNetwork.connected;
        }
	}

	/// <summary>
	///   フォトンの現在の接続ステートを取得
	/// </summary>
	public ConnectionState State
	{
		get
        {
            return PhotonNetwork.connectionState;
        }
	}

	/// <summary>
	///   自分がマスタであることを判別(ホストとして登録)
	/// </summary>
	public bool IsMaster
	{
		get
        {
            return PhotonNetwork.isMasterClient;
        }
	}

	/// <summary>
	///   ルームへの入室を判別する
	/// </summary>
	public bool IsInRoom
	{
		get
        {
            return PhotonNetwork.room != null;
        }
	}

	/// <summary>
	///   現在のルーム名を取得
	/// </summary>
	public string RoomName
	{
		get
        {
            // Gives an empty string rather than null when not in a room.
            return PhotonNetwork.room != null ? PhotonNetwork.room.name : string.Empty;
        }
	}

	/// <summary>
	///   現在のルームの人数を取得
	/// </summary>
	public int RoomMateCount
	{
		get
        {
            return PhotonNetwork.room != null ? PhotonNetwork.room.playerCount : 0;
        }
	}

    /// <summary>
    /// NetworkManager外のメソッド呼び出し禁止
    ///   このセッションのメッセージキューの制御に使用．単一のスレッドに戻し状態の
    ///   更新やデータの送受信のみに使用できるように，nullステートメントでメッセージを停止．
    ///   trueを返せば送受信を行う．falseにすると，受信を行わない．
    ///   フォトンサーバーへの送信は停止しない．メッセージキュー(this.photonNetwork.messageQueue)
    ///   　を受信した場合のみ保存される。
    /// </summary>
    public bool MessageQuery
    {
        get
        {
            return PhotonNetwork.isMessageQueueRunning;
        }
        set
        {
            PhotonNetwork.isMessageQueueRunning = value;
        }
    }
    #endregion

    #region 接続.
    /// <summary>
    /// フォトンサーバーへの接続に必要な情報を設定する。
    /// </summary>
    public void SetPhotonConnection(ServerSettings.HostingOption hostType, string serverAddress, int serverPort, string appID)
    {
        // This writes straight into Photon's shared ServerSettings; call it before
        // ConnectToServer, because TryConnectToServer connects with ConnectUsingSettings, which
        // reads these values.
        PhotonNetwork.PhotonServerSettings.HostType = hostType;
        PhotonNetwork.PhotonServerSettings.ServerAddress = serverAddress;
        PhotonNetwork.PhotonServerSettings.ServerPort = serverPort;
        PhotonNetwork.PhotonServerSettings.AppID = appID;
    }

    /// <summary>
    ///   フォトンサーバーに接続する
    /// </summary>
    public void ConnectToServer()
    {
        // Returns at once; success is only visible later through IsConnected and JoinedLobbyEvent.
        StartCoroutine(TryConnectToServer());
    }

    /// <summary>
    ///   フォトンサーバーから切断
    /// </summary>
    public void DisconnectServer()
    {
        if (IsConnected)
        {
            //接続中ならば切断処理を行う
            PhotonNetwork.Disconnect();
        }
    }
    #endregion

    #region 作成、入室.
    /// <summary>
    /// 任意のルームを作成し、入室します(最も一般的に使用する処理)
    /// </summary>
    public bool CreateRoom(string _name ,string _mapName)
    {
        // The room takes up to four players, and "map" is both stored and exposed to the lobby, so
        // JoinRandomRoom's filter can match it. The bool only says whether the request was sent;
        // the outcome arrives later through OnPhotonCreateRoomFailed or the joined callbacks.
        return PhotonNetwork.CreateRoom(_name, new RoomOptions() {
            maxPlayers = 4,
            customRoomProperties = new ExitGames.Client.Photon.Hashtable() {{ "map", _mapName }},  // filterable room properties
            customRoomPropertiesForLobby = new string[]{ "map" }   // expose map in lobby [risky property]
        }, new TypedLobby()); 
    }

    /// <summary>
    /// 指定した名前のゲームルームに入室する。
    /// </summary>
    public void JoinRoom (string _roomName)
    {
        StartCoroutine(TryJoinRoom(_roomName));
    }

    /// <summary>
    /// ランダム入室
    /// </summary>
    public bool JoinRandomRoom(string _mapName)
    {
        // The filter uses the same "map" key and four-player limit as CreateRoom. A miss is
        // reported asynchronously through OnPhotonRandomJoinFailed, not by the return value.
        return PhotonNetwork.JoinRandomRoom(new ExitGames.Client.Photon.Hashtable() { { "map", _mapName } },(byte)4);
    }

    /// <summary>
    /// フィルタ不一致時は部屋を作成後，入室する
    /// </summary>
    public void JoinRandomRoom(string _roomName, string _mapName)
    {
        // Unlike the one-argument overload, this connects first and falls back to creating a room
        // named _roomName when no room matches.
        StartCoroutine(TryJoinRandomRoom(_roomName, _mapName));
    }

    /// <summary>
    /// ルームから退室
    /// </summary>
    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    #endregion 

    #region 通信モード.
    /// <summary>
    /// 通信モードをオンラインに
    /// </summary>
    public void SetOnlineMode()
    {
        PhotonNetwork.offlineMode = false;
    }

    /// <summary>
    /// 通信モードをオフラインに
    /// </summary>
    public void SetOfflineMode()
    {
        PhotonNetwork.offlineMode = true;
    }

    #endregion 

    #region プレイヤー名設定.
    /// <summary>
    /// プレイヤー名を設定
    /// </summary>
   public void SetPlayerName(string _name)
    {
        PhotonNetwork.playerName = _name;
    }

    #endregion

    #region ルーム入室制限.
    /// <summary>
    /// 乱入着を拒否する
    /// </summary>
    public void StopBreakIn()
    {
        if (IsInRoom)
        {
            // Closing the room stops further players from joining; players already inside stay.
            PhotonNetwork.room.open = false;
        }
    }
    #endregion

    #region 接続処理.
    /// <summary>
    /// フォトンサーバーに接続する
    /// </summary>
    private IEnumerator TryConnectToServer()
    {
        //接続済みならば接続処理をしない
        if(IsConnected)
        {
            // If already connected there is no lobby wait, so a join coroutine goes straight on to
            // its request.
            yield break;
        }
        //接続処理終了時まで値を保持
        bool joinedLobby = false;
        // These flags are locals captured by the lambdas, so each coroutine run tracks only its
        // own outcome.
        bool failedToConnectToPhoton = false;

        //関数をイベント登録
        Action joinedLobbyEvent = () => joinedLobby = true;
        Action<DisconnectCause> failedToConnectToPhotonEvent = (DisconnectCause cause) => failedToConnectToPhoton = true;
        // Subscribing before ConnectUsingSettings ensures a callback raised during the connect is
        // not missed.
        JoinedLobbyEvent += joinedLobbyEvent;
        FailedToConnectToPhotonEvent += failedToConnectToPhotonEvent;

        // The string passed here is the game version Photon uses to keep clients apart,
        // independent of CONNECT_VERSION.
        PhotonNetwork.ConnectUsingSettings("2.0.0");
        //サーバーへの接続処理、ロビー入室処理が行われるまで待機
        while (!Instance.IsConnected)
        {
            if(failedToConnectToPhoton)
            {
                break;
            }
            yield return null;
        }
        // Ending this loop needs OnJoinedLobby, which relies on autoJoinLobby being true (set in
        // Start); otherwise only a connection failure ends the wait.
        while (!joinedLobby && !failedToConnectToPhoton)
        {
            yield return null;
        }

        //イベント解除
        JoinedLobbyEvent -= joinedLobbyEvent;
        // Handlers are removed on both success and failure, so later callbacks no longer touch
        // this run's flags.
        FailedToConnectToPhotonEvent -= failedToConnectToPhotonEvent;

        //接続に失敗したら終了
        if (failedToConnectToPhoton)
        {
            yield break;
        }
    }

    /// <summary>
    /// ルームに入室する。
    /// </summary>
    private IEnumerator TryJoinRoom(string _roomName)
    {
        // Waits for connection and lobby before joining, because JoinRoom cannot be sent while
        // disconnected.
        yield return StartCoroutine(TryConnectToServer());
        bool joinRoomFailed = false;

        //入室失敗時処理
        Action joinRoomFailedEvent = () => joinRoomFailed = true;

        //イベント登録
        PhotonJoinRoomFailedEvent += joinRoomFailedEvent;
        //入室
        PhotonNetwork.JoinRoom(_roomName);
        // Polled once per frame: ends when PhotonNetwork.room becomes non-null or
        // OnPhotonJoinRoomFailed sets the flag.
        while (!Instance.IsInRoom)
        {
            //入室失敗ならば抜ける
            if(joinRoomFailed)
            {
                break;
            }
            yield return null;
        }
        //イベント解除
        Instance.PhotonJoinRoomFailedEvent -= joinRoomFailedEvent;
    }

    /// <summary>
    /// ランダム入室
    /// </summary>
    private IEnumerator TryJoinRandomRoom(string _roomName, string _mapName)
    {
        // Connection and lobby come first, as in TryJoinRoom.
        yield return StartCoroutine(TryConnectToServer());
        //入室失敗、作成失敗時の処理
        bool randomJoinFailed = false;
        bool createRoomFailed = false;
        // ルーム入室失敗フラグ.
        bool joinRoomFailed = false;

        Action randomJoinFailedEvent = () => randomJoinFailed = true;
        Action createRoomFailedEvent = () => createRoomFailed = true;
        // ルーム入室失敗イベント.
        Action joinRoomFailedEvent = () => joinRoomFailed = true;

        //ルーム入室失敗時のイベント登録
        PhotonRandomJoinFailedEvent += randomJoinFailedEvent;
        PhotonCreateRoomFailedEvent += createRoomFailedEvent;
        PhotonJoinRoomFailedEvent += joinRoomFailedEvent;

        //ルーム入室
        JoinRandomRoom(_mapName);
        // Example: no open room has map "A". OnPhotonRandomJoinFailed sets randomJoinFailed, the
        // next frame sends CreateRoom(_roomName, "A"), and the loop ends once the created room is
        // entered or the creation fails.
        while (!Instance.IsInRoom)
        {
            //入室失敗ならば部屋を作る
            if (randomJoinFailed)
            {
                Instance.CreateRoom(_roomName, _mapName);
                // Clearing the flag means CreateRoom is sent once per random-join failure, not on
                // every frame while waiting.
                randomJoinFailed = false;
            }

            //ルーム作成失敗としてここで終了
            if (createRoomFailed)
            {
                // A failed creation ends the coroutine with no room and no retry.
                break;
            }

            // ルーム入室失敗.
            if (joinRoomFailed)
            {
                break;
            }

            
            yield return null;
        }

        //イベント解除
        Instance.PhotonRandomJoinFailedEvent -= randomJoinFailedEvent;
        Instance.PhotonCreateRoomFailedEvent -= createRoomFailedEvent;
        Instance.PhotonJoinRoomFailedEvent -= joinRoomFailedEvent;
    }

    #endregion

    #region コールバック処理 フォトンサーバーで各イベントが発生した際に呼び出される.
    /// <summary>
    /// Photon calls these methods by name; an empty body just ignores that notification.
    /// </summary>
    void OnConnectedToPhoton()
    {
        
    }
    void OnLeftRoom()
    {
        
    }
    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
       
    }
    void OnPhotonCreateRoomFailed()
    {
        // The null check covers the common case where no coroutine is waiting and so no handler is
        // subscribed.
        if (PhotonCreateRoomFailedEvent != null)
        {
            PhotonCreateRoomFailedEvent();
        }
    }
    void OnPhotonJoinRoomFailed()
    {
        //ルームへの参加が失敗した時
        Debug.LogError("ルームへの参加に失敗しました。");
        // This releases TryJoinRoom's and TryJoinRandomRoom's wait loops.
        if (PhotonJoinRoomFailedEvent != null)
        {
            PhotonJoinRoomFailedEvent();
        }
    }
    void OnCreatedRoom()
    {
       
    }
    void OnJoinedLobby()
    {
        // This is the signal TryConnectToServer waits on to finish successfully.
        if (JoinedLobbyEvent != null)
        {
            JoinedLobbyEvent();
        }
    }
    void OnLeftLobby()
    {
        
    }
    void OnDisconnectedFromPhoton()
    {
       
    }
    void OnConnectionFail(DisconnectCause cause)
    {
        // This only logs; it does not raise FailedToConnectToPhotonEvent, so it ends no connect
        // coroutine.
        Debug.LogError("接続に失敗しました：" + cause);
    }
    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.LogError("Photonへの接続に失敗しました：" + cause);
        // Raising this ends both wait loops in TryConnectToServer.
        if (FailedToConnectToPhotonEvent != null)
        {
            FailedToConnectToPhotonEvent(cause);
        }
    }
    void OnReceivedRoomListUpdate()
    {
    }
    void OnJoinedRoom()
    {
        //グループ1、2の受信を有効にする
        for ( int i = 1; i < 3; i++)
        {
            // i takes the values 1 and 2, matching (int)MANAGER and (int)OBJECT, the group numbers
            // CreateGameObject passes to Photon.
            PhotonNetwork.SetReceivingEnabled(i, true);
        }
        
        
    }
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
       
    }
    /// <summary>
    /// This runs whenever any other player leaves, whoever that player was.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        //接続が途切れたら、プレイヤーが生成されていても削除する
        GameManager.DestroyOfflineCoopPlayer();
    }
    void OnPhotonRandomJoinFailed()
    {
        Debug.LogWarning("ランダム入室に失敗しました。");
        if (PhotonRandomJoinFailedEvent != null)
        {
            PhotonRandomJoinFailedEvent();
        }
    }
    void OnConnectedToMaster()
    {

    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        
    }
    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
       
    }
    void OnPhotonMaxCccuReached()
    { 

    }
    void OnPhotonCustomRoomPropertiesChanged()
    {
    }
    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
    }
    void OnUpdatedFriendList()
    {

    }
   
    void OnCustomAuthenticationFailed(string debugMessage)
    {
     
    }
    #endregion

    #region インスタンス化.
    /// <summary>
    /// インスタンス化に必要な事前処理
    /// </summary>
    public void PrefabChashClear()
    {
        // Both caches are keyed by prefab name and are cleared together so they stay in step.
        PhotonNetwork.PrefabCache.Clear();
        NetworkingPeer.PrefabCache.Clear();
    }

    public void PrefabChashAdd(GameObject target_object)
    {
        // A null object is ignored. Otherwise the object is stored under its name in both caches,
        // replacing any entry with the same name, so a name-based instantiate resolves to this
        // object.
        if(target_object == null)
        {
            return;
        }
        if (!PhotonNetwork.PrefabCache.ContainsKey(target_object.name))
        {
            PhotonNetwork.PrefabCache.Add(target_object.name, target_object);
        }
        else
        {
            PhotonNetwork.PrefabCache[target_object.name] = target_object;
        }

        if (!NetworkingPeer.PrefabCache.ContainsKey(target_object.name))
        {
            NetworkingPeer.PrefabCache.Add(target_object.name, target_object);
        }
        else
        {
            NetworkingPeer.PrefabCache[target_object.name] = target_object;
        }
    }

    /// <summary>
    /// ゲームオブジェクトを生成する。
    /// オフライン時はUnityの通常処理を使用する
    /// </summary>
    public GameObject CreateGameObject(GameObject target_object, Vector3 target_pos,Quaternion target_rot, NetWorkManager.OBJECT_TYPE group)
	{
        //通信モードがオフラインならば、
		if (PhotonNetwork.offlineMode)
        {
            // Offline, a plain Unity Instantiate is used and the group argument is ignored.
            return Instantiate(target_object, target_pos, target_rot) as GameObject;
        }
       
        //マスターならばシーンオブジェクトとして生成する
        if (IsMaster)
		{
			// Online, only the master client creates the object, as a scene object found by
			// target_object.name, so that name must resolve to a prefab on every client.
			return PhotonNetwork.InstantiateSceneObject(target_object.name, target_pos, target_rot,(int)group, null) ;
		}
        // An online non-master client gets null, so callers must handle a null result.
        return null;
	}

    /// <summary>
    /// ゲームオブジェクトを消去する。
    /// オフライン時はUnityの通常処理を使用する
    /// </summary>
    public void GameObjectDestory(GameObject target_object)
    {
        //通信モードがオフラインならば、
        if ( PhotonNetwork.offlineMode )
        {
            // Offline, a local Unity Destroy is used.
            Destroy(target_object);
            return;
        }

        // Online, only the master client destroys; the call does nothing on other clients.
        if (IsMaster)
        {
            PhotonNetwork.Destroy(target_object);
        }
    }

    /// <summary>
    /// 複数人で連携して同じ処理を相手側でも発生させる
    /// </summary>
    /// <param name="target_view">どのフォトンビューに送るのか指定する</param>
    /// <param name="methodName">どの処理を実行するのか</param>
    /// <param name="target">送る対象</param>
    /// <param name="parameters">送るデータ</param>
    public void RPC(PhotonView target_view,string methodName, PhotonTargets target, params object[] parameters)
    {
        // Offline or outside a room the call is dropped, and the method is not run locally either.
        if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom )
        {
            target_view.RPC(methodName,target,parameters);
        }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom)
        {
            // This overload sends through this component's photonView property rather than the
            // MyPhotonView field.
            photonView.RPC(methodName, target, parameters);
        }
    }

    /// <summary>
    /// 独自イベントの受信処理を登録する
    /// </summary>
    public void RegisterOriginalPhotonEvent()
    {
        // Awake calls this once; a second call would add the same handler twice.
        PhotonNetwork.OnEventCall += OnOriginalEvent;
    }

    /// <summary>
    /// Every raised event reaches here, including code 101 from SendInstantiate; the body ignores
    /// them all.
    /// </summary>
    private static void OnOriginalEvent( byte eventCode , object content, int senderId)
    {
    }

    /// <summary>
    /// Unlike CreateGameObject, this takes the prefab object itself, so no name lookup is needed
    /// locally. Checks run in order: connected and in a room, master client, non-null prefab, root
    /// PhotonView; any failure gives null.
    /// </summary>
    public static GameObject InstantiateSceneObject(GameObject prefabGo, string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null)
    {
        if (!PhotonNetwork.connected || (PhotonNetwork.InstantiateInRoomOnly && !PhotonNetwork.inRoom))
        {
            return null;
        }

        if (!PhotonNetwork.isMasterClient)
        {
            return null;                    // let the master client instantiate and allocate the scene objects for that client
        }

        if (prefabGo == null)
        {
            return null;
        }
        if (prefabGo.GetComponent<PhotonView>() == null)
        {
            return null;
        }

        // One scene view ID is allocated per PhotonView in the hierarchy; for example, a root view
        // with two child views gets three IDs, and viewIDs[0] becomes the network ID.
        Component[] views = prefabGo.GetPhotonViewsInChildren();

        int[] viewIDs = PhotonNetwork.AllocateSceneViewIDs(views.Length);
        // A null here means no IDs could be allocated, so nothing is sent or created.
        if (viewIDs == null)
        {
            return null;
        }

        // The event goes out with global room caching. Then the object is built locally through
        // DoInstantiate from the same hashtable, because the sender does not receive its own
        // raised event by default.
        ExitGames.Client.Photon.Hashtable instantiationData = SendInstantiate(prefabName, position, rotation, group, viewIDs, data, true);

        return PhotonNetwork.networkingPeer.DoInstantiate(instantiationData, PhotonNetwork.networkingPeer.mLocalActor, prefabGo);
    }

    /// <summary>
    /// インスタンス化イベントを送信する
    /// </summary>
    internal static ExitGames.Client.Photon.Hashtable SendInstantiate(string prefabName, Vector3 position, Quaternion rotation, int group, int[] viewIDs, object[] data, bool isGlobalObject)
    {
        // viewIDs must not be empty, or this index throws.
        int networkID = viewIDs[0];      // -1 if on local instantiation


        ExitGames.Client.Photon.Hashtable instantiateEvent = new ExitGames.Client.Photon.Hashtable();  // This players info is sent via ActorID
        // Key 0, the prefab name, is always present.
        instantiateEvent[(byte)0] = prefabName;

        // Keys 1–5 and 8 are written only when they differ from their defaults, so a reader must
        // assume Vector3.zero, Quaternion.identity, group 0, a single view ID, no data and level
        // prefix 0 when a key is missing.
        if (position != Vector3.zero)
        {
            instantiateEvent[(byte)1] = position;
        }

        if (rotation != Quaternion.identity)
        {
            instantiateEvent[(byte)2] = rotation;
        }

        if (group != 0)
        {
            instantiateEvent[(byte)3] = group;
        }

        if (viewIDs.Length > 1)
        {
            // With one view, its ID travels only under key 7.
            instantiateEvent[(byte)4] = viewIDs; // informing other clients of instantiation
        }

        if (data != null)
        {
            instantiateEvent[(byte)5] = data;
        }

        if (PhotonNetwork.networkingPeer.currentLevelPrefix > 0)
        {
            instantiateEvent[(byte)8] = PhotonNetwork.networkingPeer.currentLevelPrefix;
        }

        // Keys 6 (server time in ms) and 7 (the first view ID) are always written.
        instantiateEvent[(byte)6] = PhotonNetwork.networkingPeer.ServerTimeInMilliSeconds;
        instantiateEvent[(byte)7] = networkID;

        // Global caching keeps the event in the room cache after the sender leaves, so later
        // joiners still receive it.
        RaiseEventOptions raiseEventOptions = new RaiseEventOptions() { CachingOption = (isGlobalObject) ? ExitGames.Client.Photon.Lite.EventCaching.AddToRoomCacheGlobal : ExitGames.Client.Photon.Lite.EventCaching.AddToRoomCache };
        // The event is sent reliably under code OriginalInstantiation (101), not Photon's own
        // instantiation code.
        PhotonNetwork.networkingPeer.OpRaiseEvent(OriginalInstantiation, instantiateEvent, true, raiseEventOptions);
        return instantiateEvent;
    }
    #endregion

    #region カスタム定義型.
    /// <summary>
    /// カスタム定義型を登録する
    /// </summary>
    private static void RegistCustomType()
    {
        //カスタム要素クラスを使用できるようにする
        ExitGames.Client.Photon.PhotonPeer.RegisterType(typeof(EnemyStatusParameter), (byte)((int)CUSTOM_TYPE.ENEMY_STATUS), SerializeEnemyStatusParameter, DeserializeEnemyStatusParameter);         //エネミー情報
        // As in the line above, each type is paired with a CUSTOM_TYPE code and a serializer pair;
        // the codes must be distinct and identical on every client, and Awake registers them
        // before any connection.
        ExitGames.Client.Photon.PhotonPeer.RegisterType(typeof(PlayerStatusParameter), (byte)((int)CUSTOM_TYPE.PLAYER_STATUS), SerializePlayerStatusParameter, DeserializePlayerStatusParameter);     //プレイヤー情報
        ExitGames.Client.Photon.PhotonPeer.RegisterType(typeof(PhotonTestParameter), (byte)((int)CUSTOM_TYPE.PHOTON_TEST), SerializePhotonTestParameter, DeserializePhotonTestParameter);     //デモ用
    }

    /// <summary>
    /// エネミーのステータスの変換用関数
    /// </summary>
    private static byte[] SerializeEnemyStatusParameter(object customobject)
    {
        EnemyStatusParameter c = (EnemyStatusParameter)customobject;

        // Four bytes hold exactly one 4-byte value; Protocol.Serialize advances index past what it
        // writes.
        byte[] bytes = new byte[4];
        int index = 0;
        //体力
        ExitGames.Client.Photon.Protocol.Serialize(c.HP, bytes, ref index);
        return bytes;
    }

    private static object DeserializeEnemyStatusParameter(byte[] bytes)
    {
        EnemyStatusParameter c = new EnemyStatusParameter();
        int index = 0;
        //体力
        ExitGames.Client.Photon.Protocol.Deserialize(out c.HP, bytes, ref index);
        return c;
    }

    /// <summary>
    /// プレイヤーのステータスの変換用関数
    /// </summary>
    /// <param name="customobject"></param>
    /// <returns></returns>
    private static byte[] SerializePlayerStatusParameter(object customobject)
    {

        PlayerStatusParameter c = (PlayerStatusParameter)customobject;

        // Twelve bytes hold three 4-byte values: HP at 0–3, Action at 4–7, SlotIndex at 8–11.
        byte[] bytes = new byte[12];
        int index = 0;
        //体力
        ExitGames.Client.Photon.Protocol.Serialize(c.HP, bytes, ref index);
        //アクション
        ExitGames.Client.Photon.Protocol.Serialize(c.Action, bytes, ref index);
        //ウェポン
        ExitGames.Client.Photon.Protocol.Serialize(c.SlotIndex, bytes, ref index);
        return bytes;
    }

    private static object DeserializePlayerStatusParameter(byte[] bytes)
    {
        PlayerStatusParameter c = new PlayerStatusParameter();
        // Fields must be read in the same order they were written (HP, Action, SlotIndex), or the
        // values shift into the wrong fields.
        int index = 0;
        //体力
        ExitGames.Client.Photon.Protocol.Deserialize(out c.HP, bytes, ref index);
        //アクション
        ExitGames.Client.Photon.Protocol.Deserialize(out c.Action, bytes, ref index);
        //ウェポン
        ExitGames.Client.Photon.Protocol.Deserialize(out c.SlotIndex, bytes, ref index);
        return c;
    }

    /// <summary>
    /// システムテスト用
    /// </summary>
    /// <param name="customobject"></param>
    /// <returns></returns>
    private static byte[] SerializePhotonTestParameter(object customobject)
    {
        PhotonTestParameter c = (PhotonTestParameter)customobject;

        // Status fills the whole 4-byte buffer.
        byte[] bytes = new byte[4];
        int index = 0;
        //ステータス
        ExitGames.Client.Photon.Protocol.Serialize(c.Status, bytes, ref index);

        return bytes;
    }

    private static object DeserializePhotonTestParameter(byte[] bytes)
    {
        PhotonTestParameter c = new PhotonTestParameter();
        int index = 0;

        //ステータス
        ExitGames.Client.Photon.Protocol.Deserialize(out c.Status, bytes, ref index);

        return c;
    }
    #endregion

    #region MonoBehaviour継承

    void Awake()
    {
        // When another copy already exists, for example after a scene containing this object
        // reloads, the new copy destroys itself.
        if (_instance != null)
        {
            Destroy(gameObject);
            // Returning here keeps the duplicate from registering the custom types and the event
            // handler a second time.
            return;
        }
        _instance = this;
        // The surviving instance is kept across scene loads.
        DontDestroyOnLoad(gameObject);


        //カスタムクラスの登録
        RegistCustomType();

        //オリジナルイベント登録
        RegisterOriginalPhotonEvent();
    }
	
	// Use this for initialization
    void Start()
    {

        //自身のフォトンビューを取得
        MyPhotonView = gameObject.GetComponent<PhotonView>();

        //送信頻度設定
        PhotonNetwork.sendRate = SEND_RATE;
        // Start runs after Awake, so these Photon settings are in place before any automatic
        // connect below.
        PhotonNetwork.sendRateOnSerialize = SEND_RATE_ON_SERIALIZE;

        //リージョン設定
        PhotonNetwork.OverrideBestCloudServer(SERVER_REGION);

        //自動ロビー入室
        PhotonNetwork.autoJoinLobby = AUTO_JOIN_LOBBY;
    
        // AUTO_CONNECT is false, so callers must call ConnectToServer themselves.
        if (AUTO_CONNECT)
        {
            ConnectToServer();
        }
    }
	
    // Update is called once per frame
	void Update ()
    {
        

	}

    void LateUpdate()
    {
        
    }
   
    void OnEnable()
    {
        
    }

    void OnDisable()
    {
        // A duplicate destroyed in Awake still gets OnDisable and OnDestroy; this guard stops it
        // from disconnecting the live singleton.
        if (_instance != this) return;

        if (IsConnected)
        {
            DisconnectServer();
        }
    }

    void OnDestroy()
    {
        // Same guard as OnDisable; without it a destroyed duplicate would clear _instance, and
        // Instance would then return null.
        if (_instance != this) return;
        //切断処理を行う
        if (IsConnected)
        {
            // DisconnectServer checks IsConnected again itself, so the outer check only skips the
            // call.
            DisconnectServer();
        }

        //自身のインスタンス参照を消す
		_instance = null;
	}

    #endregion
}
