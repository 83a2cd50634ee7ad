/// <summary>
/// タップした時に指定オブジェクトを移動させる
/// </summary>
using UnityEngine;

public class SwipeObject : MonoBehaviour {
	// inspecterで移動させたいオブジェクトを指定
	[SerializeField]
	private GameObject targetObj;
	[SerializeField]
	private Camera cam;
	/// <summary>
	/// World-space point of the last press or drag frame. Drag deltas are measured from it, and it
	/// is reset on each press and when one of two fingers lifts, so the next drag starts without a
	/// jump.
	/// </summary>
	private Vector3 touchPos;
	public float speed = 1f;

	/// <summary>
	/// Per-axis multiplier applied to every computed movement; a 0 on an axis locks that axis, and
	/// 1 passes the movement unchanged.
	/// </summary>
	[SerializeField]
	private Vector3 enableVec = Vector3.one;

	[SerializeField]
	private float maxXPoint =5;
	[SerializeField]
	private float minXPoint =-5;
	[SerializeField]
	private float maxZPoint =5;
	[SerializeField]
	private float minZPoint = -5;
	/// <summary>
	/// Either this property or the serialized isEnableOut being true lets Update run; both false
	/// makes the component do nothing.
	/// </summary>
	public bool isEnable{ set; get;}
	[SerializeField]
	private bool isEnableOut = false;
	/// <summary>
	/// Gates the bound checks in the single-finger drag of both the object and the camera paths.
	/// </summary>
	bool isLimitEnable = true;
	/// <summary>
	/// マルチタッチ遷移フラグ
	/// </summary>
	bool isMultiTapFlg = false;
	/// <summary>
	/// マルチタッチ間隔
	/// </summary>
	float interval;
	/// <summary>
	/// マルチタッチ出力値
	/// </summary>
	float zoomVal;
	/// <summary>
	/// マルチタッチ出力値（コピー）
	/// </summary>
	float zoomValCopy;
	/// <summary>
	/// マルチタッチ出力値（安定版）
	/// </summary>
	float zoomValFix;

