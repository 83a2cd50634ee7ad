/*
 * Avatar part changes happen in two phases. ChangeParts looks up the part data, skips unknown or
 * already-worn parts, asks AvatarPartsManager to load the part and records it as pending for its
 * slot. Update waits until the manager reports models loaded, then applies every pending slot
 * through ChangePartsBase. ChangePartsBase swaps the slot's object for a new skinned mesh bound to
 * this avatar's bones, unloads the previous part and sets textures. The CreateBody overloads
 * initialize the avatar and then request a full outfit, and IsChanging reports whether requests
 * are still pending.
 */
using UnityEngine;

/// <summary>
/// アバター変更クラス.
/// </summary>
public class ZALNETOR_PartsChange : ZALNETOR_PartsChangeBase
{
	/// <summary>
	/// Set by ChangeParts and cleared only after Update has applied all pending slots, so
	/// IsChanging stays true across the whole loading wait.
	/// </summary>
	bool requested = false;

	protected void Update()
	{
		// Nothing is applied until IsLoadEndModel is true; then all pending slots are handled in
		// one frame in this fixed order: hair, face, body, leg, head, body, face and waist
		// accessories.
		if (requested == true) {
			if (AvatarPartsManager.IsLoadEndModel() == true) {
				if (ReqHairParts != AvatarParts.NONE)
				{
					ChangePartsBase(ReqHairParts);
					ReqHairParts = AvatarParts.NONE;
				}
				if (ReqFaceParts != AvatarParts.NONE)
				{
					ChangePartsBase(ReqFaceParts);
					ReqFaceParts = AvatarParts.NONE;
				}
				if (ReqBodyParts != AvatarParts.NONE)
				{
					ChangePartsBase(ReqBodyParts);
					// When the new body covers body and legs, any worn leg part is cleared right
					// after the body is applied.
					AvatarData avatarParts = AvatarPartsManager.GetData(ReqBodyParts);
					if (avatarParts.AvatarEquipPart == AvatarPartsType.BODY_AND_LEG) {
						ClearParts(AvatarPartsType.LEG);
					}
					ReqBodyParts = AvatarParts.NONE;
				}
				if (ReqLegParts != AvatarParts.NONE)
				{
					ChangePartsBase(ReqLegParts);
					ReqLegParts = AvatarParts.NONE;
				}
				if (ReqHeadAccessory != AvatarParts.NONE)
				{
					ChangePartsBase(ReqHeadAccessory);
					ReqHeadAccessory = AvatarParts.NONE;
				}
				if (ReqBodyAccessory != AvatarParts.NONE)
				{
					ChangePartsBase(ReqBodyAccessory);
					ReqBodyAccessory = AvatarParts.NONE;
				}
				if (ReqFaceAccessory != AvatarParts.NONE)
				{
					ChangePartsBase(ReqFaceAccessory);
					ReqFaceAccessory = AvatarParts.NONE;
				}
				if (ReqWaistAccessory != AvatarParts.NONE)
				{
					ChangePartsBase(ReqWaistAccessory);
					ReqWaistAccessory = AvatarParts.NONE;
				}
				// Cleared only after every slot above has been processed.
				requested = false;
			}
		}
	}

	void OnDestroy()
	{
		// Release comes from the base class and runs when the component is destroyed.
		Release();
	}

	public override bool IsChanging()
	{
		return requested;
	}

	/// <summary>
	/// ベースになるオブジェクトを生成
	/// </summary>
	/// <param name="setting">アバター設定情報</param>
	private void CreateBodyBase(AvatarSetting setting)
	{
		// ベースのプレハブの作成
		AvatarPartsManager.AvatarBaseSetting avatarBaseSetting = AvatarPartsManager.GetAvatarDefaultSetting(AvatarBaseType);

		// Hair and face always come from the base default setting; a given setting only supplies
		// the equipment slots.
		ChangeParts(avatarBaseSetting.hair);
		ChangeParts(avatarBaseSetting.face);
		if (setting == null)
		{
			ChangeParts(avatarBaseSetting.body);
			ChangeParts(avatarBaseSetting.leg);
			ChangeParts(avatarBaseSetting.faceAcc);
			ChangeParts(avatarBaseSetting.headAcc);
			ChangeParts(avatarBaseSetting.bodyAcc);
			ChangeParts(avatarBaseSetting.waistAcc);
		}
		else
		{
			// Setting values are cast to AvatarParts; ChangeParts silently skips any value GetData
			// does not find.
			ChangeParts((AvatarParts)setting.topEquip);
			ChangeParts((AvatarParts)setting.bottomEquip);
			ChangeParts((AvatarParts)setting.faceEquip);
			ChangeParts((AvatarParts)setting.headEquip);
			ChangeParts((AvatarParts)setting.backEquip);
			ChangeParts((AvatarParts)setting.waistEquip);
		}
	}

