/// <summary>
/// バナーを押した時の飛び先（サーバーの action。それ以外はホーム）
/// </summary>
public enum BannerActionType
{
	EVENT_QUEST = 1,	// イベントクエスト
	GACHA,				// 召喚
	SHOP,				// ショップ
	FACTORY,			// 工房
}
