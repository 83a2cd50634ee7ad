/*
 * Plays character voice clips on the AudioSource components of its own GameObject, and the object
 * survives scene loads. Awake copies the sources into six channel slots and resets each slot's
 * state. Update clears a slot's saved category whenever its source is idle, and the static
 * setCategory and getCategory read and write that shared category table. getRandDataReturn
 * validates an actor ID and a category, then getCategoryRandData picks an id/percent table from
 * VoiceRandomData. randDataSubroutine parses that table into instance fields, and a weighted
 * random id is drawn from them. PlayVoice starts playback on a free source, and the stop methods
 * end playback and release cached clips per slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class VOICEChannel : MonoBehaviour
{
	public enum VoiceCategory
	{
		COMMUNICATION = 0,
		QUEST_CLEAR = 1,
		BOSS_KILL_HUMAN = 2,
		BOSS_KILL = 3,
		ATTACK_RUSH_END = 4,
		ATTACK_RUSH_START = 5,
		DEAD = 6,
		SKILL = 7,
		TREASURE = 8,
		NORMAL_ENEMY_KILL = 9,
		DAMAGE_BACK = 10,
		DAMAGE = 11,
		ATTACK_START = 12,
		ATTACK_NORMAL_COMBO = 13,
		ATTACK_NORMAL = 14,
		AVOIDANCE = 15,
		LV_UP = 16,
		HOME = 17,
		QUEST_START = 18,
		TITLE_CALL_DOCOMO = 19,
		TITLE_CALL_GULTI = 20,
		TITLE_CALL_NORMAL = 21,
		POSITIVE = 22,
		GREETING = 23,
		QUESTION = 24,
		NEGATIVE = 25,
		PERPLEXITY = 26,
		SAD = 27,
		ANGRY = 28,
		GLAD = 29,
		PECULIAR = 30,
		SPECIAL_PRODUCTION_ONE_SHOT = 31,
		SPECIAL_PRODUCTION_RANDOM_1 = 32,
		SPECIAL_PRODUCTION_RANDOM_2 = 33,
		SPECIAL_PRODUCTION_RANDOM_3 = 34,
		SPECIAL_PRODUCTION_RANDOM_4 = 35,
		SPECIAL_PRODUCTION_RANDOM_5 = 36,
		SPECIAL_PRODUCTION_RANDOM_6 = 37,
		SPECIAL_PRODUCTION_RANDOM_7 = 38,
		VOICECATEGORY_MAX = 39,
		NON = 999
	}

	/// <summary>
	/// All AudioSource components on this object, filled in Awake. Unity does not serialize this
	/// field.
	/// </summary>
	[NonSerialized]
	public AudioSource[] sources;

	private Transform _Transform;

	/// <summary>
	/// Six fixed channel slots. Awake fills one slot per source found, and the stop and query
	/// methods index the slots directly.
	/// </summary>
	private AudioSource[] _VoiceChannel = new AudioSource[6];

	private AudioClip[] _VoiceChannelClip = new AudioClip[6];

	private AudioSource _VoiceChannelMain;

	private AudioSource _VoiceChannelSub;

	private string _VoiceNameMain;

	private string _VoiceNameSub;

	public static int[] communicationID = new int[4];

	private int[] userID = new int[6];

	private int[] userActorID = new int[6];

	/// <summary>
	/// Static, so every VOICEChannel instance shares one category per slot. NON marks a slot with
	/// nothing recorded.
	/// </summary>
	private static VoiceCategory[] userSaveCategory = new VoiceCategory[6];

	private System.Random cRandom = new System.Random();

	/// <summary>
	/// Results of the latest randDataSubroutine parse, which getRandDataReturn reads straight
	/// afterwards. Each parse overwrites them.
	/// </summary>
	private string[] randId;

	private int[] randParsent;

	private int countStr;

	private static Dictionary<string, int> xp;

	private void Awake()
	{
		_Transform = base.transform;
		// Keeps the GameObject alive across scene loads so the voice channels persist.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		sources = _Transform.GetComponents<AudioSource>();
		for (int i = 0; i < sources.Length; i++)
		{
			_VoiceChannel[i] = sources[i];
			userID[i] = -1;
			userActorID[i] = -1;
			userSaveCategory[i] = VoiceCategory.NON;
		}
	}

	private IEnumerator Start()
	{
		yield break;
	}

	private void Update()
	{
		if (sources != null && sources.Length > 0)
		{
			for (int i = 0; i < sources.Length; i++)
			{
				// A finished or stopped source has its saved category reset to NON on every frame.
				if (!_VoiceChannel[i].isPlaying)
				{
					userSaveCategory[i] = VoiceCategory.NON;
				}
			}
		}
	}

	private void LateUpdate()
	{
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	private void OnDestroy()
	{
		VoiceStopAll();
	}

	/// <summary>
	/// Returns the first source that has no clip or is not playing. When all are busy, force makes
	/// it return the first source so that source is taken over; without force the result is null.
	/// </summary>
	public AudioSource GetUseSource(AudioClip same_clip = null, bool force = false)
	{
		for (int i = 0; i < sources.Length; i++)
		{
			if (sources[i].clip == null || !sources[i].isPlaying)
			{
				return sources[i];
			}
		}
		if (force)
		{
			return sources[0];
		}
		return null;
	}

	public static void setCategory(int num, VoiceCategory category)
	{
		userSaveCategory[num] = category;
	}

	public static VoiceCategory getCategory(int num)
	{
		return userSaveCategory[num];
	}

	public void getCategoryRandData(int actorID, int partsSetNum, VoiceCategory category)
	{
		// Matches on the enum member's name as a string, so renaming a member stops its case from
		// matching.
		switch (string.Empty + category)
		{
		case "ATTACK_START":
			randDataSubroutine(VoiceRandomData.arrayStr[1]);
			break;
		case "ATTACK_NORMAL":
			randDataSubroutine(VoiceRandomData.arrayStr[2]);
			break;
		case "ATTACK_RUSH_START":
			if (actorID == 1)
			{
				randDataSubroutine(VoiceRandomData.arrayStr[13]);
			}
			else
			{
				randDataSubroutine(VoiceRandomData.arrayStr[3]);
			}
			break;
		case "ATTACK_RUSH_END":
			randDataSubroutine(VoiceRandomData.arrayStr[4]);
			break;
		case "AVOIDANCE":
			randDataSubroutine(VoiceRandomData.arrayStr[5]);
			break;
		case "DAMAGE":
			randDataSubroutine(VoiceRandomData.arrayStr[6]);
			break;
		case "DAMAGE_BACK":
			randDataSubroutine(VoiceRandomData.arrayStr[7]);
			break;
		case "TREASURE":
			randDataSubroutine(VoiceRandomData.arrayStr[8]);
			break;
		case "NORMAL_ENEMY_KILL":
			randDataSubroutine(VoiceRandomData.arrayStr[9]);
			break;
		case "BOSS_KILL":
			randDataSubroutine(VoiceRandomData.arrayStr[10]);
			break;
		case "BOSS_KILL_HUMAN":
			randDataSubroutine(VoiceRandomData.arrayStr[11]);
			break;
		case "DEAD":
			randDataSubroutine(VoiceRandomData.arrayStr[12]);
			break;
		case "TITLE_CALL_DOCOMO":
			randDataSubroutine(VoiceRandomData.arrayStr[0]);
			break;
		case "SPECIAL_PRODUCTION_RANDOM_1":
			randDataSubroutine(VoiceRandomData.arrayStrPopo[0]);
			break;
		case "SPECIAL_PRODUCTION_RANDOM_2":
			randDataSubroutine(VoiceRandomData.arrayStrPopo[1]);
			break;
		case "SPECIAL_PRODUCTION_RANDOM_3":
			randDataSubroutine(VoiceRandomData.arrayStrPopo[2]);
			break;
		case "SPECIAL_PRODUCTION_RANDOM_4":
			randDataSubroutine(VoiceRandomData.arrayStrPopo[3]);
			break;
		case "SPECIAL_PRODUCTION_RANDOM_5":
			randDataSubroutine(VoiceRandomData.arrayStrPopo[4]);
			break;
		case "SPECIAL_PRODUCTION_RANDOM_6":
			randDataSubroutine(VoiceRandomData.arrayStrPopo[5]);
			break;
		case "SPECIAL_PRODUCTION_RANDOM_7":
			randDataSubroutine(VoiceRandomData.arrayStrPopo[6]);
			break;
		case "SKILL":
		case "HOME":
		case "QUEST_START":
		case "QUEST_CLEAR":
			// These four categories also depend on the parts set number, so the next method
			// resolves them.
			getCategoryRandDataPartsSetNum(actorID, partsSetNum, category);
			break;
		}
	}

	public void randDataSubroutine(string str)
	{
		// Expects id and percent pairs, e.g. "a,30,b,70" gives ids a and b with weights 30 and 70.
		// The count is halved with integer division, so an odd trailing item is dropped. A percent
		// that is not a number makes int.Parse throw.
		string[] array = str.Split(',');
		countStr = array.Length / 2;
		randId = new string[countStr];
		randParsent = new int[countStr];
		for (int i = 0; i < countStr; i++)
		{
			randId[i] = array[i * 2];
			randParsent[i] = int.Parse(string.Empty + array[i * 2 + 1]);
		}
	}

	public void getCategoryRandDataPartsSetNum(int actorID, int partsSetNum, VoiceCategory category)
	{
		// Maps HOME, QUEST_START, SKILL and QUEST_CLEAR to columns 0 to 3 and reads arrayStrCos at
		// 4 * partsSetNum + column, e.g. partsSetNum 2 with SKILL gives index 10. For HOME and
		// QUEST_START, certain actor IDs use fixed entries instead.
		int num = 0;
		switch (category)
		{
		case VoiceCategory.HOME:
			num = 0;
			break;
		case VoiceCategory.QUEST_START:
			num = 1;
			break;
		case VoiceCategory.SKILL:
			num = 2;
			break;
		case VoiceCategory.QUEST_CLEAR:
			num = 3;
			break;
		}
		if (num == 0)
		{
			switch (actorID)
			{
			case 1008:
			case 1009:
				randDataSubroutine(VoiceRandomData.arrayStrCos[56]);
				break;
			case 1006:
			case 1007:
				randDataSubroutine(VoiceRandomData.arrayStrCos[57]);
				break;
			default:
				randDataSubroutine(VoiceRandomData.arrayStrCos[4 * partsSetNum + num]);
				break;
			}
		}
		else if (num == 1)
		{
			switch (actorID)
			{
			case 1008:
			case 1009:
				randDataSubroutine(VoiceRandomData.arrayStrCos[58]);
				break;
			case 1006:
				randDataSubroutine(VoiceRandomData.arrayStrCos[61]);
				break;
			case 1007:
				randDataSubroutine(VoiceRandomData.arrayStrCos[59]);
				break;
			default:
				randDataSubroutine(VoiceRandomData.arrayStrCos[4 * partsSetNum + num]);
				break;
			}
		}
		else
		{
			randDataSubroutine(VoiceRandomData.arrayStrCos[4 * partsSetNum + num]);
		}
	}

	public string getRandDataReturn(int acterID, int partsSetNum, VoiceCategory category)
	{
		// Accepts actor IDs 1 to 6 and 1001 to 1012 only. Any other ID returns "non" before any
		// table is parsed.
		if (acterID < 1 || (acterID > 6 && (acterID < 1001 || acterID > 1012)))
		{
			return "non";
		}
		if (category == VoiceCategory.SKILL || category == VoiceCategory.HOME || category == VoiceCategory.QUEST_START || category == VoiceCategory.QUEST_CLEAR)
		{
			if (partsSetNum < 0)
			{
				return "non";
			}
		}
		// Limits category to the range COMMUNICATION through SPECIAL_PRODUCTION_RANDOM_7, so
		// VOICECATEGORY_MAX and NON are rejected.
		if (category < VoiceCategory.COMMUNICATION || category > VoiceCategory.VOICECATEGORY_MAX - 1)
		{
			return "non";
		}
		getCategoryRandData(acterID, partsSetNum, category);
		if (countStr > 0)
		{
			// Builds cumulative upper bounds in array and lower bounds in array2. For weights 30
			// and 70, array becomes 30 and 100, and array2 becomes 0 and 31.
			int[] array = new int[countStr];
			int[] array2 = new int[countStr];
			for (int i = 0; i < countStr; i++)
			{
				if (i == 0)
				{
					array[i] = randParsent[i];
					array2[i] = 0;
					continue;
				}
				for (int j = 0; j <= i; j++)
				{
					array[i] += randParsent[j];
				}
				array2[i] = array[i - 1] + 1;
			}
			// Next has an exclusive upper bound, so the draw is 1 to 99. With the bounds above, a
			// draw of 1 to 30 picks the first id and 31 to 99 picks the second. If the weights add
			// up to less than the draw, no range matches and the method falls through to "non".
			int num = cRandom.Next(1, 100);
			for (int k = 0; k < countStr; k++)
			{
				if (num <= array[k] && num >= array2[k])
				{
					return randId[k];
				}
			}
		}
		Debug.LogWarning("3non");
		return "non";
	}

	public void PlayVoice(AudioClip _clip, float _volume, bool _duplicationFlag = false)
	{
		if (_clip == null)
		{
			return;
		}
		// Because force is true, a source comes back whenever the object has at least one
		// AudioSource.
		AudioSource useSource = GetUseSource(_clip, true);
		if (!(useSource == null))
		{
			// When duplication is allowed and the chosen source still holds a clip with the same
			// name, that source is stopped and cleared before the new clip is assigned.
			if (_duplicationFlag && (bool)useSource.clip && useSource.clip.name == _clip.name)
			{
				Debug.LogWarning("やり直し");
				useSource.Stop();
				useSource.clip = null;
			}
			useSource.clip = _clip;
			// Scales the volume by the global voice volume, e.g. 0.8 with a master value of 0.5
			// plays at 0.4. Pan and pitch are reset so earlier settings on a reused source do not
			// carry over.
			useSource.volume = _volume * SoundManager.MasterVoiceVolume;
			useSource.pan = 0f;
			useSource.pitch = 1f;
			useSource.Play();
			if (!_duplicationFlag)
			{
				// Only non-duplicate plays pass a coroutine to SoundManager, with the clip length
				// as its time argument.
				SoundManager.SetCoroutine(KillAudioSourceCoroutine(useSource, null, _clip.length));
			}
		}
	}

	private IEnumerator KillAudioSourceCoroutine(AudioSource _source, AudioClip _clip, float _killTime)
	{
		yield break;
	}

	public bool GetVoiceIsPlay(int num)
	{
		return _VoiceChannel[num].isPlaying;
	}

	public void VoiceStopLocal(int num)
	{
		// -1 marks no slot and is ignored. Otherwise, if the slot is playing it is stopped and its
		// category cleared. The slot's clip is then detached, and any clip cached for that slot is
		// released with Resources.UnloadAsset.
		if (num != -1)
		{
			if (_VoiceChannel[num].isPlaying)
			{
				_VoiceChannel[num].Stop();
				userSaveCategory[num] = VoiceCategory.NON;
			}
			_VoiceChannel[num].clip = null;
			if (_VoiceChannelClip[num] != null)
			{
				Resources.UnloadAsset(_VoiceChannelClip[num]);
				_VoiceChannelClip[num] = null;
			}
		}
	}

	public void VoiceStopAll()
	{
		// Covers all six slots by a fixed count. OnDestroy calls this method, so playback on every
		// slot ends when the object is destroyed.
		for (int i = 0; i < 6; i++)
		{
			VoiceStopLocal(i);
		}
	}
}
