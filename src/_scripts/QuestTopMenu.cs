/*
 * Runs the quest top menu screen. On open it sets the footer and back button, starts the home BGM,
 * asks the menu data model for event quests to show a badge when any event has type 8, then waits
 * for voice loading before playing a greeting voice. Update opens the quest tutorial at most once
 * after Initialized is set. Closing waits up to thirty seconds for voice loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestTopMenu : UIBase {

	[SerializeField] GameObject eventBadgeObj = null;

	/// <summary>
	/// Never reset on close, so the tutorial check runs once per component instance.
	/// </summary>
	private bool tutorialChecked = false;

	public override IEnumerator OnOpenUI() {
		base.OnOpenUI ();
		DefaultFooter.changeFooterButton(FooterBase.FooterButtonEnum.Dungeon);
		UIManager.SetButtonCallback (FooterBase.FooterButtonEnum.Back, gameObject, "OnClickedBackButton");

		SoundManager.PlayBGM(BgmNo.HOME, 0, 0f, 1f, 1f, 0f, 1f, 0f);
		// Set before the yields below, so Update can open the tutorial while event data and voices
		// are still loading.
		Initialized = true;

		// Stays false when no event has type 8, which hides the badge.
		bool isDuringEventFlag = false;
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetEventQuests(delegate(GetEventQuestsResponseParam res) {
			for(int i=0,iMax=res.events.Length;i<iMax;i++) {
				if(res.events[i].type == 8) {
					isDuringEventFlag = true;
					break;
				}
			}
		}));
		eventBadgeObj.SetActive(isDuringEventFlag);

		//最初に挨拶ボイスを再生
		yield return StartCoroutine (fadeTime ());

		float volume = SoundManager.GetCharaVoiceVolume (1001);
		SoundManager.PlayVoiceAssetBundleStringPath ("npcMenu", "fritz", "sys_00001_05.mp3", volume);
		if (SoundManager.GetVoiceIsPlay (0)) {
		}

	}

	IEnumerator fadeTime() {
		//コピー中は待機
		while(SoundManager.CopyNowLoading) {
			yield return null;
		}

		//通常ボイスを読み込む
		SoundManager.voiceDataSet = string.Empty;
		SoundManager.setStart (50);

		while (!SoundManager.LoadEnd()) {
			yield return null;
		}

	}

	public override IEnumerator OnCloseUI() {
		base.OnCloseUI ();
		Initialized = false;

		// At 60 fps the timeout is about 1800 frames, so closing stops waiting even if loading
		// never ends.
		float timer = 30f;
		while (!SoundManager.LoadEnd ()) {
			timer -= Time.deltaTime;
			if (timer < 0) {
				break;
			}
			yield return null;
		}
	}

	protected override void OnDestroy () {
		base.OnDestroy ();
	}

	protected override void Update () {
		if (Initialized && !tutorialChecked) {
			if (TutorialManager.IsFirst (TutorialKind.Quest)) {
				TutorialManager.OpenTutorialMenu (TutorialKind.Quest, false);
			}
			tutorialChecked = true;
		}
	}

	//メインクエスト
	public void OnClickMainQuest() {
		SoundManager.PlaySEWithSeNo (SeNo.Decide, 0, 1, false);
		UIManager.NextScene ("DungeonMenu", true, false, (menu) => DungeonMenuCallback (menu));
	}

	//サイドストーリー
	public void OnClickSubStoryMenu() {
		SoundManager.PlaySEWithSeNo (SeNo.Decide, 0, 1, false);
		UIManager.NextScene ("SubStoryListMenu", true, false, null);
	}

	//宝の地図
	public void OnClickTreasuremapMenu() {
		SoundManager.PlaySEWithSeNo (SeNo.Decide, 0, 1, false);
		UIManager.NextScene ("TreasuremapMenu", true, false, null);
	}

	//イベント
	public void OnClickEventListMenu() {
		SoundManager.PlaySEWithSeNo (SeNo.Decide, 0, 1, false);
		UIManager.NextScene ("EventListMenu", true, false, null);
	}

	private void DungeonMenuCallback(UIBase menu) {
	}

	private void OnClickedBackButton() {
		UIManager.PrevScene (1, true, null);
	}

	//チュートリアルボタン
	public void OnClickBillboard() {
		SoundManager.PlaySEWithSeNo (SeNo.Decide, 0, 1, false);
		TutorialManager.OpenTutorialMenu (TutorialKind.Quest, false);
	}
}
