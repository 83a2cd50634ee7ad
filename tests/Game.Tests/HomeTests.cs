// The home screen and the menus reached from it, through the player on the server stand-in's data.
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests that drive the game by text commands through Run and then read the HUD through Player.Dump
/// and Player.Resolve. Most tests first log in through LogIn or FirstLaunchToHome. They then give
/// asynchronous work a fixed number of frames through Settle before they assert.
/// </summary>
public class HomeTests : PlayerTest
{
	/// <summary>
	/// Menu and Overlay end with a slash so that a child name can be appended directly, as in
	/// Overlay + "PresentMenu". Dialog has no trailing slash and is always used whole.
	/// </summary>
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";
	const string Dialog = "HUDRoot/HUDCamera/System/UISystemDialog";

	// ---- helpers ----

	// logged in as the title does (BootMenu.login): the game's own Login call, behind the title
	string LogIn()
	{
		// The output string collects every Run and Settle result, so callers can search it for
		// logged request lines such as "POST user/login -> 0".
		string output = Run("wait 900");
		// Login is scheduled through ModelManager.SetCoroutine, so it has not finished when this
		// line returns. Its callback stores the UserParam in UserDataModel.uParam during the
		// frames that Settle runs next.
		ModelManager.SetCoroutine(ModelManager.MenuDataModel.Login(MenuDataModel.Instance.Guid, (UserParam res) => { ModelManager.UserDataModel.uParam = res; }));
		output += Settle(60);
		// Fails here if no answer was stored within those 60 frames. Otherwise a later step would
		// fail on a null user.
		Assert.NotNull(ModelManager.UserDataModel.uParam);
		return output;
	}

