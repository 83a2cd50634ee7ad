/*
 * Sorts the user's shared genie list by one of twelve orderings and refreshes whichever genie menu
 * is open. Each public method stores its sort number in Config, saves it, sorts
 * ModelManager.UserDataModel.GenieList in place with the private comparer of the same name, and
 * then calls UpdateGenie. UpdateGenie asks the first open menu to redraw and closes the overlay.
 * FirstSort reads the saved number and replays the matching public method, so the last chosen
 * order is restored.
 */
using UnityEngine;

public class GenieSort {
	/// <summary>
	///　ソート機能をジーニーリストに並び変える
	/// </summary>
	public void GetOrderOld () {
		// The number 0 to 11 is saved before sorting. FirstSort maps the same numbers back to
		// these methods, so the two lists must stay in step.
		Config.genieSortID = 0;
		Config.SaveConfig();
		// Sort receives a two-argument method group, so it binds to the private comparer overload
		// rather than to this parameterless method. The shared list is reordered in place for
		// every caller.
		ModelManager.UserDataModel.GenieList.Sort(this.GetOrderOld);
		Debug.Log("SortFinish ********* ");
		this.UpdateGenie();
	}
	
	public void GetOrderNew () {
		Config.genieSortID = 1;
		Config.SaveConfig();
		ModelManager.UserDataModel.GenieList.Sort(this.GetOrderNew);
		this.UpdateGenie();
	}
	
	public void AttackOrderLow () {
		Config.genieSortID = 2;
		Config.SaveConfig();
		ModelManager.UserDataModel.GenieList.Sort(this.AttackOrderLow);
		this.UpdateGenie();
	}
	
	public void AttackOrderHigh () {
		Config.genieSortID = 3;
		Config.SaveConfig();
		ModelManager.UserDataModel.GenieList.Sort(this.AttackOrderHigh);
		this.UpdateGenie();
	}
	
	public void LevelOrderLow () {
		Config.genieSortID = 4;
		Config.SaveConfig();
		ModelManager.UserDataModel.GenieList.Sort(this.LevelOrderLow);
		this.UpdateGenie();
	}
	
	public void LevelOrderHigh () {
		Config.genieSortID = 5;
		Config.SaveConfig();
		ModelManager.UserDataModel.GenieList.Sort(this.LevelOrderHigh);
		this.UpdateGenie();
	}
	
	public void LimitBreakOrderLow () {
		Config.genieSortID = 6;
		Config.SaveConfig();
		ModelManager.UserDataModel.GenieList.Sort(this.LimitBreakOrderLow);
		this.UpdateGenie();
	}
	
	public void LimitBreakOrderHigh () {
		Config.genieSortID = 7;
		Config.SaveConfig();
		ModelManager.UserDataModel.GenieList.Sort(this.LimitBreakOrderHigh);
		this.UpdateGenie();
	}
	
	public void RarityOrderLow () {
		Config.genieSortID = 8;
		Config.SaveConfig();
		ModelManager.UserDataModel.GenieList.Sort(this.RarityOrderLow);
		this.UpdateGenie();
	}
	
	public void RarityOrderHigh () {
		Config.genieSortID = 9;
		Config.SaveConfig();
		ModelManager.UserDataModel.GenieList.Sort(this.RarityOrderHigh);
		this.UpdateGenie();
	}
	
	public void WeaponOrder () {
		Config.genieSortID = 10;
		Config.SaveConfig();
		ModelManager.UserDataModel.GenieList.Sort(this.WeaponOrder);
		this.UpdateGenie();
	}
	
	public void EquipOrder () {
		Config.genieSortID = 11;
		Config.SaveConfig();
		ModelManager.UserDataModel.GenieList.Sort(this.EquipOrder);
		this.UpdateGenie();
	}
	
	private int GetOrderOld(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		// The ids are strings parsed as numbers, so the order is numeric. For ids "3" and "10", 3
		// - 10 = -7 and "3" comes first. An id that does not parse makes int.Parse throw and the
		// sort fails.
		order = int.Parse (a.id) - int.Parse (b.id);
		return order;
	}
	
	private int GetOrderNew(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		// The operands are swapped, giving descending id order. For ids "3" and "10", 10 - 3 = 7,
		// so "10" comes first.
		order = int.Parse(b.id) - int.Parse(a.id);
		return order;
	}
	
	private int AttackOrderLow(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		order = a.attack - b.attack;
		//同じ場合はIDで比較
		if (a.attack == b.attack) {
			// Equal attack falls back to ascending id, so the order of ties is fixed rather than
			// left to the sort.
			order = int.Parse (a.id) - int.Parse (b.id);
		}
		return order;
	}
	
