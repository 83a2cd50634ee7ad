/*
 * Overlay shown while the game is paused. Both buttons clear the static pause flag and resume
 * through Pauser before closing the overlay. The retire button also ends the run through
 * GameManager.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// インゲームのポーズメニュー（オーバーレイ）
/// </summary>
public class PauseMenu : UIBase {

	/// <summary>ポーズ中か</summary>
	public static bool PauseFlug = false;

	public override IEnumerator OnOpenUI() {
		base.OnOpenUI();
		Initialized = true;
		yield break;
	}

	/// <summary>ゲームに戻る</summary>
	public void OnClickResumeButton() {
		SoundManager.PlaySEWithSeNo( SeNo.Decide, 0.0f, 1.0f, false );
		Resume();
		UIManager.CloseOverlay( "Overlay" );
	}

	/// <summary>リタイア</summary>
	public void OnClickRetireButton() {
		SoundManager.PlaySEWithSeNo( SeNo.Decide, 0.0f, 1.0f, false );
		// Resume runs before RetireGame, so the pause flag is already false when retiring.
		Resume();
		GameManager.RetireGame();
		UIManager.CloseOverlay( "Overlay" );
	}

	private void Resume() {
		PauseFlug = false;
		Pauser.Resume();
	}
}
