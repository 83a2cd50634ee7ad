/// <summary>
/// AIの特殊スキル
/// </summary>
public enum AISpecialSkill
{
	None,
	MirrorMonster_PortalAttack,		// ミラーモンスターのポータル攻撃
}
