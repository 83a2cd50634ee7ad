/*
 * Spawns a rare item bag that pops up and then homes in on a target. Create places it under the
 * world transform with a random facing, drag and a target. Update runs three states: Sleep waits
 * out a delay, and Scatter launches the bag upward and spins it until a random 1.0–1.5 s
 * collection time passes. Collect makes it kinematic and moves it toward a point above the target
 * with growing speed, destroying it on the next frame after arrival.
 */
using UnityEngine;

public class ActorItemBagRare : MonoBehaviourBase
{
	private const float HorizontalVelocity = 0.0f;				// 飛び散る⽔平速度
	private const float VerticalVelocity = 6.0f;				// 飛び散る垂直速度
	private const float RotationSpeedY = 180.0f;				// 回転速度 Y
	private const float CollectRotationSpeedY = 1440.0f;		// 終⼤の回転速度 Y
	private const float CollectTimeMin = 1.00f;					// 飛び散ってから成⻑まで待つ時間(最小)
	private const float CollectTimeMax = 1.50f;					// 飛び散ってから成⻑まで待つ時間(最⼤)
	private const float AddSpeed = 3.0f;						// 成⻑速度
	private const float MaxSpeed = 12.0f;						// 成⻑時の最⼤速度
	private const float Drag = 3.0f;							// 抵抗
	private const float AppearDelayMax = 0.0f;	// 出現ディレイ時間

	private enum ItemBagState
	{
		Sleep,						// 待機
		Scatter,					// 飛び散る
		Collect,					// 成⻑
	}

	[SerializeField]
	private GameObject modelObject;

	private ItemBagState state = ItemBagState.Sleep;
	private Transform targetTransform = null;
	private float timer = 0.0f;
	private float speed = 0.0f;
	private float collectTime = 0.0f;
	private float sleepTime = 0.0f;
	private bool reserveDestroy = false;

	public static void Create( Vector3 _pos, Transform _target )
	{
		GameObject obj = EffectManager.Create( EffectNo.item_bag_rare, GameManager.worldTrans, _pos, Quaternion.identity );
		if ( obj == null )
		{
			return;
		}
		ActorItemBagRare script = obj.GetComponent< ActorItemBagRare >();
		script.MyTransform.parent = GameManager.worldTrans;
		script.MyTransform.localPosition = _pos;
		script.MyTransform.eulerAngles = new Vector3( 0.0f, 360.0f * Random.value, 0.0f );
		script.rigidbody.drag = Drag;
		script.targetTransform = _target;
		// AppearDelayMax is 0, so sleepTime is always 0 and Sleep ends on the first Update.
		script.sleepTime = Random.value * AppearDelayMax;
	}

	// 初期化
	private void Start()
    {
		collectTime = CollectTimeMin + ( CollectTimeMax - CollectTimeMin ) * Random.value;
		modelObject.SetActive( false );
	}

	// 更新
	private void Update()
	{
		if ( reserveDestroy )
		{
			Destroy( gameObject );
			return;
		}

		timer += Time.deltaTime;

		// 状態別処理
		switch ( state )
		{
			case ItemBagState.Sleep:		// 待機
				if ( sleepTime <= timer )
				{
					state = ItemBagState.Scatter;
					// HorizontalVelocity is 0, so this is zero and the launch is straight up at 6.
					Vector2 tmpXZ = Random.insideUnitSphere * HorizontalVelocity;
					Vector3 tmpParam = new Vector3( tmpXZ.x, VerticalVelocity, tmpXZ.y );
					rigidbody.AddForce( tmpParam, ForceMode.VelocityChange );
					modelObject.SetActive( true );
				}
				break;
			case ItemBagState.Scatter:		// 飛び散る
				// 成⻑モードへ移⾏判定
				if ( timer >= collectTime + sleepTime)
				{
					// Once kinematic, gravity and the scatter velocity stop acting, and
					// MovePosition alone moves the bag.
					rigidbody.isKinematic = true;
					state = ItemBagState.Collect;
				}
				// 回転処理
				float euler0 = MyTransform.localEulerAngles.y;
				euler0 += RotationSpeedY * Time.deltaTime;
				MyTransform.localEulerAngles = new Vector3( 0.0f, euler0, 0.0f );
				break;
			case ItemBagState.Collect:		// 成⻑
				// 回転処理
				float euler1 = MyTransform.localEulerAngles.y;
				euler1 += CollectRotationSpeedY * Time.deltaTime;
				MyTransform.localEulerAngles = new Vector3( 0.0f, euler1, 0.0f );

				// 移動処理
				speed += Time.deltaTime * AddSpeed;			// 加速
				// 最⼤速度制限
				if ( speed > MaxSpeed )
				{
					speed = MaxSpeed;
				}
				// ターゲットに向けて成⻑
				Vector3 targetPos = targetTransform.position;
				// The target point is raised by CollectTimeMax, 1.5 units above the target's
				// position.
				targetPos.y += CollectTimeMax;
				Vector3 dir = targetPos - MyTransform.position;
				float distance = Vector3.Magnitude( dir );
				if ( distance > 0.0f )
				{
					// speed is a per-frame distance, not scaled by deltaTime. For example, after
					// 0.5 s of collecting, speed is 1.5, so the bag moves 1.5 units that frame, up
					// to 12.
					dir /= distance;
				}
				// ターゲットに到達した
				if ( distance < speed )
				{
					SoundManager.PlaySEWithSeNo( SeNo.QuestItem2 );
					rigidbody.MovePosition( targetPos );
					// Destruction is deferred to the top of the next Update, after the bag has
					// been placed on the target.
					reserveDestroy = true;
				}
				else
				{
					Vector3 newPos = MyTransform.position + dir * speed;
					rigidbody.MovePosition( newPos );
				}
				break;
		}	
		
	}
}
