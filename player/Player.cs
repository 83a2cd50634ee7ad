// The Unity player's part: builds what the Boot scene holds, as the game's
// code finds it, and runs the player loop on typed commands.
//   Player.Boot()            the Boot scene: Common / HUDRoot (UIRoot, UIManager) / HUDCamera / {System,
//                            Menu, Overlay, Game}, the system panels UIManager.Start looks up under System,
//                            UIAnimationManager, the debug console, and the managers the code reaches
//                            through Instance.
//   Player.Execute(line)     runs one command; its output (and the exceptions the frames print) goes
//                            to standard output and is returned.
//   Player.Dump(path)        the active hierarchy under path (all roots when null) as text.
//   Player.Reset()           for tests: PlayerLoop.Reset() and the game's static fields as at start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Player
{
	static readonly Assembly game = typeof(UIManager).Assembly;

	// the panels UIManager.Start finds under HUDRoot/HUDCamera/System
	static readonly string[] systemPanels = { "UISystemMask", "UISystemDialog", "UISystemNowLoading", "UISystemOverlayMask", "UISystemChangeMask", "UISystemConnectingMask" };

	// the managers on their own objects (Awake sets the instance), with the children their Awake finds
	// (name:class:number of AudioSources the child's Awake takes)
	static readonly string[][] managers =
	{
		new string[] { "ModelManager" },
		new string[] { "AssetBundleManager" },
		new string[] { "SoundManager", "BGMChannelPrimary:BGMChannel:1", "BGMChannelSecondary:BGMChannel:1", "SEChannel:SEChannel:1", "VOICEChannel:VOICEChannel:6" },
		new string[] { "NetWorkManager" },
		new string[] { "EffectManager" },
		new string[] { "FactoryAssetManager" },
		new string[] { "MaterialManager" },
		new string[] { "RecipeManager" },
		new string[] { "AvatarPartsManager" },
		new string[] { "ActorManager" },
		new string[] { "GenieMasterManager" },
		new string[] { "EnemyParamManager" },
		new string[] { "TipsManager" },
		new string[] { "AttackDataManager" },
		new string[] { "GenieTextureManager" },
		new string[] { "TutorialManager" },
		new string[] { "Factory3DModelAssetManager" },
		new string[] { "InputManager" },
		new string[] { "GameManager" },
		new string[] { "QuestManager" },
		new string[] { "GeneratorManager" },
		new string[] { "WeaponManager" },
		new string[] { "StageManager" },
		new string[] { "AIManager" },
		new string[] { "LifeBarManager" },
		new string[] { "PurchaseManager" },
	};
	// their content is known: EffectManager's center is HUDCamera/Center; InputManager's cameras and
	// actor are set at run time (GameMain, the debug menu)
	static readonly List<string> plain = new List<string> { "EffectManager", "InputManager", "GameManager", "QuestManager", "GeneratorManager", "WeaponManager", "StageManager", "AIManager", "LifeBarManager" };

	static readonly List<GameObject> bootRoots = new List<GameObject>();

	public static bool Quitted { get; private set; }

	// ---- the Boot scene ----
	public static void Boot()
	{
		bootRoots.Clear();
		Quitted = false;
		// This is set before anything below is added, so a prefab made while Boot runs gets its
		// content too.
		Object.PrefabMade = PrefabContent;

		// the Common root (UIManager.ResetAndNextScene clears Common/HUDRoot/HUDCamera/Menu and Game)
		GameObject common = new GameObject("Common");
		bootRoots.Add(common);
		GameObject hudRoot = Child(common, "HUDRoot");
		UIRoot uiRoot = hudRoot.AddComponent<UIRoot>();
		GameObject hudCamera = Child(hudRoot, "HUDCamera");
		Camera cam = hudCamera.AddComponent<Camera>();
		// NGUI's UI camera is orthographic; the UIRoot keeps a unit a pixel, so half the UI's height
		cam.orthographic = true;
		// An activeHeight of 720, for example, gives an orthographic size of 360.
		cam.orthographicSize = uiRoot.activeHeight / 2f;
		hudCamera.AddComponent<UICamera>();
		hudCamera.tag = "MainCamera";	// the scene's main camera (Camera.main): the UI's, whose ray hits HomeMenu's tap targets in the UI
		GameObject center = Child(hudCamera, "Center");
		GameObject system = Child(hudCamera, "System");
		Child(hudCamera, "Menu");
		Child(hudCamera, "Overlay");
		Child(hudCamera, "Game");
		GameObject cam2d = Child(hudRoot, "Game2DCamera");
		Camera game2d = cam2d.AddComponent<Camera>();

		UIManager ui = hudRoot.AddComponent<UIManager>();
		ui.HUDCamera = cam;
		ui.game2DCamera = game2d;

		foreach (string name in systemPanels)
		{
			GameObject panel = Child(system, name);
			Object.MarkPlaceholder(panel);
			// The panel exists, marked placeholder, even when its class is absent; the check keeps
			// Add from reporting it as not in the build.
			if (game.GetType(name) != null) Add(panel, name);
		}
		// This runs after the panels exist and does nothing when the dialog has no UISystemDialog
		// component.
		WireDialogButtons(system.transform.Find("UISystemDialog"));
		AnimationSamples(Child(common, "UIAnimationManager"));
		DebugConsole(Child(hudCamera, "GX4DebugConsole"));

		foreach (string[] m in managers)
		{
			GameObject go = new GameObject(m[0]);
			bootRoots.Add(go);
			// Only the managers in plain keep their content; the others are marked placeholder.
			if (!plain.Contains(m[0])) Object.MarkPlaceholder(go);
			for (int i = 1; i < m.Length; i++)
			{
				// Each entry reads name:class:count, so "VOICEChannel:VOICEChannel:6" is a child
				// with six AudioSources. The sources go on before the class, whose Awake takes
				// them.
				string[] p = m[i].Split(':');
				GameObject ch = Child(go, p[0]);
				Object.MarkPlaceholder(ch);
				for (int n = int.Parse(p[2]); n > 0; n--) ch.AddComponent<AudioSource>();
				Add(ch, p[1]);
			}
			if (m[0] == "NetWorkManager")
			{
				// The PhotonView, with viewID 1, and PhotonViewManager go on before NetWorkManager
				// itself is added below.
				go.AddComponent<PhotonView>().viewID = 1;
				Add(go, "PhotonViewManager");
			}
			Component c = Add(go, m[0]);
			// This is set after Add, so the manager's Awake runs without it; c is null when the
			// class is absent.
			if (m[0] == "EffectManager" && c != null) SetField(c, "center", center.transform);
		}

		// the battle's camera (GameMain finds "GameCamera"; CameraManager moves its own object)
		GameObject gameCamera = new GameObject("GameCamera");
		bootRoots.Add(gameCamera);
		gameCamera.AddComponent<Camera>();
		Add(gameCamera, "CameraManager");
	}

	// UIAnimationManager with a TweenScale sample for each UIAnimationType the screens play (a pop from
	// smaller to full size); UIButtonAnimationType has no value, so it holds no button animation
	static void AnimationSamples(GameObject go)
	{
		// While the object is inactive, the manager's Awake waits; SetActive(true) at the end runs
		// it once aniDataArray is filled.
		go.SetActive(false);	// its Awake reads the samples
		UIAnimationManager manager = go.AddComponent<UIAnimationManager>();
		// AnimationData is a private nested class, hence NonPublic. Sample i pairs with the enum's
		// i-th value, each scaling from half size over 0.2 s.
		Type dataType = typeof(UIAnimationManager).GetNestedType("AnimationData", BindingFlags.NonPublic);
		Array types = Enum.GetValues(typeof(UIAnimationType));
		Array samples = Array.CreateInstance(dataType, types.Length);
		for (int i = 0; i < types.Length; i++)
		{
			TweenScale tween = Child(go, types.GetValue(i).ToString()).AddComponent<TweenScale>();
			tween.from = new Vector3(0.5f, 0.5f, 1f);
			tween.duration = 0.2f;
			object data = Activator.CreateInstance(dataType, true);
			SetField(data, "tween", tween);
			SetField(data, "type", types.GetValue(i));
			samples.SetValue(data, i);
		}
		SetField(manager, "aniDataArray", samples);
		go.SetActive(true);
	}

	// the debug console (its own Start hides it in a release build): the list and the input it finds
	// under TopRight, the input's return key submitting to it, and its frame rate label
	static void DebugConsole(GameObject go)
	{
		GameObject topRight = Child(go, "TopRight");
		GameObject list = Child(topRight, "List");
		list.AddComponent<UITextList>().textLabel = Child(list, "Label").AddComponent<UILabel>();
		UIInput input = Child(topRight, "Input").AddComponent<UIInput>();
		GX4DebugConsole console = go.AddComponent<GX4DebugConsole>();
		EventDelegate submit = new EventDelegate();
		submit.target = console;
		submit.methodName = "OnTypeSubmit";
		input.onSubmit.Add(submit);
		SetField(console, "FrameRateView", Child(go, "FrameRateView").AddComponent<UILabel>());
	}

	// ---- what some prefabs hold and their placeholder cannot guess ----
	// the class on each factory machine model (the loader asks for their base class first) and genie screen
	static readonly Dictionary<string, string> modelClasses = new Dictionary<string, string>
	{
		{ "Factory_Fty_Wheel_LVAnchor", "EtherMachineObject" },
		{ "Factory_Fty_Wheel_Dark_LVAnchor", "DarkEtherMachineObject" },
		{ "Factory_Fty_Bobbin_LVAnchor", "EtherTankObject" },
		{ "Factory_Fty_Bobbin_Dark_LVAnchor", "DarkEtherTankObject" },
		{ "Factory_Fty_MachineAnchor", "AvatarMachineObject" },
		{ "GenieLevelUpMenu", "GenieLevelUpOverlay" },
		{ "GenieLimitBreakMenu", "GenieLimitBreakOverlay" },
		{ "GenieAnimationMenu", "GeniePowerUpAnimationMenu" },
	};

	static void PrefabContent(GameObject prefab)
	{
		// TryGetValue sets cls to null on a miss, and the hidden-parts test after the chain relies
		// on that, so it holds only for the two overlays.
		string cls;
		// A name that is not an ActorName value gives NONE, which no actor branch takes; the name
		// test is case-sensitive.
		ActorName actor = Enum.IsDefined(typeof(ActorName), prefab.name) ? (ActorName)Enum.Parse(typeof(ActorName), prefab.name) : ActorName.NONE;
		// The chain is tested in order and the first match wins. The actor tests rest on
		// ActorName's order: players lie strictly between NONE and CLOVER. The bullet test comes
		// first, so a value at or above BULLET_MELEE is a bullet even when it is also at or above
		// PYOKOPYOKO.
		if (modelClasses.TryGetValue(prefab.name, out cls)) Add(prefab, cls);
		else if (prefab.name.StartsWith("Factory_FactoryStage")) Add(prefab, "FactoryObjectManager");
		else if (prefab.name == "ResultMenu") Add(((GameObject[])prefab.GetComponent("ResultMenu").GetType().GetField("resultMenus", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(prefab.GetComponent("ResultMenu")))[3], "FourthResult");	// its last page
		else if (prefab.name == "RecipeItemSelectMenu") SetField(prefab.GetComponent("RecipeItemSelectMenu"), "selectbutton", null);	// set at run time
		else if (actor > ActorName.NONE && actor < ActorName.CLOVER)
		{
			ActorContent(prefab, PlayerParts, null);
			prefab.tag = "Player";
		}
		else if (actor >= ActorName.BULLET_MELEE) ActorContent(prefab, prefab.name == "BULLET_ARROW" || prefab.name == "BULLET_GUN" ? RangedBulletParts : prefab.name == "BULLET_NEEDLE" ? StickBulletParts : BulletParts, null);	// an attack's hit: the bow's and gun's fly, the needle sticks
		else if (actor >= ActorName.PYOKOPYOKO)
		{
			// Resources.Load gives null when the asset is not there, and the enemy's AISettingData
			// fields then stay null.
			ActorContent(prefab, EnemyParts, Resources.Load<AISettingData>("AISettingData"));	// its shipped AI setting
			prefab.tag = "Enemy";
			prefab.GetComponent<ZALNETOR_Status>().useEnemyParamName = prefab.name;	// its EnemyParam asset
			prefab.GetComponent<ZALNETOR_Status>().Team = ZALNETOR_Status.TeamDef.Enemy;	// its attacks are the enemy's
		}
		// made once for the battle or an actor, these effects hold no particle system that would end them
		else if (prefab.name == "arrow") Object.MarkPlaceholder(prefab, false);
		else if (prefab.name == "lock_on")	// its two rings turn against each other
		{
			Object.MarkPlaceholder(prefab, false);
			Child(prefab, "ring0").AddComponent<MeshRenderer>();
			Child(prefab, "ring1").AddComponent<MeshRenderer>();
		}
		else if (prefab.name == "life_bar")	// the life bar: its gauge is its Animation's clip
		{
			Object.MarkPlaceholder(prefab, false);
			prefab.AddComponent<Animation>().clip = new AnimationClip();
			prefab.GetComponent<Animation>().clip.name = "LifeBar";
		}
		else if (prefab.name == "GameMain")	// the battle HUD: its parts (children no field names), hung on GameMain's corners
			foreach (string part in new string[] { "PlayerHpBar", "PlayerSpBar", "IngameCoinViewController", "IngameCommonDropNumViewController", "IngameRareDropNumViewController", "IngameGeniePointViewController", "ActorCombo", "IngameMajinButtonPositionController", "IngameCutIn", "IngameRadioChat", "IngameRadioChatButton", "IngameMultiPlayerNumViewController" })
			{
				GameObject hud = Child(prefab, part);
				Object.MarkPlaceholder(hud);
				Component c = Add(hud, part);
				foreach (string anchor in new string[] { "TopRightAnchorTransform", "TopLeftAnchorTransform", "BottomRightAnchorTransform", "BottomLeftAnchorTransform" })
					if (c.GetType().GetField(anchor, BindingFlags.Instance | BindingFlags.NonPublic) != null)
					{
						// The part's own child of that name is destroyed, and the field takes
						// GameMain's corner of the same name, so all parts share the four anchors.
						Object.DestroyImmediate(hud.transform.Find(anchor).gameObject);
						SetField(c, anchor, prefab.transform.Find(anchor));
					}
				// the combo's numbers fly in for a quarter second, each one digit
				foreach (IngameComboNumAnimator a in hud.GetComponentsInChildren<IngameComboNumAnimator>())
				{
					SetField(a, "FadeTime", 0.25f);
					GameObject view = a.transform.Find("MyNumViewController").gameObject;
					SetField(view.GetComponent<IngameComboNumViewController>(), "DigitSprite", new UISprite[] { Child(view, "DigitSprite0").AddComponent<UISprite>() });
				}
				// the three majin buttons, one a slot
				for (int i = 1; i <= 3 && part == "IngameMajinButtonPositionController"; i++) SetField(Add(hud.transform.Find("Button" + i).gameObject, "IngameMajinButton"), "SlotIndex", i - 1);
				// the co-op parts: the radio chat's button opens the chat beside it; the player count's join marks, one for each of 4 players
				if (part == "IngameRadioChatButton")
				{
					Object.DestroyImmediate(hud.transform.Find("RadioChat").gameObject);
					// IngameRadioChat comes before IngameRadioChatButton in the list, so it is
					// already under GameMain when this looks it up.
					SetField(c, "RadioChat", prefab.transform.Find("IngameRadioChat").GetComponent("IngameRadioChat"));
				}
				for (int i = 1; i <= 4 && part == "IngameMultiPlayerNumViewController"; i++) SetField(Add(hud.transform.Find("IngameCoopState" + i).gameObject, "IngameCoopState"), "TurnOnNum", i);
			}
		else if (prefab.name == "BootMenu") Add(prefab.transform.Find("rePayment").gameObject, "RePayment");	// the refund panel (its field rePayment)
		else if (prefab.name == "LoginBonusMenu") SetField(prefab.GetComponent("LoginBonusMenu"), "delTime", 3f);	// the calendar's effects (popup, title, stamp) run for 3 s before the detail opens
		// the tab sliders' tabs, named as the code tells them apart: a tap centres one and lists it (the event list's through EventListTab)
		else if (prefab.name == "EventListMenu")
		{
			Transform[] tabs = (Transform[])Get(prefab.GetComponent<EventListMenu>(), "tabSliderObject");
			string[] names = { "InSession", "Friend", "LimitedEvent" }, buttons = { "OnClickInSessionButton", "OnClickFriendListButton", "OnClickLimitedEventButton" };
			EventListTab lists = prefab.AddComponent<EventListTab>();
			for (int i = 0; i < names.Length; i++)
			{
				tabs[i].name = names[i];
				tabs[i].gameObject.AddComponent<EventListTabContent>();	// before the button: it centres the tab the button lists
				OnClick(tabs[i].gameObject, lists, buttons[i]);
			}
		}
		else if (prefab.name == "TreasuremapMenu")	// the middle one, which opening centres and then lists as my maps
			for (int i = 0; i < 3; i++)
			{
				Transform tab = ((Transform[])Get(prefab.GetComponent<TreasuremapMenu>(), "tabSliderObject"))[i];
				tab.name = new string[] { "Open", "MyMap", "Friend" }[i];
				tab.gameObject.AddComponent<TreasuremapTabContent>();
			}
		else if (prefab.name == "SubStoryListMenu")
			foreach (string name in new string[] { "Costume", "Expedition", "ImperialArmy" })
			{
				// The field is the tab's name with its first letter lower-cased, so "ImperialArmy"
				// reads imperialArmyObject.
				GameObject tab = (GameObject)Get(prefab.GetComponent<SubStoryListMenu>(), char.ToLower(name[0]) + name.Substring(1) + "Object");
				tab.name = name;
				tab.AddComponent<SubStoryTab>();
			}
		else if (prefab.name == "HomeMenu")	// the home's scene
		{
			// each character's board (HomeMenu moves it onto its character) holds first its tap target: a sprite with NGUI's collider of its size
			for (int i = 0; i < 10; i++)
			{
				// Each of _Folder's first ten children holds the sprite as its first child. The
				// collider is the sprite's width by height and flat, with z 0.
				UISprite button = ((GameObject)Get(prefab.GetComponent<HomeMenu>(), "_Folder")).transform.GetChild(i).GetChild(0).GetComponent<UISprite>();
				button.name = "folder" + i + "Button";
				button.gameObject.AddComponent<BoxCollider>().size = new Vector3(button.width, button.height, 0f);
			}
			// the home camera's zoom: a field of view of 60 (Unity's) at first and at most (HomeMenu sizes the boards by it)
			PinchSystem pinch = (PinchSystem)Get(prefab.GetComponent<HomeMenu>(), "_PinchSys");
			pinch.firstSize = pinch.max = 60f;
		}
		else if (prefab.name == "MENU_PLAYER") SetField(Add(prefab, "ActorMenuPlayer"), "_partsChange", Add(prefab, "ZALNETOR_PartsChange"));	// the menu actor dresses by its parts changer
		else if (prefab.name == "CloakMenu")	// its part buttons' template taps the menu's OnClickAvatarPartsButton
		{
			foreach (Component page in prefab.GetComponentsInChildren(game.GetType("ActorCloakEquipPage"), true))
				OnClick((GameObject)Get(page, "_EquipIconBase"), prefab.GetComponent<CloakMenu>(), "OnClickAvatarPartsButton");
			// its category tabs, one a category (the last two digits of its name, as OnClickCategoryTabButton reads it)
			GameObject[] tabs = (GameObject[])Get(Get(prefab.GetComponent<CloakMenu>(), "_CloakTab"), "_tabButtonArray");
			for (int i = 0; i < 7; i++)
			{
				// The names run from CategoryTab00 to CategoryTab06, whose last two digits give
				// the category; "CategoryTab03" is 3. The array must hold at least seven tabs.
				tabs[i].name = "CategoryTab0" + i;
				OnClick(tabs[i], prefab.GetComponent<CloakMenu>(), "OnClickCategoryTabButton");
			}
		}
		else if (prefab.name == "FactoryMenu")
		{
			// its icon templates (a child no field names) and one place where the mascot stands
			GameObject icons = Child(prefab, "FactoryIconManager");
			Object.MarkPlaceholder(icons);
			Add(icons, "FactoryIconManager");
			Component popota = prefab.GetComponentInChildren(game.GetType("FactoryPopota"), true);
			FieldInfo f = popota.GetType().GetField("popoPos", BindingFlags.Instance | BindingFlags.NonPublic);
			// This is a one-element array of popoPos's element type whose pos is the mascot's own
			// transform, so the mascot stands where it already is.
			Array places = Array.CreateInstance(f.FieldType.GetElementType(), 1);
			object place = Activator.CreateInstance(f.FieldType.GetElementType(), true);
			place.GetType().GetField("pos").SetValue(place, popota.transform);
			places.SetValue(place, 0);
			f.SetValue(popota, places);
		}
		// the genie level-up's and limit break's parts start hidden: their opening shows them one by one
		if (cls == "GenieLevelUpOverlay" || cls == "GenieLimitBreakOverlay")
			foreach (Transform part in prefab.transform) part.gameObject.SetActive(false);
	}

	// The battle's actors (their prefabs are blank in the bundles): the parts the battle code asks the
	// actor for, its bones, and each part's references to the others (and to the AI setting) pointing at
	// the root's (the prefab's wiring). The stage's ground holds the actor up; the physics stand-in has no
	// contact solver.
	public static readonly Type[] PlayerParts = { typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(PhotonView), typeof(ZALNETOR_Actor), typeof(ZALNETOR_Status), typeof(ZALNETOR_Move), typeof(ZALNETOR_Rolling), typeof(ZALNETOR_Attack), typeof(ZALNETOR_ChargeSkill), typeof(ZALNETOR_SpecialSkill), typeof(ZALNETOR_LockOn), typeof(ZALNETOR_Navigation), typeof(ZALNETOR_ActorMotion), typeof(ZALNETOR_Damager), typeof(ZALNETOR_PhotonPlayer), typeof(ZALNETOR_PartsChange), typeof(PlayerEmotionActor) };
	public static readonly Type[] EnemyParts = { typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(PhotonView), typeof(ZALNETOR_Actor), typeof(ZALNETOR_Status), typeof(ZALNETOR_Move), typeof(ZALNETOR_Rolling), typeof(ZALNETOR_Attack), typeof(ZALNETOR_SpecialSkillBase), typeof(ZALNETOR_LockOn), typeof(ZALNETOR_NavMove), typeof(ZALNETOR_Navigation), typeof(ZALNETOR_ActorMotion), typeof(ZALNETOR_Damager), typeof(ZALNETOR_AI), typeof(ZALNETOR_ComboAI), typeof(ZALNETOR_PhotonEnemy) };

	public static readonly Type[] BulletParts = { typeof(ZALNETOR_Actor), typeof(ZALNETOR_Status), typeof(ZALNETOR_BulletHit) };
	// a bullet that is not melee: the Damager reads its Rigidbody's velocity for the hit's direction
	public static readonly Type[] RangedBulletParts = { typeof(Rigidbody), typeof(ZALNETOR_Actor), typeof(ZALNETOR_Status), typeof(ZALNETOR_BulletHit), typeof(ZALNETOR_BulletMove) };
	public static readonly Type[] StickBulletParts = { typeof(Rigidbody), typeof(ZALNETOR_Actor), typeof(ZALNETOR_Status), typeof(ZALNETOR_StickBulletHit), typeof(ZALNETOR_StickBulletMove) };

	// a blank AI setting (the tests give it their enemies; the shipped asset stays as it is): one blank
	// combo and one blank (Sleep) mode
	public static AISettingData BlankAI()
	{
		AISettingData ai = ScriptableObject.CreateInstance<AISettingData>();
		ai.ActionSetting = Blank(new AIActionSetting());
		ai.ActionSetting.ComboSettings = new AIComboSetting[] { Blank(new AIComboSetting()) };
		ai.ModeSettings = new AIModeSetting[] { Blank(new AIModeSetting()) };
		return ai;
	}

	// a [Serializable] setting as Unity's deserializer leaves it: arrays empty, strings ""
	public static T Blank<T>(T o)
	{
		// Only null fields are filled, and only array and string ones; other reference fields stay
		// null. The fields are read from T, not from o's runtime type.
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
		{
			if (f.GetValue(o) != null) continue;
			if (f.FieldType.IsArray) f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			else if (f.FieldType == typeof(string)) f.SetValue(o, "");
		}
		return o;
	}

	public static void ActorContent(GameObject prefab, Type[] parts, AISettingData ai)
	{
		Object.MarkPlaceholder(prefab, false);	// its content is known
		foreach (Type t in parts) prefab.AddComponent(t);
		ZALNETOR_Actor actor = prefab.GetComponent<ZALNETOR_Actor>();
		// Each bone is an empty child named as the field; the field is set only when the actor's
		// class has it.
		foreach (string bone in new string[] { "Head", "RightHand", "LeftHand", "RightFoot", "LeftFoot" })
			SetField(actor, bone, Child(prefab, bone).transform);
		if (prefab.GetComponent<Rigidbody>() != null) prefab.GetComponent<Rigidbody>().useGravity = false;
		ZALNETOR_ActorMotionBase motion = prefab.GetComponent<ZALNETOR_ActorMotionBase>();
		// Bullets have no motion component and skip this; the others get a single animator, the
		// root's.
		if (motion != null) motion.MyAnimator = new Animator[] { prefab.GetComponent<Animator>() };
		// Each component's classes are read from its own type up through the game's bases with
		// DeclaredOnly, so every level's fields, private ones included, are seen once.
		foreach (Component c in prefab.GetComponents<Component>())
			for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					// An empty Component field takes the root's component of that type, which is
					// null when the root has none. A field already set is kept, and Transform
					// fields such as the bones are left alone.
					if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(Transform) && f.GetValue(c) == null)
						f.SetValue(c, prefab.GetComponent(f.FieldType));
					// Every AISettingData field takes ai even when it is null, as it is for
					// players and bullets.
					if (f.FieldType == typeof(AISettingData)) f.SetValue(c, ai);
				}
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static Component Add(GameObject go, string className)
	{
		Type t = game.GetType(className);
		if (t == null)
		{
			// A missing class is reported on the output and gives null.
			Console.WriteLine("Boot: class " + className + " is not in the build");
			return null;
		}
		return go.AddComponent(t);
	}

	static void SetField(object target, string name, object value)
	{
		FieldInfo f = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		// A missing field is passed over silently.
		if (f != null) f.SetValue(target, value);
	}

	static object Get(object target, string name)
	{
		// Unlike SetField, this throws when the field is missing.
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	// a button on go whose tap calls target's method (UIButton.onClick as the prefab wires it)
	static void OnClick(GameObject go, MonoBehaviour target, string method)
	{
		EventDelegate d = new EventDelegate();
		d.target = target;
		d.methodName = method;
		go.AddComponent<UIButton>().onClick.Add(d);
	}

	// The dialog's buttons call its OnClickButtonXXX (UIButton.onClick as the scene wires it).
	static void WireDialogButtons(Transform dialog)
	{
		if (dialog == null) return;
		// The component is looked up by name, so a build without the class leaves the buttons
		// unwired.
		MonoBehaviour target = dialog.gameObject.GetComponent("UISystemDialog") as MonoBehaviour;
		if (target == null) return;
		foreach (string b in new string[] { "ButtonOK", "ButtonYes", "ButtonNo", "ButtonLink" })
			OnClick(dialog.Find(b).gameObject, target, "OnClick" + b);
	}

	// ---- reset (tests) ----
	// The game keeps its state in static fields; a test starts from them as they were before the first
	// test ran: the first Reset runs every static constructor and keeps the values (collections and
	// arrays copied), the later ones put copies of them back.
	static List<KeyValuePair<FieldInfo, object>> statics;

	public static void Reset()
	{
		PlayerLoop.Reset();
		bootRoots.Clear();
		Quitted = false;
		// The first call only takes the snapshot, so it has to run before any test changes the
		// game's statics; every later call puts them back.
		if (statics == null) statics = SnapshotStatics();
		else foreach (KeyValuePair<FieldInfo, object> kv in statics) Restore(kv.Key, kv.Value);
	}

	static List<KeyValuePair<FieldInfo, object>> SnapshotStatics()
	{
		List<KeyValuePair<FieldInfo, object>> res = new List<KeyValuePair<FieldInfo, object>>();
		Type[] types;
		try { types = game.GetTypes(); }
		catch (ReflectionTypeLoadException e) { types = e.Types; }
		HashSet<Type> done = new HashSet<Type>();
		foreach (Type t in types)
		{
			// Each type is walked up through its base classes in the game's assembly; done keeps a
			// shared base from being run and recorded twice.
			for (Type b = t; b != null && b.Assembly == game; b = b.BaseType)
			{
				if (b.ContainsGenericParameters || !done.Add(b)) continue;
				// A class whose static constructor throws is left out of the snapshot altogether.
				try { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(b.TypeHandle); }
				catch (Exception) { continue; }
				foreach (FieldInfo f in b.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral) res.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
			}
		}
		return res;
	}

	static bool IsCollection(object v)
	{
		Type t = v.GetType();
		// A generic System.Collections.Generic type counts when it has a constructor taking
		// IEnumerable of its first type argument, as List<T> or Queue<T> do. A generic IDictionary
		// counts through the second test and is copied through its dictionary constructor.
		return t.IsGenericType && t.Namespace == "System.Collections.Generic" && v is IEnumerable && t.GetConstructor(new Type[] { typeof(IEnumerable<>).MakeGenericType(t.GetGenericArguments()[0]) }) != null
			|| v is IDictionary && t.IsGenericType;
	}

	static object Copy(object v)
	{
		// Copies are shallow: an array clone or a new collection holds the same element objects.
		if (v is Array) return ((Array)v).Clone();
		if (v != null && IsCollection(v)) return Activator.CreateInstance(v.GetType(), v);
		return v;
	}

	static void Restore(FieldInfo f, object saved)
	{
		try
		{
			// A field that is not readonly gets a fresh copy of the snapshot each time, so what a
			// test does to the restored collection never reaches the saved one.
			if (!f.IsInitOnly) { f.SetValue(null, Copy(saved)); return; }
			// A readonly field keeps its own object and is refilled in place. A same-length array
			// is copied element by element, a dictionary is cleared and re-added, and another
			// collection is cleared and refilled through Add or, for a queue, Enqueue. A readonly
			// array of another length, or any other readonly value, is left as it is.
			object cur = f.GetValue(null);
			if (cur is Array && saved is Array && ((Array)cur).Length == ((Array)saved).Length) Array.Copy((Array)saved, (Array)cur, ((Array)cur).Length);
			else if (cur is IDictionary && saved is IDictionary)
			{
				((IDictionary)cur).Clear();
				foreach (DictionaryEntry e in (IDictionary)saved) ((IDictionary)cur).Add(e.Key, e.Value);
			}
			else if (cur != null && saved != null && IsCollection(cur))
			{
				cur.GetType().GetMethod("Clear").Invoke(cur, null);
				MethodInfo add = cur.GetType().GetMethod("Add") ?? cur.GetType().GetMethod("Enqueue");
				foreach (object o in (IEnumerable)saved) add.Invoke(cur, new object[] { o });
			}
		}
		catch (Exception) { }
	}

	// ---- commands ----
	public static string Execute(string line)
	{
		StringWriter buf = new StringWriter();
		TextWriter old = Console.Out;
		// Output goes to both the console and buf. An exception from the command, a bad number
		// included, is printed while the tee is still in place, so it is returned too.
		Console.SetOut(new Tee(old, buf));
		try { Run(line); }
		catch (Exception e) { PlayerLoop.Print(e); }
		finally
		{
			// The output is flushed before the old writer comes back.
			Console.Out.Flush();
			Console.SetOut(old);
		}
		return buf.ToString();
	}

	static void Run(string line)
	{
		List<string> a = Split(line);
		// An empty line, or one starting with #, does nothing.
		if (a.Count == 0 || a[0].StartsWith("#")) return;
		switch (a[0])
		{
			case "wait":
				// A wait with no count runs one frame.
				PlayerLoop.Run(a.Count > 1 ? int.Parse(a[1]) : 1);
				break;
			case "open":
				if (Need(a, 2, "open NAME")) Open(a[1]);
				break;
			case "click":
				if (Need(a, 2, "click PATH")) Click(a[1]);
				break;
			case "call":
				if (Need(a, 3, "call PATH METHOD [ARG...]")) Call(a[1], a[2], a.GetRange(3, a.Count - 3));
				break;
			case "touch":
				if (!Need(a, 3, "touch X Y [N]")) break;
				// The input lasts N frames and N + 1 frames run, so "touch 10 20" runs 2.
				int tn = a.Count > 3 ? int.Parse(a[3]) : 1;
				Input.Touch(new Vector2(F(a[1]), F(a[2])), tn);
				PlayerLoop.Run(tn + 1);
				break;
			case "drag":
				if (!Need(a, 6, "drag X1 Y1 X2 Y2 N")) break;
				int dn = int.Parse(a[5]);
				Input.Drag(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])), dn);
				PlayerLoop.Run(dn + 1);
				break;
			case "key":
				if (!Need(a, 2, "key NAME [N]")) break;
				int kn = a.Count > 2 ? int.Parse(a[2]) : 1;
				Input.PressKey(a[1], kn);
				PlayerLoop.Run(kn + 1);
				break;
			case "dump":
				Console.Write(Dump(a.Count > 1 ? a[1] : null));
				break;
			case "quit":
				Quitted = true;
				break;
			default:
				Console.WriteLine("unknown command: " + a[0]);
				break;
		}
	}

	static bool Need(List<string> a, int count, string usage)
	{
		if (a.Count >= count) return true;
		Console.WriteLine("usage: " + usage);
		return false;
	}

	/// <summary>
	/// Invariant culture reads "1.5" the same under any system locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// words split on blanks; "double quotes" keep blanks in one word
	static List<string> Split(string line)
	{
		List<string> res = new List<string>();
		StringBuilder w = null;
		bool quoted = false;
		foreach (char ch in line.Trim())
		{
			// A quote starts a word even when nothing follows it, so "" gives an empty word.
			// Quotes inside a word only toggle, so a"b c" gives the word ab c. An unclosed quote
			// keeps blanks to the end of the line.
			if (ch == '"') { quoted = !quoted; if (w == null) w = new StringBuilder(); continue; }
			if (!quoted && char.IsWhiteSpace(ch))
			{
				if (w != null) res.Add(w.ToString());
				w = null;
				continue;
			}
			if (w == null) w = new StringBuilder();
			w.Append(ch);
		}
		if (w != null) res.Add(w.ToString());
		return res;
	}

	// as the game's debug menu opens a screen: an overlay with LoadOverlay, the others with NextScene
	static void Open(string name)
	{
		string folder = UIManager.GetLayerFolder(name);
		Console.WriteLine("open " + name + " (" + folder + ")");
		if (folder == "Overlay") UIManager.LoadOverlay(name);
		else UIManager.NextScene(name);
	}

	static void Click(string path)
	{
		GameObject go = Resolve(path);
		if (go == null) { Console.WriteLine("no object at " + path); return; }
		if (!UICamera.SimulateClick(go)) Console.WriteLine("the tap does not reach " + path);
	}

	static void Call(string path, string method, List<string> args)
	{
		GameObject go = Resolve(path);
		if (go == null) { Console.WriteLine("no object at " + path); return; }
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is Transform) continue;
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
			{
				// a non-public one of the game stands for the frames' or a touch's own call that the run can't
				// reach (BootMenu's GaugeCheck, stopped by the end-of-service date; HomeMenu's PlayHomeVoice)
				if (!m.IsPublic && m.DeclaringType.Assembly != game) continue;
				object[] values;
				// The first component and method whose name matches and whose arguments convert is
				// called; a match that throws ends the search.
				if (m.Name != method || m.IsGenericMethodDefinition || !Convert(m.GetParameters(), args, out values)) continue;
				object r;
				try { r = m.Invoke(m.IsStatic ? null : c, values); }
				catch (TargetInvocationException e) { PlayerLoop.Print(e.InnerException ?? e); return; }
				// An IEnumerator result runs as a coroutine on the component. Other results are
				// printed, except for void and YieldInstruction.
				if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
				else if (m.ReturnType != typeof(void) && !(r is YieldInstruction)) Console.WriteLine(c.GetType().Name + "." + method + " -> " + (r == null ? "null" : r.ToString()));
				return;
			}
		}
		// This is also printed when a method of that name exists but the arguments do not convert.
		Console.WriteLine("no method " + method + " taking " + args.Count + " argument(s) on " + path);
	}

	static bool Convert(ParameterInfo[] ps, List<string> args, out object[] values)
	{
		values = new object[ps.Length];
		// Missing trailing arguments take their defaults only when the parameters are optional,
		// and a surplus argument fails the match.
		if (args.Count > ps.Length) return false;
		for (int i = 0; i < ps.Length; i++)
		{
			if (i >= args.Count)
			{
				if (!ps[i].IsOptional) return false;
				values[i] = ps[i].DefaultValue;
				continue;
			}
			Type t = ps[i].ParameterType;
			try
			{
				if (t == typeof(string)) values[i] = args[i];
				else if (t.IsEnum) values[i] = Enum.Parse(t, args[i], true);
				else if (t == typeof(GameObject)) { values[i] = Resolve(args[i]); if (values[i] == null) return false; }	// an object by its path, as a button's wiring passes it
				else values[i] = System.Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
			}
			catch (Exception) { return false; }
		}
		return true;
	}

	// ---- objects by path (inactive ones too) ----
	static List<GameObject> Roots()
	{
		List<GameObject> roots = new List<GameObject>();
		// Boot's roots are listed first, in Boot's order, so an inactive one can still be reached;
		// a root moved under another object no longer counts.
		foreach (GameObject go in bootRoots)
			if (go != null && go.transform.parent == null) roots.Add(go);
		foreach (Object o in Object.FindObjectsOfType(typeof(Transform)))
		{
			GameObject root = ((Transform)o).root.gameObject;
			// Each root is listed once.
			if (!roots.Contains(root)) roots.Add(root);
		}
		return roots;
	}

	// a path from a root or, as GameObject.Find takes it, from an object under one (HUDRoot/... under Common)
	public static GameObject Resolve(string path)
	{
		// Leading and trailing slashes are dropped. The first pass starts at roots, the second at
		// any object, inactive ones included, so "HUDRoot/HUDCamera" is found under Common. The
		// first match in the roots' order wins.
		string[] parts = path.Trim('/').Split('/');
		List<GameObject> roots = Roots();
		foreach (GameObject root in roots)
		{
			Transform t = Follow(root.transform, parts);
			if (t != null) return t.gameObject;
		}
		foreach (GameObject root in roots)
			foreach (Transform start in root.GetComponentsInChildren<Transform>(true))
			{
				Transform t = Follow(start, parts);
				if (t != null) return t.gameObject;
			}
		return null;
	}

	static Transform Follow(Transform t, string[] parts)
	{
		if (t.name != parts[0]) return null;
		// The walk stops with null at the first missing child.
		for (int i = 1; i < parts.Length && t != null; i++) t = ChildNamed(t, parts[i]);
		return t;
	}

	// a child that is there (Transform.Find would invent one on a placeholder)
	static Transform ChildNamed(Transform t, string name)
	{
		// Only direct children are checked.
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).name == name) return t.GetChild(i);
		return null;
	}

	// ---- dump ----
	public static string Dump(string path)
	{
		StringBuilder sb = new StringBuilder();
		if (string.IsNullOrEmpty(path))
		{
			foreach (GameObject root in Roots())
				if (root.activeSelf) DumpTree(root, 0, sb);
		}
		else
		{
			GameObject go = Resolve(path);
			if (go == null) sb.Append("no object at " + path + "\n");
			else DumpTree(go, 0, sb);
		}
		return sb.ToString();
	}

	static void DumpTree(GameObject go, int depth, StringBuilder sb)
	{
		// Each object takes one line: two spaces of indent per level, its name, its components,
		// then its labels' texts with newlines escaped, as in Label [UILabel] "Hi".
		sb.Append(' ', depth * 2).Append(go.name).Append(" [");
		string labels = "";
		bool first = true;
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is Transform) continue;
			if (!first) sb.Append(", ");
			first = false;
			sb.Append(c.GetType().Name);
			UILabel label = c as UILabel;
			if (label != null) labels += " \"" + (label.text ?? "").Replace("\n", "\\n") + "\"";
		}
		sb.Append(']').Append(labels);
		// An inactive object is shown marked (inactive) and without children; children inactive
		// themselves are not shown.
		if (!go.activeInHierarchy) { sb.Append(" (inactive)\n"); return; }
		sb.Append('\n');
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject ch = go.transform.GetChild(i).gameObject;
			if (ch.activeSelf) DumpTree(ch, depth + 1, sb);
		}
	}

	// writes to two writers: the console and the command's output
	class Tee : TextWriter
	{
		readonly TextWriter a, b;
		public Tee(TextWriter a, TextWriter b) { this.a = a; this.b = b; }
		/// <summary>
		/// The encoding is only reported; each writer keeps its own.
		/// </summary>
		public override Encoding Encoding { get { return Encoding.UTF8; } }
		public override void Write(char value) { a.Write(value); b.Write(value); }
		public override void Write(string value) { a.Write(value); b.Write(value); }
		public override void Write(char[] buffer, int index, int count) { a.Write(buffer, index, count); b.Write(buffer, index, count); }
		public override void Flush() { a.Flush(); b.Flush(); }
	}
}
