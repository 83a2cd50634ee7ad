/// <summary>
/// ダメージの種類
/// </summary>
public enum DAMAGE_TYPE
{
	/// <summary>
	/// Values are implicit from order; inserting a member shifts stored ones.
	/// </summary>
	ATTACK,		// 攻撃
	AILMENT,	// 状態異常
}
