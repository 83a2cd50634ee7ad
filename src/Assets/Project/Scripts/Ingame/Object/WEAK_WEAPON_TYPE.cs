/// <summary>
/// 弱点の武器種
/// </summary>
public enum WEAK_WEAPON_TYPE
{
	SWORD,
}
