/*
 * Runs the scripted tutorial sequence and the per-feature tutorial prompts. For the script,
 * NextScene looks up localProgress in TutorialSequecenDataDic, opens the listed scene, reports
 * progress through DoTutorialAPI and moves localProgress on. Feature tutorials start in
 * OpenTutorialMenu, which either loads the TutorialMenu overlay directly or first asks with a
 * popup. Update, on the singleton instance, polls the popup and the overlay and then records the
 * kind as a seen bit in Config.tutorialState. All of this state is static, and Initialize seeds
 * localProgress from user data.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : SingletonBehaviourBase<TutorialManager>
{
	/// <summary>
	/// The 14 entries form one chain from Start to End: each key equals the previous entry's
	/// nextProgress. Each entry maps the progress reached to the scene to open next.
	/// </summary>
	private static Dictionary<TutorialProgress, TutorialSequenceData> TutorialSequecenDataDic = new Dictionary<TutorialProgress, TutorialSequenceData>()
	{
		{ TutorialProgress.Start,			new TutorialSequenceData(TutorialProgress.Adv_1_0_1_End,	"AdventurePartMenu",	10100001) },
		{ TutorialProgress.Adv_1_0_1_End,	new TutorialSequenceData(TutorialProgress.Adv_1_0_2_End,	"AdventurePartMenu",	10100002) },
		{ TutorialProgress.Adv_1_0_2_End,	new TutorialSequenceData(TutorialProgress.Adv_1_0_3_End,	"AdventurePartMenu",	10100003) },
		{ TutorialProgress.Adv_1_0_3_End,	new TutorialSequenceData(TutorialProgress.Adv_1_1_1_End,	"AdventurePartMenu",	10100101) },
		{ TutorialProgress.Adv_1_1_1_End,	new TutorialSequenceData(TutorialProgress.Cloak_End,		"CloakMenu",			-1) },
		{ TutorialProgress.Cloak_End,		new TutorialSequenceData(TutorialProgress.Adv_1_1_2_End,	"AdventurePartMenu",	10100102) },
		{ TutorialProgress.Adv_1_1_2_End,	new TutorialSequenceData(TutorialProgress.InGame_1_End,		"GameMain",				10100101) },
		{ TutorialProgress.InGame_1_End,	new TutorialSequenceData(TutorialProgress.Adv_1_1_3_End,	"AdventurePartMenu",	10100103) },
		{ TutorialProgress.Adv_1_1_3_End,	new TutorialSequenceData(TutorialProgress.Gacha_1_End,		"GachaAnimationMenu",	-1) },
		{ TutorialProgress.Gacha_1_End,		new TutorialSequenceData(TutorialProgress.Gacha_2_End,		"GachaTopMenu",			-1) },
		{ TutorialProgress.Gacha_2_End,		new TutorialSequenceData(TutorialProgress.Adv_1_1_4_End,	"AdventurePartMenu",	10100104) },
		{ TutorialProgress.Adv_1_1_4_End,	new TutorialSequenceData(TutorialProgress.InGame_2_End,		"GameMain",				10100102) },
		{ TutorialProgress.InGame_2_End,	new TutorialSequenceData(TutorialProgress.Adv_1_1_5_End,	"AdventurePartMenu",	10100105) },
		{ TutorialProgress.Adv_1_1_5_End,	new TutorialSequenceData(TutorialProgress.End,				"HomeMenu",				-1) },
	};

	/// <summary>
	/// 会話以外のチュートリアル開始時に出す選択肢
	/// </summary>
	private static readonly string[] TutorialConfirmMessage = new string[]
	{
		"基本の戦い方を\n確認しますか？",
		"魔神の使い方を\n確認しますか？",
		"乱入禁止エリアについて\n確認しますか？",
		"フィーバータイムについて\n確認しますか？",
		"クロークのチュートリアルを\n聞きますか？",
		"召喚のチュートリアルを\n聞きますか？",
		"工房のチュートリアルを\n聞きますか？",
		"宝の地図のチュートリアルを\n聞きますか？",
		"魔神装備のチュートリアルを\n聞きますか？",
		"魔神強化のチュートリアルを\n聞きますか？",
		"ホームの使い方を\n確認しますか？",
	};

	private static TutorialProgress localProgress = TutorialProgress.Start;
	private static TutorialKind tutorialKind;
	private static Mode nowMode = Mode.None;
	private static bool isOpening = false;
	private static bool tutorialMenuOpening = false;

	public static bool IsOpening{get{return isOpening;}}

	public static void Initialize()
	{
		// Casts the stored number straight to TutorialProgress, so the stored value must follow
		// the enum's numbering. Until this runs, localProgress stays at Start and IsTutorial is
		// true.
		localProgress = (TutorialProgress)ModelManager.UserDataModel.uParam.tutorial_progress;
	}

	void Start () {
	}

	void Update()
	{
		// Poll-based state machine. It only advances while a TutorialManager instance is active,
		// even though the state it reads is static.
		switch(nowMode)
		{
		case Mode.Confirm:
			// Any result other than CHECK_YES counts as declining, which still sets the kind's
			// seen bit.
			if(!PopupUtitlity.IsOpening)
			{
				if(PopupUtitlity.Result == PopupMessageResult.CHECK_YES)
				{
					// Set before the overlay load, so the Tutorial case keeps waiting even if
					// LoadCallback has not run yet.
					tutorialMenuOpening = true;
					UIManager.LoadOverlay("TutorialMenu","Overlay",LoadCallback);
					nowMode = Mode.Tutorial;

					// チュートリアル視聴先の登録
					ModelManager.UserDataModel.LogPlayTutorial(tutorialKind,false);
				}
				else
				{
					// 確認選択
					Config.tutorialState |= (0x01 << ((int)tutorialKind % 32));
					Config.SaveConfig();
					isOpening = false;
					nowMode = Mode.None;

					// チュートリアル視聴先の登録
					ModelManager.UserDataModel.LogPlayTutorial(tutorialKind,true);
				}
			}
			break;
		case Mode.Tutorial:
			if(!tutorialMenuOpening)
			{
				// Reached only after DestroyCallback has cleared tutorialMenuOpening, that is,
				// once the overlay is gone. The bit index is the kind modulo 32, so kind 3 sets
				// 0x08.
				Config.tutorialState |= (0x01 << ((int)tutorialKind % 32));
				Config.SaveConfig();
				isOpening = false;
				nowMode = Mode.None;
			}
			break;
		case Mode.Purpose:
			// This mode only waits for the popup to close and sets no seen bit.
			if(!PopupUtitlity.IsOpening)
			{
				isOpening = false;
				nowMode = Mode.None;
			}
			break;
		}
	}

	public static bool IsFirst(TutorialKind kind)
	{
		// C# masks an int shift count to its low five bits, so this matches the % 32 used by the
		// setters.
		if((Config.tutorialState & (0x01 << ((int)kind))) == 0)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Unless the kind is InGameArea or InGameFever, the kind's value indexes the eleven
	/// TutorialConfirmMessage entries, so it must be between 0 and 10.
	/// </summary>
	public static void OpenTutorialMenu(TutorialKind _kind, bool _dispPurpose = false)
	{
		// A call made while another tutorial or popup is in progress is dropped, not queued.
		if(nowMode != Mode.None)
			return;

		isOpening = true;
		tutorialKind = _kind;
		TutorialMenu.OpenTutorialKind = _kind;
		TutorialMenu.DispPurpose = _dispPurpose;
		if(_kind == TutorialKind.InGameArea || _kind == TutorialKind.InGameFever)
		{
			tutorialMenuOpening = true;
			UIManager.LoadOverlay("TutorialMenu","Overlay",LoadCallback);
			nowMode = Mode.Tutorial;
		}
		else
		{
			// 確認として選択肢を出す
			PopupUtitlity.OpenPopupSelect(TutorialConfirmMessage[(int)_kind]);
			nowMode = Mode.Confirm;
		}
	}

	static void LoadCallback(GameObject obj)
	{
		// Expects a TutorialMenu component on the loaded overlay; its destroy callback is what
		// ends the Tutorial mode in Update.
		obj.GetComponent<TutorialMenu>().SetDestroyCallback(DestroyCallback);
	}
	static void DestroyCallback()
	{
		tutorialMenuOpening = false;
	}

	public static bool IsTutorial
	{
		get{
			// Relies on End being declared after every other TutorialProgress step.
			return (localProgress < TutorialProgress.End);
		}
	}

	public static bool IsFirstInGame
	{
		get{
			return (IsTutorial && (localProgress <= TutorialProgress.InGame_1_End));
		}
	}

	public static bool IsSecondInGame
	{
		get{
			// If the enum follows the chain's order, this covers Adv_1_1_4_End and InGame_2_End.
			return (IsTutorial && (localProgress >  TutorialProgress.Gacha_2_End	&& localProgress <= TutorialProgress.InGame_2_End));
		}
	}


	
	public static void NextScene()
	{
		TutorialSequenceData targetData;
		// Progress values without an entry, End included, make this call do nothing.
		if(TutorialSequecenDataDic.TryGetValue(localProgress,out targetData))
		{
			// Only the adventure and in-game branches read scenarioID; every entry that carries -1
			// opens a scene that ignores it.
			if(targetData.sceneName == "AdventurePartMenu")
			{
				AdventurePartMenu.changeClassData2(targetData.scenarioID, -1);
				UIManager.NextScene(targetData.sceneName);
			}
			else if(targetData.sceneName == "GameMain")
			{
				// At Adv_1_1_2_End this passes 10100101, and progress then moves on to
				// InGame_1_End.
				GameManager.Initialize(targetData.scenarioID,ActorName.LILY,false,string.Empty);
				UIManager.NextScene(targetData.sceneName);
			}
			else if(targetData.sceneName == "GachaAnimationMenu")
			{
				// Once the gacha screen has loaded, sets it up as a single pull showing the LILY
				// majin from master data, with IsOverflow set to false.
				UIManager.NextScene(targetData.sceneName, true, false, (UIBase uiBase)=>{
					MstMajin[] majinArray = new MstMajin[1];
					majinArray[0] = MasterDataModel.Instance.GetMstMajin((int)ActorName.LILY);
					uiBase.GetComponent<GachaAnimationMenu>().setMajinData(majinArray[0], majinArray);
					uiBase.GetComponent<GachaAnimationMenu>().gachaMode = GachaCheckMenu.LayoutMode.SINGLE_GACHA;
					uiBase.GetComponent<GachaAnimationMenu>().IsOverflow = false;
				});
			}
			else
			{
				UIManager.NextScene(targetData.sceneName);
			}

			// Reports the step just finished, except on the last step, where End itself is sent.
			// At Adv_1_1_5_End the server gets End; at Adv_1_0_1_End it gets Adv_1_0_1_End.
			if(targetData.nextProgress == TutorialProgress.End)
			{
				DoTutorialAPI((int)targetData.nextProgress);
			}
			else
			{
				DoTutorialAPI((int)localProgress);
			}
			// Advanced locally right away, without waiting for DoTutorialCallback, so a second
			// NextScene call moves to the following step.
			localProgress = targetData.nextProgress;
		}
	}

	public static void DoTutorialAPI(int progress)
	{
		// Needs the singleton Instance to host the coroutine.
		Instance.StartCoroutine(MenuDataModel.Instance.DoTutorial(progress, DoTutorialCallback));
	}

	public static void DoTutorialCallback(DoTutotialResponseParam param)
	{
		// Writes the returned progress into user data only; localProgress keeps the value
		// NextScene gave it.
		ModelManager.UserDataModel.uParam.tutorial_progress = param.tutorial_progress;
	}

	public static void Reset()
	{
		// Clears every seen bit but leaves localProgress and the stored tutorial progress
		// unchanged.
		Config.tutorialState = 0;
		Config.SaveConfig();
	}
	// 開発者コマンド
	public static void SetAllFlag()
	{
		// Sets the bits for kinds 0 to Max-1, wrapped modulo 32 like the other setters.
		for(int index = 0 ; index < (int)TutorialKind.Max ; index++)
		{
			Config.tutorialState |= (0x01 << (index % 32));
		}
		Config.SaveConfig();
	}


	
	private enum Mode
	{
		None,
		Confirm,
		Tutorial,
		Purpose
	}

	private class TutorialSequenceData
	{
		public TutorialProgress nextProgress;
		public string sceneName;
		public int scenarioID;

		public TutorialSequenceData(TutorialProgress _next, string _scene,int _scenario)
		{
			nextProgress = _next;
			sceneName = _scene;
			scenarioID = _scenario;
		}
	}



}
