/*
 * Caches textures from asset bundles, keyed by a name built from an id and a texture kind.
 * LoadTexture queues a name and reserves a null cache slot. Each Update sends any queued names to
 * AssetBundleManager in one batch. LoadCallback later fills the slot with the bundle's main asset
 * as a Texture2D. TexturesLoad and TextureCreate only read the cache, so they return null until
 * that callback has run. UnLoadAsset empties both the queue and the cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ジェニーで使用するテクスチャーを取り扱うクラス
/// </summary>
public class GenieTextureManager : SingletonBehaviourBase<GenieTextureManager>
{
	public enum LoadTextureType
	{		
		Full,		// フル
		Thumbnail,	// ジェニーサムネイル
		Icon,		// ジェニーアイコン
		CutIn,		// カットイン
	}

	private List<string> loadDataList = new List<string>();
	private Dictionary<string, Texture2D> genieTexDic = new Dictionary<string, Texture2D>();

	private void Start()
	{
	}

	private void Update()
	{
		StartLoad(); // 処理中のロード処理はすべて呼ばれます
	}

	/// <summary>
	/// テクスチャー取得
	/// </summary>
	/// <param name="_id"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	public Texture2D TexturesLoad(int _id, LoadTextureType type)
	{
		return TextureCreate(_id, type);
	}

	/// <summary>
	/// アセットログに乗せるファイル名を生成する処理
	/// </summary>
	/// <returns>The asset bundle name.</returns>
	/// <param name="_id">Identifier.</param>
	/// <param name="_type">ロードテクスチャータイプ</param>
	private string CreateAssetBundleName(int _id, LoadTextureType _type)
	{
		string path = string.Empty;
		// The id is zero-padded to four digits: 12 becomes "0012", which for Icon gives
		// "GenieTexture_03S2_Genie_Icon_0012". Ids above 9999 keep all their digits.
		string id = _id.ToString("0000");

		switch (_type)
		{
			case LoadTextureType.Full:	path = "GenieTexture_01all_Genie_Full_" + id; break;
			case LoadTextureType.Thumbnail: path = "GenieTexture_02S1_Genie_Thumbnail_" + id; break;
			case LoadTextureType.Icon: path = "GenieTexture_03S2_Genie_Icon_" + id; break;
			case LoadTextureType.CutIn: path = "GenieTexture_04C_Genie_CutIn_" + id; break;
		}

		return path;
	}

	/// <summary>
	/// アセットをロードする処理
	/// </summary>
	/// <param name="_id"></param>
	/// <param name="_type"></param>
	public void LoadTexture(int _id, LoadTextureType _type)
	{
		string path = CreateAssetBundleName(_id, _type);

		// The null placeholder marks a name as requested, so repeating the same id and type queues
		// nothing.
		if (!genieTexDic.ContainsKey(path))
		{
			genieTexDic.Add(path, null);
			loadDataList.Add(path);
		}
	}

	/// <summary>
	/// ロードしたアセットをテクスチャとして返す処理
	/// </summary>
	/// <param name="_id"></param>
	/// <param name="_type"></param>
	/// <returns></returns>
	public Texture2D TextureCreate(int _id, LoadTextureType _type)
	{
		string path = CreateAssetBundleName(_id, _type);
		if (genieTexDic.ContainsKey(path))
		{
			return genieTexDic[path];
		}
		return null;
	}

	/// <summary>
	/// テクスチャーロード
	/// </summary>
	private void StartLoad(int _threshold = 0)
	{
		// With the default threshold of zero, a batch starts whenever at least one name is queued.
		if (loadDataList.Count > _threshold)
		{
			StartCoroutine(DataLoad());
		}
	}

	/// <summary>
	/// 該当するアセットを立ち上げシートするをつなぐ
	/// </summary>
	/// <returns></returns>
	private IEnumerator DataLoad()
	{
		// The queue is copied and then cleared, so names queued during this load go into the next
		// batch.
		List<string> loadlist = new List<string>(loadDataList);
		loadDataList.Clear();
		AssetBundleManager.LoadAssetsStart(loadlist, LoadCallback);
		yield break;
	}

	/// <summary>
	/// アセットのロードできたときの処理
	/// </summary>
	/// <param name="fileName"></param>
	/// <param name="bundle"></param>
	private void LoadCallback(string fileName, AssetBundle bundle)
	{
		// ロードが済んでいる物をロード待ちの項目へ移動する
		if (genieTexDic.ContainsKey(fileName))
		{
			// Only names still in the cache are filled, so callbacks that arrive after UnLoadAsset
			// are dropped.
			genieTexDic[fileName] = bundle.mainAsset as Texture2D;
		}
	}

	/// <summary>
	/// アセットをアンロード
	/// </summary>
	public static void UnLoadAsset()
	{
		if (SingletonBehaviourBase<GenieTextureManager>.Instance == null)
		{
			return;
		}
		// 処理中にアンロードする
		SingletonBehaviourBase<GenieTextureManager>.Instance.loadDataList.Clear();
		SingletonBehaviourBase<GenieTextureManager>.Instance.genieTexDic.Clear();
		Resources.UnloadUnusedAssets();
	}
}
