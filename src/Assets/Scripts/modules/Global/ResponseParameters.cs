/*
 * Plain classes of public fields, named after server requests and results, hold player, master,
 * quest, facility, shop, friend and bonus data as returned to the client. Most carry only values:
 * nested classes and arrays model one-to-many data, and nullable DateTime fields let a timestamp
 * be absent. Logic is limited to a few read-only getters and static lookups: slot totals on
 * UserParam, a material type label, item icon file names, a banner's target scene name, facility
 * type checks, a protected copy on RecipeParam and a fixed list of sample presents. Nothing here
 * keeps state between calls or needs its members used in any order.
 */
using System;
using UnityEngine;

/// <summary>
/// Groups one MasterParam per master table with a version number and the photon_* connection
/// settings, so a single response carries both table data and network configuration.
/// </summary>
public class GetMasterResponseParam
{
	public int latest_version;
	public MasterParam mst_aether_generator;
	public MasterParam mst_aether_tank;
	public MasterParam mst_asset;
	public MasterParam mst_atelier;
	public MasterParam mst_character;
	public MasterParam mst_character_growth;
	public MasterParam mst_dungeon;
	public MasterParam mst_equip;
	public MasterParam mst_equip_set;
	public MasterParam mst_item;
	public MasterParam mst_majin;
	public MasterParam mst_majin_growth;
	public MasterParam mst_majin_limit_level;
	public MasterParam mst_map;
	public MasterParam mst_map_genre;
	public MasterParam mst_material;
	public MasterParam mst_quest;
	public MasterParam mst_recipe;
	public MasterParam mst_scenario;
	public MasterParam mst_story;
	public int photon_host_type;
	public string photon_server_address;
	public int photon_server_port;
	public string photon_app_id;
}

/// <summary>
/// Aggregate player state with profile, currencies, stamina, atelier progress, slot counts,
/// characters, friends, guests and news; several timers pair a nullable DateTime with a separate
/// integer count of seconds, and nothing in this class derives one from the other.
/// </summary>
public class UserParam
{
	public string id;
	public string guid;
	public string token;
	public string name;
	public DateTime? birthday;
	public int character_id;
	public int atelier_level;
	public int atelier_exp;
	public DateTime? atelier_upgrade_time;
	public int atelier_upgrade_second;
	public int aether_level;
	public int dark_aether_level;
	public int stamina;
	public int max_stamina;
	public int stamina_time_second;
	public DateTime? stamina_time;
	public int gold;
	public int majin_point;
	public int magic_stone;
	public int majin_piece;
	public int aether;
	public int dark_aether;
	public int majins_count;
	public int majin_slot;
	public int majin_expand_slot;
	public int equips_count;
	public int equip_slot;
	public int equip_expand_slot;
	public int safe_lock;
	public int secret_question;
	public string secret_answer;
	public string inherit_code;
	public int tutorial_progress;
	public DateTime? aether_buff_time;
	public int aether_buff_second;
	public DateTime? login_bonus_time;
	public string invite_code;
	/// <summary>
	/// Reference-type arrays and nested objects can be null when absent, so readers must check them
	/// before iterating.
	/// </summary>
	public UserCharacterParam[] characters;
	public OtherUserParam[] friends;
	public OtherUserParam[] guests;
	public int presents;
	public int wait_approvals;
	public NewsParam[] news;
    public BannerParam bannerParam;

	/// <summary>
	/// Computed on every read, so there is no stored total to keep in sync; with majin_slot 50 and
	/// majin_expand_slot 10 it returns 60, and int addition wraps silently on overflow.
	/// </summary>
	public int max_majin_slot { get { return (this.majin_slot + this.majin_expand_slot); } }

	/// <summary>
	/// Same rule as max_majin_slot: equip_slot 100 plus equip_expand_slot 20 gives 120, recomputed
	/// on each access.
	/// </summary>
	public int max_equip_slot { get { return (this.equip_slot + this.equip_expand_slot); } }
}

/// <summary>
/// Compact majin summary for another player's character, with no instance id, owner or name, unlike
/// UserMajinParam.
/// </summary>
public class OtherUserMajinParam
{
	public int majin_id;
	public int level;
	public int exp;
	public int attack;
	public int limit_break;
}

