/*
 * Keeps a player's position, rotation, attack state and status in sync over Photon. The owner
 * writes them each tick and other clients read them in the same order. On non-owned copies, Update
 * eases toward the last received pose and snaps when close or far, switching the motion speed
 * between moving and stopped. RPCs pass on attack reservations, weapon slot, emotion and the
 * special skill.
 */
using UnityEngine;

public class PlayerStatusParameter
{
	/// <summary>
	/// 残HP
	/// </summary>
	public float HP;
	/// <summary>
	/// 現在のアクション
	/// </summary>
	public int Action;
	/// <summary>
	/// 武器のスロット
	/// </summary>
	public int SlotIndex;
}

public class ZALNETOR_PhotonPlayer : ZALNETOR_PhotonBase
{
	private Vector3 correctPlayerPos;
	private Quaternion correctPlayerRot;

	bool isMove = false;

	public bool isMine
	{
		get { return photonView.isMine; }
	}

	protected override void Update()
	{
		// 自キャラは動かさない
		if (photonView.isMine == false)
		{
			if (isMove)
			{
				// 線形補間
				transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
				transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);

				//残りの距離
				float rest = (correctPlayerPos - transform.position).magnitude;
				//設定した誤差より小さい場合は、移動&移動中断の情報を出す
				if (rest <= 0.2f) {
					transform.position = correctPlayerPos;
					transform.rotation = correctPlayerRot;
					isMove = false;
					Actor.ActorMotion.SetSpeed(0f);
				} else {
					Actor.ActorMotion.SetSpeed(1f);
				}
				//一定以上離れている場合は、瞬間移動させる
				if (Vector3.Distance(transform.position, correctPlayerPos) >= 4f) {
					transform.position = correctPlayerPos;
					transform.rotation = correctPlayerRot;
				}
			}
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Write order is position, rotation, Attack, then Status, and the read branch must follow
		// it exactly.
		if (stream.isWriting)
		{
			// 移動
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			// 戦闘系と体力
			Actor.Attack.SerializeView(stream, info);
			Actor.Status.SerializeView(stream, info);
		}
		else
		{
			// 最新の位置と向き
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			// 戦闘系と体力
			Actor.Attack.DeserializeView(stream, info);
			Actor.Status.DeserializeView(stream, info);
			isMove = true;
		}
	}

	/// <summary>
	/// 攻撃ボタンの予約フラグを立てる
	/// </summary>
	[RPC]
	public void ReserveAttack()
	{
		Actor.Attack.HasReservation = true;
	}
	
	/// <summary>
	/// 装備している武器のスロット番号を設定する
	/// </summary>
	/// <param name="_slotIndex"></param>
	[RPC]
	public void SetWeaponIndex(int _slotIndex)
	{
		Actor.Status.SetWeaponIndex(_slotIndex);
	}

	/// <summary>
	/// 表情を設定する
	/// </summary>
	/// <param name="_emotion"></param>
	[RPC]
	public void SetEmotion(int _emotion)
	{
		// The int is cast to VoiceCommunicationName, and the PlayerEmotionActor component is
		// fetched on each call.
		MyTransform.GetComponent<PlayerEmotionActor>().Play((VoiceCommunicationName) _emotion);
	}

	/// <summary>
	/// 必殺技
	/// </summary>
	[RPC]
	public void DoSpecialSkill()
	{
		((ZALNETOR_SpecialSkill)Actor.SpecialSkill).StartSpecialSkill();
	}
}
