/// <summary>
/// 武器（魔神）の種類（サーバーの majin の type。アニメーターの WeaponType にも入る）
/// MotionTester の ActionTypeName（槌 剣 斧 拳 弓 銃）と同じ並び
/// </summary>
public enum WEAPON_TYPE
{
	HAMMER,		// 槌
	SWORD,		// 剣
	AXE,		// 斧
	KNUCKLE,	// 拳
	BOW,		// 弓
	GUN,		// 銃
}