/// <summary>
/// Another player's character refers to equipment only by integer ids, whereas UserCharacterParam
/// holds full UserEquipParam objects for the same six slots.
/// </summary>
public class OtherUserCharacterParam
{
	public int character_id;
	public int level;
	public int exp;
	public int hp;
	public int defense;
	public OtherUserMajinParam majin1;
	public OtherUserMajinParam majin2;
	public OtherUserMajinParam majin3;
	public int head_equip_id;
	public int face_equip_id;
	public int top_equip_id;
	public int bottom_equip_id;
	public int waist_equip_id;
	public int back_equip_id;
}

/// <summary>
/// Shared by UserParam.friends and guests, GetFriendsResponseParam and SearchUserResponseParam, so
/// a change to its fields affects every one of those lists.
/// </summary>
public class OtherUserParam
{
	public string user_id;
	public string name;
	public int last_character;
	public FriendStatus status;
	public OtherUserCharacterParam[] characters;
	public string room;
	public int quest_id;
	public DateTime? last_play_time;
}

/// <summary>
/// The local player's character, with three majin slots and six equipment slots held as full
/// objects; an empty slot is simply a null reference.
/// </summary>
public class UserCharacterParam
{
	public string user_id;
	public int character_id;
	public int level;
	public int exp;
	public int hp;
	public int defense;
	public UserMajinParam majin1;
	public UserMajinParam majin2;
	public UserMajinParam majin3;
	public UserEquipParam head_equip;
	public UserEquipParam face_equip;
	public UserEquipParam top_equip;
	public UserEquipParam bottom_equip;
	public UserEquipParam waist_equip;
	public UserEquipParam back_equip;
	public string name;
	public string description;
	public GenderType gender;
	/// <summary>
	/// current_level_exp and next_level_exp come as separate values; this class does not compute
	/// progress from exp.
	/// </summary>
	public int current_level_exp;
	public int next_level_exp;
}

public class UserMajinParam
{
	public string id;
	public string user_id;
	public int majin_id;
	public int level;
	public int exp;
	public int attack;
	public int limit_break;
	public int owner;
	public DateTime? created_at;
	public string name;
	public string description;
	public int attribute;
	public int type;
	public int rarity;
}

public class UserEquipParam
{
	public string id;
	public string user_id;
	public int equip_id;
	public int owner;
	public string name;
	public string description;
	public EquipType type;
	public int set_id;
	public int price;
}

public class UserMaterialParam
{
	public string user_id;
	public int material_id;
	public int number;
	public string name;
	public string description;
	public MaterialType type;
	public int rarity;
	public int upgraded_material_id;

	/// <summary>
	/// Maps the type enum to a display label by a switch; each listed case returns at once, so the
	/// order of cases does not matter.
	/// </summary>
	public string typeName
	{
		get
		{
			switch (this.type) {
			case MaterialType.FLOWER:	return "花";
			case MaterialType.FUR:		return "革";
			case MaterialType.METAL:	return "金属";
			case MaterialType.STONE:	return "石";
			case MaterialType.CLOTH:	return "布";
			// The EVENT label has an embedded newline, so it spans two lines wherever it is drawn.
			case MaterialType.EVENT:	return "イベント\nメダル";
			case MaterialType.KEY:		return "ジュエル";
			}
			// Reached for any type value without a case, including numbers cast into the enum that
			// match no member, so the getter never returns null.
			return "未設定";
		}
	}
}

public class UserQuestParam
{
	public string user_id;
	public int quest_id;
	public bool clear_flag;
	public bool mission1;
	public bool mission2;
	public bool mission3;
	public int dungeon_id;
	public int conditional;
	public string title;
	public string description;
	public int chapter;
	public int section;
	public int subsection;
	public int[] character_limit;
}

public class UserScenarioParam
{
	public string user_id;
	public int scenario_id;
	public bool read_flag;
	public int conditional;
	public string title;
	public string description;
	public int chapter;
	public int section;
	public int subsection;
}

/// <summary>
/// Item data whose numeric id also serves as its item type, read through itemType.
/// </summary>
public class UserItemParam {
	public int id;
	public string name;
	public string description;
	public int effect;
	public int price;
	public int number;

	/// <summary>
	/// A plain cast with no check: an id with no matching UserItemType member still yields that
	/// number as the enum, and GetFileName then falls into its default branch.
	/// </summary>
	public UserItemType itemType { get { return (UserItemType)this.id; } }