	Vector3 newPosCopy;
	Vector3 movePosCopy;
	/// <summary>
	/// Position of the target when Start ran; CameraMove keeps the camera's offset from this point
	/// inside its bounds.
	/// </summary>
	Vector3 TargetBasePos;
	bool outBool;
	[SerializeField]
	private float num = 2.5f;
	void Start(){
		// Captured once here, so a target assigned later with setTarget keeps the base position of
		// the earlier target.
		TargetBasePos = targetObj.transform.position;
	}
	/// <summary>
	/// セットした座標にオブジェクトを移動させる
	/// </summary>
	void Update () {
		if (!isEnableOut && !isEnable) {
			return;
		}

		if ( cam == null ) { return; }

		// When the target is the camera's own GameObject the camera is panned instead, and none of
		// the object logic below runs.
		if(cam.gameObject == targetObj){
			CameraMove();
			return;
		}

		// Bounds widen additively with the pinch offset. For example, with num 2.5, offset 2 and
		// the default points, Xmax is 10 and Xmin is -10. Zmax only gets half the widening (7.5
		// here). The Z bounds are checked against the y component below.
		float Xmax = num * PinchSystem.getOffsetSize() + maxXPoint;
		float Xmin = -num * PinchSystem.getOffsetSize() + minXPoint;
		float Zmax = num * PinchSystem.getOffsetSize()*50/100 + maxZPoint;
		float Zmin = -num * PinchSystem.getOffsetSize() + minZPoint;

		// For two fingers, interval holds the finger distance from the frame a finger began.
		// zoomVal is the change since then, and zoomValFix is the change since the previous frame.
		// For example, interval 100, a previous zoomVal of 10 and a distance of 105 give a fix of
		// -5, which is below -2 and counts as pinching in.
		if(Input.touchCount == 2){
			if(Input.touches[0].phase == TouchPhase.Began  ||
				Input.touches[1].phase == TouchPhase.Began ){
				//        2本指の１フレーム目
				interval = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
			}

			float nextInterval = Vector2.Distance( Input.touches[0].position, Input.touches[1].position );
			zoomVal = nextInterval - interval;
			zoomValFix = zoomVal - zoomValCopy;

			if(zoomValFix  > 2 ){
				outBool = false;
			}else if(zoomValFix  < -2){
				outBool = true;
				isMultiTapFlg = false;
			}else{
				outBool = false;
			}

			zoomValCopy = zoomVal;

		}
		// outBool stays set across frames until a press or a non-shrinking pinch frame clears it.
		// While it is set, the object moves by the offset between the stored touch point and the
		// last drag point.
		if(outBool){
				Vector3 movePos = newPosCopy - touchPos;
			movePos.x *= enableVec.x;
			movePos.y *= enableVec.y;
			movePos.z *= enableVec.z;

				Vector3 targetPos = targetObj.transform.position;
			int disNum = 0;

			if(targetPos.x + movePos.x < Xmin){
				
				if (movePos.x < 0) {
					movePos.x = 0;
				}
			}
			if(targetPos.x + movePos.x > Xmax){

				if(movePos.x > 0) {
			
					movePos.x = 0;
				}
			}

			if(targetPos.y + movePos.y < Zmin){

				if(movePos.y < 0) {
					movePos.y = 0;
				}
			}
			if(targetPos.y + movePos.y > Zmax){
								
				if( movePos.y >  0){
					movePos.y = 0;
				}
			}

			// A later check overwrites an earlier one, so at most one edge is handled; y edges win
			// over x edges. Example: Xmin -5, target x -6, move -1 is zeroed above, then case 1
			// sets move.x to 1, snapping x onto Xmin.
			if(targetPos.x + movePos.x < Xmin){
				disNum = 1;
			}
			if(targetPos.x + movePos.x > Xmax){

				disNum = 2;
			}

			if(targetPos.y + movePos.y < Zmin){
				
				disNum = 3;
			}
			if(targetPos.y + movePos.y > Zmax){

				disNum = 4;
			}

			switch(disNum){
			case 1:
				movePos.x = Xmin - targetPos.x;
				movePos.y = Mathf.Clamp(targetPos.y + movePos.y, Zmin, Zmax) - targetPos.y;
				targetObj.transform.position += movePos;
				break;
			case 2:
				movePos.x = Xmax - targetPos.x;
				movePos.y = Mathf.Clamp(targetPos.y + movePos.y, Zmin, Zmax) - targetPos.y;
				targetObj.transform.position += movePos;
				break;
			case 3:
				movePos.y = Zmin - targetPos.y;
				movePos.x = Mathf.Clamp(targetPos.x + movePos.x, Xmin, Xmax) - targetPos.x;
				targetObj.transform.position += movePos;
				break;
			case 4:
				movePos.y = Zmax - targetPos.y;
				movePos.x = Mathf.Clamp(targetPos.x + movePos.x, Xmin, Xmax) - targetPos.x;
				targetObj.transform.position += movePos;
				break;
			}
		}

		// With two or more fingers nothing is dragged. If one finger lifts, the anchor jumps to
		// the remaining finger so its later drag is relative to where it is now.
		if (Input.touchCount >= 2) {
			isMultiTapFlg = true;
			var t0 = Input.touches[0];
			var t1 = Input.touches[1];

			if(t0.phase == TouchPhase.Ended){
				this.touchPos = cam.ScreenToWorldPoint(t1.position);
			}
			if(t1.phase == TouchPhase.Ended){
				this.touchPos = cam.ScreenToWorldPoint(t0.position);
			}
			return;
		}else if (Input.GetMouseButtonDown (0) && Input.touchCount < 2) {
			Vector3 pos = Input.mousePosition;
			pos.z = cam.farClipPlane;
			this.touchPos = cam.ScreenToWorldPoint(pos);
			isMultiTapFlg = false;
			outBool =false;
			return;
		}


		// After a two-finger gesture, single-finger drags are ignored until a new press clears the
		// flag.
		if(isMultiTapFlg){
			return;
		}
		if (Input.GetMouseButton (0)) {
			Vector3 pos = Input.mousePosition;
			pos.z = cam.farClipPlane;

			// タップの位置取得
			Vector3 newPos = cam.ScreenToWorldPoint(pos);
			newPosCopy = newPos;

			// タップ位置のズレを計算
			Vector3 movePos = newPos - this.touchPos;

			// 前回のタップ位置取得
			this.touchPos = newPos;
			movePos.x *= enableVec.x;
			movePos.y *= enableVec.y;
			movePos.z *= enableVec.z;
			// 指定オブジェクトの位置取得

			Vector3 targetPos = targetObj.transform.position;

			// xの移動制限
			if (isLimitEnable){
			// Outward movement is zeroed only when it would cross a bound; inward movement still
			// passes, so an object beyond a bound can move back in.
			if(targetPos.x + movePos.x < Xmin){
				if (movePos.x < 0) {
					movePos.x = 0;
				}
				targetPos.x = Xmin;
			}
				if(targetPos.x + movePos.x > Xmax){

					if(movePos.x > 0) {
				
					movePos.x = 0;
				}
				targetPos.x = Xmax;
			}


				if(targetPos.y + movePos.y < Zmin){

					if(movePos.y < 0) {
						movePos.y = 0;
					}
					targetPos.y = Zmin;
				}
				if(targetPos.y + movePos.y > Zmax){
				
					if( movePos.y >  0){
						movePos.y = 0;
					}
					targetPos.y = Zmax;
				}
			}
			targetObj.transform.position += movePos;

		}
		// The scroll wheel moves the object by the pointer's change since the anchor, but only
		// when scrolling negatively. The move is clamped so the object lands exactly on a crossed
		// bound. For example, x 4 plus 3 with Xmax 5 becomes a move of 1.
		if(Input.GetAxis("Mouse ScrollWheel") != 0){
			Vector3 pos = Input.mousePosition;
			pos.z = cam.farClipPlane;

			// タップの位置取得
			Vector3 newPos = cam.ScreenToWorldPoint(pos);

			// タップ位置のズレを計算
			Vector3 movePos = newPos - this.touchPos;

			// 前回のタップ位置取得
			this.touchPos = newPos;
			movePos.x *= enableVec.x;
			movePos.y *= enableVec.y;
			movePos.z *= enableVec.z;
			// 指定オブジェクトの位置取得

			Vector3 targetPos = targetObj.transform.position;

			// xの移動制限
				if(Input.GetAxis("Mouse ScrollWheel") < 0){

				if(targetPos.x + movePos.x < Xmin){
						movePos.x = Xmin - targetPos.x;
				}
				if(targetPos.x + movePos.x > Xmax){

						movePos.x = Xmax - targetPos.x;
				}

				if(targetPos.y + movePos.y < Zmin){

						movePos.y = Zmin - targetPos.y;
				}
				if(targetPos.y + movePos.y > Zmax){

						movePos.y = Zmax - targetPos.y;
				}
					targetObj.transform.position += movePos;
				}

		}
	}
	/// <summary>
	/// カメラ移動時の制御
	/// </summary>
	private void CameraMove() {
		// Camera bounds scale multiplicatively with the offset and are measured from
		// TargetBasePos; Ymax also gets half the scale.
		float Xmax = maxXPoint * PinchSystem.getOffsetSize() ;
		float Xmin = minXPoint * PinchSystem.getOffsetSize() ;
		float Ymax = maxZPoint * PinchSystem.getOffsetSize() * 0.5f;
		float Ymin = minZPoint * PinchSystem.getOffsetSize() ;
		


		isMultiTapFlg = false;
		//  タッチ開始（1本指or2本指）
		if (Input.touchCount >= 2)
		{
			// With two fingers the camera is not moved by touch; its current offset is only pulled
			// back inside the bounds.
			Vector3 simouse = (targetObj.transform.position - TargetBasePos);
			Vector3 pos = simouse;
			// xの移動制限
			if (isLimitEnable){
				pos.x = Mathf.Clamp(pos.x, Xmin, Xmax);
				pos.y = Mathf.Clamp(pos.y, Ymin, Ymax);
			}
			targetObj.transform.position = pos + TargetBasePos;
			
			var t0 = Input.touches[0];
			var t1 = Input.touches[1];
			if(t0.phase == TouchPhase.Ended){
				this.touchPos = cam.ScreenToWorldPoint(new Vector3(t1.position.x, t1.position.y, cam.farClipPlane));
			}
			if(t1.phase == TouchPhase.Ended){
				this.touchPos = cam.ScreenToWorldPoint(new Vector3(t0.position.x, t0.position.y, cam.farClipPlane));
			}
			return;
		}else if (Input.GetMouseButtonDown (0) && Input.touchCount < 2) {
			Vector3 pos = Input.mousePosition;
			pos.z = cam.farClipPlane;
			this.touchPos = cam.ScreenToWorldPoint(pos);
			return;
		}	
		if(isMultiTapFlg){
			return;
		}
		if (Input.GetMouseButton (0)) {
			Vector3 pos = Input.mousePosition;
			pos.z = cam.farClipPlane;
			// タップの位置取得
			Vector3 newPos = cam.ScreenToWorldPoint(pos);
			// タップ位置のズレを計算
			Vector3 movePos = newPos - this.touchPos;
			// The delta is inverted so the camera moves against the finger, making the scene
			// appear to follow the drag.
			movePos *= -1;
			// 前回のタップ位置取得
			this.touchPos = newPos;
			movePos.x *= enableVec.x;
			movePos.y *= enableVec.y;
			movePos.z *= enableVec.z;
			// 指定オブジェクトの位置取得
			Vector3 simouse2 = (targetObj.transform.position - TargetBasePos);
			Vector3 targetPos = simouse2 + movePos;
			// xの移動制限
			if (isLimitEnable){
				targetPos.x = Mathf.Clamp(targetPos.x, Xmin, Xmax);
				targetPos.y = Mathf.Clamp(targetPos.y, Ymin, Ymax);
			}

			targetObj.transform.position = targetPos + TargetBasePos;
		}
		// Scrolling only re-clamps the camera offset into the bounds, which may have shrunk with
		// the offset size.
		if(Input.GetAxis("Mouse ScrollWheel") != 0){
			
			Vector3 simouse2 = (targetObj.transform.position - TargetBasePos);
			Vector3 targetPos = simouse2;
			// xの移動制限
			if (isLimitEnable){
				targetPos.x = Mathf.Clamp(targetPos.x, Xmin, Xmax);
				targetPos.y = Mathf.Clamp(targetPos.y, Ymin, Ymax);
			}
			targetObj.transform.position = targetPos + TargetBasePos;
		}
		
		
	}
	/// <summary>
	/// カメラ座標設定
	/// </summary>
	/// <param name="_cam">カメラ</param>
	public void setCamera(Camera _cam){
		// A null camera makes Update return before any input is read.
		cam = _cam;
	}
	/// <summary>
	/// ターゲットを設定する
	/// </summary>
	/// <param name="target">ターゲット</param>
	public void setTarget(GameObject target){
		// TargetBasePos is not recaptured here, so CameraMove keeps using the base position from
		// Start.
		targetObj = target;
	}

}
