/*
 * Keeps an enemy's HP in sync over Photon, and for a boss also its position and rotation. On each
 * serialization tick the owner writes these values and other clients read them. A received HP is
 * applied only when it is lower than the local value. For a boss, the non-owner's Update eases its
 * transform toward the last received pose. The static helpers let other code send HP changes and
 * boss attack commands as RPCs. Receivers apply the HP or hand the combo and the looked-up target
 * player to the enemy's AI.
 */
using UnityEngine;

public class EnemyStatusParameter
{
	public float HP;
}

public class EnemyAttackParameter
{
	public int combo;
	public int target;
}

public class ZALNETOR_PhotonEnemy : ZALNETOR_PhotonBase
{
	/// <summary>
	/// Units of distance from the received position at or beyond which a boss snaps into place
	/// instead of easing.
	/// </summary>
	private const float POS_WARP_THRESHOLD = 4f;
	private const float ROT_WARP_THRESHOLD = 90f;
	private const float MOVE_MARGIN = 0.2f;
	private const float TURN_MARGIN = 1.5f;

	public bool isMine
	{
		get { return photonView.isMine; }
	}

	private bool isBoss = false;
	public bool IsBoss
	{
		get { return isBoss; }
		set { isBoss = value; }
	}

	private ZALNETOR_Status status;

	private Vector3 correctPlayerPos;
	private Quaternion correctPlayerRot;

