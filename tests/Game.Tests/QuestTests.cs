// Issue "quests": the main quest chain, the sub story / event / treasure map lists and the story player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class QuestTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";

	void LogIn()
	{
		Run("wait 900");
		BootMenu boot = Player.Resolve(Menu + "BootMenu").GetComponent<BootMenu>();
		boot.StartCoroutine(ModelManager.MenuDataModel.Login("tester", r => ModelManager.UserDataModel.uParam = r));
		Run("wait 10");
		boot.StartCoroutine((IEnumerator)typeof(BootMenu).GetMethod("sceneChange", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(boot, null));
		Run("wait 600");
	}

	[Fact]
	public void Probe()
	{
		LogIn();
		Console.WriteLine(Player.Dump("HUDRoot/HUDCamera/Menu"));
		Run("open QuestTopMenu");
		Run("wait 120");
		Console.WriteLine(Player.Dump("HUDRoot/HUDCamera/Menu"));
		Run("call " + Menu + "QuestTopMenu OnClickMainQuest");
		Run("wait 120");
		Console.WriteLine(Player.Dump("HUDRoot/HUDCamera/Menu/DungeonMenu"));
		Assert.True(false);
	}
}