	/// <summary>
	/// ベースになるオブジェクトを生成
	/// </summary>
	/// <param name="_name">キャラ名</param>
	public override void CreateBody(ActorName _name, bool _forMenu)
	{
		Initialize(_name, _forMenu);
		// Initialize runs first, and the setting is then looked up by AvatarBaseType.
		CreateBodyBase(AvatarPartsManager.GetAvatarNowSetting(AvatarBaseType));
	}

	/// <summary>
	/// プレイヤーにプレハブを割り当てる
	/// </summary>
	/// <param name="param">他ユーザーのキャラ情報</param>
	public override void CreateBody(OtherUserCharacterParam param, bool _forMenu)
	{
		// The other user's character_id is cast straight to ActorName.
		Initialize((ActorName)param.character_id, _forMenu);
		CreateBodyBase(AvatarPartsManager.CreateAvatarSettingFromOtherUserParam(param));
	}

	/// <summary>
	/// ベースになるオブジェクトを生成
	/// </summary>
	/// <param name="_name">キャラ名</param>
	public override void CreateBody(ActorName _name, int[] completionAvaterID, bool _forMenu)
	{
		Initialize(_name, _forMenu);
		CreateBodyBase(AvatarPartsManager.CreateAvatarSettingFromRecipeCompilationID(AvatarBaseType, completionAvaterID));
	}

	/// <summary>
	/// パーツの変更
	/// </summary>
	/// <param name="_parts">指定するパーツ</param>
	public override void ChangeParts(AvatarParts _parts)
	{
		// アバターパーツの情報を取得
		AvatarData avatarParts = AvatarPartsManager.GetData(_parts);
		// Unknown parts are ignored, and no request is recorded.
		if (avatarParts == null)
		{
			return;
		}

		// 既に装着済みの場合
		if (GetNowParts(avatarParts.AvatarEquipPart) == _parts)
		{
			return;
		}

		// プレハブの読み込み
		SingletonBehaviourBase<AvatarPartsManager>.Instance.LoadAvatarParts(avatarParts, DefaultSex);
		// 要求アイテムを記録
		SetReqParts(avatarParts.AvatarEquipPart, _parts);
		// 下半身装備の場合は足装備をクリア
		if (avatarParts.AvatarEquipPart == AvatarPartsType.BODY_AND_LEG)
		{
			SetReqParts(AvatarPartsType.LEG, AvatarParts.NONE);
		}
		requested = true;
	}

	/// <summary>
	/// Picks the mesh child for a slot. For the body, a male avatar tries the male name first. A
	/// large bust then tries the L female name, and the plain female name is the last fallback. A
	/// female avatar with bust L gets the L mesh if present, otherwise the standard female mesh.
	/// Legs fall back from male to female. Head accessories fall back to HeadAccessoryObjectName.
	/// Other slots have no fallback, so the result can be null.
	/// </summary>
	private Transform FindMeshObject(Transform parent, AvatarPartsType _type)
	{
		Transform findObject = null;
		if (_type == AvatarPartsType.BODY || _type == AvatarPartsType.BODY_AND_LEG) {
			if (DefaultSex == Sex.MALE) {
				findObject = parent.FindChild(BodyObjectNameMale);
			}
			if (findObject == null && DefaultBustSize == BustSize.L) {
				// 女性Ⅼサイズの場合
				findObject = parent.FindChild(BodyObjectNameFemaleL);
			}
			if (findObject == null) {
				findObject = parent.FindChild(BodyObjectNameFemale);
			}
		} else if (_type == AvatarPartsType.LEG) {
			if (DefaultSex == Sex.MALE) {
				findObject = parent.FindChild(LegObjectNameMale);
			}
			if (findObject == null) {
				findObject = parent.FindChild(LegObjectNameFemale);
			}
		} else if (_type == AvatarPartsType.HEAD_ACCESSORY) {
			findObject = parent.FindChild(GetObjectName(_type));
			if (findObject == null) {
				findObject = parent.FindChild(HeadAccessoryObjectName);
			}
		} else {
			findObject = parent.FindChild(GetObjectName(_type));
		}
		return findObject;
	}

