/*
 * Keeps user settings in static fields and copies them to and from PlayerPrefs under keys that
 * match the field names. The static constructor fills defaults through ResetConfig. LoadConfig
 * then replaces only the fields whose keys are stored, and SaveConfig writes every field back and
 * flushes. SetSoundVolume saves first and then applies the three volumes to the audio sources
 * already under SoundManager.
 */
using UnityEngine;

/// <summary>
/// 端末に保存するユーザー設定（PlayerPrefs）
/// </summary>
public static class Config
{
	// 音量
	public static float bgmVolume;
	public static float seVolume;
	public static float voiceVolume;

	// 利き手
	public static HandednessType handedness;

	// 画質
	public static EffectQualityType effectQuality;
	public static ShadowQualityType shadowQuality;

	// インゲームのカメラ距離
	public static float CameraLength;

	// ソート
	public static int genieSortID;
	public static RECIPE_SORT recipeSortID;

	// 済んだチュートリアル（ビット）
	public static int tutorialState;

	// タイトルで再生するシステムボイスの順番
	public static int systemVoiceCounter;

	// お問い合わせ用のID
	public static string inviteCode_For_ContactUs;

	// 課金ロック
	public static bool isChargesLock;
	public static int chargesLockPassword;

	// オンラインモード
	public static bool IsOnlineMode;

	/// <summary>
	/// Runs before any member is first used, so LoadConfig always has defaults to fall back on.
	/// </summary>
	static Config()
	{
		ResetConfig();
	}

	/// <summary>
	/// 初期値に戻す
	/// </summary>
	public static void ResetConfig()
	{
		bgmVolume = 1.0f;
		seVolume = 1.0f;
		voiceVolume = 1.0f;
		handedness = HandednessType.RIGHT;
		effectQuality = EffectQualityType.HIGH;
		shadowQuality = ShadowQualityType.HIGH;
		CameraLength = 22.5f;
		genieSortID = 0;
		recipeSortID = RECIPE_SORT.DEFAULT;
		tutorialState = 0;
		inviteCode_For_ContactUs = string.Empty;
		isChargesLock = false;
		chargesLockPassword = 0;
		IsOnlineMode = true;
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	public static void LoadConfig()
	{
		// Each current value is the fallback, so a key that was never saved keeps its ResetConfig
		// value; on a first launch, for example, CameraLength stays 22.5.
		bgmVolume = PlayerPrefs.GetFloat("bgmVolume", bgmVolume);
		seVolume = PlayerPrefs.GetFloat("seVolume", seVolume);
		voiceVolume = PlayerPrefs.GetFloat("voiceVolume", voiceVolume);
		// Enums are stored as their int values, so reordering HandednessType, the quality enums or
		// RECIPE_SORT changes what the saved numbers mean.
		handedness = (HandednessType)PlayerPrefs.GetInt("handedness", (int)handedness);
		effectQuality = (EffectQualityType)PlayerPrefs.GetInt("effectQuality", (int)effectQuality);
		shadowQuality = (ShadowQualityType)PlayerPrefs.GetInt("shadowQuality", (int)shadowQuality);
		CameraLength = PlayerPrefs.GetFloat("CameraLength", CameraLength);
		genieSortID = PlayerPrefs.GetInt("genieSortID", genieSortID);
		recipeSortID = (RECIPE_SORT)PlayerPrefs.GetInt("recipeSortID", (int)recipeSortID);
		tutorialState = PlayerPrefs.GetInt("tutorialState", tutorialState);
		systemVoiceCounter = PlayerPrefs.GetInt("systemVoiceCounter", systemVoiceCounter);
		inviteCode_For_ContactUs = PlayerPrefs.GetString("inviteCode_For_ContactUs", inviteCode_For_ContactUs);
		// PlayerPrefs has no bool type, so flags are stored as 1 or 0, and any nonzero stored
		// value reads back as true.
		isChargesLock = PlayerPrefs.GetInt("isChargesLock", isChargesLock ? 1 : 0) != 0;
		chargesLockPassword = PlayerPrefs.GetInt("chargesLockPassword", chargesLockPassword);
		IsOnlineMode = PlayerPrefs.GetInt("IsOnlineMode", IsOnlineMode ? 1 : 0) != 0;
	}

	/// <summary>
	/// 保存
	/// </summary>
	public static void SaveConfig()
	{
		PlayerPrefs.SetFloat("bgmVolume", bgmVolume);
		PlayerPrefs.SetFloat("seVolume", seVolume);
		PlayerPrefs.SetFloat("voiceVolume", voiceVolume);
		PlayerPrefs.SetInt("handedness", (int)handedness);
		PlayerPrefs.SetInt("effectQuality", (int)effectQuality);
		PlayerPrefs.SetInt("shadowQuality", (int)shadowQuality);
		PlayerPrefs.SetFloat("CameraLength", CameraLength);
		PlayerPrefs.SetInt("genieSortID", genieSortID);
		PlayerPrefs.SetInt("recipeSortID", (int)recipeSortID);
		PlayerPrefs.SetInt("tutorialState", tutorialState);
		PlayerPrefs.SetInt("systemVoiceCounter", systemVoiceCounter);
		PlayerPrefs.SetString("inviteCode_For_ContactUs", inviteCode_For_ContactUs);
		PlayerPrefs.SetInt("isChargesLock", isChargesLock ? 1 : 0);
		PlayerPrefs.SetInt("chargesLockPassword", chargesLockPassword);
		PlayerPrefs.SetInt("IsOnlineMode", IsOnlineMode ? 1 : 0);
		// Flushes the preferences to storage now instead of when the application quits.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 音量を鳴っている音へ反映する
	/// </summary>
	public static void SetSoundVolume()
	{
		// Saving comes first, so the new volumes are stored even before they reach the sources
		// that are playing.
		SaveConfig();
		// Music volume goes to every BGMChannel under SoundManager. SE volume goes only to the
		// AudioSources on the first SEChannel found, and voice volume to the voice channel's
		// source list.
		foreach (BGMChannel channel in SoundManager.Instance.GetComponentsInChildren<BGMChannel>())
		{
			channel.Source.volume = bgmVolume;
		}
		foreach (AudioSource source in SoundManager.Instance.GetComponentInChildren<SEChannel>().GetComponents<AudioSource>())
		{
			source.volume = seVolume;
		}
		foreach (AudioSource source in SoundManager.Instance.VoiceChannel.sources)
		{
			source.volume = voiceVolume;
		}
	}
}
