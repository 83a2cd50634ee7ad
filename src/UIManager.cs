/*
 * Keeps one persistent UI controller that turns registered screen names into loaded, parented and
 * opened UI panels under HUDRoot/HUDCamera, and manages the loading screen, fade mask,
 * input-blocking masks, header/footer and a stack of overlays around them. NextScene and PrevScene
 * update a history list, then run the LoadUIPanel coroutine, which tears down the previous screen,
 * loads the new one from built-in scenes, asset bundles or local menus, registers it and opens it.
 * LoadOverlaySync stacks overlay prefabs with rising panel depths. All state is static, and Awake
 * must have set the singleton before any coroutine helper runs, because each one starts on that
 * instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
	//初期化情報.
	private const	float	 MAX_HEIGHT		= 960.0f;
	private const	float	 MAX_WIDTH		= 640.0f;
	/// <summary>
	/// 640 / 960 ≈ 0.667. DrawLineScaled and DrawTriangleScaled compare the screen's width/height
	/// with this value to pick which axis limits the fit.
	/// </summary>
	private const	float	 ASPECT_RATIO	= (float)MAX_WIDTH / (float)MAX_HEIGHT;

	/// <summary>
	/// Every layer folder (System, Menu, Game, Overlay) is looked up as a child of this path. For
	/// example, "Menu" becomes "HUDRoot/HUDCamera/Menu".
	/// </summary>
	private const string RootPath   = "HUDRoot/HUDCamera/";

	/// <summary>
	/// LoadOverlaySync gives stacked overlays panel depths from 50 up to this cap of 89. That keeps
	/// them below the header and footer at 90.
	/// </summary>
	private const int MinOverlayDepth = 50;
	private const int MaxOverlayDepth = 89;
	/// <summary>
	/// LoadUIPanel assigns this depth to the header and footer panels so they draw above every
	/// overlay depth (50–89).
	/// </summary>
	private const int HeaderFooterDepth = 90;
	/// <summary>
	/// One above the header/footer depth. It is public so other code can place panels above
	/// everything this class manages.
	/// </summary>
	public  const int TopDepth = 91;

	//オーバレイの最大バッファ数
	private const int MaxOverlayList = 10;

	/// <summary>
	/// BroadcastMarkAsChanged sends "MarkAsChanged" down this camera's hierarchy, so every panel
	/// that should refresh must sit under it.
	/// </summary>
	public Camera HUDCamera;
	/// <summary>
	/// setEnable2DCam toggles this camera's GameObject.
	/// </summary>
	public Camera game2DCamera;
	/// <summary>
	/// Asset name LoadResources loads. Its GameObject must carry a CommonResourceHolder.
	/// </summary>
	static readonly string CommonAssetBundleName = "CommonAssetsHolder";
	// パブリック関数
	public static	bool	isPolling = false;
	public static 	float	Height	{ get{ return MAX_HEIGHT; } }
	public static 	float	Width	{ get{ return MAX_WIDTH; } }
	public static 	float	Aspect	{ get{ return ASPECT_RATIO; } }

	/// <summary>
	/// Screen that Start loads when no Menu or Game UI was already in the hierarchy. StartQuest
	/// swaps it to "GameMain".
	/// </summary>
	static string StartSceneName = "BootMenu";

	/// <summary>
	/// Current header and footer instances. LoadHeader and LoadFooter replace them, and the
	/// Destroy* methods remove their GameObjects.
	/// </summary>
	static HeaderBase header;
	static FooterBase footer;

	/// <summary>
	/// Has an effect only if it runs before Start reaches its initial NextScene call, and only when
	/// Start found no preloaded Menu or Game UI.
	/// </summary>
	public static void StartQuest()
	{
		StartSceneName = "GameMain";
	}

	// シングルトンインスタンス.
	public static UIManager Instance 	{ get{ return _instance; } }

	// ヘッダー情報.
	public static FooterBase Footer 	{ get{ return footer; } }
	public static HeaderBase Header    { get{ return header; } }

	public static UISystemNowLoading SystemNowLoading   { get{ return g_cUISystemNowLoading; } }

	/// <summary>
	/// Counts only overlays created by LoadOverlaySync, because those are the only ones added to
	/// g_lObjectList.
	/// </summary>
	public static int overLayCnt { get { return g_lObjectList.Count; } }

	/// <summary>
	/// When the screen is shorter than 960 px, the scale is screen height / 960. For example, 720
	/// px gives 0.75. Otherwise it is the UIRoot's activeHeight / 960. Without a cached UIRoot it
	/// is 1.
	/// </summary>
	public float GetSizeScale
	{
		get
		{
			if(g_cUIRoot)
			{
				// 現在のサイズがURootの計算式よりも大きい場合には、高さ:960を倍率「1」として計算しなおす.
				if(UnityEngine.Screen.height < MAX_HEIGHT)
				{
					return (float)UnityEngine.Screen.height / MAX_HEIGHT;
				}
				return g_cUIRoot.activeHeight / MAX_HEIGHT;
			}
			// URootの範囲を超えました。とりあえず計算法は等倍にしておきます.

			return 1.0f;
		}
	}

	public static string GetCurentSceneName()
	{
		return g_CurrentSceneName;
	}

	// 一覧にある画面の置き先（Menu/Overlay/Scene...）。一覧に無い名前は例外
	public static string GetLayerFolder(string scene_name)
	{
		return g_dUIList[scene_name].layerFolder;
	}

	/// <summary>
	/// Runs the asset load as a coroutine on the singleton, so the returned Coroutine can be
	/// yielded on by the caller's coroutine.
	/// </summary>
	private static Coroutine LoadAssetStart(string scene_name, System.Action<Object> callback)
	{
		return Instance.StartCoroutine(LoadAsset(scene_name, callback));
	}

	/// <summary>
	/// Forwards the asset name as-is to AssetBundleManager and passes the loaded Object to callback
	/// once loading is done.
	/// </summary>
	private static IEnumerator LoadAsset(string scene_name, System.Action<Object> callback)
	{
		yield return AssetBundleManager.LoadAssetStart(scene_name, callback);
	}

	//--------------------------------------------
	// シングルトン変数.
	private static UIManager _instance = null;

	//TransFormの取得参照.
	protected static Transform _Transform;

	//-----------------------------------------------------------
	//表示するUIルート.
	private UIRoot g_cUIRoot = null;

	//-------------------------------------------------------------------
	//ロードするシーン一覧
	private class LoadUIData
	{
		public LoadUIData(string _layerFolder, string _loadFolder, TipsType _tipsType, string _header, string _footer, string _localfileName = "")
		{
			layerFolder = _layerFolder;
			loadFolder = _loadFolder;
			tipsType = _tipsType;
			header = _header;
			footer = _footer;
			fileName = _localfileName;
		}

		/// <summary>
		/// Name of the child folder under RootPath where the screen is parented. It is also the key
		/// its UIBase is stored under in g_CurrentUI and the value that decides teardown and
		/// history handling in NextScene and LoadUIPanel.
		/// </summary>
		public string layerFolder;
		/// <summary>
		/// Chooses the loading path in LoadUIPanel. "Game"/"Menu"/"Overlay" load a prefab from an
		/// asset bundle and "Local" takes one from AssetBundleManager.GetLocalMenu.
		/// "Additive"/"ABAdditive"/"DownloadAdditive" load a scene additively, and any other value
		/// for a Scene-layer entry loads it as a single scene.
		/// </summary>
		public string loadFolder;
		/// <summary>
		/// Stored by NextScene into g_DisplayTips so the next shown loading screen can display tips
		/// of this kind.
		/// </summary>
		public TipsType tipsType;
		/// <summary>
		/// Key of another g_dUIList entry used as the header prefab. An empty value makes
		/// LoadUIPanel destroy any current header.
		/// </summary>
		public string header;
		/// <summary>
		/// Same as header, but for the footer.
		/// </summary>
		public string footer;
		public string fileName;
	}

	/// <summary>
	/// These system panels are filled in Start from objects already present under the System
	/// folder. Each stays null if its object was not in the hierarchy.
	/// </summary>
	static UISystemDialog	 g_cUISystemDialog 			= null;
	static GameObject 		 g_cUISystemMask			= null;
	static UISystemNowLoading g_cUISystemNowLoading 	= null;
	static GameObject		 g_cUISystemOverlayMask		= null;
	static GameObject		 g_cUISystemConnectingMask	= null;

	//---------------------------------------------
	// Resourceフォルダを使用しないやつ

	static CommonResourceHolder CRHolder;            // Texture

	/// <summary>
	/// Set by LoadResources once the common resource holder has loaded, so later calls return at
	/// once.
	/// </summary>
	public bool FinishLoading;
	/// <summary>
	/// NextScene leaves these names out of the back-navigation history, so PrevScene never returns
	/// to them.
	/// </summary>
	static List<string> g_nonCachelist = new List<string> {
			"GameMain",
			"FirstResult",
			"SecondResult",
			"ThiredResult",
			"FourthResult",
			"GachaAnimationMenu",
			"ResultMenu",
			"GachaMultipleResultMenu",
            "AdventurePartMenu"
    };

	/// <summary>
	/// Scenes loaded through UnityManager as built-in scenes. Other additive Scene entries are
	/// loaded through AssetBundleManager.
	/// </summary>
	static List<string> BuildInScene = new List<string> {
		"Boot",
		"Common",
		"Empty",
	};

	/// <summary>
	/// Needs the singleton and an assigned game2DCamera.
	/// </summary>
	public static void setEnable2DCam(bool isActive){
		Instance.game2DCamera.gameObject.SetActive(isActive);
	}


	/// <summary>
	/// Registry of every screen that NextScene, LoadOverlaySync's callers, LoadHeader and
	/// LoadFooter can name. Any lookup with a name missing here throws KeyNotFoundException from
	/// the indexer.
	/// </summary>
	static Dictionary<string, LoadUIData> g_dUIList = new Dictionary<string, LoadUIData>()
	{
		{ "UISystemMask",	new LoadUIData("System", "System",	TipsType.NONE, 	string.Empty,		string.Empty,		string.Empty) },
		{ "UISystemDialog", 		new LoadUIData("System", "System",	TipsType.NONE, 	string.Empty,		string.Empty,		string.Empty) },
		{ "UISystemNowLoading", 	new LoadUIData("System", "System",	TipsType.NONE, 	string.Empty,		string.Empty,		string.Empty) },
		{ "UISystemOverlayMask", 	new LoadUIData("System", "System",	TipsType.NONE, 	string.Empty,		string.Empty,		string.Empty) },
		{ "UISystemChangeMask",		new LoadUIData("System", "System",	TipsType.NONE,	string.Empty,		string.Empty,		string.Empty) },
		{ "UISystemConnectingMask", new LoadUIData("System", "System",	TipsType.NONE, 	string.Empty,		string.Empty,		string.Empty) },
		
		
		{ "GameMain",				new LoadUIData("Game",   "Game",	TipsType.BATTLE,	string.Empty, 		string.Empty, 		"Game/GameMain.prefab") },

		{ "BootMenu",		  	   	new LoadUIData("Menu",	 "Local",	TipsType.NONE, 		string.Empty, 		string.Empty,		string.Empty) },
		{ "OpeningMenu",		  	new LoadUIData("Menu",	 "Local",	TipsType.NONE, 		string.Empty, 		string.Empty,		string.Empty) },
		{ "DebugMenu",				new LoadUIData("Menu",	 "Menu",	TipsType.NONE,		string.Empty, 		string.Empty, 		"Menu/DebugMenu.prefab") },
		{ "MissionMenu",			new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	"DefaultHeader", 	"DefaultFooter", 	"Menu/MissionMenu.prefab") },
		{ "GachaTopMenu",		 	new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	"DefaultHeader", 	"DefaultFooter", 	"Menu/GachaTopMenu.prefab") },
		{ "GachaAnimationMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.NONE,		string.Empty, 		string.Empty, 		"Menu/GachaAnimationMenu.prefab") },
		{ "GachaMultipleResultMenu",new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	string.Empty, 		string.Empty, 		"Menu/GachaMultipleResultMenu.prefab") },
		{ "GachaHistoryMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	"DefaultHeader", 	"DefaultFooter", 	"Menu/GachaHistoryMenu.prefab") },
		{ "FriendTopMenu", 			new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	string.Empty, 		"DefaultFooter", 	"Menu/FriendTopMenu.prefab") },
		{ "FriendListMenu",			new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	"DefaultHeader", 	"DefaultFooter", 	"Menu/FriendListMenu.prefab") },
		{ "FriendApproveMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	string.Empty, 		"DefaultFooter", 	"Menu/FriendApproveMenu.prefab") },
		{ "FriendSearchMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	string.Empty, 		"DefaultFooter", 	"Menu/FriendSearchMenu.prefab") },
        { "ShopMenu",               new LoadUIData("Menu",   "Menu",    TipsType.SYSTEM,    "DefaultHeader",    "DefaultFooter",    "Menu/ShopMenu.prefab") },
        { "FactoryMenu",			new LoadUIData("Menu",	 "Menu",	TipsType.FACTORY,	"DefaultHeader", 	"DefaultFooter", 	"Menu/FactoryMenu.prefab") },
		{ "QuestTopMenu",			new LoadUIData("Menu",	 "Menu",	TipsType.BATTLE, 	"DefaultHeader", 	"DefaultFooter", 	"Menu/QuestTopMenu.prefab") },
		{ "DungeonMenu", 		 	new LoadUIData("Menu",	 "Menu",	TipsType.BATTLE, 	"DefaultHeader", 	"DefaultFooter", 	"Menu/DungeonMenu.prefab") },
        { "DungeonListMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.BATTLE, 	"DefaultHeader", 	"DefaultFooter", 	"Menu/DungeonListMenu.prefab") },
		{ "DungeonChallengeMenu",	new LoadUIData("Menu",	 "Menu",	TipsType.BATTLE, 	"DefaultHeader", 	"DefaultFooter", 	"Menu/DungeonChallengeMenu.prefab") },
		{ "TreasuremapMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.BATTLE, 	"DefaultHeader", 	"DefaultFooter", 	"Menu/TreasuremapMenu.prefab") },
		{ "SubStoryListMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.BATTLE, 	"DefaultHeader", 	"DefaultFooter", 	"Menu/SubStoryListMenu.prefab") },
		{ "EventListMenu",			new LoadUIData("Menu",	 "Menu",	TipsType.BATTLE, 	"DefaultHeader", 	"DefaultFooter", 	"Menu/EventListMenu.prefab") },
		{ "DungeonDifficultyMenu", 	new LoadUIData("Menu",	 "Menu",	TipsType.BATTLE,	"DefaultHeader", 	"DefaultFooter", 	"Menu/DungeonDifficultyMenu.prefab") },
		{ "ReinforcementMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	string.Empty, 		"DefaultFooter", 	"Menu/ReinforcementMenu.prefab") },
		{ "GenieSellMenu",			new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	string.Empty, 		"DefaultFooter", 	"Menu/GenieSellMenu.prefab") },
		{ "GeniePowerUpMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM, 	string.Empty, 		"DefaultFooter", 	"Menu/GeniePowerUpMenu.prefab") },
		{ "GenieEquipmentMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM, 	string.Empty, 		"DefaultFooter", 	"Menu/GenieEquipmentMenu.prefab") },
		{ "GeniePowerUpExecuteMenu",new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	string.Empty, 		"DefaultFooter", 	"Menu/GeniePowerUpExecuteMenu.prefab") },
		{ "GenieAnimationMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	string.Empty, 		string.Empty, 		"Menu/GenieAnimationMenu.prefab") },
		{ "CloakMenu",				new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	string.Empty, 		"DefaultFooter", 	"Menu/CloakMenu.prefab") },
		{ "AdventurePartMenu",		new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	string.Empty, 		string.Empty,	 	"Menu/AdventurePartMenu.prefab") },
		{ "SelectAdvMenu",		    new LoadUIData("Menu",	 "Menu",	TipsType.SYSTEM,	string.Empty, 		string.Empty,	 	"Menu/SelectAdvMenu.prefab") },
		{ "ResultMenu",				new LoadUIData("Menu",	 "Menu",	TipsType.NONE,		string.Empty, 		string.Empty,	 	"Menu/ResultMenu.prefab") },
		{ "DbgMenu",				new LoadUIData("Overlay","Overlay",	TipsType.NONE,		string.Empty, 		string.Empty,	 	"Overlay/DbgMenu.prefab") },
		{ "PopUpMenu",				new LoadUIData("Overlay","Overlay",	TipsType.NONE,		string.Empty, 		string.Empty,	 	"Overlay/PopUpMenu.prefab") },
		{ "PopUpSelectMenu",		new LoadUIData("Overlay","Overlay",	TipsType.NONE,		string.Empty, 		string.Empty,	 	"Overlay/PopUpSelectMenu.prefab") },
		{ "PauseMenu",				new LoadUIData("Overlay","Overlay", TipsType.NONE,	 	string.Empty, 		string.Empty,	 	"Overlay/PauseMenu.prefab") },
		{ "ContinueMenu",			new LoadUIData("Overlay","Overlay", TipsType.NONE,	 	string.Empty, 		string.Empty,	 	"Overlay/ContinueMenu.prefab") },
		{ "GameOverMenu",			new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/GameOverMenu.prefab") },
		{ "NoticeMenu",				new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/NoticeMenu.prefab") },
		{ "HomeRootMenu",			new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/HomeRootMenu.prefab") },
		{ "HomePosterPopUpMenu",	new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/HomePosterPopUpMenu.prefab") },
		{ "UserInfoMenu",			new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/UserInfoMenu.prefab") },
		{ "CreditMenu",				new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/CreditMenu.prefab") },
		{ "SerialCodeMenu",			new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/SerialCodeMenu.prefab") },
		{ "SerialCodeErrorMenu",	new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/SerialCodeErrorMenu.prefab") },
		{ "SerialCodeCompleteMenu",	new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/SerialCodeCompleteMenu.prefab") },
		{ "GachaCheckMenu",			new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/GachaCheckMenu.prefab") },
		{ "GachaResultWorningMenu",	new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/GachaResultWorningMenu.prefab") },
		{ "InvitationMenu",			new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/InvitationMenu.prefab") },
		{ "PresentMenu",			new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/PresentMenu.prefab") },
		{ "UserRegistrationMenu",	new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/UserRegistrationMenu.prefab") },
		{ "InheritanceMenu",		new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty,	 	"Overlay/InheritanceMenu.prefab") },
		{ "MissionRewardMenu",		new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/MissionRewardMenu.prefab") },
		{ "MissionRewardAllMenu",	new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/MissionRewardAllMenu.prefab") },
		{ "QueryMenu",				new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/QueryMenu.prefab") },
		{ "SettingMenuBase",		new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/SettingMenuBase.prefab") },
		{ "SettingMenuCompleteBase",new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/SettingMenuCompleteBase.prefab") },
		{ "ResponseMenuBase",		new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/ResponseMenuBase.prefab") },
		{ "ResponseMenuContentBase",new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/ResponseMenuContentBase.prefab") },
		{ "StoneShopMenuBase",		new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/StoneShopMenuBase.prefab") },
		{ "ItemShopMenuBase",		new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/ItemShopMenuBase.prefab") },
		{ "ExtraBagMenuBase",		new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/ExtraBagMenuBase.prefab") },
		{ "BackLogMenu",			new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/BackLogMenu.prefab") },
		{ "RecipeCheckMenu",		new LoadUIData("Overlay","Overlay", TipsType.NONE, 		string.Empty, 		string.Empty, 	 	"Overlay/RecipeCheckMenu.prefab") },
        { "CharacterListMenu",      new LoadUIData("Overlay","Overlay", TipsType.NONE,      string.Empty,       string.Empty,       "Overlay/CharacterListMenu.prefab") },

        { "FactoryMachineDetailMenu",	new LoadUIData("Overlay","Overlay", TipsType.NONE,	string.Empty, 		string.Empty,	 	"Overlay/FactoryMachineDetailMenu.prefab") },
		{ "FactoryMachineTapMenu",		new LoadUIData("Overlay","Overlay", TipsType.NONE,	string.Empty, 		string.Empty,	 	string.Empty) },
		{ "FactoryMachineLevelUpMenu",	new LoadUIData("Overlay","Overlay", TipsType.NONE,	string.Empty, 		string.Empty,	 	"Overlay/FactoryMachineLevelUpMenu.prefab") },
		{ "FactoryAvaterCreatedMenu",	new LoadUIData("Overlay","Overlay", TipsType.NONE,	string.Empty, 		string.Empty,	 	"Overlay/FactoryAvaterCreatedMenu.prefab") },
		{ "FactoryRecipeListMenu",		new LoadUIData("Overlay","Overlay", TipsType.NONE,	string.Empty, 		string.Empty,	 	"Overlay/FactoryRecipeListMenu.prefab") },
		{ "FactoryLevelUpAnimationMenu",new LoadUIData("Overlay","Overlay", TipsType.NONE,	string.Empty, 		string.Empty,	 	"Overlay/FactoryLevelUpAnimationMenu.prefab") },
		{ "FactoryUseItemMenu",			new LoadUIData("Overlay","Overlay", TipsType.NONE,	string.Empty, 		string.Empty,	 	"Overlay/FactoryUseItemMenu.prefab") },
		{ "RecipeItemSelectMenu",		new LoadUIData("Overlay","Overlay", TipsType.NONE,	string.Empty, 		string.Empty,	 	"Overlay/RecipeItemSelectMenu.prefab") },
		{ "FactoryMaterialListMenu",	new LoadUIData("Overlay","Overlay", TipsType.NONE,	string.Empty, 		string.Empty,	 	"Overlay/FactoryMaterialListMenu.prefab") },
		{ "SellPopUpMenu",				new LoadUIData("Overlay","Overlay", TipsType.NONE,	string.Empty, 		string.Empty,	 	"Overlay/SellPopUpMenu.prefab") },
		{ "SettingMenu",				new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty, 		string.Empty,	 	"Overlay/SettingMenu.prefab") },
		{ "LimitBreakPopUpMenu",		new LoadUIData("Overlay","Overlay",	TipsType.NONE, 	string.Empty, 		string.Empty,	 	"Overlay/LimitBreakPopUpMenu.prefab") },
		{ "FriendStatusMenu",			new LoadUIData("Overlay","Overlay",	TipsType.NONE, 	string.Empty,		string.Empty,		"Overlay/FriendStatusMenu.prefab") },
		{ "GenieDetailsMenu",			new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty, 		string.Empty,		"Overlay/GenieDetailsMenu.prefab") },
		{ "GenieSortMenu",				new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty, 		string.Empty,		"Overlay/GenieSortMenu.prefab") },
		{ "LoginBonusMenu",				new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty, 		string.Empty,		"Overlay/LoginBonusMenu.prefab") },
		{ "LoginBonusDetailMenu",		new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty, 		string.Empty,		"Overlay/LoginBonusDetailMenu.prefab") },
		{ "LoginBonusCampaignMenu",		new LoadUIData("Overlay","Overlay",	TipsType.NONE, 	string.Empty, 		string.Empty,		"Overlay/LoginBonusCampaignMenu.prefab") },
		{ "StoneShopMenu",				new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty, 		string.Empty,		"Overlay/StoneShopMenu.prefab") },
		{ "ItemShopMenu",				new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty, 		string.Empty,		"Overlay/ItemShopMenu.prefab") },
		{ "ShopExtendMenu",				new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty, 		string.Empty,		"Overlay/ShopExtendMenu.prefab") },
		{ "ShopStaminaHealMenu",		new LoadUIData("Overlay","Overlay",	TipsType.NONE, 	string.Empty,		string.Empty,		"Overlay/ShopStaminaHealMenu.prefab") },
		{ "MissionPopUpMenu",			new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty, 		string.Empty,		"Overlay/MissionPopUpMenu.prefab") },
		{ "StoryClearPopUp",			new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty, 		string.Empty,		"Overlay/StoryClearPopUp.prefab") },
		{ "RareItemPopUpMenu",			new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty,		string.Empty,		"Overlay/RareItemPopUpMenu.prefab") },
		{ "GenieLevelUpMenu",			new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty,		string.Empty,		"Overlay/GenieLevelUpMenu.prefab") },
		{ "GenieLimitBreakMenu",		new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty,		string.Empty,		"Overlay/GenieLimitBreakMenu.prefab") },
		{ "TutorialMenu",				new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty,		string.Empty,		"Overlay/TutorialMenu.prefab") },
		{ "DefaultHeader", 				new LoadUIData("Menu",	 "Menu",	TipsType.NONE,	string.Empty, 		string.Empty,		"Menu/DefaultHeader.prefab") },
		{ "FactoryHeader", 				new LoadUIData("Menu",	 "Menu",	TipsType.NONE,	string.Empty, 		string.Empty,		"Menu/FactoryHeader.prefab") },
		{ "DefaultFooter", 				new LoadUIData("Menu",	 "Menu",	TipsType.NONE,	string.Empty, 		string.Empty,		"Menu/DefaultFooter.prefab") },
		{ "Boot",	   					new LoadUIData("Scene",	 "Local",	TipsType.NONE,	string.Empty, 		string.Empty,		string.Empty) },
		{ "ZALNETOR_Common",					new LoadUIData("Scene",	 "Additive",TipsType.NONE, 	string.Empty,		string.Empty,		string.Empty) },
		{ "TestScene",					new LoadUIData("Scene",	 "Additive",TipsType.NONE,	"DefaultHeader", 	"DefaultFooter",	string.Empty) },
		{ "HomeMenu",					new LoadUIData("Scene",  "Additive",TipsType.SYSTEM,	"DefaultHeader", 	"DefaultFooter",	string.Empty) },
		{ "AgreementMenu",				new LoadUIData("Overlay",   "Overlay",TipsType.NONE, 	string.Empty, 		string.Empty,		"Overlay/AgreementMenu.prefab") },
		{ "MessageWindowMenu",			new LoadUIData("Overlay","Overlay",	TipsType.NONE,	string.Empty,		string.Empty,		"Overlay/MessageWindowMenu.prefab") },
		{ "TipsTestMenu",				new LoadUIData("Menu",	 "Menu",	TipsType.NONE,	string.Empty, 		string.Empty,		"Menu/TipsTestMenu.prefab") },
	};

	//------------------------------------------------------------
	//Awake時に一個前のScene名
	static bool		 g_isLoading			= false;
	/// <summary>
	/// Name of the screen most recently loaded through LoadUIPanel's Menu/Game/Scene path, or set
	/// by Start from a preloaded UI.
	/// </summary>
	static string 	 g_CurrentSceneName     = null;
	/// <summary>
	/// Set from g_CurrentSceneName right before it is overwritten. Its entry's layerFolder decides
	/// which g_CurrentUI slot gets torn down.
	/// </summary>
	static string 	 g_PrevSceneName 		= null;

	/// <summary>
	/// Back-navigation history, oldest first. The last entry is the current screen, so PrevScene
	/// loads entry [count-2] for one step back.
	/// </summary>
	static List<string> g_PrevSceneNameLists = new List<string>();

	/// <summary>
	/// Number of overlays open on the stack. It sets the next overlay's depth (50 + index*3) and
	/// the overlay mask depth, and CloseOverlay decrements it.
	/// </summary>
	static int		 g_PrevOverlayNameIndex = 0;

	/// <summary>
	/// Tips kind waiting to be shown. CtrlNowLoading shows it once, then resets it to NONE.
	/// </summary>
	static TipsType 	g_DisplayTips = TipsType.NONE;
	/// <summary>
	/// The active UIBase per layer folder ("Menu", "Game", "Scene", "Overlay"). Loading a screen
	/// replaces the entry for its folder.
	/// </summary>
	static Dictionary<string, UIBase>	   g_CurrentUI		  = new Dictionary<string, UIBase>();
	/// <summary>
	/// These four lookups are keyed by GameObject name and kept in step by AddPanelUI and
	/// RemovePanelUI. A later object with the same name replaces the earlier entry.
	/// </summary>
	static Dictionary<string, GameObject>   g_dObjectList      = new Dictionary<string, GameObject>();
	static Dictionary<string, Transform>	g_dMenuList        = new Dictionary<string, Transform>();
	static Dictionary<string, UIBase>        g_dUIBaseList      = new Dictionary<string, UIBase>();
	static Dictionary<string, UIPanel>       g_dUIPanelList     = new Dictionary<string, UIPanel>();
	/// <summary>
	/// Common-asset references waiting to receive CRHolder. Loaders add to it and OnRenderObject
	/// drains it.
	/// </summary>
	static List<AssetsReferenceHolder> ReferenceChangeReqList = new List<AssetsReferenceHolder>();

    /// <summary>
    /// Overlays created by LoadOverlaySync, in opening order, so CloseOverlay can destroy the most
    /// recent one.
    /// </summary>
    static List<GameObject>  g_lObjectList      = new List<GameObject>();
	
	//-------------------------------------------------------------------
	static public object SeqValue;
	static public bool isOpenDialog = false;
	static public bool isResourceInstalled = false;
	//-------------------------------------------------------------------

	/**
	 * Awake
	 */
	void Awake()
	{
		// シングルトンなので、破壊.
		if (_instance != null)
		{
			// A second UIManager destroys itself, so the first instance and its cached UIRoot stay
			// in charge.
			Destroy (gameObject);
			return;
		}
		
		_instance  = this;
		_Transform = transform;
		// Keeps this object, and the UI parented beneath it, alive across scene loads. The static
		// state would otherwise point at destroyed objects.
		DontDestroyOnLoad (gameObject);

		// URootをキャッシュする.
		if(g_cUIRoot == null)
		{
			g_cUIRoot  = gameObject.GetComponent<UIRoot>();
		}

		// Whenever a UILabel rebuilds its texture, every panel under HUDCamera is told to refresh
		// through BroadcastMarkAsChanged.
		UILabel.TextureRebuildCallback = new System.Action(BroadcastMarkAsChanged);

	}

	// 初期化.
	IEnumerator Start ()
	{
		// UIパネルを読み込んでいる
		foreach(string ui_name in g_dUIList.Keys)
		{
			// Registers every g_dUIList screen already placed at RootPath/<layerFolder>/<name> in
			// the startup hierarchy, so those screens are not loaded again.
			string folder = g_dUIList[ui_name].layerFolder;
			GameObject preloadObj = GameObject.Find(RootPath + folder + "/" + ui_name);
			if(preloadObj != null)
			{
				AddPanelUI(preloadObj);
				if(folder == "System")
				{
					// System panels start hidden and are shown later through ButtonMask,
					// CtrlNowLoading and the other mask helpers.
					preloadObj.SetActive(false);
				}
				else if(folder == "Menu")
				{
					g_CurrentSceneName = preloadObj.name;
					Debug.Log("MenuName **** " + g_CurrentSceneName);
					// Dictionary.Add throws on a duplicate key, so at most one preloaded screen
					// may exist per Menu or Game folder.
					g_CurrentUI.Add(folder, preloadObj.GetComponent<UIBase>());
				}
				else if(folder == "Game")
				{
					g_CurrentSceneName = preloadObj.name;
					g_CurrentUI.Add(folder, preloadObj.GetComponent<UIBase>());
				}

				
			}
		}

		// シングルトンUIパネル
		g_cUISystemMask             = GetGameObject("UISystemMask");
		// The cast requires the registered UISystemDialog object's UIBase to be a UISystemDialog.
		g_cUISystemDialog      = (UISystemDialog)GetPanelUI("UISystemDialog");

		GameObject _nowLoading = GetGameObject("UISystemNowLoading");
		g_cUISystemOverlayMask = GetGameObject("UISystemOverlayMask");
		
		if(_nowLoading != null)
		{
			g_cUISystemNowLoading = _nowLoading.GetComponent<UISystemNowLoading>();
		}

		g_cUISystemConnectingMask = GetGameObject("UISystemConnectingMask");

		// Only when nothing was preloaded does the loading screen show and StartSceneName load.
		// dispNowLoading is false because the screen was just forced on here.
		if(g_CurrentUI.Count == 0)
		{
			yield return CtrlNowLoading(true, true, true);
			yield return NextScene(StartSceneName, false, false, null);
		}

		isPolling = true;

		UIBase menuUI = null;
		if(g_CurrentUI.ContainsKey("Menu"))
		{
			menuUI = g_CurrentUI["Menu"];
		}
		else if(g_CurrentUI.ContainsKey("Game"))
		{
			menuUI = g_CurrentUI["Game"];
		}

		// Waits frame by frame until the active Menu (or else Game) UI reports Initialized, before
		// removing the loading screen.
		while(menuUI != null)
		{
			if(menuUI.Initialized)
				break;
			yield return null;	
		}

		// Deactivates the loading screen object before its close coroutine starts. The coroutine
		// runs on this manager, so it still proceeds.
		NowLoading(false);
		yield return CtrlNowLoading(false, true, true);
	}

	/**
	 * Update
	 */
	void Update()
	{

	}

	/**
 	* LastUpDate
 	*/
	void LateUpdate()
	{

	}

	/*
	 * 有効化された、かつActive状態のオブジェクトが1つでもある場合に呼び出される
	*/
	void OnEnable()
	{
	}

	/*
	 * 有効化された、かつActive状態のオブジェクトが１つでもなくなると呼び出される
	 */
	void OnDisable()
	{
	}

	void OnDestroy()
	{
	}
	
	void OnRenderObject()
	{
		// Runs after the camera renders. Each queued reference receives the shared resource
		// holder, and the queue is cleared so each reference is set only once.
		if(ReferenceChangeReqList.Count > 0)
		{
			for(int i=0; i<ReferenceChangeReqList.Count; i++)
			{
				ReferenceChangeReqList[i].SetAssets(CRHolder);
			}
			ReferenceChangeReqList.Clear();
		}
	}

	public Coroutine StartLoading()
	{
		return StartCoroutine(LoadResources());
	}
	
	public static IEnumerator LoadResources()
	{
		// Makes repeat calls do nothing after the first load has finished.
		if(Instance.FinishLoading)
			yield break;
		
		//Prefabの読み込み　resourcesに置いたものは実質的に常駐してるようなもの （Texture以外はResourcesに置くだけでOK)
		//素材ロード中を表示するようにしてます
		yield return AssetBundleManager.LoadAssetStart(CommonAssetBundleName, (obj) =>
			{
				// The loaded object must be a GameObject, since the cast result is dereferenced.
				// Prepare runs only when the holder component exists.
				CRHolder = (obj as GameObject).GetComponent<CommonResourceHolder>();
				if (CRHolder)
				{
					CRHolder.Prepare();
				}
			});

		Instance.FinishLoading = true;
	}

	////////////////////////////////////////////////////////////////////////////////////
	//
	//
	// コルーチン
	//
	//
	////////////////////////////////////////////////////////////////////////////////////
	
	public static Coroutine SetCoroutine(IEnumerator _routine)
	{
		// All coroutines in this class run on the singleton, so StopCoroutineAll also cancels
		// them, including a LoadUIPanel in progress.
		return _instance.StartCoroutine(_routine);
	}
	
	public static void StopCoroutineWithName(string _name)
	{
		// Stops a coroutine on the singleton by method name.
		_instance.StopCoroutine(_name);
	}
	
	public static void StopCoroutineAll()
	{
		// Ends every coroutine on the singleton. g_isLoading and the masks may stay set, so
		// callers such as ResetAndNextScene reset them afterwards.
		_instance.StopAllCoroutines();
	}


	////////////////////////////////////////////////////////////////////////////////////
	//
	//
	// メニュ遷移の状態更新チェック
	//
	//
	////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// 指定シーンに遷移
	/// </summary>
	/// <param name="scene_name">Scene name.</param>
	public static Coroutine NextScene(string scene_name, bool dispNowLoading=true, bool resetPrevScene = false, System.Action<UIBase> callback = null)
	{
		// ReLoad前提
		if(resetPrevScene)
			g_PrevSceneNameLists.Clear();
		
		// An unknown name is only logged here. The indexer on the next line then throws
		// KeyNotFoundException.
		if(!g_dUIList.ContainsKey(scene_name))
		{
			Debug.LogError("シーンが無いよ:"+scene_name);
		}
		
		string layer_folder = g_dUIList[scene_name].layerFolder;
		// The tips kind is read from the target entry before loading starts, so the loading screen
		// LoadUIPanel shows displays it.
		g_DisplayTips = g_dUIList[scene_name].tipsType;

		// Only Menu and Scene screens enter history. Game and Overlay screens never do.
		if(layer_folder == "Menu" || layer_folder == "Scene")
		{
			if( !g_nonCachelist.Contains(scene_name))
			{
				string prevScene;
				int Count = g_PrevSceneNameLists.Count;
				if(Count == 0)
				{
					prevScene = string.Empty;
				}
				else{
					// Compares against the latest entry only. For example, [HomeMenu, ShopMenu]
					// followed by NextScene("ShopMenu") stays unchanged, while
					// NextScene("QuestTopMenu") appends to give three entries.
					prevScene = g_PrevSceneNameLists[Count - 1];
				}

				if(prevScene != scene_name){
					g_PrevSceneNameLists.Add(scene_name);
				}
			}

			// Logs the menu view only when the model layer and its user data exist, so calls made
			// before login still work.
			if(ModelManager.Instance != null && ModelManager.UserDataModel != null)
				ModelManager.UserDataModel.LogShowMenu(scene_name);
		}
		
		// Returns at once with the running coroutine. The screen is not open until that coroutine
		// ends.
		return SetCoroutine(LoadUIPanel(scene_name, dispNowLoading, callback));
	}

	public static string loglog()
	{
		// Joins the history entries, oldest first, with a newline after each one.
		int count = g_PrevSceneNameLists.Count;
		string str = string.Empty;
		for (int i = 0; i < count; i++) {
			str += g_PrevSceneNameLists[i] + "\n";
		}
		return str;
	}
	
	/// <summary>
	/// 前のシーンに戻る
	/// </summary>
	public static Coroutine PrevScene(int prevIndex = 1, bool dispNowLoading=true, System.Action<UIBase> callBack = null)
	{
		// Needs at least prevIndex+1 entries, because the new current screen must remain after the
		// removal. With fewer, this logs and returns null.
		int count = g_PrevSceneNameLists.Count;
		if(count < prevIndex+1)
		{
			Debug.Log("前のシーンがありません");
			return null;
		}
		// Example: history [A, B, C] with prevIndex 1 gives count 3. RemoveRange(2, 1) leaves [A,
		// B], and index 3-1-1 = 1 selects B, which stays as the last entry.
		g_PrevSceneNameLists.RemoveRange(count-prevIndex,prevIndex);
		string prevSceneName = g_PrevSceneNameLists[count-prevIndex -1];
		// Calls LoadUIPanel directly instead of NextScene, so history is not appended again and
		// the target's tips kind is not set.
		return SetCoroutine(LoadUIPanel(prevSceneName, dispNowLoading, callBack));
	}
	/// <summary>
	/// 前のシーンに戻る
	/// </summary>
	public static Coroutine PrevScene(string scene_name, bool dispNowLoading=true, System.Action<UIBase> callBack = null)
	{
		// Searches history for scene_name and returns to its latest occurrence before the current
		// entry, or inserts it just before the current entry when it is not found.
		int index = -1;

		int count = g_PrevSceneNameLists.Count;

		//最新の状態から50画面までリストを探索する.
		for(int i=count-2; i > Mathf.Max(count-50, 0); --i)
		{
			//画面名前が同じならindexを取得します.
			if(scene_name == g_PrevSceneNameLists[i])
			{
				index = i;
				break;
			}
		}
		
		int prevIndex = 1;
		
		// 範囲内データを発見できていないので、追加する.
		if(index != -1)
		{
			// Example: history [A, B, C, D] and scene "B" find index 1, so prevIndex = 4-1-1 = 2.
			// PrevScene(2) trims the history to [A, B] and loads B.
			prevIndex = count - index - 1;
		}
		else
		{
			//シーンが存在していない場合は差し込む.
			g_PrevSceneNameLists.Insert(count-1, scene_name);
		}
		
		return PrevScene(prevIndex, dispNowLoading, callBack);
	}
	
	/// <summary>
	/// フォルダ名指定でシーン(メニュ)切り替え
	/// </summary>
	/// <param name="folder_name">Folder.</param>
	public static Coroutine ReleaseScene(string folder_name)
	{
		// Starts the teardown of whatever UI is held in g_CurrentUI under folder_name. Nothing is
		// loaded to replace it.
		return SetCoroutine(UnLoadUIPanel(folder_name));
	}
	/// <summary>
	/// 全てのシーン(メニュ)を破棄する
	/// </summary>
	public static void  ReleaseAllScene()
	{
		// The three ReleaseScene teardowns start as coroutines without being awaited, while the
		// overlay, header and footer destruction happens right away.
		ReleaseScene("Game");
		ReleaseScene("Menu");
		ReleaseScene("Overlay");
		DestroyOverlay("Overlay");
		DestroyHeader();
		DestroyFooter();
	}
	
	////////////////////////////////////////////////////////////////////////////////////
	//
	//
	// UI情報の取得
	//
	//
	////////////////////////////////////////////////////////////////////////////////////

	///////////////////////////////////////////////////////////////////
	/// UIパネルのメニュ系ゲームオブジェクトの読み込みアニメーション/
	///////////////////////////////////////////////////////////////////
	private static IEnumerator LoadUIPanel(string scene_name, bool dispNowLoading=true, System.Action<UIBase> callback = null)
	{
		// Both folders are read before any state changes. layer_folder is reused for the previous
		// screen's folder during teardown and restored from the target afterwards.
		string layer_folder = g_dUIList[scene_name].layerFolder;
		string load_folder  = g_dUIList[scene_name].loadFolder;

		if(g_isLoading)
		{
			// A second load while one is running is only logged. Both proceed and share
			// g_isLoading.
			Debug.Log("menuの2重読み込みしています : " + scene_name);
		}

		// Blocks input with the system mask for the whole transition. The final step releases it.
		ButtonMask(true);
		g_isLoading = true;

		//---------------------------------------------------------------
		// 画面フェードマスク対応
		if(load_folder != "Game"  && dispNowLoading)
		{
			if(GetGameObject("UISystemChangeMask") != null)
			{
				GetGameObject("UISystemChangeMask").SetActive(true);
				UISystemChangeMask.MaskOnStart();
				while(!UISystemChangeMask.IsFadeEnd)
				{
					yield return null;
				}
			}
		}
		//---------------------------------------------------------------

		// Loadingの表示
		Coroutine NowLoadingCR = null;
		// The loading screen's open coroutine starts but is awaited only after teardown, so the
		// old screen is removed while the loading screen animates in.
		if(dispNowLoading)
			NowLoadingCR = CtrlNowLoading(true, true, true);

		// System and Overlay screens keep the current screen in place. Only Menu, Game and Scene
		// loads replace it.
		if(layer_folder != "System")
		{
			if(layer_folder != "Overlay")
			{
				// Scene切り替え
				if(layer_folder == "Scene")
				{
					g_PrevSceneName = g_CurrentSceneName;
					g_CurrentSceneName = scene_name;
							
					if(g_PrevSceneName != null)
					{
						// The screen being replaced may live under a different g_CurrentUI key
						// than the new one. For example, leaving HomeMenu (Scene) for ShopMenu
						// (Menu) must remove the "Scene" entry.
						layer_folder = g_dUIList[g_PrevSceneName].layerFolder;
					}

					if(g_CurrentUI.ContainsKey(layer_folder))
					{
						UIBase work_ui = g_CurrentUI[layer_folder];
						RemovePanelUI(work_ui.gameObject);
						g_CurrentUI.Remove(layer_folder);
						// The close coroutine is awaited before Destroy so the screen can finish
						// its closing behaviour while still alive.
						yield return SetCoroutine(work_ui.OnCloseUI());
						Destroy(work_ui.gameObject);
						yield return null;
						// Unloading assets after a frame lets Destroy take effect first, so the
						// old screen's assets count as unused. The GC pass then waits for
						// finalizers and collects again to free objects they released.
						Resources.UnloadUnusedAssets();

						yield return null;
						
						System.GC.Collect();
						System.GC.WaitForPendingFinalizers();
						System.GC.Collect();
						
						yield return null;
					}
					else
					{
						Debug.Log(layer_folder + "んなものはない");
					}
				}
				// UIPanelなので２つとも常駐しません
				else
				{
					// Menu and Game loads repeat the Scene-branch teardown for the previous
					// screen's folder, but without the log when nothing is registered there.
					g_PrevSceneName = g_CurrentSceneName;
					g_CurrentSceneName = scene_name;
							
					if(g_PrevSceneName != null)
					{
						layer_folder = g_dUIList[g_PrevSceneName].layerFolder;
					}

					if(g_CurrentUI.ContainsKey(layer_folder))
					{
						UIBase work_ui = g_CurrentUI[layer_folder];
						RemovePanelUI(work_ui.gameObject);
						g_CurrentUI.Remove(layer_folder);
						yield return SetCoroutine(work_ui.OnCloseUI());
						Destroy(work_ui.gameObject);
						yield return null;
						Resources.UnloadUnusedAssets();
						yield return null;

						System.GC.Collect();
						System.GC.WaitForPendingFinalizers();
						System.GC.Collect();
						yield return null;
					}
				}
			}
		}

		if(NowLoadingCR != null)
		{	//ロード画面出しきるのを待つ
			// Waits until the loading screen is fully shown before the new screen loads.
			yield return NowLoadingCR;
		}
		//本来の読み込み先の思い出し
		layer_folder = g_dUIList[scene_name].layerFolder;
		GameObject resource = null;

		GameObject root;
		string parentName = string.Empty;

		//コピーする先を見つける.
		//弱点GameMainの情報は存在するけど、GameMainのUIはUIManagerに所属する.

		if(layer_folder == "Scene")
		{
			// Additive loads keep the persistent UI scene in place. Only names listed in
			// BuildInScene use the built-in loader.
			if(load_folder == "Additive" || load_folder == "ABAdditive"  || load_folder == "DownloadAdditive" )
			{
				if(BuildInScene.Contains(scene_name))
				{
			    	yield return UnityManager.Application_LoadLevelAdditiveAsync(scene_name);
				}
				else
				{
					yield return AssetBundleManager.LoadSceneAdditiveStart(scene_name);
				}
			}
			else
			{
				// Any other load folder for a Scene-layer entry replaces the loaded scene.
				yield return UnityManager.Application_LoadLevelAsync(scene_name);
			}
			// The scene must contain a root object named exactly like the scene, and it is moved
			// under the Menu folder instead of being instantiated.
			root = GameObject.Find (scene_name);
			parentName = "Menu";

			// シーン共通アセット参照取得
			UIBase uibase = root.gameObject.GetComponent<UIBase>();
			if(uibase != null && uibase.CommonAssetsReference != null)
			{
				ReferenceChangeReqList.Add(uibase.CommonAssetsReference);
			}
		}
		else
		{
			// These load folders fetch the prefab from an asset bundle each time. The loaded
			// prefab must carry a UIBase, since its CommonAssetsReference is read without a null
			// check.
			if( load_folder == "Game" ||
			    load_folder == "Menu" ||
			    load_folder == "Overlay")
			{
				// 同じPrefabを使用するオブジェクトを複数生成する場合は
				// オリジナル本体を複製しているので、AssetBundleから毎回取る必要はないけど
				// 容量を減らすために取る
				yield return LoadAssetStart(scene_name, (Object loadobj) =>
				{
					resource = loadobj as GameObject;	
				});

				// 共通アセット参照取得
				UIBase uibase = resource.GetComponent<UIBase>();
				if(uibase.CommonAssetsReference != null)
				{
					ReferenceChangeReqList.Add(uibase.CommonAssetsReference);
				}
			}
			else if(load_folder == "Local")
			{
				// "Local" screens come from menus held by AssetBundleManager rather than from a
				// bundle load.
				resource = AssetBundleManager.Instance.GetLocalMenu(scene_name);
			}

			// Instantiates a copy so the loaded prefab itself stays unchanged. The copy is
			// parented under the folder named by layer_folder.
			root = Instantiate(resource) as GameObject;
			parentName = layer_folder;
		}
		
		BroadcastMarkAsChanged();

		// The local position is captured before reparenting because assigning transform.parent
		// keeps the world position. That value is restored afterwards, along with a unit scale.
		Vector3 resource_pos = root.transform.localPosition;
		// Removes Unity's "(Clone)" suffix so the name matches its g_dUIList key. The name-keyed
		// lookups and GameObject.Find paths depend on that match.
		root.name = root.name.Replace("(Clone)", string.Empty);
	
		GameObject dst = GameObject.Find (RootPath + parentName);

		root.transform.parent        = dst.transform;
		root.transform.localScale    = new Vector3(1.0f, 1.0f, 1.0f);
		root.transform.localPosition = resource_pos;
		// Registers the screen in the name-keyed lookups, so GetGameObject and GetPanelUI can find
		// it.
		AddPanelUI(root);
		yield return null;
			
		UIBase root_ui = root.GetComponent<UIBase>();
		// Replaces any entry left in the target folder. For example, an earlier Overlay screen is
		// not torn down above and is dropped here.
		if(g_CurrentUI.ContainsKey(layer_folder))
		{
			g_CurrentUI.Remove(layer_folder);
		}
		g_CurrentUI.Add(layer_folder, root_ui);
		// Header and footer are loaded and opened before the screen's own OnOpenUI. Screens
		// without one remove the previous header or footer.
		if(!string.IsNullOrEmpty(g_dUIList[scene_name].header)){
			yield return SetCoroutine(LoadHeader(scene_name));
			// Puts the header at depth 90, above every overlay depth from 50 to 89.
			header.GetComponent<UIPanel>().depth = HeaderFooterDepth;
			yield return SetCoroutine(header.OnOpenUI());
			header.headerUpDate();
		}else{
			DestroyHeader();
		}

		if(!string.IsNullOrEmpty(g_dUIList[scene_name].footer)){
			yield return SetCoroutine(LoadFooter(scene_name));
			footer.GetComponent<UIPanel>().depth = HeaderFooterDepth;
			yield return SetCoroutine(footer.OnOpenUI());
			footer.init();
		}else{
			DestroyFooter();
		}
		yield return SetCoroutine(root_ui.OnOpenUI());
		
		// 表示制御.
		yield return null;
		
		// When the loading screen was shown, it is hidden only after root_ui.Initialized becomes
		// true. The hide coroutine starts now and is awaited after the fade-out.
		if(dispNowLoading)
		{
			// 初期化、オブジェクト生成をしているので、初期化待機
			while(!root_ui.Initialized)
			{
				yield return null;			
			}
			
			// 初期化まで待機したので、Now Nowをとめる
			// ロード画面が間に合わなくて見えないという指摘がありましたので
			// このタイミングでは止めないようにします
			NowLoadingCR = CtrlNowLoading(false, true, true);
		}
		// 完了コールバック
		if( callback != null )
		{
			// The callback receives the opened screen's UIBase after the open and initialization
			// waits.
			callback( root_ui );	
		}

		BroadcastMarkAsChanged();

		// 画面フェードマスク対応
		if(dispNowLoading)
		{
			if(GetGameObject("UISystemChangeMask") != null)
			{
				GetGameObject("UISystemChangeMask").SetActive(true);
				// The fade-out runs only when dispNowLoading is set, matching the fade-in at the
				// start of the load.
				UISystemChangeMask.MaskOffStart();
				while(!UISystemChangeMask.IsFadeEnd)
				{
					yield return null;
				}
			}
		}
		// Yielding a null Coroutine just waits one frame, so this also works when no loading
		// screen was shown.
		yield return NowLoadingCR;
		// Clears the loading flag so CtrlNowLoading calls without force work again, then releases
		// input.
		g_isLoading = false;
		ButtonMask(false);
	}
	
	///////////////////////////////////////////////////////////////////
	/// UIパネルのメニュ系ゲームオブジェクトの破棄アニメーション/
	///////////////////////////////////////////////////////////////////
	private static IEnumerator UnLoadUIPanel(string folder_name)
	{
		// Does nothing when no UI is registered for the folder. Otherwise it runs the same close,
		// destroy, unload and GC sequence as LoadUIPanel's teardown.
		if(g_CurrentUI.ContainsKey(folder_name))
		{
			UIBase work_ui = g_CurrentUI[folder_name];
			RemovePanelUI(work_ui.gameObject);
			g_CurrentUI.Remove(folder_name);
			yield return SetCoroutine(work_ui.OnCloseUI());
			Destroy(work_ui.gameObject);

			yield return null;
			Resources.UnloadUnusedAssets();

			yield return null;
			
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();

			yield return null;
		}
	}
	
	
	////////////////////////////////////////////////////////////////////////////////////
	//
	//
	// UI情報の取得
	//
	//
	////////////////////////////////////////////////////////////////////////////////////

	static public string GetPrevSceneName()
	{
		// Returns the entry before the current one. With fewer than two entries it returns an
		// empty string.
		int Count = g_PrevSceneNameLists.Count;
		if(Count < 2)
		{
			//かなり特殊な状態なので、今の状態を渡しておく.
			return string.Empty;
		}
		
		string prevScene = string.Empty;
		prevScene = g_PrevSceneNameLists[Count - 2];

		return prevScene;
	}

	
	////////////////////////////////////////////////////////////////////////////////////
	//
	//
	// UI情報の取得
	//
	//
	////////////////////////////////////////////////////////////////////////////////////
	
	/// <summary>
	/// UIパネルのメニュ系のオブジェクトを取得する
	/// </summary>
	/// <returns>The UIBase.</returns>
	/// <param name="name">Folder.</param>
	public static UIBase GetScene(string name)
	{
		// Looks up by layer folder ("Menu", "Game", "Scene", "Overlay"), not by screen name, and
		// returns null when that folder is empty.
		if(g_CurrentUI.ContainsKey(name))
		{
			return g_CurrentUI[name];
		}
		return null;
	}

	
	/**
	 *[AddPanelUI description] 
	 */
	static void AddPanelUI(GameObject ui)
	{
		// Keeps the four name-keyed lookups in step. Each existing entry is removed first, because
		// Dictionary.Add would throw on a duplicate name.
		if(ui == null)
		{
			return;
		}

		if ( g_dObjectList.ContainsKey(ui.name))
		{
			g_dObjectList.Remove(ui.name);
		}
		g_dObjectList.Add(ui.name, ui);

		if ( g_dMenuList.ContainsKey(ui.name))
		{
			g_dMenuList.Remove(ui.name);
		}
		g_dMenuList.Add(ui.name, ui.transform);

		if ( g_dUIBaseList.ContainsKey(ui.name))
		{
			g_dUIBaseList.Remove(ui.name);
		}

		// The UIBase and UIPanel lookups are filled only when the component exists, so they can
		// hold fewer names than g_dObjectList.
		UIBase uibase = ui.GetComponent<UIBase>();
		if(uibase)
		{
			g_dUIBaseList.Add(ui.name, uibase);
		}

		if ( g_dUIPanelList.ContainsKey(ui.name))
		{
			g_dUIPanelList.Remove(ui.name);
		}

		UIPanel uipanel = ui.GetComponent<UIPanel>();
		if(uipanel)
		{
			g_dUIPanelList.Add(ui.name, uipanel);
		}
	}

	/**
	 *[RemovePanelUI description] 
	 */
	static void RemovePanelUI(GameObject ui)
	{
		// Removes the object's name from every lookup. It matches by name, so any object
		// registered under that name is dropped.
		if(ui == null)
		{
			return;
		}

		if ( g_dObjectList.ContainsKey(ui.name))
		{
			g_dObjectList.Remove(ui.name);
		}
		
		if ( g_dMenuList.ContainsKey(ui.name))
		{
			g_dMenuList.Remove(ui.name);
		}
		
		if ( g_dUIBaseList.ContainsKey(ui.name))
		{
			g_dUIBaseList.Remove(ui.name);
		}
		
		if ( g_dUIPanelList.ContainsKey(ui.name))
		{
			g_dUIPanelList.Remove(ui.name);
		}
	}

	/// <summary>
	/// UIパネルのゲームオブジェクトを 取得する
	/// </summary>
	/// <returns></returns>
	public static UIBase GetPanelUI(string _name)
	{
		// Returns null for names not registered through AddPanelUI.
		UIBase obj = null;

		if(g_dUIBaseList.ContainsKey(_name))
		{
			obj = g_dUIBaseList[_name];
		}
		return obj;
	}

	//UIManagerに所属する　GameObject　ポップアップの配下は　返しません　現在ダイアログしかないのでこれとする
	public static GameObject GetGameObject(string _name)
	{
		// Only returns objects registered through AddPanelUI: preloaded screens and those loaded
		// by LoadUIPanel. Overlays from LoadOverlaySync are not included.
		GameObject Obj = null;
		
		if(g_dObjectList.ContainsKey(_name))
		{
			Obj = g_dObjectList[_name];
		}
		return Obj;
	}
	
	/// <summary>
	/// UIDialogの表示制御
	/// </summary>
	public static void OpenDialog(int _type, string _msg, DialogCallBack _callback = null, bool _grey = true)
	{
		// Requires Start to have found the UISystemDialog panel, because the dialog field is
		// dereferenced directly.
		g_cUISystemDialog.OpenDialog(_type, _msg, _callback, _grey);
	}

	/// <summary>
	/// ボタンをブロック(非アクティブ化）する
	/// </summary>
	/// <param name="_flag"></param>
	public static void ButtonMask(bool _flag)
	{
		// Does nothing when no UISystemMask was preloaded.
		if(g_cUISystemMask)
		{
			g_cUISystemMask.SetActive(_flag);
		}
	}
	
	/// <summary>
	/// ボタンをブロック(非アクティブ化）する
	/// </summary>
	/// <param name="_flag"></param>
	public static void ButtonOverlayMask(bool _flag, int depth = 11)
	{
		// Needs a registered UISystemOverlayMask with a UIPanel. The depth parameter sets where
		// the mask blocks input within the panel order.
		g_cUISystemOverlayMask.SetActive(_flag);
		g_cUISystemOverlayMask.GetComponent<UIPanel>().depth = depth;
	}
	
	/// <summary>
	/// ボタンをブロック(非アクティブ化）する
	/// </summary>
	/// <param name="_flag"></param>
	public static void ConnectingMask(bool _flag = true)
	{
		// Null-checked, so calling it works even without a preloaded connecting mask.
		if(g_cUISystemConnectingMask != null)
		{
			g_cUISystemConnectingMask.SetActive(_flag);
		}
	}
	

	/// <summary>
	/// ロード画面の表示
	/// </summary>
	public static Coroutine CtrlNowLoading(bool _Show, bool _dispBG, bool _Force = false)
	{
		// isLoading中にCrtlTipで活性非活性したら、画面がいきなり切り替わるので
		// 強制させなければ何もしない
		if(!_Force && g_isLoading)
		{
			// Unless forced, requests made during a LoadUIPanel or LoadOverlaySync are ignored and
			// return null, so the loading screen does not switch abruptly mid-transition.
			return null;
		}

		Coroutine co_routine = null;

		if(g_cUISystemNowLoading == null)
		{
			return null;
		}

		// Tips are cleared on every call. A show request adds them back only when a tips kind is
		// waiting.
		g_cUISystemNowLoading.TipsOff();

		// 会話中のロード時BG必要なし
		if(_dispBG)
		{
			g_cUISystemNowLoading.ShowBG = true;
		}
		// ぐるぐるとTipsの表示
		else
		{
			// 会話中
			g_cUISystemNowLoading.ShowBG = false;
		}

		if(_Show)
		{
			// The returned Coroutine lets callers wait for the open or close animation to finish.
			co_routine = SetCoroutine(g_cUISystemNowLoading.OnOpenUI());

			// Consumes the waiting tips kind, so a later show without a new NextScene displays no
			// tips.
			if(g_DisplayTips != TipsType.NONE)
			{
				g_cUISystemNowLoading.DispTips(g_DisplayTips);
				g_DisplayTips = TipsType.NONE;
			}
		}
		else
		{
			co_routine = SetCoroutine(g_cUISystemNowLoading.OnCloseUI());
		}

		return co_routine;
	}

	/// <summary>
	/// ロード画面の表示
	/// </summary>
	/// <param name="_flag"></param>
	public static void NowLoading(bool _flag)
	{
		// Toggles the loading object's active state without running its open or close animation.
		if(g_cUISystemNowLoading == null)
		{
			return;
		}

		g_cUISystemNowLoading.gameObject.SetActive(_flag);
	}

	public static Coroutine ShowNowLoading()
	{
		// The Show/Hide pairs differ only in the background flag: NowLoading shows it,
		// NowConnecting hides it. None of them are forced, so they are ignored during a load.
		return CtrlNowLoading(true, true);
	}

	public static Coroutine HideNowLoading()
	{
		return CtrlNowLoading(false, true);
	}

	public static Coroutine ShowNowConnecting()
	{
		return CtrlNowLoading(true, false);
	}

	public static Coroutine HideNowConnecting()
	{
		return CtrlNowLoading(false, false);
	}

	
	//////////////////////////////////////////////////////////////////
	// Overlayの読み込み
	//////////////////////////////////////////////////////////////////
	public static Coroutine LoadOverlay(string _name, string _folder = "Overlay", System.Action<GameObject> _callback = null, bool _changeMask = false)
	{
		// Starts LoadOverlaySync on the singleton and returns at once, so callers yield on the
		// result to wait for the overlay to open.
		return SetCoroutine(LoadOverlaySync(_name, _folder, _callback, _changeMask));
	}

	public static IEnumerator LoadOverlaySync(string _name, string _folder = "Overlay", System.Action<GameObject> _callback = null, bool _changeMask = false)
	{
		GameObject  resource = null;

		ButtonMask(true);
		// Setting g_isLoading here makes later unforced CtrlNowLoading calls in this coroutine
		// return null until it is cleared near the end.
		g_isLoading = true;

		// With _changeMask, the fade-in and a forced loading screen run first, and both are undone
		// after the callback.
		if(_changeMask){
			if(GetGameObject("UISystemChangeMask") != null)
			{
				GetGameObject("UISystemChangeMask").SetActive(true);
				UISystemChangeMask.MaskOnStart();
				while(!UISystemChangeMask.IsFadeEnd)
				{
					yield return null;
				}
			}
			yield return CtrlNowLoading(true, true, true);
		}else{
			yield return CtrlNowLoading(false, false, false);
		}

		// 共通パックを待機
		bool connectingMask = false;
		// If the common resources are not loaded yet, the master data and the common bundle load
		// first under the connecting mask, because the overlay's asset references need CRHolder.
		if(!Instance.FinishLoading)
		{
			ConnectingMask(true);
			connectingMask = true;
			//マスター情報の読み込み
			yield return BootMenu.getMaster(null);

			yield return Instance.StartLoading();
		}

		yield return LoadAssetStart(_name, (Object loadobj) =>
		                            {
										resource = loadobj as GameObject;

		});

		if(connectingMask == true){
			ConnectingMask(false);
		}

		// 共通リソースの参照
		UIBase uibase = resource.GetComponent<UIBase>();
		if(uibase.CommonAssetsReference != null)
		{
			ReferenceChangeReqList.Add(uibase.CommonAssetsReference);
		}

		Vector3 resource_pos = resource.transform.localPosition;
		GameObject root = Instantiate(resource) as GameObject;
		// Tracked so CloseOverlay, DestroyOverlay and overLayCnt can reach it. SetOverlay does not
		// track what it creates.
		g_lObjectList.Add(root);

		GameObject dst = GameObject.Find (RootPath + _folder);
		root.name = root.name.Replace("(Clone)", string.Empty);
		root.transform.parent        = dst.transform;
		root.transform.localScale    = Vector3.one;
		root.transform.localPosition = resource_pos;
		BroadcastMarkAsChanged();

		// depth制御
		UIPanel panel = root.GetComponent<UIPanel>();
		if(panel != null)
		{
			// Each open overlay raises the depth by 3: index 0 gives 50, index 2 gives 56, and
			// index 13 or more is capped at 89.
			int depth = MinOverlayDepth + (g_PrevOverlayNameIndex*3);
			if(depth > MaxOverlayDepth)
			{
				depth = MaxOverlayDepth;
			}
			panel.depth = depth;
		}
		// Going past 10 overlays only logs a warning. The overlay still opens, and depths stay
		// capped at 89.
		if(++g_PrevOverlayNameIndex > MaxOverlayList)
		{
			Debug.LogWarning("Overlayの格納数が限界値をこえました。");
		}

		UIBase baseMenu = root.GetComponent<UIBase>();
		yield return SetCoroutine(baseMenu.OnOpenUI());
		BroadcastMarkAsChanged();
		
		// UIAnimationManager plays the overlay's animation after OnOpenUI has finished.
		UIAnimationManager.play(baseMenu);
	
		yield return null;
		
		// 読み込み後コールバックの実行
		if(_callback != null)
		{
			// The callback receives the instantiated overlay GameObject, after it has opened.
			_callback(root);
		}
		
		if(_changeMask)
		{
			// Starts hiding the loading screen, forced because g_isLoading is still true, and
			// waits for it after the fade-out.
			Coroutine NowLoadingCR = CtrlNowLoading(false, true, true);
			
			if(GetGameObject("UISystemChangeMask") != null)
			{
				GetGameObject("UISystemChangeMask").SetActive(true);
				UISystemChangeMask.MaskOffStart();
				while(!UISystemChangeMask.IsFadeEnd)
				{
					yield return null;
				}
			}
			yield return NowLoadingCR;
		}

		ButtonMask(false);

		// Puts the overlay mask one depth below the new overlay, so it blocks everything beneath
		// while the overlay stays clickable. For example, the first overlay at depth 50 gets the
		// mask at 49.
		ButtonOverlayMask(true, panel.depth - 1);

		g_isLoading = false;

		// Now that g_isLoading is false, this unforced call hides the loading screen without its
		// background.
		yield return CtrlNowLoading(false, false);
	}
		
	/// <summary>
	/// Instantiates a copy under the given folder, keeping the prefab's local position and a unit
	/// scale. No depth, tracking, registration or opening is done, so callers handle those.
	/// </summary>
	public static GameObject SetOverlay(GameObject _resource, string _folder = "Overlay")
	{
		
		Vector3 resource_pos = _resource.transform.localPosition;
		GameObject root = Instantiate(_resource) as GameObject;		
		GameObject dst = GameObject.Find (RootPath + _folder);
		root.name = root.name.Replace("(Clone)", string.Empty);
		root.transform.parent        = dst.transform;
		root.transform.localScale    = new Vector3(1.0f, 1.0f, 1.0f);
		root.transform.localPosition = resource_pos;
		
		return root;
	}
	
	//////////////////////////////////////////////////////////////////
	/// Overlay / UIHeader　/　UIFooternの削除
	//////////////////////////////////////////////////////////////////	
	public static void DestroyOverlay(string folder = "Overlay")
	{
		// Destroys every tracked overlay and empties the list. Untracked children of the Overlay
		// folder stay.
		foreach(GameObject obj in g_lObjectList){
			Destroy(obj);
		}
		g_lObjectList.Clear();
		// The depth index resets only when the folder argument is "Overlay", while the list is
		// cleared regardless.
		if(folder == "Overlay")
		{
			g_PrevOverlayNameIndex = 0;
		}
		ButtonOverlayMask(false);
		Resources.UnloadUnusedAssets();
	}
	
	public static void CloseOverlay(string folder = "Overlay")
	{
		// Closes only the most recent tracked overlay, and only while the index is above zero.
		if(g_PrevOverlayNameIndex > 0)
		{
			g_PrevOverlayNameIndex--;
			Destroy(g_lObjectList[g_lObjectList.Count-1]);
			g_lObjectList.RemoveAt(g_lObjectList.Count-1);
			
			
			// When overlays remain, the mask moves to 50 + (index-1)*2 - 1. For example, one
			// remaining overlay gives depth 49. With none left the mask is hidden.
			if(g_PrevOverlayNameIndex > 0)
			{
				// Panelが重なっている時は全面をカバーする必要がない
				ButtonOverlayMask(true, MinOverlayDepth + ((g_PrevOverlayNameIndex-1)*2) - 1);
			}
			else
			{
				ButtonOverlayMask(false);
			}
			
			Resources.UnloadUnusedAssets();
		}
	}
	
	public static void SetOverlayActive(string name, bool active)
	{
		// Keeps only the overlay with this name and destroys every other child of the Overlay
		// folder, whether tracked or not.
		GameObject parent = GameObject.Find("HUDRoot/HUDCamera/Overlay");
		if(parent == null)
		{
			return;
		}
		
		ButtonOverlayMask(false);
		foreach(Transform child in parent.transform)
		{
			GameObject obj = child.gameObject;
			if(obj.name == name)
			{
				obj.SetActive(active);
				ButtonOverlayMask(active);
				// The stack is treated as holding one overlay from here on, so the next
				// LoadOverlaySync gives depth 53.
				g_PrevOverlayNameIndex = 1;
			}
			else
			{
				// Destroy is deferred to the end of the frame in Unity, so the foreach over the
				// children is not disturbed.
				Destroy(obj);
				g_lObjectList.Remove(obj);
			}
		}
	}
	
	public static void MoveOverlayMask(float delta)
	{
		// Sets the mask's local position to (delta, 0, 0), replacing its earlier x, y and z.
		g_cUISystemOverlayMask.transform.localPosition = new Vector3(delta, 0.0f, 0.0f);
	}
	
	public static GameObject GetOverlay(string _name)
	{
		// Finds an overlay by name under the Overlay folder, whether or not it is tracked. It
		// returns null for inactive objects and names that do not exist.
		GameObject Obj = GameObject.Find(RootPath + "Overlay/" + _name );
		return Obj;
	}

	public static IEnumerator LoadHeader(string name)
	{
		// The header key comes from the screen's g_dUIList entry. If that header is already under
		// Menu, it is kept and nothing is loaded.
		string headername = g_dUIList[name].header;
		GameObject obj = GameObject.Find(RootPath + "Menu/" + g_dUIList[name].header);
		if(obj != null){
			yield break;
		}

		yield return LoadAssetStart(headername, (Object loadobj) =>
		                            {
										obj = loadobj as GameObject;	
		});
		// The old header is destroyed only after the new prefab has loaded, so a header stays on
		// screen while loading.
		DestroyHeader();
		// The header prefab must carry a HeaderBase, because its CommonAssetsReference is read
		// next.
		header = SetOverlay(obj, "Menu").GetComponent<HeaderBase>();
		
		// 共通アセットのポインタを参照、変更する
		if(header.CommonAssetsReference != null)
		{
			ReferenceChangeReqList.Add(header.CommonAssetsReference);
		}
		
		yield break;
	}
	
	public static void DestroyHeader()
	{
		// Destroy does not clear the field, but Unity's overloaded equality makes the destroyed
		// header compare as null afterwards.
		if(header == null){
			return;
		}
		Destroy(header.gameObject);	
	}
	
	public static IEnumerator LoadFooter(string name)
	{
		// Mirrors LoadHeader for the footer, and keeps an existing footer of the same name under
		// Menu.
		string footername = g_dUIList[name].footer;
		GameObject obj = GameObject.Find(RootPath + "Menu/" + footername);
		if(obj != null){
			yield break;
		}
		yield return LoadAssetStart(footername, (Object loadobj) =>
		                            {
										obj = loadobj as GameObject;	
		});

		DestroyFooter();
		footer = SetOverlay(obj, "Menu").GetComponent<FooterBase>();

		// 共通アセットのポインタを参照、変更する
		if(footer.CommonAssetsReference != null)
		{
			ReferenceChangeReqList.Add(footer.CommonAssetsReference);
		}
		yield break;
	}
	
	public static void DestroyFooter()
	{
		if(footer == null){
			return;
		}
		Destroy(footer.gameObject);	
	}
	
	public static void DrawLineScaled(Vector2 from, Vector2 to, Color color)
	{
		if(Camera.main == null)
		{
			return;
		}
		
		
		float pixelWidth  = Camera.main.pixelWidth;
		float pixelHeight = Camera.main.pixelHeight;
		
		float width_ratio = pixelWidth / (float)pixelHeight;
		
		float div_ratio = 1.0f;
		// A screen wider than 640:960 is limited by height, so pixelHeight / 960 sets the factor.
		// A narrower one is limited by width.
		if(width_ratio > ASPECT_RATIO)
		{
			div_ratio = pixelHeight / MAX_HEIGHT;
		}
		else
		{
			div_ratio = pixelWidth / MAX_WIDTH;
		}
		
		// 320 and 480 are the design-space centre, half of 640 and half of 960. Subtracting them
		// centres the point before it is scaled.
		from.x = (pixelWidth*0.5f) + ((from.x - 320.0f) * div_ratio);
		from.y = (pixelHeight*0.5f) + ((from.y - (480.0f)) * div_ratio);
		
		to.x = (pixelWidth*0.5f) + ((to.x - (320.0f)) * div_ratio);
		to.y = (pixelHeight*0.5f) + ((to.y-(480.0f)) * div_ratio);
		
		
		NORVIRIX.Shape2D.DrawLine(from, to, color);
	}
	
	public static void DrawTriangleScaled(Vector2 p1, Vector2 p2, Vector2 p3, Color color)
	{
		if(Camera.main == null)
		{
			return;
		}
		
		
		float pixelWidth  = Camera.main.pixelWidth;
		float pixelHeight = Camera.main.pixelHeight;
		
		float width_ratio = pixelWidth / (float)pixelHeight;
		
		float div_ratio = 1.0f;
		if(width_ratio > ASPECT_RATIO)
		{
			div_ratio = pixelHeight / MAX_HEIGHT;
		}
		else
		{
			div_ratio = pixelWidth / MAX_WIDTH;
		}
		
		p1.x = (pixelWidth*0.5f) + ((p1.x - 320.0f) * div_ratio);
		p1.y = (pixelHeight*0.5f) + ((p1.y - (480.0f)) * div_ratio);

		p2.x = (pixelWidth*0.5f) + ((p2.x - (320.0f)) * div_ratio);
		p2.y = (pixelHeight*0.5f) + ((p2.y-(480.0f)) * div_ratio);
		
		p3.x = (pixelWidth*0.5f) + ((p3.x-(320.0f)) * div_ratio);
		p3.y = (pixelHeight*0.5f) + ((p3.y-(480.0f)) * div_ratio);
		
		NORVIRIX.Shape2D.DrawTriangle(p1, p2, p3, color);
		
	}

	/// <summary>
	/// フッターの有効化・無効化
	/// </summary>
	/// <param name="flg">If set to <c>true</c> flg.</param>
	public static void FooterController(bool flg, FooterBase.FooterState s = FooterBase.FooterState.BackDelete)
	{
		// All footer wrappers do nothing when no footer exists or it has been destroyed. Unity's
		// bool conversion covers both cases.
		if (footer) 
			footer.isEnableFooterButton(flg, s);
	}

	/// <summary>
	/// 全フッターボタンクリック可能
	/// </summary>
	public static void footerAllEnable()
	{
		if (footer) 
		{
			footer.enableButtonAll();
			footer.fadeInFooter();
		}
	}
	
	/// <summary>
	/// ボタンのコールバックをセットする
	/// </summary>
	public static void SetButtonCallback(FooterBase.FooterButtonEnum _button, GameObject _obj, string _method)
	{
		if (footer) 
		{
			footer.SetButtonCallback(_button, _obj, _method);
		}
	}
	
	/// <summary>
	/// ボタンのコールバックを取り除く
	/// </summary>
	public static void ClearButtonCallback(FooterBase.FooterButtonEnum _button)
	{
		if (footer) 
		{
			footer.ClearButtonCallback(_button);
		}
	}
	
	/// <summary>
	/// ボタンのコールバックをすべて取り除く
	/// </summary>
	public static void ClearButtonCallback()
	{
		if (footer) 
		{
			footer.ClearButtonCallbackAll();
		}	
	}
	
	/// <summary>
	/// フッターの有効化、無効化
	/// </summary>
	public static void setEnableFotter(bool flg)
	{
		if (footer) 
       		footer.setEnableFotter(flg);
     }
     
     public static void BroadcastMarkAsChanged()
     {
     	// DontRequireReceiver lets the message pass objects without a MarkAsChanged method without
     	// logging errors.
     	Instance.HUDCamera.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
     }


	public static void ResetAndNextScene(string next)
	{
		GenieTextureManager.UnLoadAsset();
		AvatarPartsManager.ReqReleaseAllAssets();
		AssetBundleManager.Reset();

		// ゲーム中のメニュー戻るボタンならもどる！！
		StopCoroutineAll();
		// After StopCoroutineAll, any interrupted load may have left masks on, so each one is
		// switched off explicitly.
		ConnectingMask(false);
		ButtonMask(false);
		ButtonOverlayMask(false);
		DestroyHeader();
		DestroyFooter();
		DestroyOverlay();
		
		// Clears children of the Menu and Game folders found under a root named "Common", deferred
		// to the end of the frame.
		GameObject menu = GameObject.Find ("Common/" + RootPath + "Menu");
		
		if(menu)
		{
			foreach (Transform child in menu.transform)
			{
				Destroy(child.gameObject);
				Debug.Log("DESTORY:" + child.gameObject.name);
			}
		}
		
		GameObject game = GameObject.Find ("Common/" + RootPath + "Game");
		
		if(game)
		{
			foreach (Transform child in game.transform)
			{
				Destroy(child.gameObject);
				Debug.Log("DESTORY:" + child.gameObject.name);
			}
		}

		// Read before the scene name is reset below, so it still reflects whether the game screen
		// was active.
		bool isGame = g_CurrentSceneName == "GameMain";


		// Clears the history, the loading flag and the active-UI map so the next load starts from
		// a clean state.
		g_PrevSceneNameLists.Clear();
		g_PrevSceneName = null;
		g_isLoading = false;
		g_CurrentUI.Clear();
		g_CurrentSceneName = null;

		// From the game screen, control passes to GameManager.GoToMyMenu. Otherwise NextScene
		// loads `next` directly.
		if(isGame)
		{
			GameManager.GoToMyMenu(next);
		}
		else
		{
			NextScene(next);
		}
	}
}
