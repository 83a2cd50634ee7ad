/*
 * Moves a dropped star around on the navigation mesh until the player picks it up. Start picks a
 * random horizontal direction, and each physics step adds it as a velocity change. If the star
 * drifts horizontally, it is snapped back toward the nearest navmesh point, and the direction it
 * actually moved becomes the next push. Touching a Player-tagged object after the first second
 * grants that actor ten seconds of invincibility, plays a sound and destroys the star.
 */
using UnityEngine;

public class ActorStar : MonoBehaviourBase
{
	private const float Speed = 1f;									// 速度

	private const float NoGetTime = 1f;								// 主人公が拾えない時間

	private const float SearchNavmeshSampleRangeShort = 10f;		// ナビメッシュ探す距離

	private const float SearchNavmeshSampleRangeLong = 100f;		// ナビメッシュ探す距離

	private const float AdjustYposThreshold = 1f;					// ナビメッシュを探した時、この距離以上は位置修正無し

	[SerializeField]
	private ActorShadow _actorShadow;

	/// <summary>
	/// Counts down from NoGetTime in FixedUpdate; pickups are ignored while it is above zero.
	/// </summary>
	private float timer;
	/// <summary>
	/// Per-step velocity change; after the first step it is a unit vector, or a fresh random one.
	/// </summary>
	private Vector3 moveVec;
	/// <summary>
	/// Position at the end of the previous physics step, used as the fallback when a correction
	/// would cross a navmesh boundary.
	/// </summary>
	private Vector3 oldPosition;
	
	private Rigidbody _MyRigidbody;
	
	private Rigidbody MyRigidbody
	{
		get
		{
			if(_MyRigidbody == null)
			{
				_MyRigidbody = gameObject.rigidbody;
			}
			return _MyRigidbody;
		}
	}

	/// <summary>進む方向を設定</summary>
	private void SetMoveVecRandom()
	{
		float velX = Random.Range(1f,5f);
		float velY = 0f;
		float velZ = Random.Range(1f,5f);
		
		if(Random.value < 0.5f)
		{
			velX = velX * -1f;
		}
		
		if(Random.value < 0.5f)
		{
			velZ = velZ * -1f;
		}
		
		// Each axis is 1 to 5 with a random sign, so the direction always lies between the axes
		// and never along one; the Y component is zero.
		moveVec = new Vector3(velX, velY, velZ).normalized * Speed;
	}

	// Use this for initialization
	private void Start()
	{
		// ぷるぷるするなら主人公が拾えない時間を設定
		timer = NoGetTime;
		
		// 開始位置設定
		oldPosition = MyTransform.position;
		
		// 移動する方向を設定
		SetMoveVecRandom();

		// 影を表示させる
		SetShadowDisp( true );
	}

