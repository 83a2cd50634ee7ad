/*
 * Drives a singleton camera that follows a target from a fixed spherical angle and adds decaying
 * screen shake. LateUpdate calls CalcCameraPosition each frame, which does nothing until
 * SetTargetTrans has supplied a target. It places the camera around the target, or around the boss
 * position while GeneratorManager reports a warning, eases toward that spot and adds
 * GetCameraVibe's offset. Vibe writes the static shake state that GetCameraVibe decays. CheckField
 * marks blocking STRUCT_TRANS objects so BSZ_HideObject renders them transparent.
 */
using UnityEngine;

public class CameraManager : SingletonBehaviourBase<CameraManager>
{
	[SerializeField]
	private Camera _GameCamera;
	[SerializeField]
	private float _CameraLength = 22.5f;
	public enum VIBE_TYPE
	{
		VIBE_NONE = -1,
		
		CAMERA_VIBE_SMALL,              //振動（小）
		CAMERA_VIBE_MIDEUM,            //振動（中）
		CAMERA_VIBE_LARGE,             //振動（大）
	}
	[SerializeField]
	private float _CameraDir  = 48f;
	[SerializeField]
	private float _CameraAzi  = 160f;
	[SerializeField]
	private float _CameraOffsetDir = 0f;
	[SerializeField]
	private float _CameraOffsetLength = 1.5f;
	[SerializeField]
	private float _CameraLimitMinZ = -12.0f;
	[SerializeField]
	private float _CameraLimitMaxZ = 27.0f;
    
	static private Vector3 cameraPosition;

	/// <summary>
	/// Shared shake state: gVTime is the remaining shake time, gVTimeMax the duration it started
	/// with, and gWidth its peak amplitude.
	/// </summary>
	static float gVTime;
	static float gVTimeMax;
	static float gWidth;
	static private Transform targetTrans = null;
    
	public static Camera GameCamera
	{
		get
		{
			// Falls back to a Camera on the singleton's own GameObject when none was assigned in
			// the inspector.
			if( Instance._GameCamera == null )
			{
				Instance._GameCamera = Instance.gameObject.GetComponent<Camera>();
			}
			return Instance._GameCamera;
		}
	}
	public static float CameraLength
	{
		get { return Instance._CameraLength; }
		set { Instance._CameraLength = value; }
	}
	public static float CameraDir
	{
		get { return Instance._CameraDir; }
		set
		{
			Instance._CameraDir = value;
		}
	}
	public static float CameraAzi
	{
		get { return Instance._CameraAzi; }
		set
		{
			Instance._CameraAzi = value;
		}
	}
	public static float CameraOffsetDir
	{
		get { return Instance._CameraOffsetDir; }
	}
	public static float CameraOffsetLength
	{
		get { return Instance._CameraOffsetLength; }
	}
	public static float CameraLimitMinZ
	{
		get { return Instance._CameraLimitMinZ; }
	}
	public static float CameraLimitMaxZ
	{
		get { return Instance._CameraLimitMaxZ; }
	}
    
	protected override void Awake()
	{
		base.Awake();
	}
    
	// Use this for initialization
	void Start()
	{
		CameraLength = Config.CameraLength;
	}
	
	// Update is called once per frame
	void Update()
	{
	}
    
    void LateUpdate()
    {
        CalcCameraPosition();
    }

	public static void SetTargetTrans( Transform tgt )
	{
		targetTrans = tgt;
	}

	public static Transform GetTargetTrans( )
	{
		return targetTrans;
	}
    
