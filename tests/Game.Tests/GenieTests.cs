// Genies (majin) equip, power-up, sell, details, the reinforcement hub, and the cloak.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class GenieTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";
	/// <summary>
	/// Every screen test starts from a full first launch, with home's opening already answered.
	/// </summary>
	void Open(string screen)
	{
		FirstLaunchToHome();
		Run("open " + screen);
		Run("wait 120");
	}

	/// <summary>
	/// If the path resolves to nothing, Resolve gives null and GetComponent throws.
	/// </summary>
	T Screen<T>(string path) where T : Component
	{
		return Player.Resolve(path).GetComponent<T>();
	}

	/// <summary>
	/// This finds the list content with that genie ID whose object name starts with field. A field
	/// such as "_GenieIconCenter0" narrows the search to one slot. It returns null when there is
	/// none, which the tests use to show a genie has left the list.
	/// </summary>
	GameObject Icon(string screen, string field, int id)
	{
		foreach (GenieListContent c in Player.Resolve(Menu + screen).GetComponentsInChildren<GenieListContent>())
			if (c.ID == id && c.name.StartsWith(field)) return c.gameObject;
		return null;
	}

	// Lily (character 1) wears genie 201; 202 is free; 203 is Dasenka's
	[Fact]
	public void EquipPutsOneGenieOnTakesAnotherOffAndTheDecisionSendsTheSlots()
	{
		Open("GenieEquipmentMenu");
		Run("call " + Overlay + "PopUpSelectMenu OnClickedNegativeButton");	// the tutorial's question
		GenieEquipmentMenu menu = Screen<GenieEquipmentMenu>(Menu + "GenieEquipmentMenu");
		Assert.True(Player.Resolve(Menu + "GenieEquipmentMenu/genieImage0").activeSelf);	// Lily's genie shows in her status

		// 202 is put on here; the next click takes 201 off, which leaves Lily with 202 only.
		menu.OnClickGenie(Icon("GenieEquipmentMenu", "_GenieIconCenter", 202));
		menu.OnClickGenie(Icon("GenieEquipmentMenu", "_GenieIconCenter", 201));
		Run("wait 10");
		string output = Run("call " + Menu + "GenieEquipmentMenu OnClickDecisionButton");
		output += Run("wait 60");

		// The number after "->" is the server's status for that POST; 0 is success.
		Assert.Contains("POST character/update_character_majin -> 0", output);
		Assert.Contains("\"[1e0a00]装備を変更しました。\"", Player.Dump(Overlay + "PopUpMenu"));
		UserCharacterParam lily = ModelManager.UserDataModel.uParam.characters[0];
		Assert.Equal("202", lily.majin1.id);	// the slots close up
		Assert.Null(lily.majin2);
		// owner 0 means no character now wears 201.
		Assert.Equal(0, ModelManager.UserDataModel.GenieList.Find(g => g.id == "201").owner);
	}

	// every character must keep a genie: Lily's only one taken off, the decision is refused
	[Fact]
	public void TheDecisionIsRefusedWhileACharacterHasNoGenie()
	{
		Open("GenieEquipmentMenu");
		Run("call " + Overlay + "PopUpSelectMenu OnClickedNegativeButton");
		Screen<GenieEquipmentMenu>(Menu + "GenieEquipmentMenu").OnClickGenie(Icon("GenieEquipmentMenu", "_GenieIconCenter", 201));
		string output = Run("call " + Menu + "GenieEquipmentMenu OnClickDecisionButton");
		output += Run("wait 60");

		Assert.DoesNotContain("update_character_majin", output);
		// The dump writes a newline inside a label as the two characters \n, hence "\\n" in this
		// expected text.
		Assert.Contains("\"[1e0a00]魔神が外れているキャラクターがいます。\\n装備してください。\"", Player.Dump(Overlay + "PopUpMenu"));
	}

	[Fact]
	public void AGenieEquippedByAnotherCharacterAsksBeforeItMoves()
	{
		Open("GenieEquipmentMenu");
		Run("call " + Overlay + "PopUpSelectMenu OnClickedNegativeButton");
		Run("wait 30");
		GenieEquipmentMenu menu = Screen<GenieEquipmentMenu>(Menu + "GenieEquipmentMenu");

		menu.OnClickGenie(Icon("GenieEquipmentMenu", "_GenieIconCenter", 203));
		Run("wait 60");
		Assert.Contains("\"ダーシェンカが現在装備しています\\n装備を外してつけ替えますか？\"", Player.Dump(Overlay + "PopUpSelectMenu"));
		// owner is the character's number: 2 while the question is open, then 1 (Lily) after
		// "yes".
		Assert.Equal(2, ModelManager.UserDataModel.GenieList.Find(g => g.id == "203").owner);

		Run("call " + Overlay + "PopUpSelectMenu OnClickedPositiveButton");
		Run("wait 30");
		Assert.Equal(1, ModelManager.UserDataModel.GenieList.Find(g => g.id == "203").owner);
	}

	// 202 (rarity 1, Lv1: 100 gold) and 204 (rarity 3, Lv1: 400 gold) are free; 201 is Lily's
	[Fact]
	public void SellTotalsTheSelectedGeniesSendsSellMajinAndTheListLosesThem()
	{
		// The copy lets this test rewrite the server's majin list below.
		string data = CopyServerData();
		Open("GenieSellMenu");
		GenieSellMenu menu = Screen<GenieSellMenu>(Menu + "GenieSellMenu");
		menu.OnClickGenie(Icon("GenieSellMenu", "_GenieIconCenter", 202));
		menu.OnClickGenie(Icon("GenieSellMenu", "_GenieIconCenter", 204));
		menu.OnClickGenie(Icon("GenieSellMenu", "_GenieIconCenter", 201));	// equipped: not taken
		// 500 is 100 for 202 plus 400 for 204; the equipped 201 adds nothing.
		Assert.Contains("SaleAmount [UILabel] \"500\"", Player.Dump(Menu + "GenieSellMenu"));

		Run("call " + Menu + "GenieSellMenu OnClickSellButton");
		Run("wait 60");
		string popup = Player.Dump(Overlay + "SellPopUpMenu");
		// The popup shows 5000 held and 5000 + 500 = 5500 after the sale.
		Assert.Contains("nowMoneyText [UILabel] \"5000\"", popup);
		Assert.Contains("getMoneyText [UILabel] \"5500\"", popup);

		// the server has sold them: its list no longer holds 202 and 204
		string majins = Path.Combine(data, "majin", "get_majins.json");
		// This removes each object holding "id": "202" or "204", along with its trailing comma.
		// The pattern matches only objects with no braces inside them.
		File.WriteAllText(majins, Regex.Replace(File.ReadAllText(majins), "\\{[^{}]*\"id\": \"20[24]\"[^{}]*\\},?", ""));
		string output = Run("call " + Overlay + "SellPopUpMenu OnClickedSellButton");
		output += Run("wait 60");
		Assert.Contains("POST majin/sell_majin -> 0", output);
		Assert.Contains("\"売却しました\"", Player.Dump(Overlay + "PopUpMenu"));
		Assert.Equal(5100, ModelManager.UserDataModel.uParam.gold);

		Run("call " + Overlay + "PopUpMenu OnClickedCloseButton");
		Run("wait 60");
		Assert.Null(Icon("GenieSellMenu", "_GenieIconCenter", 202));
		Assert.Null(Icon("GenieSellMenu", "_GenieIconCenter", 204));
		Assert.Contains("geniePageLabel [UILabel] \"7/30\"", Player.Dump(Menu + "GenieSellMenu"));
	}

	[Fact]
	public void DetailsShowTheGeniesValuesAndPageLeftAndRight()
	{
		Open("GenieSellMenu");
		// A long click opens the details for 203.
		Screen<GenieSellMenu>(Menu + "GenieSellMenu").OnLongClickGenie(Icon("GenieSellMenu", "_GenieIconCenter", 203));
		Run("wait 60");
		string details = Player.Dump(Overlay + "GenieDetailsMenu");
		Assert.Contains("nameLabel [UILabel] \"アックサ\"", details);
		Assert.Contains("level [UILabel] \"2 / 15\"", details);
		Assert.Contains("nextLevelUpLabel [UILabel] \"30\"", details);
		Assert.Contains("attributeLabel [UILabel] \"感電\"", details);

		// From 203, one step right reaches the end, so the right arrow hides. One step back
		// reaches the start, so the left arrow hides.
		Run("call " + Overlay + "GenieDetailsMenu onClickedRightButton");
		Run("wait 2");
		Assert.Contains("rightArrorButton [", Player.Dump(Overlay + "GenieDetailsMenu/rightArrorButton"));
		Assert.Contains("(inactive)", Player.Dump(Overlay + "GenieDetailsMenu/rightArrorButton"));
		Assert.DoesNotContain("(inactive)", Player.Dump(Overlay + "GenieDetailsMenu/leftArrorButton"));
		Run("call " + Overlay + "GenieDetailsMenu onClickedLeftButton");
		Run("wait 2");
		Assert.Contains("(inactive)", Player.Dump(Overlay + "GenieDetailsMenu/leftArrorButton"));
		Assert.DoesNotContain("(inactive)", Player.Dump(Overlay + "GenieDetailsMenu/rightArrorButton"));
	}

	[Theory]
	[InlineData("OnClickGenieSellButton", "GenieSellMenu")]
	[InlineData("OnClickGeniePowerUpButton", "GeniePowerUpMenu")]
	[InlineData("OnClickEquipmentReinforcementButton", "GenieEquipmentMenu")]
	public void TheReinforcementHubLeadsToTheGenieMenus(string button, string screen)
	{
		Open("ReinforcementMenu");
		Assert.Contains("Num [UILabel] \"26\"", Player.Dump(Menu + "ReinforcementMenu"));	// Lily's genie

		Run("call " + Menu + "ReinforcementMenu " + button);
		Run("wait 120");
		Assert.StartsWith(screen + " [", Player.Dump(Menu + screen));
		// The hub is replaced rather than covered: it no longer exists.
		Assert.StartsWith("no object", Player.Dump(Menu + "ReinforcementMenu"));
	}

	// Config's sort id (3: attack, high first) orders the list the genie screens show
	[Fact]
	public void TheGenieListsAreSortedByConfigsSortId()
	{
		FirstLaunchToHome();
		// The sort id is set before the screen is opened, because the screen sorts by it as it
		// builds the list.
		Config.genieSortID = 3;
		Run("open GenieSellMenu");
		Run("wait 120");

		// Slots _GenieIconCenter0 to 2 are the list's first three icons.
		int[] ids = new int[3];
		for (int i = 0; i < ids.Length; i++)
			ids[i] = Player.Resolve(Menu + "GenieSellMenu/_GenieIconCenter" + i).GetComponent<GenieListContent>().ID;
		Assert.Equal(new int[] { 205, 204, 203 }, ids);	// attack 47, 37, 34
	}

	// the equip menu's sort button opens GenieSortMenu; "attack high" re-sorts the list and is kept in Config
	[Fact]
	public void TheSortMenuReordersTheListAndTheOrderStandsOnReturn()
	{
		Open("GenieEquipmentMenu");
		Run("call " + Overlay + "PopUpSelectMenu OnClickedNegativeButton");
		Run("call " + Menu + "GenieEquipmentMenu OnClickSortButton");
		Run("wait 30");
		Run("call " + Overlay + "GenieSortMenu AttackOrderHigh");
		Run("wait 2");
		// Choosing an order also closes the sort menu.
		Assert.StartsWith("no object", Player.Dump(Overlay + "GenieSortMenu"));
		Assert.NotNull(Icon("GenieEquipmentMenu", "_GenieIconCenter0", 205));	// attack 47 first

		// The test leaves and comes back, so the order must come from Config rather than from the
		// old list.
		Run("open ReinforcementMenu");
		Run("wait 120");
		Run("open GenieEquipmentMenu");
		Run("wait 120");
		Assert.NotNull(Icon("GenieEquipmentMenu", "_GenieIconCenter0", 205));
		Assert.Equal(3, PlayerPrefs.GetInt("genieSortID"));
	}

	// genie 201 (Lv3, 26 attack); the server raises it to Lv4 (28); Lv4 costs 40 of the user's 300 genie points
	string PowerUp201()
	{
		Open("GeniePowerUpMenu");
		Run("call " + Overlay + "PopUpSelectMenu OnClickedNegativeButton");	// the tutorial's question
		Screen<GeniePowerUpMenu>(Menu + "GeniePowerUpMenu").OnClickGenie(Icon("GeniePowerUpMenu", "_GenieIconCenter", 201));
		Run("wait 120");
		// This returns the execute screen's dump as it stands before any power-up.
		return Player.Dump(Menu + "GeniePowerUpExecuteMenu");
	}

	[Fact]
	public void PowerUpShowsTheCostExecutesAndPlaysTheLevelUpWithTheServersResult()
	{
		string before = PowerUp201();
		Assert.Contains("levelLabel [UILabel] \"3\"", before);
		Assert.Contains("nextLevelLabel [UILabel] \"4\"", before);
		Assert.Contains("needPointLabel [UILabel] \"40\"", before);
		Assert.Contains("nowPointLabel [UILabel] \"300\"", before);

		string output = Run("call " + Menu + "GeniePowerUpExecuteMenu OnClickPowerUpButton");
		output += Run("wait 60");
		Assert.Contains("POST majin/upgrade_majin -> 0", output);
		Assert.Contains("animationObjPre1(Clone) [Animator]", Player.Dump(Menu + "GenieAnimationMenu"));	// its own code plays

		Run("touch 640 360");	// past the animation
		Run("wait 1");
		Run("touch 640 360");	// a second tap opens no second result
		Run("wait 120");
		// Exactly one execute screen stays under Menu, so the second tap added none.
		Assert.Single(Regex.Matches(Player.Dump("HUDRoot/HUDCamera/Menu"), "GeniePowerUpExecuteMenu \\["));
		string after = Player.Dump(Menu + "GeniePowerUpExecuteMenu");
		Assert.Contains("afterLevelLabel [UILabel] \"4\"", after);
		Assert.Contains("afterAttackLabel [UILabel] \"28\"", after);
		// 300 - 40 = 260 points left.
		Assert.Contains("nowPointLabel [UILabel] \"260\"", after);
		Assert.Contains("levelUpObject [", Player.Dump(Overlay + "GenieLevelUpMenu"));
		// A plain level-up shows no limit-break overlay.
		Assert.StartsWith("no object", Player.Dump(Overlay + "GenieLimitBreakMenu"));
	}

	/// <summary>
	/// This runs one power-up and one tap past its animation, without the closing tap, and returns
	/// the commands' output.
	/// </summary>
	string PowerUpPastTheAnimation()
	{
		string output = Run("call " + Menu + "GeniePowerUpExecuteMenu OnClickPowerUpButton");
		output += Run("wait 60");
		Run("touch 640 360");
		return output + Run("wait 120");
	}

	// once its text shows, a tap closes the level-up overlay and its mask, and the next power-up of the same visit shows it again
	[Fact]
	public void TheLevelUpShowsAgainOnASecondPowerUp()
	{
		PowerUp201();
		PowerUpPastTheAnimation();
		// This tap closes the level-up overlay and its mask.
		Run("touch 640 360");
		Run("wait 2");
		Assert.StartsWith("no object", Player.Dump(Overlay + "GenieLevelUpMenu"));
		// Only the mask's own first line is checked, since its children's lines may differ.
		Assert.Contains("(inactive)", Player.Dump("HUDRoot/HUDCamera/System/UISystemOverlayMask").Split('\n')[0]);
		PowerUpPastTheAnimation();
		Assert.Contains("levelUpObject [", Player.Dump(Overlay + "GenieLevelUpMenu"));
	}

	[Fact]
	public void BackFromThePowerUpResultReturnsToTheListWithItsFooter()
	{
		PowerUp201();
		PowerUpPastTheAnimation();
		Run("call " + Menu + "GeniePowerUpExecuteMenu OnClickBackButton");
		Run("wait 120");
		Assert.StartsWith("GeniePowerUpMenu [", Player.Dump(Menu + "GeniePowerUpMenu"));
		Assert.StartsWith("DefaultFooter [", Player.Dump(Menu + "DefaultFooter"));
	}

	// Lv4 costs 40 genie points: with 30 the power-up is refused and nothing is sent
	[Fact]
	public void APowerUpWithTooFewGeniePointsIsRefused()
	{
		string data = CopyServerData();
		// Both answers that carry majin_point are lowered to 30.
		foreach (string f in new string[] { "login", "get_user" })
		{
			string user = Path.Combine(data, "user", f + ".json");
			File.WriteAllText(user, File.ReadAllText(user).Replace("\"majin_point\": 300", "\"majin_point\": 30"));
		}
		PowerUp201();
		string output = Run("call " + Menu + "GeniePowerUpExecuteMenu OnClickPowerUpButton");
		output += Run("wait 60");
		Assert.DoesNotContain("upgrade_majin", output);
		Assert.Contains("\"[1e0a00]魔神ポイントが足りません。\"", Player.Dump(Overlay + "PopUpMenu"));
		// The points stay at 30 because nothing was spent.
		Assert.Contains("nowPointLabel [UILabel] \"30\"", Player.Dump(Menu + "GeniePowerUpExecuteMenu"));
	}

	// 201 at its level cap (rarity 1, no limit break yet: Lv10): the power-up breaks the limit
	[Fact]
	public void APowerUpThatBreaksTheLimitPlaysTheLimitBreakInstead()
	{
		string data = CopyServerData();
		string majins = Path.Combine(data, "majin", "get_majins.json");
		// Only the first "level": 3 changes (count 1), so this relies on 201's entry being the
		// first at level 3 in the file.
		File.WriteAllText(majins, new Regex("\"level\": 3").Replace(File.ReadAllText(majins), "\"level\": 10", 1));
		string answer = Path.Combine(data, "majin", "upgrade_majin.json");
		// The answer now reports level 10 with limit_break 1.
		File.WriteAllText(answer, File.ReadAllText(answer).Replace("\"level\": 4", "\"level\": 10").Replace("\"limit_break\": 0", "\"limit_break\": 1"));
		PowerUp201();

		PowerUpPastTheAnimation();
		Run("wait 60");	// its text shows after its effect's 2 s
		Assert.Contains("limitBreakObject [", Player.Dump(Overlay + "GenieLimitBreakMenu"));
		Assert.StartsWith("no object", Player.Dump(Overlay + "GenieLevelUpMenu"));
		Assert.Contains("nowPointLabel [UILabel] \"300\"", Player.Dump(Menu + "GeniePowerUpExecuteMenu"));
	}

	void OpenCloak()
	{
		FirstLaunchToHome();
		Run("open CloakMenu");
		Run("wait 200");
	}

	const string Cloak = Menu + "CloakMenu/";

	// the part buttons the cloak's page shows
	static int PartButtons()
	{
		int n = 0;
		// Hidden buttons are not counted, so the number is what the page shows.
		foreach (ActorCloakEquipButton b in Player.Resolve(Cloak + "_EquipItemPage").GetComponentsInChildren<ActorCloakEquipButton>())
			if (b.gameObject.activeInHierarchy && b.name.StartsWith("AvatarPartsButton")) n++;
		return n;
	}

	// the category tabs list the user's parts of that category (equips: 301 hat, 302 top, 303 bottom, ...)
	[Fact]
	public void TheCloakListsThePartsByCategoryTab()
	{
		OpenCloak();
		Assert.Equal(1, PartButtons());	// 頭: the hat
		Run("click " + Cloak + "_CloakTab/CategoryTab02");	// 上着: the worn default first, then the user's
		Run("wait 10");
		Assert.Equal(2, PartButtons());
		// Button 01 is the user's top, after the worn default in 00.
		Run("click " + Cloak + "_EquipItemPage/Line00/AvatarPartsButton01");
		Run("wait 60");
		Assert.Contains("BodyLabel1 [UILabel] \"見習いの上着\"", Player.Dump(Cloak + "_EquipDispPanel"));
	}

	// the mesh of a part the character's model wears (its object, named as the parts changer names it)
	static SkinnedMeshRenderer Worn(ActorName actor, string part)
	{
		// This looks only at the direct children of each model of that actor. It returns null when
		// none has that name, meaning the part is not worn.
		foreach (ZALNETOR_PartsChange model in Object.FindObjectsOfType<ZALNETOR_PartsChange>())
			foreach (Transform t in model.transform)
				if (model.AvatarBaseType == actor && t.name == part) return t.GetComponent<SkinnedMeshRenderer>();
		return null;
	}

	// a part tried on shows on the character and its model; the decision saves it on the server
	[Fact]
	public void APartTriedOnIsDecidedAndSavedOnTheServer()
	{
		OpenCloak();
		// Lily wears no hat before it is tried on.
		Assert.Null(Worn(ActorName.LILY, "Head_Ac_0000"));
		Run("click " + Cloak + "_EquipItemPage/Line00/AvatarPartsButton00");	// the hat
		Run("wait 60");
		Assert.Contains("HeadLabel1 [UILabel] \"見習いの帽子\"", Player.Dump(Cloak + "_EquipDispPanel"));
		// its model and texture loaded (bundles AvatarParts_Prefabs_avatar_1, _Textures_avatar_tex_1), the hat's mesh on Lily's model
		Assert.Equal("avatar_tex_1", Worn(ActorName.LILY, "Head_Ac_0000").material.GetTexture("_MainTex").name);
		Assert.Equal("avatar_tex_0", Worn(ActorName.LILY, "Hair").material.GetTexture("_MainTex").name);	// the hair keeps its own

		string output = Run("call " + Menu + "CloakMenu OnClickClothDecideButton");
		output += Run("wait 60");
		Assert.Contains("POST character/update_character_equips -> 0", output);
		Assert.Contains("\"保存しました！\"", Player.Dump(Overlay + "PopUpMenu"));
		Assert.Equal((int)AvatarParts.HAIR_0001, AvatarPartsManager.GetAvatarNowSetting(ActorName.LILY).headEquip);	// equip id 1
	}

	[Fact]
	public void ChangingCharacterLeftAndRightShowsTheirOutfits()
	{
		OpenCloak();
		Run("click " + Cloak + "_EquipItemPage/Line00/AvatarPartsButton00");	// Lily tries the hat on
		Run("wait 60");

		Run("call " + Menu + "CloakMenu OnClickCharaChangeR");
		Run("wait 60");
		// The next character shows no hat, and Lily's hat returns with her, so a try-on is kept
		// per character.
		Assert.Contains("HeadLabel1 [UILabel] \"なし\"", Player.Dump(Cloak + "_EquipDispPanel"));
		Run("call " + Menu + "CloakMenu OnClickCharaChangeL");
		Run("wait 60");
		Assert.Contains("HeadLabel1 [UILabel] \"見習いの帽子\"", Player.Dump(Cloak + "_EquipDispPanel"));
	}

	[Fact]
	public void APartIsSoldFromTheSellMode()
	{
		OpenCloak();
		Run("call " + Menu + "CloakMenu OnClickSellModeButton");
		Run("wait 60");
		Run("click " + Cloak + "_EquipItemPage/Line00/AvatarPartsButton00");	// the hat, 100
		Assert.Contains("_SellValueLabel [UILabel] \"100\"", Player.Dump(Menu + "CloakMenu"));

		Run("call " + Menu + "CloakMenu OnClickClothDecideButton");
		Run("wait 60");
		Assert.Contains("\"1個 のアイテムを\\n合計 100 グラに換金します\\nよろしいですか?\"", Player.Dump(Overlay + "PopUpSelectMenu"));
		string output = Run("call " + Overlay + "PopUpSelectMenu OnClickedPositiveButton");
		output += Run("wait 60");
		Assert.Contains("POST equip/sell_equip -> 0", output);
		Assert.Contains("_CounterLabel [UILabel] \"3/30\"", Player.Dump(Menu + "CloakMenu"));	// 4 parts before
		Assert.Equal(0, PartButtons());	// back in the cloak's head tab: the hat is gone
	}
}
