// The friend screens and the co-op room, after the first launch.
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FriendsTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";
	const string Top = Menu + "FriendTopMenu";

	void LogIn()
	{
		FirstLaunchToHome();
		Assert.StartsWith("HomeMenu [", Player.Dump(Menu + "HomeMenu"));
	}

	// answers the code's yes/no popup (PopupUtitlity.OpenPopupSelect) with "yes"
	string Yes()
	{
		string output = Run("call " + Overlay + "PopUpSelectMenu OnClickedPositiveButton");
		return output + Run("wait 60");
	}

	static string Popup() { return Player.Dump(Overlay + "PopUpMenu"); }

	[Fact]
	public void SearchByNameShowsTheUserAndSendsAFriendRequest()
	{
		LogIn();
		Run("open FriendTopMenu");
		Run("wait 60");
		// the name typed into the input shows on its label; the input's onChange calls OnChangeName
		Run("call " + Top + "/_nameLabel2 set_text けん");
		Run("call " + Top + " OnChangeName");
		Assert.True(Player.Resolve(Top + "/_searchButton").GetComponent<UIButton>().isEnabled);
		Run("call " + Top + " OnClickSearchButton");
		Run("wait 60");
		string row = Menu + "FriendSearchMenu/_scrollView/content_0";
		Assert.Contains("_friendNameLabel [UILabel] \"けんさくユーザー\"", Player.Dump(row));
		Assert.Contains("_jumpInButtonLabel [UILabel] \"フレンド申請\"", Player.Dump(row));

		Run("call " + row + " OnClickJumpInButton");
		Run("wait 60");
		Assert.Contains("けんさくユーザーさんに\\nフレンド申請しますか？", Player.Dump(Overlay + "PopUpSelectMenu"));
		Yes();
		Assert.Contains("けんさくユーザーさんに\\nフレンド申請しました", Popup());
		Assert.Contains("_jumpInButtonLabel [UILabel] \"フレンド申請中\"", Player.Dump(row));
	}

	// three taps on search while the server is down: the searches' errors stop the last one while it waits
	// for its turn, and the retry, with the server back, still searches
	[Fact]
	public void TheRetryAfterSearchesWithTheServerDownSearchesAgain()
	{
		LogIn();
		Run("open FriendTopMenu");
		Run("wait 60");
		Run("call " + Top + "/_nameLabel2 set_text けん");
		Run("call " + Top + " OnChangeName");
		StopServer();
		Run("call " + Top + " OnClickSearchButton");
		Run("call " + Top + " OnClickSearchButton");
		Run("call " + Top + " OnClickSearchButton");
		Run("wait 120");
		const string dialog = "HUDRoot/HUDCamera/System/UISystemDialog";
		Assert.Contains("通信に失敗しました。", Player.Dump(dialog));

		StartServerAgain();
		string output = Run("call " + dialog + " OnClickButtonYes") + Run("wait 120");
		Assert.Contains("POST friend/search_user -> 0", output);
	}

	[Fact]
	public void AnEmptyFieldIsRefusedAndTheInviteIdSearchesWhenTheVersionShowsIt()
	{
		string data = CopyServerData();
		string version = System.IO.Path.Combine(data, "system", "get_version_info.json");
		System.IO.File.WriteAllText(version, System.IO.File.ReadAllText(version).Replace("\"status\": 2", "\"status\": 1"));
		LogIn();
		Run("open FriendTopMenu");
		Run("wait 60");
		Run("call " + Top + " OnChangeID");
		Assert.False(Player.Resolve(Top + "/_searchButton").GetComponent<UIButton>().isEnabled);
		string output = Run("call " + Top + " OnClickSearchButton");
		output += Run("wait 60");
		Assert.DoesNotContain("search_user", output);
		Assert.StartsWith("FriendTopMenu [", Player.Dump(Top));

		Run("call " + Top + "/_invitationIDLabel set_text ABC123");
		Run("call " + Top + " OnChangeID");
		Assert.True(Player.Resolve(Top + "/_searchButton").GetComponent<UIButton>().isEnabled);
		Run("call " + Top + " OnClickSearchButton");
		Run("wait 60");
		Assert.Contains("\"けんさくユーザー\"", Player.Dump(Menu + "FriendSearchMenu"));
	}

	[Fact]
	public void TheFriendListListsFriendsAndCancelsOne()
	{
		LogIn();
		Run("open FriendListMenu");
		Run("wait 60");
		string list = Menu + "FriendListMenu/_scrollView/";
		Assert.Contains("_friendNameLabel [UILabel] \"フレンドB\"", Player.Dump(list + "content_0"));
		Assert.Contains("_friendNameLabel [UILabel] \"フレンドA\"", Player.Dump(list + "content_1"));
		Assert.Contains("_friendNumberLabel [UILabel] \"2\"", Player.Dump(Menu + "FriendListMenu"));

		Run("call " + list + "content_0 OnClickCancelButton");
		Run("wait 60");
		Assert.Contains("フレンドBさんを\\nフレンドから解除しますか？", Player.Dump(Overlay + "PopUpSelectMenu"));
		Yes();
		Assert.Contains("フレンドBさんを\\nフレンドから解除しました", Popup());
	}

	[Fact]
	public void TheApproveMenuApprovesAndRejectsRequests()
	{
		LogIn();
		Run("open FriendApproveMenu");
		Run("wait 60");
		string row = Menu + "FriendApproveMenu/_scrollView/content_0";
		Assert.Contains("_friendNameLabel [UILabel] \"申請中の人\"", Player.Dump(row));
		Assert.Contains("_requestNumberLabel [UILabel] \"1\"", Player.Dump(Menu + "FriendApproveMenu"));

		Run("call " + row + " OnClickJumpInButton");
		Run("wait 60");
		Assert.Contains("申請中の人さんの\\nフレンド申請を承認しますか？", Player.Dump(Overlay + "PopUpSelectMenu"));
		Yes();
		Assert.Contains("申請中の人さんと\\nフレンドになりました", Popup());

		Run("call " + Overlay + "PopUpMenu OnClickedCloseButton");
		Run("wait 60");
		Run("call " + row + " OnClickCancelButton");
		Run("wait 60");
		Assert.Contains("申請中の人さんの\\nフレンド申請を拒否しますか？", Player.Dump(Overlay + "PopUpSelectMenu"));
		Yes();
		Assert.Contains("申請中の人さんの\\nフレンド申請を拒否しました", Popup());
	}

	[Fact]
	public void TheStatusMenuShowsTheFriendsCharacterAndGenies()
	{
		LogIn();
		// the menu actor's prefab with its parts changer, as the bundle would hold it
		GameObject prefab = Object.MakePlaceholder("MENU_PLAYER");
		ZALNETOR_PartsChange change = prefab.AddComponent<ZALNETOR_PartsChange>();
		typeof(ActorMenuPlayer).GetField("_partsChange", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(prefab.AddComponent<ActorMenuPlayer>(), change);
		ModelManager.GameDataModel.ActorPrefabModel.actorPrefabList[(int)ActorName.MENU_PLAYER].prefabObject = prefab;

		Run("open FriendListMenu");
		Run("wait 60");
		Run("call " + Menu + "FriendListMenu/_scrollView/content_1 OnClickStatusButton");
		Run("wait 60");
		string status = Player.Dump(Overlay + "FriendStatusMenu");
		Assert.Contains("_FriendName [UILabel] \"フレンドA\"", status);
		Assert.Contains("_lvNumberLabel [UILabel] \"3\"", status);
		Assert.Contains("_HPNumberLabel [UILabel] \"120\"", status);
		Assert.Contains("Atk [UILabel] \"34\"", status);	// the genie the friend's character holds
	}
}

