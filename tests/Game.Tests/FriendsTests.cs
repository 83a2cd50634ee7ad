// Issue "friends and online co-op": the friend screens and the co-op room, after the first launch.
using UnityEngine;
using Xunit;

public class FriendsTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";

	void LogIn()
	{
		FirstLaunchToHome();
		Assert.StartsWith("HomeMenu [", Player.Dump(Menu + "HomeMenu"));
	}

	System.Text.StringBuilder dbg = new System.Text.StringBuilder();
	new string Run(string c) { string r = base.Run(c); dbg.Append("> " + c + "\n" + r); return r; }

	[Fact]
	public void Probe()
	{
		LogIn();
		Run("open FriendTopMenu");
		Run("wait 120");
		Run("dump " + Menu);
		Run("call " + Menu + "FriendTopMenu/_nameInput2 set_value けん");
		Run("call " + Menu + "FriendTopMenu OnChangeName");
		Run("dump " + Menu + "FriendTopMenu");
		Run("call " + Menu + "FriendTopMenu OnClickSearchButton");
		Run("wait 120");
		Run("dump " + Menu);
		Run("dump " + Overlay);
		System.IO.File.WriteAllText("/tmp/gacha-dbg.txt", dbg.ToString());
	}
}
