/*
 * Records how often menus and tutorials are shown and how often tutorials are skipped, keeping the
 * counts in string-keyed dictionaries that PlayLog updates, merges and converts to and from the
 * plain PlayLogData record. PlayTutorial maps each TutorialKind to a fixed key, Combine adds a
 * second log's counts onto a copy of the first, and ToData and the PlayLogData constructor copy
 * the dictionaries so the log and the data record hold separate ones. GenieInformation and
 * AvatarSetting are small holders for a genie's ids, level and rarity and for six equipment slot
 * values.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ジーニー編成ために、IDとレベル、レアリティ（進化状態）を格納しておくクラス
/// </summary>
public class GenieInformation
{
    public int id;
    public int uniqueID;
    public int level;
    public int rarity;
    public int charaID;

    public GenieInformation(int id, int uniqueID, int level, int rarity, int cId)
    {
        this.id = id;
        this.uniqueID = uniqueID;
        this.level = level;
        this.rarity = rarity;
        this.charaID = cId;
    }

    /// <summary>
    /// All five fields are ints, so the new object shares no state with the original.
    /// </summary>
    public GenieInformation Clone()
    {
        GenieInformation temp = new GenieInformation(this.id, this.uniqueID, this.level, this.rarity, this.charaID);
        return temp;
    }
}

//スーパーギーク終了後のアバターデータキープ用
public class AvatarSetting
{
	public int faceEquip = 0;
	public int headEquip = 0;
	public int topEquip = 0;
	public int bottomEquip = 0;
	public int backEquip = 0;
	public int waistEquip = 0;
	
	public AvatarSetting (int face, int head, int top, int bottom, int back, int waist)
	{
		this.faceEquip = face;
		this.headEquip = head;
		this.topEquip = top;
		this.bottomEquip = bottom;
		this.backEquip = back;
		this.waistEquip = waist;
	}
}

public class PlayLog
{
    /// <summary>
    /// Each dictionary maps a name to a count, with an absent name meaning zero;
    /// menu_after_tutorial holds one menu value, and Combine treats 0 as not set.
    /// </summary>
    public Dictionary<string, int> menu_count = new Dictionary<string,int>();
    public Dictionary<string, int> tutorial_times = new Dictionary<string,int>();
    public Dictionary<string, int> tutorial_skip_times = new Dictionary<string, int>();
    public int menu_after_tutorial = 0;

    public PlayLog() {
        
    }

    /// <summary>
    /// Entries are copied one by one into this log's own dictionaries, so later counting leaves
    /// data unchanged; a null dictionary in data leaves the matching one empty. tutorial_time,
    /// tutorial_skip_time and ticktimes are not read here.
    /// </summary>
    public PlayLog(PlayLogData data)
    {
        if (data.menu_count != null)
        {
            foreach (KeyValuePair<string, int> p in data.menu_count) {
                menu_count[p.Key] = p.Value;
            }
        }

        if (data.tutorial_times != null)
        {
            foreach (KeyValuePair<string, int> p in data.tutorial_times)
            {
                tutorial_times[p.Key] = p.Value;
            }
        }

        if (data.tutorial_skip_times != null)
        {
            foreach (KeyValuePair<string, int> p in data.tutorial_skip_times)
            {
                tutorial_skip_times[p.Key] = p.Value;
            }
        }

        menu_after_tutorial = data.menu_after_tutorial;
    }

    /// <summary>
    /// log1's counts are copied, then log2's are added per key. Example: menu_count {home: 2} and
    /// {home: 3, gacha: 1} give {home: 5, gacha: 1}. For menu_after_tutorial a nonzero log2 value
    /// wins, else a nonzero log1 value, else 0. Either log may be null; with both null an empty log
    /// is returned.
    /// </summary>
    public static PlayLog Combine(PlayLog log1, PlayLog log2)
    {
        PlayLog result = new PlayLog();
        if (log1 != null)
        {
            foreach (KeyValuePair<string, int> p in log1.menu_count) { result.menu_count[p.Key] = p.Value; }
            foreach (KeyValuePair<string, int> p in log1.tutorial_times) { result.tutorial_times[p.Key] = p.Value; }
            foreach (KeyValuePair<string, int> p in log1.tutorial_skip_times) { result.tutorial_skip_times[p.Key] = p.Value; }
            if (log1.menu_after_tutorial != 0) { result.menu_after_tutorial = log1.menu_after_tutorial; }
        }

        if (log2 != null)
        {
            foreach (KeyValuePair<string, int> p in log2.menu_count)
            {
                if (result.menu_count.ContainsKey(p.Key)) { result.menu_count[p.Key] += p.Value; }
                else { result.menu_count[p.Key] = p.Value; }
            }
            foreach (KeyValuePair<string, int> p in log2.tutorial_times)
            {
                if (result.tutorial_times.ContainsKey(p.Key)) { result.tutorial_times[p.Key] += p.Value; }
                else { result.tutorial_times[p.Key] = p.Value; }
            }
            foreach (KeyValuePair<string, int> p in log2.tutorial_skip_times)
            {
                if (result.tutorial_skip_times.ContainsKey(p.Key)) { result.tutorial_skip_times[p.Key] += p.Value; }
                else { result.tutorial_skip_times[p.Key] = p.Value; }
            }
            if (log2.menu_after_tutorial != 0) { result.menu_after_tutorial = log2.menu_after_tutorial; }
        }
        return result;
    }

    public void PlayTutorial(TutorialKind kind, bool skip)
    {
        // The string chosen for each kind is the key under which tutorial_times and
        // tutorial_skip_times count it.
        switch (kind)
        {
            case TutorialKind.InGameBasic:
                playTutorial("ingame_basic", skip); 
                break;
            case TutorialKind.InGameSkill:
                playTutorial("ingame_skill", skip); 
                break;
            case TutorialKind.InGameArea:
                playTutorial("ingame_area", skip);
                break;
            case TutorialKind.InGameFever:
                playTutorial("ingame_fever", skip);
                break;
            case TutorialKind.Cloak:
                playTutorial("cloak", skip);
                break;
            case TutorialKind.Gacha:
                playTutorial("gacha", skip);
                break;
            case TutorialKind.Factory:
                playTutorial("factory", skip);
                break;
            case TutorialKind.Quest:
                playTutorial("quest", skip);
                break;
            case TutorialKind.GenieEquip:
                playTutorial("genie_equip", skip);
                break;
            case TutorialKind.GeniePowerUp:
                playTutorial("genie_power_up", skip);
                break;
            case TutorialKind.Home:
                playTutorial("home", skip);
                break;
        }
    }

    /// <summary>
    /// Every call counts one play and a skipped one also counts one skip. Example: three plays of
    /// "gacha", one of them skipped, leave tutorial_times["gacha"] at 3 and
    /// tutorial_skip_times["gacha"] at 1.
    /// </summary>
    private void playTutorial(string tutorial_name, bool skip)
    {
        if (tutorial_times.ContainsKey(tutorial_name)) { tutorial_times[tutorial_name]++; }
        else { tutorial_times[tutorial_name] = 1; }
        if (skip)
        {
            if (tutorial_skip_times.ContainsKey(tutorial_name)) { tutorial_skip_times[tutorial_name]++; }
            else { tutorial_skip_times[tutorial_name] = 1; }
        }
    }

    public void ShowMenu(string menu_name)
    {
        // A name seen for the first time starts at 1.
        if (menu_count.ContainsKey(menu_name)) { menu_count[menu_name]++; }
        else { menu_count[menu_name] = 1; }
    }

    public void ShowMenuAfterTutorial(int menu)
    {
        // Overwrites rather than adds, so only the latest value is kept.
        menu_after_tutorial = menu;
    }

    public void Swap(PlayLog other)
    {
        // Only references and the int are exchanged, so each log afterwards owns the other's
        // dictionaries and no entries are copied.
        Dictionary<string, int> tmp1 = this.menu_count;
        Dictionary<string, int> tmp2 = this.tutorial_times;
        Dictionary<string, int> tmp3 = this.tutorial_skip_times;
        int tmp4 = this.menu_after_tutorial;

        this.menu_count = other.menu_count;
        this.tutorial_times = other.tutorial_times;
        this.tutorial_skip_times = other.tutorial_skip_times;
        this.menu_after_tutorial = other.menu_after_tutorial;

        other.menu_count = tmp1;
        other.tutorial_times = tmp2;
        other.tutorial_skip_times = tmp3;
        other.menu_after_tutorial = tmp4;
    }

    public PlayLogData ToData()
    {
        // Fresh dictionaries keep the returned data fixed while this log keeps counting;
        // tutorial_time, tutorial_skip_time and ticktimes keep their initial values.
        Dictionary<string, int> menu_count = new Dictionary<string,int>();
        foreach (KeyValuePair<string,int> p in this.menu_count) { menu_count[p.Key] = p.Value; }
        Dictionary<string, int> tutorial_times = new Dictionary<string, int>();
        Dictionary<string, int> tutorial_skip_times = new Dictionary<string, int>();
        foreach (KeyValuePair<string,int> p in this.tutorial_times) { tutorial_times[p.Key] = p.Value; }
        foreach (KeyValuePair<string, int> p in this.tutorial_skip_times) { tutorial_skip_times[p.Key] = p.Value; }

        PlayLogData data = new PlayLogData
        {
            menu_count = menu_count,
            tutorial_times = tutorial_times,
            tutorial_skip_times = tutorial_skip_times,
            menu_after_tutorial = menu_after_tutorial,
        };
        return data;
    }
}

public class PlayLogData
{
    public Dictionary<string, int> menu_count;
    public Dictionary<string, int> tutorial_times;
    public Dictionary<string, int> tutorial_skip_times;
    public int menu_after_tutorial;
    public int tutorial_time = 0;
    public int tutorial_skip_time = 0;
    /// <summary>
    /// Starts as an empty array rather than null.
    /// </summary>
    public string[] ticktimes = new string[0];
}
