/// <summary>
/// レシピ一覧の並び順
/// </summary>
public enum RECIPE_SORT
{
	/// <summary>
	/// DEFAULT is 0, so an unset sort means the standard order.
	/// </summary>
	DEFAULT,		// 標準
	NO_HAS,			// 未所持
	CAN_CREATE,		// 作成可能
	GET_TIME,		// 入手順
}
