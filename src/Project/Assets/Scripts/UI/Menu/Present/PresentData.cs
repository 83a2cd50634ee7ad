/*
 * Copies one present's server fields into a list entry, keeps the Transform of its button, and
 * builds a display name from the type and argument. Currency-like types format the amount as text.
 * Item-like types look up their name in the master data using argument as the ID.
 */
using UnityEngine;

/// <summary>
/// プレゼント一覧の1件分（通信データとボタンのTransform）
/// </summary>
public class PresentData {
	public string id;
	public PresentType type;
	public int argument;
	public int argument2;
	// 送り主
	public string name;

	// リストに並んでいるボタン
	public Transform objTrans { get; private set; }

	public PresentData(PresentParam pParam) {
		id = pParam.id;
		type = pParam.type;
		argument = pParam.argument;
		argument2 = pParam.argument2;
		name = pParam.name;
	}

	public void setTrans(Transform trans) {
		objTrans = trans;
	}

	/// <summary>
	/// プレゼントの中身の表示名
	/// </summary>
	public string getPresentName() {
		switch (type) {
		case PresentType.GOLD:
			// For a gold present with argument 500, the text is 500グラ.
			return argument + "グラ";
		case PresentType.MAJIN_POINT:
			return argument + "MP";
		case PresentType.MAGIC_STONE:
			return "魔光石" + argument + "個";
		case PresentType.AETHER:
			return "リーン" + argument;
		case PresentType.DARK_AETHER:
			return "ハイリーン" + argument;
		case PresentType.MAJIN:
			return ModelManager.MasterDataModel.GetMstMajin(argument).name;
		case PresentType.EQUIP:
			return ModelManager.MasterDataModel.GetMstEquip(argument).name;
		case PresentType.MATERIAL:
			return ModelManager.MasterDataModel.GetMstMaterial(argument).name;
		case PresentType.RECIPE:
			return ModelManager.MasterDataModel.GetMstRecipe(argument).name;
		case PresentType.MAP:
			// A map present shows the name of its genre, found through the map's map_genre.
			MstMap map = ModelManager.MasterDataModel.GetMstMap(argument);
			return ModelManager.MasterDataModel.GetMstMapGenre(map.map_genre).name;
		case PresentType.ITEM:
			return ModelManager.MasterDataModel.GetMstItem(argument).name;
		}
		// UNKNOWN, and any value without a case, falls through to なし.
		return "なし";
	}
}
