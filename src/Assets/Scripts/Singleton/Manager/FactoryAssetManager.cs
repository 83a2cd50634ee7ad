/*
 * Loads one SO_PopotaFactory asset through AssetBundleManager and keeps it for GetData.
 * FinishLoading is false while Loading runs and becomes true once the load completes. Until then,
 * GetData returns null.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ファクトリーのアセットを使用するマネージャー
/// </summary>
public class FactoryAssetManager : SingletonBehaviourBase<FactoryAssetManager>
{
    /// <summary>ファクトリーデータ読み込み後の初期化が終わっているか.</summary>
    private bool _FinishLoading;
    public bool FinishLoading
    {
        get { return _FinishLoading; }
        set { _FinishLoading = value; }
    }
    SO_PopotaFactory loadedSO_PopotaFactory = null;        
    /// <summary>
    /// ファクトリーデータを取得.
    /// </summary>
    public SO_PopotaFactory GetData()
    {
        return loadedSO_PopotaFactory;
    }


    public void StartLoading()
    {
        StartCoroutine(Loading());
    }

    public IEnumerator Loading()
    {
        FinishLoading = false;

        // The callback stores the loaded object, and the as cast leaves null if the object is not
        // an SO_PopotaFactory.
        yield return AssetBundleManager.LoadAssetStart("SO_PopotaFactory", loadobj => loadedSO_PopotaFactory = loadobj as SO_PopotaFactory);

        FinishLoading = true;                
        yield break;
    }
}
