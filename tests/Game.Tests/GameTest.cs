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

	public virtual void Dispose()
	{
		Player.Reset();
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
}