	/// <summary>
	/// パーツの変更
	/// </summary>
	/// <param name="_parts">指定するパーツ</param>
	private void ChangePartsBase(AvatarParts _parts)
	{
		// アバターパーツの情報を取得
		AvatarData avatarParts = AvatarPartsManager.GetData(_parts);
		if (avatarParts == null)
		{
			return;
		}

		// 既に装着済みの場合
		if (GetNowParts(avatarParts.AvatarEquipPart) == _parts)
		{
			return;
		}

		// プレハブの取得
		GameObject parts = AvatarPartsManager.GetPrefab(_parts);
		if (parts != null)
		{
			// 現在のパーツオブジェクトの取得
			GameObject nowObj = GetPartsObject(avatarParts.AvatarEquipPart);
			// 現在のパーツが存在している場合
			if (nowObj != null)
			{
				// 現在のパーツオブジェクトを削除
				Destroy(nowObj);
			}
			// The hair slot also owns the optional hair object, so it is destroyed together with
			// the main hair mesh.
			if (avatarParts.AvatarEquipPart == AvatarPartsType.HAIR)
			{
				nowObj = hairObjectOption;
				if (nowObj != null)
				{
					Destroy(nowObj);
				}
			}

			if (avatarParts.AvatarEquipPart == AvatarPartsType.HAIR)
			{
				Transform t = FindMeshObject(parts.transform, avatarParts.AvatarEquipPart);
				SkinnedMeshRenderer sr = t.GetComponent<SkinnedMeshRenderer>();
				GameObject go = AddBonedObject(sr);

				GameObject goOption = null;
				// The optional hair mesh is a separate child; when it is absent the option object
				// is stored as null.
				t = parts.transform.FindChild(HairObjectNameOption);
				if (t != null) {
					// 髪オプション
					SkinnedMeshRenderer sro = t.GetComponent<SkinnedMeshRenderer>();
					sro = t.GetComponent<SkinnedMeshRenderer>();
					goOption = AddBonedObject(sro);
				}

				SetPartsObject(avatarParts.AvatarEquipPart, go, goOption);
			}
			else
			{
				Transform t = FindMeshObject(parts.transform, avatarParts.AvatarEquipPart);
				SkinnedMeshRenderer sr = t.GetComponent<SkinnedMeshRenderer>();
				GameObject go = AddBonedObject(sr);
				SetPartsObject(avatarParts.AvatarEquipPart, go, null);
			}

			// 現在のパーツの変更
			AvatarPartsManager.UnloadAvatarParts(GetNowParts(avatarParts.AvatarEquipPart), DefaultSex);
			SetNowParts(avatarParts.AvatarEquipPart, _parts);

			if (avatarParts.AvatarEquipPart != AvatarPartsType.HAIR)
			{
				SetTexture(GetPartsObject(avatarParts.AvatarEquipPart).GetComponent<SkinnedMeshRenderer>(), avatarParts);
				// A head accessory with HairDispOff hides the optional hair mesh, and any other
				// one shows it again.
				if (avatarParts.AvatarEquipPart == AvatarPartsType.HEAD_ACCESSORY && hairObjectOption != null) {
					if (avatarParts.HairDispOff) {
						hairObjectOption.SetActive(false);
					} else {
						hairObjectOption.SetActive(true);
					}
				}
			}
			else
			{
				SetTexture(GetPartsObject(avatarParts.AvatarEquipPart).GetComponent<SkinnedMeshRenderer>(), avatarParts);
				if (hairObjectOption != null) {
					// The optional hair mesh gets the same textures as the hair part.
					SetTexture(hairObjectOption.GetComponent<SkinnedMeshRenderer>(), avatarParts);
				}
			}
		}
	}

