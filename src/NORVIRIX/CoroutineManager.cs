/*
 * Runs coroutines on one hidden GameObject that is created the first time it is needed, so classes
 * without a MonoBehaviour can start IEnumerator routines.
 */
using UnityEngine;
using System.Collections;

namespace NORVIRIX{
/// <summary>
/// MonoBehaviour を持たないクラスからコルーチンを動かすための常駐オブジェクト
/// </summary>
public class CoroutineManager : MonoBehaviour {
	private static CoroutineManager _instance = null;

	public static Coroutine StartCR( IEnumerator _routine ){
		if( _instance == null ){
			GameObject obj = new GameObject( "CoroutineManager" );
			// Keeps the host alive across scene loads, so its running coroutines are not stopped
			// with the scene.
			DontDestroyOnLoad( obj );
			_instance = obj.AddComponent<CoroutineManager>();
		}
		return _instance.StartCoroutine( _routine );
	}
}
}
