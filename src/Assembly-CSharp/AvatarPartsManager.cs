/*
 * Keeps a reference-counted cache of avatar part prefabs, model textures and icon textures loaded
 * from asset bundles, and also holds the default outfit tables, equip rules, builders for
 * AvatarSetting and the current scene's player material. LoadAvatarParts and LoadIcon create a
 * cache entry with refCount 1, or increment an existing one, and queue a prefixed bundle name.
 * Each Update hands the queued names to AssetBundleManager and adds them to the loading counters.
 * The load callbacks fill the entry and decrement the counter, and until then GetPrefab and the
 * texture getters return null. The Unload methods only decrement counts. After a ReqRelease call,
 * Update waits for every load to finish, then drops entries whose count is at or below zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarPartsManager
	: SingletonBehaviourBase<AvatarPartsManager>
{
	/// <summary>
	/// Filled by the Loading coroutine and null until then; GetSOData returns it as is.
	/// </summary>
	SO_Avatar LoadedSO_Avatar = null;

	/// <summary>
	/// Set false when Loading starts and true once the bundle callback has run, even if the asset
	/// could not be cast to SO_Avatar.
	/// </summary>
	bool _FinishLoading = false;
	public bool FinishLoading { get { return _FinishLoading; } private set { _FinishLoading = value; } }

	/// <summary>
	/// One cached prefab per avatar path. The count starts at 1 because an entry is only created by
	/// the first load request, and model stays null until LoadModelCallback finds a matching main
	/// asset.
	/// </summary>
	class LoadedDataModel
	{
		public string fileName;
		public int refCount;
		public GameObject model;

		public LoadedDataModel(string _name)
		{
			fileName = _name;
			refCount = 1;
			model = null;
		}
	}

	/// <summary>
	/// Shared by model textures and icons; tex stays null until the matching load callback assigns
	/// it.
	/// </summary>
	class LoadedDataTexture
	{

		public string fileName;
		public int refCount;
		public Texture tex;

		public LoadedDataTexture(string _name)
		{
			fileName = _name;
			refCount = 1;
			tex = null;
		}
	}

	/// <summary>
	/// Set by the ReqRelease methods and cleared by Update only after ReleaseUnusedAsset has run,
	/// so repeated requests collapse into one release pass.
	/// </summary>
	static bool reqUnload = false;
	public static bool ReqUnload { get { return reqUnload; } }
	/// <summary>
	/// unloadAll forces every model, texture and icon count to zero in the next release;
	/// unloadAllIcon does this for icons only.
	/// </summary>
	static bool unloadAll = false;
	static bool unloadAllIcon = false;

	/// <summary>
	/// Queued bundle names carry the "AvatarParts_..." prefix, while the loaded lists are keyed by
	/// the bare path. LoadAvatarData empties these lists when it dispatches them.
	/// </summary>
	static List<string> loadModelRequestList = new List<string>();
	static List<string> loadTextureRequestList = new List<string>();
	static List<string> loadIconRequestList = new List<string>();

	/// <summary>
	/// Searched linearly by ContainsFile and replaced by new, pruned lists in ReleaseUnusedAsset,
	/// so an index from ContainsFile is valid only until the next release.
	/// </summary>
	static List<LoadedDataModel> loadedModel = new List<LoadedDataModel>();
	static List<LoadedDataTexture> loadedTexture = new List<LoadedDataTexture>();
	static List<LoadedDataTexture> loadedIcon = new List<LoadedDataTexture>();

	/// <summary>
	/// Number of bundles dispatched whose callback has not yet arrived. IsLoadEnd* use it to tell
	/// when loading is finished, and ReleaseUnusedAsset resets it to zero.
	/// </summary>
	static int loadingModelCounter = 0;
	static int loadingTextureCounter = 0;
	static int loadingIconCounter = 0;

	/// <summary>
	/// アバターのデフォルト装備
	/// </summary>
    public class AvatarBaseSetting
	{
		public AvatarParts hair;
		public AvatarParts face;
		public AvatarParts headAcc;
		public AvatarParts faceAcc;
		public AvatarParts body;
		public AvatarParts leg;
		public AvatarParts bodyAcc;
		public AvatarParts waistAcc;
		public BustSize bustSize;
		public Sex sex;
		/// <summary>
		/// The constructor takes its arguments as hair, face, body, leg, headAcc, faceAcc, bodyAcc,
		/// waistAcc, which differs from the field order, so the table entries below must be read in
		/// constructor order.
		/// </summary>
		public float bodyScale;
		public float headScale;
		public AvatarBaseSetting(AvatarParts _hair, AvatarParts _face, AvatarParts _body, AvatarParts _leg, AvatarParts _headAcc, AvatarParts _faceAcc, AvatarParts _bodyAcc, AvatarParts _waistAcc, BustSize _bustSize, Sex _sex, float _bodyScale, float _headScale)
		{
			hair = _hair;
			face = _face;
			body = _body;
			leg = _leg;
			headAcc = _headAcc;
			faceAcc = _faceAcc;
			bodyAcc = _bodyAcc;
			waistAcc = _waistAcc;
			bustSize = _bustSize;
			sex = _sex;
			bodyScale = _bodyScale;
			headScale = _headScale;
		}
	}

	/// <summary>
	/// Several actors use NONE for every part and keep only bust size, sex and scales. An actor
	/// missing from this table makes GetAvatarDefaultSetting throw KeyNotFoundException.
	/// </summary>
	static Dictionary<ActorName, AvatarBaseSetting>
    avatarDefaultDataList = new Dictionary<ActorName, AvatarBaseSetting>
    {
        { 
			ActorName.LILY,
           	new AvatarBaseSetting(
				AvatarParts.HAIR_START, AvatarParts.FACE_START,
				AvatarParts.TOPS_START, AvatarParts.BOTTOMS_START,
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.TOPS_AC_START, AvatarParts.NONE,
				BustSize.S, Sex.FEMALE, 0.85f, 1.17f)
		},
        { 
			ActorName.DASENKA,
           	new AvatarBaseSetting(
				AvatarParts.HAIR_0001, AvatarParts.FACE_0001,
				AvatarParts.TOPS_0001_00, AvatarParts.BOTTOMS_0001_00,
				AvatarParts.HEAD_AC_0001_00, AvatarParts.NONE,
				AvatarParts.TOPS_AC_0001_00, AvatarParts.NONE,
				BustSize.L, Sex.FEMALE, 1f, 1f)
		},
	    { 
			ActorName.RANATE,
           	new AvatarBaseSetting(
				AvatarParts.HAIR_0002, AvatarParts.FACE_0002,
				AvatarParts.TOPS_0002_00, AvatarParts.BOTTOMS_0002_00,
				AvatarParts.NONE, AvatarParts.NONE, 
				AvatarParts.TOPS_AC_0002_00, AvatarParts.NONE,
				BustSize.L, Sex.FEMALE, 1f, 1f)
		},
	    { 
			ActorName.SINGH,
           	new AvatarBaseSetting(
				AvatarParts.HAIR_0003, AvatarParts.FACE_0003,
				AvatarParts.TOPS_0003_00, AvatarParts.BOTTOMS_0003_00,
				AvatarParts.NONE, AvatarParts.NONE, 
				AvatarParts.TOPS_AC_0003_00, AvatarParts.NONE,
				BustSize.S, Sex.MALE, 1.1f, 0.91f)
		},
	    { 
			ActorName.ROWE,
           	new AvatarBaseSetting(
				AvatarParts.HAIR_0004, AvatarParts.FACE_0004,
				AvatarParts.TOPS_0004_00, AvatarParts.BOTTOMS_0004_00,
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.TOPS_AC_0004_00, AvatarParts.NONE,
				BustSize.S, Sex.MALE, 1f, 1f)
		},
	    { 
			ActorName.ALBERT,
           	new AvatarBaseSetting(
				AvatarParts.HAIR_0005, AvatarParts.FACE_0005,
				AvatarParts.TOPS_0005_00, AvatarParts.BOTTOMS_0005_00,
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.TOPS_AC_0005_00, AvatarParts.NONE,
				BustSize.S, Sex.MALE, 1.1f, 0.91f)
		},
		{
			ActorName.FRITZ,
			new AvatarBaseSetting(
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				BustSize.S, Sex.MALE, 1f, 1f)
		},
	    { 
			ActorName.GAUDI,
           	new AvatarBaseSetting(
				AvatarParts.NONE, AvatarParts.NONE, 
				AvatarParts.NONE, AvatarParts.NONE, 
				AvatarParts.NONE, AvatarParts.NONE, 
				AvatarParts.NONE, AvatarParts.NONE,
				BustSize.S, Sex.MALE, 1f, 1f)
		},
	    { 
			ActorName.XENA,
           	new AvatarBaseSetting(
				AvatarParts.NONE, AvatarParts.NONE, 
				AvatarParts.NONE, AvatarParts.NONE, 
				AvatarParts.NONE, AvatarParts.NONE, 
				AvatarParts.NONE, AvatarParts.NONE,
				BustSize.L, Sex.FEMALE, 1f, 1f)
		},
	    { 
			ActorName.NUNNALLY,
           	new AvatarBaseSetting(
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				BustSize.S, Sex.FEMALE, 0.85f, 1.17f)
		},
	    { 
			ActorName.POPOTA,
           	new AvatarBaseSetting(
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				BustSize.S, Sex.MALE, 0.85f, 1.17f)
		},
	    { 
			ActorName.KLUGER,
           	new AvatarBaseSetting(
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				AvatarParts.NONE, AvatarParts.NONE,
				BustSize.S, Sex.MALE, 1f, 1f)
		}
	};

	/// <summary>
	/// 
	/// Avatarのタイプデータ.
	/// 
	/// </summary>
	readonly static Dictionary<ActorName, AvatarEquipType>
    ActorName2AvatarEquipTypeList = new Dictionary<ActorName, AvatarEquipType>
    {
        { ActorName.LILY,		AvatarEquipType.LILY },
		{ ActorName.DASENKA,	AvatarEquipType.DASENKA },
		{ ActorName.RANATE,		AvatarEquipType.RANATE },
        { ActorName.SINGH,		AvatarEquipType.SINGH },
        { ActorName.ROWE,		AvatarEquipType.ROWE },
        { ActorName.ALBERT,	AvatarEquipType.ALBERT },
    };

	/// <summary>
	/// デフォルトアバターデータ取得
	/// </summary>
	/// <returns></returns>
	public static AvatarBaseSetting GetAvatarDefaultSetting(ActorName _name)
	{
		// NONE is the only name that returns null; any other name is looked up with the indexer.
		if (_name == ActorName.NONE)
		{
			return null;
		}
		AvatarBaseSetting data = avatarDefaultDataList[_name];
		return data;
	}

	/// <summary>
	/// 現在のアバターデータ取得
	/// </summary>
	/// <returns></returns>
	public static AvatarSetting GetAvatarNowSetting(ActorName _name)
	{
		// Names at or below NONE, or with an underlying value of 7 or more, return null without
		// reading the user data.
		if (_name <= ActorName.NONE || 
			(int)_name >= 7)
		{
			return null;
		}
		if (UserDataModel.Instance.AvatarEquipDict == null)
		{
			return null;
		}

		AvatarSetting setting = null;
		// A permitted actor with no entry in the user's equip dictionary also yields null.
		if(UserDataModel.Instance.AvatarEquipDict.TryGetValue(_name, out setting))
		{
			return setting;
		}

		return null;
	}

	/// <summary>
	/// The map covers six actors, so any other name throws KeyNotFoundException here. CheckCanEquip
	/// inherits this because it calls this method first.
	/// </summary>
	public static AvatarEquipType GetActorEquipType(ActorName name)
	{
		return ActorName2AvatarEquipTypeList[name];
	}

	public static AvatarEquipType GetAvatarEquipType(AvatarParts parts)
	{
		// The result of GetData is read without a null check, so the part must be known to GetData
		// and the singleton must exist.
		var data = AvatarPartsManager.GetData(parts);
		return data.AvatarEquipType;
	}

	// Use this for initialization
	void Start () 
	{

    }

    public void StartLoading()
    {
        // Runs on this component, so callers poll FinishLoading before they use GetSOData.
        StartCoroutine(Loading());
    }

       public IEnumerator Loading()
    {
        FinishLoading = false;

        // SO_Avatar_Dataを読み込む
        yield return AssetBundleManager.LoadAssetStart(
            "AvatarParts_Data_SO_Avatar",
            (target) =>
            {
                LoadedSO_Avatar = target as SO_Avatar;
            }
        );
        
        FinishLoading = true;
  
        yield break;
    }

	// Update is called once per frame
    void Update()
    {
        // The release is deferred until no model, texture or icon bundle is queued or in flight,
        // so pending callbacks fill their entries before pruning and the counter reset.
        if (reqUnload == true)
        {
            if (IsLoadEndAll() == true)
            {
                ReleaseUnusedAsset();
                reqUnload = false;
                unloadAllIcon = false;
                unloadAll = false;
            }
        }

        // Uses the default threshold of 0, so any non-empty queue is dispatched on the next frame,
        // and all requests made in between go out as one batch.
        StartLoad(); // loadリクエスト件数がthreshold件を超えた時のみロードを開始させる
    }

	public SO_Avatar GetSOData()
	{
		return LoadedSO_Avatar;
	}

	/// <summary>
	/// アイテムが装備可能か調べる
	/// </summary>
	/// <returns><c>true</c>, if can equip was checked, <c>false</c> otherwise.</returns>
	public static bool CheckCanEquip(ActorName _actor, AvatarParts _item)
	{
		AvatarEquipType actor = AvatarPartsManager.GetActorEquipType(_actor);
		AvatarEquipType item = AvatarPartsManager.GetAvatarEquipType(_item);

		// An item whose equip type is NONE fits every actor that has a mapped type.
		if (item == AvatarEquipType.NONE) {
			return true;
		}

		// Named actors accept their own type or their sex's generic type. For example, LILY with a
		// FEMALE item gives true, LILY with a DASENKA item gives false, and ROWE with a MALE item
		// gives true.
		switch (actor)
		{
		case AvatarEquipType.MALE:
			return (item == AvatarEquipType.MALE);
		case AvatarEquipType.FEMALE:
			return (item == AvatarEquipType.FEMALE);
		case AvatarEquipType.LILY:
		case AvatarEquipType.DASENKA:
		case AvatarEquipType.RANATE:
			if(item == AvatarEquipType.FEMALE || actor == item){
				return true;
			}
			break;
		case AvatarEquipType.ROWE:
		case AvatarEquipType.SINGH:
		case AvatarEquipType.ALBERT:
			if(item == AvatarEquipType.MALE || actor == item){
				return true;
			}
			break;
		}
		return false;
	}

	// ID(アバターパーツのtype列挙値)からアバターデータを取得.
	public static AvatarData GetData(AvatarParts _name)
	{
		// Returns null when no manager instance exists, even though the data itself lives in the
		// game data model.
		if (SingletonBehaviourBase<AvatarPartsManager>.Instance == null)
		{
			return null;
		}
		AvatarData data = null;
		// Overwrites fields on the AvatarData stored in the dictionary every time it is called, so
		// every holder of that object sees the refreshed master values.
		if (ModelManager.GameDataModel.AvatarDataDictionary.TryGetValue(_name, out data))
		{
			var dar = MasterDataModel.Instance.GetMstEquip((int)_name);
			if (dar != null) {
				data.NameText = dar.name;
				data.Description = dar.description;
				data.Price = dar.price;
				data.SetID = dar.set_id;
				data.AvatarEquipPart = (AvatarPartsType)dar.type;
				data.AvatarEquipType = (AvatarEquipType)dar.equipable_type;
			} else {
				data.NameText = null;
				data.Description = null;
				data.Price = 0;
				data.SetID = 0;
				// Without master data, the part is classed by value. For example, 500 becomes HAIR
				// and 1000005 becomes FACE, while values from 2000000 up keep whatever part type
				// they already had.
				if ((int)_name < 1000000) {
					data.AvatarEquipPart = AvatarPartsType.HAIR;
				} else if ((int)_name < 2000000) {
					data.AvatarEquipPart = AvatarPartsType.FACE;
				}
				data.AvatarEquipType = AvatarEquipType.NONE;
			}
			return data;
		}
		return null;
	}

	public static Dictionary<AvatarParts, AvatarData> GetDataDictionary()
	{
		if(SingletonBehaviourBase<AvatarPartsManager>.Instance == null)
		{
			return null;
		}
		return ModelManager.GameDataModel.AvatarDataDictionary;
	}

	private static GameObject GetPrefab(AvatarData _data)
	{
		if (_data == null)
		{
			return null;
		}
		// Only returns an already loaded prefab and does not add a reference; the result is null
		// until LoadAvatarParts was called with this data and its bundle has arrived.
		GameObject prefab = SingletonBehaviourBase<AvatarPartsManager>.Instance.ModelCreate(_data.AvatarPath);
		return prefab;
	}

	public static GameObject GetPrefab(AvatarParts _name)
	{
		return GetPrefab(AvatarPartsManager.GetData(_name));
	}

	public static Texture GetModelTexture0(AvatarData _data, Sex _sex)
	{
		if (_data == null)
		{
			return null;
		}

		// Any sex other than MALE selects the female path, and the lookup does not change the
		// reference count.
		string path = (_sex == Sex.MALE) ? _data.MaleModelTexturePath0 : _data.FemaleModelTexturePath0;
		Texture tex = SingletonBehaviourBase<AvatarPartsManager>.Instance.TextureCreate(path);
		return tex;
	}

	public static Texture GetModelTexture1(AvatarData _data, Sex _sex)
	{
		if (_data == null)
		{
			return null;
		}

		string path = (_sex == Sex.MALE) ? _data.MaleModelTexturePath1 : _data.FemaleModelTexturePath1;
		Texture tex = SingletonBehaviourBase<AvatarPartsManager>.Instance.TextureCreate(path);
		return tex;
	}

	public static Texture GetIconTexture(AvatarData _data)
	{
		if (_data == null)
		{
			return null;
		}
		// Returns null until LoadIcon has been called for this data and the icon bundle has been
		// loaded.
		Texture tex = SingletonBehaviourBase<AvatarPartsManager>.Instance.IconCreate(_data.IconTexturePath);
		return tex;
	}

	public static Texture GetIconTexture(AvatarParts _name)
	{
		return GetIconTexture(AvatarPartsManager.GetData(_name));
	}

	public static void UnloadIconTexture(AvatarParts _name)
	{
		UnloadIconTexture(AvatarPartsManager.GetData(_name));
	}

	public static void UnloadIconTexture(AvatarData _data)
	{
		if (_data == null)
		{
			return;
		}
		int indx = 0;
		// Decrements only. The entry stays cached until a release pass, and a count that drops to
		// zero or below marks it for removal.
		if (ContainsFile(loadedIcon, _data.IconTexturePath, out indx))
		{
			loadedIcon[indx].refCount--;
		}
	}

	public static void UnloadAvatarParts(AvatarParts _parts, Sex _sex)
	{
		UnloadAvatarParts(AvatarPartsManager.GetData(_parts), _sex);
	}

	public static void UnloadAvatarParts(AvatarData _data, Sex _sex)
	{
		if (_data == null)
		{
			return;
		}

		int indx = -1;
		// Mirrors LoadAvatarParts. It must be called with the same sex used for loading, or the
		// other sex's texture entries are decremented instead.
		if (ContainsFile(loadedModel, _data.AvatarPath, out indx))
		{
			loadedModel[indx].refCount--;
		}

		// 2種類のテクスチャパスをチェック
		for (int i = 0; i < 2; i++)
		{
			string name = "";
			if (i == 0)
			{
				name = (_sex == Sex.MALE) ? _data.MaleModelTexturePath0 : _data.FemaleModelTexturePath0;
			}
			else
			{
				name = (_sex == Sex.MALE) ? _data.MaleModelTexturePath1 : _data.FemaleModelTexturePath1;
			}
			if (!String.IsNullOrEmpty(name))
			{
				if (ContainsFile(loadedTexture, name, out indx))
				{
					loadedTexture[indx].refCount--;
				}
			}
		}
	}

	static void ReleaseUnusedAsset()
	{
		if (unloadAll == true)
		{
			// A full release zeroes every count so the filters below drop everything regardless of
			// outstanding references.
			for (int i = 0; i < loadedModel.Count; i++)
			{
				loadedModel[i].refCount = 0;
			}
			for (int i = 0; i < loadedTexture.Count; i++)
			{
				loadedTexture[i].refCount = 0;
			}
		}
		if (unloadAll == true || unloadAllIcon == true)
		{
			for (int i = 0; i < loadedIcon.Count; i++)
			{
				loadedIcon[i].refCount = 0;
			}
		}

		// Rebuilds each list with only the entries whose count is still above zero instead of
		// removing them in place.
		List<LoadedDataModel> ld0 = new List<LoadedDataModel>();
		for (int i = 0; i < loadedModel.Count; i++)
		{
			if (loadedModel[i].refCount <= 0)
			{
				continue;
			}
			ld0.Add(loadedModel[i]);
		}
		loadedModel = ld0;

		List<LoadedDataTexture> ld1 = new List<LoadedDataTexture>();
		for (int i = 0; i < loadedTexture.Count; i++)
		{
			if (loadedTexture[i].refCount <= 0)
			{
				continue;
			}
			ld1.Add(loadedTexture[i]);
		}
		loadedTexture = ld1;

		ld1 = new List<LoadedDataTexture>();
		for (int i = 0; i < loadedIcon.Count; i++)
		{
			if (loadedIcon[i].refCount <= 0)
			{
				continue;
			}
			ld1.Add(loadedIcon[i]);
		}
		loadedIcon = ld1;

		// Every load has finished before this runs, because Update checks IsLoadEndAll first, so
		// the counters are reset to zero.
		loadingModelCounter = 0;
		loadingTextureCounter = 0;
		loadingIconCounter = 0;

		// Once the cache no longer references the dropped assets, Unity can unload them and the
		// garbage collector can reclaim the entries.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// 未使用のアセットを開放する
	/// </summary>
	public static void ReqReleaseUnusedAssets()
	{
		// Only sets a flag; the work happens in Update once all loads are done.
		reqUnload = true;
	}
	public static void ReqReleaseAllIcon()
	{
		reqUnload = true;
		unloadAllIcon = true;
	}
	/// <summary>
	/// 全てのアセットを開放する
	/// </summary>
	public static void ReqReleaseAllAssets()
	{
		reqUnload = true;
		unloadAll = true;
	}

	GameObject ModelCreate(string _name)
	{
		int indx = 0;
		// Lookup only: returns null if the path was never requested, has been released, or its
		// bundle has not arrived yet.
		if(ContainsFile(loadedModel, _name, out indx) && loadedModel[indx].model != null)
		{
			return loadedModel[indx].model;
		}
		return null;
	}

	Texture TextureCreate(string _name)
	{
		int indx = 0;
		if (ContainsFile(loadedTexture, _name, out indx) && loadedTexture[indx].tex != null)
		{
			return loadedTexture[indx].tex;
		}
		return null;
	}

	private static bool ContainsFile(List<LoadedDataTexture> list, string file)
	{
		int index = -1;
		return ContainsFile(list, file, out index);
	}

	/// <summary>
	/// Exact, case-sensitive match on the stored name. The first match wins, and a null or empty
	/// name returns false with index -1.
	/// </summary>
	private static bool ContainsFile(List<LoadedDataTexture> list, string file, out int indx)
	{
		indx = -1;
		if (String.IsNullOrEmpty(file))
		{
			return false;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].fileName == file)
			{
				indx = i;
				return true;
			}
		}
		return false;
	}

	private static bool ContainsFile(List<LoadedDataModel> list, string file)
	{
		int index = -1;
		return ContainsFile(list, file, out index);
	}

	private static bool ContainsFile(List<LoadedDataModel> list, string file, out int indx)
	{
		indx = -1;
		if (String.IsNullOrEmpty(file))
		{
			return false;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].fileName == file)
			{
				indx = i;
				return true;
			}
		}
		return false;
	}

	Texture IconCreate(string _name)
	{
		int indx = 0;
		if (ContainsFile(loadedIcon, _name, out indx) && loadedIcon[indx].tex != null)
		{
			return loadedIcon[indx].tex;
		}
		return null;
	}

	public void LoadIcon(AvatarParts _parts)
	{
		LoadIcon(AvatarPartsManager.GetData(_parts));
	}

	public void LoadIcon(AvatarData _data)
	{
		if (_data == null)
		{
			return;
		}

		int indx = 0;
		// Later requests for the same icon only increment the count and do not queue a second
		// load, even while the first one is still in flight.
		if (ContainsFile(loadedIcon, _data.IconTexturePath, out indx))
		{
			loadedIcon[indx].refCount++;
		}
		else
		{
			string bundleName = "AvatarParts_Icon_" + _data.IconTexturePath;

			// The entry is added before its bundle loads, so IconCreate returns null for it until
			// LoadIconCallback assigns the texture.
			loadedIcon.Add(new LoadedDataTexture(_data.IconTexturePath));
			StackLoadList(loadIconRequestList, bundleName);
		}
	}


	public void LoadAvatarParts(AvatarParts _parts, Sex _sex)
	{
		LoadAvatarParts(AvatarPartsManager.GetData(_parts), _sex);
	}

	/// <summary>
	/// Adds one reference to the prefab and to each non-empty texture path for this sex. For
	/// example, a male part with texture path 0 set and path 1 empty touches the model and one
	/// texture entry.
	/// </summary>
	public void LoadAvatarParts(AvatarData _data, Sex _sex)
	{
		if (_data == null)
		{
			return;
		}

		int indx = 0;
		// まずmodelがあるか確認
		if (ContainsFile(loadedModel, _data.AvatarPath, out indx))
		{
			loadedModel[indx].refCount++;
		}
		else
		{
			string bundleName = "AvatarParts_Prefabs_" + _data.AvatarPath;

			loadedModel.Add(new LoadedDataModel(_data.AvatarPath));
			StackLoadList(loadModelRequestList, bundleName);
		}

		// 2種類のテクスチャパスをチェック
		for (int i = 0; i < 2; i++)
		{
			string name = "";
			if (i == 0)
			{
				name = (_sex == Sex.MALE) ? _data.MaleModelTexturePath0 : _data.FemaleModelTexturePath0;
			}
			else
			{
				name = (_sex == Sex.MALE) ? _data.MaleModelTexturePath1 : _data.FemaleModelTexturePath1;
			}
			if (!String.IsNullOrEmpty(name))
			{
				// テクスチャがあるかチェック
				if (ContainsFile(loadedTexture, name, out indx))
				{
					loadedTexture[indx].refCount++;
				}
				else
				{
					string bundleName = "AvatarParts_Textures_" + name;

					loadedTexture.Add(new LoadedDataTexture(name));
					StackLoadList(loadTextureRequestList, bundleName);
				}
			}
		}
	}

	/// <summary>
	/// Does not filter duplicates; callers only queue a name when they have just created its cache
	/// entry.
	/// </summary>
	private void StackLoadList(List<string> reqList, string _fileName)
	{
		reqList.Add(_fileName);
	}

	/// <summary>
	/// 読込開始チェック
	/// </summary>
	private void StartLoad(int _threshold = 0)
	{
		// The counter grows by the batch size before LoadAvatarData clears the list. For example,
		// three queued prefabs raise loadingModelCounter by 3, and each callback brings it back
		// down by one.
		if (loadModelRequestList.Count > _threshold)
		{
			loadingModelCounter += loadModelRequestList.Count;
			StartCoroutine(LoadAvatarData(loadModelRequestList, LoadModelCallback));
		}
		if (loadTextureRequestList.Count > _threshold)
		{
			loadingTextureCounter += loadTextureRequestList.Count;
			StartCoroutine(LoadAvatarData(loadTextureRequestList, LoadTextureCallback));
		}
		if (loadIconRequestList.Count > _threshold)
		{
			loadingIconCounter += loadIconRequestList.Count;
			StartCoroutine(LoadAvatarData(loadIconRequestList, LoadIconCallback));
		}
	}

	/// <summary>
	/// アバターデータ読み込みコルーチン.
	/// </summary>
	IEnumerator LoadAvatarData(List<string> requestList, Action<string, AssetBundle> callBack)
	{
		// Copies the queue and then clears it, so requests made while this batch loads start a new
		// batch. The copy and clear run within StartLoad's StartCoroutine call because no yield
		// comes before them.
		List<string> loadlist = new List<string>(requestList);
		requestList.Clear();

		AssetBundleManager.LoadAssetsStart(
				loadlist,
				callBack);

		yield break;
	}


	/// <summary>
	/// モデルロードコールバック処理.
	/// </summary>
	static void LoadModelCallback(string file, AssetBundle bundle)
	{
		int indx = 0;
		// Matches by the bundle's main asset name rather than the requested bundle name, so the
		// asset must be named exactly as the stored path. Otherwise the entry stays null while the
		// counter still drops.
		if (ContainsFile(loadedModel, bundle.mainAsset.name, out indx))
		{
			loadedModel[indx].model = bundle.mainAsset as GameObject;
		}
		// Guarded so that callbacks arriving after a release has reset the counter cannot drive it
		// below zero.
		if (loadingModelCounter > 0)
		{
			loadingModelCounter--;
		}
	}

	/// <summary>
	/// テクスチャロードコールバック処理.
	/// </summary>
	static void LoadTextureCallback(string file, AssetBundle bundle)
	{
		int indx = 0;
		if (ContainsFile(loadedTexture, bundle.mainAsset.name, out indx))
		{
			loadedTexture[indx].tex = bundle.mainAsset as Texture;
		}
		if (loadingTextureCounter > 0)
		{
			loadingTextureCounter--;
		}
	}

	/// <summary>
	/// アイコンテクスチャロードコールバック処理.
	/// </summary>
	static void LoadIconCallback(string file, AssetBundle bundle)
	{
		int indx = 0;
		if (ContainsFile(loadedIcon, bundle.mainAsset.name, out indx))
		{
			loadedIcon[indx].tex = bundle.mainAsset as Texture;
		}
		if (loadingIconCounter > 0)
		{
			loadingIconCounter--;
		}
	}
	
	/// <summary>
	/// The model check also covers textures, so this is true only when all three queues are empty
	/// and all three counters are zero.
	/// </summary>
	public static bool IsLoadEndAll()
	{
		if (IsLoadEndModel() == false) { return false; }
		if (IsLoadEndIcon() == false) { return false; }
		return true;
	}

	/// <summary>
	/// メインのアバター情報読み込み済みか
	/// </summary>
	/// <returns></returns>
	public static bool IsLoadEndModel()
	{
		if (loadModelRequestList.Count > 0) { return false; }
		if (loadTextureRequestList.Count > 0) { return false; }
		
		if(loadingModelCounter > 0) { return false; }
		if(loadingTextureCounter > 0) { return false; }

		return true;
	}

	/// <summary>
	/// アイコン情報読み込み済みか
	/// </summary>
	/// <returns></returns>
	public static bool IsLoadEndIcon()
	{
		if (loadIconRequestList.Count > 0) { return false; }

		if (loadingIconCounter > 0) { return false; }

		return true;
	}

	public static AvatarSetting CreateAvatarSettingFromOtherUserParam(OtherUserCharacterParam param)
	{

		// The character id must map to an actor present in the default table, because def is
		// dereferenced below.
		ActorName name = (ActorName)param.character_id;

		AvatarBaseSetting def = AvatarPartsManager.GetAvatarDefaultSetting(name);

		// An equip id of 0 means unset. Accessories then become -1 and the top falls back to the
		// actor's default body.
		int face_acc = (param.face_equip_id != 0) ? param.face_equip_id : -1;
		int head_acc = (param.head_equip_id != 0) ? param.head_equip_id : -1;
		int top = (param.top_equip_id != 0) ? param.top_equip_id : (int)def.body;

		int bottom = 0;
		if (param.bottom_equip_id != 0)
		{
			bottom = param.bottom_equip_id;
		}
		else
		{
			AvatarData dat = AvatarPartsManager.GetData((AvatarParts)top);
			// When no bottom is given, a top that covers both body and leg forces -1; otherwise
			// the default leg is used. For example, top 0 and bottom 0 give the default body plus
			// either -1 or the default leg, depending on that body's part type.
			bottom = (dat.AvatarEquipPart == AvatarPartsType.BODY_AND_LEG) ? -1 : (int)def.leg;
		}

		int body_acc = (param.back_equip_id != 0) ? param.back_equip_id : -1;
		int waist_acc = (param.waist_equip_id != 0) ? param.waist_equip_id : -1;

		AvatarSetting setting = new AvatarSetting(
			face_acc,
			head_acc,
			top,
			bottom,
			body_acc,
			waist_acc);

		return setting;
	}

	public static AvatarSetting CreateAvatarSettingFromRecipeCompilationID(ActorName _actor, int[] completionAvaterID)
	{
		AvatarBaseSetting def = AvatarPartsManager.GetAvatarDefaultSetting(_actor);

		int face_acc = -1;
		int head_acc = -1;
		// Starts from the actor's default body and leg with no accessories. Each known id then
		// overwrites the slot for its part type, and later ids win.
		int top = (int)def.body;
		int bottom = (int)def.leg;
		int body_acc = -1;
		int waist_acc = -1;

		for ( int i = 0; i < completionAvaterID.Length; i++ )
		{
			AvatarData dat = AvatarPartsManager.GetData( (AvatarParts)completionAvaterID[i] );
			// Unknown ids are skipped, and parts of types not listed below, such as hair or face,
			// have no effect.
			if ( dat == null )
			{
				continue;
			}
				
			switch( dat.AvatarEquipPart )
			{
			case AvatarPartsType.FACE_ACCESSORY:
				face_acc = (int)dat.AvatarID;
				break;
			case AvatarPartsType.HEAD_ACCESSORY:
				head_acc = (int)dat.AvatarID;
				break;
			case AvatarPartsType.BODY:
				top = (int)dat.AvatarID;
				break;
			case AvatarPartsType.LEG:
				bottom = (int)dat.AvatarID;
				break;
			case AvatarPartsType.BODY_AND_LEG:
				top = (int)dat.AvatarID;
				// A combined top clears the bottom, but a LEG id later in the array sets the
				// bottom again.
				bottom = -1;
				break;
			case AvatarPartsType.BODY_ACCESSORY:
				body_acc = (int)dat.AvatarID;
				break;
			case AvatarPartsType.WAIST_ACCESSORY:
				waist_acc = (int)dat.AvatarID;
				break;
			}
		}

		AvatarSetting setting = new AvatarSetting(
			face_acc,
			head_acc,
			top,
			bottom,
			body_acc,
			waist_acc);

		return setting;
	}

	// Material, Shaderに関する処理 //////
	static Material _playerInGameDefaultMaterial = null;
	static Material _playerInGameMaterial = null;
	public static Material PlayerInGameDefaultMaterial {
		get {
			return _playerInGameDefaultMaterial;
		}
		set {
			_playerInGameDefaultMaterial = value;
		}
	}

	public static Material PlayerInGameMaterial {
		get {
			return _playerInGameMaterial;
		}
		private set {
			_playerInGameMaterial = value;
		}
	}

	static Material _playerMenuMaterial = null;
	public static Material PlayerMenuMaterial {
		get {
			return _playerMenuMaterial;
		}
		set {
			_playerMenuMaterial = value;
		}
	}

	static PlayerMaterialHolder _pMHolder = null;
	public static PlayerMaterialHolder PMHolder {
		get {
			return _pMHolder;
		}
		private set {
			_pMHolder = value;
		}
	}

	/// <summary>
	/// 背景マテリアルの更新.
	/// </summary>
	public static void FindActorMaterial()
	{
		if(GameManager.StageTrans)
		{ 
			Transform trans = GameManager.StageTrans;
			
			// Takes the first direct child of the stage that has a PlayerMaterialHolder. PMHolder
			// is reassigned on each child, so it ends up null if none has one.
			for( int i = 0; i < trans.childCount; i++ )
			{	
				Transform child = trans.GetChild(i);
				
				PMHolder = child.GetComponent<PlayerMaterialHolder>();
				if(PMHolder != null)
				{
					// The holder's object is reset to position (1,1,1), no rotation and unit scale
					// before its material and ambient colour are applied.
					child.transform.localPosition = Vector3.one;
					child.transform.localRotation = Quaternion.identity;
					child.transform.localScale = Vector3.one;
					
					PlayerInGameMaterial = PMHolder.PlayerMaterial;

					RenderSettings.ambientLight = PMHolder.AmbientColor;

					return;
				}
			}
		}

		// Reached when there is no stage or no holder; ambientLight keeps its previous value.
		PMHolder = null;
		PlayerInGameMaterial = null;
	}

	/// <summary>
	/// 背景マテリアルの更新.
	/// </summary>
	public static void SetActorMaterial(GameObject lightObj)
	{
		// Same as FindActorMaterial but for a given object; lightObj must not be null.
		PMHolder = lightObj.GetComponent<PlayerMaterialHolder>();
		if (PMHolder != null) {
			lightObj.transform.localPosition = Vector3.one;
			lightObj.transform.localRotation = Quaternion.identity;
			lightObj.transform.localScale = Vector3.one;
					
			PlayerInGameMaterial = PMHolder.PlayerMaterial;

			RenderSettings.ambientLight = PMHolder.AmbientColor;

			return;
		}
		PMHolder = null;
		PlayerInGameMaterial = null;
	}

	/// <summary>
	/// 背景マテリアルのクリア.
	/// </summary>
	public static void ClearActorMaterial()
	{
		// Leaves the default and menu materials and RenderSettings.ambientLight unchanged.
		PlayerInGameMaterial = null;
		PMHolder = null;
	}
}
