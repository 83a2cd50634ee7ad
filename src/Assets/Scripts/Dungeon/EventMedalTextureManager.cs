/*
 * Caches event medal textures by file name so each asset is loaded once. load registers a
 * UITexture: the first request for a name starts the asset load and queues the widget. Later
 * requests queue while the texture is still null, or apply it right away once loaded.
 * completeTexData assigns the texture to every queued widget and resizes each one. cacheClear
 * drops all entries, so the next load of any name starts over.
 */
using UnityEngine;
using System.Collections.Generic;

 public class EventMedalTextureData
{
	public Texture loadTex = null;
	public List<UITexture> texList = new List<UITexture>();

	public void completeTexData(Texture tex)
	{
		this.loadTex = tex;

		//　すでにリストで何かあったらそっちに本体教える
		int texCnt = texList.Count;
		for (int i = 0; i < texCnt; i++)
		{
			texList[i].mainTexture = loadTex;
			reSize(texList [i]);
		}
	}
	
	/// <summary>
	/// Keeps the widget's current width and sets the height from the texture's aspect, e.g. width
	/// 80 with a 128x64 texture gives 80x40; the position is restored afterwards.
	/// </summary>
	public static void reSize(UITexture uiTex)
	{
		// 値設定
		Vector3 lPos = uiTex.transform.localPosition;
		
		Texture iconTex = uiTex.mainTexture;
		float widthRate = 0.0f;
		widthRate = (float)uiTex.width / iconTex.width;

		UIRect rect = uiTex.GetComponent<UIRect>();
		rect.SetRect(
			0.0f,
			0.0f,
			iconTex.width * widthRate,
			iconTex.height * widthRate);
		
		uiTex.gameObject.transform.localPosition = lPos;
	}
}
 
 // イベントメダルのテクスチャデータを管理する

public class EventMedalTextureManager
{
	static Dictionary<string,EventMedalTextureData> texDic = new Dictionary<string, EventMedalTextureData>();

	public static void load(UITexture uiTex,string fileName)
	{
		if (!texDic.ContainsKey(fileName))
		{
			// ない場合
			Debug.Log("新規作成" + fileName);
			var data = new EventMedalTextureData();
			data.texList.Add(uiTex);
			texDic[fileName] = data;
				
			// 新規で読み込み
			string firstPath = "EventMedal_";
			string filePath = firstPath + fileName;
				
			List<string> fileNames = new List<string> { filePath };
			AssetBundleManager.LoadAssetsStart(fileNames, (fName, ab) =>
			                                   {
				// LoadAssetが終わった時それぞれの先頭MainAssetをテクスチャとして扱う
				texDic[fileName].completeTexData(ab.mainAsset as Texture);
			});
		}
		else
		{
			// すでにある場合、ロード完了してたらテクスチャ取得、してないならリストに自身登録
			Debug.Log("既にあった" + fileName);
			var data = texDic[fileName];
			// A null loadTex means the load is still pending, so the widget waits in texList for
			// completeTexData.
			if(data.loadTex == null)
			{
				data.texList.Add(uiTex);
			}
			else
			{
				uiTex.mainTexture = data.loadTex;
				EventMedalTextureData.reSize(uiTex);
			}
		}
}
	
	// データ初期化;
	// 内部データが死ぬのでクリアして変わったテクスチャで描画しなおすしかなさそうやで
	public static void cacheClear()
	{
		texDic.Clear();
	}
}
