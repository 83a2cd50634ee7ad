/*
 * Wraps Unity's global Time.timeScale. Pausing sets it to float.Epsilon rather than zero. The
 * scale stored in _GameTimeScale is restored on resume.
 */
using UnityEngine;

public static class NORVIRIX_Time {
  private const float PAUSE_DELTATIME = float.Epsilon;
	private const float FIXED_FPS_TIME = 1f / 60f;

	#region Variables
	private static bool _GamePause = false;
	private static float _GameTimeScale = 1f;
	public static event System.Action OnGamePaused, OnGameResumedFromPause;
	#endregion

	#region Variable_Accesors
	public static bool GamePause {
		get {
			return _GamePause;
		}
		set{
			// Events fire only on a real change of pause state.
			if(_GamePause != value){
				_GamePause = value;
				UpdateGameTimeScale();
				DispatchPauseEvent(_GamePause);
			}
		}
	}

	private static void UpdateGameTimeScale () {
		if(_GamePause){
    		Time.timeScale = PAUSE_DELTATIME;
    		return;
		}
		Time.timeScale = _GameTimeScale;
	}

	private static void DispatchPauseEvent (bool _isPause) {
		if(_isPause){ if(OnGamePaused != null) OnGamePaused(); }
		else{ if(OnGameResumedFromPause != null) OnGameResumedFromPause(); }
	}

	public static float GameTimeScale{
		get{
			// GamePauseされていればほぼ0が返る
			return Time.timeScale;
		}
		// While paused, the new scale is stored but applied only on resume.
		set{
			_GameTimeScale = value;
			UpdateGameTimeScale();
		}
	}

	public static float GameDeltaTime {
		get{
			return Time.deltaTime;
		}
	}

	public static float UIDeltaTime {
		get{
			return RealTime.deltaTime;
		}
	}
	#endregion Variable_Accesors
}
