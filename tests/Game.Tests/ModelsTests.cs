// The models, the API, the game server stand-in and the first launch to the home screen.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ModelsTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Dialog = "HUDRoot/HUDCamera/System/UISystemDialog";
	const string Registration = "HUDRoot/HUDCamera/Overlay/UserRegistrationMenu";

	[Fact]
	public void TheFirstLaunchLogsInLoadsTheManagersAndOpensHomeWithTheUsersHeader()
	{
		// The launch's output holds the request log lines, as "METHOD path -> status".
		string output = FirstLaunchToHome();

		Assert.Contains("POST user/login -> 0", output);
		// every manager BootMenu.GaugeCheck waits on loaded through its own code
		Assert.All(new bool[] { EffectManager.Instance.FinishLoading, SoundManager.Instance.FinishLoading, FactoryAssetManager.Instance.FinishLoading,
			MaterialManager.Instance.FinishLoading, RecipeManager.Instance.FinishLoading, AvatarPartsManager.Instance.FinishLoading,
			ActorManager.Instance.FinishLoading, GenieMasterManager.Instance.FinishLoading, EnemyParamManager.Instance.FinishLoading,
			TipsManager.Instance.FinishLoading, UIManager.Instance.FinishLoading, AttackDataManager.Instance.FinishLoadingList }, Assert.True);
		// Dump starts with "no object" when the path finds nothing, so the boot screen is gone.
		Assert.StartsWith("no object", Player.Dump(Menu + "BootMenu"));
		Assert.StartsWith("HomeMenu [", Player.Dump(Menu + "HomeMenu"));
		// the header: user/login.json's user
		string header = Player.Dump(Menu + "DefaultHeader");
		Assert.Contains("nameLabel [UILabel] \"テスト\"", header);
		Assert.Contains("coinLabel [UILabel] \"5000\"", header);
		Assert.Contains("stoneLabel [UILabel] \"50\"", header);
		Assert.Contains("staminaPointLabel [UILabel] \"20 / 30\"", header);
		// the guid the server gave is kept on the phone for the next launch
		Assert.False(string.IsNullOrEmpty(MenuDataModel.Instance.Guid));
	}

	// the first launch up to the name's Enter button (the server stopped just before it, if asked)
	string ToEnter(bool stopServer = false)
	{
		Run("wait 900");
		Run("call " + Menu + "BootMenu OnClickedHomeButton");
		Run("wait 60");
		Run("call HUDRoot/HUDCamera/Overlay/AgreementMenu OnClickedAgreeButton");
		Run("wait 60");
		Run("call " + Registration + "/inputText set_value テスト");
		// The server is stopped only after the name is set, so boot, agreement and name entry run
		// with it up, and the Enter button's login meets it stopped.
		if (stopServer) StopServer();
		return Run("call " + Registration + " OnClickedEnterButton") + Run("wait 120");
	}

	void AssertNoLoginAndNoScreenChange()
	{
		// A null uParam means no login result was stored.
		Assert.Null(ModelManager.UserDataModel.uParam);
		Assert.StartsWith("BootMenu [", Player.Dump(Menu + "BootMenu"));
		Assert.StartsWith("no object", Player.Dump(Menu + "HomeMenu"));
		Assert.StartsWith("UserRegistrationMenu [", Player.Dump(Registration));
	}

	[Fact]
	public void AnErrorStatusForLoginShowsTheServersMessageAndTheTitleStays()
	{
		// The copy's login.json becomes an error body; the test expects its status 1001 in the
		// request log and its message in the dialog.
		File.WriteAllText(Path.Combine(CopyServerData(), "user", "login.json"), "{\"status\":1001,\"message\":\"試験用のエラーです。\"}");

		string output = ToEnter();

		Assert.Contains("POST user/login -> 1001", output);
		string dialog = Player.Dump(Dialog);
		// Only the dialog's own line of the dump is checked for (inactive), not the lines of its
		// children.
		Assert.DoesNotContain("(inactive)", dialog.Split('\n')[0]);
		Assert.Contains("\"試験用のエラーです。\"", dialog);
		AssertNoLoginAndNoScreenChange();
	}

	[Fact]
	public void WithTheServerStoppedLoginShowsTheCommunicationErrorDialog()
	{
		string output = ToEnter(true);

		Assert.DoesNotContain("POST user/login", output);
		string dialog = Player.Dump(Dialog);
		Assert.DoesNotContain("(inactive)", dialog.Split('\n')[0]);
		Assert.Contains("通信に失敗しました。", dialog);
		AssertNoLoginAndNoScreenChange();
	}

	[Fact]
	public void SavedDataComesBackThroughTheEncryption()
	{
		Run("wait 1");
		List<StoryOpenData> saved = new List<StoryOpenData>();
		saved.Add(new StoryOpenData());
		saved[0].section_title = "第3章";
		saved[0].new_flag = true;

		Assert.True(ModelManager.MenuDataModel.SaveData<List<StoryOpenData>>("StoryOpenData", ref saved));
		string onDisk = File.ReadAllText(Path.Combine(Application.persistentDataPath, "StoryOpenData"));
		// The field name is absent from the file's text, so what SaveData writes is not the plain
		// serialized list.
		Assert.DoesNotContain("new_flag", onDisk);

		List<StoryOpenData> loaded = null;
		Assert.True(ModelManager.MenuDataModel.LoadData<List<StoryOpenData>>("StoryOpenData", ref loaded));
		Assert.Equal("第3章", loaded[0].section_title);
		Assert.True(loaded[0].new_flag);
		// A key with no file makes LoadData return false.
		Assert.False(ModelManager.MenuDataModel.LoadData<List<StoryOpenData>>("NoSuchFile", ref loaded));
	}

	// UserRegistrationMenu sends any name (it has no check of its own); the game's check of an empty name
	// is the user info screen's name change: an empty name opens a popup and sends nothing
	[Fact]
	public void AnEmptyNameIsRefusedByTheNameChangeAndANameIsSent()
	{
		FirstLaunchToHome();
		Run("open UserInfoMenu");
		Run("wait 60");
		const string info = "HUDRoot/HUDCamera/Overlay/UserInfoMenu";

		// The quoted empty string sets the input to an empty name.
		Run("call " + info + "/nameChange_nameInput set_value \"\"");
		string output = Run("call " + info + " OnClickedDecideChangeName_nameChange") + Run("wait 60");
		Assert.DoesNotContain("POST user/set_user_name", output);
		Assert.Contains("mainTextLabel [UILabel] \"名前が入力されていません\"", Player.Dump("HUDRoot/HUDCamera/Overlay/PopUpMenu"));

		Run("call " + info + "/nameChange_nameInput set_value ハナコ");
		output = Run("call " + info + " OnClickedDecideChangeName_nameChange") + Run("wait 60");
		Assert.Contains("POST user/set_user_name -> 0", output);
		Assert.Equal("ハナコ", ModelManager.UserDataModel.uParam.name);
		Assert.Contains("nameLabel [UILabel] \"ハナコ\"", Player.Dump(Menu + "DefaultHeader"));
	}

	// with the avatar parts list and the actor prefab list that ship with the game, the first launch ends
	// without an exception (UserDataModel.SetAvatarEquipDict finds the characters' default parts) and home,
	// past its opening, places its characters: the user's and its friends' (the menu actor) and an NPC
	[Fact]
	public void TheFirstLaunchEndsWithoutAnExceptionAndHomePlacesItsCharacters()
	{
		string output = FirstLaunchToHome();

		Assert.False(output.Contains("Exception"), output);
		// There is one AvatarEquipDict entry per character of the user.
		Assert.Equal(ModelManager.UserDataModel.uParam.characters.Length, ModelManager.UserDataModel.AvatarEquipDict.Count);
		List<string> placed = new List<string>();
		foreach (ActorMenuPlayer a in Player.Resolve(Menu + "HomeMenu/_FolderChar").GetComponentsInChildren<ActorMenuPlayer>())
			placed.Add(a.name);
		Assert.Contains("MENU_PLAYER(Clone)", placed);
		// Any placed actor other than the menu player counts as the NPC.
		Assert.Contains(placed, n => n != "MENU_PLAYER(Clone)");	// an NPC (FRITZ ... POPOTA)
	}
}
