// Issue "genie": genies (majin) equip, power-up, sell, details, the reinforcement hub, and the cloak.
using System.Collections;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class GenieTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";
	readonly ITestOutputHelper log;

	public GenieTests(ITestOutputHelper log) { this.log = log; }

	// logged in as BootMenu does it: login, items, master data, the managers' loading
	static IEnumerator LogIn()
	{
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.Login("テスト", (UserParam res) => { ModelManager.UserDataModel.uParam = res; }));
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetItems((GetItemsResponseParam res) => { ModelManager.UserDataModel.setItemList(res.items); }));
		yield return BootMenu.getMaster(null);
		UIManager.Instance.StartLoading();
		EffectManager.Instance.StartLoading();
		SoundManager.Instance.StartLoading();
		FactoryAssetManager.Instance.StartLoading();
		MaterialManager.Instance.StartLoading();
		RecipeManager.Instance.StartLoading();
		AvatarPartsManager.Instance.StartLoading();
		ActorManager.Instance.StartLoading();
		GenieMasterManager.Instance.StartLoading();
		EnemyParamManager.Instance.StartLoading();
		TipsManager.Instance.StartLoading();
		AttackDataManager.Instance.StartLoadingList();
		yield return AssetBundleManager.CheckManagerLoaded();
		ModelManager.Instance.gameDataModel.LoadGameDataModel();
		ModelManager.Instance.menuDataModel.LoadDataModel();
		TutorialManager.Initialize();
		UserDataModel.Instance.SetAvatarEquipDict(ModelManager.UserDataModel.uParam.characters);
	}

	void Open(string screen)
	{
		Run("wait 900");
		ModelManager.SetCoroutine(LogIn());
		log.WriteLine(Run("wait 120"));
		log.WriteLine(Run("open " + screen));
		log.WriteLine(Run("wait 300"));
	}

	[Theory]
	[InlineData("GenieEquipmentMenu")]
	[InlineData("GeniePowerUpMenu")]
	[InlineData("GenieSellMenu")]
	[InlineData("ReinforcementMenu")]
	[InlineData("CloakMenu")]
	public void Explore(string screen)
	{
		Open(screen);
		log.WriteLine(Player.Dump(Menu));
		log.WriteLine(Player.Dump(Overlay));
	}
}
