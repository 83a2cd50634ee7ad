/*
 * Zooms a menu camera by pinch or mouse wheel, changing fieldOfView or orthographicSize according
 * to cMode. Update acts only when a camera is set and either the inspector flag isEnableOut or the
 * runtime isEnable is true. Each zoom step moves the size by speed and clamps it to min and max.
 * It then stores firstSize divided by the result in the static offsetSize, which other code reads
 * through getOffsetSize.
 */
using UnityEngine;

public class PinchSystem : MonoBehaviour {
	private const float FIELD_OF_VIEW_MAX = 179f;
	
	public enum CameraMode{
	    Perspective,
		Orthografic,
	}
	
	[SerializeField]
	private CameraMode cMode;
	[SerializeField]
	private Camera _Menu3DCamera;
	[SerializeField]
	private bool isEnableOut;
	private static float offsetSize;

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="PinchSystem"/> is enable.
	/// if you change this value, You can manage the rotation and zoom of the camera
	/// </summary>
	public bool isEnable{get;set;}
	
	/// <summary>
	/// 一番引いた場所は0。一番近づいた場所は1。
	/// </summary>
	/// <value>The view scale.</value>
	public float viewScale {
		// Reads fieldOfView in both modes; with min 20, max 60 and fieldOfView 40, it returns (40
		// - 20) / 40 = 0.5.
		get { 
			var f = _Menu3DCamera.fieldOfView;
			f -= min;
			f /= max-min;	
			return f;
		}
	}
	
	/// <summary>
	/// ズーム速度。
	/// </summary>
	public float speed = 1;
	
	/// <summary>
	/// ズームの最大値。
	/// </summary>
	public float max;
	
	/// <summary>
	/// ズームの最小値。
	/// </summary>
	public float min;
	
	/// <summary>
	/// ズームの初期値。
	/// </summary>
	public float firstSize;
	
	/// <summary>
	/// 指が震えてズームが再生しないように前回時点とのズームの差分を比較する時の基準になるブレ幅。
	/// </summary>
	/// <remarks>
	/// ブレ幅は基本的に画面の端から反対の端にピンチで動いた時のピクセル数程度が好ましい。
	/// </remarks>
	public float blur = 1;
	/// <summary>
	/// Touch coordinates of the current frame; nowMCopy holds the last pinch value that caused a
	/// zoom, starts at zero and carries over between gestures.
	/// </summary>
	double t0x;
	double t0y;
	double t1x;
	double t1y;
	float nowM;
	float nowMCopy;
	float nowMM;
	
	// Use this for initialization
	void Start () {
		if(!_Menu3DCamera){
			return;
		} 
		
		// 初期値を設定。
		if(cMode == CameraMode.Perspective){
		    _Menu3DCamera.fieldOfView = firstSize;
		}else{
			_Menu3DCamera.orthographicSize = firstSize;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!_Menu3DCamera){
			return;
		} 		
		
		if(!isEnableOut && !isEnable){
			return;
		}
		
		if(cMode == CameraMode.Perspective){
			perspectivePinch();
		}else{
			orthograficPinch();
		}
	}
	
	public static float getOffsetSize(){
		return offsetSize;
	}
	
	private void perspectivePinch(){
		if(Input.touchCount > 1){
			t0x = Input.touches[0].position.x;
			t0y = Input.touches[0].position.y;
			t1x = Input.touches[1].position.x;
			t1y = Input.touches[1].position.y;
			var kax = System.Math.Pow(t0x-t1x,2);
			var kay = System.Math.Pow(t0y-t1y,2);
			// 179 minus the pixel distance between the two touches, so it rises as the fingers
			// close: a distance of 100 gives 79.
			nowM = FIELD_OF_VIEW_MAX - (float)System.Math.Sqrt(kax + kay);
		
			// 以前と比べてブレ幅以上の差分が見られたらズームする。
			if(nowM - nowMCopy > blur || nowM - nowMCopy < -blur){ 
				// One step of speed per frame, whatever the size of the change: fingers moving
				// together widen the view, and moving apart narrows it. For example, going from 89
				// to 79 by spreading lowers fieldOfView by speed.
				if(nowM > nowMCopy){
					_Menu3DCamera.fieldOfView += speed;
				}else if(nowM < nowMCopy){
					_Menu3DCamera.fieldOfView -= speed;
				}
				nowMCopy = nowM;
			}
		} 
		else{			
			// Negated, so scrolling up gives a negative value and narrows the view.
			nowMM = -(Input.GetAxis("Mouse ScrollWheel"));
			if(nowMM != 0){
				if(nowMM > 0){
					_Menu3DCamera.fieldOfView += speed;
				}else if(nowMM < 0){
					_Menu3DCamera.fieldOfView -= speed;
				}
			} 
		} 
		
		// ズームの制限。
		if(_Menu3DCamera.fieldOfView < min){
			_Menu3DCamera.fieldOfView = min;
		}else if (_Menu3DCamera.fieldOfView > max){
			_Menu3DCamera.fieldOfView = max;
		}
		
		// With firstSize 60 and a clamped fieldOfView of 30, offsetSize is 2; because the field is
		// static, the instance updated last decides what getOffsetSize returns.
		offsetSize = firstSize / _Menu3DCamera.fieldOfView;
	}
	
	/// <summary>
	/// Same steps as perspectivePinch, applied to orthographicSize; the pinch value is still 179
	/// minus the touch distance.
	/// </summary>
	private void orthograficPinch(){
		if(Input.touchCount > 1){
			t0x = Input.touches[0].position.x;
			t0y = Input.touches[0].position.y;
			t1x = Input.touches[1].position.x;
			t1y = Input.touches[1].position.y;
			var kax = System.Math.Pow(t0x-t1x,2);
			var kay = System.Math.Pow(t0y-t1y,2);
			nowM = FIELD_OF_VIEW_MAX - (float)System.Math.Sqrt(kax + kay);
		
			// 以前と比べてブレ幅以上の差分が見られたらズームする。
			if(nowM - nowMCopy > blur || nowM - nowMCopy < -blur){ 
				if(nowM > nowMCopy){
					_Menu3DCamera.orthographicSize += speed;
				}else if(nowM < nowMCopy){
					_Menu3DCamera.orthographicSize -= speed;
				}
				nowMCopy = nowM;
			}
		} 
		else{			
			nowMM = -(Input.GetAxis("Mouse ScrollWheel"));
			if(nowMM != 0){
				if(nowMM > 0){
					_Menu3DCamera.orthographicSize += speed;
				}else if(nowMM < 0){
					_Menu3DCamera.orthographicSize -= speed;
				}
			} 
		} 
		
		// ズームの制限。
		if(_Menu3DCamera.orthographicSize < min){
			_Menu3DCamera.orthographicSize = min;
		}else if (_Menu3DCamera.orthographicSize > max){
			_Menu3DCamera.orthographicSize = max;
		}
		
		offsetSize = firstSize / _Menu3DCamera.orthographicSize;
	}
	
	/// <summary>
	/// A camera set after Start does not get firstSize applied.
	/// </summary>
	public void setCamera(Camera cam)
	{
		_Menu3DCamera = cam;
	}
}