// Co-op with the player in the quest: the quest starts online as BattleTest's does, on the player's content
// (the player character with its emotion actor, GameMain's co-op parts).
public class CoopFriendsTests : BattleTest
{
	void StartOnlineQuest()
	{
		LogIn();
		BeginQuest(1, true);
	}

	[Fact]
	public void AnOnlineQuestJoinsARoomAndRegistersThePlayerThroughTheRpc()
	{
		StartOnlineQuest();
		Assert.True(NetWorkManager.Instance.IsInRoom);
		Assert.True(NetWorkManager.Instance.IsMaster);
		Assert.Equal(1, NetWorkManager.Instance.RoomMateCount);
		Assert.NotNull(GameManager.PlayerActor);
		Assert.NotEqual(0, GameManager.PlayerActor.MyPhotonView.viewID);
		// GameManager.CreatePlayer sent CreateCoopPlayer through NetWorkManager's view (PhotonViewManager)
		Assert.Single(GameManager.CoopPlayerList);
		Assert.Equal(ModelManager.UserDataModel.uParam.id, GameManager.CoopPlayerList[0].UserID);
	}

	[Fact]
	public void ThePlayerCountViewShowsTheRoomOpenAndClosedAfterTheClearRpc()
	{
		StartOnlineQuest();
		string path = GameMainPath + "/IngameMultiPlayerNumViewController";
		Assert.Contains("JoinLabel [UILabel] \"参加者受付中\"", Player.Dump(path));
		Assert.True(Player.Resolve(path + "/JoinerSprite1").activeSelf);	// one of four
		Assert.False(Player.Resolve(path + "/JoinerSprite4").activeSelf);
		// the join state marks, each turned on from its number of players (the prefab's TurnOnNum) a frame after it starts
		Run("wait 2");
		Assert.Equal("action_join_entry01", Player.Resolve(path + "/IngameCoopState1/StateSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("action_join_entry02", Player.Resolve(path + "/IngameCoopState2/StateSprite").GetComponent<UISprite>().spriteName);

		// the stage clear (the GameClear RPC on the local view) makes GameManager close the room
		NetWorkManager.Instance.photonView.RPC("GameClear", PhotonTargets.All);
		Run("wait 2");
		Assert.True(GameManager.IsClosedRoom);
		Assert.Contains("JoinLabel [UILabel] \"参加者受付終了\"", Player.Dump(path));
	}

	[Fact]
	public void TheRadioChatSendsItsMessageToThePlayerAndWaitsBeforeTheNext()
	{
		StartOnlineQuest();
		// the HUD's bottom corner holds the chat and its button; the button opens the chat's buttons
		string path = GameMainPath + "/BottomLeftAnchorTransform/IngameRadioChat";
		Run("call " + GameMainPath + "/BottomLeftAnchorTransform/IngameRadioChatButton OnClickRadioChatButton");
		Assert.Contains("ChildObjects0 [", Player.Dump(path));
		Run("call " + path + " OnClickRadioChatButton_1");	// 感謝
		Run("wait 2");
		Assert.True(IngameRadioChat.IsPlaying);
		Assert.Contains("icon_thanks(Clone) [", Player.Dump("World"));

		Run("call " + path + " OnClickRadioChatButton_2");	// 挨拶, within the 3 s wait: not sent
		Run("wait 2");
		Assert.DoesNotContain("icon_hello", Player.Dump("World"));

		Run("wait 200");	// the emotion ends after 3 s
		Assert.False(IngameRadioChat.IsPlaying);
		Assert.DoesNotContain("icon_thanks", Player.Dump("World"));
	}
}