	static void CalcCameraPosition()
	{
		if( Instance == null || targetTrans == null )
		{
			return;
		}

		// Spherical offset from target to camera, with CameraDir as elevation and CameraAzi as
		// azimuth in degrees. With 48, 160 and length 22.5 it gives about (-5.15, 16.72, 14.15).
		Vector3 targetToCameraPosDir = new Vector3( Mathf.Sin( CameraAzi * Mathf.Deg2Rad ) * -Mathf.Cos( CameraDir * Mathf.Deg2Rad ) * CameraLength, Mathf.Sin( CameraDir * Mathf.Deg2Rad ) * CameraLength, Mathf.Cos( CameraAzi * Mathf.Deg2Rad ) * -Mathf.Cos( CameraDir * Mathf.Deg2Rad ) * CameraLength );
		Vector3 parentPos = targetTrans.position;
		if( GeneratorManager.IsWarning )
		{
			parentPos = GeneratorManager.BossPosition;
		}
		// Only the pivot's z is clamped, so past these limits the camera stops following along z
		// but still tracks x and y.
		if( parentPos.z < CameraLimitMinZ )
		{
			parentPos.z = CameraLimitMinZ;
			
		}
		else if( parentPos.z > CameraLimitMaxZ )
		{
			parentPos.z = CameraLimitMaxZ;
		}
		
		Vector3 cameraPos = parentPos + targetToCameraPosDir;
		Vector3 direction = parentPos - cameraPos;
		// Rotation is taken before the sideways offset below is added, so the view keeps this
		// direction but is shifted, leaving the target off-centre by CameraOffsetLength.
		Quaternion cameraQuaternion = Quaternion.LookRotation(direction);
		Instance.MyTransform.rotation = cameraQuaternion;
		cameraPos += new Vector3( Mathf.Sin( ( CameraOffsetDir + CameraAzi ) * Mathf.Deg2Rad ) * CameraOffsetLength, 0, Mathf.Cos( ( CameraOffsetDir + CameraAzi ) * Mathf.Deg2Rad ) * CameraOffsetLength );
		Vector3 nowPos = Instance.MyTransform.position;
		float distance = Vector3.Distance(nowPos, cameraPos)*1.0f;
		float rate = 0.5f;
		// Moves halfway per frame by default and 0.7 of the way when more than 10 units off. It
		// jumps straight there when more than 20 units away or within 0.5.
		if(distance > 20.0f)
		{
			rate = 1.0f;
		}
		else if(distance > 10)
		{
			rate = 0.7f;

		}
		else if(distance < 0.5f)
		{
			rate = 1.0f;
		}
		Instance.MyTransform.position = Vector3.Slerp(nowPos, cameraPos, rate) + GetCameraVibe();
	}

	static void CheckField()
	{
		if( targetTrans != null )
		{
			Vector3 start = Instance.MyTransform.position;
			Vector3 direction = targetTrans.position - start;
			float distance = direction.magnitude;
			RaycastHit[] hitinfo = Physics.RaycastAll( start, direction, distance );
			foreach( RaycastHit hit in hitinfo )
			{
				GameObject target = hit.transform.gameObject;
				BSZ_HideObject hideObject = target.GetComponent<BSZ_HideObject>();
				UserLayer objectLayer = (UserLayer)target.layer;
				if( UserLayer.STRUCT_TRANS != objectLayer )
				{
						continue;
				}
				if( hideObject == null )
				{
					hideObject = target.AddComponent<BSZ_HideObject>();
				}
				if( hideObject != null )
				{
					hideObject.isHit = true;
					// An object reverts about 0.1 s after it was last found between the camera and
					// the target.
					hideObject.timer = 0.1f;
				}
			}
		}
	}

	public static void Vibe ( VIBE_TYPE vtype, Vector3? pos )
	{
		float distance = 0;
		if( targetTrans != null && pos != null )
		{
			distance = Vector3.Distance( targetTrans.position, (Vector3)pos );
		}
		// Strength falls off with squared closeness. At distance 11.25 with length 22.5, rate is
		// 0.5 and then 0.25, so a large shake becomes 0.15 s at width 0.75. A null position counts
		// as distance 0, which gives full strength.
		float rate = ( CameraLength - distance ) / CameraLength;
		if( rate < 0 ) { rate = 0; } else if( rate > 1 ) { rate = 1; }
		rate = rate * rate;

		float vTime	= 0.0f;
		float width	= 0.0f;

		switch( vtype )
		{
		case VIBE_TYPE.CAMERA_VIBE_SMALL:
			vTime = 0.4f;
			width = 0.1f;
			break;
		case VIBE_TYPE.CAMERA_VIBE_MIDEUM:
			vTime = 0.5f;
			width = 0.25f;
			break;
		case VIBE_TYPE.CAMERA_VIBE_LARGE:
			vTime = 0.6f;
			width = 3.0f;
			break;
		default:
			return;
		}
		vTime *= rate;
		width *= rate;

		// A new request is dropped while the running shake has more time left than the new one
		// would get.
		if (gVTime > vTime)
		{
			return;
		}
		
		gVTime		= vTime;
		gVTimeMax	= vTime;
		gWidth		= width;
	}
	
	static private Vector3 GetCameraVibe()
	{
		Vector3 camerapos = Vector3.zero;
		if (gVTime > 0.0f)
		{
			gVTime -= Time.deltaTime;
			
			// Each axis gets a random offset whose bound shrinks linearly from gWidth to zero as
			// gVTime runs out.
			camerapos.x = Random.Range(-1f,1f)*gWidth*gVTime/gVTimeMax;
			camerapos.y = Random.Range(-1f,1f)*gWidth*gVTime/gVTimeMax;
			camerapos.z = Random.Range(-1f,1f)*gWidth*gVTime/gVTimeMax;
		}
		return camerapos;
	}


}
