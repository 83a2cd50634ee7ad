/*
 * Holds every master table in memory as dictionaries and answers lookups from the rest of the
 * client. Load runs as a coroutine. It reads the locally saved master version, sends it with the
 * master request, and passes each table through createMasterData, parseMasterData and
 * tryParseMasterData, which verify an MD5 hash, deserialize the rows and rebuild one dictionary. A
 * table whose JSON is absent from the response is read from the copy saved on an earlier run.
 * Tables that fail verification are requested once more before the resulting version is saved. The
 * Get methods do not change the tables, and before Load has filled them they find nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

/** キーデータ */
public class KeyData {
    public string key;
}

/** ユーザーデータ */
public class UserData {
    public string guid;
}

/**
 * マスタデータを管理するクラス
 */
public class MasterDataModel : APIBase {

    /// <summary>
    /// Name under which the master version is stored through LoadData and SaveData. Table copies
    /// are stored under their own table names, so no table may use this name.
    /// </summary>
    private const string MASTER_INFO_FILENAME = "master_info";

    /** 唯一のインスタンス */
    public static MasterDataModel Instance { get; private set; }

    /// <summary>マスタデータのバージョン</summary>
    public int Version { get; private set; }
    /// <summary>アセットのマスタ</summary>
    private Dictionary<string, int> mst_asset = new Dictionary<string, int>();
    /// <summary>エーテル発生器のマスタ</summary>
    private Dictionary<string, MstAetherGenerator> mst_aether_generator = new Dictionary<string, MstAetherGenerator>();
    /// <summary>エーテル貯蓄器のマスタ</summary>
    private Dictionary<string, MstAetherTank> mst_aether_tank = new Dictionary<string, MstAetherTank>();
    /// <summary>アトリエのマスタ</summary>
    private Dictionary<int, MstAtelier> mst_atelier = new Dictionary<int, MstAtelier>();
    /// <summary>キャラクターのマスタ</summary>
    private Dictionary<int, MstCharacter> mst_character = new Dictionary<int, MstCharacter>();
    /// <summary>キャラクターの成長パラメーターのマスタ</summary>
    private Dictionary<string, MstCharacterGrowth> mst_character_growth = new Dictionary<string, MstCharacterGrowth>();
    /// <summary>ダンジョンのマスタ</summary>
    private Dictionary<int, MstDungeon> mst_dungeon = new Dictionary<int, MstDungeon>();
    /// <summary>イベントクエストのマスタ</summary>
    private Dictionary<int, MstEventQuest> mst_event_auest = new Dictionary<int, MstEventQuest>();
    /// <summary>装備のマスタ</summary>
    private Dictionary<int, MstEquip> mst_equip = new Dictionary<int, MstEquip>();
    /// <summary>装備セットのマスタ</summary>
    private Dictionary<int, MstEquipSet> mst_equip_set = new Dictionary<int, MstEquipSet>();
    /// <summary>アイテムのマスタ</summary>
    private Dictionary<int, MstItem> mst_item = new Dictionary<int, MstItem>();
    /// <summary>魔神のマスタ</summary>
    private Dictionary<int, MstMajin> mst_majin = new Dictionary<int, MstMajin>();
    /// <summary>魔神の成長パラメーターのマスタ</summary>
    private Dictionary<int, MstMajinGrowth> mst_majin_growth = new Dictionary<int, MstMajinGrowth>();
    /// <summary>魔神の進化パラメーターのマスタ</summary>
    private Dictionary<int, MstMajinLimitLevel> mst_majin_limit_level = new Dictionary<int, MstMajinLimitLevel>();
    /// <summary>マップのマスタ</summary>
    private Dictionary<int, MstMap> mst_map = new Dictionary<int, MstMap>();
    /// <summary>マップジャンルのマスタ</summary>
    private Dictionary<int, MstMapGenre> mst_map_genre = new Dictionary<int, MstMapGenre>();
    /// <summary>素材のマスタ</summary>
    private Dictionary<int, MstMaterial> mst_material = new Dictionary<int, MstMaterial>();
    /// <summary>クエストのマスタ</summary>
    private Dictionary<int, MstQuest> mst_quest = new Dictionary<int, MstQuest>();
    /// <summary>レシピのマスタ</summary>
    private Dictionary<int, MstRecipe> mst_recipe = new Dictionary<int, MstRecipe>();
    /// <summary>シナリオのマスタ</summary>
    private Dictionary<int, MstScenario> mst_scenario = new Dictionary<int, MstScenario>();
    /// <summary>ストーリーのマスタ</summary>
    private Dictionary<int, MstStory> mst_story = new Dictionary<int, MstStory>();

