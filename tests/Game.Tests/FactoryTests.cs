// The factory screen (machines, ether), machine and atelier level-ups, crafting
// from recipes, the turbo item and the material list, behind the title, on the server stand-in's data.
// The game times its machines with the wall clock (DateTime.Now), so the tests wait real seconds
// where a rate or an end time is shown; the server's data keep those times at a second or two.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class FactoryTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";
	const string Factory = Menu + "FactoryMenu/";
	const string Machines = Factory + "patentTrans/Factory_FactoryStage1/machinesParent/";
	const string TapMenu = Factory + "tapMenu";

	// The factory prefabs' content that the placeholders cannot guess (the machine models' classes,
	// the screen's icon templates) is given by the player (Player.PrefabContent).

	// ---- the way in: the first launch to the home screen and the factory, or (for the rules) the
	// game's own login calls as BootMenu makes them ----

	static IEnumerator LogIn()
	{
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.Login("テスト", (UserParam res) => { ModelManager.UserDataModel.uParam = res; }));
		yield return BootMenu.getMaster(null);
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetItems((GetItemsResponseParam res) => { ModelManager.UserDataModel.setItemList(res.items); }));
	}

	// frames until the condition holds (the server's answers and the machines' clocks run in wall time)
	string Until(System.Func<bool> done, int frames = 1500)
	{
		string output = "";
		// done is checked before each frame; the short sleep lets the wall clock advance between
		// frames.
		for (int i = 0; i < frames && !done(); i++)
		{
			output += Run("wait 1");
			System.Threading.Thread.Sleep(1);
		}
		// The message carries every frame's output, to show where it stalled.
		Assert.True(done(), "not reached in " + frames + " frames:\n" + output);
		return output;
	}

	// frames for at least ms milliseconds of wall time
	void WaitReal(int ms)
	{
		System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
		// Frames run until the stopwatch passes ms, so the wait always overshoots slightly.
		while (sw.ElapsedMilliseconds < ms)
		{
			Run("wait 1");
			System.Threading.Thread.Sleep(5);
		}
	}

	// waits until the screen under path shows each text
	void Shows(string path, params string[] texts)
	{
		System.Func<bool> all = () => { string d = Player.Dump(path); foreach (string t in texts) if (!d.Contains(t)) return false; return true; };
		// At most 600 frames; a failure shows the whole dump of the path.
		for (int i = 0; i < 600 && !all(); i++) Run("wait 1");
		Assert.True(all(), Player.Dump(path));
	}

	/// <summary>
	/// GameObject.Find only finds active objects, so a hidden screen counts as not shown.
	/// </summary>
	static bool Shown(string path) { return GameObject.Find(path) != null; }

	// the first launch to the home screen, then the footer's factory button
	void OpenFactory()
	{
		FirstLaunchToHome();
		Until(() => Shown(Menu + "HomeMenu"));
		Run("call " + Menu + "DefaultFooter OnClickedFactoryButton");
		// The tutorial question only comes after the factory has initialized.
		Until(() => FactoryMenu.instance != null && FactoryMenu.instance.Initialized);
		// the first visit asks about the tutorial: no
		Until(() => Shown(Overlay + "PopUpSelectMenu"));
		Run("call " + Overlay + "PopUpSelectMenu OnClickedNegativeButton");
		// No overlay left open means the question has closed.
		Until(() => UIManager.overLayCnt == 0);
	}

	/// <summary>
	/// The first active icon whose sprite matches, or null if none does.
	/// </summary>
	static EtherButton Icon(string sprite)
	{
		foreach (EtherButton b in Object.FindObjectsOfType<EtherButton>())
			if (b.GetComponentInChildren<UISprite>().spriteName == sprite) return b;
		return null;
	}

	// ---- the screens ----

	[Fact]
	public void TheFactoryPlacesTheAteliersMachinesTheirEtherGrowsAndTappingTheIconCollectsIt()
	{
		OpenFactory();
		string screen = Player.Dump(Factory + "patentTrans");
		Assert.Contains("Factory_Fty_Wheel_LVAnchor [EtherMachineObject]", screen);
		Assert.Contains("Factory_Fty_Wheel_Dark_LVAnchor [DarkEtherMachineObject]", screen);
		Assert.Contains("Factory_Fty_Bobbin_LVAnchor [EtherTankObject]", screen);
		Assert.Contains("Factory_Fty_Bobbin_Dark_LVAnchor [DarkEtherTankObject]", screen);
		Assert.Contains("Factory_Fty_MachineAnchor [AvatarMachineObject]", screen);
		Assert.Contains("etherNum [UILabel] \"120\"", screen);		// the tanks' gauges: the user's ether
		Assert.Contains("etherNum [UILabel] \"30\"", screen);

		// the dark generator (1.8 a second) grows; the ether generator is full (100) and stays so
		FactoryManager fm = FactoryManager.getSingleton();
		int dark = fm.dMachineList[0].lookEtherNum(), full = fm.eMachineList[0].lookEtherNum();
		WaitReal(1200);
		// At 1.8 a second, at least 1.2 s gives about 2.2; the range allows for rounding and the
		// frames past the stopwatch.
		Assert.InRange(fm.dMachineList[0].lookEtherNum() - dark, 2, 4);
		Assert.Equal(100, full);
		Assert.Equal(100, fm.eMachineList[0].lookEtherNum());

		// its icon collects: CollectAether, the tank's gauge shows the server's 220, the generator starts again
		EtherButton icon = Icon("work_icon_rin");
		Assert.True(icon.gameObject.activeInHierarchy);
		icon.OnTapIcon();
		// 120 held plus the generator's 100.
		Until(() => ModelManager.UserDataModel.uParam.aether == 220);
		Run("wait 2");
		Assert.Contains("etherNum [UILabel] \"220\"", Player.Dump(Factory + "patentTrans"));
		// The generator restarted from 0 and may have grown in the frames since.
		Assert.InRange(fm.eMachineList[0].lookEtherNum(), 0, 4);
		Assert.False(icon.gameObject.activeInHierarchy);
	}

	[Fact]
	public void AMachinesDetailShowsItsValuesAndItsLevelUpCostsStartsAndEnds()
	{
		OpenFactory();
		string tank = Machines + "Factory_Fty_Bobbin_LVAnchor";

		// the tap menu, then its info: the tank's values
		Run("call " + tank + " OnClickObjectBase");
		Run("wait 2");
		string tap = Player.Dump(TapMenu);
		Assert.Contains("nameLabel [UILabel] \"リーンストッカー\"", tap);
		Assert.Contains("levelLabel [UILabel] \"1\"", tap);
		Run("call " + TapMenu + " OnClickedLeftButton");
		Until(() => Shown(Overlay + "FactoryMachineDetailMenu"));
		Shows(Overlay + "FactoryMachineDetailMenu", "nameLabel [UILabel] \"リーンストッカー\"", "argmentLabel [UILabel] \"120 / 500\"", "infoTag [UILabel] \"収容量\"", "levelLabel [UILabel] \"1\"");
		Run("call " + Overlay + "FactoryMachineDetailMenu OnClickedCloseButton");
		Until(() => UIManager.overLayCnt == 0);

		// the level-up: cost (MachineLevelupCost of the master: 500 gold, 60 s), start, the time passes, the end
		Run("call " + tank + " OnClickObjectBase");
		Run("call " + TapMenu + " OnClickedRightButton");
		Until(() => Shown(Overlay + "FactoryMachineLevelUpMenu"));
		MachineLevelupCost cost = FactoryManager.getSingleton().etherTankData.getLevelupCost();
		Assert.Equal(500, cost.needCoin);
		Assert.Equal(60f, cost.needTime);
		// 5000 gold less 500 leaves 4500; 60 s shows as 00:01:00; level 2 holds 1000, 500 over the
		// 500 now.
		Shows(Overlay + "FactoryMachineLevelUpMenu", "needCoinLabel [UILabel] \"500\"", "subCoinLabel [UILabel] \"4500\"",
			"needTimeLabel [UILabel] \"00:01:00\"", "nowValueLabel [UILabel] \"1000(+500)\"", "nextLevelLabel [UILabel] \"2\"");

		Run("call " + Overlay + "FactoryMachineLevelUpMenu OnClickedLevelUpButton");
		Shows(Overlay + "PopUpMenu", "設備の強化を開始しました");
		Assert.Contains("coinLabel [UILabel] \"4500\"", Player.Dump(Menu + "DefaultHeader"));
		Assert.True(FactoryManager.getSingleton().etherTankData.isConstruction);
		Run("call " + Overlay + "PopUpMenu OnClickedCloseButton");
		Until(() => UIManager.overLayCnt == 0);

		// when its time has passed the tank ends it itself (EndUpgradeFacility) and says so
		Until(() => Shown(Overlay + "FactoryAvaterCreatedMenu"), 3000);
		Shows(Overlay + "FactoryAvaterCreatedMenu", "リーンストッカー\\nがレベルアップしました！");
		Assert.Equal(2, FactoryManager.getSingleton().etherTankData.level);
		Assert.False(FactoryManager.getSingleton().etherTankData.isConstruction);
	}

	[Fact]
	public void TheAteliersLevelUpStartsAndEndsWithItsAnimation()
	{
		OpenFactory();
		Run("call " + Menu + "FactoryMenu OnClickLevelUpButton");
		Until(() => Shown(Overlay + "FactoryMachineLevelUpMenu"));
		Shows(Overlay + "FactoryMachineLevelUpMenu", "\"リーンメーカー\\nテーラーマシン\\nが追加されます\"", "needCoinLabel [UILabel] \"1000\"", "needTimeLabel [UILabel] \"00:05:00\"");

		// start: StartUpgradeAtelier, the start animation plays and closes
		Run("call " + Overlay + "FactoryMachineLevelUpMenu OnClickedLevelUpButton");
		Until(() => Shown(Overlay + "FactoryLevelUpAnimationMenu"));
		Assert.True(FactoryManager.getSingleton().isBulidingFlg);
		Until(() => !Shown(Overlay + "FactoryLevelUpAnimationMenu"));

		// the time has passed: the screen offers the level-up; its button ends it (EndUpgradeAtelier)
		Until(() => Shown(Overlay + "PopUpMenu"), 3000);
		Shows(Overlay + "PopUpMenu", "工房の拡張が完了しました");
		Run("call " + Overlay + "PopUpMenu OnClickedCloseButton");
		Until(() => Shown(Overlay + "FactoryLevelUpAnimationMenu"));
		Until(() => Shown(Overlay + "FactoryAvaterCreatedMenu"));
		Shows(Overlay + "FactoryAvaterCreatedMenu", "テーラーマシンが1個増えました", "リーンメーカーが1個増えました");
		Assert.Equal(2, FactoryManager.getSingleton().factoryLevel);
		// Atelier level 2 adds a second ether generator.
		Assert.Equal(2, FactoryManager.getSingleton().eMachineList.Count);
		Assert.False(FactoryManager.getSingleton().isBulidingFlg);
	}

	const string RecipeList = Overlay + "FactoryRecipeListMenu";

	// the recipe list's rows in their order on the screen (the shown ones)
	static List<string> RecipeRows()
	{
		List<string> rows = new List<string>();
		foreach (Transform t in GameObject.Find(RecipeList).transform)
			if (t.name == "rListPrefab(Clone)") rows.Add(t.Find("recipeNameLabel").GetComponent<UILabel>().text);
		return rows;
	}

	static RecipeListObject Row(string name)
	{
		foreach (Transform t in GameObject.Find(RecipeList).transform)
			if (t.name == "rListPrefab(Clone)" && t.Find("recipeNameLabel").GetComponent<UILabel>().text == name) return t.GetComponent<RecipeListObject>();
		return null;
	}

	void SortBy(string button, string paging, params string[] first)
	{
		Run("call " + RecipeList + " " + button);
		// A full page of 20 rows means the sorted list has been rebuilt.
		Until(() => RecipeRows().Count == 20);
		Shows(RecipeList, paging);
		Assert.Equal(first, RecipeRows().GetRange(0, first.Length).ToArray());
	}

	[Fact]
	public void CraftingListsSortsAndPagesTheRecipesSaysWhatIsMissingAndMakesTheCloak()
	{
		OpenFactory();
		string tailor = Machines + "Factory_Fty_MachineAnchor";
		Run("call " + tailor + " OnClickObjectBase");
		Shows(TapMenu, "nameLabel [UILabel] \"テーラーマシン\"", "avatarTextLabel [UILabel] \"製造から衣装が作れます\"");
		Run("call " + TapMenu + " OnClickedRightButton");
		Until(() => Shown(RecipeList) && RecipeRows().Count == 20);

		// 24 recipes, 20 a page, in each order
		const string page1 = "pageingLabel [UILabel] \"001 ～020\\n(全024)\"";
		Assert.Equal(new string[] { "見習いの帽子", "見習いの上着", "見習いのズボン", "騎士のよろい", "見習いのセット", "花のドレス", "練習のレシピ7" }, RecipeRows().GetRange(0, 7).ToArray());
		SortBy("OnClickSortButton_NoGet", page1, "騎士のよろい", "練習のレシピ7");
		// Sorting the unowned recipes first pushes the first recipe to the end of the page.
		Assert.Equal("見習いの帽子", RecipeRows()[19]);
		SortBy("OnClickSortButton_CanCreate", page1, "見習いの帽子", "見習いの上着", "見習いのズボン", "見習いのセット", "騎士のよろい", "花のドレス");
		SortBy("OnClickSortButton_New", page1, "見習いの帽子", "花のドレス", "見習いの上着", "見習いのセット", "見習いのズボン", "騎士のよろい");
		SortBy("OnClickSortButton_Recipe", page1, "見習いの帽子");
		Run("call " + RecipeList + " OnClickPageingNext");
		// The second page holds the remaining 24 - 20 = 4.
		Until(() => RecipeRows().Count == 4);
		Shows(RecipeList, "pageingLabel [UILabel] \"021 ～024\\n(全024)\"");
		Assert.Equal(new string[] { "練習のレシピ21", "練習のレシピ22", "練習のレシピ23", "練習のレシピ24" }, RecipeRows().ToArray());
		Run("call " + RecipeList + " OnClickPageingPrev");
		Until(() => RecipeRows().Count == 20);

		// a recipe lacking materials: its 虹の花 (3 of 1) in red, and the stones that would make up for it
		RecipeListObject dress = Row("花のドレス");
		dress.OnClickButton();
		Until(() => dress.isOpenDetaile);
		Assert.Contains("魔光石4個使ってつくれます", Player.Dump(RecipeList));
		bool red = false;
		foreach (FactoryMaterialIcon icon in dress.GetComponentsInChildren<FactoryMaterialIcon>())
			foreach (UILabel l in icon.GetComponentsInChildren<UILabel>())
				if (l.text == "3" && l.color == Color.red) red = true;
		Assert.True(red);
		dress.OnClickButton();
		Until(() => !dress.isOpenDetaile);

		// one that can be made: a search item for it (RecipeItemSelectMenu), production starts
		RecipeListObject set = Row("見習いのセット");
		set.OnClickButton();
		Until(() => set.isOpenDetaile);
		set.OnClickedCreateButton();
		string select = Overlay + "RecipeItemSelectMenu";
		Shows(select, "\"帽子サーチ\"\n    numberLabel [UILabel] \"×1\"", "\"上着サーチ\"\n    numberLabel [UILabel] \"×2\"", "\"ズボンサーチ\"\n    numberLabel [UILabel] \"×0\"");
		// Picks the first search item offered.
		Run("click " + select + "/buttonPre(Clone)");
		Run("call " + select + " OnClickedCreateButton");
		Shows(select, "\"見習いのセット\\nの製造を開始しました！\"", "\"(アイテム使用中)\"");
		Assert.Equal(6, ModelManager.UserDataModel.materialDic[1].number);
		// The chosen search item's single copy is used up.
		Assert.Equal(0, ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_HEAD].number);
		Run("call " + select + " startBoardCloseButton");
		Until(() => UIManager.overLayCnt == 0);

		// it runs for its time, then the machine's tap ends it and the made cloak is shown
		Run("call " + tailor + " OnClickObjectBase");
		Shows(TapMenu, "avatarTextLabel [UILabel] \"見習いのセットを製造中\"");
		WaitReal(2100);		// (the machine counts whole seconds past the end)
		Run("call " + tailor + " OnClickObjectBase");
		Until(() => Shown(Overlay + "FactoryAvaterCreatedMenu"), 3000);
		Shows(Overlay + "FactoryAvaterCreatedMenu", "\"見習いの帽子\\nが完成しました！\"");
		// The made cloak is added under its id.
		Assert.True(ModelManager.UserDataModel.cloakDic.ContainsKey(1));
	}

	[Fact]
	public void TheTurboItemDoublesTheGeneratorsRateAndTheMaterialListShowsTheMaterials()
	{
		OpenFactory();
		FactoryManager fm = FactoryManager.getSingleton();
		int held = fm.eMachineList[0].lookEtherNum();
		Run("call " + Menu + "FactoryMenu OnCliekedUseItemButton");
		string use = Overlay + "FactoryUseItemMenu";
		Shows(use, "\"[1e0a00]エーテルターボ[-][0050aa]×1[-]\"", "buttonLabel [UILabel] \"使用する\"");
		Run("call " + use + " OnClickedUseButton");
		Shows(Overlay + "PopUpMenu", "工房生産量ＵＰを使用しました。");
		// The turbo runs 3600 s; a few seconds may already have passed.
		Assert.InRange(fm.turboRemainTime, 3590, 3600);
		// Switching the turbo on does not change what the generator has already collected.
		Assert.Equal(held, fm.eMachineList[0].lookEtherNum());	// what the generator held stays
		Assert.Equal(0, ModelManager.UserDataModel.itemDic[UserItemType.ETHER_TURBO].number);
		Run("call " + Overlay + "PopUpMenu OnClickedCloseButton");
		Until(() => UIManager.overLayCnt == 0);
		Assert.DoesNotContain("itemUseButton", Player.Dump(Menu + "FactoryMenu"));

		// the dark generator's 1.8 a second now counts twice
		int before = fm.dMachineList[0].lookEtherNum();
		WaitReal(1200);
		// 1.8 counted twice is 3.6 a second: about 4.3 over 1.2 s.
		Assert.InRange(fm.dMachineList[0].lookEtherNum() - before, 4, 6);

		Run("open FactoryMaterialListMenu");
		Shows(Overlay + "FactoryMaterialListMenu", "numLabel [UILabel] \"8\"", "numLabel [UILabel] \"5\"", "numLabel [UILabel] \"2\"");
	}

	// with 3 stones (a turbo costs 10) the held turbo is used; with none held, buying one is refused
	[Fact]
	public void WithTooFewStonesTheHeldTurboIsUsedAndOnlyBuyingIsRefused()
	{
		// The edits go to a copy of the server's data, so other tests keep 50 stones.
		string data = CopyServerData();
		foreach (string f in new string[] { "user/login.json", "user/get_user.json", "factory/get_atelier.json" })
			File.WriteAllText(Path.Combine(data, f), File.ReadAllText(Path.Combine(data, f)).Replace("\"magic_stone\": 50", "\"magic_stone\": 3"));
		OpenFactory();
		Assert.Equal(3, ModelManager.UserDataModel.uParam.magic_stone);
		string use = Overlay + "FactoryUseItemMenu";
		Run("call " + Menu + "FactoryMenu OnCliekedUseItemButton");
		Shows(use, "buttonLabel [UILabel] \"使用する\"");
		Run("call " + use + " OnClickedUseButton");
		Shows(Overlay + "PopUpMenu", "工房生産量ＵＰを使用しました。");
		Run("call " + Overlay + "PopUpMenu OnClickedCloseButton");
		Until(() => UIManager.overLayCnt == 0);

		Run("call " + Menu + "FactoryMenu OnCliekedUseItemButton");
		Shows(use, "buttonLabel [UILabel] \"購入する\"");
		Run("call " + use + " OnClickedUseButton");
		Shows(Overlay + "PopUpSelectMenu", "魔光石が足りません");
	}

	// ---- the rules behind them ----

	[Fact]
	public void ALevelUpIsRefusedAtTheAteliersLimitAndShownUnpayableWithTooLittleGold()
	{
		OpenFactory();
		string levelUp = Overlay + "FactoryMachineLevelUpMenu";

		// the ether generator is at the level atelier 1 allows: once its ether is collected (a tap on a
		// generator with ether collects it) the tap menu masks its level-up, and the level-up menu
		// refuses without asking the server
		Run("call " + Machines + "Factory_Fty_Wheel_LVAnchor OnClickObjectBase");
		// This first tap only collects: 120 plus 100.
		Until(() => ModelManager.UserDataModel.uParam.aether == 220);
		// The collecting tap leaves the tap menu closed.
		Assert.Contains("(inactive)", Player.Dump(TapMenu));
		Run("call " + Machines + "Factory_Fty_Wheel_LVAnchor OnClickObjectBase");
		Assert.Contains("levelUpMaskObj []", Player.Dump(TapMenu));
		// The tap menu masks the level-up, so the menu is opened directly on the generator.
		UIManager.LoadOverlay("FactoryMachineLevelUpMenu", "Overlay", (GameObject obj) => obj.GetComponent<FactoryMachineLevelUpMenu>().setMachineData(FactoryManager.getSingleton().eMachineList[0]));
		Shows(levelUp, "needCoinLabel [UILabel] \"500\"");
		Run("call " + levelUp + " OnClickedLevelUpButton");
		Shows(Overlay + "PopUpMenu", "これ以上レベルが上がりません");
		// Refused before the server is asked: no construction starts.
		Assert.False(FactoryManager.getSingleton().eMachineList[0].isConstruction);
		Run("call " + Overlay + "PopUpMenu OnClickedCloseButton");
		Run("call " + levelUp + " OnClickedCloseButton");
		Until(() => UIManager.overLayCnt == 0);

		// with less gold than the tank's 500 the pay button gives way to the shortfall
		ModelManager.UserDataModel.uParam.gold = 300;
		Run("call " + Machines + "Factory_Fty_Bobbin_LVAnchor OnClickObjectBase");
		Assert.DoesNotContain("levelUpMaskObj", Player.Dump(TapMenu));
		Run("call " + TapMenu + " OnClickedRightButton");
		Shows(levelUp, "subCoinLabel [UILabel] \"-200\"", "notPaymentCostObj []");
		Assert.DoesNotContain("canPaymentCostObj", Player.Dump(levelUp));
	}

	// logged in with the master data and the user's materials, as the factory screen has them
	void LogInWithMaterials()
	{
		ModelManager.SetCoroutine(LogIn());
		// The item list is filled by LogIn's last step, so it marks the login as done.
		Until(() => ModelManager.UserDataModel.itemDic.Count > 0);
		ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetMaterials("10001", "", (MaterialPageParam res) =>
		{
			foreach (UserMaterialParam m in res.materials) ModelManager.UserDataModel.materialDic[m.material_id] = m;
		}));
		// The user holds six materials.
		Until(() => ModelManager.UserDataModel.materialDic.Count == 6);
	}

	static RecipeIndexData Recipe(int id, bool has)
	{
		RecipeParam p = new RecipeParam();
		p.id = id;
		p.has = has;
		// Only id and has are set; the rest comes from the master and the user's data.
		return RecipeIndexData.get(p);
	}

	[Fact]
	public void NeedMaterialsNameWhatIsMissingAndCanProductSaysWhy()
	{
		Run("wait 1");
		LogInWithMaterials();

		RecipeIndexData set = Recipe(5, true);
		Assert.Equal(CanProductType.ENABLE, set.can_product);
		Assert.Equal(2, set.needMaterialList.Count);
		Assert.False(set.needMaterialList[0].missingFlg || set.needMaterialList[1].missingFlg);

		// 虹の花: 3 needed, 1 held; rarity 2 -> 4 stones make up for the 2 missing
		RecipeIndexData dress = Recipe(6, true);
		Assert.Equal(CanProductType.INVALID_MATERIAL, dress.can_product);
		Assert.Equal(2, dress.needMaterialList[0].materialID);
		Assert.True(dress.needMaterialList[0].missingFlg);
		Assert.Equal(MaterialType.FLOWER, dress.needMaterialList[0].type);
		Assert.Equal(4, dress.materialMissingNum);

		Assert.Equal(CanProductType.NO_RECIPE, Recipe(4, false).can_product);
		ModelManager.UserDataModel.uParam.dark_aether = 5;		// 騎士のよろい needs 10
		Assert.Equal(CanProductType.INVALID_DARK_AETHER, Recipe(4, true).can_product);
		ModelManager.UserDataModel.uParam.aether = 5;			// 見習いの帽子 needs 10
		Assert.Equal(CanProductType.INVALID_AETHER, Recipe(1, true).can_product);
	}

	[Fact]
	public void AGeneratorsEtherGrowsByItsRateStopsFullCountsTwiceInTurboAndNotWhileBuilt()
	{
		Run("wait 1");
		LogInWithMaterials();
		// A negative remaining time leaves the turbo off, so the rate counts once.
		FactoryManager.getSingleton().setTurboData(-1);

		EtherMachineData gen = new EtherMachineData(1);		// 3600 / 1000 a second, holds 100
		gen.setActionTime(7);								// 7 s: 25.2
		Assert.Equal(25, gen.lookEtherNum());
		gen.produciton = 40;								// and what it held
		// 40 held plus the 25 grown.
		Assert.Equal(65, gen.lookEtherNum());
		gen.setActionTime(100);
		// 100 s would give 360, capped at the 100 it holds.
		Assert.Equal(100, gen.lookEtherNum());

		FactoryManager.getSingleton().setTurboData(60);
		gen.produciton = 0;
		gen.setActionTime(7);
		// Twice 3.6 for 7 s: 50.4, shown as 50.
		Assert.Equal(50, gen.lookEtherNum());

		gen.setUpGradeTime(60);
		// While the generator is being upgraded it holds nothing.
		Assert.Equal(0, gen.lookEtherNum());
	}
}