	private int AttackOrderHigh(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		order = b.attack - a.attack;
		//同じ場合はIDで比較
		if (b.attack == a.attack) {
			// The primary key is descending, but ties still fall back to ascending id, as in the
			// other High comparers.
			order = int.Parse (a.id) - int.Parse (b.id);
		}
		return order;
	}
	
	private int LevelOrderLow(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		order = a.level - b.level;
		//同じ場合はIDで比較
		if (a.level == b.level) {
			order = int.Parse (a.id) - int.Parse (b.id);
		}
		return order;
	}
	
	private int LevelOrderHigh(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		order = b.level - a.level;
		//同じ場合はIDで比較
		if (b.level == a.level) {
			order = int.Parse (a.id) - int.Parse (b.id);
		}
		return order;
	}
	
	private int LimitBreakOrderLow(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		order = a.limit_break - b.limit_break;
		//同じ場合はIDで比較
		if (a.limit_break == b.limit_break) {
			order = int.Parse (a.id) - int.Parse (b.id);
		}
		return order;
	}
	
	private int LimitBreakOrderHigh(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		order = b.limit_break - a.limit_break;
		//同じ場合はIDで比較
		if (a.limit_break == b.limit_break) {
			order = int.Parse (a.id) - int.Parse (b.id);
		}
		return order;
	}
	
	private int RarityOrderLow(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		order = a.rarity - b.rarity;
		//同じ場合はIDで比較
		if (a.rarity == b.rarity) {
			order = int.Parse (a.id) - int.Parse (b.id);
		}
		return order;
	}
	
	private int RarityOrderHigh(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		order = b.rarity - a.rarity;
		//同じ場合はIDで比較
		if (a.rarity == b.rarity) {
			order = int.Parse (a.id) - int.Parse (b.id);
		}
		return order;
	}
	
	private int WeaponOrder(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		// Sorts by the numeric type field, ascending, with ascending id as the tie-break.
		order = a.type - b.type;
		//同じ場合はIDで比較
		if (a.type == b.type) {
			order = int.Parse (a.id) - int.Parse (b.id);
		}
		return order;
	}
	
	private int EquipOrder(UserMajinParam a, UserMajinParam b) {
		int order = 0;
		//一緒のキャラだったらIDで比較
		if (a.owner == b.owner) {
			return int.Parse (a.id) - int.Parse (b.id);
		}
		//両方とも装備しているとき
		if (a.owner * b.owner != 0) {
			order = a.owner - b.owner;
		}
		else {
			// Exactly one owner is zero here, so the sign is reversed. With a.owner = 0 and
			// b.owner = 5 the result is 5, which puts the zero-owner entry after the non-zero one.
			order = b.owner - a.owner;
		}
		return order;
	}
	
	/// <summary>
	/// 選択したソートでジーニーのソートの並べ替えをする
	/// </summary>
	public void UpdateGenie () {
		GameObject obj;
		// The assignment inside the condition uses Unity's object-to-bool conversion, so a failed
		// Find is false. The menus are checked in this order and only the first one found is
		// refreshed.
		if (obj = GameObject.Find ("GenieEquipmentMenu")) {
			obj.GetComponent<GenieEquipmentMenu>().SortUpdate();
		} else if (obj = GameObject.Find ("GeniePowerUpMenu")) {
			obj.GetComponent<GeniePowerUpMenu>().SortUpdate();
		} else if (obj = GameObject.Find ("GenieSellMenu")) {
			obj.GetComponent<GenieSellMenu>().SortUpdate();
		}

		// The overlay is closed even when no menu was found.
		UIManager.CloseOverlay("Overlay");
	}
	
	/// <summary>
	///初めに実行するソート
	/// </summary>
	public void FirstSort() {
		Debug.Log("SortID ******* " + Config.genieSortID);
		// Each case also saves the config again and closes the overlay through UpdateGenie. A
		// saved number outside 0 to 11 leaves the list unsorted.
		switch(Config.genieSortID){
		case 0:
			GetOrderOld();
			break;
		case 1:
			GetOrderNew();
			break;
		case 2:
			AttackOrderLow();
			break;
		case 3:
			AttackOrderHigh();
			break;
		case 4:
			LevelOrderLow();
			break;
		case 5:
			LevelOrderHigh();
			break;
		case 6:
			LimitBreakOrderLow();
			break;
		case 7:
			LimitBreakOrderHigh();
			break;
		case 8:
			RarityOrderLow();
			break;
		case 9:
			RarityOrderHigh();
			break;
		case 10:
			WeaponOrder();
			break;
		case 11:
			EquipOrder();
			break;
		default:
			break;
		}
	}
}
