/// <summary>
/// AIの攻撃の選び方
/// </summary>
public enum AIAttackSelectMode
{
	Probability,	// 確率
	Target,			// 対象との距離
}
