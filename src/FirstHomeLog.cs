/// <summary>
/// チュートリアル後に最初に開いたメニュー（PlayLog.menu_after_tutorial。0 はまだ開いていない）
/// </summary>
public enum FirstHomeLog
{
	/// <summary>
	/// Starts at 1 so that 0 stays free; later members count upward, ending with Footer_Shop at 11.
	/// </summary>
	Home_Menu = 1,
	Home_Notice,
	Home_Present,
	Header_Shop,
	Header_HealRequest,
	Footer_Quest,
	Footer_Factory,
	Footer_Majin,
	Footer_Cloak,
	Footer_Gacha,
	Footer_Shop,
}
