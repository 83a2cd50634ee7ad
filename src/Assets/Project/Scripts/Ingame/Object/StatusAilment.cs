/// <summary>
/// 状態異常のフラグ（AILMENT_TYPE の番号のビット）
/// 魔神の attribute（サーバー値）もこの値で入る
/// </summary>
[System.Flags]
public enum StatusAilment
{
	/// <summary>
	/// Each flag is 1 shifted by its AILMENT_TYPE number: BURN is 8, which gives 256.
	/// </summary>
	ATTACK_UP	= 1 << 0,
	DEFENSE_UP	= 1 << 1,
	POISON		= 1 << 2,
	SILENCE		= 1 << 3,
	CHARM		= 1 << 4,
	RAGE		= 1 << 5,
	TIRE		= 1 << 6,
	CHIKUWA		= 1 << 7,
	BURN		= 1 << 8,
	SHOCK		= 1 << 9,
	FREEZING	= 1 << 10,
}
