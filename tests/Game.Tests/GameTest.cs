// The tests' base: a fresh Unity stand-in and game state for each test, PlayerPrefs and the persistent
// data in a temporary folder, and the game server stand-in running in-process on a free port (one for
// the whole run: MainSystem.SERVER_API_URL reads GAME_SERVER_URL once).
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	static readonly GameServer.Server server = new GameServer.Server(GameServer.Server.DefaultDataDir());
	public static readonly string ServerUrl = StartServer();

	protected readonly string TempDir;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", ServerUrl);	// the server runs before the first Reset reads it
		TempDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(TempDir);
		Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", TempDir);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(TempDir, "persistent"));
		Player.Reset();
	}

	static string StartServer()
	{
		string url = "http://127.0.0.1:" + server.Start(0) + "/";
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
		return url;
	}

	// The server answers this test from a copy of its data folder (returned; the test changes files in
	// it), or is stopped; both are undone after the test.
	protected string CopyServerData()
	{
		string dir = Path.Combine(TempDir, "server-data");
		foreach (string f in Directory.GetFiles(GameServer.Server.DefaultDataDir(), "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dir, Path.GetRelativePath(GameServer.Server.DefaultDataDir(), f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		server.DataDir = dir;
		return dir;
	}

	protected static void StopServer()
	{
		server.Stop();
	}

	protected static void StartServerAgain()
	{
		server.Start(server.Port);
	}

	public virtual void Dispose()
	{
		Player.Reset();
		server.DataDir = GameServer.Server.DefaultDataDir();
		if (!server.Running) server.Start(server.Port);
		try { Directory.Delete(TempDir, true); }
		catch (Exception) { }
	}
}

// A test that starts as `dotnet run --project player` does: the Boot scene, then commands.
public abstract class PlayerTest : GameTest
{
	protected PlayerTest()
	{
		Player.Boot();
	}

	protected string Run(string command)
	{
		return Player.Execute(command);
	}

	const string Boot = "HUDRoot/HUDCamera/Menu/BootMenu";
	const string Registration = "HUDRoot/HUDCamera/Overlay/UserRegistrationMenu";

	// The first launch to the home screen, as the player runs it behind the title's end-of-service check:
	// the title's home button (BootMenu.OnClickedHomeButton), "agree" in AgreementMenu, the name typed into
	// UserRegistrationMenu's input and its Enter button (the server gets user/login, then item/get_items and
	// master/get_master), then, while the managers load, BootMenu's GaugeCheck each frame (the title's Update
	// would call it, but the end-of-service date stops Update) until BootMenu.LoadingData places HomeMenu and
	// its header under HUDRoot/HUDCamera/Menu. About 1500 frames. Then (unless told not to) home's opening as
	// the user answers it: the home tutorial's offer "no", the login bonus (its detail, after the calendar's 3 s)
	// and the notices closed, after which home places its characters. Asserts nothing; returns the commands' output.
	protected string FirstLaunchToHome(string name = "テスト", bool throughOpening = true)
	{
		string output = Run("wait 900");
		output += Run("call " + Boot + " OnClickedHomeButton");
		output += Run("wait 60");
		output += Run("call HUDRoot/HUDCamera/Overlay/AgreementMenu OnClickedAgreeButton");
		output += Run("wait 60");
		output += Run("call " + Registration + "/inputText set_value \"" + name + "\"");
		output += Run("call " + Registration + " OnClickedEnterButton");
		output += Run("wait 120");
		for (int i = 0; i < 60 && Player.Resolve(Boot) != null; i++)
		{
			output += Run("call " + Boot + " GaugeCheck");
			output += Run("wait 1");
		}
		output += Run("wait 300");
		string[][] opening = { new string[] { "PopUpSelectMenu", "OnClickedNegativeButton" }, new string[] { "LoginBonusDetailMenu", "OnClickedCloseButton" }, new string[] { "NoticeMenu", "OnClickedBackButton" } };
		for (int i = 0; throughOpening && i < opening.Length; i++)
		{
			string path = "HUDRoot/HUDCamera/Overlay/" + opening[i][0];
			for (int f = 0; f < 300 && Player.Resolve(path) == null; f++) { output += Run("wait 1"); System.Threading.Thread.Sleep(1); }
			output += Run("wait 30");	// shown and set up
			if (Player.Resolve(path) != null) output += Run("call " + path + " " + opening[i][1]);
		}
		return output + (throughOpening ? Run("wait 120") : "");
	}
}
