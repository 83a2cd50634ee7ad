/// <summary>
/// ダンジョンのミッション種別（マスターの mission_type。1 から。MissionResultObject.missionTexts[type - 1]）
/// </summary>
public enum MISSION_TYPE
{
	USE_SKILL_NUM = 1,			// 魔神のスキルをX種類以上使う
	BREAK_POT,					// 壷をX個以上壊す
	KILL_ON_ONE_TIME,			// X体同時に倒す
	KILL_ALL,					// 敵を全滅させる
	NUM_COMBO,					// コンボ数がXを超える
	OPEN_ALL_TREASURE_CHEST,	// 宝箱を全て開ける
	/// <summary>
	/// Reserved slots keep later members at their numbers. Removing one would shift every value
	/// after it.
	/// </summary>
	RESERVED_1,					// 使用禁止
	DO_NOT_USE_SKILL,			// 魔神のスキルを使用せずにクリア
	EQUIP_ONLY_ONE_GENIE,		// 魔神を1体のみ装備でクリア
	RESERVED_2,					// 使用禁止
	NUM_OF_GENIE_TYPE,			// X種類以下の魔神でクリア
}
