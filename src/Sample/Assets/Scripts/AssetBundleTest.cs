/*
 * Loads asset bundles from a fixed base URL through Unity's download cache and writes progress and
 * results as lines in an on-screen log. LoadAssetEX merges overlapping requests for one bundle
 * name: CallBackDic holds a callback list per name while a download runs, later callers only
 * append to it and wait, and the first caller passes the main asset to every listed callback
 * before removing the entry. OnGUI has buttons to clear the cache, start five overlapping
 * requests, and clear the log.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AssetBundleTest : MonoBehaviour {

	public System.Collections.IEnumerator LoadAsset(string _assetBundleName)
	{
		OutputLog("【ロード開始】" + _assetBundleName);

		string loadPath = BaseURL + _assetBundleName + BaseEXT;

		// Version 0 is passed for every bundle, so once a bundle is cached under that version it
		// is read from the cache instead of downloaded again.
		using (WWW www = WWW.LoadFromCacheOrDownload(loadPath, 0))
		{
			yield return www;
			
			if (www.error != null) {
				OutputLog("WWWダウンロードにエラーがありました:" + www.error);
				yield break;
			}

			AssetBundle bundle = www.assetBundle;
			if (bundle.mainAsset == null)
			{
				OutputLog("【失敗】" + loadPath);
			}
			else
			{
				OutputLog("【成功】" + loadPath);
			}
			bundle.Unload(false);

			yield break;
		}
	}

	private List<string> AssetBundleList = new List<string>();

	private List<string>HistoryList = new List<string>();

	Vector2 scrollPos1;

	void OutputLog(string _text)
	{
		HistoryList.Add(_text);
	}

	private Dictionary<string, List<System.Action<UnityEngine.Object>>> CallBackDic = new Dictionary<string, List<Action<UnityEngine.Object>>>();

	public System.Collections.IEnumerator LoadAssetEX(string _assetBundleName, System.Action<UnityEngine.Object> _callBack)
	{
		// A load for this name is already running, so this callback is queued for that coroutine
		// to call, and this one only waits until the entry is removed.
		if (CallBackDic.ContainsKey(_assetBundleName))
		{
			CallBackDic[_assetBundleName].Add(_callBack);

			while (CallBackDic.ContainsKey(_assetBundleName))
			{
				yield return null;
			}
			yield break;
		}
		CallBackDic.Add(_assetBundleName, new List<Action<UnityEngine.Object>>());
		CallBackDic[_assetBundleName].Add(_callBack);

		string loadPath = BaseURL + _assetBundleName + BaseEXT;
		
		while(!Caching.ready)
		{
			yield return null;
		}
		
		using (WWW www = WWW.LoadFromCacheOrDownload(loadPath, 0))
		{
			while(!www.isDone)
			{
				OutputLog(www.progress.ToString() + " | " + www.isDone.ToString());
				yield return null;
			}			
			if(!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("WWWダウンロードにエラーがありました:" + www.error);
			}	
			
			// On a download error obj stays null, and every queued callback is still called,
			// receiving null.
			AssetBundle bundle = string.IsNullOrEmpty(www.error) ? www.assetBundle : null;
			UnityEngine.Object obj = null;
			if (bundle != null)
			{
				obj = bundle.mainAsset;
				// Unload(false) releases the bundle while leaving obj loaded, so the callbacks
				// below can still use it.
				bundle.Unload(false);
			}
			
			for(int i = 0; i < CallBackDic[_assetBundleName].Count; i++)
			{
				if(CallBackDic[_assetBundleName] != null)
				{
					CallBackDic[_assetBundleName][i](obj);
				}
			}
			CallBackDic[_assetBundleName].Clear();
			CallBackDic.Remove(_assetBundleName);
		}
	}

	private string BaseURL = "https://assets.example/developer/user/android/";
	private string BaseEXT = ".abard";

	// Use this for initialization
	void Start () {
		AssetBundleList.Add("Recipe");	
		
		AssetBundleList.Add("CommonAssetsHolder");
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnGUI()
	{
		if( GUILayout.Button("キャッシュクリア"))
		{
			Caching.CleanCache();
		}
		if( GUILayout.Button("ダウンロード"))
		{
			// All five requests use the same name, so one download serves them all and the log
			// gets five finish lines.
			StartCoroutine(LoadAssetEX("GenieTexture_01all_Genie_Full_0020", (te) => {OutputLog("おわり１");} ));
			StartCoroutine(LoadAssetEX("GenieTexture_01all_Genie_Full_0020", (te) => {OutputLog("おわり２");} ));
			StartCoroutine(LoadAssetEX("GenieTexture_01all_Genie_Full_0020", (te) => {OutputLog("おわり３");} )); 
			StartCoroutine(LoadAssetEX("GenieTexture_01all_Genie_Full_0020", (te) => {OutputLog("おわり４");} )); 
			StartCoroutine(LoadAssetEX("GenieTexture_01all_Genie_Full_0020", (te) => {OutputLog("おわり５");} )); 
		}

		if(GUILayout.Button("ログ削除"))
		{
			HistoryList.Clear();
		}

		
		this.scrollPos1 = GUILayout.BeginScrollView(this.scrollPos1,GUILayout.Width(Screen.width));
		// Walks the history backwards so the newest line is drawn at the top.
		for(int i = HistoryList.Count -1; i >= 0 ; i--)
		{
		GUILayout.Label(HistoryList[i]);
		}
		GUILayout.EndScrollView();

	}
}
