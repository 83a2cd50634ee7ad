/// <summary>
/// 弾の種類（既定値の MELEE は攻撃者からの向きで吹き飛ぶ）
/// </summary>
public enum BulletType
{
	MELEE,		// 近距離攻撃
	RANGED,		// 遠距離攻撃
	SINGLE,		// 単発（BulletNum は 1）
	STICK,		// 刺さる弾
}
