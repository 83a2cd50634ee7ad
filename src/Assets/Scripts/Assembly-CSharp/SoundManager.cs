/*
 * Keeps one persistent sound manager in the scene and builds the list of voice data to load from
 * the characters chosen for each slot. Awake registers the single instance, keeps it across scene
 * loads, and looks up its BGM, SE and voice channel children. SelectCharInGame appends character
 * and variant names to the shared static comma-separated voiceDataSet and stores per-slot voice
 * tables. It then maps each name to a "VOICEn" key in PathDic and starts a coroutine chain that
 * waits for AssetBundleManager and passes the keys, PathDic and loadVoiceDataList to SOLoadData.
 * SelectCharHome instead shrinks voiceDataSet to the home and NPC entries. The static entry points
 * go through Instance, so Awake must have run first.
 */
using System.Collections;
using System.Collections.Generic;
using Mix;
using UnityEngine;

public partial class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Assigned by the first Awake to run; it stays null until then, and the static loading methods
	/// below call through it.
	/// </summary>
	public static SoundManager Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Set once in Awake from the "VOICEChannel" child; there is no setter, so callers share that
	/// one component.
	/// </summary>
	public VOICEChannel VoiceChannel
	{
		get
		{
			return _VoiceChannel;
		}
	}

	/// <summary>
	/// Plain flag with no logic in its accessors; callers set and read it to track loading state.
	/// </summary>
	public bool FinishLoading
	{
		get
		{
			return _FinishLoading;
		}
		set
		{
			_FinishLoading = value;
		}
	}

	public bool NowLoading
	{
		get
		{
			return _NowLoading;
		}
		set
		{
			_NowLoading = value;
		}
	}

	/// <summary>
	/// The first instance claims the singleton; a later copy, such as one placed in a scene loaded
	/// afterwards, destroys its own GameObject and returns at once. Without that return it would
	/// overwrite _instance and look up its own children.
	/// </summary>
	private void Awake()
	{
		if (_instance != null)
		{
			Object.Destroy(base.gameObject);
			return;
		}
		_instance = this;
		// Child lookups use exact names, so renaming a child in the prefab makes FindChild return
		// null and the GetComponent call on that line throw.
		_Transform = base.transform;
		Object.DontDestroyOnLoad(base.gameObject);
		_BGMChannelPrimary = _Transform.FindChild("BGMChannelPrimary").GetComponent<BGMChannel>();
		_BGMChannelSecondary = _Transform.FindChild("BGMChannelSecondary").GetComponent<BGMChannel>();
		_SEChannel = _Transform.FindChild("SEChannel").GetComponent<SEChannel>();
		_VoiceChannel = _Transform.FindChild("VOICEChannel").GetComponent<VOICEChannel>();
	}

	/// <summary>
	/// voiceDataSet is static, so this empty start value is the base that SelectCharInGame and
	/// SelectCharHome append to.
	/// </summary>
	private void Start()
	{
		voiceDataSet = string.Empty;
	}

	public void StartLoading()
	{
		StartCoroutine(Loading());
	}

	/// <summary>
	/// Empties the list that LoadData2 hands to SOLoadData; a null list is skipped instead of
	/// throwing.
	/// </summary>
	public static void UnloadVoice()
	{
		if (loadVoiceDataList != null)
		{
			loadVoiceDataList.Clear();
		}
	}

	/// <summary>
	/// num is the slot index and charNum the character id used to pick tables; the base name
	/// appended comes from charSet[num], and the tables come from charNum. For slots 1 to 3 a base
	/// name is added, and isNewChar set, only when charSet[num] differs from every earlier slot, so
	/// a character already present is not listed twice.
	/// </summary>
	public static void SelectCharInGame(int num, int charNum)
	{
		bool isNewChar = false;
		// Slot 0 always counts as new, but it adds its base name only while voiceDataSet is still
		// empty. Ids 1, 6, 2, 4, 3 and 5 map to the six names; any other id adds nothing.
		if (num == 0)
		{
			isNewChar = true;
			if (voiceDataSet == string.Empty && voiceDataSet.Length == 0)
			{
				if (charSet[0] == 1)
				{
					voiceDataSet = string.Empty + voiceDataSet + "lily";
				}
				else if (charSet[0] == 6)
				{
					voiceDataSet = string.Empty + voiceDataSet + "alber";
				}
				else if (charSet[0] == 2)
				{
					voiceDataSet = string.Empty + voiceDataSet + "dasen";
				}
				else if (charSet[0] == 4)
				{
					voiceDataSet = string.Empty + voiceDataSet + "sing";
				}
				else if (charSet[0] == 3)
				{
					voiceDataSet = string.Empty + voiceDataSet + "ranat";
				}
				else if (charSet[0] == 5)
				{
					voiceDataSet = string.Empty + voiceDataSet + "noel";
				}
			}
		}
		else if (num == 1)
		{
			// Example: with charSet[0] and charSet[1] both 1, slot 1 adds no name and isNewChar
			// stays false. The charNum switch then keeps voiceCharDataTablesSelect as the value
			// left by the earlier call.
			if (charSet[0] != charSet[1])
			{
				isNewChar = true;
				if (charSet[1] == 1)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",lily";
				}
				else if (charSet[1] == 6)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",alber";
				}
				else if (charSet[1] == 2)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",dasen";
				}
				else if (charSet[1] == 4)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",sing";
				}
				else if (charSet[1] == 3)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",ranat";
				}
				else if (charSet[1] == 5)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",noel";
				}
			}
		}
		else if (num == 2)
		{
			if (charSet[0] != charSet[2] && charSet[1] != charSet[2])
			{
				isNewChar = true;
				if (charSet[2] == 1)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",lily";
				}
				else if (charSet[2] == 6)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",alber";
				}
				else if (charSet[2] == 2)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",dasen";
				}
				else if (charSet[2] == 4)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",sing";
				}
				else if (charSet[2] == 3)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",ranat";
				}
				else if (charSet[2] == 5)
				{
					voiceDataSet = string.Empty + voiceDataSet + ",noel";
				}
			}
		}
		else if (num == 3 && charSet[0] != charSet[3] && charSet[1] != charSet[3] && charSet[2] != charSet[3])
		{
			isNewChar = true;
			if (charSet[3] == 1)
			{
				voiceDataSet = string.Empty + voiceDataSet + ",lily";
			}
			else if (charSet[3] == 6)
			{
				voiceDataSet = string.Empty + voiceDataSet + ",alber";
			}
			else if (charSet[3] == 2)
			{
				voiceDataSet = string.Empty + voiceDataSet + ",dasen";
			}
			else if (charSet[3] == 4)
			{
				voiceDataSet = string.Empty + voiceDataSet + ",sing";
			}
			else if (charSet[3] == 3)
			{
				voiceDataSet = string.Empty + voiceDataSet + ",ranat";
			}
			else if (charSet[3] == 5)
			{
				voiceDataSet = string.Empty + voiceDataSet + ",noel";
			}
		}
		// Runs for every slot, so each call appends one more ",inGameCommunication". Example: slot
		// 0 with charSet[0] = 1, charNum = 1 and setCos(0) = 0 gives
		// "lily,inGameCommunication,lilyDefault".
		voiceOtherDataTables = voiceCommuDataTables;
		voiceDataSet = string.Empty + voiceDataSet + ",inGameCommunication";
		// Picks the character's tables (only when isNewChar) and the variant tables chosen by
		// setCos(num), which takes values 0 to 13. A charNum outside the six ids, or a setCos
		// value outside 0 to 13, leaves the Select fields as the last call set them and appends no
		// variant name.
		switch (charNum)
		{
		case 1:
			if (isNewChar)
			{
				voiceCharDataTablesSelect = voiceLilyDataTables;
			}
			switch (setCos(num))
			{
			case 0:
				voiceSetDataTablesSelect = voiceLilyDefaultDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyDefault";
				break;
			case 1:
				voiceSetDataTablesSelect = voiceLilyHousemaidDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyHousemaid";
				break;
			case 2:
				voiceSetDataTablesSelect = voiceLilyOuendanDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyOuendan";
				break;
			case 3:
				voiceSetDataTablesSelect = voiceLilyNekoDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyNeko";
				break;
			case 4:
				voiceSetDataTablesSelect = voiceLilyTanuDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyTanu";
				break;
			case 5:
				voiceSetDataTablesSelect = voiceLilyKumaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyKuma";
				break;
			case 6:
				voiceSetDataTablesSelect = voiceLilyUsaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyUsa";
				break;
			case 7:
				voiceSetDataTablesSelect = voiceLilySwordDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilySword";
				break;
			case 8:
				voiceSetDataTablesSelect = voiceLilyHammerDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyHammer";
				break;
			case 9:
				voiceSetDataTablesSelect = voiceLilyBowDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyBow";
				break;
			case 10:
				voiceSetDataTablesSelect = voiceLilyFistDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyFist";
				break;
			case 11:
				voiceSetDataTablesSelect = voiceLilyGunDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyGun";
				break;
			case 12:
				voiceSetDataTablesSelect = voiceLilyAxesDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyAxes";
				break;
			case 13:
				voiceSetDataTablesSelect = voiceLilyStudentDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",lilyStudent";
				break;
			}
			break;
		case 6:
			if (isNewChar)
			{
				voiceCharDataTablesSelect = voiceAlberDataTables;
			}
			switch (setCos(num))
			{
			case 0:
				voiceSetDataTablesSelect = voiceAlberDefaultDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberDefault";
				break;
			case 1:
				voiceSetDataTablesSelect = voiceAlberHousemaidDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberHousemaid";
				break;
			case 2:
				voiceSetDataTablesSelect = voiceAlberOuendanDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberOuendan";
				break;
			case 3:
				voiceSetDataTablesSelect = voiceAlberNekoDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberNeko";
				break;
			case 4:
				voiceSetDataTablesSelect = voiceAlberTanuDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberTanu";
				break;
			case 5:
				voiceSetDataTablesSelect = voiceAlberKumaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberKuma";
				break;
			case 6:
				voiceSetDataTablesSelect = voiceAlberUsaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberUsa";
				break;
			case 7:
				voiceSetDataTablesSelect = voiceAlberSwordDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberSword";
				break;
			case 8:
				voiceSetDataTablesSelect = voiceAlberHammerDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberHammer";
				break;
			case 9:
				voiceSetDataTablesSelect = voiceAlberBowDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberBow";
				break;
			case 10:
				voiceSetDataTablesSelect = voiceAlberFistDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberFist";
				break;
			case 11:
				voiceSetDataTablesSelect = voiceAlberGunDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberGun";
				break;
			case 12:
				voiceSetDataTablesSelect = voiceAlberAxesDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberAxes";
				break;
			case 13:
				voiceSetDataTablesSelect = voiceAlberStudentDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",alberStudent";
				break;
			}
			break;
		case 2:
			if (isNewChar)
			{
				voiceCharDataTablesSelect = voiceDasenDataTables;
			}
			switch (setCos(num))
			{
			case 0:
				voiceSetDataTablesSelect = voiceDasenDefaultDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenDefault";
				break;
			case 1:
				voiceSetDataTablesSelect = voiceDasenHousemaidDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenHousemaid";
				break;
			case 2:
				voiceSetDataTablesSelect = voiceDasenOuendanDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenOuendan";
				break;
			case 3:
				voiceSetDataTablesSelect = voiceDasenNekoDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenNeko";
				break;
			case 4:
				voiceSetDataTablesSelect = voiceDasenTanuDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenTanu";
				break;
			case 5:
				voiceSetDataTablesSelect = voiceDasenKumaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenKuma";
				break;
			case 6:
				voiceSetDataTablesSelect = voiceDasenUsaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenUsa";
				break;
			case 7:
				voiceSetDataTablesSelect = voiceDasenSwordDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenSword";
				break;
			case 8:
				voiceSetDataTablesSelect = voiceDasenHammerDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenHammer";
				break;
			case 9:
				voiceSetDataTablesSelect = voiceDasenBowDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenBow";
				break;
			case 10:
				voiceSetDataTablesSelect = voiceDasenFistDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenFist";
				break;
			case 11:
				voiceSetDataTablesSelect = voiceDasenGunDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenGun";
				break;
			case 12:
				voiceSetDataTablesSelect = voiceDasenAxesDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenAxes";
				break;
			case 13:
				voiceSetDataTablesSelect = voiceDasenStudentDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",dasenStudent";
				break;
			}
			break;
		case 4:
			if (isNewChar)
			{
				voiceCharDataTablesSelect = voiceSingDataTables;
			}
			Debug.Log("SIG*** + " + num);
			switch (setCos(num))
			{
			case 0:
				voiceSetDataTablesSelect = voiceSingDefaultDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singDefault";
				break;
			case 1:
				voiceSetDataTablesSelect = voiceSingHousemaidDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singHousemaid";
				break;
			case 2:
				voiceSetDataTablesSelect = voiceSingOuendanDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singOuendan";
				break;
			case 3:
				voiceSetDataTablesSelect = voiceSingNekoDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singNeko";
				break;
			case 4:
				voiceSetDataTablesSelect = voiceSingTanuDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singTanu";
				break;
			case 5:
				voiceSetDataTablesSelect = voiceSingKumaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singKuma";
				break;
			case 6:
				voiceSetDataTablesSelect = voiceSingUsaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singUsa";
				break;
			case 7:
				voiceSetDataTablesSelect = voiceSingSwordDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singSword";
				break;
			case 8:
				voiceSetDataTablesSelect = voiceSingHammerDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singHammer";
				break;
			case 9:
				voiceSetDataTablesSelect = voiceSingBowDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singBow";
				break;
			case 10:
				voiceSetDataTablesSelect = voiceSingFistDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singFist";
				break;
			case 11:
				voiceSetDataTablesSelect = voiceSingGunDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singGun";
				break;
			case 12:
				voiceSetDataTablesSelect = voiceSingAxesDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singAxes";
				break;
			case 13:
				voiceSetDataTablesSelect = voiceSingStudentDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",singStudent";
				break;
			}
			break;
		case 3:
			if (isNewChar)
			{
				voiceCharDataTablesSelect = voiceRanatDataTables;
			}
			switch (setCos(num))
			{
			case 0:
				voiceSetDataTablesSelect = voiceRanatDefaultDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatDefault";
				break;
			case 1:
				voiceSetDataTablesSelect = voiceRanatHousemaidDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatHousemaid";
				break;
			case 2:
				voiceSetDataTablesSelect = voiceRanatOuendanDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatOuendan";
				break;
			case 3:
				voiceSetDataTablesSelect = voiceRanatNekoDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatNeko";
				break;
			case 4:
				voiceSetDataTablesSelect = voiceRanatTanuDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatTanu";
				break;
			case 5:
				voiceSetDataTablesSelect = voiceRanatKumaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatKuma";
				break;
			case 6:
				voiceSetDataTablesSelect = voiceRanatUsaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatUsa";
				break;
			case 7:
				voiceSetDataTablesSelect = voiceRanatSwordDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatSword";
				break;
			case 8:
				voiceSetDataTablesSelect = voiceRanatHammerDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatHammer";
				break;
			case 9:
				voiceSetDataTablesSelect = voiceRanatBowDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatBow";
				break;
			case 10:
				voiceSetDataTablesSelect = voiceRanatFistDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatFist";
				break;
			case 11:
				voiceSetDataTablesSelect = voiceRanatGunDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatGun";
				break;
			case 12:
				voiceSetDataTablesSelect = voiceRanatAxesDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatAxes";
				break;
			case 13:
				voiceSetDataTablesSelect = voiceRanatStudentDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",ranatStudent";
				break;
			}
			break;
		case 5:
			if (isNewChar)
			{
				voiceCharDataTablesSelect = voiceNoelDataTables;
			}
			switch (setCos(num))
			{
			case 0:
				voiceSetDataTablesSelect = voiceNoelDefaultDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelDefault";
				break;
			case 1:
				voiceSetDataTablesSelect = voiceNoelHousemaidDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelHousemaid";
				break;
			case 2:
				voiceSetDataTablesSelect = voiceNoelOuendanDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelOuendan";
				break;
			case 3:
				voiceSetDataTablesSelect = voiceNoelNekoDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelNeko";
				break;
			case 4:
				voiceSetDataTablesSelect = voiceNoelTanuDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelTanu";
				break;
			case 5:
				voiceSetDataTablesSelect = voiceNoelKumaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelKuma";
				break;
			case 6:
				voiceSetDataTablesSelect = voiceNoelUsaDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelUsa";
				break;
			case 7:
				voiceSetDataTablesSelect = voiceNoelSwordDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelSword";
				break;
			case 8:
				voiceSetDataTablesSelect = voiceNoelHammerDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelHammer";
				break;
			case 9:
				voiceSetDataTablesSelect = voiceNoelBowDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelBow";
				break;
			case 10:
				voiceSetDataTablesSelect = voiceNoelFistDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelFist";
				break;
			case 11:
				voiceSetDataTablesSelect = voiceNoelGunDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelGun";
				break;
			case 12:
				voiceSetDataTablesSelect = voiceNoelAxesDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelAxes";
				break;
			case 13:
				voiceSetDataTablesSelect = voiceNoelStudentDataTables;
				voiceDataSet = string.Empty + voiceDataSet + ",noelStudent";
				break;
			}
			break;
		}
		Debug.Log("voiceDataSet***" + voiceDataSet);
		// Stores the selections into slot num; only slots 0 to 6 are handled, and any other num
		// stores nothing.
		if (num == 0)
		{
			voiceCharDataTables[0] = voiceCharDataTablesSelect;
			voiceSetDataTables[0] = voiceSetDataTablesSelect;
		}
		if (num == 1)
		{
			voiceCharDataTables[1] = voiceCharDataTablesSelect;
			voiceSetDataTables[1] = voiceSetDataTablesSelect;
		}
		if (num == 2)
		{
			voiceCharDataTables[2] = voiceCharDataTablesSelect;
			voiceSetDataTables[2] = voiceSetDataTablesSelect;
		}
		if (num == 3)
		{
			voiceCharDataTables[3] = voiceCharDataTablesSelect;
			voiceSetDataTables[3] = voiceSetDataTablesSelect;
		}
		if (num == 4)
		{
			voiceCharDataTables[4] = voiceCharDataTablesSelect;
			voiceSetDataTables[4] = voiceSetDataTablesSelect;
		}
		if (num == 5)
		{
			voiceCharDataTables[5] = voiceCharDataTablesSelect;
			voiceSetDataTables[5] = voiceSetDataTablesSelect;
		}
		if (num == 6)
		{
			voiceCharDataTables[6] = voiceCharDataTablesSelect;
			voiceSetDataTables[6] = voiceSetDataTablesSelect;
		}
		// Collects file names from slots 1 to 6 of both arrays, all character tables first, then
		// all variant tables. hasVoiceData becomes true if any of those twelve tables has entries.
		bool hasVoiceData = false;
		if (voiceCharDataTables[1].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key in voiceCharDataTables[1].Keys)
		{
			voiceList.Add(voiceCharDataTables[1][key].fileName);
		}
		if (voiceCharDataTables[2].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key2 in voiceCharDataTables[2].Keys)
		{
			voiceList.Add(voiceCharDataTables[2][key2].fileName);
		}
		if (voiceCharDataTables[3].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key3 in voiceCharDataTables[3].Keys)
		{
			voiceList.Add(voiceCharDataTables[3][key3].fileName);
		}
		if (voiceCharDataTables[4].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key4 in voiceCharDataTables[4].Keys)
		{
			voiceList.Add(voiceCharDataTables[4][key4].fileName);
		}
		if (voiceCharDataTables[5].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key5 in voiceCharDataTables[5].Keys)
		{
			voiceList.Add(voiceCharDataTables[5][key5].fileName);
		}
		if (voiceCharDataTables[6].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key6 in voiceCharDataTables[6].Keys)
		{
			voiceList.Add(voiceCharDataTables[6][key6].fileName);
		}
		if (voiceSetDataTables[1].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key7 in voiceSetDataTables[1].Keys)
		{
			voiceList.Add(voiceSetDataTables[1][key7].fileName);
		}
		if (voiceSetDataTables[2].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key8 in voiceSetDataTables[2].Keys)
		{
			voiceList.Add(voiceSetDataTables[2][key8].fileName);
		}
		if (voiceSetDataTables[3].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key9 in voiceSetDataTables[3].Keys)
		{
			voiceList.Add(voiceSetDataTables[3][key9].fileName);
		}
		if (voiceSetDataTables[4].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key10 in voiceSetDataTables[4].Keys)
		{
			voiceList.Add(voiceSetDataTables[4][key10].fileName);
		}
		if (voiceSetDataTables[5].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key11 in voiceSetDataTables[5].Keys)
		{
			voiceList.Add(voiceSetDataTables[5][key11].fileName);
		}
		if (voiceSetDataTables[6].Count > 0)
		{
			hasVoiceData = true;
		}
		foreach (int key12 in voiceSetDataTables[6].Keys)
		{
			voiceList.Add(voiceSetDataTables[6][key12].fileName);
		}
		// When all twelve tables are empty, the method returns here, before PathDic is replaced,
		// so the previous mapping stays in place and no load starts.
		if (!hasVoiceData)
		{
			return;
		}
		Dictionary<string, List<string>> pathDic = new Dictionary<string, List<string>>();
		// Names are keyed by their position in the split string. A string with more than sixteen
		// pieces makes voiceKeys[i] throw for the later ones, and the empty catch drops those
		// names.
		string[] voiceKeys = new string[16]
		{
			"VOICE0", "VOICE1", "VOICE2", "VOICE3", "VOICE4", "VOICE5", "VOICE6", "VOICE7", "VOICE8", "VOICE9",
			"VOICE10", "VOICE11", "VOICE12", "VOICE13", "VOICE14", "VOICE15"
		};
		// A fresh dictionary each time, so PathDic holds only the names from the current
		// voiceDataSet.
		Instance.PathDic = new Dictionary<string, string>();
		if (voiceDataSet != null && voiceDataSet.Length != 0 && !(voiceDataSet == string.Empty))
		{
			// Empty pieces are skipped but still use up an index. Example: ",lilyHome" splits into
			// "" and "lilyHome", so only VOICE1 -> lilyHome is added.
			string[] dataNames = voiceDataSet.Split(',');
			if (dataNames.Length > 0)
			{
				for (int i = 0; i < dataNames.Length; i++)
				{
					if (!(dataNames[i] == string.Empty))
					{
						try
						{
							Debug.LogWarning("stArrayData2=" + voiceKeys[i] + ":" + dataNames[i] + ":" + i);
							Instance.PathDic.Add(voiceKeys[i], dataNames[i]);
						}
						catch
						{
						}
					}
				}
			}
		}
		// Built with the same index and skip rules as the loop above, so every key in nameList is
		// a key that was just added to PathDic. LoadData2 depends on this when it reads
		// PathDic[name].
		List<string> nameList = new List<string>();
		if (voiceDataSet != null && voiceDataSet.Length != 0 && !(voiceDataSet == string.Empty))
		{
			string[] dataNames2 = voiceDataSet.Split(',');
			if (dataNames2.Length > 0)
			{
				for (int j = 0; j < dataNames2.Length; j++)
				{
					if (!(dataNames2[j] == string.Empty))
					{
						try
						{
							nameList.Add(voiceKeys[j]);
						}
						catch
						{
						}
					}
				}
			}
		}
		// The new pathDic passed along is empty; the names are resolved later through the
		// instance's PathDic.
		Instance.SoundLoad2(nameList, pathDic);
	}

	/// <summary>
	/// Calls Load2 immediately and then ends. Each step from SoundLoad2 to LoadData2 goes through
	/// StartCoroutine on this component, so it needs this GameObject to be active.
	/// </summary>
	public IEnumerator DataLoad2(List<string> _nameList, Dictionary<string, List<string>> _pathDic)
	{
		Load2(_nameList, _pathDic);
		yield break;
	}

	public void SoundLoad2(List<string> _nameList, Dictionary<string, List<string>> _pathDic)
	{
		StartCoroutine(DataLoad2(_nameList, _pathDic));
	}

	/// <summary>
	/// Only the name list is forwarded; the dictionary argument is not passed to LoadData2.
	/// </summary>
	public void Load2(List<string> _nameList, Dictionary<string, List<string>> _pathDic)
	{
		StartCoroutine(LoadData2(_nameList));
	}

	/// <summary>
	/// Polls once per frame until AssetBundleManager reports it is not loading, so the bundle
	/// request starts only after any load in progress.
	/// </summary>
	private IEnumerator LoadData2(List<string> _nameList)
	{
		while (AssetBundleManager.NowLoading)
		{
			yield return null;
		}
		// PathDic is read after the wait, so it reflects the latest SelectCharInGame call, not
		// necessarily the one that built _nameList. The concatenated names only serve to check
		// that at least one key maps to a non-empty name before SOLoadData is started.
		string checkName = string.Empty;
		if (_nameList.Count > 0)
		{
			foreach (string name in _nameList)
			{
				checkName += PathDic[name];
			}
			if (checkName != string.Empty && _nameList.Count != 0)
			{
				StartCoroutine(AssetBundleManager.Instance.SOLoadData(_nameList, PathDic, loadVoiceDataList));
			}
		}
		yield break;
	}

	/// <summary>
	/// Appends the home entry for the character in slot num, or ",npcDefault" for any id outside
	/// the six. Each entry is added only if voiceDataSet does not already contain it. Example: an
	/// empty voiceDataSet with charSet[num] = 3 becomes ",ranatHome". The check is a substring
	/// Contains, not a comparison against whole comma-separated pieces.
	/// </summary>
	public static void voiceDataSetSystem(int num)
	{
		if (charSet[num] == 1)
		{
			if (!voiceDataSet.Contains("lilyHome"))
			{
				voiceDataSet = string.Empty + voiceDataSet + ",lilyHome";
			}
		}
		else if (charSet[num] == 6)
		{
			if (!voiceDataSet.Contains("alberHome"))
			{
				voiceDataSet = string.Empty + voiceDataSet + ",alberHome";
			}
		}
		else if (charSet[num] == 2)
		{
			if (!voiceDataSet.Contains("dasenHome"))
			{
				voiceDataSet = string.Empty + voiceDataSet + ",dasenHome";
			}
		}
		else if (charSet[num] == 4)
		{
			if (!voiceDataSet.Contains("singHome"))
			{
				voiceDataSet = string.Empty + voiceDataSet + ",singHome";
			}
		}
		else if (charSet[num] == 3)
		{
			if (!voiceDataSet.Contains("ranatHome"))
			{
				voiceDataSet = string.Empty + voiceDataSet + ",ranatHome";
			}
		}
		else if (charSet[num] == 5)
		{
			if (!voiceDataSet.Contains("noelHome"))
			{
				voiceDataSet = string.Empty + voiceDataSet + ",noelHome";
			}
		}
		else if (!voiceDataSet.Contains("npcDefault"))
		{
			voiceDataSet += ",npcDefault";
		}
	}

	/// <summary>
	/// Makes sure the slot's home entry is present, then rebuilds voiceDataSet from only the seven
	/// home and npcDefault names. Each is kept once, at its first position, with a comma before it.
	/// Example: "lily,inGameCommunication,lilyDefault" with charSet[num] = 1 first gains
	/// ",lilyHome" and then becomes ",lilyHome". The result keeps at least the entry that
	/// voiceDataSetSystem ensured.
	/// </summary>
	public static string SelectCharHome(int num, int charNum, int setCosNum)
	{
		voiceDataSetSystem(num);
		if (voiceDataSet != null && voiceDataSet.Length != 0 && !(voiceDataSet == string.Empty))
		{
			string[] dataNames = voiceDataSet.Split(',');
			if (dataNames.Length > 0)
			{
				string result = string.Empty;
				List<string> added = new List<string>();
				for (int i = 0; i < dataNames.Length; i++)
				{
					if (!(dataNames[i] == string.Empty))
					{
						if (added.Contains(dataNames[i]))
						{
							continue;
						}
						added.Add(dataNames[i]);
						if (dataNames[i] == "lilyHome")
						{
							result = result + "," + dataNames[i];
						}
						if (dataNames[i] == "dasenHome")
						{
							result = result + "," + dataNames[i];
						}
						if (dataNames[i] == "ranatHome")
						{
							result = result + "," + dataNames[i];
						}
						if (dataNames[i] == "singHome")
						{
							result = result + "," + dataNames[i];
						}
						if (dataNames[i] == "noelHome")
						{
							result = result + "," + dataNames[i];
						}
						if (dataNames[i] == "alberHome")
						{
							result = result + "," + dataNames[i];
						}
						if (dataNames[i] == "npcDefault")
						{
							result = result + "," + dataNames[i];
						}
					}
				}
				// The rebuilt string always starts with a comma. A later SelectCharInGame split
				// therefore yields an empty first piece, and VOICE0 gets no entry.
				voiceDataSet = result;
			}
		}
		return voiceDataSet;
	}

	public static void SelectCharHome2(int num, int charNum, int setCosNum)
	{
		if (voiceDataSet != null && voiceDataSet.Length != 0 && !(voiceDataSet == string.Empty))
		{
		}
	}
}
