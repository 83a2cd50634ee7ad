// SoundManager's BGM, SE and character voices on the Unity stand-in's AudioSources.
using System.IO;
using UnityEngine;
using Xunit;

public class SoundTests : PlayerTest
{
	const string Setting = "HUDRoot/HUDCamera/Overlay/SettingMenu";

	/// <summary>
	/// GetComponent returns only the first AudioSource on the channel object, while Playing below
	/// looks at all of them.
	/// </summary>
	static AudioSource Source(string channel)
	{
		return Player.Resolve("SoundManager/" + channel).GetComponent<AudioSource>();
	}

	// the AudioSource of the channel that plays a clip whose name starts so (null: none plays one)
	internal static AudioSource Playing(string channel, string clipPrefix)
	{
		// Every AudioSource on the channel is checked, and the first that is playing a matching
		// clip is returned.
		foreach (AudioSource s in Player.Resolve("SoundManager/" + channel).GetComponents<AudioSource>())
			if (s.isPlaying && s.clip != null && s.clip.name.StartsWith(clipPrefix)) return s;
		return null;
	}

	[Fact]
	public void HomePlaysItsBgmLoopingAndASwitchFadesItOutAndStopBgmStopsAll()
	{
		FirstLaunchToHome();
		AudioSource primary = Source("BGMChannelPrimary");
		AudioSource secondary = Source("BGMChannelSecondary");
		Assert.Equal("bgm_home", primary.clip.name);
		Assert.True(primary.loop);
		Assert.True(primary.isPlaying);
		Assert.Equal(Config.bgmVolume, primary.volume);

		// the next BGM on the other channel while the home BGM fades out over a second
		Run("call SoundManager FadeStopPlayBGM FACTORY 1");
		// This is a midway check: the new BGM has already started while the home BGM is still
		// fading, so its volume is below 1.
		Run("wait 30");
		Assert.Equal("bgm_factory", secondary.clip.name);
		Assert.True(secondary.isPlaying && secondary.loop);
		Assert.True(primary.isPlaying && primary.volume < 1f);
		// After 70 waits in all, the fade is over and the primary channel has stopped.
		Run("wait 40");
		Assert.False(primary.isPlaying);

		Run("call SoundManager StopBGM");
		Assert.False(primary.isPlaying || secondary.isPlaying);
	}

	[Fact]
	public void TheSeSliderPlaysDecideAtTheNewSeVolumeAndNothingWithSeOff()
	{
		// There is no FirstLaunchToHome here, so the settings menu opens over the boot screens
		// once they have settled.
		Run("wait 900");
		Run("open SettingMenu");
		Run("wait 60");

		// Setting the slider value does not fire its handler, so the handler is called next.
		Run("call " + Setting + "/seVolume set_value 0.5");
		Run("call " + Setting + " OnValueChangeSE");
		AudioSource se = Playing("SEChannel", "se_decide");
		Assert.NotNull(se);
		Assert.Equal(0.5f, Config.seVolume);
		Assert.Equal(0.5f, se.volume);

		Run("call SoundManager SEOnOff");
		// The wait lets the first se_decide finish, so any se_ clip still playing after the second
		// call would come from that call.
		Run("wait 30");
		Run("call " + Setting + " OnValueChangeSE");
		Assert.Null(Playing("SEChannel", "se_"));
	}

	// the settings' BGM slider sets the playing BGM's volume at once, and only the BGM's
	[Fact]
	public void TheBgmSliderSetsThePlayingBgmsVolumeAtOnce()
	{
		FirstLaunchToHome();
		Run("call HUDRoot/HUDCamera/Menu/HomeMenu OnClickedMenuButton");
		Run("wait 60");
		Run("call HUDRoot/HUDCamera/Overlay/HomeRootMenu OnClickedSettingButton");
		Run("wait 60");
		Run("call " + Setting + "/bgmVolume set_value 0.3");
		Run("call " + Setting + " OnValueChangeBGM");
		Assert.True(Source("BGMChannelPrimary").isPlaying);
		Assert.Equal(0.3f, Source("BGMChannelPrimary").volume);
		// The SE and voice channels stay at 1, which shows that the BGM slider leaves them alone.
		Assert.Equal(1f, Source("SEChannel").volume);
		Assert.Equal(1f, Source("VOICEChannel").volume);
	}

	[Fact]
	public void TheHomeVoicePicksFromTheCostumesTableAtTheCharactersVolume()
	{
		FirstLaunchToHome();
		Run("open SettingMenu");
		Run("wait 60");
		Run("call " + Setting + "/voiceVolume set_value 0.5");
		Run("call " + Setting + " OnValueChangeVoice");

		// Lily (1) in the tops and bottoms 2100300/4100300: costume 2, whose HOME voices are cos_00003_*
		Assert.Equal(2, HomeMenu.setCos(0, 2100300, 4100300, -1));
		Run("call HUDRoot/HUDCamera/Menu/HomeMenu PlayHomeVoice 1 0");
		AudioSource voice = Playing("VOICEChannel", "lily_cos_00003_0");
		Assert.NotNull(voice);
		// The voice volume is the settings value times the character's own.
		Assert.Equal(0.5f * SoundManager.GetCharaVoiceVolume(1), voice.volume);
	}
}

public class SoundBattleTests : BattleTest
{
	// Lily wears the tops and bottoms 2100300/4100300 (costume 2, 応援団): her special skill's SKILL voice
	// comes from costume 2's table (cos_00003_04/05, not the default's cos_00001_*) at the voice volume
	// times her own
	[Fact]
	public void TheSkillVoiceInBattlePicksFromTheWornCostumesTable()
	{
		string data = CopyServerData();
		// Only the copy is edited. Lily's entry in these three responses gains the equipped tops
		// and bottoms, inserted just before her name key.
		foreach (string f in new string[] { "user/login.json", "user/get_user.json", "character/get_characters.json" })
			File.WriteAllText(Path.Combine(data, f), File.ReadAllText(Path.Combine(data, f)).Replace("\"name\": \"リリー\",", "\"top_equip\": {\"equip_id\": 2100300}, \"bottom_equip\": {\"equip_id\": 4100300}, \"name\": \"リリー\","));
		StartBattle(1);
		Config.voiceVolume = 0.5f;
		ZALNETOR_Actor lily = GameManager.PlayerActor;
		// This gives her enough SP for the special skill to fire.
		lily.Status.AddSP(100f);
		lily.SpecialSkill.Do();	// the genie button's call (IngameMajinButton.OnClickButton)

		AudioSource voice = SoundTests.Playing("VOICEChannel", "lily_cos_0000");
		Assert.NotNull(voice);
		// Either of costume 2's two SKILL voices may be picked.
		Assert.Matches("^lily_cos_00003_0[45]$", voice.clip.name);
		Assert.Equal(0.5f * SoundManager.GetCharaVoiceVolume(1), voice.volume);
	}
}
