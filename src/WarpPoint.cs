/*
 * Moves the player to a child "PopUpPoint" once Start has found that child and a "Trigger" child.
 * In a network room the move is sent as an RPC to every client; otherwise it happens locally.
 */
using UnityEngine;

/// <summary>
/// ワープポインタ.
/// </summary>
public class WarpPoint : MonoBehaviourBase
{
    #region プロパティ.

	/// <summary>初期化済みか判定.</summary>
	private bool Initialized;

	/// <summary>トリガー取得.</summary>
	private Transform Trigger;

	/// <summary>ワープ後の位置取得.</summary>
	private Transform PopUpPoint;

	#endregion

	/// <summary>
	/// ワープ.
	/// </summary>
	public void Warp ()
	{
		// 初期化済でないならリターン.
		if (Initialized == false)
		{
			// Warp does nothing until Start has located both children.
			return;
		}

		// ネットワークに繋がっているなら.
		if (NetWorkManager.Instance.IsInRoom)
		{
			// ネットワーク経由でワープ.
			NetWorkManager.Instance.photonView.RPC("Warp", PhotonTargets.All, PopUpPoint.transform.position);
		}
		else
		{
			// 仮想ローカルでワープ.
			GameManager.Warp(PopUpPoint.transform.position);
		}
	}

    #region Start,update

	/// <summary>
	/// 開始処理.
	/// </summary>
	private void Start ()
	{
		if (MyTransform.localPosition != Vector3.zero)
		{
			Debug.LogWarning("ポジションが" + Vector3.zero + "以外なので移動します。");
			// Start forces this object to its parent's origin, logging a warning when it was
			// elsewhere.
			MyTransform.localPosition = Vector3.zero;
		}

		// Triggerの取得.
		Trigger = MyTransform.FindChild("Trigger");
		if (Trigger == null)
		{
			Debug.LogError("Triggerが見つかりません。");
			return;
		}

		// PopUpPointを取得.
		PopUpPoint = MyTransform.FindChild("PopUpPoint");
		if (PopUpPoint == null)
		{
			Debug.LogError("PopUpPointが見つかりません。");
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
    #endregion
}