	// frames with a moment between them: the server's answers come on their own thread, in wall time
	string Settle(int frames)
	{
		// Each frame's output is appended in order, so the returned text also holds lines that are
		// logged late, such as a reply that arrives several frames after its request.
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < frames; i++)
		{
			sb.Append(Run("wait 1"));
			// Without the sleep, many frames could pass in less wall time than a reply needs, and
			// the asserts that follow would run before the answer is applied.
			System.Threading.Thread.Sleep(1);
		}
		return sb.ToString();
	}

	string Open(string name)
	{
		// Open settles 90 frames, which is more than Call's 60. The returned text is the open
		// command's output followed by every settled frame's output.
		return Run("open " + name) + Settle(90);
	}

	string Call(string path, string method, string args = "")
	{
		// The space and the arguments are added only when args is not empty. For example, Call(x,
		// "DispTips", "BATTLE") runs "call x DispTips BATTLE", and Call(x, "OnTextChange") runs
		// "call x OnTextChange".
		return Run("call " + path + " " + method + (args == "" ? "" : " " + args)) + Settle(60);
	}

	// the first line of a dump: the object, and "(inactive)" when it is hidden
	static string Head(string path)
	{
		// If the dump has no newline, the whole dump is returned. For an absent object this is the
		// "no object" text, which never holds "(inactive)".
		return Player.Dump(path).Split('\n')[0];
	}

	void ServerAnswers(string api, string method, string json)
	{
		// For example, ServerAnswers("present", "receive_present", json) writes
		// receive_present.json under the present folder of the copied data. Tests call it before
		// LogIn, so the file is in place before the first request.
		File.WriteAllText(Path.Combine(CopyServerData(), api, method + ".json"), json);
	}

	// ---- home ----

	[Fact]
	public void HomeShowsTheUserAndItsButtonsOpenTheirScreens()
	{
		// The extra 120 frames let the requests made after arriving home finish, so their lines
		// appear in output.
		string output = FirstLaunchToHome("テスト", false) + Settle(120);
		Assert.Contains("POST character/get_characters -> 0", output);

		// the home tutorial is offered once: "no" records it
		Assert.Contains("ホームの使い方を\\n確認しますか？", Player.Dump(Overlay + "PopUpSelectMenu"));
		// Output is reassigned here, so the receive_login_bonus check below only sees lines from
		// this call onward.
		output = Call(Overlay + "PopUpSelectMenu", "OnClickedNegativeButton");
		Assert.False(TutorialManager.IsFirst(TutorialKind.Home));

		// today's login bonus: the week's calendar with day 3's reward (a stone) while its effects run, then the detail
		output += Settle(60);
		Assert.Contains("POST user/receive_login_bonus -> 0", output);
		// days2 is the third slot when counting from days0, and it matches day 3 in the comment
		// above. It is checked while the calendar is still shown, before the 180 frames below
		// remove it.
		Assert.Contains("Argument [UILabel] \"×1\"", Player.Dump(Overlay + "LoginBonusMenu/days2"));
		Assert.Equal("makoseki001", Player.Resolve(Overlay + "LoginBonusMenu/days2/Item").GetComponent<UISprite>().spriteName);
		// This Settle's output is discarded. After it, the calendar must be gone and the detail
		// menu shown in its place.
		Settle(180);
		Assert.StartsWith("no object", Player.Dump(Overlay + "LoginBonusMenu"));
		Assert.Contains("\"魔光石1個×1をGETしました！\"", Player.Dump(Overlay + "LoginBonusDetailMenu"));
		Call(Overlay + "LoginBonusDetailMenu", "OnClickedCloseButton");
		// Closing the detail is expected to open the notice list on its own, and that list's back
		// button closes it.
		Assert.StartsWith("NoticeMenu [", Player.Dump(Overlay + "NoticeMenu"));
		Call(Overlay + "NoticeMenu", "OnClickedBackButton");
		Assert.StartsWith("no object", Player.Dump(Overlay + "NoticeMenu"));

		// the user's values: header, and the counts of presents, unread notices and friend requests
		string header = Player.Dump(Menu + "DefaultHeader");
		Assert.Contains("nameLabel [UILabel] \"テスト\"", header);
		Assert.Contains("stoneLabel [UILabel] \"50\"", header);
		// The counts 3, 1 and 1 come from the logged-in user's data. The unread-notice count of 1
		// drops to 0 once the notice is read, as the login bonus test shows.
		string home = Player.Dump(Menu + "HomeMenu");
		Assert.Contains("presentNumLabel [UILabel] \"3\"", home);
		Assert.Contains("noticeNumLabel [UILabel] \"1\"", home);
		Assert.Contains("friendRequestNumLabel [UILabel] \"1\"", home);

		// each button opens its screen
		string[][] overlays =
		{
			new string[] { "OnClickedPresentButton", "PresentMenu" },
			new string[] { "OnClickedNoticeButton", "NoticeMenu" },
			new string[] { "OnClickedMenuButton", "HomeRootMenu" },
			new string[] { "OnClickedMessageWinButton", "MessageWindowMenu" },
		};
		// Each pair holds a HomeMenu method and the overlay it should open. DestroyOverlay clears
		// the Overlay layer after each pair, so the next dump cannot find the previous screen.
		foreach (string[] o in overlays)
		{
			Call(Menu + "HomeMenu", o[0]);
			Assert.StartsWith(o[1] + " [", Player.Dump(Overlay + o[1]));
			Run("call HUDRoot DestroyOverlay Overlay");
			Settle(30);
		}
		// the others leave home for their scene; back (UIManager.PrevScene) comes home again
		string[][] scenes =
		{
			new string[] { "OnClickedStoryButton", "SelectAdvMenu" },
			new string[] { "OnClickedFriendTopButton", "FriendTopMenu" },
			new string[] { "OnClickedMissionButton", "MissionMenu" },
		};
		// Order matters here. PrevScene must bring HomeMenu back before the next pass calls a
		// HomeMenu method again.
		foreach (string[] sc in scenes)
		{
			Call(Menu + "HomeMenu", sc[0]);
			// A scene change gets 200 frames, more than Call's own 60. The new scene must appear
			// under Menu while HomeMenu is gone from it.
			Settle(200);
			Assert.StartsWith(sc[1] + " [", Player.Dump(Menu + sc[1]));
			Assert.StartsWith("no object", Player.Dump(Menu + "HomeMenu"));
			Run("call HUDRoot PrevScene");
			Settle(200);
			Assert.StartsWith("HomeMenu [", Player.Dump(Menu + "HomeMenu"));
		}
	}

	// ---- settings ----

	[Fact]
	public void SettingsStandWhenTheMenuIsLeftAndOpenedAgain()
	{
		// No LogIn here: the settings screen is opened straight after the 900-frame wait.
		Run("wait 900");
		Open("SettingMenu");
		string s = Overlay + "SettingMenu";
		// Each volume is put on its slider first and its change handler is called after. The
		// values are then checked on Config after a reload.
		Run("call " + s + "/bgmVolume set_value 0.3");
		Call(s, "OnValueChangeBGM");
		Run("call " + s + "/seVolume set_value 0.4");
		Call(s, "OnValueChangeSE");
		Run("call " + s + "/voiceVolume set_value 0.5");
		Call(s, "OnValueChangeVoice");
		Call(s, "OnClickLeftHandButton");
		Call(s, "OnClickEffectLowButton");
		Call(s, "OnClickShadowLowButton");
		// Back leaves the settings and lands on HomeRootMenu, which the reopening below depends
		// on.
		Call(s, "OnClickBackButton");
		Assert.StartsWith("HomeRootMenu [", Player.Dump(Overlay + "HomeRootMenu"));

		// kept in PlayerPrefs: the next launch reads them back
		Config.ResetConfig();
		Config.LoadConfig();
		// The last argument is a precision of three decimal places, so tiny float differences
		// after the round trip do not fail the test.
		Assert.Equal(0.3f, Config.bgmVolume, 3);
		Assert.Equal(0.4f, Config.seVolume, 3);
		Assert.Equal(0.5f, Config.voiceVolume, 3);
		Assert.Equal(HandednessType.LEFT, Config.handedness);
		Assert.Equal(EffectQualityType.LOW, Config.effectQuality);
		Assert.Equal(ShadowQualityType.LOW, Config.shadowQuality);

		// opened again from the menu: the sliders and the hand stand
		Call(Overlay + "HomeRootMenu", "OnClickedSettingButton");
		Settle(30);
		Assert.Equal(0.3f, Player.Resolve(s + "/bgmVolume").GetComponent<UISlider>().value, 3);
		Assert.Equal(0.5f, Player.Resolve(s + "/voiceVolume").GetComponent<UISlider>().value, 3);
		Assert.Contains("HandLabel [UILabel] \"左手向け\"", Player.Dump(s));
	}

	// ---- user info ----

	const string UserInfo = Overlay + "UserInfoMenu";

	/// <summary>
	/// LogIn is needed because the user info screen shows uParam's id and name, and the name change
	/// and transfer code are sent as requests.
	/// </summary>
	[Fact]
	public void UserInfoShowsAndCopiesTheIdChangesTheNameAndIssuesTheTransferCode()
	{
		LogIn();
		Open("HomeRootMenu");
		Call(Overlay + "HomeRootMenu", "OnClickedUserInfoButton");
		string info = Player.Dump(UserInfo);
		Assert.Contains("home_userIdLabel [UILabel] \"INV10001\"", info);
		Assert.Contains("home_nameLabel [UILabel] \"テスト\"", info);

		Call(UserInfo, "OnClickedCopyButton_home");
		// The copy button puts the user id shown in home_userIdLabel onto ClipBoard.Text and opens
		// a popup, which is closed before the next step.
		Assert.Equal("INV10001", ClipBoard.Text);
		Assert.Contains("ユーザーIDをコピーしました", Player.Dump(Overlay + "PopUpMenu"));
		Call(Overlay + "PopUpMenu", "OnClickedCloseButton");

		Call(UserInfo, "OnClickedNameChangeButton_home");
		Run("call " + UserInfo + "/nameChange_nameInput set_value 新しい名前");
		string output = Call(UserInfo, "OnClickedDecideChangeName_nameChange");
		Assert.Contains("POST user/set_user_name -> 0", output);
		// Both the model and the label are checked, so a change stored without updating the
		// screen, or the other way around, fails.
		Assert.Equal("新しい名前", ModelManager.UserDataModel.uParam.name);
		Assert.Contains("home_nameLabel [UILabel] \"新しい名前\"", Player.Dump(UserInfo));
		Assert.Contains("ユーザー名を変更しました", Player.Dump(Overlay + "PopUpMenu"));
		Call(Overlay + "PopUpMenu", "OnClickedCloseButton");

		// transfer code: attention, then the issued code, copied
		Call(UserInfo, "OnClickedBackButton_nameChange");
		Call(UserInfo, "OnClickedInheritanceButton_home");
		// Head reads only the first dump line, so "(inactive)" there refers to worningObj itself
		// and not to a child. The Next button must hide it and show completeIssueObj.
		Assert.DoesNotContain("(inactive)", Head(UserInfo + "/worningObj"));
		Call(UserInfo, "OnClickedNextButton_worning");
		Assert.Contains("(inactive)", Head(UserInfo + "/worningObj"));
		Assert.DoesNotContain("(inactive)", Head(UserInfo + "/completeIssueObj"));
		Assert.Contains("complete_codeLabel [UILabel] \"ABCD1234\"", Player.Dump(UserInfo));
		Call(UserInfo, "OnClickedCopyButton_issueComp");
		Assert.Equal("ABCD1234", ClipBoard.Text);
	}

	[Fact]
	public void AnEmptyNameIsRefusedWithoutAskingTheServer()
	{
		LogIn();
		Open("UserInfoMenu");
		Call(UserInfo, "OnClickedNameChangeButton_home");
		// The quotes are passed on the command line so that the input receives an empty value
		// instead of no argument.
		Run("call " + UserInfo + "/nameChange_nameInput set_value \"\"");
		string output = Call(UserInfo, "OnClickedDecideChangeName_nameChange");

		// The decide call's output must hold no request at all, and the name stays at the one set
		// at login.
		Assert.DoesNotContain("set_user_name", output);
		Assert.Contains("名前が入力されていません", Player.Dump(Overlay + "PopUpMenu"));
		Assert.Equal("テスト", ModelManager.UserDataModel.uParam.name);
	}

	// ---- presents ----

	const string Presents = Overlay + "PresentMenu";

	[Fact]
	public void PresentsAreListedSortedAndOneIsReceived()
	{
		LogIn();
		// Open's output includes the get_presents request that fills the list.
		string output = Open("PresentMenu");
		Assert.Contains("POST present/get_presents -> 0", output);
		string list = Player.Dump(Presents);
		// The count sits inside colour markup, and the asserts match the markup as it is. The list
		// starts with 3 presents.
		Assert.Contains("プレゼントが[-][0050aa]3[-]", list);
		Assert.Contains("nameLabel [UILabel] \"魔光石5個\"", list);
		Assert.Contains("sortLabel [UILabel] \"1.すべて表示\"", list);

		// the first one (501: five magic stones) received: gone from the list, the stones counted
		output = Call(Presents + "/presentButtonPre(Clone)", "OnClickedGetButton");
		Assert.Contains("POST present/receive_present -> 0", output);
		Settle(60);
		list = Player.Dump(Presents);
		Assert.DoesNotContain("魔光石5個", list);
		Assert.Contains("プレゼントが[-][0050aa]2[-]", list);
		// 50 stones from login plus the 5 received gives 55. The present count drops from 3 to 2.
		Assert.Equal(55, ModelManager.UserDataModel.uParam.magic_stone);
		Assert.Equal(2, ModelManager.UserDataModel.uParam.presents);
		Assert.Contains("プレゼントを１件受け取りました", Player.Dump(Overlay + "PopUpMenu"));
		Call(Overlay + "PopUpMenu", "OnClickedCloseButton");

		// sorted: gold only
		Call(Presents, "OnClickedSortButton");
		list = Player.Dump(Presents);
		Assert.Contains("sortLabel [UILabel] \"2.グラのみ表示\"", list);
		Assert.Contains("プレゼントが[-][0050aa]1[-]", list);
		Assert.Contains("1000グラ", list);
		Assert.DoesNotContain("月長石", list);
	}

	[Fact]
	public void APresentOverTheStoneLimitIsRefusedWithoutAskingTheServer()
	{
		LogIn();
		Open("PresentMenu");
		// The stone count is set on the model after the menu is open. The test expects 99998 plus
		// the first present's five stones to be refused on the phone, with no receive_present
		// line.
		ModelManager.UserDataModel.uParam.magic_stone = 99998;
		string output = Call(Presents + "/presentButtonPre(Clone)", "OnClickedGetButton");

		Assert.DoesNotContain("receive_present", output);
		Assert.Contains("所持枠がいっぱいのため受け取れませんでした", Player.Dump(Overlay + "PopUpMenu"));
		Assert.Contains("プレゼントが[-][0050aa]3[-]", Player.Dump(Presents));
	}

	[Fact]
	public void APresentTheServerRefusesStaysAndTheServersMessageIsShown()
	{
		// The status and message are written before LogIn, so they are in place when the Get
		// button sends its request.
		ServerAnswers("present", "receive_present", "{\"status\":1101,\"message\":\"受け取りに失敗しました。\"}");
		LogIn();
		Open("PresentMenu");
		string output = Call(Presents + "/presentButtonPre(Clone)", "OnClickedGetButton");

		// A status other than 0 shows the server's message in the system dialog. The present stays
		// listed and the stones stay at 50, so nothing was applied locally.
		Assert.Contains("POST present/receive_present -> 1101", output);
		Assert.Contains("受け取りに失敗しました。", Player.Dump(Dialog));
		Assert.Contains("魔光石5個", Player.Dump(Presents));
		Assert.Equal(50, ModelManager.UserDataModel.uParam.magic_stone);
	}

	// ---- serial code ----

	const string Serial = Overlay + "SerialCodeMenu";

	/// <summary>
	/// Each call logs in and opens a fresh SerialCodeMenu. An empty return means the send button
	/// was disabled and no request was made. Otherwise the Enter output is returned with 60 more
	/// settled frames.
	/// </summary>
	string SendSerialCode(string code)
	{
		LogIn();
		Open("SerialCodeMenu");
		// The code is wrapped in quotes, so an empty code reaches set_text as an empty string.
		Run("call " + Serial + "/_serialLabel set_text \"" + code + "\"");
		Call(Serial, "OnTextChange");
		// Checks the button's isEnabled right after OnTextChange, the handler that sets it.
		if (!Player.Resolve(Serial + "/_sendButton").GetComponent<UIButton>().isEnabled) return "";
		return Call(Serial, "OnClickedEnterButton") + Settle(60);
	}

	[Fact]
	public void ASerialCodeTheServerTakesOpensTheCompleteMenu()
	{
		string output = SendSerialCode("ABCDE12345");
		Assert.Contains("POST user/send_serial_code -> 0", output);
		// Success closes SerialCodeMenu and shows SerialCodeCompleteMenu, whose present box opens
		// the present list.
		Assert.StartsWith("no object", Player.Dump(Serial));
		Assert.DoesNotContain("(inactive)", Head(Overlay + "SerialCodeCompleteMenu/_textSerial"));
		Call(Overlay + "SerialCodeCompleteMenu", "OnClickedPresentBox");
		Assert.StartsWith("PresentMenu [", Player.Dump(Presents));
	}

	[Fact]
	public void ASerialCodeTheServerRefusesOpensTheErrorMenu()
	{
		ServerAnswers("user", "send_serial_code", "{\"status\":1101,\"message\":\"このシリアルコードは使えません。\"}");
		string output = SendSerialCode("ABCDE12345");
		Assert.Contains("POST user/send_serial_code -> 1101", output);
		Assert.StartsWith("SerialCodeErrorMenu [", Player.Dump(Overlay + "SerialCodeErrorMenu"));
		// Back from the error menu returns to SerialCodeMenu, so the user can enter another code.
		Call(Overlay + "SerialCodeErrorMenu", "OnClickedBackButton");
		Assert.StartsWith("SerialCodeMenu [", Player.Dump(Serial));
	}

	[Fact]
	public void AnEmptyOrShortSerialCodeCannotBeSent()
	{
		// An empty code leaves the button disabled, so SendSerialCode returns "". The menu stays
		// open for the three-character text below.
		Assert.Equal("", SendSerialCode(""));
		Run("call " + Serial + "/_serialLabel set_text ABC");
		Call(Serial, "OnTextChange");
		Assert.False(Player.Resolve(Serial + "/_sendButton").GetComponent<UIButton>().isEnabled);
	}

	// ---- login bonus, notices, message window ----

	[Fact]
	public void TheLoginBonusIsReceivedAndTheNoticesFollowAndAreRead()
	{
		LogIn();
		// One unread notice after login. Opening its detail below brings the count to 0.
		Assert.Equal(1, NoticeMenu.getNewNewsNum());
		// The 180 extra frames let the calendar's effects run until the detail menu appears.
		string output = Open("LoginBonusMenu") + Settle(180);
		Assert.Contains("POST user/receive_login_bonus -> 0", output);
		string detail = Player.Dump(Overlay + "LoginBonusDetailMenu");
		Assert.Contains("roundLabel [UILabel] \"1周目\"", detail);
		Assert.Contains("getLabel [UILabel] \"魔光石1個×1をGETしました！\"", detail);

		Call(Overlay + "LoginBonusDetailMenu", "OnClickedCloseButton");
		string notices = Player.Dump(Overlay + "NoticeMenu");
		Assert.Contains("titleLabel [UILabel] \"スタンドインサーバーへようこそ\"", notices);
		Assert.Contains("timeLabel [UILabel] \"2026/12/01\"", notices);

		// OnClickedInedxButton on the notice's cloned button opens its detail page. That is what
		// marks the notice as read.
		Call(Overlay + "NoticeMenu/noticeButtonPre(Clone)", "OnClickedInedxButton");
		notices = Player.Dump(Overlay + "NoticeMenu");
		Assert.Contains("detailTextLabel [UILabel] \"このお知らせは試験用のものです。\\n\"", notices);
		Assert.Equal(0, NoticeMenu.getNewNewsNum());
		// The first back returns from the detail to listPage, and the second closes NoticeMenu.
		Call(Overlay + "NoticeMenu", "OnClickedBackButton");
		Assert.DoesNotContain("(inactive)", Head(Overlay + "NoticeMenu/listPage"));
		Call(Overlay + "NoticeMenu", "OnClickedBackButton");
		Assert.StartsWith("no object", Player.Dump(Overlay + "NoticeMenu"));
	}

	[Fact]
	public void TheMessageWindowOpensAndCloses()
	{
		// The message window needs no login. It only opens and closes.
		Run("wait 900");
		Open("MessageWindowMenu");
		Assert.StartsWith("MessageWindowMenu [", Player.Dump(Overlay + "MessageWindowMenu"));
		Call(Overlay + "MessageWindowMenu", "OnClickedCloseButton");
		Assert.StartsWith("no object", Player.Dump(Overlay + "MessageWindowMenu"));
	}

	// ---- missions ----

	[Fact]
	public void TheMissionRewardMenusLeadToThePresents()
	{
		LogIn();
		Open("MissionRewardMenu");
		// The item box closes the reward menu and opens PresentMenu with the login's 3 presents.
		// DestroyOverlay then clears it before the next Open.
		Call(Overlay + "MissionRewardMenu", "OnClickedItemBoxButton");
		Assert.StartsWith("no object", Player.Dump(Overlay + "MissionRewardMenu"));
		Assert.Contains("プレゼントが[-][0050aa]3[-]", Player.Dump(Presents));
		Run("call HUDRoot DestroyOverlay Overlay");
		Settle(30);

		Open("MissionRewardAllMenu");
		// Receive on the all-rewards menu closes it. Nothing else is checked.
		Call(Overlay + "MissionRewardAllMenu", "OnClickReceiveButton");
		Assert.StartsWith("no object", Player.Dump(Overlay + "MissionRewardAllMenu"));
	}

	// home's mission button: the mission screen with the header and footer; receive opens the reward,
	// whose item box opens the presents, and receive-all the rewards
	[Fact]
	public void TheMissionScreensReceiveButtonsOpenTheRewardMenus()
	{
		FirstLaunchToHome();
		Call(Menu + "HomeMenu", "OnClickedMissionButton");
		Settle(200);
		Assert.StartsWith("MissionMenu [MissionMenu", Player.Dump(Menu + "MissionMenu"));
		// The mission scene is expected to keep both the default header and the default footer
		// under Menu.
		Assert.True(Player.Resolve(Menu + "DefaultHeader") != null && Player.Resolve(Menu + "DefaultFooter") != null);

		Call(Menu + "MissionMenu", "OnClickedReceiveButton");
		Assert.StartsWith("MissionRewardMenu [", Player.Dump(Overlay + "MissionRewardMenu"));
		Call(Overlay + "MissionRewardMenu", "OnClickedItemBoxButton");
		Assert.StartsWith("PresentMenu [", Player.Dump(Presents));
		Run("call HUDRoot DestroyOverlay Overlay");
		Settle(30);
		// DestroyOverlay above removed PresentMenu, so this button's overlay is the only one
		// found.
		Call(Menu + "MissionMenu", "OnClickedReceiveAllButton");
		Assert.StartsWith("MissionRewardAllMenu [", Player.Dump(Overlay + "MissionRewardAllMenu"));
	}

	[Fact]
	public void TheMissionPopUpShowsADungeonsMissionsAndWhichAreCleared()
	{
		LogIn();
		// quests stays null until GetQuests' callback runs. Master data is scheduled first,
		// because GetMstDungeon below reads it.
		UserQuestParam[] quests = null;
		ModelManager.SetCoroutine(ModelManager.MasterDataModel.Load());
		ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetQuests((GetQuestsResponseParam res) => { quests = res.quests; }));
		Settle(60);
		// The dungeon comes from quests[0].dungeon_id, so it matches the first quest the server
		// returned.
		MstDungeon dungeon = ModelManager.MasterDataModel.GetMstDungeon(quests[0].dungeon_id);
		// as a quest list's mission button opens it
		UIManager.LoadOverlay("MissionPopUpMenu", "Overlay", (GameObject obj) => { obj.GetComponent<MissionPopUpMenu>().GetMissionData(dungeon, quests[0]); }, false);
		Settle(60);

		string m = Overlay + "MissionPopUpMenu";
		string popup = Player.Dump(m);
		Assert.Contains("missionLabels0 [UILabel] \"魔神のスキル\\n1種類以上使った\"", popup);
		Assert.Contains("missionLabels1 [UILabel] \"壷を180個以上\\n壊した\"", popup);
		// The first mission's clear icon is shown and the second is hidden, so each mission's
		// clear state is read separately.
		Assert.DoesNotContain("(inactive)", Head(m + "/missionClearIcons0"));
		Assert.Contains("(inactive)", Head(m + "/missionClearIcons1"));
		Call(m, "OnClickCloseButton");
		Assert.StartsWith("no object", Player.Dump(m));
	}

	// ---- help and inquiry ----

	[Fact]
	public void HelpListsTheServersPagesAndLeadsToThePageAndTheInquiry()
	{
		LogIn();
		Open("HomeRootMenu");
		string output = Call(Overlay + "HomeRootMenu", "OnClickedHelpButton");
		Assert.Contains("POST master/get_help_master -> 0", output);
		// The help list lives in ResponseMenuBase, and its items come from the get_help_master
		// answer.
		string help = Player.Dump(Overlay + "ResponseMenuBase");
		Assert.Contains("title [UILabel] \"ヘルプ\"", help);
		Assert.Contains("\"遊び方\"", help);

		// a page's button (HelpButton on its Frame): the page's text
		GameObject frame = null;
		// If several buttons have this title, the last one found is the one used.
		foreach (HelpButton b in Player.Resolve(Overlay + "ResponseMenuBase").GetComponentsInChildren<HelpButton>())
			if (b.strTitle == "遊び方") frame = b.gameObject;
		// This is called on the component directly, with the frame's GameObject as its argument,
		// and not through Run.
		Player.Resolve(Overlay + "ResponseMenuBase").GetComponent<ResponseMenuBase>().OnClickHelpButton(frame);
		Settle(90);
		string page = Player.Dump(Overlay + "ResponseMenuContentBase");
		Assert.Contains("\"クエストで魔神を集めよう。\"", page);
		Call(Overlay + "ResponseMenuContentBase", "OnClickBackButton");
		Settle(30);

		// After back from the page, the help list takes the query button, and back from QueryMenu
		// returns to it.
		Call(Overlay + "ResponseMenuBase", "OnClickQueryButton");
		Assert.StartsWith("QueryMenu [", Player.Dump(Overlay + "QueryMenu"));
		Call(Overlay + "QueryMenu", "OnClickBackButton");
		Assert.Contains("title [UILabel] \"ヘルプ\"", Player.Dump(Overlay + "ResponseMenuBase"));
	}

	[Fact]
	public void TheInquiryMailCarriesTheUsersId()
	{
		LogIn();
		// The contact code comes from the logged-in user's invite_code and is set before the page
		// opens. The mail link output is then expected to carry the user id.
		Config.inviteCode_For_ContactUs = ModelManager.UserDataModel.uParam.invite_code;
		Open("ResponseMenuContentBase");
		string output = Run("call " + Overlay + "ResponseMenuContentBase onClickMailAddress");
		Assert.Contains("OpenURL: mailto:support@mail.example?subject=", output);
		Assert.Contains("INV10001", output);
	}

	// ---- tutorial ----

	[Fact]
	public void ATutorialIsOfferedOnceAndTheAnswerIsKeptInConfig()
	{
		LogIn();
		// Before any answer, the Gacha tutorial counts as a first time.
		Assert.True(TutorialManager.IsFirst(TutorialKind.Gacha));
		TutorialManager.OpenTutorialMenu(TutorialKind.Gacha);
		Settle(60);
		Assert.Contains("召喚のチュートリアルを\\n聞きますか？", Player.Dump(Overlay + "PopUpSelectMenu"));
		Call(Overlay + "PopUpSelectMenu", "OnClickedNegativeButton");
		Settle(30);

		// The answer is kept per kind: Gacha is recorded while Factory stays a first time.
		// IsOpening is false once the popup is gone.
		Assert.False(TutorialManager.IsFirst(TutorialKind.Gacha));
		Assert.True(TutorialManager.IsFirst(TutorialKind.Factory));
		Assert.False(TutorialManager.IsOpening);
		// Reloading from storage shows the Gacha answer was saved, not just held in memory.
		Config.ResetConfig();
		Config.LoadConfig();
		Assert.False(TutorialManager.IsFirst(TutorialKind.Gacha));
	}

	// what the TutorialMenu prefab holds and a placeholder cannot know: its tutorial texts (SO_TutorialData)
	static void TutorialTexts(GameObject prefab)
	{
		// Returns at once for any prefab without a TutorialMenu, so this hook only changes
		// tutorial menus.
		TutorialMenu menu = prefab.GetComponent<TutorialMenu>();
		if (menu == null) return;
		SO_TutorialData data = ScriptableObject.CreateInstance<SO_TutorialData>();
		// Three entries, and only the third passes an extra true. The test below expects just two
		// pages.
		data.GachaTutorialData = new TutorialMenu.TutorialData[]
		{
			new TutorialMenu.TutorialData("gacha_01", "召喚", "魔神を呼び出します。", TutorialMenu.WindowType.Type1),
			new TutorialMenu.TutorialData("gacha_02", "魔光石", "魔光石を使います。", TutorialMenu.WindowType.Type1),
			new TutorialMenu.TutorialData("gacha_03", "目的", "魔神を集めよう。", TutorialMenu.WindowType.Type1, true),
		};
		// The field is private, so it is set by reflection with NonPublic | Instance.
		typeof(TutorialMenu).GetField("so_TutorialData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(menu, data);
	}

	[Fact]
	public void TheTutorialsPagesTurnLeftAndRightAndClosingItRecordsIt()
	{
		// Object.PrefabMade is reset in finally, so later tests run without this hook even when an
		// assert here fails.
		Object.PrefabMade = TutorialTexts;
		try
		{
			LogIn();
			TutorialManager.OpenTutorialMenu(TutorialKind.Gacha);
			Settle(60);
			Call(Overlay + "PopUpSelectMenu", "OnClickedPositiveButton");
			Settle(60);
			string t = Overlay + "TutorialMenu";
			ActorTutorialContent[] pages = Player.Resolve(t).GetComponentsInChildren<ActorTutorialContent>();
			// the purpose page is left out (DispPurpose false): two pages, the first in front
			Assert.Equal("召喚", pages[0].TitleLabel.text);
			// Pages are 1024 apart on x. The page in front sits at zero and the next waits to its
			// right.
			Assert.Equal(Vector3.zero, pages[0].transform.localPosition);
			Assert.Equal(new Vector3(1024, 0, 0), pages[1].transform.localPosition);

			// R shifts both pages by -1024. A second R on the last page leaves page 1 at zero, and
			// L brings page 0 back to zero.
			Call(t, "OnClickPageChangeR");
			Assert.Equal(new Vector3(-1024, 0, 0), pages[0].transform.localPosition);
			Assert.Equal(Vector3.zero, pages[1].transform.localPosition);
			Call(t, "OnClickPageChangeR");
			Assert.Equal(Vector3.zero, pages[1].transform.localPosition);
			Call(t, "OnClickPageChangeL");
			Assert.Equal(Vector3.zero, pages[0].transform.localPosition);

			// IsOpening is true while the menu is up. Closing clears it and records Gacha as seen.
			Assert.True(TutorialManager.IsOpening);
			Call(t, "OnClickCloseButton");
			Settle(30);
			Assert.StartsWith("no object", Player.Dump(t));
			Assert.False(TutorialManager.IsOpening);
			Assert.False(TutorialManager.IsFirst(TutorialKind.Gacha));
		}
		finally
		{
			Object.PrefabMade = null;
		}
	}

	// ---- tips ----

	[Fact]
	public void TheLoadingScreenShowsATipOfTheNextScreensKind()
	{
		LogIn();
		// The open is run without Settle, so the loading screen can be polled frame by frame, for
		// up to 120 frames, until its tip label matches.
		TipsManager.Instance.StartLoading();
		Settle(10);
		Run("open MissionMenu");
		bool shown = false;
		for (int i = 0; i < 120 && !shown; i++)
		{
			Run("wait 1");
			shown = Player.Dump("HUDRoot/HUDCamera/System/UISystemNowLoading").Contains("tipsLabel [UILabel] \"魔神は3体まで装備できます。\"");
		}
		Assert.True(shown);
		// After the loading screen, the mission scene is given 200 frames to appear.
		Settle(200);
		Assert.StartsWith("MissionMenu [", Player.Dump(Menu + "MissionMenu"));

		// the debug menu's tips screen shows a tip of the kind asked for
		Open("TipsTestMenu");
		// DispTips takes the kind name as its argument, and the loading screen's label then shows
		// a tip of that kind.
		Call(Menu + "TipsTestMenu", "DispTips", "BATTLE");
		Assert.Contains("tipsLabel [UILabel] \"SPがたまったら魔神ボタンで必殺技を出そう。\"", Player.Dump("HUDRoot/HUDCamera/System/UISystemNowLoading"));
	}

	[Fact]
	public void ATouchOnAHomeCharacterCastsTheMainCamerasRayAtItsTapTarget()
	{
		FirstLaunchToHome();
		// the first is a friend of user/login's: a touch where the screen shows it hits the tap target home keeps on it, and opens the friend's status
		Vector3 at = UICamera.mainCamera.WorldToScreenPoint(Player.Resolve("folder0Button").transform.position);
		// The touch's output and the output of the 60 frames after it are joined and checked
		// together for exceptions.
		Assert.DoesNotContain("Exception", Run("touch " + at.x + " " + at.y) + Run("wait 60"));
		Assert.Equal("_FriendName [UILabel] \"フレンドB\"\n", Player.Dump(Overlay + "FriendStatusMenu/_FriendName"));
	}

	// ---- credits and the match-3 puzzle ----

	[Fact]
	public void TheCreditsHideAMatch3PuzzleWhereADragSwapsTwoBlocksAndTheirLineGoesAndTheRestFall()
	{
		Run("wait 900");
		Open("CreditMenu");
		string credit = Overlay + "CreditMenu";
		Assert.Contains("\"キャスト\"", Player.Dump(credit));
		// the credits scroll up by themselves once the first pause is over
		Transform view = Player.Resolve(credit + "/viewTrans").transform;
		Settle(200);
		float y0 = view.localPosition.y;
		Settle(60);
		Assert.True(view.localPosition.y > y0);

		// Seven calls to OnClickedContent, then 120 frames, set the static IsStartGame.
		for (int i = 0; i < 7; i++) Run("call " + credit + " OnClickedContent");
		Settle(120);
		Assert.True(Puzzle3Match.IsStartGame);

		Puzzle3Match puzzle = Player.Resolve(credit + "/puzzle").GetComponent<Puzzle3Match>();
		// The private 6 by 6 grid is read by reflection, indexed as field[x, y] with y = 0 as the
		// bottom row.
		Block3Match[,] field = (Block3Match[,])typeof(Puzzle3Match).GetField("field", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(puzzle);
		// no line is left after the start
		for (int x = 0; x < 6; x++)
			for (int y = 0; y < 6; y++)
				Assert.False(field[x, y].isFall);

		// the bottom row reads c c . c: a drag of the fourth block onto the third swaps them, the line of
		// three goes, and the blocks above fall into place
		int c = 0;
		while (c == field[0, 1].color || c == field[1, 1].color || c == field[3, 1].color || c == field[2, 0].color) c++;
		// c starts at 0 and rises until it differs from the colours of field[0,1], [1,1], [3,1]
		// and [2,0]. For example, with colours 0, 1, 1 and 2 it goes 0, 1, 2, 3 and stops at 3. No
		// line of c exists before the swap.
		field[0, 0].color = field[1, 0].color = field[3, 0].color = c;
		// After the swap, moved sits at x 2 and completes c c c, so it dies. other takes x 3, and
		// above falls from [1,1] to [1,0].
		Block3Match moved = field[3, 0], other = field[2, 0], above = field[1, 1];
		Camera cam = UICamera.mainCamera;
		Vector3 from = cam.WorldToScreenPoint(moved.transform.position), to = cam.WorldToScreenPoint(other.transform.position);
		// The drag runs from moved's screen point to other's. The last argument, 10, is passed as
		// it is.
		Run("drag " + from.x + " " + from.y + " " + to.x + " " + to.y + " 10");
		Settle(180);
		// The asserts check the swap (other.x), the cleared line (moved.isDead) and the fall
		// (above at [1,0] with y 0, no longer falling).
		Assert.Equal(3, other.x);
		Assert.True(moved.isDead);
		Assert.Same(above, field[1, 0]);
		Assert.Equal(0, above.y);
		Assert.False(above.isFall);
	}
}
