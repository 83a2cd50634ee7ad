/// <summary>
/// アイテムID（サーバーの item id）
/// クエスト用ターボは RARE_DROP_TURBO から 5 未満（DungeonChallangeTabManager）
/// </summary>
public enum UserItemType
{
	RARE_DROP_TURBO = 1,	// レア掘りターボ		item_q_icon_01
	EXP_TURBO,				// 経験値ターボ			item_q_icon_02
	COIN_TURBO,				// コインターボ			item_q_icon_03
	GENIE_POINT_TURBO,		// 魔人ポイントターボ	item_q_icon_04
	ETHER_TURBO,			// エーテルターボ		item_q_icon_05
	SEARCH_CLOAK_HEAD,		// サーチクローク 頭	item_w_icon_01
	SEARCH_CLOAK_FACE,		// サーチクローク 顔	item_w_icon_02
	SEARCH_CLOAK_TOP,		// サーチクローク 上	item_w_icon_03
	SEARCH_CLOAK_BOTTOM,	// サーチクローク 下	item_w_icon_04
	SEARCH_CLOAK_SET,		// サーチクローク セット	item_w_icon_05
	SEARCH_CLOAK_BACK,		// サーチクローク 背中	item_w_icon_06
	EVENT_TURBO,			// イベントターボ		item_q_icon_06
	SEARCH_CLOAK_WAIST,		// サーチクローク 腰
}
