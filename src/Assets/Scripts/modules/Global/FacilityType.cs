/// <summary>
/// 工房の施設の種類（サーバーの facility type。マスターの type と同じ：タンク 2/3、生成機 4/5）
/// </summary>
public enum FacilityType
{
	GENERATOR = 1,			// 工房
	AETHER_TANK,			// 2 リーンタンク
	DARK_AETHER_TANK,		// 3 ハイリーンタンク
	AETHER_GENERATOR,		// 4 リーン生成機
	DARK_AETHER_GENERATOR,	// 5 ハイリーン生成機
}
