/*
 * Runs once on start to break a pot apart. Every shard in the serialized array is activated and
 * detached so it no longer follows the pot. Each shard is then flung by an explosion force of
 * random strength from a point 0.1 above the pot and destroyed after three seconds; nothing
 * happens if the array is unassigned.
 */
using UnityEngine;

public class ActorPotBreak : MonoBehaviourBase
{
	private const float PowerMin = 300.0f;		// とぶ強さの最小値
	private const float PowerMax = 600.0f;		// とぶ強さの最大値
	private const float Radius = 10.0f;			// 爆発の範囲
	private const float DeathTime = 3.0f;		// 消える時間

	[SerializeField]
	private GameObject[] _Objects;		// 破片

	private void Start()
	{
        Bomb();
    }

	private void Update()
    {
		
	}
	
	/// <summary>破壊</summary>
	private void Bomb()
	{
		// 破片が設定されていなかったら出来ない
		if(_Objects == null)
		{
			return;
		}
		
		// ポットの位置
		Vector3 potPosition = transform.position + new Vector3(0.0f, 0.1f, 0.0f);
		
		// 壊れたポットの回転
		transform.rotation = Quaternion.Euler(new Vector3(0.0f, Random.Range(0, 360), 0.0f));
		
		// 複数設定されている破片を処理する
		for(int i = 0; i < _Objects.Length; i++)
		{
			// 有効化
			_Objects[i].SetActive(true);

			// 親子関係を無くす
			_Objects[i].transform.parent = null;

			// 爆発の力を加える
			_Objects[i].rigidbody.AddExplosionForce(Random.Range(PowerMin, PowerMax), potPosition, Radius);

			// 時間がたったら消えるようにする
			Destroy(_Objects[i], DeathTime);
		}
		
		// 本体も時間差で消す
		Destroy(gameObject, DeathTime + 2.0f);
		
		// The pot body is kept two seconds longer than its shards. A delayed Destroy only acts
		// once its timer runs out, so the object is still valid here for the effect and the sound.
		EffectManager.Create(EffectNo.ef_ene_deth1, null, transform.position, "EFFECT2");
		
		// SE再生
		SoundManager.PlaySEWithSeNo(SeNo.BreakPot);
	}
}
