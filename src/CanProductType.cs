/// <summary>
/// レシピが作れるか
/// </summary>
public enum CanProductType
{
	/// <summary>
	/// Only ENABLE allows production; every other member names the reason it cannot.
	/// </summary>
	ENABLE,					// 作れる
	NO_RECIPE,				// レシピがない
	INVALID_MATERIAL,		// 素材が足りない
	INVALID_AETHER,			// リーンが足りない
	INVALID_DARK_AETHER,	// ハイリーンが足りない
}
