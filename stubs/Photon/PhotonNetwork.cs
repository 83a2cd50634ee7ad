// Stand-in for Photon PUN's PhotonNetwork: no server is contacted. Connecting succeeds at once; creating or
// joining a room gives a local room holding the local player, who is its master client. Callbacks go to every
// MonoBehaviour's object by SendMessage, as PUN sends them.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using ExitGames.Client.Photon;

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;

	public delegate void EventCallback(byte eventCode, object content, int senderId);

	/// <summary>他のプレイヤーが上げたイベントの受け手(部屋に他のプレイヤーはいないので呼ばれない)。</summary>
	public static EventCallback OnEventCall;

	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();

	public static bool isMessageQueueRunning = true;
	public static bool autoJoinLobby = true;
	public static bool InstantiateInRoomOnly = true;
	public static int sendRate = 20;
	public static int sendRateOnSerialize = 10;

	private static bool isConnected;
	private static bool offline;
	private static Room currentRoom;
	private static int roomCount;
	private static int lastSceneViewId;
	private static int lastPlayerViewId;

	public static PhotonPlayer player
	{
		get { return networkingPeer.mLocalActor; }
	}

	/// <summary>部屋にいるプレイヤー(この端末のプレイヤーだけ)。</summary>
	public static PhotonPlayer[] playerList
	{
		get { return currentRoom != null ? currentRoom.players.ToArray() : new PhotonPlayer[0]; }
	}

	public static string playerName
	{
		get { return player.name; }
		set { player.name = value; }
	}

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline)
			{
				return;
			}
			offline = value;
			currentRoom = null;
			isConnected = false;
			if (offline)
			{
				SendMonoMessage("OnConnectedToMaster");
			}
		}
	}

	public static bool connected
	{
		get { return offline || isConnected; }
	}

	public static ConnectionState connectionState
	{
		get { return connected ? ConnectionState.Connected : ConnectionState.Disconnected; }
	}

	public static Room room
	{
		get { return currentRoom; }
	}

	public static bool inRoom
	{
		get { return currentRoom != null; }
	}

	public static bool isMasterClient
	{
		get { return offline || (currentRoom != null && currentRoom.masterClientId == player.ID); }
	}

	#region 接続
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (isConnected)
		{
			return false;
		}
		isConnected = true;
		// Unlike PUN, which answers once the server does, these callbacks run inside this call,
		// and the game version is not used.
		SendMonoMessage("OnConnectedToPhoton");
		if (autoJoinLobby)
		{
			SendMonoMessage("OnJoinedLobby");
		}
		else
		{
			SendMonoMessage("OnConnectedToMaster");
		}
		return true;
	}

	/// <summary>接続先の地域。つなぐサーバーはないので、何も変わらない。</summary>
	public static bool OverrideBestCloudServer(CloudServerRegion cloudServerRegion)
	{
		return true;
	}

	public static void Disconnect()
	{
		if (!isConnected)
		{
			return;
		}
		if (currentRoom != null)
		{
			LeaveRoomState();
			SendMonoMessage("OnLeftRoom");
		}
		isConnected = false;
		SendMonoMessage("OnDisconnectedFromPhoton");
	}

	/// <summary>グループの受信の切り替え。他のプレイヤーから届くものはないので、何も変わらない。</summary>
	public static void SetReceivingEnabled(int group, bool enabled)
	{
	}
	#endregion

	#region ルーム
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!CanEnterRoom("CreateRoom"))
		{
			return false;
		}
		EnterRoom(roomName);
		SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!CanEnterRoom("JoinRoom"))
		{
			return false;
		}
		// PUN fails a join to a room that does not exist; here any name gives a new room.
		EnterRoom(roomName);
		SendMonoMessage("OnJoinedRoom");
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!CanEnterRoom("JoinRandomRoom"))
		{
			return false;
		}
		// The property and player-count filters are not used, and a new room is made where PUN
		// would fail with no room to join.
		EnterRoom(null);
		SendMonoMessage("OnJoinedRoom");
		return true;
	}

	public static bool LeaveRoom()
	{
		if (currentRoom == null)
		{
			Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room");
			return false;
		}
		LeaveRoomState();
		SendMonoMessage("OnLeftRoom");
		if (!offline)
		{
			SendMonoMessage(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster");
		}
		return true;
	}

	private static bool CanEnterRoom(string operation)
	{
		if (!connected || currentRoom != null)
		{
			Debug.LogError("PhotonNetwork." + operation + "() failed: not connected, or already in a room");
			return false;
		}
		return true;
	}

	private static void EnterRoom(string roomName)
	{
		roomCount++;
		currentRoom = new Room(string.IsNullOrEmpty(roomName) ? "room" + roomCount : roomName);
		// PUN's actor numbers come from the room's server; here the local player is always 1.
		player.ID = 1;
		currentRoom.players.Add(player);
		currentRoom.masterClientId = player.ID;
	}

	private static void LeaveRoomState()
	{
		currentRoom = null;
		player.ID = -1;
	}
	#endregion

	#region インスタンス化
	public static int AllocateSceneViewID()
	{
		lastSceneViewId++;
		if (lastSceneViewId >= MAX_VIEW_IDS)
		{
			Debug.LogError("PhotonNetwork: no scene view ID left");
			return -1;
		}
		return lastSceneViewId;
	}

	/// <summary>この端末のプレイヤーが持つビューのID(プレイヤーID×MAX_VIEW_IDS+連番)。</summary>
	public static int AllocateViewID()
	{
		lastPlayerViewId++;
		if (lastPlayerViewId >= MAX_VIEW_IDS)
		{
			// PUN throws when a player's IDs run out and reuses IDs that destroyed views freed;
			// here the count only rises and -1 is returned.
			Debug.LogError("PhotonNetwork: no view ID left for player " + player.ID);
			return -1;
		}
		return player.ID * MAX_VIEW_IDS + lastPlayerViewId;
	}

	public static int[] AllocateSceneViewIDs(int countOfNewViews)
	{
		int[] viewIDs = new int[countOfNewViews];
		for (int i = 0; i < countOfNewViews; i++)
		{
			viewIDs[i] = AllocateSceneViewID();
			if (viewIDs[i] < 0)
			{
				return null;
			}
		}
		return viewIDs;
	}

	/// <summary>マスタークライアントがシーンオブジェクトとして作る。</summary>
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		if (!connected || (InstantiateInRoomOnly && !inRoom) || !isMasterClient)
		{
			return null;
		}
		GameObject prefab = LoadPrefab(prefabName);
		if (prefab == null)
		{
			Debug.LogError("PhotonNetwork: no prefab named " + prefabName);
			return null;
		}
		if (prefab.GetComponent<PhotonView>() == null)
		{
			// PUN refuses a prefab without a PhotonView; here one is added to the loaded prefab
			// itself.
			prefab.AddComponent<PhotonView>();
		}
		int[] viewIDs = AllocateSceneViewIDs(prefab.GetPhotonViewsInChildren().Length);
		if (viewIDs == null)
		{
			return null;
		}
		Hashtable evData = new Hashtable();
		evData[(byte)0] = prefabName;
		evData[(byte)1] = position;
		evData[(byte)2] = rotation;
		evData[(byte)3] = group;
		evData[(byte)4] = viewIDs;
		evData[(byte)5] = data;
		evData[(byte)7] = viewIDs[0];
		return networkingPeer.DoInstantiate(evData, player, prefab);
	}

	public static void Destroy(GameObject targetGo)
	{
		if (targetGo != null)
		{
			// Only the Unity object is destroyed: there is no ownership check, no destroy event,
			// and its view IDs are not freed as PUN's Destroy does.
			UnityEngine.Object.Destroy(targetGo);
		}
	}

	internal static GameObject LoadPrefab(string prefabName)
	{
		GameObject prefab;
		if (!PrefabCache.TryGetValue(prefabName, out prefab) || prefab == null)
		{
			prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
			if (prefab != null)
			{
				PrefabCache[prefabName] = prefab;
			}
		}
		return prefab;
	}
	#endregion

	#region RPC
	/// <summary>
	/// RPC を送る。部屋にいるのはこの端末だけなので、All・AllBuffered と(自分がマスターなら)MasterClient は
	/// その場でこの端末のビューの [RPC] メソッドを実行し、Others は誰にも届かない。
	/// </summary>
	public static void RPC(PhotonView view, string methodName, PhotonTargets target, params object[] parameters)
	{
		if (view == null)
		{
			Debug.LogError("PhotonNetwork.RPC(" + methodName + "): no PhotonView");
			return;
		}
		if (!inRoom && !offline)
		{
			Debug.LogError("PhotonNetwork.RPC(" + methodName + ") can only be called in a room");
			return;
		}
		if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && isMasterClient))
		{
			ExecuteRpc(view, methodName, parameters ?? new object[0]);
		}
	}

	private static void ExecuteRpc(PhotonView view, string methodName, object[] parameters)
	{
		PhotonMessageInfo info = new PhotonMessageInfo(player, networkingPeer.ServerTimeInMilliSeconds, view);
		HashSet<MethodInfo> done = new HashSet<MethodInfo>();
		bool found = false;
		foreach (UnityEngine.MonoBehaviour component in view.GetComponents<UnityEngine.MonoBehaviour>())
		{
			for (Type type = component.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name != methodName || !method.IsDefined(typeof(RPC), true) || !done.Add(method.GetBaseDefinition()))
					{
						continue;
					}
					object[] args = RpcArguments(method.GetParameters(), parameters, info);
					if (args == null)
					{
						continue;
					}
					found = true;
					try
					{
						method.Invoke(component, args);
					}
					catch (TargetInvocationException e)
					{
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
		}
		if (!found)
		{
			Debug.LogError("PhotonView " + view.viewID + " has no [RPC] method " + methodName + " taking " + parameters.Length + " argument(s)");
		}
	}

	/// <summary>メソッドの引数に合えば、渡す引数(最後が PhotonMessageInfo ならそれを足す)。合わなければ null。</summary>
	private static object[] RpcArguments(ParameterInfo[] ps, object[] parameters, PhotonMessageInfo info)
	{
		int n = parameters.Length;
		object[] args;
		if (ps.Length == n + 1 && ps[n].ParameterType == typeof(PhotonMessageInfo))
		{
			args = new object[n + 1];
			args[n] = info;
		}
		else if (ps.Length == n)
		{
			args = new object[n];
		}
		else
		{
			return null;
		}
		for (int i = 0; i < n; i++)
		{
			Type t = ps[i].ParameterType;
			if (parameters[i] == null ? t.IsValueType : !t.IsInstanceOfType(parameters[i]))
			{
				return null;
			}
			args[i] = parameters[i];
		}
		return args;
	}
	#endregion

	/// <summary>PUN と同じく、シーンの MonoBehaviour を持つ各オブジェクトへ SendMessage でコールバックを送る。</summary>
	private static void SendMonoMessage(string methodName)
	{
		HashSet<GameObject> done = new HashSet<GameObject>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
		{
			GameObject go = ((UnityEngine.MonoBehaviour)o).gameObject;
			if (!done.Add(go))
			{
				continue;
			}
			go.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
