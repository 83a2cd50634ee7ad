/*
 * Loads the SO_Recipe asset through AssetBundleManager and keeps it for GetData; FinishLoading is
 * false while the load runs and true after it, and GetData returns null before then or when the
 * loaded object is not an SO_Recipe.
 */
using UnityEngine;
using System.Collections;

public class RecipeManager : SingletonBehaviourBase<RecipeManager>{

	private bool _FinishLoading;
	public bool FinishLoading
	{
		get
		{
			return _FinishLoading;
		}
		set
		{
			_FinishLoading = value;
		}
	}

	private SO_Recipe loadedSO_Recipe;

	//受け取り
	public SO_Recipe GetData()
	{
		return loadedSO_Recipe;
	}
	//データのロード
	public void StartLoading()
	{
		StartCoroutine( Loading() );
	}
	/// <summary>
	/// 実際のロード処理
	/// </summary>
	private IEnumerator Loading()
	{
		FinishLoading = false;
		yield return AssetBundleManager.LoadAssetStart( "SO_Recipe", 
											 delegate(Object loadobj)	
				{
					loadedSO_Recipe = loadobj as SO_Recipe;
				}
			);
		FinishLoading = true;
	}

}
