/*
 * Static setters pick a story's line, speaker and command arrays and remember where to go
 * afterwards, and the menu then steps through them on each tap. NextLine runs two command slots
 * and then shows the next line or ends the story. RunSlot walks methodData from a shared index
 * until it reaches a separator or a wait. changeClassData or changeClassData2 must be called
 * before NewSetBackData, because they clear the back data. They must also be called while the
 * calling screen is still current, because they capture its scene name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ストーリー（アドベンチャーパート）再生画面
/// StoryXXXData の台詞をタップごとに1行ずつ、話者の名前つきで表示する。
/// 表示した行は BackLogMenu が strData / strNameData / countNun から読む。
///
/// methodData は「順番:命令:引数」の並び。台詞1行につき区切り2つ分の命令を実行してから表示する
/// （区切りは 14:待ち か -1:-1: の行）。命令は
///   10 左右のキャラ画像, 11 左右の表情, 16 左右のアイコン（null は非表示）,
///   1,2,4 キャラを表示 / 0,3,5,8 キャラを隠す（引数 0 は左, 1 は右）, 15 終了。
/// 12（名前）と 13（話者）は strNameData で足りるので使わない。
/// 終わったらサーバーの OpenStory で開いたものを StoryClearPopUp に渡し、開いた画面へ戻る
/// （チュートリアル中はチュートリアルの次へ）。
/// </summary>
public class AdventurePartMenu : UIBase
{
	private const int SlotPerLine = 2;			// 1行あたりの命令の区切り数

	public static string[] strData = new string[0];			// 台詞
	public static string[] strNameData = new string[0];		// 話者
	/// <summary>
	/// -1 means no line has been shown yet, and the back log button does nothing in that state.
	/// </summary>
	public static int countNun = -1;						// 表示中の行
	private static string[] methodData = new string[0];		// 演出命令

	private static int backType;							// 開いた画面の種類（-1 本編/チュートリアル, -2 難易度一覧, 0 サブストーリー）
	private static string returnScene = string.Empty;		// 終了後に戻る画面
	private static bool hasBackData = false;				// ダンジョン一覧へ戻すデータがあるか
	private static int backSectionNum;
	private static int backChapterNum;
	private static StorySectionData backStorySectionData;

	[SerializeField]
	private UILabel textLabel;			// 台詞
	[SerializeField]
	private UILabel nameLabel;			// 話者名
	[SerializeField]
	private GameObject namePlate;		// 話者名の枠
	[SerializeField]
	private UISprite leftChara;			// 左のキャラ
	[SerializeField]
	private UISprite rightChara;		// 右のキャラ
	[SerializeField]
	private UISprite leftFace;			// 左の表情
	[SerializeField]
	private UISprite rightFace;			// 右の表情
	[SerializeField]
	private UISprite leftIcon;			// 左のアイコン
	[SerializeField]
	private UISprite rightIcon;			// 右のアイコン

	private int methodIndex;			// 次に実行する methodData の位置
	private bool isEnd;

	/// <summary>
	/// 番号でストーリーを選ぶ（121 → Story121Data）
	/// </summary>
	public static void changeClassData(int storyNo)
	{
		switch (storyNo)
		{
		case 121:
			strData = Story121Data.strData;
			strNameData = Story121Data.strNameData;
			methodData = Story121Data.methodData;
			break;
		case 122:
			strData = Story122Data.strData;
			strNameData = Story122Data.strNameData;
			methodData = Story122Data.methodData;
			break;
		default:
			Debug.LogWarning(storyNo + "のデータはまだ登録されていません。");
			strData = new string[0];
			strNameData = new string[0];
			methodData = new string[0];
			break;
		}
		// Resets the return state, so NewSetBackData and any back type must be set after this
		// call.
		countNun = -1;
		backType = 0;
		hasBackData = false;
		returnScene = UIManager.GetCurentSceneName();
	}

	/// <summary>
	/// シナリオID（シナリオマスター）でストーリーを選ぶ
	/// 章・話・節から番号を作る（1章2話1節 → 121、話は section % 1000）
	/// </summary>
	public static void changeClassData2(int scenarioID, int _backType)
	{
		MstScenario scenario = ModelManager.MasterDataModel.GetMstScenario(scenarioID);
		int storyNo = 0;
		if (scenario != null)
		{
			// For chapter 1, section 1002 and subsection 1 this gives 100 + 20 + 1 = 121. An
			// unknown scenario keeps 0 and falls into the empty default case.
			storyNo = scenario.chapter * 100 + (scenario.section % 1000) * 10 + scenario.subsection;
		}
		changeClassData(storyNo);
		// Set after changeClassData, because that call resets backType to 0.
		backType = _backType;
	}

	/// <summary>
	/// 終了後にダンジョン一覧を元の節で開き直すためのデータ
	/// </summary>
	public static void NewSetBackData(int sectionNum, int chapterNum, StorySectionData storySectionData)
	{
		hasBackData = true;
		backSectionNum = sectionNum;
		backChapterNum = chapterNum;
		backStorySectionData = storySectionData;
	}

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		Initialized = true;

		// Resetting here lets the story start again from its first line and first command each
		// time the menu opens.
		countNun = -1;
		methodIndex = 0;
		isEnd = false;
		leftChara.gameObject.SetActive(false);
		rightChara.gameObject.SetActive(false);
		leftIcon.gameObject.SetActive(false);
		rightIcon.gameObject.SetActive(false);
		// Shows the first line at once; an empty story ends right here.
		NextLine();
		yield break;
	}

	/// <summary>
	/// 画面タップで次の行へ
	/// </summary>
	void OnClick()
	{
		// Taps are ignored after the end and while any overlay, such as the back log, is open.
		if (isEnd || UIManager.overLayCnt > 0)
		{
			return;
		}
		NextLine();
	}

	/// <summary>
	/// バックログボタン
	/// </summary>
	public void OnClickedBackLogButton()
	{
		if (countNun < 0)
		{
			return;
		}
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		UIManager.LoadOverlay("BackLogMenu", "Overlay");
	}

	// 次の行の命令を実行して表示する
	void NextLine()
	{
		bool end = false;
		// Both slots run, even if the first one already reached the end command.
		for (int i = 0; i < SlotPerLine; i++)
		{
			if (RunSlot())
			{
				end = true;
			}
		}
		// With countNun 4 and five lines, 4 + 1 >= 5, so the story ends instead of reading past
		// the array; an empty story ends on the first call.
		if (end || countNun + 1 >= strData.Length)
		{
			EndStory();
			return;
		}

		countNun++;
		textLabel.text = strData[countNun];
		// A missing or empty speaker hides the name plate.
		string speaker = (countNun < strNameData.Length) ? strNameData[countNun] : string.Empty;
		nameLabel.text = speaker;
		namePlate.SetActive(speaker != string.Empty);
	}

	// 区切りまでの命令を実行する。終了命令があれば true
	bool RunSlot()
	{
		bool end = false;
		while (methodIndex < methodData.Length)
		{
			string[] method = methodData[methodIndex].Split(':');
			// The index moves past the entry before any check, so a separator entry is used up and
			// the next slot starts after it.
			methodIndex++;
			// An order of -1, or an entry with fewer than three colon-separated parts, ends the
			// slot.
			if (method[0] == "-1" || method.Length < 3)
			{
				break;
			}
			string[] commands = method[1].Split(',');
			string[] args = method[2].Split(',');
			bool wait = false;
			for (int i = 0; i < commands.Length; i++)
			{
				// A command that is not a number throws a FormatException here; numbers without a
				// case below are ignored.
				int command = int.Parse(commands[i]);
				switch (command)
				{
				case 10:
					leftChara.spriteName = args[0];
					rightChara.spriteName = args[1];
					break;
				case 11:
					SetSprite(leftFace, args[0]);
					SetSprite(rightFace, args[1]);
					break;
				case 16:
					SetSprite(leftIcon, args[0]);
					SetSprite(rightIcon, args[1]);
					break;
				case 1:
				case 2:
				case 4:
					// Show and hide read the argument at the same position as the command. For
					// commands 2,8 with arguments 0,1, command 2 shows the left character and
					// command 8 hides the right one.
					GetChara(args[i]).gameObject.SetActive(true);
					break;
				case 0:
				case 3:
				case 5:
				case 8:
					GetChara(args[i]).gameObject.SetActive(false);
					break;
				case 14:
					// A wait stops the slot only after every command in this entry has run.
					wait = true;
					break;
				case 15:
					// The end command does not stop reading; the slot still runs until a separator
					// or a wait.
					end = true;
					break;
				}
			}
			if (wait)
			{
				break;
			}
		}
		return end;
	}

	// 引数 0 は左, 1 は右
	UISprite GetChara(string side)
	{
		// Any value other than "0" selects the right side.
		return (side == "0") ? leftChara : rightChara;
	}

	// null なら隠す
	void SetSprite(UISprite sprite, string spriteName)
	{
		// The literal text null or an empty name hides the sprite; any other name is set and the
		// sprite is shown.
		if (spriteName == "null" || spriteName == string.Empty)
		{
			sprite.gameObject.SetActive(false);
			return;
		}
		sprite.spriteName = spriteName;
		sprite.gameObject.SetActive(true);
	}

	// 開いた画面へ戻る
	void EndStory()
	{
		isEnd = true;
		// Only the tutorial flow without back data skips the server request and goes straight to
		// the next tutorial step.
		if (backType == -1 && !hasBackData && TutorialManager.IsTutorial)
		{
			TutorialManager.NextScene();
			return;
		}
		StartCoroutine(OpenStory());
	}

	// 読み終えたストーリーで開いたもの（サーバーの OpenStory）を StoryClearPopUp に渡して戻る
	IEnumerator OpenStory()
	{
		List<UserQuestParam> quests = new List<UserQuestParam>();
		List<UserScenarioParam> scenarios = new List<UserScenarioParam>();
		// The connecting mask covers the request and is removed after the response callback has
		// run.
		UIManager.ConnectingMask(true);
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.OpenStory((OpenStoryResponseParam res) =>
		{
			if (res.open_quests != null) quests.AddRange(res.open_quests);
			if (res.open_scenarios != null) scenarios.AddRange(res.open_scenarios);
		}));
		UIManager.ConnectingMask(false);
		// Newly opened quests or scenarios are handed to StoryClearPopUp and flagged, so the popup
		// can be shown after the scene change.
		if (quests.Count + scenarios.Count > 0)
		{
			StoryClearPopUp.isOpenSubStory = true;
			StoryClearPopUp.GetSubScenarioData(quests, scenarios);
		}

		if (hasBackData)
		{
			// ダンジョン一覧は開くときに StoryClearPopUp を出す
			DungeonListMenu.NewInitializeMenu(backSectionNum, backChapterNum);
			DungeonListMenu.GetStorySectionData(backStorySectionData);
			// Returns to the captured scene with the dungeon list already set to the saved section
			// and chapter.
			UIManager.NextScene(returnScene);
			yield break;
		}
		// Without a captured scene the home menu is used. Once the target scene loads, the popup
		// overlay opens if the flag is set.
		UIManager.NextScene(returnScene != string.Empty ? returnScene : "HomeMenu", true, false, (menu) =>
		{
			if (StoryClearPopUp.isOpenSubStory)
			{
				UIManager.LoadOverlay("StoryClearPopUp", "Overlay", null, false);
			}
		});
	}
}