	/// <summary>
	/// Static lookup from item type to an icon resource name; the item_q_icon_* names go to the
	/// turbo items and the item_w_icon_* names to the search cloak items, and the result is not
	/// tied to any instance.
	/// </summary>
	public static string GetFileName (UserItemType id) {
		string fileName = string.Empty;
		switch (id) {

		case UserItemType.RARE_DROP_TURBO:
			fileName = "item_q_icon_01";
			break;
		case UserItemType.EXP_TURBO:
			fileName = "item_q_icon_02";
			break;
		case UserItemType.COIN_TURBO:
			fileName = "item_q_icon_03";
			break;
		case UserItemType.GENIE_POINT_TURBO:
			fileName = "item_q_icon_04";
			break;
		case UserItemType.ETHER_TURBO:
			fileName = "item_q_icon_05";
			break;
		case UserItemType.SEARCH_CLOAK_HEAD:
			fileName = "item_w_icon_01";
			break;
		case UserItemType.SEARCH_CLOAK_FACE:
			fileName = "item_w_icon_02";
			break;
		case UserItemType.SEARCH_CLOAK_TOP:
			fileName = "item_w_icon_03";
			break;
		case UserItemType.SEARCH_CLOAK_BOTTOM:
			fileName = "item_w_icon_04";
			break;
		case UserItemType.SEARCH_CLOAK_SET:
			fileName = "item_w_icon_05";
			break;
		case UserItemType.SEARCH_CLOAK_BACK:
			fileName = "item_w_icon_06";
			break;
		case UserItemType.EVENT_TURBO:
			fileName = "item_q_icon_06";
			break;
		// An unlisted type returns string.Empty after logging the value, so code that loads an
		// icon from this result has to cope with an empty name.
		default:
			fileName = string.Empty;
			Debug.Log("aaa" + id);
			break;
		}
		return fileName;
	}

}

/// <summary>
/// One genre number with its maps; GetMapsResponseParam returns an array of these, so maps are
/// reached genre first.
/// </summary>
public class MapGenreParam
{
	public int map_genre;
	public UserMapParam[] maps;
}

public class UserMapParam
{
	public string user_id;
	public int map_id;
	public bool clear_flag;
	public bool mission1;
	public bool mission2;
	public bool mission3;
	public int count;
}

/// <summary>
/// A single atelier facility; type selects what the extension methods below report, and
/// upgrade_time drives IsUpgrading.
/// </summary>
public class FacilityParam
{
	public string id;
	public string user_id;
	public FacilityType type;
	public int level;
	public DateTime? upgrade_time;
	public DateTime? action_time;
	public int upgrade_second;
	public int action_second;
	public int production;
	public int recipe_id;
	public int item_id;
}

/// <summary>
/// Extension methods let callers write facility.IsGenerator(); because each body reads thiz.type or
/// thiz.upgrade_time, calling one on a null reference throws NullReferenceException.
/// </summary>
public static class FacilityParamExtensions
{

	public static bool IsGenerator (this FacilityParam thiz) { return (thiz.type == FacilityType.GENERATOR); }
	public static bool IsAetherTank (this FacilityParam thiz) { return (thiz.type == FacilityType.AETHER_TANK); }
	public static bool IsDarkAetherTank (this FacilityParam thiz) { return (thiz.type == FacilityType.DARK_AETHER_TANK); }
	public static bool IsAetherGenerator (this FacilityParam thiz) { return (thiz.type == FacilityType.AETHER_GENERATOR); }
	public static bool IsDarkAetherGenerator (this FacilityParam thiz) { return (thiz.type == FacilityType.DARK_AETHER_GENERATOR); }
	/// <summary>
	/// True whenever upgrade_time has a value, even a time already passed, since the check never
	/// compares it with the clock; only a null upgrade_time means not upgrading.
	/// </summary>
	public static bool IsUpgrading (this FacilityParam thiz) { return (thiz.upgrade_time != null); }

}

/// <summary>
/// Repeats the atelier and currency fields found on UserParam and adds the facility list, so the
/// same values can arrive through either class.
/// </summary>
public class AtelierParam
{
	public string user_id;
	public int atelier_level;
	public int atelier_exp;
	public DateTime? atelier_upgrade_time;
	public int atelier_upgrade_second;
	public int aether_level;
	public int dark_aether_level;
	public int gold;
	public int majin_point;
	public int magic_stone;
	public int aether;
	public int dark_aether;
	public DateTime? aether_buff_time;
	public int aether_buff_second;
	public FacilityParam[] facilities;
}

