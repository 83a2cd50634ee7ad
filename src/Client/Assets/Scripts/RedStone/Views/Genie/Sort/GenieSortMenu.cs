/*
 * Forwards each sort button to one GenieSort object held by this menu, one method per sort order,
 * and adds no logic of its own.
 */
using UnityEngine;

/// <summary>
/// 魔神のソート画面：ボタンで GenieSort の並べ替えを呼ぶ（保存・魔神画面の更新・画面を閉じるのは GenieSort）
/// </summary>
public class GenieSortMenu : UIBase {
	/// <summary>
	/// Created together with the menu, so all buttons act on the same sorter.
	/// </summary>
	private GenieSort sort = new GenieSort();

	public void GetOrderOld () { sort.GetOrderOld(); }
	public void GetOrderNew () { sort.GetOrderNew(); }
	public void AttackOrderLow () { sort.AttackOrderLow(); }
	public void AttackOrderHigh () { sort.AttackOrderHigh(); }
	public void LevelOrderLow () { sort.LevelOrderLow(); }
	public void LevelOrderHigh () { sort.LevelOrderHigh(); }
	public void LimitBreakOrderLow () { sort.LimitBreakOrderLow(); }
	public void LimitBreakOrderHigh () { sort.LimitBreakOrderHigh(); }
	public void RarityOrderLow () { sort.RarityOrderLow(); }
	public void RarityOrderHigh () { sort.RarityOrderHigh(); }
	public void WeaponOrder () { sort.WeaponOrder(); }
	public void EquipOrder () { sort.EquipOrder(); }
}
