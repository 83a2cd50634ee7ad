/*
 * Loads weapon prefabs from asset bundles by name and caches them in a dictionary, so Create can
 * later return a prefab for the caller to instantiate; Create finds a name only after a Load for
 * it has finished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 武器モデル管理. 使う武器だけを読み込み、プレハブを渡す.
/// </summary>
public class WeaponManager : SingletonBehaviourBase<WeaponManager>
{
	// ロードした武器プレハブ
	private Dictionary<string, GameObject> WeaponDic = new Dictionary<string, GameObject>();

	private bool _Initialized;
	public bool Initialized
	{
		get { return _Initialized; }
	}

	void Start()
	{
		_Initialized = true;
	}

	public Coroutine Load(List<string> _nameList)
	{
		return StartCoroutine(LoadData(_nameList));
	}

	IEnumerator LoadData(List<string> _nameList)
	{
		foreach (string name in _nameList)
		{
			// Names already in the cache are skipped, so they are not fetched again.
			if (WeaponDic.ContainsKey(name))
			{
				continue;
			}
			// Each iteration copies the name, so each callback stores its result under the name it
			// was started for.
			string weaponName = name;
			// Loads run one after another, because the coroutine waits for each before starting
			// the next.
			yield return AssetBundleManager.LoadAssetStart(weaponName, (Action<UnityEngine.Object>)((obj) =>
			{
				WeaponDic[weaponName] = obj as GameObject;
			}));
		}
	}

	/// <summary>
	/// 武器のプレハブを取得（生成は呼び出し側）
	/// </summary>
	public GameObject Create(string _name)
	{
		GameObject prefab;
		// A name that was never loaded leaves prefab null, and null is returned.
		WeaponDic.TryGetValue(_name, out prefab);
		return prefab;
	}
}