	/// <summary>
	/// 指定したアバタータイプのパーツをクリアする
	/// </summary>
	public override void ClearParts(AvatarPartsType _type)
	{
		// 頭パーツは髪オブジェクトも破棄
		if (_type == AvatarPartsType.HAIR)
		{
			// 頭パーツおよび髪オブジェクトを取得
			GameObject nowObj = GetPartsObject(_type);
			// Hair is unloaded and reset even when no object exists, whereas other slots below are
			// only reset when an object is present.
			GameObject goOption = hairObjectOption;
			// 頭パーツおよび髪オプションオブジェクトが存在している場合
			if (nowObj != null)
			{
				// 現在のパーツオブジェクトを削除
				Destroy(nowObj);
			}
			if (goOption != null) {
				// 現在のオプションパーツオブジェクトを削除
				Destroy(goOption);
			}
			AvatarPartsManager.UnloadAvatarParts(GetNowParts(_type), DefaultSex);
			SetNowParts(_type, AvatarParts.NONE);
		}
		else
		{
			GameObject nowObj = GetPartsObject(_type);
			if (nowObj != null)
			{
				// 存在していればクリア
				Destroy(nowObj);
				AvatarPartsManager.UnloadAvatarParts(GetNowParts(_type), DefaultSex);
				SetNowParts(_type, AvatarParts.NONE);
				// Removing a head accessory shows the optional hair mesh again.
				if (_type == AvatarPartsType.HEAD_ACCESSORY && hairObjectOption != null) {
					hairObjectOption.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// 髪の毛カラー変更
	/// </summary>
	public override void ChangeHairColor(HairColor _color)
	{
		NowHairColor = _color;
	}

	/// <summary>
	/// バストサイズの変更
	/// </summary>
	public override void ChangeBustSize(BustSize _size)
	{
		// The same size does nothing. Otherwise the body is cleared and re-requested so
		// FindMeshObject picks the mesh for the new size. Clearing first is needed because
		// ChangeParts returns early for a part that is already worn.
		if (_size != DefaultBustSize)
		{
			DefaultBustSize = _size;
			// Captured before ClearParts, which resets the current body part to NONE.
			AvatarParts bodyParts = NowBodyParts;
			AvatarData bodyData = AvatarPartsManager.GetData(bodyParts);
			if (bodyData != null)
			{
				ClearParts(bodyData.AvatarEquipPart);
			}
			ChangeParts(bodyParts);
		}
	}

	private void ChangeRimColor(Material _material, Color _color, float _power)
	{
		_material.SetColor("_RimColor", _color);
		_material.SetFloat("_RimPower", _power);
	}

	private void SetTexture(Renderer _renderer, AvatarData _data)
	{
		// The second material gets texture1 only when the renderer has at least two materials; the
		// first material always gets texture0.
		if (_renderer.materials.Length >= 2)
		{
			Texture model_texture1 = AvatarPartsManager.GetModelTexture1(_data, DefaultSex);
			_renderer.materials[1].SetTexture("_MainTex", model_texture1);
		}
		Texture model_texture0 = AvatarPartsManager.GetModelTexture0(_data, DefaultSex);
		_renderer.material.SetTexture("_MainTex", model_texture0);
	}

	/// <summary>
	/// Copies a prefab's skinned mesh onto a new child of this avatar, named after the source and
	/// on this object's layer. Each bone is remapped by name into this avatar's hierarchy, and a
	/// bone with no match becomes null. A null renderer returns null.
	/// </summary>
	private GameObject AddBonedObject(SkinnedMeshRenderer _srenderer)
	{
		if (_srenderer == null) {
			return null;
		}

		GameObject bonedObject = new GameObject(_srenderer.gameObject.name);
		bonedObject.layer = gameObject.layer;
		bonedObject.transform.parent = this.transform;
		SkinnedMeshRenderer bsr = bonedObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;

		Transform[] newBonesArray = new Transform[_srenderer.bones.Length];
		for (int i = 0; i < _srenderer.bones.Length; i++)
		{
			newBonesArray[i] = FindChildByName(
				_srenderer.bones[i].name,
				this.transform
			);
		}
		bsr.bones = newBonesArray;
		bsr.sharedMesh = _srenderer.sharedMesh;
		bsr.materials = _srenderer.sharedMaterials;

		// In the menu, PlayerMenuMaterial replaces every slot; without it, each material gets a
		// black rim of power 0. In game, PlayerInGameMaterial is used, then
		// PlayerInGameDefaultMaterial; with neither, the source materials stay.
		if (IsForMenu) {
			// キャラセレ画面
			if (AvatarPartsManager.PlayerMenuMaterial) {
				Material[] mat = new Material[bsr.materials.Length];
				for (int i = 0; i < mat.Length; i++) {
					mat[i] = AvatarPartsManager.PlayerMenuMaterial;
				}
				bsr.materials = mat;
			} else {
				// リムだけの黒い Material を使用
				for (int i = 0; i < bsr.materials.Length; i++) {
					ChangeRimColor(bsr.materials[i], Color.black, 0);
				}
			}
		} else {
			// ゲーム中
			if (AvatarPartsManager.PlayerInGameMaterial) {
				Material[] mat = new Material[bsr.materials.Length];
				for (int i = 0; i < mat.Length; i++) {
					mat[i] = AvatarPartsManager.PlayerInGameMaterial;
				}
				bsr.materials = mat;
			} else if (AvatarPartsManager.PlayerInGameDefaultMaterial) {
				// PlayerInGameMaterial が設定されてないときは
				Material[] mat = new Material[bsr.materials.Length];
				for (int i = 0; i < mat.Length; i++) {
					mat[i] = AvatarPartsManager.PlayerInGameDefaultMaterial;
				}
				bsr.materials = mat;
			}
		}

		return bonedObject;
	}

	/// <summary>
	/// Depth-first search that checks the node itself before its children, in child order. With
	/// duplicate names, the first one reached wins.
	/// </summary>
	private Transform FindChildByName(string _name, Transform _transform)
	{
		if (_transform.name == _name)
		{
			return _transform;
		}

		Transform result = null;

		foreach (Transform t in _transform)
		{
			result = FindChildByName(_name, t);
			if (result != null)
			{
				return result;
			}
		}

		return null;
	}
}
