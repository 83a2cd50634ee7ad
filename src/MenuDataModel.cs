/*
 * Builds request payloads for the game server API and hands each one to the inherited Query,
 * returning its IEnumerator for the caller to run. It also keeps a locally saved login GUID and a
 * cached character list. Most requests start from CreateParam, which copies the user id and token
 * from ModelManager.UserDataModel; the rest take them as arguments or send none. Login reads Guid,
 * which loads the saved UserData lazily, and saves the GUID the server returns.
 * UpdateCharacterMajin, UpdateCharacterEquips and EndQuest drop the character cache, so the next
 * GetCharacters queries again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メニューで使う通信と端末保存データ
/// </summary>
public class MenuDataModel : APIBase
{
	/// <summary>
	/// File name under which the GUID is saved, loaded and deleted; SaveGuid, the Guid getter and
	/// DeleteGuid must all use the same name.
	/// </summary>
	private const string USER_DATA_FILENAME = "UserData";

	/// <summary>
	/// Only the first instance constructed sets this and later ones do not replace it, so Instance
	/// stays null until one is built.
	/// </summary>
	private static MenuDataModel _instance = null;
	public static MenuDataModel Instance { get { return _instance; } }

	// 魔神マスター（GenieMasterManager が読んだ SO_GenieMasterData から作る）
	public Dictionary<int, GenieMasterInfomation> genieMasterDataList = new Dictionary<int, GenieMasterInfomation>();

	// キャラクターリストの取得結果（IsNeedGetCharacters が false の間だけ使う）
	private GetCharactersResponseParam charactersCache;

	/// <summary>
	/// In-memory copy of the GUID; when it is null or empty, the next read of Guid checks the saved
	/// file.
	/// </summary>
	private string guid;

	/// <summary>
	/// 端末に保存したユーザーのGUID（未登録なら空）
	/// </summary>
	public string Guid
	{
		get
		{
			// Loads lazily: a cached non-empty value returns without touching storage, while an
			// empty one triggers a load on every access until a GUID is found.
			if (string.IsNullOrEmpty(guid))
			{
				UserData userData = null;
				// If loading fails or yields no UserData, guid stays unchanged and the getter
				// returns null or empty, which Login treats as no saved GUID.
				if (LoadData<UserData>(USER_DATA_FILENAME, ref userData) && userData != null)
				{
					guid = userData.guid;
				}
			}
			return guid;
		}
	}

	public MenuDataModel()
	{
		if (_instance != null) return;
		_instance = this;
	}

	/// <summary>
	/// マスター読み込み後のメニュー用データ作成
	/// </summary>
	public void LoadDataModel()
	{
		// Reloads the genie master asset when the manager has one; if GetData returns null,
		// nothing happens.
		SO_GenieMasterData genieMaster = GenieMasterManager.Instance.GetData();
		if (genieMaster != null)
		{
			genieMaster.Reload();
		}
	}

	/// <summary>
	/// 保持しているデータを破棄
	/// </summary>
	public void resetData()
	{
		// Clears only the in-memory GUID, so the next Guid read loads it again from the saved
		// file; DeleteGuid removes the file as well.
		guid = null;
		genieMasterDataList.Clear();
		ClearCache();
	}

	/// <summary>
	/// 通信結果のキャッシュを破棄
	/// </summary>
	public void ClearCache()
	{
		charactersCache = null;
	}

	/// <summary>
	/// GUIDを削除
	/// </summary>
	public void DeleteGuid()
	{
		guid = null;
		// Afterwards Guid returns empty until a login response saves a new one, so the next Login
		// sends an empty guid together with a name.
		DeleteSaveData(USER_DATA_FILENAME);
	}

	/// <summary>
	/// Updates memory and storage together, so the cached value and the saved UserData hold the
	/// same GUID.
	/// </summary>
	private void SaveGuid(string _guid)
	{
		guid = _guid;
		UserData userData = new UserData();
		userData.guid = _guid;
		SaveData<UserData>(USER_DATA_FILENAME, ref userData);
	}

	/// <summary>
	/// ユーザーIDとトークン付きの送信データ
	/// </summary>
	private Dictionary<string, object> CreateParam()
	{
		// With no user model or user param yet, the payload comes back empty, so such requests go
		// out without user_id and token.
		UserParam uParam = (ModelManager.UserDataModel != null) ? ModelManager.UserDataModel.uParam : null;
		if (uParam == null)
		{
			return new Dictionary<string, object>();
		}
		return CreateParam(uParam.id, uParam.token);
	}

	/// <summary>
	/// Called directly by requests whose callers pass the id and token, such as Payment and the
	/// factory calls.
	/// </summary>
	private Dictionary<string, object> CreateParam(string user_id, string token)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["user_id"] = user_id;
		data["token"] = token;
		return data;
	}

	#region システム・ユーザー

	/// <summary>
	/// Sends only the version string and no credentials, so it does not depend on a logged-in user.
	/// </summary>
	public IEnumerator GetVersionInfo(string version, Action<VersionInfoParam> callback, Action<Dictionary<string, object>> failedCall = null)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["version"] = version;
		return Query<VersionInfoParam>("system", "get_version_info", data, callback, failedCall);
	}

	/// <summary>
	/// ログイン（GUIDが無ければ name で新規登録）
	/// </summary>
	public IEnumerator Login(string name, Action<UserParam> callback)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		string nowGuid = Guid;
		// Without a saved GUID, the request carries an empty guid plus the name; with one, only
		// the guid is sent and the name argument is ignored.
		if (string.IsNullOrEmpty(nowGuid))
		{
			data["guid"] = string.Empty;
			data["name"] = name;
		}
		else
		{
			data["guid"] = nowGuid;
		}
		return Query<UserParam>("user", "login", data, (UserParam res) => {
			// Saves only a non-empty GUID from the response, so an empty reply leaves the stored
			// one untouched; the caller's callback is forwarded the same response even when it is
			// null.
			if (res != null && !string.IsNullOrEmpty(res.guid))
			{
				SaveGuid(res.guid);
			}
			if (callback != null) callback(res);
		});
	}

	public IEnumerator GetUser(Action<UserParam> callback)
	{
		return Query<UserParam>("user", "get_user", CreateParam(), callback);
	}

	public IEnumerator SetUserName(string name, Action<SetUserNameResponseParam> callback)
	{
		// Each call gets a fresh dictionary from CreateParam, so fields added here never leak into
		// other requests.
		Dictionary<string, object> data = CreateParam();
		data["name"] = name;
		return Query<SetUserNameResponseParam>("user", "set_user_name", data, callback);
	}

	public IEnumerator DoTutorial(int progress, Action<DoTutotialResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["progress"] = progress;
		return Query<DoTutotialResponseParam>("user", "do_tutorial", data, callback);
	}

	public IEnumerator SendSerialCode(string code, Action<SendSerialCodeResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["code"] = code;
		return Query<SendSerialCodeResponseParam>("user", "send_serial_code", data, callback);
	}

	public IEnumerator ReceiveLoginBonus(Action<ReceiveLoginBonusResponseParam> callback)
	{
		return Query<ReceiveLoginBonusResponseParam>("user", "receive_login_bonus", CreateParam(), callback);
	}

	public IEnumerator PushLog(string log, Action<PushLogResponseParam> callback, Action<Dictionary<string, object>> failedCall)
	{
		Dictionary<string, object> data = CreateParam();
		data["log"] = log;
		return Query<PushLogResponseParam>("log", "push_log", data, callback, failedCall);
	}

	#endregion

	#region マスター

	public IEnumerator GetMaster(int version, string[] tables, string path, Action<GetMasterResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["version"] = version;
		data["tables"] = tables;
		data["path"] = path;
		return Query<GetMasterResponseParam>("master", "get_master", data, callback);
	}

	public IEnumerator GetHelpMaster(int help_id, Action<GetHelpMasterParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["help_id"] = help_id;
		return Query<GetHelpMasterParam>("master", "get_help_master", data, callback);
	}

	#endregion

	#region アイテム・ショップ

	public IEnumerator GetItems(Action<GetItemsResponseParam> callback)
	{
		return Query<GetItemsResponseParam>("item", "get_items", CreateParam(), callback);
	}

	public IEnumerator UseItem(int item_id, Action<UseItemResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["item_id"] = item_id;
		return Query<UseItemResponseParam>("item", "use_item", data, callback);
	}

	/// <summary>
	/// Item ids and counts go as two parallel arrays; only the caller keeps them paired by index.
	/// </summary>
	public IEnumerator PurchaseItem(int[] item_ids, int[] numbers, Action<PurchaseItemResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["item_ids"] = item_ids;
		data["numbers"] = numbers;
		return Query<PurchaseItemResponseParam>("item", "purchase_item", data, callback);
	}

	public IEnumerator GetPayItems(int media_id, Action<GetPayItemsResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["media_id"] = media_id;
		return Query<GetPayItemsResponseParam>("shop", "get_pay_items", data, callback);
	}

	/// <summary>
	/// Takes user_id and token as arguments instead of reading the user model, and it is the only
	/// shop call here with a failure callback.
	/// </summary>
	public IEnumerator Payment(string user_id, string token, int product_index, string receipt, string signature, int age_id, Action<PaymentResponseParam> callback, Action<Dictionary<string, object>> failedCall)
	{
		Dictionary<string, object> data = CreateParam(user_id, token);
		data["product_index"] = product_index;
		data["receipt"] = receipt;
		data["signature"] = signature;
		data["age_id"] = age_id;
		return Query<PaymentResponseParam>("shop", "payment", data, callback, failedCall);
	}

	public IEnumerator ExpandSlot(int type, Action<ExpandSlotResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["type"] = type;
		return Query<ExpandSlotResponseParam>("shop", "expand_slot", data, callback);
	}

	public IEnumerator RecoverStamina(Action<RecoverStaminaResponseParam> callback)
	{
		return Query<RecoverStaminaResponseParam>("shop", "recover_stamina", CreateParam(), callback);
	}

	public IEnumerator GetStoneHistories(Action<GetStoneHistoriesResponseParam> callback)
	{
		return Query<GetStoneHistoriesResponseParam>("shop", "get_stone_histories", CreateParam(), callback);
	}

	public IEnumerator GetRepayment(Action<GetRepaymentResponseParam> callback)
	{
		return Query<GetRepaymentResponseParam>("shop", "get_repayment", CreateParam(), callback);
	}

	#endregion

	#region キャラクター・魔神・衣装

	public IEnumerator GetCharacters(string user_id, string token, Action<GetCharactersResponseParam> callback)
	{
		// Uses the cache only when it holds a response and the user model reports that no refresh
		// is needed; otherwise it queries the server.
		if (charactersCache != null && !ModelManager.UserDataModel.IsNeedGetCharacters)
		{
			// On a cache hit, the callback fires at once, before the caller even runs the returned
			// routine.
			if (callback != null) callback(charactersCache);
			// Returns a routine that ends immediately, so callers can run cached and live results
			// the same way.
			return EmptyRoutine();
		}
		return Query<GetCharactersResponseParam>("character", "get_characters", CreateParam(user_id, token), (GetCharactersResponseParam res) => {
			// Stores whatever arrives, so a null response leaves the cache empty and the next call
			// queries again.
			charactersCache = res;
			if (callback != null) callback(res);
		});
	}

	private IEnumerator EmptyRoutine()
	{
		yield break;
	}

	public IEnumerator UpdateCharacterMajin(string[][] majins, Action<UpdateCharacterMajinResponseParam> callback)
	{
		// The cache is cleared when this method is called, not when the request completes, so even
		// an update that is never run forces the next GetCharacters to query.
		ClearCache();
		Dictionary<string, object> data = CreateParam();
		data["majins"] = majins;
		return Query<UpdateCharacterMajinResponseParam>("character", "update_character_majin", data, callback);
	}

	public IEnumerator UpdateCharacterEquips(string[][] equips, Action<UpdateCharacterEquipResponseParam> callback)
	{
		// Like the majin update, it sends nested string arrays and drops the character cache at
		// call time.
		ClearCache();
		Dictionary<string, object> data = CreateParam();
		data["equips"] = equips;
		return Query<UpdateCharacterEquipResponseParam>("character", "update_character_equips", data, callback);
	}

	public IEnumerator GetMajins(Action<GetMajinsResponseParam> callback)
	{
		return Query<GetMajinsResponseParam>("majin", "get_majins", CreateParam(), callback);
	}

	public IEnumerator SellMajin(string[] ids, Action<SellMajinResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["ids"] = ids;
		return Query<SellMajinResponseParam>("majin", "sell_majin", data, callback);
	}

	/// <summary>
	/// 魔神の強化（強化後の魔神と所持している魔神のカケラが返る）
	/// </summary>
	public IEnumerator UpgradeMajin(string id, Action<UpgradeMajinResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["id"] = id;
		return Query<UpgradeMajinResponseParam>("majin", "upgrade_majin", data, callback);
	}

	public IEnumerator GetEquips(string user_id, string token, Action<GetEquipsResponseParam> callback)
	{
		return Query<GetEquipsResponseParam>("equip", "get_equips", CreateParam(user_id, token), callback);
	}

	public IEnumerator SellEquip(string user_id, string token, string[] ids, Action<SellEquipResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam(user_id, token);
		data["ids"] = ids;
		return Query<SellEquipResponseParam>("equip", "sell_equip", data, callback);
	}

	#endregion

	#region ガチャ

	public IEnumerator GachaMajin(int count, Action<GachaMajinResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["count"] = count;
		return Query<GachaMajinResponseParam>("gacha", "gacha_majin", data, callback);
	}

	public IEnumerator GetGachaTable(Action<GetGachaTableResponseParam> callback)
	{
		return Query<GetGachaTableResponseParam>("gacha", "get_gacha_table", CreateParam(), callback);
	}

	public IEnumerator GetGachaRate(int type, Action<GetGachaRateResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["type"] = type;
		return Query<GetGachaRateResponseParam>("gacha", "get_gacha_rate", data, callback);
	}

	#endregion

	#region クエスト・マップ

	public IEnumerator GetQuests(Action<GetQuestsResponseParam> callback)
	{
		return Query<GetQuestsResponseParam>("quest", "get_quests", CreateParam(), callback);
	}

	public IEnumerator GetEventQuests(Action<GetEventQuestsResponseParam> callback)
	{
		return Query<GetEventQuestsResponseParam>("quest", "get_event_quests", CreateParam(), callback);
	}

	public IEnumerator GetScenarios(Action<GetScenariosResponseParam> callback)
	{
		return Query<GetScenariosResponseParam>("quest", "get_scenarios", CreateParam(), callback);
	}

	public IEnumerator OpenStory(Action<OpenStoryResponseParam> callback)
	{
		return Query<OpenStoryResponseParam>("quest", "open_story", CreateParam(), callback);
	}

	public IEnumerator EndQuest(string game_id, int gold, int majin_point, int normal_drop, int rare_drop, bool cleared, int[] missions, Action<EndGameResponseParam> callback)
	{
		// Drops the character cache at call time, as the character update calls do, so a later
		// GetCharacters fetches fresh data.
		ClearCache();
		Dictionary<string, object> data = CreateParam();
		data["game_id"] = game_id;
		data["gold"] = gold;
		data["majin_point"] = majin_point;
		data["normal_drop"] = normal_drop;
		data["rare_drop"] = rare_drop;
		data["cleared"] = cleared;
		data["missions"] = missions;
		return Query<EndGameResponseParam>("quest", "end_quest", data, callback);
	}

	public IEnumerator GetMaps(Action<GetMapsResponseParam> callback)
	{
		return Query<GetMapsResponseParam>("map", "get_maps", CreateParam(), callback);
	}

	public IEnumerator GetRooms(Action<GetRoomsResponseParam> callback)
	{
		return Query<GetRoomsResponseParam>("map", "get_rooms", CreateParam(), callback);
	}

	/// <summary>
	/// ドレスコード（装備条件）を満たしているか
	/// type 1:指定の衣装  2:指定のセットの衣装
	/// </summary>
	public static bool CheckDresscode(int type, int parameter, int head, int face, int top, int bottom, int waist, int back)
	{
		// Type 0 means there is no dress code, so any equipment passes, even with every slot
		// empty.
		if (type == 0) return true;
		// Slot order is head, face, top, bottom, waist, back; a match in any one slot is enough.
		int[] equips = new int[] { head, face, top, bottom, waist, back };
		for (int i = 0; i < equips.Length; i++)
		{
			// 0 marks an empty slot, which never matches, even when parameter is 0.
			if (equips[i] == 0) continue;
			if (type == 1 && equips[i] == parameter) return true;
			if (type == 2)
			{
				// Set check example: with type 2 and parameter 5, a top whose MstEquip has set_id
				// 5 returns true at that slot; slots without a master entry are skipped.
				MstEquip mst = ModelManager.MasterDataModel.GetMstEquip(equips[i]);
				if (mst != null && mst.set_id == parameter) return true;
			}
		}
		// Reached when no slot matched, and also for any type other than 0, 1 or 2.
		return false;
	}

	/// <summary>
	/// ドレスコードの表示文字列
	/// </summary>
	public static string GetDresscodeString(int type, int parameter)
	{
		if (type == 1)
		{
			MstEquip mst = ModelManager.MasterDataModel.GetMstEquip(parameter);
			// A missing master entry leaves only the suffix, so the result is never null.
			return ((mst != null) ? mst.name : string.Empty) + "を装備";
		}
		if (type == 2)
		{
			MstEquipSet mst = ModelManager.MasterDataModel.GetMstEquipSet(parameter);
			return ((mst != null) ? mst.name : string.Empty) + "の衣装を装備";
		}
		// Types other than 1 and 2, including 0, have no text.
		return string.Empty;
	}

	#endregion

	#region 工房

	/// <summary>
	/// Unlike HintRecipe, the other calls in this region take user_id and token as arguments
	/// through the two-argument CreateParam.
	/// </summary>
	public IEnumerator GetAtelier(string user_id, string token, Action<AtelierParam> callback)
	{
		return Query<AtelierParam>("factory", "get_atelier", CreateParam(user_id, token), callback);
	}

	public IEnumerator GetMaterials(string user_id, string token, Action<MaterialPageParam> callback)
	{
		return Query<MaterialPageParam>("material", "get_materials", CreateParam(user_id, token), callback);
	}

	public IEnumerator GetRecipes(string user_id, string token, int page, Action<GetRecipesResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam(user_id, token);
		data["page"] = page;
		return Query<GetRecipesResponseParam>("recipe", "get_recipes", data, callback);
	}

	public IEnumerator HintRecipe(string friend_user_id, int character_id, Action<HintRecipeResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["friend_user_id"] = friend_user_id;
		data["character_id"] = character_id;
		return Query<HintRecipeResponseParam>("recipe", "hint_recipe", data, callback);
	}

	public IEnumerator StartProduction(string user_id, string token, string facility_id, int recipe_id, bool is_avatar, int use_item_id, Action<StartProductionResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam(user_id, token);
		data["facility_id"] = facility_id;
		data["recipe_id"] = recipe_id;
		data["is_avatar"] = is_avatar;
		data["use_item_id"] = use_item_id;
		return Query<StartProductionResponseParam>("factory", "start_production", data, callback);
	}

	public IEnumerator EndProduction(string user_id, string token, string facility_id, bool use_stone, Action<EndProductionResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam(user_id, token);
		data["facility_id"] = facility_id;
		data["use_stone"] = use_stone;
		return Query<EndProductionResponseParam>("factory", "end_production", data, callback);
	}

	public IEnumerator CancelProduction(string user_id, string token, string facility_id, Action<CancelProductionResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam(user_id, token);
		data["facility_id"] = facility_id;
		return Query<CancelProductionResponseParam>("factory", "cancel_production", data, callback);
	}

	public IEnumerator CollectAether(string user_id, string token, string facility_id, Action<CollectAetherResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam(user_id, token);
		data["facility_id"] = facility_id;
		return Query<CollectAetherResponseParam>("factory", "collect_aether", data, callback);
	}

	public IEnumerator StartUpgradeFacility(string user_id, string token, string facility_id, Action<StartUpgradeFacilityResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam(user_id, token);
		data["facility_id"] = facility_id;
		return Query<StartUpgradeFacilityResponseParam>("factory", "start_upgrade_facility", data, callback);
	}

	public IEnumerator EndUpgradeFacility(string user_id, string token, string facility_id, bool use_stone, Action<EndUpgradeFacilityResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam(user_id, token);
		data["facility_id"] = facility_id;
		data["use_stone"] = use_stone;
		return Query<EndUpgradeFacilityResponseParam>("factory", "end_upgrade_facility", data, callback);
	}

	public IEnumerator StartUpgradeAtelier(string user_id, string token, Action<StartUpgradeAtelierResponseParam> callback)
	{
		return Query<StartUpgradeAtelierResponseParam>("factory", "start_upgrade_atelier", CreateParam(user_id, token), callback);
	}

	/// <summary>
	/// Unlike the other upgrade calls, its reply is parsed as AtelierParam, the same type
	/// GetAtelier returns.
	/// </summary>
	public IEnumerator EndUpgradeAtelier(string user_id, string token, bool use_stone, Action<AtelierParam> callback)
	{
		Dictionary<string, object> data = CreateParam(user_id, token);
		data["use_stone"] = use_stone;
		return Query<AtelierParam>("factory", "end_upgrade_atelier", data, callback);
	}

	#endregion

	#region フレンド・プレゼント

	public IEnumerator GetFriends(FriendStatus[] status, Action<GetFriendsResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		int[] statusList = new int[status.Length];
		for (int i = 0; i < status.Length; i++)
		{
			// Each enum value is cast to int, so the payload carries plain numbers in the same
			// order as the argument.
			statusList[i] = (int)status[i];
		}
		data["status"] = statusList;
		return Query<GetFriendsResponseParam>("friend", "get_friends", data, callback);
	}

	public IEnumerator GetPresents(Action<GetPresentsResponseParam> callback)
	{
		return Query<GetPresentsResponseParam>("present", "get_presents", CreateParam(), callback);
	}

	public IEnumerator ReceivePresent(string[] ids, Action<ReceivePresentResponseParam> callback)
	{
		Dictionary<string, object> data = CreateParam();
		data["ids"] = ids;
		return Query<ReceivePresentResponseParam>("present", "receive_present", data, callback);
	}

	#endregion

	#region デバッグ

	public IEnumerator DbgRecoverStamina(Action<DbgRecoverStaminaResponseParam> callback)
	{
		// Goes to the debug endpoint rather than the shop one RecoverStamina uses; both send only
		// the user credentials.
		return Query<DbgRecoverStaminaResponseParam>("debug", "recover_stamina", CreateParam(), callback);
	}

	#endregion
}
