/*
 * Turns touch, mouse, joystick and button input into movement, attacks, lock-on and camera zoom
 * for the current actor, and can also run a slow-motion effect. Update runs first each frame. It
 * sorts each new finger into UI or GAME by raycasting from the HUD camera into TouchDic, sets the
 * one-frame InputBegan and InputReleased flags, advances the drag and click-tap state, and applies
 * pinch or scroll zoom. LateUpdate then reads those flags to move the actor, attack or stop it,
 * and refreshes the avoid timer. It ends by storing previous-frame values and running SlowUpdate.
 * Both methods do nothing until Start has set Initialized and SetUp has supplied the actor and
 * both cameras.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InputManager : SingletonBehaviourBase<InputManager>
{

	#region static
	/// <summary>
	/// Update clears the begin, release and press state for the frame while GeneratorManager
	/// reports a warning.
	/// </summary>
	public static bool IsControll { get { return !GeneratorManager.IsWarning; } }
	#endregion static



	/// <summary>入力タイプ</summary>
	public enum InputType
	{
		NONE,
		MOUSE,
		TOUCH
	}

	/// <summary>
	/// Kind of each finger, kept in TouchDic: GAME fingers drive movement, and UI fingers are ones
	/// that began over a collider on the UI layer.
	/// </summary>
	private enum TOUCH_TYPE
	{
		NONE = -1,
		GAME,
		UI,
	}

	#region 定数
	/// <summary>
	/// Used by PuniConCheck as the farthest the drag start may trail behind the current touch.
	/// </summary>
	const float PuniConDistance = 100.0f;	// プニコンの距離
	const float AutoTime = 0.5f;			// オートで動くための時間
	/// <summary>
	/// Also used as the interpolation factor in SlowUpdate.
	/// </summary>
	const float AvoidTime = 0.1f;			// 回避フラグがたつさい適正時間
	const float PinchSpeed = 1.0f;			// Pinchの速度
	const float PinchBlur = 1.0f;			// Pinch反れ幅
	/// <summary>
	/// MaxLength and MinLength clamp CameraManager.CameraLength in UpdatePinch.
	/// </summary>
	const float MaxLength = 30f;			// 最大倍率
	const float MinLength = 10f;			// 最小倍率
	#endregion 定数

	#region プロパティー（エディタから取得）
	/// <summary>
	/// A press released before this many seconds counts as a click tap; a longer hold starts the
	/// drag sequence.
	/// </summary>
	[SerializeField] private float DragTime = 0.05f;	// ドラッグしたことにする事がローダウンした際の、プレス時間
	[SerializeField] private float SlowTime = 2f;	// スローになる秒数
	[SerializeField] private float SlowTimeScale = 0.2f;	// スローになる範囲のタイムスケール
	[SerializeField] private float SlowMaskAlpha = 0.2f;	// スローのマスクアルファ
	[SerializeField] private Transform PuniConTrans;
	[SerializeField] private float RunThreshold;	// 走るまでのスレッショルド
	[SerializeField] private bool CanSlow;	// スローを行うか
	[SerializeField] private bool IsDebugMode;
	#endregion プロパティー（エディタから取得）

	#region メンバ変数
	/// <summary>
	/// Starts at infinity, so SlowUpdate keeps the time scale at 1 until SetActor sets it to
	/// SlowTime.
	/// </summary>
	private float slowTimer = Mathf.Infinity;	// スローになる時間
	private float timeScale = 1.0f;			// スローになった際のタイムスケール値
	public ZALNETOR_Actor Actor;					// 現在のアクター
	public Camera HUDCamera;
	public Camera GameCamera;
	private bool Initialized = false;
	UISprite _MaskSprite;
	bool prev_drag = false;
	int prev_count = 0;

	/// <summary>
	/// Entries are added by IsTouched when a finger first appears and removed by IsReleased once it
	/// is gone.
	/// </summary>
	Dictionary<int, TOUCH_TYPE> TouchDic = new Dictionary<int, TOUCH_TYPE>();
	/// <summary>
	/// -1 means no finger; only the first finger of each kind is tracked until it lifts.
	/// </summary>
	int GameFingerID = -1;
	int UIFingerID = -1;
	/// <summary>
	/// Touch count at the last change; IsTouched scans only when the count rises, and IsReleased
	/// only when it falls.
	/// </summary>
	int PrevMaxTouchCnt = 0;

	//*Debug*//
	bool isDebugCotrollMode = false;
	#endregion メンバ変数

	#region プロパティ/アクセサ
	/// <summary>
	/// Looks the sprite up by path on first use and tries again on each access while it is still
	/// not found.
	/// </summary>
	private UISprite MaskSprite
	{
		get
		{
			if (_MaskSprite == null)
			{
				GameObject obj = GameObject.Find("Mask/MaskSprite");
				if (obj != null)
				{
					_MaskSprite = obj.GetComponent<UISprite>();
				}
			}
			return _MaskSprite;
		}
	}

	float avoidTimer = 0.0f;
  int FingerID_2D = -1;
	Vector2 _LastTouchPos2D = Vector2.zero;
	Vector2 LastTouchPos2D
	{
		get
		{
			return _LastTouchPos2D;
		}
		set
		{
			_LastTouchPos2D = value;
		}
	}


  int FingerID_3D = -1;
	Vector2 _LastTouchPos3D = Vector2.zero;
	/// <summary>
	/// Stores a raw screen position but returns it converted through the current UI camera and
	/// scaled; returns zero when there is no such camera.
	/// </summary>
	Vector2 LastTouchPos3D
	{
		get
		{
			if (UICamera.currentCamera == null) return Vector2.zero;
			return UICamera.currentCamera.ScreenToWorldPoint(_LastTouchPos3D) * 568f; 
		}
		set
		{
			_LastTouchPos3D = value;
		}
	}

	public Transform ActorTransform
	{
		get
		{
			if (Actor == null)
			{
				return null;
			}
			return Actor.MyTransform;
		}
	}

	/// <summary>
	/// True only when the inspector flag IsDebugMode and the value set at runtime are both on.
	/// </summary>
	public bool IsDebugControllMode
	{
		get
		{
			// デバッグ状態のみ
			return isDebugCotrollMode && IsDebugMode;
		}
		set
		{
			isDebugCotrollMode = value;
		}
	}
	#endregion プロパティ/アクセサ

	#region 入力管理
	InputType InType = InputType.NONE;	// 入力のタイプ
	bool isMouseDown = false;
	bool isJoystickDown = false;		// ジョイスティックが入力中であるか
	Vector3 startMousePos = Vector3.zero;
	Vector3 prevMousePos = Vector3.zero;
	float mouseDownTime = 0.0f;

	/// <summary>
	/// One-frame flags: Update clears and sets them, and LateUpdate reads them in the same frame.
	/// </summary>
	public bool InputBegan { get;private set; }
	public bool InputReleased { get;private set; }
	#endregion 入力管理

	#region パブリックメソッド

	#region Update系
	/// <summary>
	/// Forces CanSlow off whatever the inspector says, so SlowUpdate stays idle unless something
	/// sets it again.
	/// </summary>
	IEnumerator Start()
	{
		Initialized = true;
		CanSlow = false;
		PuniConOff();
		yield break;
	}
	
	void Update()
	{

		if (Initialized == false)
		{
			return;
		}
		if (Actor == null)
		{
			return;
		}
		if (GameCamera == null)
		{
			return;
		}
    if (HUDCamera == null )
    {
      return;
    }

		if (!GameManager.IsControl)
		{
			return;
		}

		if (PauseMenu.PauseFlug)
		{
			return;
		}

		// Cleared only after the guards pass, so a paused frame keeps the previous values.
		InputReleased = false;
		InputBegan = false;

    // Refreshes the stored positions of the tracked game finger and UI finger.
    for (int i = 0; i < Input.touchCount; ++i)
    {
      if (Input.touches[i].fingerId == GameFingerID)
      {
				LastTouchPos3D = Input.touches[i].position;
      }
      if (Input.touches[i].fingerId == UIFingerID)
      {
				LastTouchPos2D = Input.touches[i].position;
      }
    }

		// IsTouched is true only in the frame that assigns a new game finger.
		if ( IsTouched() )
		{
      
			RaycastHit Hit;
			// Casts from Input.mousePosition; a hit on the UI layer discards this press entirely.
			Ray UIRay = HUDCamera.ScreenPointToRay( Input.mousePosition );
			int UILayer = 1 << LayerMask.NameToLayer("UI");

			if ( Physics.Raycast( UIRay, out Hit, Mathf.Infinity, UILayer ) )
			{
				InputBegan = false;
				isMouseDown = false;
				return;
			}
			// Anchor for the drag; LateUpdate measures movement from this point.
			startMousePos = LastTouchPos3D;
			// Locks onto an enemy or game object under the pointer, unless a special skill is
			// playing.
			if ( Actor.SpecialSkill.NowPlaying == false)
			{
				RaycastHit Hit2;
				Ray GameRay = GameCamera.ScreenPointToRay(Input.mousePosition);
				int GameLayer = 1 << LayerMask.NameToLayer("ENEMY");
				GameLayer += 1 << (LayerMask.NameToLayer("GAME_OBJECT") & 31);

				if (Physics.Raycast(GameRay, out Hit2, Mathf.Infinity, GameLayer))
				{
					Actor.LockOn.Do(Hit2.collider.gameObject, true);
				}
			}
			Actor.Status.Tap();
			mouseDownTime = 0f;
			InputBegan = true;
			isMouseDown = true;
		}
		else if ( IsReleased() )
		{
			if ( isMouseDown )
			{
				InputReleased = true;
				isMouseDown = false;
        // A short press becomes a click tap, which LateUpdate reads and then clears in the same
        // frame.
        if ( mouseDownTime < DragTime )
        {
          mouseDownTime = 0f;
					__clicktap = true;
        }
			}
			PuniConOff();
		}

    // Separately, a change of touch count between 0 and more than 0 also raises the begin or
    // release flag, whatever kind of finger it is.
    if (Input.touchCount == 0)
    {
      if (prev_count > 0)
      {
        InputReleased = true;
      }
    }
    else
    {
      if (prev_count == 0)
      {
        InputBegan = true;
      }
    }

		//タッチ可能かどうか
		if (IsControll==false)
		{
			InputBegan = false;
			isMouseDown = false;
			InputReleased = false;
			PuniConOff();
		}

		// InType decides where InputDelta, InputPosition and InputActive read from.
		if (isMouseDown)
		{
			InType = InputType.MOUSE;
		}
		else if (Input.touchCount > 0)
		{
			InType = InputType.TOUCH;
		}
		else
		{
			InType = InputType.NONE;
		}

		// Drag sequence, e.g. with DragTime 0.05: the first frame past 0.05 s sets __begindrag,
		// and the next frame clears it and sets __drag. Once LateUpdate copies __drag into
		// prev_drag, neither branch runs again, and __drag stays true until a new press.
		if (isMouseDown)
		{
			mouseDownTime += Time.deltaTime;
			if (mouseDownTime > DragTime)
			{
				if (!prev_drag && !__begindrag)
				{
					__begindrag = true;
				}
				else if (!prev_drag && __begindrag)
				{
					__begindrag = false;
					__drag = true;
				}
			}
			else
			{
				__drag = false;
			}
		}

		// Runs every frame that passes the guards, so the camera length is clamped and saved every
		// frame.
		UpdatePinch();
	}

	public bool Drag 
	{
		get
		{
			return __drag;
		}
	}

	public bool BeginDrag
	{
		get
		{
			return __begindrag;
		}
	}

	public bool ClickTap
	{
		get
		{
			return __clicktap;
		}
	}

	bool __drag = false;
	bool __begindrag = false;
	bool __clicktap = false;

	/// <summary>
	/// While paused or without control, the actor is stopped and press state is cleared each frame.
	/// </summary>
	private void LateUpdate()
	{

		if (Initialized == false)
		{
			return;
		}
		if (Actor == null)
		{
			return;
		}
		if (GameCamera == null)
		{
			return;
		}
    if ( HUDCamera == null )
    {
      return;
    }

		if (PauseMenu.PauseFlug)
		{
			isMouseDown = false;
			InputReleased = false;
			Actor.Move.Stop();
			return;
		}

		

		if (!GameManager.IsControl)
		{
			isMouseDown = false;
			InputReleased = false;
			Actor.Move.Stop();
			return;
		}

		bool IsInput = false;

		// joystick
		float x = Input.GetAxisRaw("Horizontal");
		float y = Input.GetAxisRaw("Vertical");
		Vector2 axis = new Vector2(x, y);

		// button
		bool btn = Input.GetButtonDown("Fire1") || Input.GetButtonDown("Fire2") || Input.GetButtonDown("Fire3") || Input.GetButtonDown("Jump");

		// Priority: held touch, then release, then button, then joystick axis, then joystick let
		// go.
		if (isMouseDown)
		{
			if (InputBegan)
			{
				startMousePos = LastTouchPos3D;
			}
			else if (Actor.Status.IsAlive)
			{
				// Moves only once the drag exceeds RunThreshold, e.g. start (0,0) to (0,50) with
				// threshold 30 moves the actor in the camera-relative direction of 0°.
				if (Vector2.Distance(startMousePos, LastTouchPos3D) > RunThreshold)
				{
					Actor.Move.Do(1.0f, GetInputDirection(startMousePos, LastTouchPos3D), true);
				}
				else if (Actor.Rolling.NowRolling == false)
				{
					Actor.Move.Stop();
				}
			}
			
			IsInput = true;
			slowTimer = SlowTime;
		}
		else if (InputReleased)
		{
			Actor.Move.Stop();
      // Attacks only on a click tap, outside debug control mode, with the actor alive and no
      // special skill playing.
      if (ClickTap)
      {
        if ( IsDebugControllMode == false && Actor.Status.IsAlive && !Actor.SpecialSkill.NowPlaying )
        {
          // ジェニーセレクトのうちはタッチ全体が連続で出現して
          // 瀕死の際click連打によりhp回復しちゃうとバグ
          Actor.Attack.Do();
        }
      }
			IsInput = true;
		}
		else if (btn)
		{
			IsInput = true;
			if (IsDebugControllMode == false && Actor.Status.IsAlive && !Actor.SpecialSkill.NowPlaying)
			{
        Actor.Attack.Do();
      }
		}
		else if (axis != Vector2.zero)
		{
			isJoystickDown = true;

			IsInput = true;
			if (Actor.Status.IsAlive)
			{
				Actor.Move.Do(1.0f, GetInputDirection(Vector2.zero, axis), true);
			}
		}
		else if (isJoystickDown == true && (Actor.Rolling.NowRolling == false))
		{
			isJoystickDown = false;
			Actor.Move.Stop();
		}


		// Any input resets the timer to 0.1 s, and IsAvoid becomes true only after that long
		// without input.
		if (IsInput)
		{
			avoidTimer = AvoidTime;
		}
		else if ((avoidTimer -= Time.deltaTime) < 0f)
		{
			avoidTimer = 0f;
		}

		Actor.Status.IsAvoid = (avoidTimer <= 0f);

		// Previous-frame values for the next frame; clearing __clicktap here makes a tap last
		// exactly one frame.
		prevMousePos = LastTouchPos3D;

		prev_drag = __drag;
		prev_count = Input.touchCount;
    __clicktap = false;

		SlowUpdate();
	}
	#endregion Update系

	/// <summary>
	/// 現在の入力タイプにそった位置
	/// </summary>
	public Vector2 InputDelta
	{
		get
		{
			Vector2 delta = Vector2.zero;
			switch (this.InType)
			{
				case InputType.MOUSE:
					// Difference between the current mouse position and prevMousePos, which
					// LateUpdate sets from LastTouchPos3D.
					Vector3 _mousedelta  = (Input.mousePosition - prevMousePos);
					delta.x = _mousedelta.x;
					delta.y = _mousedelta.y;
					break;
				case InputType.TOUCH:
					if (Input.touchCount > 0)
					{
						delta = Input.touches[0].deltaPosition;
					}
					break;
			}
			return delta;
		}
	}

	/// <summary>
	/// 現在の入力タイプにそった位置
	/// </summary>
	public Vector2 InputPosition
	{
		get
		{
			// Falls back to prevMousePos for NONE, or when there are no touches.
			Vector2 pos = prevMousePos;
			switch (this.InType)
			{
				case InputType.MOUSE:
					pos = Input.mousePosition;
					break;
				case InputType.TOUCH:
					if (Input.touchCount > 0)
					{
						pos = Input.touches[0].position;
					}
					break;
			}
			return pos;
		}
	}

	/// <summary>
	/// 現在の入力タイプにそった、押下中かどうか
	/// </summary>
	public bool InputActive
	{
		get
		{
			bool isActive = false;
			switch (this.InType)
			{
				case InputType.MOUSE:
					isActive = isMouseDown;
					break;
				case InputType.TOUCH:
					if (Input.touchCount > 0)
					{
						TouchPhase touchPhase = Input.touches[0].phase;
						// Ended and Canceled phases count as not pressed.
						if (touchPhase == TouchPhase.Began || touchPhase == TouchPhase.Moved || touchPhase == TouchPhase.Stationary)
						{
							isActive = true;
						}
					}
					break;
			}
			return isActive;
		}
	}

	/// <summary>
	/// 入力した方向角度を取得
	/// </summary>
	/// <param name="_from"></param>
	/// <param name="_to"></param>
	/// <returns></returns>
	private float GetInputDirection(Vector2 _from, Vector2 _to)
	{
		float direction = 0.0f;
		if ((_from.x != _to.x) || (_from.y != _to.y))
		{
      Vector3 forward = GameCamera.transform.forward;
      forward.y = 0;
      Quaternion rotYouso = Quaternion.FromToRotation(Vector3.forward, forward);

			Vector3 diff = new Vector3(_to.x - _from.x, 0, _to.y - _from.y);
			diff = rotYouso * diff;
			
			direction = Mathf.Atan2(diff.x, diff.z) * Mathf.Rad2Deg;
		}
		return direction;
	}
	/// <summary>
	/// 入力した方向角度を取得
	/// </summary>
	/// <param name="_from"></param>
	/// <param name="_to"></param>
	/// <returns></returns>
	private float GetInputDirection2(Vector2 _from, Vector2 _to)
	{
		float direction = 0.0f;
		if ((_from.x != _to.x) || (_from.y != _to.y))
		{
			float diffX = (_to.x - _from.x);
			float diffY = (_to.y - _from.y);
			direction = Mathf.Atan2(diffY, diffX);
			return (direction * Mathf.Rad2Deg - 90f); // 上向きを0度にする
		}
		return direction;
	}

	/// <summary>
	/// スクリーンから世界座標の矢印を算出するクォータニオンを取得（カメラの参照先）
	/// </summary>
	/// <returns></returns>
	public Quaternion CameraReferentialShift()
	{
		Vector3 forward = GameCamera.transform.forward;
		forward.y = 0;
		return Quaternion.FromToRotation(Vector3.forward, forward);
	}

	/// <summary>
	/// アクターをセットし、スローのタイマーを初期化します。
	/// </summary>
	public void SetActor( ZALNETOR_Actor _actor )
	{
		Actor = _actor;
		slowTimer = SlowTime;
	}

	/// <summary>
	/// ゲームカメラをセットします
	/// </summary>
	/// <param name="_camera"></param>
	public void SetGameCamera( Camera _camera )
	{
		GameCamera = _camera;
	}

	/// <summary>
	/// UIカメラをセットします
	/// </summary>
	/// <param name="_camera"></param>
	public void SetHUDCamera(Camera _camera)
	{
		HUDCamera = _camera;
	}

	/// <summary>
	/// Supplies the actor and both cameras that Update and LateUpdate require before they do
	/// anything.
	/// </summary>
	public void SetUp( ZALNETOR_Actor _actor, Camera _gameCamera, Camera _hudCamera )
	{
		SetActor( _actor );
		SetGameCamera( _gameCamera );
		SetHUDCamera( _hudCamera );
	}

	/// <summary>
	/// With the actor cleared, Update and LateUpdate return early. The time scale is reset both
	/// globally and in the cached field, and SlowUpdate only acts if CanSlow is on.
	/// </summary>
	public static void GameOff()
	{
    if (SingletonBehaviourBase<InputManager>.Instance == null)
    {
      return;
    }

		SingletonBehaviourBase<InputManager>.Instance.SetActor(null);
    Time.timeScale = SingletonBehaviourBase<InputManager>.Instance.timeScale = 1.0f;
    SingletonBehaviourBase<InputManager>.Instance.SlowUpdate();
	}
	#endregion パブリックメソッド
  
	#region プライベートメソッド
	/// <summary>
	/// スローUpdate
	/// </summary>
	private void SlowUpdate()
	{
		if (CanSlow == false)
		{
			return;
		}
		
		// Counts down by Time.deltaTime, which is itself scaled by the current time scale.
		if ((slowTimer -= Time.deltaTime) < 0.0f)
		{
			timeScale = Mathf.Lerp(timeScale, SlowTimeScale, AvoidTime);
		}
		else
		{
			timeScale = 1.0f;
		}
		Time.timeScale = timeScale;
		
		if (MaskSprite != null)
		{
			float alpha = SlowMaskAlpha - ((timeScale - SlowTimeScale) / (1f - SlowTimeScale)) * SlowMaskAlpha;

			MaskSprite.alpha = alpha;
		}
	}

	/// <summary>
	/// プニコンを初期位置に表示
	/// </summary>
	private void PuniConOff()
	{
		if (PuniConTrans != null)
		{
			PuniConTrans.gameObject.SetActive(true);
			PuniConTrans.localPosition = new Vector2(0, -250);
		}
	}
	/// <summary>
	/// プニコンを表示
	/// </summary>
	private void PuniConOn(Vector2 pos)
	{
		if (PuniConTrans != null)
		{
			PuniConTrans.gameObject.SetActive(true);
			PuniConTrans.localPosition = pos;
		}
	}

  /// <summary>
  /// 指定位置からプニコンが出現するように
  /// 元の位置を上書きする。
  /// </summary>
  private void PuniConCheck()
  {
    var length = Vector2.Distance( startMousePos, LastTouchPos3D );
    if ( length < PuniConDistance)
    {
      return;
    }

    var radian = Mathf.Atan2( LastTouchPos3D.y - startMousePos.y, LastTouchPos3D.x - startMousePos.x );
    var new_start_x = LastTouchPos3D.x - Mathf.Cos( radian ) * PuniConDistance;
    var new_start_y = LastTouchPos3D.y - Mathf.Sin( radian ) * PuniConDistance;

    startMousePos = new Vector3( new_start_x, new_start_y, 0.0f );
    PuniConOn( startMousePos );
  }

  /// <summary>
  /// Registers fingers not yet in TouchDic, sorted by a UI-layer raycast. Returns true only when a
  /// GAME finger fills the empty GameFingerID slot.
  /// </summary>
  public bool IsTouched()
  {
    if ( Input.touchCount > PrevMaxTouchCnt )
    {
      PrevMaxTouchCnt = Input.touchCount;
      bool touched = false;

      for (int i = 0; i < Input.touchCount; ++i)
      {
        if ( !TouchDic.ContainsKey( Input.touches[i].fingerId ) )
        {
          Ray UIRay = HUDCamera.ScreenPointToRay( Input.touches[i].position );
          RaycastHit Hit;
          int UILayer = 1 << LayerMask.NameToLayer("UI");
          if ( Physics.Raycast( UIRay, out Hit, Mathf.Infinity, UILayer ) )
          {
            if ( UIFingerID < 0 )
            {
              UIFingerID = Input.touches[i].fingerId;
							LastTouchPos2D = Input.touches[i].position;
            }
            TouchDic.Add(Input.touches[i].fingerId, TOUCH_TYPE.UI);
			      continue;
          }
          
          TouchDic.Add(Input.touches[i].fingerId, TOUCH_TYPE.GAME);
          if ( GameFingerID < 0 )
          {
            GameFingerID = Input.touches[i].fingerId;
						LastTouchPos3D = Input.touches[i].position;
            touched = true;
          }
          continue;
        }
      }
      return touched;
    }
    return false;
  }

  /// <summary>
  /// Drops TouchDic entries whose finger is no longer present. Returns true only when the tracked
  /// game finger is the one that lifted.
  /// </summary>
  public bool IsReleased()
  {
    if ( Input.touchCount < PrevMaxTouchCnt )
    {
      PrevMaxTouchCnt = Input.touchCount;
      List<int> keys = new List<int>(TouchDic.Keys);
      bool released = false;
      
				foreach (int key in keys)
				{
					bool isFound = false;
					
					for (int i = 0; i < Input.touchCount; ++i)
					{
						if ( key == Input.touches[i].fingerId )
						{
							isFound = true;
						}
					}
					
					if (isFound == false)
					{
						TouchDic.Remove(key);
						if ( GameFingerID == key )
						{
							GameFingerID = -1;
							released = true;
						}
						else if ( UIFingerID == key )
						{
							UIFingerID = -1;
						}
						continue;
					}
				}
				return released;
    }

    return false;
  }
	#endregion プライベートメソッド

  #region 入力拡張
  /// <summary>
  /// With two or more touches, it measures the distance between the first two and cancels the
  /// press. When that distance differs from the last stored value by more than PinchBlur, spreading
  /// the fingers lowers the length by PinchSpeed and pinching raises it, e.g. 30 becomes 29.
  /// Otherwise the negated scroll wheel steps the length. The result is clamped to 10–30 and saved.
  /// </summary>
  private void UpdatePinch()
  {
		float length = CameraManager.CameraLength;

    if ( 1 < Input.touchCount )
    {
			double nx1 = Input.touches[0].position.x;
			double ny1 = Input.touches[0].position.y;
			double nx2 = Input.touches[1].position.x;
			double ny2 = Input.touches[1].position.y;
			double nLength1 = Math.Pow( nx1 - nx2, 2 );
			double nLength2 = Math.Pow( ny1 - ny2, 2 );
			nowM = (float)Math.Sqrt( nLength1 + nLength2 );
			isMouseDown = false;
			InputReleased = false;
			Actor.Move.Stop();
			
			if (nowM - nowMCopy > PinchBlur ||										// 倍率のブレを考慮
          nowM - nowMCopy < -PinchBlur)												// 倍率のブレを考慮
			{
        if ( nowM > nowMCopy )
				{
					length -= PinchSpeed;
				}
				else if ( nowM < nowMCopy )
				{
					length += PinchSpeed;
				}

				nowMCopy = nowM;
			}
    }
    else
    {
      nowMM = -Input.GetAxis("Mouse ScrollWheel");
      if ( nowMM != 0f )
      {
        if ( nowMM > 0f )
        {
          length += ( PinchSpeed );
        }
        else if ( nowMM < 0f )
        {
          length -= ( PinchSpeed );
        }
      }
    }

    if ( length > MaxLength )
    {
      length = MaxLength;
    }
    else if ( length < MinLength )
    {
      length = MinLength;
    }
		CameraManager.CameraLength = length;
		Config.CameraLength = length;
		Config.SaveConfig();
  }
  /// <summary>
  /// nowMCopy holds the finger distance at the last zoom step and is not reset between pinches.
  /// </summary>
  float nowM = 0f;
  float nowMCopy = 0f;
  float nowMM = 0f;
  #endregion 入力拡張
}
