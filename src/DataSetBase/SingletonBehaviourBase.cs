/*
 * Keeps one static instance per type argument T: the first object to Awake claims it and survives
 * scene loads, and later duplicates destroy their own GameObject. Destroying the instance or
 * quitting the application clears it, so Instance is null before the first Awake and after
 * teardown.
 */
using UnityEngine;

/// <summary>
/// <para>シングルトンパターンを簡単に作るための共通クラス。</para>
/// <para>シングルトンの使い方の例：◯◯◯Instance.Instance.～</para>
/// <para>◯◯◯は継承先のクラス名</para>
/// <para>このクラスは、継承して使います。</para>
/// <para>特殊化：Instanceが生成前/破棄後に呼ばれた場合、nullが返ります</para>
/// <para>継承先でAwake()/OnDestroy()わ使われたい場合、base.Awake()/base.OnDestroy()をそれぞれ呼んでください</para>
/// </summary>
public class SingletonBehaviourBase<T> : MonoBehaviourBase where T : MonoBehaviourBase {
	
	/// <summary>実体</summary>
	private static T instance;

	/// <summary>外部参照用（getのみ）</summary>
	public static T Instance
	{
		get
		{
			return instance;
		}
	}
	
	/// <summary>存在確認。まだ生成されていないとき用</summary>
	public static bool Loaded
	{
		get
		{
			return instance != null;
		}
	}
	
	/// <summary>起動時に方を取得する。二つ目以降は自壊します</summary>
	protected virtual void Awake()
	{
		if (instance != null)
		{
			// This destroys the duplicate's whole GameObject, taking its other components with it,
			// and leaves the existing instance untouched.
			Destroy(gameObject);
			return;
		}
		// If T is not the runtime type of this object, the cast yields null, and the next
		// duplicate would then be accepted as well.
		instance = this as T;
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>終了時に型を空にする</summary>
	protected virtual void OnDestroy()
	{
		// This check ensures that destroying a rejected duplicate never clears the live instance.
		if (instance == this as T)
		{
			instance = null;
		}
	}

	/// <summary>アプリ終了時に型を空にする</summary>
	private void OnApplicationQuit()
	{
		instance = null;
	}
}