	private void FixedUpdate()
	{
		// Expected to start at NoGetTime, so the first second after spawning ignores collisions.
		timer -= Time.fixedDeltaTime;			// 一定時間を計算
		
		// 移動前の位置
		Vector3 work = MyTransform.position;
		
		// 力を加える
		rigidbody.AddForce(moveVec, ForceMode.VelocityChange);

		NavMeshHit myNavHit;

		// 近くのナビゲーションメッシュをさがす
		bool result = NavMesh.SamplePosition(MyTransform.position, out myNavHit, SearchNavmeshSampleRangeShort ,-1);		
		// The short 10-unit search runs first; the 100-unit search runs only if the short one
		// finds nothing.
		if (!result)
		{			
			// みつからないので、遠くを探す
			result = NavMesh.SamplePosition(MyTransform.position, out myNavHit, SearchNavmeshSampleRangeLong ,-1);
		}

		// ベースの位置をみつけたなら、強制的に補正
		if (result)
		{
			// 自分の場所から、見つけた座標との差分をみる
			Vector3 diff = myNavHit.position - MyTransform.position;
			
			// Only horizontal offset counts: the correction runs when it exceeds 0.05 units, since
			// 0.0025 is 0.05 squared.
			diff.y = 0.0f;	// YをOFFの状態で考える。
			
			// ナビポジから離れているなら、補正をかける
			if (diff.sqrMagnitude > 0.0025f)
			{
				NavMeshHit edgePoint;
				if (NavMesh.FindClosestEdge(MyTransform.position, out edgePoint, -1))
				{
					// The check below keeps the current height unless the navmesh point is at
					// least one unit higher. For example, a point 0.4 below or 0.8 above leaves Y
					// unchanged.
					Vector3 fixPos = myNavHit.position;

					// 高さの差が小さいなら、高さは変えない
					if (fixPos.y - MyTransform.position.y < AdjustYposThreshold)
					{
						fixPos.y = MyTransform.position.y;
					}

					// 壁をすり抜けるのが嫌なので、簡単なチェックを入れて前の位置に戻す
					NavMeshHit ret;
					// If the navmesh path from last step's position to the corrected point is
					// blocked, the star returns to last step's position instead.
					if (NavMesh.Raycast(oldPosition, fixPos, out ret, -1))
					{
						MyRigidbody.MovePosition(oldPosition);
					}
					else
					{
						MyRigidbody.MovePosition(fixPos);
					}
				}
				else
				{
					Vector3 tmpPos = myNavHit.position;
					// 高さの差が小さいなら、高さは変えない
					if (tmpPos.y - MyTransform.position.y < AdjustYposThreshold)
					{
						tmpPos.y = MyTransform.position.y;
					}

					MyRigidbody.MovePosition(tmpPos);
				}
			}
		}

		oldPosition = MyRigidbody.transform.position;
		
		// work becomes start minus end of this step, so negating its normalized value gives the
		// direction moved. For example, a step from (0,0,0) to (0.3,0,0.4) gives work
		// (-0.3,0,-0.4) and moveVec (0.6,0,0.8).
		work = work - MyTransform.position;		// 加算前との差分をとって、
		work.y = 0.0f;		// Yは掛けない
		
		// 移動した方向を次の移動方向にする
		moveVec = work.normalized * -1.0f;

		// A normalized vector has length 1, or zero for a near-zero step, so only a stalled star
		// gets a new random direction.
		if (moveVec.magnitude < 0.2f)	// 移動できていないなら なおす
		{
			SetMoveVecRandom();
		}
	}

	/// <summary>影の表示設定の設定</summary>
	/// <param name="sw">true:表示, false:非表示</param>
	public void SetShadowDisp( bool sw )
	{
		// Points the shadow at this star and sets a low 0.01 offset, whether it is being shown or
		// hidden.
		if( _actorShadow )			// 影
		{
			// 影の設定
			_actorShadow.parentActorRoot = MyTransform; 
			_actorShadow.parentTransform = MyTransform;
			
			_actorShadow.shadowY = 0.01f; 
			
			if ( sw )
			{
				// 影を使用するなら、レイヤーをあわせる。
				_actorShadow.MyGameObject.layer = MyGameObject.layer;
				// Expects a child named ShadowMesh; its layer is matched too so it renders with
				// the star.
				_actorShadow.MyTransform.FindChild( "ShadowMesh" ).gameObject.layer = MyGameObject.layer;
			}
			_actorShadow.MyGameObject.SetActive( sw );
		}
	}

	/// <summary>衝突判定</summary>
	/// <param name="collision">衝突対象</param>
	private void OnCollisionEnter(Collision collision)
	{
		// 出現してから少しは反応しない。
		if (timer > 0.0f)
		{
			return;
		}

		// 衝突対象
		GameObject hitObj = collision.gameObject;

		// プレイヤーに触れた時
		if(hitObj.tag == "Player")
		{
			// 星を拾った時は少し無敵
			ZALNETOR_Actor actor = hitObj.GetComponent<ZALNETOR_Actor>();
			if(actor != null)
			{
				actor.Status.SetInvincibleTime(10f, true);
			}

			SoundManager.PlaySEWithSeNo(SeNo.Finish);
			Destroy(gameObject);
		}
	}
}
