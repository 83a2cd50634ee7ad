/*
 * Horizontal swipe pager driven each frame by Update from the press state set by OnPress and
 * OnRelease. While held, dragging moves TargetTransform's x within plus or minus MoveLimit. On
 * release, a quick flick or a drag past PageChangeThreshold starts a slide that eases x to plus or
 * minus PageInterval over PageChangeTime, then snaps x to 0 and calls the callback with true for
 * the minus (rightward) direction. Otherwise the panel springs back toward 0. PageChangeRequest
 * starts the same slide from code, and the two enable flags gate each direction.
 */
using UnityEngine;

public class ActorPageChanger : MonoBehaviour {

	[SerializeField]
	private float _pageChangeTime = 0.2f;
	public float PageChangeTime{ get{ return _pageChangeTime; } }
	[SerializeField]
	private float _panelSpringPower = 10.0f;
	public float PanelSpringPower{ get{ return _panelSpringPower; } }
	[SerializeField]
	private float _pageIntaval = 1024.0f;
	public float PageInterval { get { return _pageIntaval; } }
	[SerializeField]
	float _pageChangeThreshold;
	public float PageChangeThreshold{ get{ return _pageChangeThreshold; } }
	/// <summary>
	/// A release counts as a flick when it comes under 0.2 s after the press and the horizontal
	/// travel exceeds 15% of the screen width.
	/// </summary>
	const float FlickTimeThreshold = 0.2f;
	const float FlickMoveShreshold = 0.15f;
	[SerializeField]
	private Transform _targetTransform;
	public Transform TargetTransform{ get{ return _targetTransform; } }
	[SerializeField]
	float _moveLimit;
	public float MoveLimit{ get{ return _moveLimit; } }

	private bool enableMinus = false;
	public bool enablePageChangeMinus
	{
		get{ return enableMinus; }
		set{ enableMinus = value; }
	}

	private bool enablePlus = false;
	public bool enablePageChangePlus
	{
		get{ return enablePlus; }
		set{ enablePlus = value; }
	}

	bool oldPress;
	bool onPress;
	
	Vector3 startMousePos;
	Vector3 oldMousePos;
	
	bool isChanging;
	
	float pressTimer;
	
	int pageMax;

	bool pageChangeMinus;

	float moveParam = 0.0f;
	float moveStart = 0.0f;
	float moveTarget = 0.0f;