    /// <summary>
    /// The first constructed instance becomes Instance. Any later instance is still built with
    /// empty tables but is not registered, so code going through Instance keeps using the first
    /// one.
    /// </summary>
    public MasterDataModel() {
        if (Instance != null) {
            return;
        }
        Instance = this;
    }

    /// <summary>
    /// アセットの情報を取得する
    /// </summary>
    public int GetAssetVersion(string name) {
        // Returns 0 both for a missing file name and for a file stored with version 0, so callers
        // cannot tell the two apart.
        int result = 0;
        if (!this.mst_asset.TryGetValue(name, out result)) {
            return 0;
        }
        return result;
    }

    /// <summary>
    /// エーテル掘削機のデータを取得する
    /// </summary>
    public MstAetherGenerator GetMstAetherGenerator(bool isDark, int level) {
        MstAetherGenerator result = null;
        // The key mirrors the one built at load time with toKey(obj.type, obj.level). For example,
        // isDark false with level 3 looks up "4-3", so a row is found only if its type field holds
        // exactly that value.
        int type = isDark ? 5 : 4;
        if (!this.mst_aether_generator.TryGetValue(toKey(type, level), out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// エーテル貯蓄槽のデータを取得する
    /// </summary>
    public MstAetherTank GetMstAetherTank(bool isDark, int level) {
        MstAetherTank result = null;
        // Same lookup as the generator, with isDark choosing type 3 and otherwise 2. For example,
        // isDark true with level 1 gives the key "3-1".
        int type = isDark ? 3 : 2;
        if (!this.mst_aether_tank.TryGetValue(toKey(type, level), out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// アトリエのデータを取得する
    /// </summary>
    public MstAtelier GetMstAtelier(int level) {
        MstAtelier result = null;
        if (!this.mst_atelier.TryGetValue(level, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// キャラクターのデータを取得する
    /// </summary>
    public MstCharacter GetMstCharacter(int character_id) {
        MstCharacter result = null;
        if (!this.mst_character.TryGetValue(character_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// キャラクターの成長パラメーターのデータを取得する
    /// </summary>
    public MstCharacterGrowth GetMstCharacterGrowth(int character_id, int level) {
        MstCharacterGrowth result = null;
        // The key is "character_id-level"; for example, character 12 at level 5 is looked up as
        // "12-5".
        if (!this.mst_character_growth.TryGetValue(toKey(character_id, level), out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// キャラクターの成長パラメーターのデータを取得する
    /// </summary>
    /// <remarks>
    /// 与えられた獲得経験値以下の中でもっとも大きい必要経験値のものを返す
    /// </remarks>
    public MstCharacterGrowth GetMstCharacterGrowthFromLevel(int character_id, int exp) {
        // Scans every growth row of every character, because only the experience is known and not
        // the level, so the cost grows with the total row count. Rows for other characters and
        // rows needing more than exp are skipped, and among the rest the largest need_exp wins.
        // Example: with rows needing 0, 100 and 250, exp 180 gives the 100 row and exp 250 gives
        // the 250 row, since equality qualifies. If no row qualifies, result stays null. Ties on
        // need_exp keep the row met first.
        MstCharacterGrowth result = null;
        foreach (MstCharacterGrowth growth in this.mst_character_growth.Values) {
            if (growth.character_id != character_id || growth.need_exp > exp) {
                continue;
            }
            if (result == null || result.need_exp < growth.need_exp) {
                result = growth;
            }
        }
        return result;
    }

    /// <summary>
    /// ダンジョンのデータを取得する
    /// </summary>
    public MstDungeon GetMstDungeon(int dungeon_id) {
        MstDungeon result = null;
        if (!this.mst_dungeon.TryGetValue(dungeon_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// イベントクエストのデータを取得する
    /// </summary>
    public MstEventQuest GetMstEventQuest(int event_id) {
        MstEventQuest result = null;
        if (!this.mst_event_auest.TryGetValue(event_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// 装備のデータを取得する
    /// </summary>
    public MstEquip GetMstEquip(int equip_id) {
        MstEquip result = null;
        if (!this.mst_equip.TryGetValue(equip_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// 装備セットのデータを取得する
    /// </summary>
    public MstEquipSet GetMstEquipSet(int equip_set_id) {
        MstEquipSet result = null;
        if (!this.mst_equip_set.TryGetValue(equip_set_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// アイテムのデータを取得する
    /// </summary>
    public MstItem GetMstItem(int item_id) {
        MstItem result = null;
        if (!this.mst_item.TryGetValue(item_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// 魔神のデータを取得する
    /// </summary>
    public MstMajin GetMstMajin(int majin_id) {
        MstMajin result = null;
        if (!this.mst_majin.TryGetValue(majin_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// 魔神の成長パラメーターのデータを取得する
    /// </summary>
    public MstMajinGrowth GetMstMajinGrowth(int level) {
        MstMajinGrowth result = null;
        if (!this.mst_majin_growth.TryGetValue(level, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// 魔神の進化パラメーターのデータを取得する
    /// </summary>
    public MstMajinLimitLevel GetMstMajinLimitLevel(int rarity) {
        MstMajinLimitLevel result = null;
        if (!this.mst_majin_limit_level.TryGetValue(rarity, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// マップのデータを取得する
    /// </summary>
    public MstMap GetMstMap(int map_id) {
        MstMap result = null;
        if (!this.mst_map.TryGetValue(map_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// マップジャンルのデータを取得する
    /// </summary>
    public MstMapGenre GetMstMapGenre(int map_genre_id) {
        MstMapGenre result = null;
        if (!this.mst_map_genre.TryGetValue(map_genre_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// 素材のデータを取得する
    /// </summary>
    public MstMaterial GetMstMaterial(int material_id) {
        MstMaterial result = null;
        if (!this.mst_material.TryGetValue(material_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// クエストのデータを取得する
    /// </summary>
    public MstQuest GetMstQuest(int quest_id) {
        MstQuest result = null;
        if (!this.mst_quest.TryGetValue(quest_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// レシピの情報を取得する
    /// </summary>
    /// <param name="recipe_id">レシピ id</param>
    public MstRecipe GetMstRecipe(int recipe_id) {
        MstRecipe result = null;
        if (!this.mst_recipe.TryGetValue(recipe_id, out result)) {
            // Unlike the other lookups, a missing id yields a new, empty MstRecipe instead of
            // null. Its numbers are 0 and name, hint, materials and items are null, so callers
            // must still check those arrays before iterating.
            return new MstRecipe();
        }
        return result;
    }

    /// <summary>
    /// シナリオのデータを取得する
    /// </summary>
    public MstScenario GetMstScenario(int scenario_id) {
        MstScenario result = null;
        if (!this.mst_scenario.TryGetValue(scenario_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// ストーリーのデータを取得する
    /// </summary>
    public MstStory GetMstStory(int story_id) {
        MstStory result = null;
        if (!this.mst_story.TryGetValue(story_id, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// 指定されたチャプターに含まれるストーリーを取得する
    /// </summary>
    public List<StoryHolder> GetStoriesBySection(int section) {
        // Collects the quests and scenarios whose section field equals the argument into one new
        // list of StoryHolder wrappers, with quests added before scenarios.
        List<StoryHolder> result = new List<StoryHolder>();
        foreach (MstQuest quest in this.mst_quest.Where(x => x.Value.section == section).Select(x => x.Value)) {
            result.Add(new StoryQuestHolder(quest));
        }
        foreach (MstScenario scenario in this.mst_scenario.Where(x => x.Value.section == section).Select(x => x.Value)) {
            result.Add(new StoryScenarioHolder(scenario));
        }
        // Orders the list ascending by SubSection; for example, subsections 3, 1, 2 become 1, 2,
        // 3. List.Sort is not stable, so entries sharing a SubSection, such as a quest and a
        // scenario, may come out in either order.
        result.Sort((x, y) => {
            if (x.SubSection < y.SubSection) {
                return -1;
            } else if (y.SubSection < x.SubSection) {
                return 1;
            } else {
                return 0;
            }
        });
        return result;
    }

    /// <summary>
    /// ロード
    /// </summary>
    public System.Collections.IEnumerator Load() {
        // The request sends the version saved by the previous run, which is 0 on the first run or
        // after a failed load; the path argument is the same on both requests.
        this.loadMasterDataInfo();
        GetMasterResponseParam response = null;
        yield return ModelManager.SetCoroutine(
            ModelManager.MenuDataModel.GetMaster(this.Version, null, "android/2.0.0/", res => {
                response = res;
            })
        );
        // Relies on the callback having set response by the time the coroutine finishes.
        // latest_version is captured here because response is replaced if tables are requested
        // again.
        int latest_version = response.latest_version;
        List<string> corrupted_tables = new List<string>();
        // Each call either rebuilds one dictionary or, when that table's data fails verification,
        // adds its name to corrupted_tables and leaves the previous dictionary in place. The
        // tables are independent of each other, so the order of these calls does not matter.
        this.createMasterData(response, "mst_aether_generator", corrupted_tables);
        this.createMasterData(response, "mst_aether_tank", corrupted_tables);
        this.createMasterData(response, "mst_asset", corrupted_tables);
        this.createMasterData(response, "mst_atelier", corrupted_tables);
        this.createMasterData(response, "mst_character", corrupted_tables);
        this.createMasterData(response, "mst_character_growth", corrupted_tables);
        this.createMasterData(response, "mst_dungeon", corrupted_tables);
        this.createMasterData(response, "mst_equip", corrupted_tables);
        this.createMasterData(response, "mst_equip_set", corrupted_tables);
        this.createMasterData(response, "mst_item", corrupted_tables);
        this.createMasterData(response, "mst_majin", corrupted_tables);
        this.createMasterData(response, "mst_majin_growth", corrupted_tables);
        this.createMasterData(response, "mst_majin_limit_level", corrupted_tables);
        this.createMasterData(response, "mst_map", corrupted_tables);
        this.createMasterData(response, "mst_map_genre", corrupted_tables);
        this.createMasterData(response, "mst_material", corrupted_tables);
        this.createMasterData(response, "mst_quest", corrupted_tables);
        this.createMasterData(response, "mst_recipe", corrupted_tables);
        this.createMasterData(response, "mst_scenario", corrupted_tables);
        this.createMasterData(response, "mst_story", corrupted_tables);
        // The second request sends latest_version and only the names of the failed tables, and
        // only those tables are parsed again from the new response. If any table fails again, it
        // is logged and the version to save becomes 0, so the next Load sends 0 rather than a
        // version whose data is incomplete locally.
        if (corrupted_tables.Count > 0) {
            yield return ModelManager.SetCoroutine(
                ModelManager.MenuDataModel.GetMaster(latest_version, corrupted_tables.ToArray(), "android/2.0.0/", res => {
                    response = res;
                })
            );
            List<string> error_tables = new List<string>();
            foreach (string table_name in corrupted_tables) {
                this.createMasterData(response, table_name, error_tables);
            }
            if (error_tables.Count > 0) {
                Debug.LogError("マスタデータの取得に失敗しました。");
                latest_version = 0;
            }
        }
        // The version is saved even after a failure, so that a 0 is persisted for the next run.
        this.Version = latest_version;
        this.saveMasterDataInfo();
        // Photon settings come from the last response received, which is the retry response when
        // one was made; the host type integer is cast directly to ServerSettings.HostingOption.
        NetWorkManager.Instance.SetPhotonConnection((ServerSettings.HostingOption)response.photon_host_type, response.photon_server_address, response.photon_server_port, response.photon_app_id);
        // Forces a full garbage collection once the JSON strings and arrays created during parsing
        // are no longer referenced.
        GC.Collect();
    }

    /// <summary>
    /// マスタデータの情報の読み込みを行う
    /// </summary>
    private void loadMasterDataInfo() {
        // If nothing is saved under MASTER_INFO_FILENAME, LoadData returns false and the version
        // falls back to 0.
        MasterDataInfo info = null;
        if (this.LoadData(MASTER_INFO_FILENAME, ref info)) {
            this.Version = info.version;
        } else {
            this.Version = 0;
        }
    }

    /// <summary>
    /// マスタデータの情報を保存する
    /// </summary>
    private void saveMasterDataInfo() {
        // Called at the end of Load with the version just decided; loadMasterDataInfo reads this
        // value back on the next run.
        MasterDataInfo info = new MasterDataInfo { version = this.Version };
        this.SaveData(MASTER_INFO_FILENAME, ref info);
    }

    /// <summary>
    /// マスタデータの作成を行う
    /// </summary>
    private void createMasterData(GetMasterResponseParam param, string table_name, List<string> corrupted_tables) {
        // Dispatches on the table name to pick the response field, the row type and how each row
        // is keyed. Each callback swaps in a new dictionary only after its data is verified, so a
        // failed table keeps its old contents. Rows are stored by assignment, so a duplicate key
        // keeps the last row without error. A name with no matching case does nothing and is not
        // reported as corrupted.
        switch (table_name) {
        case "mst_aether_generator":
            this.parseMasterData(param.mst_aether_generator, table_name, corrupted_tables, (MstAetherGenerator[] table) => {
                // Composite key from type and level; for example, type 4 at level 2 is stored as
                // "4-2", matching the key GetMstAetherGenerator builds.
                this.mst_aether_generator = new Dictionary<string, MstAetherGenerator>();
                foreach (MstAetherGenerator obj in table) {
                    this.mst_aether_generator[toKey(obj.type, obj.level)] = obj;
                }
            });
            break;

        case "mst_aether_tank":
            this.parseMasterData(param.mst_aether_tank, table_name, corrupted_tables, (MstAetherTank[] table) => {
                this.mst_aether_tank = new Dictionary<string, MstAetherTank>();
                foreach (MstAetherTank obj in table) {
                    this.mst_aether_tank[toKey(obj.type, obj.level)] = obj;
                }
            });
            break;

        case "mst_asset":
            this.parseMasterData(param.mst_asset, table_name, corrupted_tables, (MstAsset[] table) => {
                this.mst_asset = new Dictionary<string, int>();
                foreach (MstAsset asset in table) {
                    this.mst_asset[asset.file] = asset.version;
                }
            });
            break;

        case "mst_atelier":
            this.parseMasterData(param.mst_atelier, table_name, corrupted_tables, (MstAtelier[] table) => {
                this.mst_atelier = new Dictionary<int, MstAtelier>();
                foreach (MstAtelier obj in table) {
                    this.mst_atelier[obj.level] = obj;
                }
            });
            break;

        case "mst_character":
            this.parseMasterData(param.mst_character, table_name, corrupted_tables, (MstCharacter[] table) => {
                this.mst_character = new Dictionary<int, MstCharacter>();
                foreach (MstCharacter obj in table) {
                    this.mst_character[obj.id] = obj;
                }
            });
            break;

        case "mst_character_growth":
            this.parseMasterData(param.mst_character_growth, table_name, corrupted_tables, (MstCharacterGrowth[] table) => {
                this.mst_character_growth = new Dictionary<string, MstCharacterGrowth>();
                foreach (MstCharacterGrowth obj in table) {
                    this.mst_character_growth[toKey(obj.character_id, obj.level)] = obj;
                }
            });
            break;

        case "mst_dungeon":
            this.parseMasterData(param.mst_dungeon, table_name, corrupted_tables, (MstDungeon[] table) => {
                this.mst_dungeon = new Dictionary<int, MstDungeon>();
                foreach (MstDungeon obj in table) {
                    this.mst_dungeon[obj.id] = obj;
                }
            });
            break;

        case "mst_equip":
            this.parseMasterData(param.mst_equip, table_name, corrupted_tables, (MstEquip[] table) => {
                this.mst_equip = new Dictionary<int, MstEquip>();
                foreach (MstEquip obj in table) {
                    this.mst_equip[obj.id] = obj;
                }
            });
            break;

        case "mst_equip_set":
            this.parseMasterData(param.mst_equip_set, table_name, corrupted_tables, (MstEquipSet[] table) => {
                this.mst_equip_set = new Dictionary<int, MstEquipSet>();
                foreach (MstEquipSet obj in table) {
                    this.mst_equip_set[obj.id] = obj;
                }
            });
            break;

        case "mst_item":
            this.parseMasterData(param.mst_item, table_name, corrupted_tables, (MstItem[] table) => {
                this.mst_item = new Dictionary<int, MstItem>();
                foreach (MstItem obj in table) {
                    this.mst_item[obj.id] = obj;
                }
            });
            break;

        case "mst_majin":
            this.parseMasterData(param.mst_majin, table_name, corrupted_tables, (MstMajin[] table) => {
                this.mst_majin = new Dictionary<int, MstMajin>();
                foreach (MstMajin obj in table) {
                    this.mst_majin[obj.id] = obj;
                }
            });
            break;

        case "mst_majin_growth":
            this.parseMasterData(param.mst_majin_growth, table_name, corrupted_tables, (MstMajinGrowth[] table) => {
                this.mst_majin_growth = new Dictionary<int, MstMajinGrowth>();
                foreach (MstMajinGrowth obj in table) {
                    this.mst_majin_growth[obj.level] = obj;
                }
            });
            break;

        case "mst_majin_limit_level":
            this.parseMasterData(param.mst_majin_limit_level, table_name, corrupted_tables, (MstMajinLimitLevel[] table) => {
                this.mst_majin_limit_level = new Dictionary<int, MstMajinLimitLevel>();
                foreach (MstMajinLimitLevel obj in table) {
                    this.mst_majin_limit_level[obj.rarity] = obj;
                }
            });
            break;

        case "mst_map":
            this.parseMasterData(param.mst_map, table_name, corrupted_tables, (MstMap[] table) => {
                this.mst_map = new Dictionary<int, MstMap>();
                foreach (MstMap obj in table) {
                    this.mst_map[obj.id] = obj;
                }
            });
            break;

        case "mst_map_genre":
            this.parseMasterData(param.mst_map_genre, table_name, corrupted_tables, (MstMapGenre[] table) => {
                this.mst_map_genre = new Dictionary<int, MstMapGenre>();
                foreach (MstMapGenre obj in table) {
                    this.mst_map_genre[obj.id] = obj;
                }
            });
            break;

        case "mst_material":
            this.parseMasterData(param.mst_material, table_name, corrupted_tables, (MstMaterial[] table) => {
                this.mst_material = new Dictionary<int, MstMaterial>();
                foreach (MstMaterial obj in table) {
                    this.mst_material[obj.id] = obj;
                }
            });
            break;

        case "mst_quest":
            this.parseMasterData(param.mst_quest, table_name, corrupted_tables, (MstQuest[] table) => {
                this.mst_quest = new Dictionary<int, MstQuest>();
                foreach (MstQuest obj in table) {
                    this.mst_quest[obj.id] = obj;
                }
            });
            break;

        case "mst_recipe":
            this.parseMasterData(param.mst_recipe, table_name, corrupted_tables, (MstRecipe[] table) => {
                this.mst_recipe = new Dictionary<int, MstRecipe>();
                foreach (MstRecipe obj in table) {
                    this.mst_recipe[obj.id] = obj;
                }
            });
            break;

        case "mst_scenario":
            this.parseMasterData(param.mst_scenario, table_name, corrupted_tables, (MstScenario[] table) => {
                this.mst_scenario = new Dictionary<int, MstScenario>();
                foreach (MstScenario obj in table) {
                    this.mst_scenario[obj.id] = obj;
                }
            });
            break;

        case "mst_story":
            this.parseMasterData(param.mst_story, table_name, corrupted_tables, (MstStory[] table) => {
                this.mst_story = new Dictionary<int, MstStory>();
                foreach (MstStory obj in table) {
                    this.mst_story[obj.id] = obj;
                }
            });
            break;
        }
    }

    /// <summary>
    /// マスタデータの作成を行う
    /// </summary>
    private void parseMasterData<T>(MasterParam param, string table_name, List<string> corrupted_tables, Action<T[]> callback) {
        // Calls the callback only with an array that passed verification. On failure it records
        // the table name so that Load can request that table again.
        T[] table = null;
        if (this.tryParseMasterData(param, table_name, out table)) {
            if (callback != null) {
                callback(table);
            }
        } else {
            corrupted_tables.Add(table_name);
        }
    }

    /// <summary>
    /// マスタデータの作成を試みる
    /// </summary>
    private bool tryParseMasterData<T>(MasterParam param, string table_name, out T[] result) {
        bool success = true;
        // Non-null json means the server sent new content. It is checked against hash and
        // deserialized, and then the whole MasterParam, json and hash together, is saved under the
        // table name for later runs to reuse.
        if (param.json != null) {
            if (MasterDataModel.md5Check(param.json, param.hash)) {
                result = ToObject<MasterData<T>>(param.json).data;
                this.SaveData(table_name, ref param);
            } else {
                Debug.LogWarning("受け取ったマスタデータ " + table_name + " が破損しています。");
                result = null;
                success = false;
            }
        } else {
            // Null json means the content must come from the copy saved earlier. The saved hash
            // must equal the hash in the response, and the saved json must still hash to it;
            // otherwise a stale or altered local copy counts as corrupted.
            MasterParam tmp = null;
            if (this.LoadData(table_name, ref tmp)) {
                if (tmp.hash == param.hash && MasterDataModel.md5Check(tmp.json, param.hash)) {
                    result = ToObject<MasterData<T>>(tmp.json).data;
                } else {
                    Debug.LogWarning("保存されているマスタデータ " + table_name + " が破損しています。");
                    result = null;
                    success = false;
                }
            } else {
                Debug.LogWarning("保存されているマスタデータ " + table_name + " が破損しています。");
                result = null;
                success = false;
            }
        }
        return success;
    }

    /// <summary>
    /// マスターデータで使用するjsonのmd5チェック
    /// </summary>
    private static bool md5Check(string s, string md5) {
        // A null string matches only a null hash.
        if (s == null) {
            return md5 == null;
        }
        using (MD5 provider = MD5.Create()) {
            // Hashes the UTF-8 bytes of the string and writes each of the 16 bytes as two
            // lower-case hex digits, giving 32 characters. The comparison with md5 is
            // case-sensitive, so the expected hash must be in lower-case hex.
            byte[] source = provider.ComputeHash(Encoding.UTF8.GetBytes(s));
            StringBuilder builder = new StringBuilder();
            foreach (byte c in source) {
                builder.Append(c.ToString("x2"));
            }
            return builder.ToString() == md5;
        }
    }

    /// <summary>
    /// マスターデータで使用するキー情報
    /// </summary>
    private static string toKey(int value1, int value2) {
        // Joins two integers with a hyphen; for example, (12, 5) becomes "12-5". This is the key
        // for the aether generator, aether tank and character growth tables, both when storing
        // rows and when looking them up.
        return value1 + "-" + value2;
    }
}
