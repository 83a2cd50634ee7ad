/*
 * Turns mouse drags or a single touch into a look-at target for this object: each frame the drag
 * delta, in scaled world coordinates, moves a static target point, the point is clamped to a box
 * that widens as the menu camera's field of view narrows, and the transform looks at it. With two
 * touches, lifting one finger re-anchors the drag on the other.
 */
using UnityEngine;

public class LookAtInput : MonoBehaviour
{
	private const float FIELD_OF_VIEW_MAX = 179f;

	private const float NOT_SWIPE_FIELD_OF_VIEW = 85f;
	private const float ADD_FIELD_X = 0.05f;
	private const float ADD_FIELD_Y = 0.065f;
	private const float OUT_LINE_FIELD = 0.45f;
	
    public Vector3 firstMyPos;
	public Rect viewRect;
	
	private Vector3 touchPos;
	/// <summary>
	/// Static, so all instances share one target, and each instance's Start resets it to its own
	/// firstMyPos.
	/// </summary>
	private static Vector3 myPos;
	private static Vector3 myPosCopy;
	private bool TouchFlag;
	private bool FirstTouchFlag;

	[SerializeField]
	private Camera _Menu3DCamera;
	
	/// <summary>
	/// タッチ位置のから視点位置を決める速度。
	/// </summary>
	public float speed = 4;
	private static bool InputCancel = false;			// trueで入力を受け付けない

	// Use this for initialization
	void Start ()
	{
        myPos = firstMyPos;
	}

	// Update is called once per frame
	void Update ()
    {
        // While an overlay is open, nothing runs, including the clamp and LookAt below.
        if(UIManager.overLayCnt >= 1)
        {
            return;
        }

	    swipeLookat();
	}
	
	// デフォルトで入力を受け付ける。trueを受け取ると入力が無視される。
	public static void setInputCancel(bool setFlag){
		InputCancel = setFlag;
	}
	
    void swipeLookat()
    {
	    //pc
	    if(Input.touchCount < 2)
	    {
		
		    if (Input.GetMouseButtonDown(0))
		    {    
                firstButtonDown(Input.mousePosition);
		    }                       
   
		    // InputCancel blocks only the drag; a mouse-down still re-anchors touchPos, and the
		    // clamp and LookAt still run.
		    if (!InputCancel && Input.GetMouseButton(0))
		    {	
				
			    Vector3 nowTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			    Vector3 m;
			    Vector3 t;
			    t.x = nowTouchPos.x * speed;
			    t.y = -nowTouchPos.y * speed;
			    t.z = nowTouchPos.z;

			    // The move is the difference from the previous scaled point, and touchPos becomes
			    // that new point; z is zeroed, so the target moves only in x and y.
			    m = t - touchPos;
			    touchPos = t;
			    
			    m.z = 0;
			    
			    myPos += m;
		    }

		    //カメラのズームを考慮した視点限定
		    float wx = (NOT_SWIPE_FIELD_OF_VIEW - _Menu3DCamera.fieldOfView) * ADD_FIELD_X - OUT_LINE_FIELD;
		    // For fieldOfView 55: wx = 30 * 0.05 - 0.45 = 1.05 and mx = -1.05, so x stays within
		    // ±1.05; y gets 30 * 0.065 - 0.45 = ±1.5 around the middle of viewRect.
		    float mx = (NOT_SWIPE_FIELD_OF_VIEW - _Menu3DCamera.fieldOfView) * -ADD_FIELD_X + OUT_LINE_FIELD;

		    if(myPos.x > wx)
		    {
				myPos.x = wx;
		    }
		    else if(myPos.x < mx)
		    {
				myPos.x = mx;
		    }
		    
			float my = viewRect.y + viewRect.height / 2;
		    float wy = (NOT_SWIPE_FIELD_OF_VIEW - _Menu3DCamera.fieldOfView) * ADD_FIELD_Y - OUT_LINE_FIELD + my;
		    float ny = (NOT_SWIPE_FIELD_OF_VIEW - _Menu3DCamera.fieldOfView) * -ADD_FIELD_Y + OUT_LINE_FIELD + my;

		    if(myPos.y > wy)
		    {
				myPos.y = wy;
		    }
		    else if(myPos.y < ny)
		    {
				myPos.y = ny;
		    }
		    
		    transform.LookAt(myPos);
	    }
	    else if(Input.touchCount == 2)
	    {
			Vector3 pos;
		    // When one of two fingers lifts, touchPos restarts from the remaining finger, so the
		    // next drag delta does not jump; three or more touches do nothing.
		    if(Input.GetTouch(0).phase == TouchPhase.Ended)
		    {
				pos.x = Input.touches[1].position.x;
				pos.y = Input.touches[1].position.y;
				pos.z = 0;
				
		        firstButtonDown(pos);
			}

		    if(Input.GetTouch(1).phase == TouchPhase.Ended)
		    {
				pos.x = Input.touches[0].position.x;
				pos.y = Input.touches[0].position.y;
				pos.z = 0;
				
		        firstButtonDown(pos);
			}
		}
    }

	// マウスもしくはタッチをクリックした時。
	private void firstButtonDown(Vector3 v)
	{
        // Uses the same speed scaling and y flip as the drag branch, so deltas measured from this
        // point match.
        Vector3 t;
	    t = Camera.main.ScreenToWorldPoint(v);
	    t.x *= speed;
	    t.y = -t.y * speed;
        
        touchPos.x = t.x;
        touchPos.y = t.y;
        touchPos.z = t.z;
	}
}