public class RecipeMaterialParam
{
	public int material_kind;
	public int id;
	public string name;
	public string description;
	public int type;
	public int rarity;
	public int number;
	public int inventory;
}

public class EquipParam
{
	public int id;
	public string name;
	public string description;
	public int type;
	public int set_id;
	public int price;
}

/// <summary>
/// Recipe state entry; index and id are separate fields, and can_product is an enum rather than a
/// bool.
/// </summary>
public class RecipeParam
{
	public int index;
	public int id;
	public CanProductType can_product;
	public bool has;
	public bool is_new;
	public DateTime? created_at;

	/// <summary>
	/// Protected, so only RecipeParam and derived classes can call it; it copies all six fields,
	/// and since each is a value type or nullable struct, the two objects share nothing afterwards.
	/// A null rParam throws on the first read.
	/// </summary>
	protected void copy (RecipeParam rParam)
	{
		this.index = rParam.index;
		this.id = rParam.id;
		this.can_product = rParam.can_product;
		this.is_new = rParam.is_new;
		this.has = rParam.has;
		this.created_at = rParam.created_at;
	}
}

public class MagicStoneHistoryParam
{
	public string id;
	public string user_id;
	public int type;
	public int value;
	public int number;
	public bool is_free;
	public DateTime? date;
}

/// <summary>
/// マスターデータの動的連結に使用するモデル.
/// </summary>
public class GenieMasterInfomation : MstMajin
{
	/// <summary>
	/// 売値.
	/// </summary>
	public	int	sellingPrice;
	/// <summary>
	/// テクスチャ名.
	/// </summary>
 	public	string	texName;
	/// <summary>
	/// スキル名.
	/// </summary>
	public	string	skillName;
}

public class MaterialPageParam {
	public UserMaterialParam[] materials;
}

public class SendSerialCodeResponseParam {
	public CodeType code_type;
}

public class GetRecipesResponseParam
{
	public RecipeParam[] recipes;
}

public class GetCharactersResponseParam
{
	public UserCharacterParam[] characters;
}

public class GetEquipsResponseParam
{
	public UserEquipParam[] equips;
}

public class GetMajinsResponseParam
{
	public UserMajinParam[] majins;
}

public class GetQuestsResponseParam
{
	public UserQuestParam[] quests;
}

public class GetScenariosResponseParam
{
	public UserScenarioParam[] scenarios;
}

public class GetItemsResponseParam {
	public UserItemParam[] items;
}

public class GetMapsResponseParam
{
	public MapGenreParam[] map_info;
}

public class GetHelpMasterParam
{
	public MstHelp[] help_data;
}

/// <summary>
/// Stone history with the current charged and free stone counts kept apart, as in
/// GetRepaymentResponseParam.
/// </summary>
public class GetStoneHistoriesResponseParam {
	public MagicStoneHistoryParam[] histories;
	public int charged_stone;
	public int free_stone;
}

public class GetRepaymentResponseParam {
	public int repayment;
	public int charged_stone;
	public int free_stone;
}

public class EventQuestDataParam {
	public int id;
	public int event_id;
	public int rank;
	public bool cleared;
	public bool mission1;
	public bool mission2;
	public bool mission3;
}

/// <summary>
/// An event with its quests, an end time given both as a nullable DateTime and as a second count,
/// and a get_time that GetEventQuestsResponseParam also carries at the top level.
/// </summary>
public class EventQuestParam {
	public int id;
	public string name;
	public string description;
	public int type;
	public int quest_genre;
	public DateTime? end_time;
	public int end_time_second;
	public EventQuestDataParam[] quests;
	public bool cleared;
	public string banner;
	public DateTime? get_time;
}

public class GetEventQuestsResponseParam {
	public EventQuestParam[] events;
	public DateTime? get_time;
}

/// <summary>
/// Values for starting a play session: per-category limits and rates, the resulting stamina and
/// timer, a map number and starting items as id and count pairs.
/// </summary>
public class StartGameResponseParam
{
	public string game_id;
	public int gold_limit;
	public int majin_point_limit;
	public int normal_drop_limit;
	public int rare_drop_limit;
	public int gold_rate;
	public int majin_point_rate;
	public int normal_drop_rate;
	public int rare_drop_rate;
	public int stamina;
	public DateTime? stamina_time;
	public int stamina_time_second;
	public int map_number;
	public InventoryParam[] items;
}

