// Issue "gacha, shop and in-app purchase": the jobs behind the title, after a login through the game's calls.
using UnityEngine;
using Xunit;

public class GachaTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";

	void LogIn()
	{
		FirstLaunchToHome();
		Assert.StartsWith("HomeMenu [", Player.Dump(Menu + "HomeMenu"));
	}

	static int Stones { get { return ModelManager.UserDataModel.uParam.magic_stone; } }

	[Fact]
	public void SingleDrawAsksToUseStonesCallsGachaMajinAndShowsTheGenieTheServerGave()
	{
		LogIn();
		Run("open GachaTopMenu");
		Run("wait 120");
		Run("call " + Menu + "GachaTopMenu pushGachaButton_single");
		Run("wait 60");
		string ask = Player.Dump(Overlay + "PopUpSelectMenu");
		System.IO.File.WriteAllText("/tmp/gacha-dbg.txt", ask + Player.Dump(Overlay));
		Assert.Contains("\"魔光石を使って魔神を1回召喚します\"", ask);
		Assert.Contains("beforeStoneNumLabel [UILabel] \"50\"", ask);
		Assert.Contains("afterStoneNumLabel [UILabel] \"0\"", ask);

		string output = Run("call " + Overlay + "PopUpSelectMenu OnClickedPositiveButton");
		output += Run("wait 60");
		Assert.Contains("POST gacha/gacha_majin -> 0", output);
		Assert.StartsWith("GachaAnimationMenu [", Player.Dump(Menu + "GachaAnimationMenu"));
		Assert.Equal(45, Stones);

		Run("touch 640 360");	// skips the animation
		Run("wait 30");
		Run("touch 640 360");	// to the result
		Run("wait 60");
		string genie = Player.Dump(Overlay + "GenieDetailsMenu");
		Assert.Contains("nameLabel [UILabel] \"ナックル\"", genie);
		Assert.Contains("skillNameLabel [UILabel] \"スキル: 連打\"", genie);
	}

	[Fact]
	public void DrawWithTooFewStonesShowsTheNotEnoughPopupAndCallsNoGacha()
	{
		LogIn();
		Run("open GachaTopMenu");
		Run("wait 120");
		string output = Run("call " + Menu + "GachaTopMenu pushGachaButton_multiple");
		output += Run("wait 60");
		Assert.DoesNotContain("gacha_majin", output);
		string pop = Player.Dump(Overlay + "PopUpSelectMenu");
		Assert.Contains("魔光石が足りません", pop);
		Assert.Equal(50, Stones);
	}
}
