/*
 * Breakable pot that reacts to player attacks. When a PlayerAttack-tagged trigger enters, a star
 * pot drops a star 10% of the time and otherwise sends 1–99 grana toward the player, while a heart
 * pot sends a heart. The matching break effect plays, the broken-pot and combo counters each rise
 * by one, and the pot is destroyed.
 */
using UnityEngine;

public class ActorPot : MonoBehaviourBase
{
	[SerializeField]
	private bool _IsStar;
	
	// Use this for initialization
	private void Start()
	{
		BoxCollider bc = MyGameObject.GetComponent< BoxCollider >();		// BoX コライダー
		// Assumes a BoxCollider on this object; it is resized to 1 by 3 by 1.
		bc.size = new Vector3( 1f , 3f , 1f );								// サイズを任意のものにする
	}

	// Update is called once per frame
	private void Update()
	{
		
	}
	
	/// <summary>衝突判定</summary>
	private void OnTriggerEnter(Collider col)
	{
		// プレイヤーの攻撃に反応
		if( col.gameObject.tag == "PlayerAttack" )
		{
			if(_IsStar == true)
			{
				// 星をドロップするか、グラナが飛び出すか
				if(Random.value < 0.1f)
				{
					EffectManager.Create(EffectNo.Star, null, transform.position, "FLOOR");
				}
				else
				{
					ActorGrana.Create(MyTransform, GameManager.PlayerActor.MyTransform, Random.Range(1, 100));
				}
				
				// 星ポットの「壊れた時のエフェクト」の再生
				EffectManager.Create(EffectNo.StarPot_Fracture, null, transform.position );
			}
			else
			{
				// ハート
				ActorHart.Create(transform.position, GameManager.PlayerActor.MyTransform);

				// ハートポットの「壊れた時のエフェクト」の再生
				EffectManager.Create(EffectNo.HartPot_Fracture, null, transform.position );
			}
			
			// 壊したポットの数を追加
			GameManager.AddBrokenPotNum( 1 );
			
			// コンボ数を追加
			GameManager.AddCombo( 1 );
			
			// 消す
			Destroy( gameObject );
		}
    }
}
