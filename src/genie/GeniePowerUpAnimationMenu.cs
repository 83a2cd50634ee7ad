/*
 * Plays a two-stage power-up effect, fades in the character texture, and then moves to the execute
 * menu when the screen is touched or the next button is clicked. OnOpenUI creates both effect
 * prefabs under objParent, shows only the first, and starts startAnimation. That coroutine moves
 * the shared animator field from the first effect to the second. Update and OnClickedNextButton
 * both pass the before and after data, the page and the power-up flag to the next scene, so
 * setMajinData must be called before either runs.
 */
using UnityEngine;
using System.Collections;

public class GeniePowerUpAnimationMenu : UIBase
{
	[SerializeField]
	private UITexture majinTex;		//!< マジンテクスチャ格納
	[SerializeField]
	private Texture resTex;		//!< マジンテクスチャ
	[SerializeField]
	private GameObject animationObjPre1;		//!< 共通演出
	[SerializeField]
	private GameObject animationObjPre2;		//!< 共通演出
	private Animator animation1;		//!< 共通演出
	private Animator animation2;		//!< 共通演出
	private Animator animator;		//!< 共通演出
	[SerializeField]
	private Transform objParent;			//!< 演出の親
	
	[SerializeField]
	private GameObject finLabel;		//!< 終了表示ラベル
	
	private bool isEnableTouch;		//!< 「タッチを有効にするかどうか」
	private bool isNextScene;		//!< 遷移済みフラグ
	private UserMajinParam afterGenieData;	//!< 魔人データ
    private GenieListContent beforeGenieData;	//!< 精霊リストアイテムデータ
    
    private int prevPage;						//!< 戻ったときの魔人ページ
    private bool isPowerUp;						//!< パワーアップ中フラグ
	
	/// 初期化
	public override IEnumerator OnOpenUI() {
		
		base.OnOpenUI();
		Initialized = true;
		
		GameObject obj = (GameObject)Instantiate (animationObjPre1);
		obj.transform.parent = objParent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.SetActive(true);
		animation1 = obj.GetComponent<Animator>();

		obj = (GameObject)Instantiate (animationObjPre2);
		obj.transform.parent = objParent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		// The second effect stays hidden until startAnimation sees the first one finish.
		obj.SetActive(false);
		animation2 = obj.GetComponent<Animator>();

		// animator always refers to the effect that is currently playing; startAnimation reassigns
		// it when the stage changes.
		animator = animation1;

		majinTex.gameObject.SetActive(false);
		finLabel.SetActive(false);
		StartCoroutine("startAnimation");
		yield break;
	}
	
	/// 開始時
	protected override void Start() {
		
		base.Start();
	}
	
	/// 更新
	protected override void Update() {
		
		// Once the transition has been requested, Update does nothing more, so further touches
		// cannot request the next scene again.
		if(isNextScene) {
			return;
		}
		
		//タッチを検知した場合に
		if(Input.GetMouseButtonDown(0)) {
			UIManager.NextScene ("GeniePowerUpExecuteMenu", true, false, delegate (UIBase uiBase) {
				uiBase.GetComponent<GeniePowerUpExecuteMenu> ().SetGenieData(beforeGenieData, afterGenieData, prevPage, isPowerUp);
			});
			isNextScene = true;
		}
	}
	
	/// マジンをセットする
	///
	/// タッチを検知した後、マジン画像を表示する前にマジンデータのセットが必要。
	/// <param name="_beforeData">強化前のマジンデータ</param>
	/// <param name="_afterData">強化後のマジンデータ</param>
	/// <param name="_prevPage">戻ったときのページ</param>
	/// <param name="_isPowerUp">パワーアップ中フラグ</param>
	public void setMajinData(GenieListContent _beforeData, UserMajinParam _afterData, int _prevPage, bool _isPowerUp) {
		beforeGenieData = _beforeData;
		afterGenieData = _afterData;
		
		prevPage = _prevPage;
		isPowerUp = _isPowerUp;
	}
	
	IEnumerator startAnimation() {
		
		yield return new WaitForSeconds(1.0f);
		animator.enabled = true;
		while (true)
		{
			var animInfo = animator.GetCurrentAnimatorStateInfo (0);
			
			// normalizedTime reaches 1.0 after the current state on layer 0 has played through
			// once. Until then the loop checks it once per frame.
			if (animInfo.normalizedTime >= 1.0f)
			{
				animator.gameObject.SetActive(false);
				animator = animation2;
				animator.gameObject.SetActive(true);
				break;
			}
			yield return 0;
		}
		
		yield return new WaitForSeconds(1.0f);
		animator.enabled = true;
		while (true)
		{
			var animInfo = animator.GetCurrentAnimatorStateInfo (0);
			
			// At 85% of the second clip, the texture appears at zero alpha and fades in over the
			// remaining 15% of the clip's length. For example, a 2-second clip gives a 0.3-second
			// fade.
			if (animInfo.normalizedTime >= 0.85f)
			{
				majinTex.gameObject.SetActive(true);
				majinTex.color = new Color(255f, 255f, 255f, 0f);
                float time = animInfo.length * 0.15f;
				TweenAlpha.Begin(majinTex.gameObject, time, 1.0f);   //アルファフェード演出Tweenを再生する。
				break;
			}
			yield return 0;
		}
		
		// The finish label appears one second after the fade starts.
		yield return new WaitForSeconds(1.0f);
		isEnableTouch = true;
		finLabel.SetActive(true);
	}

	public void OnClickedNextButton() {
			UIManager.NextScene ("GeniePowerUpExecuteMenu", true, false, delegate (UIBase uiBase) {
				uiBase.GetComponent<GeniePowerUpExecuteMenu> ().SetGenieData(beforeGenieData, afterGenieData, prevPage, isPowerUp);
			});
	}
}
