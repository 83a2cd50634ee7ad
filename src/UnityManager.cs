/*
 * Wraps scene loading so callers get a Coroutine from CoroutineManager.StartCR that they can yield
 * on; each wrapper logs the scene name and then loads the scene.
 */
using UnityEngine;
using System.Collections;
using NORVIRIX;

/// <summary>
/// UnityAPIのメソッドを、モックにしやすいゲートウェイを噛ませる事で、テスト容易性を上げます。
/// </summary>
public static class UnityManager {
	public static bool IsProLicense{
		get{
			// Fixed at true, so both loaders take the asynchronous branch and their coroutines end
			// when Unity's AsyncOperation completes.
			return true;
		}
	}
	
	// Application.LoadLevelを、IEnumratorから返す
	public static Coroutine Application_LoadLevelAsync( string _levelName ) {
		return CoroutineManager.StartCR( Application_LoadLevelAsync_cr( _levelName ) );
	}
	
	private static IEnumerator Application_LoadLevelAsync_cr( string _levelName ) {
		Debug.Log("Scene Load:" + _levelName);
		if( IsProLicense ){
			yield return Application.LoadLevelAsync( _levelName );
		}else{
			Application.LoadLevel( _levelName );
		}
	}
	
	// Application.LoadLevelAdditiveを、IEnumratorから返す
	public static Coroutine Application_LoadLevelAdditiveAsync( string _levelName ) {
		return CoroutineManager.StartCR( Application_LoadLevelAdditiveAsync_cr( _levelName ) );
	}
	
	private static IEnumerator Application_LoadLevelAdditiveAsync_cr( string _levelName ) {
		Debug.Log("Scene Load Additive:" + _levelName);
		if( IsProLicense ){
			// Yielding the operation makes the outer Coroutine finish only after the additive load
			// is done.
			yield return Application.LoadLevelAdditiveAsync( _levelName );
		}else{
			Application.LoadLevelAdditive( _levelName );
		}
	}
}
