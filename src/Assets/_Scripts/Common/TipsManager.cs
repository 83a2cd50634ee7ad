/*
 * Loads the SO_TipsData asset through AssetBundleManager in a coroutine and holds it.
 * FinishLoading turns true after that load step has been awaited.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TipsManager : SingletonBehaviourBase<TipsManager>
{
	private SO_TipsData so_TipsData;

	private readonly string TIPS_ASSETS_PATH = "SO_TipsData";

	private bool _FinishLoading = false;

	public bool FinishLoading
	{
		set { _FinishLoading = value; }
		get { return _FinishLoading; }
	}
	
	public void StartLoading()
	{
		// Reset first, so callers polling FinishLoading see false until this new load finishes.
		FinishLoading = false;
		StartCoroutine(LoadData());
	}
	
	IEnumerator LoadData()
	{
		yield return AssetBundleManager.LoadAssetStart(TIPS_ASSETS_PATH, delegate (UnityEngine.Object obj) {
			so_TipsData = obj as SO_TipsData;
		});
		
		FinishLoading = true;
	}
	
	public SO_TipsData GetData()
	{
		// Null until the load callback has assigned it, or if the loaded object is not an
		// SO_TipsData.
		return so_TipsData;
	}
}
