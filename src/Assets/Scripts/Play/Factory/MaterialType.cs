/// <summary>
/// 素材の種類（マスターの type）
/// FactoryMaterialListMenu は 6 以下を type の段に並べる（イベントメダルは 6、その下に増える）
/// </summary>
public enum MaterialType
{
	KEY,				// 0 ジュエル
	FLOWER,				// 1 花
	FUR,				// 2 革
	METAL,				// 3 金属
	STONE,				// 4 石
	CLOTH,				// 5 布
	EVENT,				// 6 イベントメダル
	EVENT_MEDAL = EVENT,
	ETHER,				// リーン
	DARK_ETHER,			// ハイリーン
	DEVIL_ID,			// 魔神（1体ずつ消費）
	DEVIL_MIG,			// 魔神（1体ずつ消費）
}
