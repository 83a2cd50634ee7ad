/*
 * Plays the genie limit-break overlay: the pop-out text effect runs alone for two seconds, then
 * the background and limit-break text are shown. A click closes the overlay only once that text
 * and the system overlay mask are both active, so taps during the opening effect are ignored.
 */
using UnityEngine;
using System.Collections;

// 精霊限界突破演出
public class GenieLimitBreakOverlay : UIBase {

	// 「限界突破の文字オブジェ」
	[SerializeField]
	GameObject limitBreakObject;

	// 「限界突破の飛び出るテキストのエフェクト」
	[SerializeField]
	GameObject limitBreakEffect;
		
	// 背景
	[SerializeField]
	GameObject limitBreakBG;

	// 初期化
	public override IEnumerator OnOpenUI() {
		
		base.OnOpenUI();
		Initialized = true;
		
		// 最初のエフェクトが終わるまで2秒待つ
		limitBreakEffect.SetActive(true);
		yield return new WaitForSeconds(2.0f);
		
		// 背景を出して、テキストを動かす
		limitBreakBG.SetActive(true);
		
		limitBreakObject.SetActive(true);

		yield break;
	}
	
	// 文字が出て、開き終えたら（下を覆うマスクが上がる）タップで閉じる
	protected override void Update() {
		if(limitBreakObject.activeSelf && UIManager.GetGameObject("UISystemOverlayMask").activeSelf && Input.GetMouseButtonDown(0)) {
			UIManager.CloseOverlay("Overlay");
		}
	}

	// クローズ時に呼ばれる
	public override IEnumerator OnCloseUI() {
		
		base.OnCloseUI();
		Initialized = false;
		
		yield break;
	}
}
