/// <summary>
/// チュートリアルの種類（Config.tutorialState のビット番号。TutorialManager の確認メッセージと同じ並び）
/// </summary>
public enum TutorialKind
{
	InGameBasic,	// 基本の戦い方
	InGameSkill,	// 魔神の使い方
	InGameArea,		// 乱入禁止エリア
	InGameFever,	// フィーバータイム
	Cloak,			// クローク
	Gacha,			// 召喚
	Factory,		// 工房
	Quest,			// 宝の地図
	GenieEquip,		// 魔神装備
	GeniePowerUp,	// 魔神強化
	Home,			// ホーム
	Max,
}
