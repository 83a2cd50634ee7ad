/*
 * Keeps one persistent Unity object that downloads versioned asset bundles through Unity's cache,
 * pulls assets out of them and hands the results to callers through lists or callbacks. Download
 * URLs are built from the base fields set in Awake. Every download loop waits for the cache and
 * retries. On repeated failure it goes through a shared error dialog that only one loader shows at
 * a time. Assets taken from already opened bundles are kept in static dictionaries keyed by path,
 * each entry counting its holders, and the matching Get and Unload methods read and release those
 * counts. Awake must have run before any static loader is called, because all coroutines run on
 * the single instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake keeps this object across scene loads; the static members share one set of dictionaries and
/// flags, whichever instance exists.
/// </summary>
public class AssetBundleManager : MonoBehaviour {

	#region Serialized Variables
	[SerializeField]
	private GameObject bootMenu;
	[SerializeField]
	private UIFont[] commonFonts;
	[SerializeField]
	private UIAtlas[] commonAtlases;
	#endregion

	#region Private Variables
	/// <summary>
	/// Number of attempts before the error dialog opens. With 2, the first failure retries silently
	/// and the second opens the dialog. After the dialog the counter is set to 0, and the loop then
	/// advances it to 1, so each later failure opens the dialog again. The retry loops have no exit
	/// for failure; they end on success or when the coroutine is stopped.
	/// </summary>
	private const int RetryNum = 2;

	/// <summary>
	/// Download root for every URL built by CreateLocalPath; empty until Awake runs.
	/// </summary>
	public static string BaseURL;
	public static string BasePath;
	/// <summary>
	/// Suffix appended by CreateLocalPath to every bundle name.
	/// </summary>
	public static  string BaseEXT;

	/// <summary>
	/// The null checks keep any dictionaries already created, so constructing another instance does
	/// not wipe the static caches that earlier loads filled.
	/// </summary>
	private AssetBundleManager() {
		DictAssetBundleRefs = DictAssetBundleRefs ?? new Dictionary<string, AssetBundleRef>();
		DictAssetObjectRefs = DictAssetObjectRefs ?? new Dictionary<string, AssetObjectRef>();
		DictAssetObjectsRefs = DictAssetObjectsRefs ?? new Dictionary<string, AssetObjectsRef>();
		DictAssetBundleObjectRefs = DictAssetBundleObjectRefs ?? new Dictionary<string, AssetBundleObjectRef>();
	}

	/// <summary>
	/// Set by the first Awake. Until then Instance is null, and every static helper that goes
	/// through it fails.
	/// </summary>
	private static AssetBundleManager _instance = null;

	/// <summary>
	/// A loaded bundle keyed by its CreateLocalPath URL; count is how many holders have not yet
	/// released it through UnloadAssetBundle.
	/// </summary>
	private class AssetBundleRef {
		public AssetBundle assetBundle;
		public string path;
		public int version;
		public int count;
		public AssetBundleRef(string _path, int _version) { path=_path; version=_version; }
	}
	private static Dictionary<string, AssetBundleRef> DictAssetBundleRefs;

	/// <summary>
	/// A single asset cached under path + "/" + name; count rises on each load call that hits or
	/// creates the entry and falls in UnloadAssetObject.
	/// </summary>
	private class AssetObjectRef {
		public Object assetObject;
		public string path;
		public int count;
		public AssetObjectRef(string _path) { path=_path; }
	}
	private static Dictionary<string, AssetObjectRef> DictAssetObjectRefs;

	/// <summary>
	/// An asset array cached under the path alone, filled by the LoadFromAssetBundleAll methods and
	/// released by UnloadAssetObjects.
	/// </summary>
	private class AssetObjectsRef {
		public Object[] assetObjects;
		public string path;
		public int count;
		public AssetObjectsRef(string _path) { path=_path; }
	}
	private static Dictionary<string, AssetObjectsRef> DictAssetObjectsRefs;

	/// <summary>
	/// A bundle paired with one asset from it; releasing the last count unloads the bundle together
	/// with all its assets.
	/// </summary>
	private class AssetBundleObjectRef {
		public AssetBundle assetBundle;
		public Object assetObject;
		public string path;
		public int version;
		public int count;
		public AssetBundleObjectRef(string _path, int _version) { path=_path; version=_version; }
	}
	private static Dictionary<string, AssetBundleObjectRef> DictAssetBundleObjectRefs;

	/// <summary>
	/// Raised by SOLoadData and ObjectLoad for their duration and read by NowLoading. Reset forces
	/// it back to 0, because stopped coroutines never reach their decrement.
	/// </summary>
	private static int LoadingCounter = 0;		

	/// <summary>
	/// True while an error dialog is open; other failing loaders wait on it instead of opening a
	/// second dialog.
	/// </summary>
	private static bool DownLoadError = false;

	/// <summary>
	/// Set once by CheckManagerLoaded and never cleared in this class.
	/// </summary>
	public static bool IsFinishLoaded = false;

	/// <summary>
	/// Waiter lists for LoadAssetEX keyed by asset path; a key is present only while its single
	/// download is in flight.
	/// </summary>
	public static Dictionary<string, List<System.Action<Object>>> CallBackDic = new Dictionary<string, List<System.Action<Object>>>();

	#endregion 

	/// <summary>
	/// Null until Awake; a duplicate instance destroys itself and never replaces the first.
	/// </summary>
	public static AssetBundleManager Instance {
		get {
			return _instance;
		}
	}

	public static UIFont[] CommonFonts {
		get {
			return Instance.commonFonts;
		}
	}

	public static UIAtlas[] CommonAtlases {
		get {
			return Instance.commonAtlases;
		}
	}

	#region Unity Events

	/// <summary>
	/// True while at least one SOLoadData or ObjectLoad run is active; two running at once give a
	/// counter of 2.
	/// </summary>
	public static bool NowLoading {
		get {
			return ( LoadingCounter > 0 );
		}
	}

	/// <summary>
	/// The first instance wins and survives scene changes. Any later copy destroys its own
	/// GameObject and returns before touching the base fields, so they are set only once.
	/// </summary>
	private void Awake() {
  		if ( _instance != null ) {
			Destroy( gameObject );
			return;
		}
		_instance = this;
		DontDestroyOnLoad( gameObject );

		// DL_Path is empty, so nothing is inserted between the download root and the folders that
		// follow. Every download URL and every GetAssetBundle key depends on this string.
		string DL_Path = string.Empty;
		BaseURL = "https://cdn.example/assets/" + DL_Path + "android/2.0.0/";
		BasePath  = Application.streamingAssetsPath + "/android/";
		BaseEXT = ".abard";
	}

	private IEnumerator Start() {
		yield break;
	}

	private void Update() {
	}

	private void LateUpdate() {
	}

	void OnEnable() {
	}

	void OnDisable() {
	}

	void OnDestroy() {
	}
	#endregion Unity Events

	/// <summary>
	/// Stops every coroutine running on the instance, including all loaders started through
	/// SetCoroutine or Instance.StartCoroutine. It then restores the counter and error flag that
	/// those stopped coroutines would otherwise have reset themselves.
	/// </summary>
	public static void Reset(){
		StopCoroutineAll();
		LoadingCounter = 0;		
		DownLoadError = false;
	}

	public GameObject GetBootMenu(){
		return bootMenu;
	}
	
	/// <summary>
	/// Resources.Load returns null for a missing path, and the as cast also gives null when the
	/// asset is not a GameObject.
	/// </summary>
	public GameObject GetLocalMenu(string menu){
		return Resources.Load("Local/" + menu) as GameObject;
	}
	
	#region Coroutine

	/// <summary>
	/// Running on the persistent instance lets a coroutine outlive scene loads that would destroy
	/// the caller's object.
	/// </summary>
	public static Coroutine SetCoroutine (IEnumerator _routine) {
		return Instance.StartCoroutine( _routine );
	}
	
	/// <summary>
	/// Unity's name-based StopCoroutine affects only coroutines started by name; routines started
	/// from an IEnumerator through SetCoroutine are not matched.
	/// </summary>
	public static void StopCoroutineWithName (string _name) {
		Instance.StopCoroutine( _name );
	}

	public static void StopCoroutineAll () {
		Instance.StopAllCoroutines();
	}
	#endregion

	/// <summary>
	/// Polls once per frame until every listed manager reports finished, then sets IsFinishLoaded,
	/// after which later calls return at once. There is no timeout, so a manager that never
	/// finishes keeps the caller waiting.
	/// </summary>
	public static IEnumerator CheckManagerLoaded() {

		if(!IsFinishLoaded)
		{
			while(true)
			{
				if(UIManager.Instance.FinishLoading 
					&& EffectManager.Instance.FinishLoading
					&& SoundManager.Instance.FinishLoading		
					&& FactoryAssetManager.Instance.FinishLoading
					&& MaterialManager.Instance.FinishLoading
					&& RecipeManager.Instance.FinishLoading
					&& AvatarPartsManager.Instance.FinishLoading
					&& ActorManager.Instance.FinishLoading
					&& GenieMasterManager.Instance.FinishLoading
					&& EnemyParamManager.Instance.FinishLoading
					&& AttackDataManager.Instance.FinishLoadingList)
					
				{
					break;
				}
				yield return null;
			}

			IsFinishLoaded = true;
			Debug.Log("IsFinishLoaded Finish ************ ");
		}
	}

	/// <summary>
	/// The result is a download URL: BaseURL + path + name + BaseEXT. For example, an empty path
	/// and the name "ui" give BaseURL + "ui" + BaseEXT. The same string is the key of
	/// DictAssetBundleRefs.
	/// </summary>
	public static string CreateLocalPath ( string path, string name ) {
		string localPath = BaseURL + path + name + BaseEXT;
		return (localPath);
	}

	/// <summary>
	/// Downloads the bundle mapped to each name and appends its assets to dataList; names missing
	/// from _pathDic are logged and skipped. dataList is appended to, never cleared, and can
	/// receive null entries.
	/// </summary>
	public IEnumerator SOLoadData(List<string> _nameList, Dictionary<string,string> _pathDic, List<Object> dataList){
		Debug.Log("AssetBundle使用");
		LoadingCounter++;
		// LoadFromCacheOrDownload needs the cache system ready; every loader below waits the same
		// way.
		while ( !Caching.ready ) {
			yield return null;
		}
		
		foreach(var name in _nameList){
			if(!_pathDic.ContainsKey(name))
			{
				Debug.LogError("存在しないデータです："+ name);
				continue;	
			}
			
			string fileName = _pathDic[name];
			string	loadPath = CreateLocalPath("",fileName);

			int retryCnt = 0;
			for(; retryCnt < RetryNum; retryCnt++){
				// The version from master data decides whether the cached copy is reused or
				// downloaded again; disposing www at the end of each attempt releases the request.
				using ( WWW www = WWW.LoadFromCacheOrDownload(loadPath, ModelManager.MasterDataModel.GetAssetVersion(fileName)) ) {
					yield return www;
					if ( !string.IsNullOrEmpty( www.error ) ) {
						Debug.LogError( loadPath );
						Debug.LogError( "WWWダウンロードにエラーがありました:" + www.error.ToString() );

						if(retryCnt >= RetryNum - 1){
							yield return Instance.StartCoroutine( ErrorHandling() );
							retryCnt = 0;
						}
						
						continue;
					}
					AssetBundle bundle = www.assetBundle;
					// AssetBundle からオブジェクトをインスタンス化
					UnityEngine.Object assetBundleList = bundle.mainAsset;//中身はName_listを持ったScriptableObject
					Debug.Log("MainName *** "  + bundle.mainAsset.name);
					
					// The main asset is instantiated and then cast. A main asset of any other type
					// makes the cast give null, which selects the branch that loads the entry's
					// own name.
					SOStringList stringList = UnityEngine.Object.Instantiate( assetBundleList ) as SOStringList;
					
					if(stringList != null){
						//Name_list内の文字列と一致する名前のデータをバンドル内から取り出して登録する
						foreach(var listName in stringList.name_list){
							UnityEngine.Object assetData = bundle.Load(listName,typeof(UnityEngine.Object));
							Debug.Log("AssetData **** " + assetData.name + " *** " + assetData  + " **** " + assetData.GetType());
							dataList.Add(assetData);	
						}						
					}else{
						//バンドル直下の同名データを登録する
						UnityEngine.Object assetData = bundle.Load(name,typeof(UnityEngine.Object));
						Debug.Log("Name *** " + name);
						Debug.Log("NotSOStringList AssetData **** " + assetData.GetType()  + " *** AssetData *** " + assetData);
						dataList.Add(assetData);
					}
					
					// Unloading with false frees the bundle's data but keeps already loaded assets
					// alive, so the objects added to dataList stay usable.
					assetBundleList = null;
					// AssetBundle のアンロード
					bundle.Unload(false);
					
					// Leaving the using block ends the retry loop for this name after one
					// successful attempt.
					break;
				}
			}
		}		
		Debug.Log("取得したアセットバンドルデータの数："+ dataList.Count);
		LoadingCounter--;
	}

	/// <summary>
	/// Works like SOLoadData, but it looks for an SOStringList asset named exactly like the list
	/// entry instead of using the main asset. It then loads the listed entries as GameObject.
	/// </summary>
	public IEnumerator ObjectLoad(List<string> _nameList, Dictionary<string,string> _pathDic, List<Object> dataList){
		Debug.Log("AssetBundle使用");
		LoadingCounter++;
		while ( !Caching.ready ) {
			yield return null;
		}

		// Reads element zero, so an empty _nameList throws here before any loading.
		Debug.Log("NameListCout **** " + _nameList[0]);

		foreach(var name in _nameList){
			if(!_pathDic.ContainsKey(name))
			{
				Debug.LogError("存在しないデータです："+ name);
				continue;	
			}
			
			string fileName = _pathDic[name];
			string	loadPath = CreateLocalPath("",fileName);

			int retryCnt = 0;

			// The increment at the bottom also runs after the reset inside the error branch. So,
			// as in the for loops elsewhere, each failure after the first dialog opens the dialog
			// again.
			while(retryCnt < RetryNum){
				using ( WWW www = WWW.LoadFromCacheOrDownload(loadPath, ModelManager.MasterDataModel.GetAssetVersion(_pathDic[name])) ) {
					
					yield return www;
					if ( string.IsNullOrEmpty( www.error ) ) {
												
						AssetBundle bundle = www.assetBundle;						
						UnityEngine.Object assetBundleList = bundle.Load(name,typeof(SOStringList));//中身はName_listを持ったScriptableObject
						
						
						if(assetBundleList != null){
							SOStringList stringList = UnityEngine.Object.Instantiate( assetBundleList ) as SOStringList;
							foreach(var listName in stringList.name_list){
								// Entries that are missing or not GameObjects come back null and
								// are still added.
								UnityEngine.Object assetData = bundle.Load(listName,typeof(GameObject));
								dataList.Add(assetData);	
							}			
						}else{
							// An untyped load of the entry's own name; a null result is logged and
							// still added to dataList.
							UnityEngine.Object assetData = bundle.Load(name);
							Debug.LogError("NotSOStringList Name ********* "+ _pathDic[name]);
							
							if(assetData == null)
							{
								Debug.Log("Asset Null ********* ");
							}
							else
								Debug.Log("NotSOStringList AssetData **** " + assetData.name);
							dataList.Add(assetData);
						}
						
						assetBundleList = null;
						// AssetBundle のアンロード
						bundle.Unload(false);
						break;
						
					} else {
						Debug.LogError( "WWWダウンロードにエラーがありました:" + www.error.ToString() );
						if(retryCnt >= RetryNum - 1){
							yield return Instance.StartCoroutine( ErrorHandling() );
							retryCnt = 0;
						}
						
					}
				}
				
				retryCnt++;
			}

		}		
		
		Debug.Log("取得したアセットバンドルデータの数："+ dataList.Count);
		LoadingCounter--;
	}

	#region LoadFromAssetBundle

	// AssetBundle のキャッシュリセット
	// 引数無しで全てのAssetBundleキャッシュをリセットする
	public static void ResetCache () {
		// Clears every cached bundle, so the next LoadFromCacheOrDownload for any path downloads
		// again.
		Caching.CleanCache();
	}

	// AssetBundle 読み込み支援
	public static Coroutine LoadFromAssetBundleStart( AssetBundle asset, string path, string name, System.Type type, System.Action<Object> callback = null ) {
		return SetCoroutine( LoadFromAssetBundle( asset, path, name, type, callback ) );
	}
	/// <summary>
	/// Loads one asset from an already open bundle and caches it under path + "/" + name, raising
	/// its count. A later call for the same key passes the cached object to the callback without
	/// loading again.
	/// </summary>
	public static IEnumerator LoadFromAssetBundle( AssetBundle asset, string path, string name, System.Type type, System.Action<Object> callback = null ) {
		// Loadするパス
		string load_path = path +"/"+ name;
		
		if(MainSystem.IsUnityPro())
		{
			// AssetBundleList からアセットをロードしてインスタンス化
			Debug.Log("asset.LoadAsync:" + name);
			// In this branch the async request is issued before the cache check, so a key that is
			// already cached still costs one load whose result is dropped.
			AssetBundleRequest request = asset.LoadAsync( name, type );
			yield return request;
			
			// Checking after the yield reuses an entry that another coroutine finished first for
			// the same key, so the Add below never meets a duplicate key.
			if ( DictAssetObjectRefs.ContainsKey( load_path ) ) {
				AssetObjectRef aoRef = DictAssetObjectRefs[ load_path ];
				aoRef.count++;
				
				if ( callback != null ) {
					callback( aoRef.assetObject );
				}
				
				yield break;
			}
			
			AssetObjectRef aoRef2 = new AssetObjectRef( load_path );
			aoRef2.assetObject = request.asset;
			aoRef2.count++;
			if ( callback != null ) {
				callback( aoRef2.assetObject );
			}
			DictAssetObjectRefs.Add( load_path, aoRef2 );
		}
		else
		{
			// This branch loads synchronously with no yield before Add, so the check and the
			// insert happen in the same frame.
			if ( DictAssetObjectRefs.ContainsKey( load_path ) ) {
				AssetObjectRef aoRef = DictAssetObjectRefs[ load_path ];
				aoRef.count++;
				
				if ( callback != null ) {
					callback( aoRef.assetObject );
				}
				
				yield break;
			}
			
			AssetObjectRef aoRef2 = new AssetObjectRef( load_path );
			aoRef2.assetObject = asset.Load( name, type );
			aoRef2.count++;
			if ( callback != null ) {
				callback( aoRef2.assetObject );
			}
			DictAssetObjectRefs.Add( load_path, aoRef2 );
			
			
		}
		yield return null;
	}
	
	/// <summary>
	/// A synchronous version that runs without a coroutine. If Load throws, the entry is still
	/// added with count 0 and a null object, and later calls for that key get null from the cache.
	/// </summary>
	public static void LoadFromAssetBundleNoSync( AssetBundle asset, string path, string name, System.Type type, string ext = "prefab", System.Action<Object> callback = null  ) {
		// Loadするパス
		string load_path = path +"/"+ name;
		
		Debug.Log("asset.Load:" + name);
		if ( DictAssetObjectRefs.ContainsKey( load_path ) ) {
			AssetObjectRef aoRef = DictAssetObjectRefs[ load_path ];
			aoRef.count++;
			
			if ( callback != null ) {
				callback( aoRef.assetObject );
			}
			
			return;
		}
		
		AssetObjectRef aoRef2 = new AssetObjectRef( load_path );
		try {
			aoRef2.assetObject = asset.Load( name, type );
			aoRef2.count++;
			if ( callback != null ) {
				callback( aoRef2.assetObject );
			}
		} catch {
			Debug.Log("Open Error:" + name);
		}
		
		DictAssetObjectRefs.Add( load_path, aoRef2 );
	}

	public static Coroutine LoadFromAssetBundleAllStart( AssetBundle asset, string path, System.Type type, bool load_all = false, System.Action<Object[]> callback = null ) {
			return SetCoroutine( LoadFromAssetBundleAll( asset, path, type, load_all, callback ) );
	}
	/// <summary>
	/// Loads a set of assets keyed by path alone. If the main asset is not an SOStringList, or
	/// load_all is set, every asset of the given type is loaded at once. Otherwise each listed name
	/// is loaded asynchronously, ignoring type.
	/// </summary>
	public static IEnumerator LoadFromAssetBundleAll( AssetBundle asset, string path, System.Type type, bool load_all = false, System.Action<Object[]> callback = null ) {
		// Loadするパス	
		string load_path = path;

		Debug.Log("LoadFromAssetBundleAll  path:" + path );
		
		Debug.Log("asset.LoadAll:" + path );
		// AssetBundleList からアセットをロード
		if ( DictAssetObjectsRefs.ContainsKey( load_path ) ) {
			AssetObjectsRef aosRef = DictAssetObjectsRefs[ load_path ];
			aosRef.count++;
			
			if ( callback != null ) {
				callback( aosRef.assetObjects );
			}
			
			yield break;
		}
		
		AssetObjectsRef aosRef2 = new AssetObjectsRef( load_path );
		SOStringList list = asset.mainAsset as SOStringList;
		if(list == null || load_all)
		{
			aosRef2.assetObjects = asset.LoadAll( type );
			aosRef2.count += 1;
			DictAssetObjectsRefs.Add( load_path, aosRef2 );
		}
		else
		{
			// Slots follow the list order; a list of three names yields a three-element array in
			// which slot i comes from name_list[i].
			aosRef2.assetObjects = new Object[list.name_list.Length];
			for(int iLoop = 0;iLoop < list.name_list.Length; iLoop++)
			{
				AssetBundleRequest req = asset.LoadAsync(list.name_list[iLoop], typeof(Object));
				yield return req;
				
				aosRef2.assetObjects[iLoop] = req.asset;
			}
			// The async loop yielded, so another coroutine may have registered the path in the
			// meantime. In that case its entry is used and the array built here is dropped; either
			// way one count is added.
			if ( DictAssetObjectsRefs.ContainsKey( load_path ) ) {
				aosRef2 = DictAssetObjectsRefs[ load_path ];
			} else {
				DictAssetObjectsRefs.Add( load_path, aosRef2 );
			}
			aosRef2.count += 1;
		}
	
		if ( callback != null ) {
			callback( aosRef2.assetObjects );
		}
		// The coroutine ends two frames after the callback, so a caller yielding on it resumes
		// only after that delay.
		yield return null;
		yield return null;
	}

	/// <summary>
	/// The synchronous counterpart, without load_all. A listed name whose Load throws leaves null
	/// in its slot while the other names still load.
	/// </summary>
	public static void LoadFromAssetBundleAllNoSync( AssetBundle asset, string path, System.Type type, System.Action<Object[]> callback = null  ) {
		// Loadするパス	
		string load_path = path;
		
		Debug.Log("LoadFromAssetBundleAllNoSync  path:" + path  );
		
		Debug.Log("asset.LoadAll:" + path );
		// AssetBundleList からアセットをロード
		if ( DictAssetObjectsRefs.ContainsKey( load_path ) ) {
			AssetObjectsRef aosRef = DictAssetObjectsRefs[ load_path ];
			aosRef.count++;
			
			if ( callback != null ) {
				callback( aosRef.assetObjects );
			}
			
			return;
		}
		
		AssetObjectsRef aosRef2 = new AssetObjectsRef( load_path );
		SOStringList list = asset.mainAsset as SOStringList;
		if(list == null)
		{
			aosRef2.assetObjects = asset.LoadAll( type );
			aosRef2.count+= 1;
			DictAssetObjectsRefs.Add( load_path, aosRef2 );
		}
		else
		{
			aosRef2.assetObjects = new Object[list.name_list.Length];
			for(int iLoop = 0;iLoop < list.name_list.Length; iLoop++)
			{
				try
				{
					aosRef2.assetObjects[iLoop] = asset.Load(list.name_list[iLoop],typeof(Object)) as Object;
				}catch{
					Debug.Log("Open Error:" + list.name_list[iLoop]);
				}
				
			}
			aosRef2.count+= 1;
			DictAssetObjectsRefs.Add( load_path, aosRef2 );
		}
		
		if ( callback != null ) {
			callback( aosRef2.assetObjects );
		}
	}
	#endregion LoadFromAssetBundle

	#region GetAsset

	/// <summary>
	/// Looks up the bundle by its CreateLocalPath URL; version and local play no part. Logs an
	/// error and returns null when no entry exists.
	/// </summary>
	public static AssetBundle GetAssetBundle ( string path, string name, int version, bool local = true ) {
		string key = CreateLocalPath( path, name );
		AssetBundleRef abRef;
		if ( DictAssetBundleRefs.TryGetValue( key, out abRef ) ) {
			return abRef.assetBundle;
		}
		
		Debug.LogError( "Get No load or No path:" + key );
		return null;
	}

	// AssetBundle を アンロード
	// allObjects = true で、アセットバンドル内部に定義されているアセットはすべて破棄される。falseの場合は、アセットバンドル内部に定義されている各ファイルへの参照が破棄される 
	public static void UnloadAssetBundle ( string path, string name, int version, bool allObjects = false, bool local = true ) {
		// Drops one count. The bundle is unloaded and removed when the count reaches 0, or at once
		// when allObjects is true, whatever the count. For example, with a count of 2, a false
		// call leaves 1 and a true call removes the entry.
		string key = CreateLocalPath( path, name );
		AssetBundleRef abRef;
		if ( DictAssetBundleRefs.TryGetValue( key, out abRef ) ) {
			abRef.count--;
			if ( abRef.count <= 0 || allObjects ) {
				abRef.count = 0;
				if ( abRef.assetBundle ) {
					abRef.assetBundle.Unload( allObjects ); // true なら全てアンロード
				}
				abRef.assetBundle = null;
				DictAssetBundleRefs.Remove( key );

				// Lets Unity free assets that are no longer referenced once the bundle is gone;
				// this runs only on removal.
				Resources.UnloadUnusedAssets();
			}
		} else {
			Debug.LogError( "Unload No load or No path:" + key );
		}
	}

	// ロードした AssetBundle から Asset を取る
	public static object GetAssetObject ( string path, string name ) {
		string key = path + "/" + name;
		AssetObjectRef aoRef;
		if ( DictAssetObjectRefs.TryGetValue( key, out aoRef ) ) {
			return aoRef.assetObject;
		}
		
		Debug.LogError( "Get No load or No path:" + key );
		return null;
	}

	// ロードした AssetBundle から Asset を取る
	public static object GetAndUnloadAssetObject ( string path, string name ) {
		// One count is released after the read; the returned object stays with the caller because
		// removal only drops the cache's reference.
		object obj = GetAssetObject ( path, name );
		if ( obj != null ) {
			UnloadAssetObject( path, name );
		}
		return obj;
	}

	// ロードした AssetBundle から Asset を取る
	public static Object[] GetAssetObjects ( string path ) {
		string key = path;
		AssetObjectsRef aosRef;
		if ( DictAssetObjectsRefs.TryGetValue( key, out aosRef ) ) {
			return aosRef.assetObjects;
		}
		
		Debug.LogError( "Get No load or No path:" + key );
		return null;
	}
	
	// ロードした AssetBundle から Asset を取る
	public static object GetAndUnloadAssetObjects ( string path ) {
		// Same as GetAndUnloadAssetObject, but for the array cached under path alone.
		object[] obj = GetAssetObjects ( path );
		if ( obj != null ) {
			UnloadAssetObjects( path );
		}
		return obj;
	}
	
	/// <summary>
	/// Releasing the last count only clears the cache entry. Unlike the bundle unloads, it neither
	/// destroys the object nor calls UnloadUnusedAssets.
	/// </summary>
	public static void UnloadAssetObject ( string path, string name ) {
		string key = path + "/" + name;
		AssetObjectRef aoRef;
		if ( DictAssetObjectRefs.TryGetValue( key, out aoRef ) ) {
			aoRef.count--;
			if ( aoRef.count <= 0 ) {
				Debug.Log("UnloadAssetObject:" + key);
				aoRef.count = 0;
				aoRef.assetObject = null;
				DictAssetObjectRefs.Remove( key );
			}
		} else {
			Debug.LogError( "Unload No load or No path:" + key );
		}
	}

	public static void UnloadAssetObjects ( string path ) {
		string key = path;
		AssetObjectsRef aosRef;
		if ( DictAssetObjectsRefs.TryGetValue( key, out aosRef ) ) {
			aosRef.count--;
			if ( aosRef.count <= 0 ) {
				Debug.Log("UnloadAssetObjects:" + key);
				aosRef.count = 0;
				aosRef.assetObjects = null;
				DictAssetObjectsRefs.Remove( key );
			}
		} else {
			Debug.LogError( "Unload No load or No path:" + key );
		}
	}

	#endregion GetAsset

	#region GetAssetBundleObject

	// ロードした AssetBundle から Asset を取る
	public static TYPE GetAssetBundleObject<TYPE> ( string path, string name ) where TYPE : Object {
		// The stored object is cast directly, so a mismatched TYPE throws InvalidCastException
		// instead of returning null.
		string key = path + "/" + name;
		AssetBundleObjectRef assetBundleObjectRef;
		if ( DictAssetBundleObjectRefs.TryGetValue( key, out assetBundleObjectRef ) ) {
			return ( TYPE )assetBundleObjectRef.assetObject;
		}
		
		Debug.LogError( "Get No load or No path:" + key );
		return ( TYPE )null;
	}

	/// <summary>
	/// Once the last count is released, Unload(true) destroys every asset loaded from the bundle,
	/// including any object handed out earlier by GetAssetBundleObject.
	/// </summary>
	public static void UnloadAssetBundleObject ( string path, string name ) {
		string key = path + "/" + name;
		AssetBundleObjectRef assetBundleObjectRef;
		if ( DictAssetBundleObjectRefs.TryGetValue( key, out assetBundleObjectRef ) ) {
			assetBundleObjectRef.count--;
			if ( assetBundleObjectRef.count <= 0 ) {
				Debug.Log("UnloadAssetBundle:" + key + ")");
				assetBundleObjectRef.count = 0;
				if ( assetBundleObjectRef.assetBundle ) {
					assetBundleObjectRef.assetBundle.Unload( true ); // 全てアンロード
				}
				assetBundleObjectRef.assetObject = null;
				assetBundleObjectRef.assetBundle = null;
				DictAssetBundleObjectRefs.Remove( key );
				
				Resources.UnloadUnusedAssets();
			}
		} else {
			Debug.LogError( "Unload No load or No path:" + key );
		}
	}

	#endregion LoadFromAssetBundleObject

	#region まだ使用されていない便利メソッド

	// アセットバンドル内のアセット取得	AssetObject
	public static Coroutine LoadAssetStart(string _assetPath, System.Action<Object> _callBack) {
		return Instance.StartCoroutine( LoadAsset ( _assetPath, _callBack ) );
	}
	/// <summary>
	/// Downloads one bundle and passes its main asset to the callback after unloading the bundle
	/// with false, which keeps that asset usable. Nothing is stored in the dictionaries.
	/// </summary>
	public static IEnumerator LoadAsset(string _assetPath, System.Action<Object> _callBack) {
		string loadPath = CreateLocalPath (string.Empty, _assetPath);
		
		
		// キャッシュの準備が整うまで待つ
		while ( !Caching.ready ) {
			yield return null;
		}

		int retryCnt = 0;

		for(; retryCnt < RetryNum; retryCnt++){
			using ( WWW www = WWW.LoadFromCacheOrDownload(loadPath, ModelManager.MasterDataModel.GetAssetVersion(_assetPath)) ) {
				
				yield return www;
				if ( !string.IsNullOrEmpty( www.error ) ) {
					Debug.Log( loadPath );
					Debug.LogError( "WWWダウンロードにエラーがありました:" + www.error.ToString() );

					if(retryCnt >= RetryNum - 1){
						yield return Instance.StartCoroutine( ErrorHandling() );
						retryCnt = 0;
					}
					continue;
				}

				AssetBundle bundle = www.assetBundle;
				Object obj = null;
				
				obj = bundle.mainAsset;
				
				// AssetBundle のアンロード
				bundle.Unload( false );
				
				if ( _callBack != null ) {
					_callBack.Invoke( obj );
				}
				break;
			}

		}
	}
	
	// アセットバンドル内のアセット取得	AssetObject
	public static Coroutine LoadAssetStart(string _assetPath, System.Action< List<Object> > _callBack) {
		return Instance.StartCoroutine( LoadAsset ( _assetPath, _callBack ) );
	}
	/// <summary>
	/// Collects the non-null assets named in the bundle's SOStringList main asset. If the main
	/// asset is not an SOStringList, the callback still runs, with an empty list.
	/// </summary>
	public static IEnumerator LoadAsset(string _assetPath, System.Action< List<Object> > _callBack) {
		List<Object> objList = new List<Object>();
		string loadPath = CreateLocalPath (string.Empty, _assetPath);

		
		// キャッシュの準備が整うまで待つ
		while ( !Caching.ready ) {
			yield return null;
		}
		int retryCnt = 0;

		for(; retryCnt < RetryNum; retryCnt++){
			using ( WWW www = WWW.LoadFromCacheOrDownload(loadPath, ModelManager.MasterDataModel.GetAssetVersion(_assetPath)) ) {
				
				yield return www;
				if ( !string.IsNullOrEmpty( www.error ) ) {
					Debug.LogError( _assetPath );
					Debug.LogError( "WWWダウンロードにエラーがありました:" + www.error.ToString() );

					if(retryCnt >= RetryNum - 1){
						yield return Instance.StartCoroutine( ErrorHandling() );
						retryCnt = 0;
					}
					continue;
				}

				AssetBundle bundle = www.assetBundle;
				
				SOStringList list = bundle.mainAsset as SOStringList;
				if(list != null)
				{
					for(int iLoop = 0;iLoop < list.name_list.Length; iLoop++)
					{
						Object tmpObj = bundle.Load(list.name_list[iLoop]);
						
						if(tmpObj != null)
							objList.Add(tmpObj);
					}
				}
				
				// AssetBundle のアンロード
				bundle.Unload( false );
				
				if ( _callBack != null ) {
					_callBack.Invoke( objList );
				}
				break;
			}
		}

	}

	public static Coroutine LoadAssetsStart(List<string> _pathList,  System.Action<string, AssetBundle> _callBack) {
		return Instance.StartCoroutine( LoadAssets ( _pathList, _callBack ) );
	}
	/// <summary>
	/// Downloads each path in order, one at a time, and hands the open bundle to the callback. The
	/// bundle is unloaded as soon as the callback returns, so any loading from it must happen
	/// inside the callback.
	/// </summary>
	public static IEnumerator LoadAssets(List<string> _pathList, System.Action<string, AssetBundle> _callBack) {

		// キャッシュの準備が整うまで待つ
		while ( !Caching.ready ) {
			yield return null;
		}
		
		foreach ( string path in _pathList ) {
			
			string loadPath = CreateLocalPath (string.Empty, path);
			int retryCnt = 0;

			for(; retryCnt < RetryNum; retryCnt++){
				using ( WWW www = WWW.LoadFromCacheOrDownload(loadPath, ModelManager.MasterDataModel.GetAssetVersion(path)) ) {
					yield return www;
					if ( !string.IsNullOrEmpty( www.error ) ) {
						Debug.LogError( loadPath );
						Debug.LogError( "WWWダウンロードにエラーがありました:" + www.error.ToString() );
						if(retryCnt >= RetryNum - 1){
							yield return Instance.StartCoroutine( ErrorHandling() );
							retryCnt = 0;
						}
						continue;
					}

					AssetBundle bundle = www.assetBundle;
					
					if ( _callBack != null ) {
						_callBack.Invoke( path, bundle );
					}
					
					// AssetBundle のアンロード
					bundle.Unload( false );
					break;
				}
			}
		}
	}

	public static Coroutine LoadAssetStartEX(string _assetPath, System.Action<Object> _callBack) {
		return Instance.StartCoroutine( LoadAssetEX ( _assetPath, _callBack ) );
	}
	/// <summary>
	/// Shares one download among concurrent callers for the same path. The first caller registers a
	/// waiter list and downloads; later callers add their callback and wait until the key
	/// disappears.
	/// </summary>
	public static IEnumerator LoadAssetEX(string _assetPath, System.Action<Object> _callBack) {

		if ( CallBackDic.ContainsKey( _assetPath ) ) {
			CallBackDic[_assetPath].Add( _callBack );
			
			// A waiter's coroutine ends only after the owner has invoked every callback and
			// removed the key.
			while ( CallBackDic.ContainsKey( _assetPath ) ) {
				yield return null;
			}
			
			yield break;
		} 
		
		CallBackDic.Add( _assetPath, new List<System.Action<Object>>() );
		
		CallBackDic[_assetPath].Add(_callBack);
		
		string loadPath = CreateLocalPath (string.Empty, _assetPath);
		
		// キャッシュの準備が整うまで待つ
		while ( !Caching.ready ) {
			yield return null;
		}
		int retryCnt = 0;

		for(; retryCnt < RetryNum; retryCnt++){
			using ( WWW www = WWW.LoadFromCacheOrDownload(loadPath, ModelManager.MasterDataModel.GetAssetVersion(_assetPath)) ) {
				
				yield return www;
				if ( !string.IsNullOrEmpty( www.error ) ) {
					Debug.Log( loadPath );
					Debug.LogError( "WWWダウンロードにエラーがありました:" + www.error.ToString() );
					if(retryCnt >= RetryNum - 1){
						yield return Instance.StartCoroutine( ErrorHandling() );
						retryCnt = 0;
					}
					continue;
				}
				AssetBundle bundle = www.assetBundle;
				Object obj = null;
				
				obj = bundle.mainAsset;
				
				// AssetBundle のアンロード
				bundle.Unload( false );
				
				// Count is reread on each pass, so a callback added for this path during the
				// invocations is also called, with the same object.
				for(int iLoop = 0;iLoop < CallBackDic[_assetPath].Count; iLoop++)
				{	
					if ( CallBackDic[_assetPath] != null ) {
						CallBackDic[_assetPath][iLoop].Invoke( obj );
					}
				}
				
				// Removing the key releases the waiting coroutines and lets the next request for
				// this path start a fresh download.
				CallBackDic[_assetPath].Clear();
				CallBackDic.Remove( _assetPath );
				
				break;
			}
		}
		
	}
	
	// シーン読み込み
	public static IEnumerator LoadScene ( string _sceneName ) {
		// The bundle stays open until LoadLevelAsync finishes, so the scene named like the bundle
		// can be loaded from it. Only then is the bundle unloaded.
		string loadPath = CreateLocalPath ( string.Empty, _sceneName);
		
		
		// キャッシュの準備が整うまで待つ
		while ( !Caching.ready ) {
			yield return null;
		}
		
		int retryCnt = 0;

		for(; retryCnt < RetryNum; retryCnt++){
			using ( WWW www = WWW.LoadFromCacheOrDownload(loadPath, ModelManager.MasterDataModel.GetAssetVersion(_sceneName)) ) {
				
				yield return www;
				if ( !string.IsNullOrEmpty( www.error ) ) {
					Debug.LogError( "WWWダウンロードにエラーがありました:" + www.error.ToString() );

					if(retryCnt >= RetryNum - 1){
						yield return Instance.StartCoroutine( ErrorHandling() );
						retryCnt = 0;
					}
					continue;
				}
				
				AssetBundle bundle = www.assetBundle;
				
				// 新しいシーンを読み込み
				AsyncOperation async = Application.LoadLevelAsync( _sceneName );
				while( !async.isDone ) {
					yield return null;
				}
				
				// AssetBundle のアンロード
				bundle.Unload( false );
				break;
			}
		}
	}

	// シーン読み込み
	public static Coroutine LoadSceneAdditiveStart ( string _sceneName ) {
		return SetCoroutine( LoadSceneAdditive ( _sceneName ) );
	}
	/// <summary>
	/// Same sequence as LoadScene, but the scene is added to those already loaded instead of
	/// replacing them.
	/// </summary>
	public static IEnumerator LoadSceneAdditive( string _sceneName ) {
		string loadPath = CreateLocalPath (string.Empty, _sceneName);

		// キャッシュの準備が整うまで待つ
		while ( !Caching.ready ) {
			yield return null;
		}
		
		int retryCnt = 0;

		for(; retryCnt < RetryNum; retryCnt++){
			using ( WWW www = WWW.LoadFromCacheOrDownload(loadPath, ModelManager.MasterDataModel.GetAssetVersion( _sceneName )) ) {
				yield return www;
				if ( !string.IsNullOrEmpty( www.error ) ) {
					Debug.LogError( "WWWダウンロードにエラーがありました:" + www.error.ToString() );
					if(retryCnt >= RetryNum - 1){
						yield return Instance.StartCoroutine( ErrorHandling() );
						retryCnt = 0;
					}
					continue;
				}
				AssetBundle bundle = www.assetBundle;
				
				// 新しいシーンを読み込み
				AsyncOperation async = Application.LoadLevelAdditiveAsync( _sceneName );
				while( !async.isDone ) {
					yield return null;
				}
				
				// AssetBundle のアンロード
				bundle.Unload( false );
				break;
			}
		}
	}

	/// <summary>
	/// Shows one retry dialog for all failing loaders. The first caller sets DownLoadError, opens
	/// the dialog and waits for a press; any caller arriving meanwhile waits for the flag to clear
	/// and then retries. A pressed value other than 2 also calls ResetAndNextScene with the boot
	/// menu scene. The flag is cleared after any press.
	/// </summary>
	private static IEnumerator ErrorHandling()
	{
		if(!DownLoadError){
			DownLoadError = true;
			bool open = true;
			UIManager.OpenDialog(1,"データのダウンロードに\n失敗しました\n通信環境の良い所で\nもう一度試してください\n\nリトライしますか？",
			                     (int pressButton) => {
				if(pressButton!=2){
					UIManager.ResetAndNextScene("BootMenu");
				}
				open = false;
			}, true);
			// The dialog callback clears open, so this loop waits exactly until a button is
			// pressed.
			while(open){
				yield return null;
			}
			DownLoadError = false;
		} else {
			while(DownLoadError){
				yield return null;
			}
		}
	}
	#endregion まだ使用されていない便利メソッド
}
