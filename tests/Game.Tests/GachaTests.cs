// Gacha, the shop and in-app purchase, behind the title, after a login through the game's calls.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test logs in afresh through FirstLaunchToHome. It then drives the menus with the runner's
/// open, call, touch and wait commands, and checks the Player.Dump text and the stones held in the
/// user model.
/// </summary>
public class GachaTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";

	/// <summary>
	/// The StartsWith check confirms that the home menu exists, since this file treats a dump of a
	/// missing object as starting with "no object".
	/// </summary>
	void LogIn()
	{
		FirstLaunchToHome();
		Assert.StartsWith("HomeMenu [", Player.Dump(Menu + "HomeMenu"));
	}

	/// <summary>
	/// The stones are read straight from the user model. The default test data gives 50.
	/// </summary>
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
		Assert.Contains("\"魔光石を使って魔神を1回召喚します\"", ask);
		Assert.Contains("beforeStoneNumLabel [UILabel] \"50\"", ask);
		// Before confirming, the popup shows 50 stones now and 0 after a single draw.
		Assert.Contains("afterStoneNumLabel [UILabel] \"0\"", ask);

		string output = Run("call " + Overlay + "PopUpSelectMenu OnClickedPositiveButton");
		output += Run("wait 60");
		Assert.StartsWith("GachaAnimationMenu [", Player.Dump(Menu + "GachaAnimationMenu"));
		// Stones is 45 after both the single draw from 50 and the ten draw from 500. The model
		// therefore takes the count from the server's answer in the test data, not from a
		// subtraction.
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
		// Tapping the ten draw with 50 stones must stop at the not-enough popup. No gacha_majin
		// request appears in the output, and the stones stay at 50.
		Assert.DoesNotContain("gacha_majin", output);
		string pop = Player.Dump(Overlay + "PopUpSelectMenu");
		Assert.Contains("魔光石が足りません", pop);
		Assert.Equal(50, Stones);
	}

	// the user's stones in the test's copy of the server data (the login and home's refresh after the login bonus)
	void UserStones(int stones)
	{
		// CopyServerData gives the test its own copy of the server answers to edit.
		string data = CopyServerData();
		foreach (string f in new string[] { "login.json", "get_user.json" })
		{
			string login = System.IO.Path.Combine(data, "user", f);
			// Replace matches only the exact text "magic_stone": 50 with one space. If the data's
			// spacing differed, the stones would silently stay at 50.
			System.IO.File.WriteAllText(login, System.IO.File.ReadAllText(login).Replace("\"magic_stone\": 50", "\"magic_stone\": " + stones));
		}
	}

	[Fact]
	public void TenDrawWithEnoughStonesShowsTheResultListOfTheGenies()
	{
		UserStones(500);
		LogIn();
		Run("open GachaTopMenu");
		Run("wait 120");
		string top = Player.Dump(Menu + "GachaTopMenu");
		// With 500 stones, the top menu shows the ten-draw cost as x500.
		Assert.Contains("multipleCostLabel [UILabel] \"x500\"", top);
		Assert.Contains("bannerPre(Clone) [UITexture]", top);	// the new banner and the banner of get_gacha_rate
		Assert.Equal("gacha_banner_001", Player.Resolve(Menu + "GachaTopMenu/bannerPre(Clone)").GetComponent<UITexture>().mainTexture.name);	// its bundle's texture
		Run("call " + Menu + "GachaTopMenu pushGachaButton_multiple");
		Run("wait 60");
		Assert.Contains("\"魔光石を使って魔神を10回召喚します\"", Player.Dump(Overlay + "PopUpSelectMenu"));
		Run("call " + Overlay + "PopUpSelectMenu OnClickedPositiveButton");
		Run("wait 60");
		Assert.Equal(45, Stones);
		Run("touch 640 360");
		Run("wait 30");
		Run("touch 640 360");
		Run("wait 60");
		string result = Player.Dump(Menu + "GachaMultipleResultMenu");
		Assert.Contains("attackTitle [UILabel] \"攻撃力\"", result);
		Assert.Contains("Atk [UILabel] \"28\"", result);

		Run("call " + Menu + "GachaMultipleResultMenu OnClickedCloseButton");
		Run("wait 120");
		Assert.StartsWith("GachaTopMenu [", Player.Dump(Menu + "GachaTopMenu"));
	}

	[Fact]
	public void TheDropListBoardListsTheGachaTableAndTheHistoryBoardGoesBack()
	{
		LogIn();
		Run("open GachaTopMenu");
		Run("wait 120");
		Run("call " + Menu + "GachaTopMenu onClickdedDropListButton");
		Run("wait 60");
		string board = Player.Dump(Menu + "GachaTopMenu");
		Assert.Contains("dropMajinNameLabelPre(Clone) [UILabel] \"★2 ナックル\"", board);
		// Splitting on the label name and subtracting one counts its occurrences, so eight pieces
		// of text between them mean eight names in the drop table.
		Assert.Equal(8, board.Split("dropMajinNameLabelPre(Clone)").Length - 1);
		// Only the first line of the dump from tuto_dropObj is checked. That line is the object's
		// own, so the object itself must not be marked (inactive).
		Assert.DoesNotContain("(inactive)", board.Substring(board.IndexOf("tuto_dropObj")).Split('\n')[0]);

		Run("open GachaHistoryMenu");
		Run("wait 120");
		Assert.StartsWith("GachaHistoryMenu [", Player.Dump(Menu + "GachaHistoryMenu"));
		Run("call " + Menu + "GachaHistoryMenu OnClickedBackButton");
		Run("wait 120");
		Assert.StartsWith("GachaTopMenu [", Player.Dump(Menu + "GachaTopMenu"));
	}

	[Fact]
	public void GachaCheckMenuGoesToTheAnimationOnlyInItsEnoughLayouts()
	{
		LogIn();
		Run("open GachaCheckMenu");
		Run("wait 30");
		// set_layout is called through the runner to force each layout. In the not-enough ten-draw
		// layout the positive button does not open the animation menu, while SINGLE_GACHA does.
		Run("call " + Overlay + "GachaCheckMenu set_layout MULTIPLE_GACHA_NO_ENOUGH");
		string check = Player.Dump(Overlay + "GachaCheckMenu");
		Assert.Contains("titleLabel [UILabel] \"１０連召喚\"", check);
		Assert.Contains("positiveLabel [UILabel] \"購入する\"", check);
		Run("call " + Overlay + "GachaCheckMenu OnClickedPositiveButton");
		Run("wait 60");
		Assert.StartsWith("no object", Player.Dump(Menu + "GachaAnimationMenu"));

		Run("open GachaCheckMenu");
		Run("wait 30");
		Run("call " + Overlay + "GachaCheckMenu set_layout SINGLE_GACHA");
		Assert.Contains("titleLabel [UILabel] \"単発召喚\"", Player.Dump(Overlay + "GachaCheckMenu"));
		Run("call " + Overlay + "GachaCheckMenu OnClickedPositiveButton");
		Run("wait 60");
		Assert.StartsWith("GachaAnimationMenu [", Player.Dump(Menu + "GachaAnimationMenu"));
	}

	// ---- stone shop ----
	const string Shop = Overlay + "StoneShopMenu";
	const string Dialog = "HUDRoot/HUDCamera/System/UISystemDialog";

	public override void Dispose()
	{
		// The paid answer that APaidPurchaseSendsPaymentAndShowsTheStonesOfItsAnswer sets through
		// the same static call is set back to unpaid before the base cleanup runs.
		GoogleIAB.TestAnswerPaid(false);
		base.Dispose();
	}

	// the age buttons and the purchase buttons call StoneShopMenu with themselves (their UIButton wiring)
	string Tap(string method, GameObject button)
	{
		// The shop component is called directly with the button object. Any method name other than
		// OnClickedAgeButton goes to OnClickedPurchaseButton.
		StoneShopMenu shop = Player.Resolve(Shop).GetComponent<StoneShopMenu>();
		if (method == "OnClickedAgeButton") shop.OnClickedAgeButton(button);
		else shop.OnClickedPurchaseButton(button);
		return Run("wait 60");
	}

	static GameObject AgeButton(int i) { return Player.Resolve(Shop + "/ageCheckButtonArray" + i); }

	// the purchase button of the product with this price
	static GameObject ProductButton(int price)
	{
		// Buttons without item data are skipped. When no product has the price, null is returned
		// and Tap passes it on.
		foreach (PurchaseButton b in Player.Resolve(Shop).GetComponentsInChildren<PurchaseButton>())
			if (b.itemData != null && b.itemData.price == price) return b.gameObject;
		return null;
	}

	string OpenStoneShop()
	{
		LogIn();
		Run("open ShopMenu");
		Run("wait 120");
		// The runner output of opening the stone shop is returned so that a test can check which
		// requests were made.
		string output = Run("call " + Menu + "ShopMenu OnClickedStoneShopMenuButton");
		return output + Run("wait 60");
	}

	[Fact]
	public void StoneShopAsksTheAgeFirstAndThenListsTheProducts()
	{
		string output = OpenStoneShop();
		string shop = Player.Dump(Shop);
		Assert.Contains("buttonLabel [UILabel] \"16歳未満\"", shop);
		Assert.Contains("payLimitlabel [UILabel] \"(1ヶ月 5000円まで)\"", shop);
		Assert.Contains("payLimitlabel [UILabel] \"(制限なし)\"", shop);
		// Before an age is picked, the shop shows the age buttons with their limits and has not
		// requested get_pay_items.
		Assert.DoesNotContain("get_pay_items", output);

		Tap("OnClickedAgeButton", AgeButton(2));
		shop = Player.Dump(Shop);
		Assert.Contains("\"魔光石 1個\"", shop);
		Assert.Contains("\"￥600\"", shop);
		Assert.Contains("\"魔光石 13個\"", shop);
	}

	[Fact]
	public void AnUnpaidPurchaseShowsTheFailureAndAddsNoStones()
	{
		OpenStoneShop();
		Tap("OnClickedAgeButton", AgeButton(2));
		// The purchase answer is unpaid unless a test sets it, so buying the 600 product fails.
		// The system dialog shows the failure, no stones are added and no shop/payment request is
		// sent.
		string output = Tap("OnClickedPurchaseButton", ProductButton(600));
		output += Run("wait 60");
		Assert.Contains("購入処理に失敗しました。\\nタイトルに戻ります", Player.Dump(Dialog));
		Assert.Equal(50, Stones);
		Assert.DoesNotContain("shop/payment", output);
	}

	[Fact]
	public void APaidPurchaseSendsPaymentAndShowsTheStonesOfItsAnswer()
	{
		OpenStoneShop();
		Tap("OnClickedAgeButton", AgeButton(2));
		// The answer is set to paid before tapping the 120 product. After the payment the model
		// holds 51 stones, one more than the default 50.
		GoogleIAB.TestAnswerPaid(true);
		Tap("OnClickedPurchaseButton", ProductButton(120));
		Run("wait 120");
		Assert.Equal(51, Stones);
		Assert.Contains("\"魔光石を1個購入しました。\"", Player.Dump(Overlay + "PopUpMenu"));
	}

	[Fact]
	public void AYoungerAgeConfirmsAndRefusesAPurchaseOverTheMonthlyLimit()
	{
		string data = CopyServerData();
		string items = System.IO.Path.Combine(data, "shop", "get_pay_items.json");
		// The monthly charge in the copied data rises to 4000. With age button 0, a 1200 product
		// is refused and the popup shows 5000 > 1200 + 4000, while the stones stay at 50.
		System.IO.File.WriteAllText(items, System.IO.File.ReadAllText(items).Replace("\"monthly_charge\": 0", "\"monthly_charge\": 4000"));
		OpenStoneShop();
		Tap("OnClickedAgeButton", AgeButton(0));
		// Age button 0 shows ageCheckPage2, whose own dump line must not be inactive. Its positive
		// button is pressed before the purchase.
		Assert.DoesNotContain("(inactive)", Player.Dump(Shop + "/ageCheckPage2").Split('\n')[0]);
		Run("call " + Shop + " OnClickedPositiveButton");
		Run("wait 60");

		Tap("OnClickedPurchaseButton", ProductButton(1200));
		Assert.Contains("今月の課金できる上限を超えています\\n5000 > 1200 + 4000", Player.Dump(Overlay + "PopUpMenu"));
		Assert.Equal(50, Stones);
	}

	// ---- shop ----
	void OpenShop()
	{
		LogIn();
		Run("open ShopMenu");
		Run("wait 120");
	}

	[Fact]
	public void SlotExtensionConfirmsCallsExpandSlotAndShowsTheResult()
	{
		OpenShop();
		Run("call " + Menu + "ShopMenu OnClickedExtendButton");
		Run("wait 60");
		Run("call " + Overlay + "ShopExtendMenu OnClickedMajinExtendButton");
		Run("wait 30");
		string board = Player.Dump(Overlay + "ShopExtendMenu");
		// The board shows 30 slots going to 35 and 40 stones afterwards. After confirming, the
		// model holds 45 stones and 5 expanded slots.
		Assert.Contains("beforeItemNumLabel [UILabel] \"30\"", board);
		Assert.Contains("afterItemNumLabel [UILabel] \"35\"", board);
		Assert.Contains("afterStoneNumLabel [UILabel] \"40\"", board);

		Run("call " + Overlay + "ShopExtendMenu checkBorad_positiveButton");
		Run("wait 60");
		Assert.Contains("\"魔神枠を拡張しました\"", Player.Dump(Overlay + "PopUpMenu"));
		Assert.Equal(45, Stones);
		Assert.Equal(5, ModelManager.UserDataModel.uParam.majin_expand_slot);
	}

	[Fact]
	public void StaminaHealConfirmsCallsRecoverStaminaAndShowsTheResult()
	{
		OpenShop();
		Run("call " + Menu + "ShopMenu OnClickedStaminaHealButton");
		Run("wait 60");
		Run("call " + Overlay + "ShopStaminaHealMenu OnClickedHealButton");
		Run("wait 60");
		string ask = Player.Dump(Overlay + "PopUpSelectMenu");
		Assert.Contains("魔光石10個消費して\\n体力を全回復させます", ask);
		Run("call " + Overlay + "PopUpSelectMenu OnClickedPositiveButton");
		Run("wait 60");
		Assert.Contains("\"回復しました\"", Player.Dump(Overlay + "PopUpMenu"));
		Assert.Equal(45, Stones);
		// After the heal, the model holds 45 stones and 30 stamina.
		Assert.Equal(30, ModelManager.UserDataModel.stamina);
	}

	[Fact]
	public void WithTooFewStonesTheShopRefusesExtensionAndHeal()
	{
		// With 5 stones, both the cloak extension and the heal stop at the not-enough popup. The
		// heal never opens the yes/no popup, and neither expand_slot nor recover_stamina appears
		// in the output.
		UserStones(5);
		OpenShop();
		Run("call " + Menu + "ShopMenu OnClickedExtendButton");
		Run("wait 60");
		string output = Run("call " + Overlay + "ShopExtendMenu OnClickedCloakExtendButton");
		output += Run("wait 60");
		Assert.Contains("\"魔光石が不足しています\"", Player.Dump(Overlay + "PopUpMenu"));

		// DestroyOverlay clears the popup before the heal menu opens.
		Run("call HUDRoot DestroyOverlay Overlay");
		Run("call " + Menu + "ShopMenu OnClickedStaminaHealButton");
		Run("wait 60");
		output += Run("call " + Overlay + "ShopStaminaHealMenu OnClickedHealButton");
		output += Run("wait 60");
		Assert.Contains("\"魔光石が不足しています\"", Player.Dump(Overlay + "PopUpMenu"));
		Assert.StartsWith("no object", Player.Dump(Overlay + "PopUpSelectMenu"));
		Assert.DoesNotContain("expand_slot", output);
		Assert.DoesNotContain("recover_stamina", output);
		Assert.Equal(5, Stones);
	}

	[Fact]
	public void ExtraBagAndCoinExchangeShowTheirBoardsAndTheirButtonsMoveOn()
	{
		LogIn();
		Run("call HUDRoot LoadOverlay ExtraBagMenuBase");
		Run("wait 30");
		Run("call " + Overlay + "ExtraBagMenuBase InitializeMenu Check");
		Assert.Contains("_TitleLabel [UILabel] \"カバンを拡張する\"", Player.Dump(Overlay + "ExtraBagMenuBase"));
		// The click on _SpriteL moves the board from the check page to the purchase-complete page,
		// with a close button.
		Run("click " + Overlay + "ExtraBagMenuBase/_SpriteL");
		Run("wait 30");
		string overlay = Player.Dump(Overlay);
		Assert.Contains("_TitleLabel [UILabel] \"購入完了\"", overlay);
		Assert.Contains("_LabelL [UILabel] \"閉じる\"", overlay);

		Run("call HUDRoot DestroyOverlay Overlay");
		Run("call HUDRoot LoadOverlay CoinExchangeMenu");
		Run("wait 30");
		Run("call " + Overlay + "CoinExchangeMenu OnClickedlistSellButton");
		Run("wait 30");
		string board = Player.Dump(Overlay + "CoinExchangeMenuBase");
		Assert.Contains("_TitleLabel [UILabel] \"コインを交換する\"", board);
		// The exchange board shows the 50 stones of the default data. Its stone-shop button must
		// close the board and bring up ShopMenu.
		Assert.Contains("所持魔光石：50", board);
		Run("call " + Overlay + "CoinExchangeMenuBase OnClicGoStoneShopButton");
		Run("wait 120");
		Assert.StartsWith("ShopMenu [", Player.Dump(Menu + "ShopMenu"));
		Assert.StartsWith("no object", Player.Dump(Overlay + "CoinExchangeMenuBase"));
	}

	[Fact]
	public void RePaymentShowsTheAmountsOfGetRepaymentAndItsButtonFailsWithoutNetwork()
	{
		LogIn();
		Run("open BootMenu");
		Run("wait 120");
		// BootMenu's rePayment object (with the player's RePayment); the title shows it for status 5 of
		// get_version_info, which the end-of-service date no longer asks for
		Player.Resolve(Menu + "BootMenu/rePayment").SetActive(true);
		// Sixty frames after the object is activated, the dump must show the repayment amount and
		// the free stones.
		Run("wait 60");
		string shown = Player.Dump(Menu + "BootMenu/rePayment");
		Assert.Contains("\"返金予定金額：0円\"", shown);
		Assert.Contains("\"無料魔光石：50個\"", shown);
		Assert.False(Player.Resolve(Menu + "BootMenu/rePayment/repaymentButton").activeSelf);	// nothing to pay back

		// The handler is called directly even though the button is hidden. It must end in the
		// system dialog's communication-failure message.
		Run("call " + Menu + "BootMenu/rePayment OnClickRepaymentButton");
		Run("wait 60");
		Assert.Contains("通信に失敗しました。\\n時間をおいてから再度お試しください。", Player.Dump("HUDRoot/HUDCamera/System/UISystemDialog"));
	}
}
