/*
 * Enemy actor that holds its component parts, assigned in the inspector and exposed read-only.
 * Start checks that the parts are present, then scales the body from Status and sets Initialized.
 * Update does nothing past that flag check. Each physics step, FixedUpdate caps the rigidbody's
 * speed, stops movement once the enemy is not alive, and zeroes velocity when the enemy is above a
 * height limit.
 */
using UnityEngine;

///<summary>
/// 「LightMetalDrifter」
/// 撃破できる存在の敵
///</summary>
public class EnemyActor : ActorBase {
	#region	Parts
	[SerializeField]private ZALNETOR_Status 				_Status = null;
	[SerializeField]private ZALNETOR_MoveBase 			_Move = null;
	[SerializeField]private ZALNETOR_AttackBase 			_Attack = null;
	[SerializeField]private ZALNETOR_HitBase 			_Hit = null;

	[SerializeField]private ZALNETOR_NavigationBase _Navigation = null;
	[SerializeField]private ZALNETOR_NavMoveBase _NavMove = null;
	[SerializeField]private ZALNETOR_ActorMotionBase 	_ActorMotion = null;
	
	[SerializeField]private ZALNETOR_DamagerBase		  _Damager = null;
	
	[SerializeField]private ZALNETOR_AIBase				_AI = null;
	#endregion
	
	#region Variables
	private float heightFlagTime = 1.0f;
	#endregion
	
	#region Accessors
	public ZALNETOR_Status				Status { 		get { return _Status; } 		}
	public ZALNETOR_MoveBase				Move { 			get { return _Move; } 			}
	public ZALNETOR_AttackBase			Attack{ 		get { return _Attack; } 		}
	public ZALNETOR_HitBase				Hit { 			get { return _Hit; } 			}
	public ZALNETOR_NavigationBase		Navigation { 	get { return _Navigation; } 	}
	public ZALNETOR_NavMoveBase			NavMove {		get { return _NavMove; }	}
	public ZALNETOR_ActorMotionBase		ActorMotion { 	get { return _ActorMotion; } 	}
	
	public ZALNETOR_DamagerBase			Damager { 	get { return _Damager; } 	}
	
	public ZALNETOR_AIBase				AI { 	get { return _AI; } 	}
	#endregion
	
	#region Functions
	void Start(){
		// Checks only Move, Attack, Navigation and ActorMotion. If any is missing, the method logs
		// and returns early, so Initialized stays false.
		if( _Move == null ){
			Debug.LogError( "【" + gameObject.name + "】component is null");
			return;
		}
		if( _Attack == null ){
			Debug.LogError( "【" + gameObject.name + "】component is null");
			return;
		}
		if( _Navigation == null ){
			Debug.LogError( "【" + gameObject.name + "】component is null");
			return;
		}
		if( ActorMotion == null ){
			Debug.LogError( "【" + gameObject.name + "】component is null");
			return;
		}
		
		// Uniform scale taken from Status, e.g. a BodyScale of 2 gives (2,2,2).
		MyTransform.localScale = new Vector3(Status.BodyScale, Status.BodyScale, Status.BodyScale);
		Initialized= true;
	}
	
	//AI処理は別オブジェに
	void Update(){
		if(Initialized == false){
			return;
		}
	}
	
	void FixedUpdate(){
		LimitVelocity();
	}
	
	//最大速度の制限
	void LimitVelocity(){
		if( MyRigidbody != null && !MyRigidbody.isKinematic ){
			Vector3 velo;
			// Keeps the direction and clamps only the length. With a limit of 25, a velocity of
			// (30,40,0) has length 50 and becomes (15,20,0).
			if( MyRigidbody.velocity.magnitude > Defines.MaxMagnitude ){
				velo = MyRigidbody.velocity.normalized;
				MyRigidbody.velocity = velo * Defines.MaxMagnitude;
			}
			
			// Runs every physics step while the body is dynamic and not alive, so movement stays
			// stopped.
			if( !Status.IsAlive ){
				Move.Stop();
			}
		}
		 
		// The timer counts down first. After it passes zero, the height is tested every step until
		// the enemy is too high. Then velocity is cleared and the test pauses for another second.
		if( ( heightFlagTime -= Time.fixedDeltaTime ) < 0f  ){
			if(gameObject.transform.localPosition.y > Defines.MaxHeight ){
				MyRigidbody.velocity = Vector3.zero;
				heightFlagTime = 1.0f;
			}
		}
	}
	#endregion
}