public class CancelProductionResponseParam
{
	public bool succeeded;
}

/// <summary>
/// Generic id and count pair reused for materials, maps, recipes and items, so the meaning of id
/// depends on the array that holds it.
/// </summary>
public class InventoryParam
{
	public int id;
	public int number;
}

/// <summary>
/// Player values after a game ends, including the updated character, so one response can both
/// report rewards and refresh state.
/// </summary>
public class EndGameUserParam
{
	public string id;
	public int stamina;
	public int max_stamina;
	public DateTime? stamina_time;
	public int stamina_time_second;
	public int gold;
	public int majin_point;
	public int magic_stone;
	public InventoryParam[] materials;
	public InventoryParam[] maps;
	public InventoryParam[] recipes;
	public int[] missions;
	public UserCharacterParam character;
}

/// <summary>
/// Rewards earned by one game, the updated user in user, and content unlocked by it in the open_*
/// arrays; any array may be null when nothing applies.
/// </summary>
public class EndGameResponseParam
{
	public int quest_id;
	public int exp;
	public int gold;
	public int majin_point;
	public int magic_stone;
	public InventoryParam[] materials;
	public InventoryParam[] maps;
	public InventoryParam[] recipes;
	public int[] achievements;
	public bool init_cleared;
	public int story_clear_reward;
	public int chapter_clear_reward;
	public EndGameUserParam user;
	public int[] open_characters;
	public UserQuestParam[] open_quests;
	public UserScenarioParam[] open_scenarios;
}

public class ContinueGameResponseParam
{
	public int magic_stone;
}

public class RecoverStaminaResponseParam
{
	public int stamina;
	public int magic_stone;
}

public class UpdateCharacterResponseParam
{
	public bool succeeded;
}

public class UpdateCharacterMajinResponseParam
{
	public bool succeeded;
}

public class UpdateCharacterEquipResponseParam
{
	public bool succeeded;
}

/// <summary>
/// Selling a majin returns gold, mp, the pieces gained and the new total, so the client can set
/// totals directly without adding.
/// </summary>
public class SellMajinResponseParam
{
	public int gold;
	public int mp;
	public int get_pieces;
	public int now_pieces;
}

public class UpgradeMajinResponseParam
{
	public UserMajinParam majin;
	public int now_pieces;
}
	
/// <summary>
/// Gacha results come as master entries of type MstMajin rather than owned UserMajinParam
/// instances, together with the remaining stone count.
/// </summary>
public class GachaMajinResponseParam
{
	public MstMajin[] majins;
	public int magic_stone;
}

public class MstMajinGacha
{
	public int majin_id;
	public int rate;
}

public class GetGachaTableResponseParam
{
	public int[] majin_ids;
}

/// <summary>
/// Six separate rate fields rather than an array, so code that reads them has to name each one.
/// </summary>
public class GetGachaRateResponseParam
{
	public int rate1;
	public int rate2;
	public int rate3;
	public int rate4;
	public int rate5;
	public int rate6;
	public string[] banner;
	public string[] new_banner;
}

public class SellEquipResponseParam
{
	public int gold;
	public int total_price;
}

/// <summary>
/// Collection result with the amount collected, new aether totals and the time of collection.
/// </summary>
public class CollectAetherResponseParam
{
	public int number;
	public int aether;
	public int dark_aether;
	public DateTime? collect_time;
}

/// <summary>
/// Starting production returns the cost, completion time, all affected currency totals and the
/// updated material list in one payload.
/// </summary>
public class StartProductionResponseParam
{
	public int product_cost;
	public DateTime? complete_time;
	public int aether;
	public int dark_aether;
	public int gold;
	public UserMaterialParam[] materials;
	public int magic_stone;
	public int item_number;
}
	
public class EndProductionResponseParam
{
	public UserEquipParam item;
	public int magic_stone;
	public UserQuestParam[] open_quests;
	public UserScenarioParam[] open_scenarios;
}

/// <summary>
/// Inherits every FacilityParam field, so it can be passed wherever a FacilityParam is expected,
/// including to the extension methods above.
/// </summary>
public class EndUpgradeFacilityResponseParam : FacilityParam
{
	public int magic_stone;
}

public class StartUpgradeAtelierResponseParam
{
	public int upgrade_cost;
	public DateTime? complete_time;
	public int gold;
	public int material_number;
}

