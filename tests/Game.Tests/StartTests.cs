// The program's start as the player runs it, from the Boot scene.
using Xunit;

public class StartTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	/// <summary>
	/// The dialog object stays in the scene; the tests tell it shown or hidden by whether its dump
	/// carries "(inactive)".
	/// </summary>
	const string Dialog = "HUDRoot/HUDCamera/System/UISystemDialog";

	[Fact]
	public void TheTitleShowsItsEndOfServiceScreen()
	{
		Run("wait 900");

		Assert.StartsWith("BootMenu [", Player.Dump(Menu + "BootMenu"));
		string gameEnd = Player.Dump(Menu + "BootMenu/gameEnd");
		Assert.StartsWith("gameEnd [", gameEnd);
		Assert.DoesNotContain("(inactive)", gameEnd);
	}

	[Fact]
	public void TheCacheClearButtonShowsTheDialogAndItsButtonClosesIt()
	{
		Run("wait 900");
		Assert.Contains("(inactive)", Player.Dump(Dialog));

		Run("call " + Menu + "BootMenu OnClickedCachClearButton");
		Run("wait 60");
		string dialog = Player.Dump(Dialog);
		// Only the dump's first line, the dialog's own, is checked, so an inactive child inside
		// the dialog does not fail this.
		Assert.DoesNotContain("(inactive)", dialog.Split('\n')[0]);
		Assert.Contains("キャッシュの削除が\\n完了しました。", dialog);

		Run("click " + Dialog + "/ButtonOK");
		Run("wait 10");
		Assert.Contains("(inactive)", Player.Dump(Dialog));
	}

	[Fact]
	public void PrevSceneReturnsToTheScreenBefore()
	{
		Run("wait 900");
		// NextScreen is a const declared further down; C# lets a const be used anywhere in its
		// class.
		Run("open " + NextScreen);
		Run("wait 300");
		Assert.StartsWith(NextScreen + " [", Player.Dump(Menu + NextScreen));
		Assert.StartsWith("no object", Player.Dump(Menu + "BootMenu"));

		Run("call HUDRoot PrevScene");
		Run("wait 300");
		Assert.StartsWith("BootMenu [", Player.Dump(Menu + "BootMenu"));
		Assert.StartsWith("no object", Player.Dump(Menu + NextScreen));
	}

	const string NextScreen = "DebugMenu";

	[Fact]
	public void NoToTheCommunicationErrorPutsTheTitleBackInPlaceOfTheFirst()
	{
		// With the server stopped, the home button's request fails and brings up the retry dialog.
		StopServer();
		Run("wait 900");
		Run("call " + Menu + "BootMenu OnClickedHomeButton");
		// Polls at most 600 times, one "wait 1" and a 1 ms sleep each, and stops as soon as the
		// dialog is no longer inactive.
		for (int i = 0; i < 600 && Player.Dump(Dialog).Contains("(inactive)"); i++) { Run("wait 1"); System.Threading.Thread.Sleep(1); }
		Assert.Contains("通信をリトライしますか？", Player.Dump(Dialog));

		Run("click " + Dialog + "/ButtonNo");
		Run("wait 300");
		// UIManager.ResetAndNextScene cleared Common/HUDRoot/HUDCamera/Menu before the new title
		Assert.Equal(1, Player.Resolve(Menu).transform.childCount);
		Assert.StartsWith("BootMenu [", Player.Dump(Menu + "BootMenu"));
	}

	[Fact]
	public void OpeningAScreenNotInTheListPrintsTheExceptionAndTheNextCommandRuns()
	{
		Run("wait 900");

		// Run returns the printed output, where the exception's name shows up.
		string output = Run("open NoSuchMenu");
		Assert.Contains("KeyNotFoundException", output);

		Run("wait 1");
		Assert.StartsWith("BootMenu [", Player.Dump(Menu + "BootMenu"));
	}
}
