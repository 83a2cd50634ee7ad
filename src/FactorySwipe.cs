/*
 * Pans a target object while one pointer is dragged, moving it by each frame's world-space delta
 * from the camera. After a single-pointer frame not following a multi-touch, it clamps the target
 * to a rectangle blended from two limit rects by the pinch view scale and zeroes z. A multi-touch
 * suspends dragging and clamping until the next press.
 */
using UnityEngine;

public class FactorySwipe : MonoBehaviour {

	[SerializeField]
	private SwipeLimitRect maxRect;
	[SerializeField]
	private SwipeLimitRect minRect;

	[SerializeField]
	private GameObject targetObj;
	[SerializeField]
	private Camera cam;

	bool isMultiTapFlg; //マルチタッチ判定
	
	[SerializeField]
	private Vector3 camMaxVec;
	[SerializeField]
	private Vector3 camMinVec;
	
	Vector3 touchPos;

	[SerializeField]
	PinchSystem pSystem;

	[SerializeField]
	Vector3 enableVec = Vector3.one;

	// FactorySwipeが有効かどうかのフラグ
	public bool isEnable = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// FactorySwipeが有効でない場合、リターン
		if (!isEnable) {
			return;
		}

		//タッチの数が2以上のとき
		if (Input.touchCount >= 2)
		{
			isMultiTapFlg = true; //マルチタッチ判定オン
			         
			Touch t1 = Input.touches[0];
			Touch t2 = Input.touches[1];

			//指が離れた瞬間だけ座標更新
			if(t1.phase == TouchPhase.Ended) touchPos = cam.ScreenToWorldPoint(t2.position);
			if(t2.phase == TouchPhase.Ended) touchPos = cam.ScreenToWorldPoint(t1.position);
			
		}
		
		//タップが一つのとき
		else 
		{	
			
			if(Input.GetMouseButtonDown(0))
			{
				Vector3 v = Input.mousePosition;
				// Press and drag both use the far clip plane as depth, so their difference stays
				// at one depth.
				v.z = cam.farClipPlane;
				touchPos = cam.ScreenToWorldPoint(v);
				
				isMultiTapFlg = false;
			}
			else
				if(!isMultiTapFlg)
			{
				
				
				if(Input.GetMouseButton(0))
				{
					Vector3 v = Input.mousePosition;
					v.z = cam.farClipPlane;
					
					Vector3 diff = cam.ScreenToWorldPoint(v);
					// The delta is taken from last frame's point, and touchPos is reset so each
					// frame applies only its own movement.
					diff -= touchPos;
					
					touchPos = cam.ScreenToWorldPoint(v);
					
					diff.x *= enableVec.x;
					diff.y *= enableVec.y;
					diff.z *= enableVec.z;
					targetObj.transform.position += diff;
					
				}
				
				//範囲制限
				Vector3 pos = targetObj.transform.position;
				
				// Mathf.Lerp clamps viewScale to 0..1, so 0 yields maxRect and 1 yields minRect.
				SwipeLimitRect limitRect = SwipeLimitRect.leap(maxRect, minRect, pSystem.viewScale);

				// As written, top is the lower y bound and bottom the upper one.
				if(pos.y < limitRect.top)
					pos.y = limitRect.top;
				
				if(pos.y > limitRect.bottom)
					pos.y = limitRect.bottom;
				
				if(pos.x > limitRect.right)
					pos.x = limitRect.right;
				
				if(pos.x < limitRect.left)
					pos.x = limitRect.left;

				pos.z = 0;
				
				targetObj.transform.position = pos;

				
			}
			
		}
		
	}

	[System.Serializable]
	private class SwipeLimitRect {
		public float right;
		public float left;
		public float top;
		public float bottom;
		
		/// <summary>
		/// Blends each edge on its own; right 10 in max and 6 in min with value 0.5 gives 8.
		/// </summary>
		public static SwipeLimitRect leap (SwipeLimitRect max,SwipeLimitRect min,float value) {
			SwipeLimitRect res = new SwipeLimitRect();
			res.right	= Mathf.Lerp (max.right, 	min.right, 	value);
			res.left	= Mathf.Lerp (max.left,		min.left, 	value);
			res.top		= Mathf.Lerp (max.top,		min.top, 	value);
			res.bottom	= Mathf.Lerp (max.bottom, 	min.bottom, value);
			return res;
		}
	}

}
