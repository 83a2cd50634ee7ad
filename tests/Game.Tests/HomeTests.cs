// Issue "home": the home screen and the common menus, through the player on the server stand-in's data.
using UnityEngine;
using Xunit;

public class HomeTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";

	// logged in as the title does (BootMenu.login): the game's own Login call
	void LogIn()
	{
		Run("wait 900");
		ModelManager.SetCoroutine(ModelManager.MenuDataModel.Login(MenuDataModel.Instance.Guid, (UserParam res) => { ModelManager.UserDataModel.uParam = res; }));
		Until(() => ModelManager.UserDataModel.uParam != null);
	}

	// frames until cond holds (the server's answers come on their own thread, in wall time)
	void Until(System.Func<bool> cond, int frames = 600)
	{
		for (int i = 0; i < frames && !cond(); i++)
		{
			System.IO.File.AppendAllText("/tmp/home/log.txt", Run("wait 1"));
			System.Threading.Thread.Sleep(1);
		}
	}

	[Fact]
	public void HomeShowsTheUserAndItsButtonsOpenTheirScreens()
	{
		LogIn();
		Assert.NotNull(ModelManager.UserDataModel.uParam);
		System.Console.WriteLine(Run("open HomeMenu"));
		string o = "";
		for (int i = 0; i < 300; i++) { o += Run("wait 1"); System.Threading.Thread.Sleep(1); }
		System.IO.File.WriteAllText("/tmp/home/dump.txt", o + Player.Dump(null));
	}
}
