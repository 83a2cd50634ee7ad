/*
 * Receives Photon RPCs on one shared view and passes each straight to a static GameManager member,
 * so every player in the room creates co-op players, marks stage clears and warps through the same
 * code.
 */
using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// 同じ処理をゲーム内のプレイヤーオブジェクトに持たせないように
/// 一つのフォトンビューに全ての処理を持たせる 
/// </summary>
public class PhotonViewManager : Photon.MonoBehaviour
{

    /// <summary>
    /// 通信データの送信、受信
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //ストリームが生で送信だった場合、
        }
        else
        {
            //生成したオブジェクトが他人ならば、
        }
    }

#region RPCアトリビュートブロック.
[RPC]
		private void CreateCoopPlayer(string _userID, int _photonID, int _actorName,int _viewID)
	{
			// The four values pass through unchanged and in the order the RPC delivered them.
			GameManager.CreateCoopPlayer(_userID, _photonID, _actorName, _viewID);
	}
	
    [RPC]
    private void GameClear()
    {
        // Only sets the shared static flag; whatever reads IsStageCleared acts on the clear.
        GameManager.IsStageCleared = true;
    }

    [RPC]
    private void Warp(Vector3 _pos)
    {
        GameManager.Warp(_pos);
    }
#endregion

    void Start ()
    {
       
    }

    void Update ()
    {
           
    }

    
}
