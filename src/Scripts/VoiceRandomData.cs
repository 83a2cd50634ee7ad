/// <summary>
/// ボイスの抽選データ。「ボイスファイル名,確率(%)」の並び（arrayStrSemi は固定のボイスファイル名）
/// ファイル名はキャラ名を付けて「バンドル名/キャラ名_ボイスファイル名」で読まれる
/// </summary>
public static class VoiceRandomData
{
	// VOICEChannel.getCategoryRandData の添字
	public static string[] arrayStr = {
		"sys_00010_00.mp3,100",										// 0 TITLE_CALL_DOCOMO
		"sys_00011_00.mp3,50,sys_00011_01.mp3,50",					// 1 ATTACK_START
		"sys_00012_00.mp3,34,sys_00012_01.mp3,33,sys_00012_02.mp3,33",	// 2 ATTACK_NORMAL
		"sys_00013_00.mp3,50,sys_00013_01.mp3,50",					// 3 ATTACK_RUSH_START
		"sys_00014_00.mp3,50,sys_00014_01.mp3,50",					// 4 ATTACK_RUSH_END
		"sys_00015_00.mp3,50,sys_00015_01.mp3,50",					// 5 AVOIDANCE
		"sys_00016_00.mp3,50,sys_00016_01.mp3,50",					// 6 DAMAGE
		"sys_00017_00.mp3,50,sys_00017_01.mp3,50",					// 7 DAMAGE_BACK
		"sys_00018_00.mp3,50,sys_00018_01.mp3,50",					// 8 TREASURE
		"sys_00019_00.mp3,50,sys_00019_01.mp3,50",					// 9 NORMAL_ENEMY_KILL
		"sys_00020_00.mp3,50,sys_00020_01.mp3,50",					// 10 BOSS_KILL
		"sys_00021_00.mp3,50,sys_00021_01.mp3,50",					// 11 BOSS_KILL_HUMAN
		"sys_00022_00.mp3,50,sys_00022_01.mp3,50",					// 12 DEAD
		"sys_00023_00.mp3,50,sys_00023_01.mp3,50",					// 13 ATTACK_RUSH_START（リリィ）
	};

	// 固定ボイス（39番から使う）
	public static string[] arrayStrSemi = SemiFixed(
		"sys_00030_00.mp3",		// 39 コンボ 10〜
		"sys_00031_00.mp3",		// 40 コンボ 30〜
		"sys_00032_00.mp3",		// 41 コンボ 50〜
		"sys_00033_00.mp3",		// 42 コンボ 100〜
		"sys_00034_00.mp3",		// 43 コンボ 110〜 10ごと
		"sys_00035_00.mp3",		// 44 LV_UP
		"sys_00036_00.mp3",		// 45 AISATU
		"sys_00037_00.mp3",		// 46 KANSHA
		"sys_00038_00.mp3",		// 47 SHAZAI
		"sys_00039_00.mp3",		// 48 OWAKARE
		"sys_00040_00.mp3",		// 49 NETA
		"sys_00041_00.mp3",		// 50 RUN
		"sys_00042_00.mp3",		// 51 OK
		"sys_00043_00.mp3");	// 52 最初のアタック

	// 衣装ボイス：[4 * 衣装番号 + (0:HOME 1:QUEST_START 2:SKILL 3:QUEST_CLEAR)]、56〜61 は NPC
	public static string[] arrayStrCos = CosData(62);

	// ポポタの演出ボイス（SPECIAL_PRODUCTION_RANDOM_1〜7）
	public static string[] arrayStrPopo = {
		"sys_00050_05.mp3,50,sys_00051_05.mp3,50",
		"sys_00052_05.mp3,50,sys_00053_05.mp3,50",
		"sys_00054_05.mp3,50,sys_00055_05.mp3,50",
		"sys_00056_05.mp3,50,sys_00057_05.mp3,50",
		"sys_00058_05.mp3,50,sys_00059_05.mp3,50",
		"sys_00060_05.mp3,50,sys_00061_05.mp3,50",
		"sys_00062_05.mp3,50,sys_00063_05.mp3,50",
	};

	/// <summary>
	/// The first 39 slots stay null and the given names fill the slots after them, so a voice's
	/// index matches its number. With the 14 names here the array has 53 entries, and index 39
	/// holds the first name.
	/// </summary>
	static string[] SemiFixed(params string[] voices)
	{
		string[] array = new string[39 + voices.Length];
		voices.CopyTo(array, 39);
		return array;
	}

	// 「cos_衣装_番号」を2つずつ 50% で
	static string[] CosData(int count)
	{
		string[] array = new string[count];
		// count sets the array length. With 62, the entries cover costumes 1 to 16, and the last
		// costume has only its first two slots.
		for (int i = 0; i < count; i++)
		{
			// Every four entries share one costume number, counted from 1. For i = 5, i / 4 + 1 is
			// 2, which gives the prefix cos_00002_.
			string cos = "cos_" + (i / 4 + 1).ToString("00000") + "_";
			// The slot i % 4 picks a pair of consecutive file numbers. For i = 5 the slot is 1, so
			// the entry is cos_00002_02.mp3,50,cos_00002_03.mp3,50. For the last entry, i = 61, it
			// is costume 16 with files 02 and 03.
			array[i] = cos + (i % 4 * 2).ToString("00") + ".mp3,50," + cos + (i % 4 * 2 + 1).ToString("00") + ".mp3,50";
		}
		return array;
	}
}