	/// <summary>
	/// Both flags are raised on every received boss packet and each is cleared by Update when its
	/// target is reached; motion speed drops to 0 only once both are cleared.
	/// </summary>
	bool isMove = false;
	bool isTurn = false;

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The read order must mirror the write order, so sender and receiver need the same IsBoss
		// value or the stream is read out of step.
		if (IsBoss) {
			if (stream.isWriting) {
				stream.SendNext(status.HP);
				stream.SendNext(transform.position);
				stream.SendNext(transform.rotation);
				Actor.Status.SerializeView(stream, info);
			} else {
				float setHP = (float) stream.ReceiveNext();
				// 同期で受け取る値は大きくならない
				if (setHP < status.HP) {
					status.HP = setHP;
				}
				correctPlayerPos = (Vector3) stream.ReceiveNext();
				correctPlayerRot = (Quaternion) stream.ReceiveNext();
				Actor.Status.DeserializeView(stream, info);

				isMove = true;
				isTurn = true;
			}
		} else {
			if (stream.isWriting) {
				stream.SendNext(status.HP);
				Actor.Status.SerializeView(stream, info);
			} else {
				float setHP = (float) stream.ReceiveNext();
				// 同期で受け取る値は大きくならない
				if (setHP < status.HP) {
					status.HP = setHP;
				}
				Actor.Status.DeserializeView(stream, info);
			}
		}
	}

	protected override void Update()
	{
		if (!IsBoss) {
			return;
		}
		// マスター以外はユーザーが操作している可能性があるので移動はしない
		if (photonView.isMine == false)
		{
			if (isMove)
			{
				// With the factor deltaTime*5 at 60 fps, each frame covers about 8% of the
				// remaining gap.
				transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);

				//残りの距離
				float rest = (correctPlayerPos - transform.position).magnitude;
				//設定した誤差より小さいか、一瞬で移動してきた場合は、瞬間移動させ移動終了を知らせる
				if (rest <= MOVE_MARGIN || (Vector3.Distance(transform.position, correctPlayerPos) >= POS_WARP_THRESHOLD)) {
					transform.position = correctPlayerPos;
					isMove = false;
					if (!isTurn) {
						Actor.ActorMotion.SetSpeed(0f);
					}
				} else {
					Actor.ActorMotion.SetSpeed(1f);
				}
			}
			if (isTurn) {
				// Quaternion同士の角度を求める。
				float angleRest = Quaternion.Angle(transform.rotation, correctPlayerRot);
				// Angles of 1.5 degrees or less, or 90 or more, snap at once; anything in between
				// is eased.
				if (angleRest <= TURN_MARGIN || angleRest >= ROT_WARP_THRESHOLD)
				{
					transform.rotation = correctPlayerRot;
					isTurn = false;
					if (!isMove) {
						Actor.ActorMotion.SetSpeed(0f);
					}
				}
				else
				{
					transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
					Actor.ActorMotion.SetSpeed(1f);
				}
			}
		}
	}

	protected override void Start()
	{
		// The serialization callback reads HP through this cached reference.
		status = transform.GetComponent<ZALNETOR_Status>();
	}

	/// <summary>
	/// プレイヤーのステータス変化
	/// </summary>
	/// <param name="hp"></param>
	private void EnemyStatusChange(float hp)
	{
		// HPだけ
		PhotonNetwork.RPC(
			photonView,
			"EnemyStatusChange",
			PhotonTargets.Others,
			new EnemyStatusParameter{HP = hp});
	}

	[RPC]
	private void EnemyStatusChange(EnemyStatusParameter _param, PhotonMessageInfo _info)
	{
		ZALNETOR_Status currentStatus = transform.GetComponent<ZALNETOR_Status>();
		// The status is looked up on each call, and the same lower-only HP rule as the stream
		// applies.
		if (currentStatus != null && _param.HP < currentStatus.HP) {
			currentStatus.HP = _param.HP;
		}
	}

	/// <summary>
	/// エネミーステータス変更
	/// </summary>
	/// <param name="trans"></param>
	/// <param name="hp"></param>
	public static void EnemyStatusChange(Transform trans, float hp) {
		// Outside a room nothing is sent.
		if (!NetWorkManager.Instance.IsInRoom) {
			return;
		}
		ZALNETOR_PhotonEnemy pe = trans.GetComponent<ZALNETOR_PhotonEnemy>();
		if (pe != null) {
			pe.EnemyStatusChange(hp);
		}
	}

	/// <summary>
	/// ボスの攻撃（全プレイヤー）
	/// </summary>
	/// <param name="combo">コンボID</param>
	/// <param name="_target">攻撃対象プレイヤー</param>
	private void EnemyAttack(int combo, ZALNETOR_Actor _target)
	{
		// The payload is [combo, target view ID], and the receiving RPC reads the same two
		// positions.
		int[] param = new int[2];
		param[0] = combo;
		param[1] = _target.MyPhotonView.viewID;
		PhotonNetwork.RPC(
			photonView,
			"EnemyAttack",
			PhotonTargets.Others,
			param
			);
	}

	[RPC]
	private void EnemyAttack(int[] _param, PhotonMessageInfo _info)
	{
		ZALNETOR_Actor target = null;
		// Linear search over co-op players. If several match, the last one wins; if none match,
		// the AI gets a null target.
		for (int i = 0; i < GameManager.CoopPlayerList.Count; i++) {
			if (GameManager.CoopPlayerList[i].Actor.MyPhotonView.viewID == _param[1]) {
				target = GameManager.CoopPlayerList[i].Actor;
			}
		}

		ZALNETOR_AI ai = transform.GetComponent<ZALNETOR_AI>();

		ai.AttackCommand(_param[0], target);
	}

	/// <summary>
	/// ボスの攻撃（全プレイヤー）
	/// </summary>
	/// <param name="trans"></param>
	/// <param name="combo"></param>
	/// <param name="_target"></param>
	public static void EnemyAttack(Transform trans, int combo, ZALNETOR_Actor _target)
	{
		ZALNETOR_PhotonEnemy pe = trans.GetComponent<ZALNETOR_PhotonEnemy>();

		// 注意：Player側から使われるため、RPCやPhotonのためのガードはこっち側にも入れておくこと
		if (pe == null || !NetWorkManager.Instance.IsInRoom || !NetWorkManager.Instance.IsMaster || !pe.Actor.MyPhotonView.isMine || !pe.IsBoss)
		{
			return;
		}

		if (pe != null)
		{
			pe.EnemyAttack(combo, _target);
		}
	}

	[RPC]
	private void SetAilment(int _ailment) {
		if (Actor != null && Actor.Status != null) {
			// The int from the RPC is cast straight to AILMENT_TYPE, so both ends must share that
			// enum's numbering.
			Actor.Status.SetAilment((AILMENT_TYPE)_ailment);
		}
	}

	[RPC]
	private void AilmentDamagePopup(int _damage)
	{
		// The popup appears at the actor's current position in the normal damage color.
		ActorDamagePopup.Create(Actor.transform.position, _damage, Defines.DamagaColorNormal);
	}
}
