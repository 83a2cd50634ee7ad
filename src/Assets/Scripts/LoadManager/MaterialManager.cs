/*
 * Loads the SO_PopotaMaterial asset through AssetBundleManager in a coroutine and exposes it
 * through GetData. Callers can poll FinishLoading, which stays false until the load has been
 * awaited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popota使用のマテリアルを一括管理するクラス
/// </summary>
public class MaterialManager : SingletonBehaviourBase<MaterialManager>
{
	private bool _FinishLoading;	// テクスチャーのロードが完了したか
	public bool FinishLoading { get { return _FinishLoading; } set { _FinishLoading = value; } }

	private SO_PopotaMaterial loadedSO_PopotaMaterial;

	public SO_PopotaMaterial GetData()
	{
		return loadedSO_PopotaMaterial;
	}

	public void StartLoading()
	{
		StartCoroutine(Loading());
	}

	public IEnumerator Loading()
	{
		FinishLoading = false;
		yield return AssetBundleManager.LoadAssetStart("SO_PopotaMaterial", (UnityEngine.Object loadobj) =>
		{
			// An object of another type leaves the stored data null.
			loadedSO_PopotaMaterial = (UnityEngine.Object)loadobj as SO_PopotaMaterial;
		});
		FinishLoading = true;
	}
}
