/*
 * Plays the genie level-up overlay as a coroutine: the flash appears first, and half a second
 * later the level-up text and black backdrop are shown. A click then closes the overlay, and
 * destroying the overlay clears the power-up menu's gauge animation flag.
 */
using UnityEngine;
using System.Collections;

// 精霊レベルアップ演出
public class GenieLevelUpOverlay : UIBase {

	// 「レベルアップの文字オブジェ」
	[SerializeField]
	GameObject levelUpObject;

	// 「フラッシュ」
	[SerializeField]
	GameObject levelUpFlash;

	[SerializeField]
	GameObject blackBG;

	// 初期化
	public override IEnumerator OnOpenUI() {
		
		base.OnOpenUI();
		Initialized = true;
		
		levelUpFlash.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		levelUpObject.SetActive(true);
		blackBG.SetActive(true);
		yield break;
	}
	
	// 文字が出て、開き終えたら（下を覆うマスクが上がる）タップで閉じる
	protected override void Update() {
		// Checking levelUpObject keeps clicks during the half-second flash from closing the
		// overlay.
		if(levelUpObject.activeSelf && UIManager.GetGameObject("UISystemOverlayMask").activeSelf && Input.GetMouseButtonDown(0)) {
			UIManager.CloseOverlay("Overlay");
		}
	}

	// クローズ時に呼ばれる
	public override IEnumerator OnCloseUI() {
		
		base.OnCloseUI();
		Initialized = false;
		
		yield break;
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // 精霊パワーアップ経験値ゲージアニメーション再生フラグをリセットする
        GeniePowerUpExecuteMenu.isPlayAnimationFlg = false;
    }
}
