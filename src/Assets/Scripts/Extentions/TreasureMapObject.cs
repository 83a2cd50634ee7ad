/*
 * Sets one reward entry's icon and caption from a present type and an id. The icon comes first: an
 * event-medal material gets its icon from a coroutine, and every other case gets a named atlas
 * sprite scaled to 72 units wide. Then a switch writes the caption. For gold, points and stones
 * the id is printed as an amount, while materials, recipes and maps look up their names in the
 * master data.
 */
using UnityEngine;
using Master;
using UI;

public class TreasureMapObject : MonoBehaviour
{
	[SerializeField]
	UILabel mapNameLabel;
	[SerializeField]
	UISprite iconSprite;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//もらった値毎に名前とアイコンをそろえる
	public void SetData(PresentType _type ,int id){

		// Only a MATERIAL whose master record has the event-medal type takes the coroutine path,
		// and mat stays null for every other type.
		bool boolEventMapIcon = false;
		MstMaterial mat = null;
		if (_type == PresentType.MATERIAL) {
			mat = ModelManager.MasterDataModel.GetMstMaterial (id);
			if (mat.type == (int)MaterialType.EVENT_MEDAL) {
				boolEventMapIcon = true;
			}
		}

		if (boolEventMapIcon == true) {
			ModelManager.SetCoroutine (DungeonChallangeTabManager.createEventMedalIcon (mat, iconSprite, 72));
		} else {
			string spriteName = DungeonChallangeTabManager.getIconSpriteName (_type, id);

			iconSprite.spriteName = spriteName;

			// UIRectコンポーネントを取得.
			Vector3 pos = iconSprite.transform.localPosition;
			UISpriteData spriteData = iconSprite.GetAtlasSprite ();
			UIRect rect = iconSprite.GetComponent<UIRect> ();

			// Scales the sprite to a width of 72 and keeps its aspect ratio. For example, a
			// 144×100 sprite gives ratio 0.5 and a 72×50 rect. The position is saved before
			// SetRect and restored after it, so the resize doesn't move the icon.
			float ratio = 72f / spriteData.width;
			rect.SetRect (0, 0, spriteData.width * ratio, spriteData.height * ratio);
			iconSprite.transform.localPosition = pos;
		}
		switch (_type) {
			case PresentType.GOLD:
				mapNameLabel.text = id.ToString() + "グラ";
				break;
			case PresentType.MAJIN_POINT:
				mapNameLabel.text = id.ToString() + "ポイント";
				break;
			case PresentType.MAGIC_STONE:
				mapNameLabel.text = "魔光石" + id.ToString () + "個";
				break;
			case PresentType.MATERIAL:
				MstMaterial material = ModelManager.MasterDataModel.GetMstMaterial(id);
				mapNameLabel.text = material.name;
				break;
			case PresentType.RECIPE:
				MstRecipe recipe = ModelManager.MasterDataModel.GetMstRecipe(id);
				mapNameLabel.text = recipe.name;
				break;
			case PresentType.MAP:
				MstMap map = ModelManager.MasterDataModel.GetMstMap(id);
				MstMapGenre genre = ModelManager.MasterDataModel.GetMstMapGenre(map.map_genre);
				mapNameLabel.text = genre.name;
				break;
			// An unknown type is logged and gets a placeholder caption instead of throwing.
			default:
				Debug.Log("存在しないタイプ : " + _type + "id : " + id);
				mapNameLabel.text = "なし";
				break;
		}
	}
}
