// Issue "factory": machines, ether and recipes, behind the title, on the server stand-in's data.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class FactoryTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";
	readonly ITestOutputHelper log;

	public FactoryTests(ITestOutputHelper log) { this.log = log; }

	// logged in as BootMenu does it: login, the master data, the items
	static IEnumerator LogIn()
	{
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.Login("テスト", (UserParam res) => { ModelManager.UserDataModel.uParam = res; }));
		yield return BootMenu.getMaster(null);
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetItems((GetItemsResponseParam res) => { ModelManager.UserDataModel.setItemList(res.items); }));
	}

	// frames until the condition holds (the server's answers take wall time)
	string WaitFor(System.Func<bool> done, int frames = 3000)
	{
		string output = "";
		for (int i = 0; i < frames && !done(); i++)
		{
			output += Run("wait 1");
			System.Threading.Thread.Sleep(1);
		}
		return output;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	static Transform[] Points(GameObject owner, string name, int n)
	{
		Transform[] res = new Transform[n];
		for (int i = 0; i < n; i++)
		{
			GameObject go = new GameObject(name + i);
			go.transform.SetParent(owner.transform, false);
			go.transform.localPosition = new Vector3(i * 10, 0, 0);
			res[i] = go.transform;
		}
		return res;
	}

	// What the prefabs hold and a placeholder lacks: the factory screen's icon templates
	// (FactoryIconManager, whose Awake registers it) and the stage model's machine places.
	void OpenFactory()
	{
		Run("wait 900");
		ModelManager.SetCoroutine(LogIn());
		WaitFor(() => ModelManager.UserDataModel.itemDic.Count > 0);
		log.WriteLine(Run("open FactoryMenu"));
		string o = WaitFor(() => GameObject.Find(Menu + "FactoryMenu") != null);
		GameObject icons = new GameObject("FactoryIconManager");
		icons.transform.SetParent(GameObject.Find(Menu + "FactoryMenu").transform, false);
		Object.MarkPlaceholder(icons);
		Object.FillSerializedFields(icons.AddComponent<FactoryIconManager>());

		o += WaitFor(() => FactoryMenu.instance != null && FactoryMenu.instance.Initialized);
		log.WriteLine(o);
	}

	[Fact]
	public void Explore()
	{
		OpenFactory();
		log.WriteLine(Run("wait 60"));
		log.WriteLine(Player.Dump(null));
	}
}
