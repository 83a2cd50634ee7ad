// The main quest chain, the sub story / event / treasure map lists and the story player.
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class QuestTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";

	void LogIn()
	{
		FirstLaunchToHome();
	}

	// a tap on the list item (one of the screen's clones of the same name) that shows the text, as the click command sends it
	static void ClickItem(string parent, string text)
	{
		Transform list = Player.Resolve(parent).transform;
		for (int i = 0; i < list.childCount; i++)
		{
			GameObject item = list.GetChild(i).gameObject;
			// Inactive clones are skipped, so a hidden item with the same text is never tapped.
			if (!item.activeInHierarchy) continue;
			foreach (UILabel label in item.GetComponentsInChildren<UILabel>())
			{
				// The first active item with a matching label takes the tap and ends the search.
				if (label.text != text) continue;
				Assert.True(UICamera.SimulateClick(item));
				return;
			}
		}
		// With no match, the test fails and shows the list's dump.
		Assert.Fail("no item showing " + text + " in\n" + Player.Dump(parent));
	}

	// the main quest screens as the quest top menu's main quest button opens them
	void OpenChapters()
	{
		LogIn();
		Run("open QuestTopMenu");
		Run("wait 60");
		// the first visit asks for the quest tutorial: no
		Run("call " + Overlay + "PopUpSelectMenu OnClickedNegativeButton");
		Run("wait 30");
		Run("call " + Menu + "QuestTopMenu OnClickMainQuest");
		Run("wait 90");
	}

	const string Sections = Menu + "DungeonMenu/subsectionScrollView/Container";
	const string Dungeons = Menu + "DungeonListMenu";
	const string Challenge = Menu + "DungeonChallengeMenu";

	[Fact]
	public void MainQuestGoesFromTheChaptersToTheChallengeMenuAndHandsTheQuestToTheBattle()
	{
		OpenChapters();
		// chapter 1 is open; the other four places of the chapter slider are shown locked
		string chapters = Player.Dump(Menu + "DungeonMenu");
		Assert.Contains("Chapter 1 [ChapterListContent", chapters);
		// Split gives one more part than there are matches: five parts mean four locked chapters.
		Assert.Equal(4, Player.Dump(Menu + "DungeonMenu/dummyBox").Split("InActiveChapter [").Length - 1);
		string sections = Player.Dump(Sections);
		Assert.Contains("titleLabel [UILabel] \"第1話 はじまりの森\"", sections);
		Assert.Contains("titleLabel [UILabel] \"第2話 古い坑道\"", sections);

		ClickItem(Sections, "第2話 古い坑道");
		Run("wait 90");
		// the section's quests and stories the user has opened, the latest first; 坑道の主 is not open yet
		string dungeons = Player.Dump(Dungeons);
		Assert.Contains("subSectionLabel [UILabel] \"第2話\"", dungeons);
		Assert.Contains("questName [UILabel] \"坑道へ\"", dungeons);
		Assert.Contains("advName [UILabel] \"A空間57番地I\"", dungeons);
		Assert.Contains("advName [UILabel] \"00：00の約束\"", dungeons);
		Assert.DoesNotContain("坑道の主", dungeons);

		ClickItem(Dungeons, "坑道へ");
		Run("wait 120");
		// buff item: the user's count, toggled on
		Assert.Contains("haveItemNumLabel [UILabel] \"2\"", Player.Dump(Challenge + "/tabManager/useItemButtons0"));
		Run("call " + Challenge + "/tabManager/useItemButtons0 OnClickItemButton");
		// After the toggle, getItemID holds item 1 alone.
		Assert.Equal(new int[] { 1 }, DungeonChallengeMenu.getItemID());
		// the quest allows characters 1 and 2: right goes to the second, the list offers both and picks the first back
		Assert.Contains("\"LV: 3\"", Player.Dump(Challenge + "/_LevelLabel"));
		Run("call " + Challenge + " OnClickCharaChangeR");
		Run("wait 40");
		Assert.Contains("\"LV: 2\"", Player.Dump(Challenge + "/_LevelLabel"));
		Run("call " + Challenge + " OnClickCharacterListButton");
		Run("wait 40");
		string list = Player.Dump(Overlay + "CharacterListMenu/grid");
		Assert.Contains("Chara1 [UIButton]", list);
		Assert.Contains("Chara2 [UIButton]", list);
		Run("click " + Overlay + "CharacterListMenu/grid/Chara1");
		Run("wait 40");
		Assert.Contains("\"LV: 3\"", Player.Dump(Challenge + "/_LevelLabel"));
		// view mode and back to the status
		Run("call " + Challenge + " OnClickViewModeButton");
		Run("wait 40");
		Assert.Contains("(inactive)", Player.Dump(Challenge + "/viewModeButton"));
		Run("call " + Challenge + " OnClickStatusModeButton");
		Run("wait 40");
		Assert.DoesNotContain("(inactive)", Player.Dump(Challenge + "/viewModeButton"));

		Run("call " + Challenge + " OnClickDungeonStartButton");
		Run("wait 200");
		// GameMain being present means the quest was handed to the battle.
		Assert.StartsWith("GameMain [", Player.Dump("HUDRoot/HUDCamera/Game/GameMain"));
		Assert.Equal(10010203, GameManager.QuestID);
		// The character picked back in the list is stored as the user's character.
		Assert.Equal(1, ModelManager.UserDataModel.uParam.character_id);
	}

	[Fact]
	public void WithTooLittleStaminaTheStartButtonOffersTheStoneRecovery()
	{
		OpenChapters();
		ClickItem(Sections, "第1話 はじまりの森");
		Run("wait 90");
		ClickItem(Dungeons, "森の奥へ");
		Run("wait 120");
		// 森の奥 needs 25 stamina, the user has 20 of 30
		Run("call " + Challenge + " OnClickDungeonStartButton");
		Run("wait 30");
		// Dump writes a label's newline as a backslash and an n, hence the doubled backslash.
		Assert.Contains("スタミナが足りません。\\n魔光石10個で回復しますか？", Player.Dump(Overlay + "PopUpSelectMenu"));
		// No GameMain means the start button did not begin the battle.
		Assert.StartsWith("no object", Player.Dump("HUDRoot/HUDCamera/Game/GameMain"));
	}

	// the challenge menu's tabs: the quest's first-clear reward (magic stones, as many as its id), its rare drop (map 1) and its two material drops
	[Fact]
	public void TheChallengeMenuShowsTheQuestsRewardsAndDrops()
	{
		OpenChapters();
		ClickItem(Sections, "第2話 古い坑道");
		Run("wait 90");
		ClickItem(Dungeons, "坑道へ");
		// Run returns the wait's output, which must show no exception while the challenge menu
		// builds its tabs.
		Assert.DoesNotContain("Exception", Run("wait 120"));
		Assert.Contains("nameLabel [UILabel] \"魔光石0個\"", Player.Dump(Challenge + "/tabManager/firstPresentIcons0"));
		Assert.Contains("nameLabel [UILabel] \"なし\"", Player.Dump(Challenge + "/tabManager/firstPresentIcons1"));
		Assert.Contains("nameLabel [UILabel] \"森の地図\"", Player.Dump(Challenge + "/tabManager/rareDropItems0"));
		Assert.DoesNotContain("(inactive)", Player.Dump(Challenge + "/tabManager/dropMaterials1"));
		Assert.Contains("(inactive)", Player.Dump(Challenge + "/tabManager/dropMaterials2"));
	}

	// the quest top menu, then one of its buttons
	void OpenFromQuestTop(string button)
	{
		LogIn();
		Run("open QuestTopMenu");
		Run("wait 60");
		Run("call " + Overlay + "PopUpSelectMenu OnClickedNegativeButton");
		Run("wait 30");
		Run("call " + Menu + "QuestTopMenu " + button);
		Run("wait 90");
	}

	static string Labels(string path)
	{
		string res = "";
		// Each non-empty label's text is followed by "|", e.g. "a|b|"; the result is "" when the
		// object has no label with text.
		foreach (UILabel label in Player.Resolve(path).GetComponentsInChildren<UILabel>()) if (label.text != "") res += label.text + "|";
		return res;
	}

	[Fact]
	public void SubStoriesListTheTabsStoriesAndLeadToTheChallengeMenu()
	{
		OpenFromQuestTop("OnClickSubStoryMenu");
		const string Sub = Menu + "SubStoryListMenu";
		// the costume tab (2) first: its quest
		Assert.Contains("仕立て屋の依頼|-5|", Labels(Sub + "/subStoryScrollView/Container"));
		// the expedition tab (3): its story
		Run("click " + Sub + "/Expedition");
		Run("wait 30");
		string expedition = Labels(Sub + "/subStoryScrollView/Container");
		Assert.Contains("遠征のはじまり", expedition);
		Assert.DoesNotContain("仕立て屋の依頼", expedition);
		// the imperial army tab (4) has none
		Run("click " + Sub + "/ImperialArmy");
		Run("wait 30");
		Assert.Equal("", Labels(Sub + "/subStoryScrollView/Container"));

		// Back to the costume tab, so the list holds its quest before the call.
		Run("click " + Sub + "/Costume");
		Run("wait 30");
		Run("call " + Sub + "/subStoryScrollView/Container/subStoryBaseObject(Clone) OnClickQuestButton");
		Run("wait 120");
		Assert.StartsWith("DungeonChallengeMenu [", Player.Dump(Challenge));
		Run("call " + Challenge + " OnClickDungeonStartButton");
		Run("wait 200");
		Assert.Equal(50020101, GameManager.QuestID);
	}

	[Fact]
	public void EventsListInSessionAndLimitedEventsAndLeadThroughTheDifficultiesToTheChallengeMenu()
	{
		// フレンドA asks for help on the event quest (its room and quest in the server's friend list)
		string friends = System.IO.Path.Combine(CopyServerData(), "friend", "get_friends.json");
		string text = System.IO.File.ReadAllText(friends);
		int a = text.IndexOf("\"room\": \"\",");
		// Everything from the first "room": "", up to and including the next "quest_id": 0, is
		// replaced with the friend's room and quest, and all between the two is dropped. Both
		// strings must be in the file in that order, or IndexOf gives -1 and Substring throws.
		System.IO.File.WriteAllText(friends, text.Substring(0, a) + "\"room\": \"room-10002\",\n\t\t\t\t\"quest_id\": 70010001," + text.Substring(text.IndexOf("\"quest_id\": 0,", a) + "\"quest_id\": 0,".Length));
		// the events were fetched now: the limited one's 1200000 s are all left
		string events = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(friends)), "quest", "get_event_quests.json");
		// The file's fixed time is swapped for now, in the same format, so the events count as
		// just fetched.
		System.IO.File.WriteAllText(events, System.IO.File.ReadAllText(events).Replace("2026-12-10 09:00:00", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
		OpenFromQuestTop("OnClickEventListMenu");
		const string Events = Menu + "EventListMenu";
		const string List = Events + "/eventScrollView/Container";
		// a limited event runs: its tab is the one centred and listed first
		Assert.Contains("limitedTimeLabel [UILabel] \"13日", Player.Dump(List));
		// the friends' tab (a tap: the tab centred, then its list): the friend on an event quest
		Run("click " + Events + "/Friend");
		Run("wait 30");
		Assert.Contains("フレンドA", Labels(List));
		// in session
		Run("click " + Events + "/InSession");
		Run("wait 30");
		Assert.Contains("冬の魔神まつり|", Labels(List));

		Run("call " + List + "/eventListBaseObject(Clone) OnClickEventList");
		Run("wait 90");
		const string Difficulty = Menu + "DungeonDifficultyMenu";
		Assert.Contains("titleLabel [UILabel] \"冬の魔神まつり\"", Player.Dump(Difficulty));
		ClickItem(Difficulty, "魔神まつりの森");
		Run("wait 120");
		Run("call " + Challenge + " OnClickDungeonStartButton");
		Run("wait 200");
		Assert.StartsWith("GameMain [", Player.Dump("HUDRoot/HUDCamera/Game/GameMain"));
		Assert.Equal(70010001, GameManager.QuestID);
	}

	[Fact]
	public void TreasureMapsListMyMapsAndFriendsMapsAndLeadToTheChallengeMenu()
	{
		OpenFromQuestTop("OnClickTreasuremapMenu");
		const string Maps = Menu + "TreasuremapMenu";
		const string List = Maps + "/mapScrollView/Container";
		// friends' maps: フレンドB's room on 坑道の地図
		Run("click " + Maps + "/Friend");
		Run("wait 30");
		Assert.Contains("坑道の地図|3|-8|フレンドB|", Labels(List));
		// my maps by genre, and a genre's maps with their counts
		Run("click " + Maps + "/MyMap");
		Run("wait 30");
		string mine = Labels(List);
		Assert.Contains("森の宝の地図|", mine);
		Assert.Contains("坑道の宝の地図|", mine);
		Run("call " + List + "/mapListBaseObject(Clone) OnClickMyMap");
		Run("wait 90");
		const string Difficulty = Menu + "DungeonDifficultyMenu";
		string maps = Labels(Difficulty);
		Assert.Contains("森の地図|-5|所持数 2|", maps);
		Assert.Contains("湖の地図|-5|所持数 1|", maps);
		ClickItem(Difficulty, "森の地図");
		Run("wait 120");
		Run("call " + Challenge + " OnClickDungeonStartButton");
		Run("wait 200");
		Assert.StartsWith("GameMain [", Player.Dump("HUDRoot/HUDCamera/Game/GameMain"));
		Assert.Equal(90000001, GameManager.QuestID);
	}

	const string Adv = Menu + "AdventurePartMenu";

	[Fact]
	public void AStoryShowsItsLinesPerTapKeepsABacklogAndAtTheEndShowsWhatItOpened()
	{
		LogIn();
		Run("open SelectAdvMenu");
		Run("wait 60");
		Run("call " + Menu + "SelectAdvMenu OnClickedStory121DataButton");
		Run("wait 60");
		Assert.Contains("textLabel [UILabel] \"！？\\n何、今の音…？\"", Player.Dump(Adv));
		Assert.Contains("nameLabel [UILabel] \"リリー\"", Player.Dump(Adv));
		Run("click " + Adv);
		// Two taps from the first line reach the third, so three lines have been read when the
		// backlog opens.
		Run("click " + Adv);
		Assert.Contains("textLabel [UILabel] \"音？……ふむ、どうやら\\n噂は本当だったようだな\"", Player.Dump(Adv));
		Assert.Contains("nameLabel [UILabel] \"フリッツ \"", Player.Dump(Adv));

		// the backlog: the three lines read so far, with their speakers; a tap on the story waits while it is open
		Run("call " + Adv + " OnClickedBackLogButton");
		Run("wait 30");
		string log = Labels(Overlay + "BackLogMenu");
		Assert.Contains("【リリー】", log);
		Assert.Contains("噂は本当だったようだな", log);
		Assert.DoesNotContain("噂…ってなにかあったの？", log);
		Run("click " + Adv);
		Assert.Contains("噂は本当だったようだな", Player.Dump(Adv + "/textLabel"));
		Run("call " + Overlay + "BackLogMenu OnClickedBackButton");
		Run("wait 30");

		// to the end: back to the story list, where StoryClearPopUp shows the sub story the story opened
		for (int i = 0; i < 9; i++) Run("click " + Adv);
		Assert.Contains("何も起こらなければいいが", Player.Dump(Adv + "/textLabel"));
		// One tap past the last line ends the story.
		Run("click " + Adv);
		Run("wait 90");
		Assert.StartsWith("SelectAdvMenu [", Player.Dump(Menu + "SelectAdvMenu"));
		Assert.Contains("遠征のはじまり", Labels(Overlay + "StoryClearPopUp"));

		// its opening tween's end (UIAnimationManager) lets its close button take the tap; the next story takes taps
		Run("call " + Overlay + "StoryClearPopUp CloseSideStoryButton");
		Run("wait 60");
		Assert.StartsWith("no object", Player.Dump(Overlay + "StoryClearPopUp"));
		Run("call " + Menu + "SelectAdvMenu OnClickedStory122DataButton");
		Run("wait 60");
		string first = Player.Dump(Adv + "/textLabel");
		Run("click " + Adv);
		// A tap changes the text, so the second story takes taps after the popup closed.
		Assert.NotEqual(first, Player.Dump(Adv + "/textLabel"));
	}

	[Fact]
	public void AStoryOfTheDungeonListPlaysItsScenariosTextAndReturnsToTheList()
	{
		OpenChapters();
		ClickItem(Sections, "第2話 古い坑道");
		Run("wait 90");
		// scenario 10010202: chapter 1, story 2 (section 1002), part 2 -> the text of Story122Data
		ClickItem(Dungeons, "A空間57番地I");
		Run("wait 60");
		// strData's newlines are escaped the way Dump writes them.
		Assert.Contains(Story122Data.strData[0].Replace("\n", "\\n"), Player.Dump(Adv + "/textLabel"));
		// There is at most one tap per line, stopping once the story screen is gone.
		for (int i = 0; i < Story122Data.strData.Length && Player.Resolve(Adv) != null; i++) Run("click " + Adv);
		Run("wait 90");
		Assert.Contains("subSectionLabel [UILabel] \"第2話\"", Player.Dump(Dungeons));
		Assert.Contains("遠征のはじまり", Labels(Overlay + "StoryClearPopUp"));
	}
}
