// Stand-in for Photon PUN's PhotonView: the network identity of a game object; its RPCs run at once on the
// local [RPC] methods of the object's components.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	private int _viewID;

	/// <summary>持ち主のプレイヤーID(0はシーンオブジェクト)。</summary>
	public int ownerId;

	public int viewID
	{
		get { return _viewID; }
		set
		{
			ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
			_viewID = value;
		}
	}

	public bool isSceneView
	{
		get { return ownerId == 0; }
	}

	/// <summary>自分の持ち物か(シーンオブジェクトはマスタークライアントの物)。</summary>
	public bool isMine
	{
		get { return ownerId == PhotonNetwork.player.ID || (isSceneView && PhotonNetwork.isMasterClient); }
	}

	public static PhotonView Get(Component component)
	{
		return component.GetComponent<PhotonView>();
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}
}
