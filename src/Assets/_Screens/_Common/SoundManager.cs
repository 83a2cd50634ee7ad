/*
 * Builds lookup tables, once at type initialization, that map BGM, sound-effect and voice numbers
 * to audio file paths and volumes, and resets voice play state. BgmTable and SeTable walk the
 * BgmNo and SeNo enums. The voice tables are assembled by VoiceTable from comma-separated strings
 * in VoiceRandomData, while EachTable, CharaTable, HomeTable, CosTable and AdvTable fix the folder
 * and the index pattern for each group. Two arrays of seven slots start on one shared empty
 * dictionary and hold the active voice tables; ClearVoicePlayed clears the isPlayed flags in those
 * slots and points every slot back at that empty dictionary. Static initializers in this file run
 * top to bottom, so the name arrays and the empty dictionary must stay above the fields that use
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class SoundManager : MonoBehaviour 
{
/// <summary>
/// One BGM entry: a path inside the bundle, a volume multiplier and a loop flag; audioClip starts
/// null and nothing in this file assigns it.
/// </summary>
class BgmData
{
	public AudioClip	audioClip;
	public float		Volume;
	public string		fileName;
	public bool			isLoop;
	public BgmData(float _volume, string _fileName, bool _isLoop)
	{
		audioClip	= null;
		Volume		= _volume;
		fileName	= _fileName;
		isLoop		= _isLoop;
	}
}
	
/// <summary>
/// One sound-effect entry; it has no loop flag but carries isPlayed, which starts false.
/// </summary>
class SeData
{
	public AudioClip	audioClip;
	public float		Volume;
	public string		fileName;
	public bool			isPlayed;
	public SeData(float _volume, string _fileName)
	{
		audioClip	= null;
		Volume		= _volume;
		fileName	= _fileName;
		isPlayed	= false;
	}
}
	
/// <summary>
/// Same shape as SeData; its isPlayed flag is the one that ClearVoicePlayed resets.
/// </summary>
class VoiceData
{
	public AudioClip	audioClip;
	public float		Volume;
	public string		fileName;
	public bool			isPlayed;
	public VoiceData(float _volume, string _fileName)
	{
		audioClip	= null;
		Volume		= _volume;
		fileName	= _fileName;
		isPlayed	= false;
	}
}

/// <summary>
/// Visits the seven voiceCharDataTables slots, then voiceOtherDataTables, then the seven
/// voiceSetDataTables slots, and sets isPlayed false on every entry. The flags are cleared on the
/// dictionaries themselves, so a table that is still held by one of the static fields below keeps
/// the cleared flags after its slot lets go of it. Only the entry objects change while Keys is
/// enumerated, never the dictionary, so each enumeration stays valid.
/// </summary>
void ClearVoicePlayed()
{
	// The null and Count checks skip a slot that holds nothing; a slot already on
	// voiceDataTablesNull fails the Count test because that dictionary is empty.
	if( voiceCharDataTables[0] != null && voiceCharDataTables[0].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[0].Keys)
			{
				voiceCharDataTables[0][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[1] != null && voiceCharDataTables[1].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[1].Keys)
			{
				voiceCharDataTables[1][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[2] != null && voiceCharDataTables[2].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[2].Keys)
			{
				voiceCharDataTables[2][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[3] != null && voiceCharDataTables[3].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[3].Keys)
			{
				voiceCharDataTables[3][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[4] != null && voiceCharDataTables[4].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[4].Keys)
			{
				voiceCharDataTables[4][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[5] != null && voiceCharDataTables[5].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[5].Keys)
			{
				voiceCharDataTables[5][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[6] != null && voiceCharDataTables[6].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[6].Keys)
			{
				voiceCharDataTables[6][id].isPlayed = false;
			}
		}

	// The slots are detached only after their flags are cleared; reversing the order would make
	// the loops above walk the empty placeholder and leave the real tables' flags as they were.
	voiceCharDataTables[0]	=voiceDataTablesNull;
	voiceCharDataTables[1]	=voiceDataTablesNull;
	voiceCharDataTables[2]	=voiceDataTablesNull;
	voiceCharDataTables[3]	=voiceDataTablesNull;
	voiceCharDataTables[4]	=voiceDataTablesNull;
	voiceCharDataTables[5]	=voiceDataTablesNull;
	voiceCharDataTables[6]	=voiceDataTablesNull;

	// This table is cleared but not pointed back at the placeholder, so it keeps whatever
	// dictionary it holds.
	if( voiceOtherDataTables.Count > 0 )
		{
			foreach( var id in voiceOtherDataTables.Keys)
			{
				voiceOtherDataTables[id].isPlayed = false;
			}
		}

	

	if( voiceSetDataTables[0] != null && voiceSetDataTables[0].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[0].Keys)
			{
				voiceSetDataTables[0][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[1] != null && voiceSetDataTables[1].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[1].Keys)
			{
				voiceSetDataTables[1][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[2] != null && voiceSetDataTables[2].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[2].Keys)
			{
				voiceSetDataTables[2][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[3] != null && voiceSetDataTables[3].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[3].Keys)
			{
				voiceSetDataTables[3][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[4] != null && voiceSetDataTables[4].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[4].Keys)
			{
				voiceSetDataTables[4][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[5] != null && voiceSetDataTables[5].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[5].Keys)
			{
				voiceSetDataTables[5][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[6] != null && voiceSetDataTables[6].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[6].Keys)
			{
				voiceSetDataTables[6][id].isPlayed = false;
			}
		}

	// Same detach step as for the character slots, again done after the flags are cleared.
	voiceSetDataTables[0]	=voiceDataTablesNull;
	voiceSetDataTables[1]	=voiceDataTablesNull;
	voiceSetDataTables[2]	=voiceDataTablesNull;
	voiceSetDataTables[3]	=voiceDataTablesNull;
	voiceSetDataTables[4]	=voiceDataTablesNull;
	voiceSetDataTables[5]	=voiceDataTablesNull;
	voiceSetDataTables[6]	=voiceDataTablesNull;
}

	#region data
	static SoundManager _instance;
	Transform _Transform;
	BGMChannel _BGMChannelPrimary;
	BGMChannel _BGMChannelSecondary;
	SEChannel _SEChannel;
	VOICEChannel _VoiceChannel;
	bool _FinishLoading;
	bool _NowLoading;

	// バンドルの読み込み先（"VOICE0" などのキー → バンドル名）
	public Dictionary<string, string> PathDic = new Dictionary<string, string>();
	/// <summary>
	/// Sixteen keys of the same form as the PathDic keys, VOICE0 through VOICE15 in order.
	/// </summary>
	static string[] array = {
		"VOICE0", "VOICE1", "VOICE2", "VOICE3", "VOICE4", "VOICE5", "VOICE6", "VOICE7",
		"VOICE8", "VOICE9", "VOICE10", "VOICE11", "VOICE12", "VOICE13", "VOICE14", "VOICE15"
	};

	// 読み込んだクリップ
	public static List<Object> loadBGMDataList = new List<Object>();
	public static List<Object> loadSEDataList = new List<Object>();
	public static List<Object> loadVoiceDataList = new List<Object>();
	static bool BGMLoaded;
	static bool SELoaded;
	public static bool CopyNowLoading;
	public static bool freePath;

	// オン・オフ
	static bool isBGMOn = true;
	static bool isSEOn = true;
	static bool isVoiceOn = true;

	/// <summary>
	/// The value is read from Config on every access and is not cached, so a change to
	/// Config.voiceVolume takes effect at once.
	/// </summary>
	public static float MasterVoiceVolume
	{
		get { return Config.voiceVolume; }
	}

	// ボイスの読み込み設定（0:ホーム 1:インゲーム 2:ストーリー 3:NPCメニュー 4:ポポタ 5:キャラ選択 6:リザルト）
	public static int voiseMode;
	public static string voiceDataSet = string.Empty;
	public static int InGameCharNum;
	public static int[] charSet = new int[10];
	public static int[] charCosSet = new int[10];
	static int charCopy;
	static int parSetNumCopy;
	static int vcount;
	static bool[] comboBool = new bool[5];
	static int[] voiceDataBool = new int[7];
	static List<string> voiceList = new List<string>();
	static VoiceCommunicationName CommunicationName = VoiceCommunicationName.NONE;

	/// <summary>
	/// Position matters because EachTable walks these arrays in order, so a name's index decides
	/// which keys its files get. These arrays must stay above every initializer that uses them: a
	/// later declaration would still be null when HomeTable, CosTable or EachTable reads it, and
	/// type initialization would fail.
	/// </summary>
	static readonly string[] CHARA_NAMES = { "lily", "dasen", "ranat", "sing", "noel", "alber" };
	static readonly string[] NPC_NAMES = { "fritz", "gaudi", "xena", "nunly", "popo", "kluge", "misak", "theo", "tibe", "lmel", "mugu", "echo" };
	static readonly string[] COS_NAMES = { "Default", "Housemaid", "Ouendan", "Neko", "Tanu", "Kuma", "Usa", "Sword", "Hammer", "Bow", "Fist", "Gun", "Axes", "Student" };

	/// <summary>
	/// Both tables are built once, when the type is initialized, and every entry gets volume 1.0.
	/// </summary>
	static Dictionary<int, BgmData> bgmDataTables = BgmTable();
	static Dictionary<int, SeData> seDataTables = SeTable();

	// ボイステーブル（読み込み中のもの）
	static Dictionary<int, VoiceData> voiceDataTablesNull = new Dictionary<int, VoiceData>();
	/// <summary>
	/// All seven slots, and the three fields after the second array, start on the single
	/// voiceDataTablesNull instance rather than on separate dictionaries, so anything added to it
	/// through one of them would show in all of them. This line must come after
	/// voiceDataTablesNull, or the slots would start null.
	/// </summary>
	static Dictionary<int, VoiceData>[] voiceCharDataTables = {
		voiceDataTablesNull, voiceDataTablesNull, voiceDataTablesNull, voiceDataTablesNull, voiceDataTablesNull, voiceDataTablesNull, voiceDataTablesNull
	};
	static Dictionary<int, VoiceData>[] voiceSetDataTables = {
		voiceDataTablesNull, voiceDataTablesNull, voiceDataTablesNull, voiceDataTablesNull, voiceDataTablesNull, voiceDataTablesNull, voiceDataTablesNull
	};
	static Dictionary<int, VoiceData> voiceCharDataTablesSelect = voiceDataTablesNull;
	static Dictionary<int, VoiceData> voiceSetDataTablesSelect = voiceDataTablesNull;
	static Dictionary<int, VoiceData> voiceOtherDataTables = voiceDataTablesNull;

	// ボイステーブル（バンドルごと）
	static Dictionary<int, VoiceData> voiceCommuDataTables = EachTable("inGameCommunication", CHARA_NAMES, VoiceRandomData.arrayStrSemi, 45, 46, 47, 48, 49, 50, 51);
	/// <summary>
	/// This walks all twelve NPC names with arrayStrCos indexes 0, 56 and 57, so arrayStrCos needs
	/// at least 58 strings.
	/// </summary>
	static Dictionary<int, VoiceData> voiceNPCDefaultDataTables = EachTable("npcDefault", NPC_NAMES, VoiceRandomData.arrayStrCos, 0, 56, 57);
	/// <summary>
	/// None of the three file names contains a comma, so each index adds one entry. Fritz gets keys
	/// 0 to 2, gaudi 3 to 5, xena 6 to 8 and nunly 9 to 11; for example, key 4 is
	/// "npcMenu/gaudi_sys_00002_05.mp3".
	/// </summary>
	static Dictionary<int, VoiceData> voiceNpcMenuDataTables = EachTable("npcMenu", new string[] { "fritz", "gaudi", "xena", "nunly" }, new string[] { "sys_00001_05.mp3", "sys_00002_05.mp3", "sys_00003_05.mp3" }, 0, 1, 2);
	static Dictionary<int, VoiceData> voiceNpcMenuPopoDataTables = EachTable("npcMenuPopo", new string[] { "popo" }, VoiceRandomData.arrayStrPopo, 0, 1, 2, 3, 4, 5, 6);
	/// <summary>
	/// This table has one entry per character, in CHARA_NAMES order: key 0 is
	/// "result/lily_sys_00086_00.mp3" and key 5 is the alber file.
	/// </summary>
	static Dictionary<int, VoiceData> voiceResultDataTables = EachTable("result", CHARA_NAMES, new string[] { "sys_00086_00.mp3" }, 0);
	// Lily
	static Dictionary<int, VoiceData> voiceLilyDataTables = CharaTable("lily");
	/// <summary>
	/// Each of the six characters below gets the same set: a common table, a home table, a select
	/// table, an Adv table, and one table for each of the fourteen costumes.
	/// </summary>
	static Dictionary<int, VoiceData> voiceLilyHomeDataTables = HomeTable("lily");
	/// <summary>
	/// The select table reads only arrayStr index 1, which CharaTable also reads, so the same file
	/// names appear in two folders: "lilySelect/..." here and "lily/..." in the common table.
	/// </summary>
	static Dictionary<int, VoiceData> voiceLilySelectDataTables = VoiceTable(new Dictionary<int, VoiceData>(), "lilySelect", "lily", VoiceRandomData.arrayStr, 1);
	static Dictionary<int, VoiceData> voiceLilyAdvDataTables = AdvTable("lily");
	/// <summary>
	/// Costume indexes 0 to 13 follow COS_NAMES; for example, CosTable("lily", 2) reads from the
	/// folder "lilyOuendan".
	/// </summary>
	static Dictionary<int, VoiceData> voiceLilyDefaultDataTables = CosTable("lily", 0);
	static Dictionary<int, VoiceData> voiceLilyHousemaidDataTables = CosTable("lily", 1);
	static Dictionary<int, VoiceData> voiceLilyOuendanDataTables = CosTable("lily", 2);
	static Dictionary<int, VoiceData> voiceLilyNekoDataTables = CosTable("lily", 3);
	static Dictionary<int, VoiceData> voiceLilyTanuDataTables = CosTable("lily", 4);
	static Dictionary<int, VoiceData> voiceLilyKumaDataTables = CosTable("lily", 5);
	static Dictionary<int, VoiceData> voiceLilyUsaDataTables = CosTable("lily", 6);
	static Dictionary<int, VoiceData> voiceLilySwordDataTables = CosTable("lily", 7);
	static Dictionary<int, VoiceData> voiceLilyHammerDataTables = CosTable("lily", 8);
	static Dictionary<int, VoiceData> voiceLilyBowDataTables = CosTable("lily", 9);
	static Dictionary<int, VoiceData> voiceLilyFistDataTables = CosTable("lily", 10);
	static Dictionary<int, VoiceData> voiceLilyGunDataTables = CosTable("lily", 11);
	static Dictionary<int, VoiceData> voiceLilyAxesDataTables = CosTable("lily", 12);
	static Dictionary<int, VoiceData> voiceLilyStudentDataTables = CosTable("lily", 13);
	// Dasen
	static Dictionary<int, VoiceData> voiceDasenDataTables = CharaTable("dasen");
	static Dictionary<int, VoiceData> voiceDasenHomeDataTables = HomeTable("dasen");
	static Dictionary<int, VoiceData> voiceDasenSelectDataTables = VoiceTable(new Dictionary<int, VoiceData>(), "dasenSelect", "dasen", VoiceRandomData.arrayStr, 1);
	static Dictionary<int, VoiceData> voiceDasenAdvDataTables = AdvTable("dasen");
	static Dictionary<int, VoiceData> voiceDasenDefaultDataTables = CosTable("dasen", 0);
	static Dictionary<int, VoiceData> voiceDasenHousemaidDataTables = CosTable("dasen", 1);
	static Dictionary<int, VoiceData> voiceDasenOuendanDataTables = CosTable("dasen", 2);
	static Dictionary<int, VoiceData> voiceDasenNekoDataTables = CosTable("dasen", 3);
	static Dictionary<int, VoiceData> voiceDasenTanuDataTables = CosTable("dasen", 4);
	static Dictionary<int, VoiceData> voiceDasenKumaDataTables = CosTable("dasen", 5);
	static Dictionary<int, VoiceData> voiceDasenUsaDataTables = CosTable("dasen", 6);
	static Dictionary<int, VoiceData> voiceDasenSwordDataTables = CosTable("dasen", 7);
	static Dictionary<int, VoiceData> voiceDasenHammerDataTables = CosTable("dasen", 8);
	static Dictionary<int, VoiceData> voiceDasenBowDataTables = CosTable("dasen", 9);
	static Dictionary<int, VoiceData> voiceDasenFistDataTables = CosTable("dasen", 10);
	static Dictionary<int, VoiceData> voiceDasenGunDataTables = CosTable("dasen", 11);
	static Dictionary<int, VoiceData> voiceDasenAxesDataTables = CosTable("dasen", 12);
	static Dictionary<int, VoiceData> voiceDasenStudentDataTables = CosTable("dasen", 13);
	// Ranat
	static Dictionary<int, VoiceData> voiceRanatDataTables = CharaTable("ranat");
	static Dictionary<int, VoiceData> voiceRanatHomeDataTables = HomeTable("ranat");
	static Dictionary<int, VoiceData> voiceRanatSelectDataTables = VoiceTable(new Dictionary<int, VoiceData>(), "ranatSelect", "ranat", VoiceRandomData.arrayStr, 1);
	static Dictionary<int, VoiceData> voiceRanatAdvDataTables = AdvTable("ranat");
	static Dictionary<int, VoiceData> voiceRanatDefaultDataTables = CosTable("ranat", 0);
	static Dictionary<int, VoiceData> voiceRanatHousemaidDataTables = CosTable("ranat", 1);
	static Dictionary<int, VoiceData> voiceRanatOuendanDataTables = CosTable("ranat", 2);
	static Dictionary<int, VoiceData> voiceRanatNekoDataTables = CosTable("ranat", 3);
	static Dictionary<int, VoiceData> voiceRanatTanuDataTables = CosTable("ranat", 4);
	static Dictionary<int, VoiceData> voiceRanatKumaDataTables = CosTable("ranat", 5);
	static Dictionary<int, VoiceData> voiceRanatUsaDataTables = CosTable("ranat", 6);
	static Dictionary<int, VoiceData> voiceRanatSwordDataTables = CosTable("ranat", 7);
	static Dictionary<int, VoiceData> voiceRanatHammerDataTables = CosTable("ranat", 8);
	static Dictionary<int, VoiceData> voiceRanatBowDataTables = CosTable("ranat", 9);
	static Dictionary<int, VoiceData> voiceRanatFistDataTables = CosTable("ranat", 10);
	static Dictionary<int, VoiceData> voiceRanatGunDataTables = CosTable("ranat", 11);
	static Dictionary<int, VoiceData> voiceRanatAxesDataTables = CosTable("ranat", 12);
	static Dictionary<int, VoiceData> voiceRanatStudentDataTables = CosTable("ranat", 13);
	// Sing
	static Dictionary<int, VoiceData> voiceSingDataTables = CharaTable("sing");
	static Dictionary<int, VoiceData> voiceSingHomeDataTables = HomeTable("sing");
	static Dictionary<int, VoiceData> voiceSingSelectDataTables = VoiceTable(new Dictionary<int, VoiceData>(), "singSelect", "sing", VoiceRandomData.arrayStr, 1);
	static Dictionary<int, VoiceData> voiceSingAdvDataTables = AdvTable("sing");
	static Dictionary<int, VoiceData> voiceSingDefaultDataTables = CosTable("sing", 0);
	static Dictionary<int, VoiceData> voiceSingHousemaidDataTables = CosTable("sing", 1);
	static Dictionary<int, VoiceData> voiceSingOuendanDataTables = CosTable("sing", 2);
	static Dictionary<int, VoiceData> voiceSingNekoDataTables = CosTable("sing", 3);
	static Dictionary<int, VoiceData> voiceSingTanuDataTables = CosTable("sing", 4);
	static Dictionary<int, VoiceData> voiceSingKumaDataTables = CosTable("sing", 5);
	static Dictionary<int, VoiceData> voiceSingUsaDataTables = CosTable("sing", 6);
	static Dictionary<int, VoiceData> voiceSingSwordDataTables = CosTable("sing", 7);
	static Dictionary<int, VoiceData> voiceSingHammerDataTables = CosTable("sing", 8);
	static Dictionary<int, VoiceData> voiceSingBowDataTables = CosTable("sing", 9);
	static Dictionary<int, VoiceData> voiceSingFistDataTables = CosTable("sing", 10);
	static Dictionary<int, VoiceData> voiceSingGunDataTables = CosTable("sing", 11);
	static Dictionary<int, VoiceData> voiceSingAxesDataTables = CosTable("sing", 12);
	static Dictionary<int, VoiceData> voiceSingStudentDataTables = CosTable("sing", 13);
	// Noel
	static Dictionary<int, VoiceData> voiceNoelDataTables = CharaTable("noel");
	static Dictionary<int, VoiceData> voiceNoelHomeDataTables = HomeTable("noel");
	static Dictionary<int, VoiceData> voiceNoelSelectDataTables = VoiceTable(new Dictionary<int, VoiceData>(), "noelSelect", "noel", VoiceRandomData.arrayStr, 1);
	static Dictionary<int, VoiceData> voiceNoelAdvDataTables = AdvTable("noel");
	static Dictionary<int, VoiceData> voiceNoelDefaultDataTables = CosTable("noel", 0);
	static Dictionary<int, VoiceData> voiceNoelHousemaidDataTables = CosTable("noel", 1);
	static Dictionary<int, VoiceData> voiceNoelOuendanDataTables = CosTable("noel", 2);
	static Dictionary<int, VoiceData> voiceNoelNekoDataTables = CosTable("noel", 3);
	static Dictionary<int, VoiceData> voiceNoelTanuDataTables = CosTable("noel", 4);
	static Dictionary<int, VoiceData> voiceNoelKumaDataTables = CosTable("noel", 5);
	static Dictionary<int, VoiceData> voiceNoelUsaDataTables = CosTable("noel", 6);
	static Dictionary<int, VoiceData> voiceNoelSwordDataTables = CosTable("noel", 7);
	static Dictionary<int, VoiceData> voiceNoelHammerDataTables = CosTable("noel", 8);
	static Dictionary<int, VoiceData> voiceNoelBowDataTables = CosTable("noel", 9);
	static Dictionary<int, VoiceData> voiceNoelFistDataTables = CosTable("noel", 10);
	static Dictionary<int, VoiceData> voiceNoelGunDataTables = CosTable("noel", 11);
	static Dictionary<int, VoiceData> voiceNoelAxesDataTables = CosTable("noel", 12);
	static Dictionary<int, VoiceData> voiceNoelStudentDataTables = CosTable("noel", 13);
	// Alber
	static Dictionary<int, VoiceData> voiceAlberDataTables = CharaTable("alber");
	static Dictionary<int, VoiceData> voiceAlberHomeDataTables = HomeTable("alber");
	static Dictionary<int, VoiceData> voiceAlberSelectDataTables = VoiceTable(new Dictionary<int, VoiceData>(), "alberSelect", "alber", VoiceRandomData.arrayStr, 1);
	static Dictionary<int, VoiceData> voiceAlberAdvDataTables = AdvTable("alber");
	static Dictionary<int, VoiceData> voiceAlberDefaultDataTables = CosTable("alber", 0);
	static Dictionary<int, VoiceData> voiceAlberHousemaidDataTables = CosTable("alber", 1);
	static Dictionary<int, VoiceData> voiceAlberOuendanDataTables = CosTable("alber", 2);
	static Dictionary<int, VoiceData> voiceAlberNekoDataTables = CosTable("alber", 3);
	static Dictionary<int, VoiceData> voiceAlberTanuDataTables = CosTable("alber", 4);
	static Dictionary<int, VoiceData> voiceAlberKumaDataTables = CosTable("alber", 5);
	static Dictionary<int, VoiceData> voiceAlberUsaDataTables = CosTable("alber", 6);
	static Dictionary<int, VoiceData> voiceAlberSwordDataTables = CosTable("alber", 7);
	static Dictionary<int, VoiceData> voiceAlberHammerDataTables = CosTable("alber", 8);
	static Dictionary<int, VoiceData> voiceAlberBowDataTables = CosTable("alber", 9);
	static Dictionary<int, VoiceData> voiceAlberFistDataTables = CosTable("alber", 10);
	static Dictionary<int, VoiceData> voiceAlberGunDataTables = CosTable("alber", 11);
	static Dictionary<int, VoiceData> voiceAlberAxesDataTables = CosTable("alber", 12);
	static Dictionary<int, VoiceData> voiceAlberStudentDataTables = CosTable("alber", 13);
	// NPC・ストーリー
	static Dictionary<int, VoiceData> voiceFritzAdvDataTables = AdvTable("fritz");
	static Dictionary<int, VoiceData> voiceGaudiAdvDataTables = AdvTable("gaudi");
	static Dictionary<int, VoiceData> voiceXenaAdvDataTables = AdvTable("xena");
	static Dictionary<int, VoiceData> voiceNunlyAdvDataTables = AdvTable("nunly");
	static Dictionary<int, VoiceData> voicePopoAdvDataTables = AdvTable("popo");
	static Dictionary<int, VoiceData> voiceKlugeAdvDataTables = AdvTable("kluge");
	static Dictionary<int, VoiceData> voiceMisakAdvDataTables = AdvTable("misak");
	static Dictionary<int, VoiceData> voiceTheoAdvDataTables = AdvTable("theo");
	static Dictionary<int, VoiceData> voiceTibeAdvDataTables = AdvTable("tibe");
	static Dictionary<int, VoiceData> voiceLmelAdvDataTables = AdvTable("lmel");
	static Dictionary<int, VoiceData> voiceMuguAdvDataTables = AdvTable("mugu");
	static Dictionary<int, VoiceData> voiceEchoAdvDataTables = AdvTable("echo");
	/// <summary>
	/// The numbered names go through AdvTable like the NPCs, which gives the folder "101Adv" and
	/// the file "101_adv_00001_00.mp3". Unlike the NPC and character tables, they are not entered
	/// in charaVoiceTables.
	/// </summary>
	static Dictionary<int, VoiceData> voice101AdvDataTables = AdvTable("101");
	static Dictionary<int, VoiceData> voice102AdvDataTables = AdvTable("102");
	static Dictionary<int, VoiceData> voice103AdvDataTables = AdvTable("103");
	static Dictionary<int, VoiceData> voice111AdvDataTables = AdvTable("111");
	static Dictionary<int, VoiceData> voice114AdvDataTables = AdvTable("114");
	static Dictionary<int, VoiceData> voice122AdvDataTables = AdvTable("122");
	static Dictionary<int, VoiceData> voice131AdvDataTables = AdvTable("131");
	static Dictionary<int, VoiceData> voice134AdvDataTables = AdvTable("134");
	static Dictionary<int, VoiceData> voice141AdvDataTables = AdvTable("141");
	static Dictionary<int, VoiceData> voice144AdvDataTables = AdvTable("144");
	static Dictionary<int, VoiceData> voice161AdvDataTables = AdvTable("161");

	// キャラごとのボイス音量（ActorName の番号）
	static Dictionary<int, Dictionary<int, VoiceData>> charaVoiceTables = new Dictionary<int, Dictionary<int, VoiceData>> {
		{ 1, voiceLilyDataTables }, { 2, voiceDasenDataTables }, { 3, voiceRanatDataTables },
		{ 4, voiceSingDataTables }, { 5, voiceNoelDataTables }, { 6, voiceAlberDataTables },
		{ 1001, voiceFritzAdvDataTables }, { 1002, voiceGaudiAdvDataTables }, { 1003, voiceXenaAdvDataTables },
		{ 1004, voiceNunlyAdvDataTables }, { 1005, voicePopoAdvDataTables }, { 1006, voiceKlugeAdvDataTables },
		{ 1007, voiceMisakAdvDataTables }, { 1008, voiceTheoAdvDataTables }, { 1009, voiceTibeAdvDataTables },
		{ 1010, voiceLmelAdvDataTables }, { 1011, voiceMuguAdvDataTables }, { 1012, voiceEchoAdvDataTables }
	};

	/// <summary>
	/// The key is the enum's int value and the path is "BGM/bgm_" plus the lower-cased member name.
	/// Every entry loops at volume 1.0.
	/// </summary>
	static Dictionary<int, BgmData> BgmTable()
	{
		Dictionary<int, BgmData> table = new Dictionary<int, BgmData>();
		// Enum.GetValues returns one value per member name, so two members sharing a value would
		// make table.Add throw and fail type initialization.
		foreach (BgmNo no in System.Enum.GetValues(typeof(BgmNo)))
		{
			table.Add((int)no, new BgmData(1.0f, "BGM/bgm_" + no.ToString().ToLower() + ".mp3", true));
		}
		return table;
	}

	// バンドル（all / battle / adv / jingle）は SeNo の並びで決まる
	static Dictionary<int, SeData> SeTable()
	{
		Dictionary<int, SeData> table = new Dictionary<int, SeData>();
		// Every integer from 0 up to SE_MAX minus 1 gets an entry; a value with no member name
		// prints as its number in the file name.
		for (SeNo no = 0; no < SeNo.SE_MAX; no++)
		{
			// The chained tests assume Avoid < OpenStory < QuestDeath. A value below Avoid goes to
			// "all", a value from Avoid up to just below OpenStory goes to "battle", then "adv"
			// runs up to QuestDeath, and everything from there to SE_MAX goes to "jingle".
			string bundle = no < SeNo.Avoid ? "all" : no < SeNo.OpenStory ? "battle" : no < SeNo.QuestDeath ? "adv" : "jingle";
			table.Add((int)no, new SeData(1.0f, bundle + "/se_" + no.ToString().ToLower() + ".mp3"));
		}
		return table;
	}

	// 抽選データ data[index] のボイスを「バンドル名/キャラ名_ボイスファイル名」で足す
	static Dictionary<int, VoiceData> VoiceTable(Dictionary<int, VoiceData> table, string dir, string charName, string[] data, params int[] indexes)
	{
		// Indexes are handled in the order given, so that order fixes the keys; CharaTable depends
		// on this.
		foreach (int index in indexes)
		{
			// Only even positions of the split are taken and odd positions are skipped. For
			// example, "a.mp3,x,b.mp3,y" adds "dir/char_a.mp3" and "dir/char_b.mp3". A string with
			// no comma yields one entry, and a trailing comma leaves an empty last item.
			string[] ids = data[index].Split(',');
			for (int i = 0; i < ids.Length; i += 2)
			{
				// Using table.Count as the key numbers entries 0, 1, 2 and so on with no gaps,
				// because these builders only ever add. A table passed in that already had a gap
				// could collide and make Add throw.
				table.Add(table.Count, new VoiceData(1.0f, dir + "/" + charName + "_" + ids[i]));
			}
		}
		// The method returns the same dictionary it was given, after filling it, so callers can
		// chain calls or pass in a shared table.
		return table;
	}

	static Dictionary<int, VoiceData> EachTable(string dir, string[] charNames, string[] data, params int[] indexes)
	{
		// One dictionary collects every character, so keys continue from one name to the next
		// instead of restarting at 0.
		Dictionary<int, VoiceData> table = new Dictionary<int, VoiceData>();
		foreach (string charName in charNames)
		{
			// The result is not needed here because VoiceTable fills the table in place.
			VoiceTable(table, dir, charName, data, indexes);
		}
		return table;
	}

	// キャラ共通（インゲームの種別ボイス、コンボ、レベルアップ）
	static Dictionary<int, VoiceData> CharaTable(string name)
	{
		// The first call takes arrayStr indexes 0 to 13, all under the folder named after the
		// character.
		Dictionary<int, VoiceData> table = VoiceTable(new Dictionary<int, VoiceData>(), name, name, VoiceRandomData.arrayStr, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13);
		// The second call appends arrayStrSemi indexes 52 and then 39 to 44 into the same table.
		// The entries from index 52 therefore get lower keys than those from 39 to 44, and all of
		// them get keys above the arrayStr entries.
		return VoiceTable(table, name, name, VoiceRandomData.arrayStrSemi, 52, 39, 40, 41, 42, 43, 44);
	}

	// ホーム（全衣装の HOME）
	static Dictionary<int, VoiceData> HomeTable(string name)
	{
		// Every costume's home files go into one table under the folder name+"Home", keyed one
		// after another in costume order.
		Dictionary<int, VoiceData> table = new Dictionary<int, VoiceData>();
		for (int cos = 0; cos < COS_NAMES.Length; cos++)
		{
			// arrayStrCos holds four strings per costume, and the first of each group (4*cos) is
			// the home one; for costume 13 that is index 52.
			VoiceTable(table, name + "Home", name, VoiceRandomData.arrayStrCos, 4 * cos);
		}
		return table;
	}

	// 衣装ごと（QUEST_START / SKILL / QUEST_CLEAR）
	static Dictionary<int, VoiceData> CosTable(string name, int cos)
	{
		// CosTable reads the other three strings of the costume's group. For example, cos 2 reads
		// indexes 9, 10 and 11 into the folder name+"Ouendan"; cos 13 reaches index 55.
		return VoiceTable(new Dictionary<int, VoiceData>(), name + COS_NAMES[cos], name, VoiceRandomData.arrayStrCos, 4 * cos + 1, 4 * cos + 2, 4 * cos + 3);
	}

	static Dictionary<int, VoiceData> AdvTable(string name)
	{
		// This always yields exactly one entry, key 0, at name+"Adv/"+name+"_adv_00001_00.mp3",
		// for example "lilyAdv/lily_adv_00001_00.mp3".
		return VoiceTable(new Dictionary<int, VoiceData>(), name + "Adv", name, new string[] { "adv_00001_00.mp3" }, 0);
	}
	#endregion data
}
