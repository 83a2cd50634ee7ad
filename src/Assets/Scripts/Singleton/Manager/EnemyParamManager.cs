/*
 * Loads enemy parameter assets through AssetBundleManager and indexes them by asset name and then
 * by level. StartLoading registers the path table and starts DataLoad. DataLoad starts the asset
 * load, waits until AssetBundleManager.NowLoading clears, then builds enemyParamDic from dataList
 * and sets FinishLoading. enemyParamDic is null until that build runs, so GetData should be called
 * only once FinishLoading is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Enemyパラメータ管理.
/// 起動時に全データをロード状態にして参照する.
/// </summary>
public class EnemyParamManager : SingletonBehaviourBase<EnemyParamManager>
{
    /// <summary>EnemyParamのファイルパス.</summary>
    private Dictionary<string, string> PathDic;
	
	// ロードしたEnemyParam.
	private List<UnityEngine.Object> dataList = new List<UnityEngine.Object>();

    // Paramデータリスト.
    private Dictionary<string, Dictionary<int, EnemyParam>> enemyParamDic;

    /// <summary>EnemyParam読み込み後の初期化が終わっているか.</summary>
    private bool _FinishLoading;
    public bool FinishLoading
    {
        get { return _FinishLoading; }
        set { _FinishLoading = value; }
    }


    /// <summary>
    /// HP multipliers indexed by player count minus one, so two players give 1.9.
    /// </summary>
    static readonly float[] MultiPlayHPRate = { 1, 1.9f, 2.8f, 3.5f };

    public void Load(List<string> _nameList)
    {
        StartCoroutine(LoadData(_nameList));
    }

    /// <summary>
    /// データ読み込み.
    /// </summary>
    IEnumerator LoadData(List<string> _nameList)
    {
        dataList.Clear();

        // SOLoadData runs as a separate coroutine that fills dataList, so this coroutine ends at
        // once and DataLoad waits on NowLoading instead.
        StartCoroutine(AssetBundleManager.Instance.SOLoadData(_nameList, PathDic, dataList));

        yield break;
    }

    /// <summary>
    /// データの取得.
    /// </summary>
    /// <param name="_name">名前.</param>
    /// <param name="_lv">レベル.</param>
    public EnemyParam GetData(string _name, int _lv)
    {
        Dictionary<int, EnemyParam> optDic;
        // An unknown name returns null.
        if (enemyParamDic.TryGetValue(_name, out optDic))
        {
            EnemyParam param;
            if (optDic.TryGetValue( _lv, out param ))
            {
                return param;
            }
            else if (optDic.TryGetValue(1, out param))
            {
                return param;
            }
        }
        return null;
    }

    void Start()
    {
    }

    public void StartLoading()
    {
        StartCoroutine(Loading());
    }

    public IEnumerator Loading()
    {
        // Cleared so anything polling FinishLoading waits for this load to finish.
        FinishLoading = false;

        // 読み込むファイルのディレクトリ.
        PathDic = new Dictionary<string, string>();
        PathDic.Add("EnemyParam", "EnemyParam");

        // エネミー.
        EnemyParamLoad();

        yield break;
    }

    void Update()
    {
    }

    /// <summary>
    /// EnemyParam読み込みの呼び出し.
    /// </summary>
    public void EnemyParamLoad()
    {
        StartCoroutine(DataLoad());
    }

    /// <summary>
    /// EnemyParam読み込みの管理.
    /// </summary>
    IEnumerator DataLoad()
    {
        List<string> loadList = new List<string>();
        loadList.Add("EnemyParam");

        // エネミーのパラメーター.
        Load(loadList);
        while (AssetBundleManager.NowLoading)
        {
            yield return null;
        }

        // EnemyParamにセットして整形.
        enemyParamDic = new Dictionary<string, Dictionary<int, EnemyParam>>();
        for (int i = 0; i < dataList.Count; ++i)
        {
            Dictionary<int, EnemyParam> tempDic = new Dictionary<int, EnemyParam>();

            SO_EnemyParam param = dataList[i] as SO_EnemyParam;

            for (int j = 0; j < param.EnemyParamArray.Length; ++j)
            {
                // Dictionary.Add throws on a level repeated within one asset, and the outer Add
                // throws on a repeated asset name.
                tempDic.Add(param.EnemyParamArray[j].LV, param.EnemyParamArray[j]);
            }
            enemyParamDic.Add(param.name, tempDic);
        }
        // 初期化を終わらせる.
        FinishLoading = true;
    }

    public static float GetMultiPlayHPRate(int _num)
    {
        // The index is clamped to 0..3, so 0 players gives 1 and 6 players gives 3.5.
        int idx = _num - 1;
        if (idx < 0)
        {
            idx = 0;
        }
        if (idx >= 4)
        {
            idx = 3;
        }
        return MultiPlayHPRate[idx];
    }
}