public class StartUpgradeFacilityResponseParam
{
	public int upgrade_cost;
	public DateTime? complete_time;
	public int gold;
}

/// <summary>
/// Reading a scenario may change stones, slots, stamina and unlocked content together, so all of
/// them arrive in one response.
/// </summary>
public class CompleteScenarioResponseParam
{
	public UserScenarioParam read_scenario;
	public int magic_stone;
	public int majin_slot;
	public int majin_count;
	public int stamina;
	public int max_stamina;
	public DateTime? stamina_time;
	public int stamina_time_second;
	public int clear_reward;
	public int story_clear_reward;
	public int chapter_clear_reward;
	public int[] open_characters;
	public UserQuestParam[] open_quests;
	public UserScenarioParam[] open_scenarios;
}

public class ExpandSlotResponseParam
{
	public int magic_stone;
	public int majin_expand_slot;
	public int equip_expand_slot;
}

/// <summary>
/// A purchase returns the updated item list plus the total price and remaining stones.
/// </summary>
public class PurchaseItemResponseParam
{
	public UserItemParam[] items;
	public int total_price;
	public int magic_stone;
}

public class UseItemResponseParam
{
	public DateTime? aether_buff_time;
	public int aether_buff_second;
	public InventoryParam item;
}

public class GetPayItemsResponseParam
{
	public int monthly_charge;
	public MstMagicStone[] pay_items;
	public MstPayLimit[] pay_limits;
}
	
public class PaymentResponseParam
{
	public int number;
	public int magic_stone;
	public int monthly_charge;
}

/// <summary>
/// News entries can each carry a banner whose sceneName picks the menu to open.
/// </summary>
public class NewsParam
{
	public int id;
	public string title;
	public DateTime? date;
	public string content;
    public BannerParam bannerParam;
}
	
public class GetNewsResponseParam
{
	public NewsParam[] news;
}

public class BannerParam
{
    public string banner;
    public int action;
    public int argument;
    public DateTime? eventPeriod;

    /// <summary>
    /// Casts the integer action to BannerActionType and picks a scene name; any value without a
    /// case, unknown numbers included, gives "HomeMenu". For example, an action equal to
    /// BannerActionType.GACHA yields "GachaTopMenu". It is recomputed on every read, and argument
    /// is not used here.
    /// </summary>
    public string sceneName {
        get {
            string sn = string.Empty;
            switch((BannerActionType)this.action) {
                case BannerActionType.EVENT_QUEST:
                    sn = "DungeonDifficultyMenu";
                    break;
                case BannerActionType.GACHA:
                    sn = "GachaTopMenu";
                    break;
                case BannerActionType.SHOP:
                    sn = "ShopMenu";
                    break;
                case BannerActionType.FACTORY:
                    sn = "FactoryMenu";
                    break;
                default:
                    sn = "HomeMenu";
                    break;
            }
            return sn;
        }
    }
}

/// <summary>
/// Present entry; argument, argument2 and description are all integers, and the three nullable
/// timestamps can each be absent.
/// </summary>
public class PresentParam
{
	public string id;
	public string user_id;
	public PresentType type;
	public int argument;
	public int argument2;
	public int description;
	public DateTime? created_at;
    public DateTime? updated_at;
    public DateTime? deleted_at;
    public string name;
    public DateTime? date;

    /// <summary>
    /// Needed because another constructor is declared; without it, the compiler would provide no
    /// parameterless constructor and new PresentParam() would fail to compile.
    /// </summary>
    public PresentParam() {
    }

    //デバッグ用やで
    public PresentParam(string name, PresentType t){
        // Only name and type are set; every other field keeps its default, null for strings and
        // timestamps and 0 for integers.
        this.name = name;
        this.type = t;
    }

    /// <summary>
    /// Builds a new array of 15 presents on each call, three magic stone, three majin, three item
    /// and six material entries, so callers may change the result without affecting later calls.
    /// </summary>
    public static PresentParam[] getDummyData(){
        PresentParam[] pa = new PresentParam[] {
                new PresentParam("石1",PresentType.MAGIC_STONE),
                new PresentParam("まじんA", PresentType.MAJIN),
                new PresentParam("アイテム",PresentType.ITEM),
                new PresentParam("素材A", PresentType.MATERIAL),
                new PresentParam("素材B",PresentType.MATERIAL),
                new PresentParam("石2",PresentType.MAGIC_STONE),
                new PresentParam("まじんB", PresentType.MAJIN),
                new PresentParam("アイテムdd",PresentType.ITEM),
                new PresentParam("素材As", PresentType.MATERIAL),
                new PresentParam("素材Bs",PresentType.MATERIAL),
                new PresentParam("石3",PresentType.MAGIC_STONE),
                new PresentParam("まじんC", PresentType.MAJIN),
                new PresentParam("アイテムdsad",PresentType.ITEM),
                new PresentParam("素材Aa", PresentType.MATERIAL),
                new PresentParam("素材Ba",PresentType.MATERIAL),
        };
        return pa;
    }
}

