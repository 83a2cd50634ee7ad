/*
 * Plain data classes, one per master table, whose public fields are filled when MasterDataModel
 * deserializes a table's JSON into MasterData<T> and reads its data array. MasterParam carries one
 * table's JSON text together with the hash it is checked against, and it is also the form in which
 * a table is saved locally. MasterDataModel stores most rows by id, some by level or rarity, and a
 * few under a "type-level" or "character-level" string key. The Help and News classes describe
 * page content and are not among the tables MasterDataModel loads.
 */
using System;
using UnityEngine;

	/// <summary>
	/// Rows are stored under the string key "type-level". GetMstAetherGenerator picks the type from
	/// its isDark flag, so a lookup succeeds only for rows carrying exactly those type values.
	/// </summary>
	public class MstAetherGenerator {
		public int type;
		public int level;
		public int product;
		public int volume;
		public int upgrade_gold;
		public int upgrade_cost;
	}

	/// <summary>
	/// Keyed the same way as MstAetherGenerator, by "type-level", with GetMstAetherTank picking the
	/// type from its isDark flag.
	/// </summary>
	public class MstAetherTank {
		public int type;
		public int level;
		public int volume;
		public int upgrade_gold;
		public int upgrade_cost;
	}

	/// <summary>
	/// Loaded into a plain file-to-version map, so only file and version are kept from each row; a
	/// repeated file keeps the version from its last row.
	/// </summary>
	public class MstAsset {
		public string file;
		public int version;
	}

	/// <summary>
	/// Stored by level, so each level should appear once; if a level repeats, the last row wins.
	/// </summary>
	public class MstAtelier {
		public int level;
		public int generators_number;
		public int aether_tank_level;
		public int dark_aether_tank_level;
		public int aether_generators_number;
		public int aether_generators_level;
		public int dark_aether_generators_number;
		public int dark_aether_generators_level;
		public int upgrade_gold;
		public int upgrade_cost;
		public int upgrade_material_id;
		public int upgrade_material_number;
	}

	public class MstCharacter {
		public int id;
		public string name;
		public string description;
		public GenderType gender;
		public int attack_min;
		public int attack_max;
		public int defense_min;
		public int defense_max;
		public int hammer_rate;
		public int sword_rate;
		public int axe_rate;
		public int knuckle_rate;
		public int bow_rate;
		public int gun_rate;
	}

    /// <summary>
    /// Stored under "character_id-level". need_exp is also the value that
    /// GetMstCharacterGrowthFromLevel compares a character's experience against.
    /// </summary>
    public class MstCharacterGrowth {
		public int character_id;
		public int level;
		public int hp;
		public int defense;
		public int need_exp;
	}

    public class MstDungeonDropItem {
		public PresentType type;
		public int id;
	}

    public class MstDungeon {
		public int id;
		public int type;
		public string name;
		public int need_stamina;
		public int difficulty;
		public int recommended_level;
		public int exp;
		public MstDungeonDropItem[] normal_drops;
		public MstDungeonDropItem[] rare_drops;
		public MstDungeonDropItem[] clear_items;
		public MstDungeonDropItem[] init_clear_items;
		public int mission_type1;
		public int mission_parameter1;
		public int mission_reward1;
		public int mission_type2;
		public int mission_parameter2;
		public int mission_reward2;
		public int mission_type3;
		public int mission_parameter3;
		public int mission_reward3;
		public int map_theme;
		public int clear_condition;
        public bool is_boss;
		public int dresscode_type;
		public int dresscode_parameter;

		// イベントクエストの種類（1～6 は曜日）
		public enum EventType { guerrilla = 7, limitTime = 8 }
    }

    public class MstEquip
    {
        public int id;
        public string name;
        public string description;
        public int type;
        public int equipable_type;
		public int set_id;
        public int price;
    }

    public class MstEquipSet
    {
        public int id;
        public string name;
        public int type;
    }

    public class MstEventQuest {
		public int id;
		public int event_id;
		public int rank;
		public int type;
		public QuestGenre quest_genre;
		public DateTime? start_time;
		public DateTime? end_time;
		public string description;
	}

    public class MstHelp
    {
        public int id;
        public int type;
        public string title;
        public string content;
        public int version;

        // ヘルプの種類
        public enum HelpID { Help = 1, GetUserInformation = 2 }
    }

	public class MstItem {
		public int id;
		public string name;
		public string description;
		public int price;
		public string message;
		public int use_type;
		public bool for_sale;
	}

    public class MstMagicStone
    {
        public int id;
        public int media_type;
        public int price;        
        public int number;
        public string product_id;
    }

    public class MstMajin
    {
        public int id;
        public string name;
        public string description;
        public int type;
        public int attribute;
        public int rarity;
        public int attack;
        public int attack_limit1;
        public int attack_limit2;
        public int attack_limit3;
        public int attack_limit4;
        public int attack_limit5;
        public int attack_limit6;
        public string skill_name;
        public string skill_description;
        public string skill_motion;
        public string message;
        public string illustrator;
    }

    /// <summary>
    /// Stored by level; GetMstMajinGrowth returns null for any level missing from the table.
    /// </summary>
    public class MstMajinGrowth
    {
        public int level;
        public int need_gold;
        public int need_majin_point;
    }

    /// <summary>
    /// Stored by rarity, one row per rarity value; a repeated rarity keeps the last row.
    /// </summary>
    public class MstMajinLimitLevel
    {
        public int rarity;
        public int limit_level1;
        public int limit_level2;
        public int limit_level3;
        public int limit_level4;
        public int limit_level5;
        public int limit_level6;
        public int need_piece1;
        public int need_piece2;
        public int need_piece3;
        public int need_piece4;
        public int need_piece5;
        public int need_piece6;
        public int base_gold;
        public int base_mp;
        public int sell_piece;
    }

	public class MstMap {
		public int id;
		public string name;
		public QuestGenre quest_genre;
		public int count;
		public int map_genre;
		public int genre_order;
    }

    public class MstMapGenre {
		public int id;
		public string name;
		public QuestGenre quest_genre;
		public int need_stamina;
	}

    public class MstMaterial {
		public int id;
		public string name;
		public string description;
		public int type;
		public int rarity;
        public int upgraded_material_id;
        public string file;
	}

    public class MstPayLimit
    {
        public int id;
        public int age;
        public int monthly_limit;

        //専用
        public string ageStr;

        /// <summary>
        /// Declaring the three-argument constructor removes the implicit parameterless one, so this
        /// empty constructor keeps creation without arguments possible.
        /// </summary>
        public MstPayLimit()
        {

        }

        public MstPayLimit(int _id, int _monthly_limit, string _ageStr)
        {
            this.id = _id;
            this.monthly_limit = _monthly_limit;
            this.ageStr = _ageStr;
        }


        /// <summary>
        /// Builds the list in code rather than from server data, as a new array of new objects on
        /// each call, so a caller's changes do not affect later calls. age is left at 0 in every
        /// entry; only id, monthly_limit and the display text are set.
        /// </summary>
        public static MstPayLimit[] getAgeList()
        {
            MstPayLimit[] ary = new MstPayLimit[3];
            ary[0] = new MstPayLimit(1, 5000, "16歳未満");
            ary[1] = new MstPayLimit(2, 10000, "16歳～19歳");
            ary[2] = new MstPayLimit(3, -1, "20歳以上");
            return ary;
        }
    }

    public class MstQuest {
		public int id;
		public string title;
		public string description;
        public int chapter;
		public int section;
		public int subsection;
		public int[] character_limit;
        /// <summary>
        /// Initialized to false, so a row that never sets it reads false.
        /// </summary>
        public bool single_only = false;
		public int main_character;
	}

	public class MstRecipeMaterial {
        public int type;
		public int id;
		public int number;
	}

    /// <summary>
    /// GetMstRecipe returns a new MstRecipe for an unknown id, so an instance with id 0 and null
    /// materials and items can reach callers.
    /// </summary>
    public class MstRecipe
    {
        public int id;
        public string name;
        public string hint;
        public MstRecipeMaterial[] materials;
        public int aether_number;
		public int dark_aether_number;
        public int gold;
        public int cost;
        public int[] items;
        public int mannequin;
    }

	public class MstScenario {
		public int id;
		public string title;
		public string description;
		public int chapter;
		public int section;
		public int subsection;
		public int main_character;
		public VoiceStatus full_voice;
	}

	public class MstStory {
		public int id;
		public string name;
		public int reward;
	}

    public class HelpData
    {
        public HelpPageData[] help;
    }

    public class HelpPageData
    {
        public string header;
        public HelpLabel[] label;
    }

    public class HelpLabel
    {
        public string text;
        public string[] arg;
        public string image;
        public bool separator;
        public string mail;
    }

    public class NewsData
    {
        public string title;
        public NewsLabel[] label;
    }

    public class NewsLabel
    {
        public string text;
        public string image;
    }

    // master data ////////////////////////////////////////////////////////////

    public class MasterData<T>
    {
        /// <summary>
        /// Rows of one table. The JSON must be an object whose data member holds the array of rows.
        /// </summary>
        public T[] data;
    }

    /// <summary>
    /// The unit the server sends for each table. After verification it is also written to local
    /// storage under the table's name.
    /// </summary>
    public class MasterParam
    {
        /// <summary>
        /// Null in a response means the table must be read from the locally saved copy instead.
        /// </summary>
        public string json;

        /// <summary>
        /// Lower-case hexadecimal MD5 of the UTF-8 bytes of json. A saved copy is used only if its
        /// hash equals the hash in the current response.
        /// </summary>
        public string hash;
    }
