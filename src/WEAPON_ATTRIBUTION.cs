/// <summary>
/// 魔神の属性
/// </summary>
public enum WEAPON_ATTRIBUTION
{
	/// <summary>
	/// NONE is 0, so a field left at its default means no attribute.
	/// </summary>
	NONE,		// 無属性
	POISON,		// 毒
	FIRE,		// 炎
	THUNDER,	// 雷
	ICE,		// 氷
	CHIKUWA,	// ちくわ
}
