// Stand-in for Photon PUN's NetworkingPeer: the client side of the connection. Nothing is sent anywhere:
// the local player is alone in its room, so events for the others reach no one.
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public class NetworkingPeer
{
	public static Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();

	/// <summary>この端末のプレイヤー。</summary>
	public PhotonPlayer mLocalActor = new PhotonPlayer(true, -1, string.Empty);

	public short currentLevelPrefix;

	public int ServerTimeInMilliSeconds
	{
		// In this stub this comes from the local Time.time, unlike PUN, where it follows the
		// Photon server's clock.
		get { return (int)(Time.time * 1000f); }
	}

	/// <summary>イベントを部屋の他のプレイヤーへ送る。部屋には他に誰もいないので届く先はない。</summary>
	public bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
	{
		return PhotonNetwork.inRoom;
	}

	/// <summary>インスタンス化イベントの内容どおりにオブジェクトを作り、ビューIDを振る。</summary>
	public GameObject DoInstantiate(Hashtable evData, PhotonPlayer photonPlayer, GameObject resourceGameObject)
	{
		string prefabName = (string)evData[(byte)0];
		Vector3 position = evData.ContainsKey((byte)1) ? (Vector3)evData[(byte)1] : Vector3.zero;
		Quaternion rotation = evData.ContainsKey((byte)2) ? (Quaternion)evData[(byte)2] : Quaternion.identity;
		int instantiationId = (int)evData[(byte)7];
		int[] viewIDs = evData.ContainsKey((byte)4) ? (int[])evData[(byte)4] : new int[] { instantiationId };

		if (resourceGameObject == null)
		{
			resourceGameObject = PhotonNetwork.LoadPrefab(prefabName);
			if (resourceGameObject == null)
			{
				Debug.LogError("PhotonNetwork: no prefab named " + prefabName);
				return null;
			}
		}

		GameObject go = (GameObject)Object.Instantiate(resourceGameObject, position, rotation);
		if (go.GetComponent<PhotonView>() == null)
		{
			go.AddComponent<PhotonView>();
		}
		PhotonView[] views = go.GetPhotonViewsInChildren();
		for (int i = 0; i < views.Length && i < viewIDs.Length; i++)
		{
			views[i].viewID = viewIDs[i];
		}
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(photonPlayer, ServerTimeInMilliSeconds, views[0]), SendMessageOptions.DontRequireReceiver);
		return go;
	}
}