public class GetPresentsResponseParam
{
	public PresentParam[] presents;
}

/// <summary>
/// Receiving returns both the presents received and the remaining list, plus new currency totals,
/// counts and items.
/// </summary>
public class ReceivePresentResponseParam
{
	public PresentParam[] received_presents;
	public PresentParam[] presents;
	public int gold;
	public int majin_point;
	public int magic_stone;
	public int majin_count;
	public int equip_count;
	public InventoryParam[] items;
}

public class GetFriendsResponseParam
{
	public OtherUserParam[] friends;
}

/// <summary>
/// Unlike most timestamps in this file, updated_at is a string, so code comparing times has to
/// parse it.
/// </summary>
public class FriendParam
{
	public string user_id;
	public string friend_user_id;
	public FriendStatus status;
	public string updated_at;
}

/// <summary>
/// The request result holds an array of FriendParam, while approval returns a single FriendParam
/// and rejection an array under friends.
/// </summary>
public class RequestFriendResponseParam
{
	public FriendParam[] friend;
}

public class ResponseApproveFriendRequestParam
{
	public FriendParam friend;
}

public class ResponseRejectFriendRequestParam
{
	public FriendParam[] friends;
}

public class CancelFriendResponseParam
{
	public bool succeeded;
}

public class SearchUserResponseParam
{
	public OtherUserParam[] user;
}

public class HintRecipeResponseParam
{
	public int[] recipe_ids;
}

/// <summary>
/// The field named pay_items here holds MstMajin master entries, and in GetEquipPediaResponseParam
/// it holds MstEquip entries.
/// </summary>
public class GetMajinPediaResponseParam
{
	public MstMajin[] pay_items;
}

public class GetEquipPediaResponseParam
{
	public MstEquip[] pay_items;
}

public class OpenStoryResponseParam
{
	public bool succeeded;
	public UserQuestParam[] open_quests;		// 開いたクエスト（AdventurePartMenu が StoryClearPopUp に渡す）
	public UserScenarioParam[] open_scenarios;	// 開いたシナリオ
}

public class DbgRecoverStaminaResponseParam
{
	public int stamina;
}

public class UserRoomUserParam
{
	public string user_id;
	public string name;
	public FriendStatus status;
}

/// <summary>
/// A room entry pairing quest progress flags with the user who owns it, given as a
/// UserRoomUserParam.
/// </summary>
public class UserRoomParam
{
	public string user_id;
	public int quest_id;
	public string room;
	public DateTime? created_at;
	public bool clear_flag;
	public bool mission1;
	public bool mission2;
	public bool mission3;
	public int count;
	public UserRoomUserParam user;
}
	
public class GetRoomsResponseParam
{
	public UserRoomParam[] rooms;
}

public class SetUserNameResponseParam
{
	public bool succeeded;
}

public class DoTutotialResponseParam
{
	public int tutorial_progress;
}

public class VersionInfoParam
{
	public int id;
	public string name;
	public int status;
	public string parameter;
}

public class LoginBonusParam
{
	public int type;
	public int argument;
	public string name;
	public string campaignName;
}
	
/// <summary>
/// The login bonus result carries the weekly bonus list and campaign bonus list as separate arrays,
/// plus a single type, argument and name for the day's own bonus.
/// </summary>
public class ReceiveLoginBonusResponseParam
{
	public LoginBonusParam[] weekBonus;
	public int round;
	public int day;
	public int type;
	public int argument;
	public string name;
	public DateTime? date;
	public LoginBonusParam[] campaignBonus;
}

/// <summary>
/// Returns the user_id and guid pair that identifies the account after a transfer.
/// </summary>
public class TransferDataResponseParam
{
	public string user_id;
	public string guid;
}
	
public class PushLogResponseParam
{
	public bool succeeded;
}