	System.Action<bool> PageChangeCallback;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		// True only on the frame the press ends.
		if (oldPress == true && onPress == false)
		{
			if (isChanging == false)
			{
				if (pressTimer < FlickTimeThreshold)
				{
					Vector3 dif = Input.mousePosition - startMousePos;
					// Travel as a fraction of screen width: 200 px right on a 1080-wide screen
					// gives 0.185, above 0.15, so a minus change starts.
					float flick = dif.x / Screen.width;
					if (enableMinus == true &&
					    flick > FlickMoveShreshold)
					{
						isChanging = true;
						pageChangeMinus = true;
					}
					else if (enablePlus == true &&
					         flick < -FlickMoveShreshold)
					{
						isChanging = true;
						pageChangeMinus = false;
					}
				}
				else
				{
					// Slower releases are judged by how far the panel was dragged instead.
					float move = TargetTransform.localPosition.x;
					if (enableMinus == true &&
					    move > PageChangeThreshold)
					{
						isChanging = true;
						pageChangeMinus = true;
					}
					else if (enablePlus == true &&
					         move < -PageChangeThreshold)
					{
						isChanging = true;
						pageChangeMinus = false;
					}
				}
				
				if (isChanging == true)
				{
					SoundManager.PlaySEWithSeNo(SeNo.Select, 0, 1, false);
					
					if (pageChangeMinus == true)
					{
						// Minus slides the panel right to +PageInterval, plus slides it left.
						moveTarget = PageInterval;
					}
					else
					{
						moveTarget = -PageInterval;
					}
					
					moveStart = TargetTransform.localPosition.x;
					moveParam = 0.0f;
				}
			}
		}
		else if (onPress == true)
		{
			if (oldPress == true)
			{
				// The timer grows only while held; the first 0.05 s of a press moves nothing.
				pressTimer += Time.deltaTime;
				if (pressTimer > 0.05f)
				{
					float dif = Input.mousePosition.x - oldMousePos.x;
					dif /= Screen.width;
					// Pointer travel is scaled to 768 units per screen width: 100 px on a
					// 1536-wide screen moves the panel 50 units.
					dif *= 768.0f;
					
					Vector3 pos = TargetTransform.localPosition;
					pos.x += dif;
					if (pos.x >= MoveLimit)
					{
						pos.x = MoveLimit;
					}
					else if (pos.x <= -MoveLimit)
					{
						pos.x = -MoveLimit;
					}
					TargetTransform.localPosition = pos;
				}
			}
			else
			{
				pressTimer = 0.0f;
				startMousePos = Input.mousePosition;
			}
			
			oldMousePos = Input.mousePosition;
		}
		else if (isChanging == false)
		{
			Vector3 pos = TargetTransform.localPosition;
			// Each frame x shrinks by 1 - deltaTime*PanelSpringPower: at 60 fps with power 10 that
			// is about 0.83. The factor is floored at 0 so a long frame lands on 0 instead of
			// flipping sign.
			float spring = 1.0f - Time.deltaTime * PanelSpringPower;
			if (spring < 0.0f)
				spring = 0.0f;
			pos.x *= spring;
			TargetTransform.localPosition = pos;
		}
		
		// Saved for the release-edge test on the next frame.
		oldPress = onPress;
		
		if (isChanging == true)
		{
			moveParam += Time.deltaTime;
			float param = moveParam / PageChangeTime;
			
			Vector3 pos = TargetTransform.localPosition;
			pos.x = MoveFunc(moveStart, moveTarget, param);
			// param can pass 1 on the last frame, but x is forced to 0 there, so no overshoot is
			// shown; the callback runs after the slide state is cleared.
			if (param >= 1.0f)
			{
				pos.x = 0.0f;
				isChanging = false;
				
				if (PageChangeCallback != null)
					PageChangeCallback(pageChangeMinus);
			}
			TargetTransform.localPosition = pos;
		}
	}
	
	public float MoveFunc(float _start, float _end, float _t)
	{
		float dif = _end - _start;
		// Smoothstep easing 3t² - 2t³: t = 0.5 gives the midpoint, with zero speed at both ends.
		return _t * _t * (3.0f - 2.0f * _t) * dif + _start;
	}
	
	public void OnPress()
	{
		onPress = true;
		// Both positions start at the press point so the first drag delta is zero.
		startMousePos = Input.mousePosition;
		oldMousePos = startMousePos;
	}
	public void OnRelease()
	{
		onPress = false;
	}
	
	public void SetPageChangeCallback(System.Action<bool> callback)
	{
		PageChangeCallback = callback;
	}
	
	public void PageChangeRequest(bool minus)
	{
		// Ignored while a slide is running or when the requested direction is disabled.
		if (isChanging == false)
		{
			if (enableMinus == true &&
			    minus == true)
			{
				isChanging = true;
				pageChangeMinus = true;
				moveTarget = PageInterval;
				moveStart = TargetTransform.localPosition.x;
				moveParam = 0.0f;

				SoundManager.PlaySEWithSeNo(SeNo.Select, 0, 1, false);
			}
			else if (enablePlus == true &&
			         minus == false)
			{
				isChanging = true;
				pageChangeMinus = false;
				moveTarget = -PageInterval;
				moveStart = TargetTransform.localPosition.x;
				moveParam = 0.0f;

				SoundManager.PlaySEWithSeNo(SeNo.Select, 0, 1, false);
			}
		}
	}
}
