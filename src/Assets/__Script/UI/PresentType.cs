/// <summary>
/// プレゼント（報酬）の種類（サーバーの type。PresentMenu の並び替えは 0～11 を順に回す）
/// </summary>
public enum PresentType
{
	UNKNOWN,		// 0 すべて
	GOLD,			// 1 グラ
	MAJIN_POINT,	// 2 MP
	MAGIC_STONE,	// 3 魔光石
	AETHER,			// 4 リーン
	DARK_AETHER,	// 5 ハイリーン
	MAJIN,			// 6 魔神
	EQUIP,			// 7 衣装
	MATERIAL,		// 8 素材
	RECIPE,			// 9 レシピ
	MAP,			// 10 地図
	ITEM,			// 11 アイテム
}
