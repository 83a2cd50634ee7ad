/*
 * Builds the display data for one recipe in the recipe list. Each required material becomes one
 * NeedMaterials entry, except DEVIL_ID and DEVIL_MIG key items, which get one entry per unit, and
 * each entry is flagged when the user's stock runs short. Stock for a material ID is read once
 * from the user's material dictionary and then reduced as entries consume it, so repeated IDs in a
 * recipe share a single count. can_product then records the outcome, with later checks overwriting
 * earlier ones, and materialMissingNum sums the shortfalls weighted by rarity.
 */
using System.Collections.Generic;

public struct NeedMaterials {

	public MaterialType type;
	private int _materialID;
	private int _needCnt;
	private bool _missingFlg;
	private bool _isKeyItem;

	public NeedMaterials(int id, int cnt, bool _isKeyitem, bool _MissingFlg) {
		_materialID = id;
		_needCnt = cnt;
		_missingFlg = _MissingFlg;
		_isKeyItem = _isKeyitem;
		// type defaults to FLOWER until setType assigns the real value after construction.
		type = MaterialType.FLOWER;
	}
	public int materialID {
		get {return _materialID;}
	}
	public int needCnt {
		get {return _needCnt;}
	}
	public bool missingFlg {
		get {return _missingFlg;}
	}
	public bool isKeyItem {
		get {return _isKeyItem;}
	}

	public void setType(MaterialType mType) {
		type = mType;
	}
}

public class RecipeIndexData : RecipeParam {
	public List<NeedMaterials> needMaterialList = new List<NeedMaterials>();
	public int materialMissingNum {
		get; private set;
	}

	private RecipeIndexData(MstRecipe mRecipe, RecipeParam rParam) {
		copy(rParam);

		var materialAddDic = new Dictionary<int, int>();

		int needMateriaLlength = mRecipe.materials.Length;
		for (int i = 0; i < needMateriaLlength; ++i) {
			var recipeMaterial = mRecipe.materials[i];
			var mstMaterial = ModelManager.MasterDataModel.GetMstMaterial(recipeMaterial.id);
			if (mstMaterial==null) {
				UnityEngine.Debug.LogError("マスターに存在しないデータです id:" + recipeMaterial.id + mRecipe.name + mRecipe.id );
				continue;
			}

			int haveCnt = 0;

			// The first time an ID appears, the owned count is read (0 if absent); later rows
			// continue from what remains. Owning 3 with two rows needing 2 each leaves 1 and then
			// -1, so only the second row is marked missing.
			if (materialAddDic.ContainsKey(recipeMaterial.id)) {
				haveCnt = materialAddDic[recipeMaterial.id];
			}else {
				UserMaterialParam materialParam;

				if(ModelManager.UserDataModel.materialDic.TryGetValue(recipeMaterial.id, out materialParam)) {
					haveCnt = materialParam.number;
				}
				materialAddDic[recipeMaterial.id] = haveCnt;
			}


			if( (MaterialType)mstMaterial.type == MaterialType.DEVIL_ID ||
				(MaterialType)mstMaterial.type == MaterialType.DEVIL_MIG	) {

				// Key items get one count-1 entry per unit, so with 1 owned and 3 needed, only the
				// first entry is not missing.
				for(int numCnt = 0; numCnt < recipeMaterial.number; numCnt++) {
					haveCnt--;
					var needMaterial = new NeedMaterials(recipeMaterial.id, 1, true, (haveCnt < 0));
					needMaterial.setType(((MaterialType)mstMaterial.type));
					needMaterialList.Add(needMaterial);
				}

			}else {
				haveCnt -= recipeMaterial.number;

				var needMaterial = new NeedMaterials(recipeMaterial.id, recipeMaterial.number, false, (haveCnt < 0));			
				needMaterial.setType(((MaterialType)mstMaterial.type));
				needMaterialList.Add(needMaterial);
			}
			materialAddDic[recipeMaterial.id] = haveCnt;
		}

		can_product = CanProductType.ENABLE;

		// When the recipe is not owned, NO_RECIPE is final and the material and aether checks are
		// skipped.
		if(!has) {
			can_product = CanProductType.NO_RECIPE;
			return ;
		}

		foreach(var materialID in materialAddDic.Keys) {
			var mstMaterial = ModelManager.MasterDataModel.GetMstMaterial(materialID);
			if(materialAddDic[materialID] >= 0)continue;

			if( (MaterialType)mstMaterial.type == MaterialType.DEVIL_ID ||
				(MaterialType)mstMaterial.type == MaterialType.DEVIL_MIG) {

				can_product = CanProductType.INVALID_MATERIAL;
				continue;
			}

			can_product = CanProductType.INVALID_MATERIAL;
			// The shortfall is weighted by rarity and made positive, so -2 remaining at rarity 3
			// adds 6; key-item shortfalls mark the recipe invalid but add nothing.
			materialMissingNum += materialAddDic[materialID] * mstMaterial.rarity * -1;
			continue;
		}

		UserParam uParam = ModelManager.UserDataModel.uParam;
			
		// These checks run last and overwrite INVALID_MATERIAL, and when both aether amounts are
		// short the dark aether result wins.
		if(mRecipe.aether_number > uParam.aether) {
			can_product = CanProductType.INVALID_AETHER;
		}
		if(mRecipe.dark_aether_number > uParam.dark_aether) {
			can_product = CanProductType.INVALID_DARK_AETHER;
		}
	}

	/// <summary>
	/// Public entry point: looks up the master recipe for the param's ID and builds the data from
	/// it.
	/// </summary>
	public static RecipeIndexData get(RecipeParam rParam) {

		var mRecipe =  ModelManager.MasterDataModel.GetMstRecipe(rParam.id);
		return new RecipeIndexData(mRecipe, rParam);
	}
}
