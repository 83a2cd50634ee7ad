using UnityEngine;

/// <summary>
/// ワープポイントにトリガーをおいて、そのトリガーに触れたらワープさせる
/// </summary>
public class WarpTrigger : MonoBehaviourBase
{
	/// <summary>初期化済みか判定.</summary>
	private bool Initialized;

	/// <summary>自身の親のワープポインタ取得.</summary>
	private WarpPoint MyWarpPoint;

	#region Start,Update

	/// <summary>
	/// 開始処理.
	/// </summary>
	private void Start ()
	{
		// 親からワープポインタを取得.
		MyWarpPoint = MyTransform.parent.GetComponent<WarpPoint>();
		// Needs a WarpPoint on the direct parent; otherwise the trigger stays inert.
		if (MyWarpPoint == null)
		{
			return;
		}

		Initialized = true;
	}
	
	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update ()
	{
	}

	/// <summary>
	/// トリガーに入った時.
	/// </summary>
	private void OnTriggerEnter (Collider _collider)
	{
		// 初期化してないならリターン.
		if (Initialized == false)
		{
			return;
		}

		// タグがプレイヤーならワープさせる.
		if (_collider.tag == "Player")
		{
			// ネットワークに繋がっているなら.
			if (NetWorkManager.Instance.IsInRoom)
			{
				// 自ユーザの時だけワープする.
				if (_collider.GetComponent<ZALNETOR_Actor>().MyPhotonView.isMine)
				{
					// In a room only the owner of the touching actor warps, so each entry sends
					// one RPC rather than one from every client. The collider needs a
					// ZALNETOR_Actor.
					MyWarpPoint.Warp();
				}
			}
			else // 繋がっていないなら.
			{
				MyWarpPoint.Warp();
			}
		}
	}
	#endregion
}
