/*
 * Loads the genie master data asset through AssetBundleManager on each StartLoading call and keeps
 * it for GetData. FinishLoading is reset to false when loading begins and set to true once the
 * load coroutine has been awaited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ジェニー情報のマネージャー
/// </summary>
public class GenieMasterManager : SingletonBehaviourBase<GenieMasterManager>
{
	private SO_GenieMasterData so_GenieMasterData;	// ロードしたデータ

	private bool _FinishLoading = false;						// データのロードが終了したか
	public bool FinishLoading { get { return _FinishLoading; } set { _FinishLoading = value; } }

	private string GENIE_MASTER_ASSETS_PATH = "SO_GenieMasterData";

	/// <summary>
	/// このクラスの使用を開始します
	/// </summary>
	public void StartLoading()
	{
		FinishLoading = false;
		StartCoroutine(LoadData());
	}

	/// <summary>
	/// ジェニーの初期化
	/// </summary>
	/// <returns>The data.</returns>
	private IEnumerator LoadData()
	{
		yield return AssetBundleManager.LoadAssetStart(GENIE_MASTER_ASSETS_PATH, obj =>
		{
			// If the loaded object is not an SO_GenieMasterData, the cast yields null, so GetData
			// returns null even though FinishLoading becomes true.
			so_GenieMasterData = (UnityEngine.Object)obj as SO_GenieMasterData;
		});

		FinishLoading = true;
	}

	/// <summary>
	/// ロードしたジェニー情報を取得
	/// </summary>
	/// <returns>The genie master data.</returns>
	public SO_GenieMasterData GetData()
	{
		return so_GenieMasterData;
	}
}
