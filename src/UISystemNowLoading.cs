/*
 * Shows a loading screen that fades g_Panel in and out and can show one random tip of a chosen
 * kind. OnOpenUI activates the object, raises alpha over 0.2 s and only then sets Initialized.
 * OnCloseUI fades it out, hides the tip and deactivates the object. Tips come from TipsManager's
 * data; a missing manager, data, list or tip frame, or an empty list, hides the frame instead.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ロード画面（背景・ぐるぐる・TIPS）
/// </summary>
public class UISystemNowLoading : UIBase
{
	// フェード時間
	private const float FadeTime = 0.2f;

	[SerializeField]
	private GameObject bgObject;		// ロード画面の背景
	[SerializeField]
	private GameObject tipsObject;		// TIPSの枠
	[SerializeField]
	private UILabel tipsLabel;
	[SerializeField]
	private UISprite tipsSprite;

	/// <summary>
	/// 背景を表示するか
	/// </summary>
	public bool ShowBG
	{
		get { return bgObject != null && bgObject.activeSelf; }
		set
		{
			if (bgObject != null) bgObject.SetActive(value);
		}
	}

	public override IEnumerator OnOpenUI()
	{
		gameObject.SetActive(true);
		float time = 0f;
		// At 60 fps, alpha steps 0, 0.083, 0.167 and so on for about 12 frames. The loop stops
		// before reaching 1, so the SetAlpha after it sets the final value.
		while (time < FadeTime)
		{
			SetAlpha(time / FadeTime);
			time += Time.deltaTime;
			yield return null;
		}
		SetAlpha(1f);
		Initialized = true;
	}

	public override IEnumerator OnCloseUI()
	{
		float time = 0f;
		while (time < FadeTime)
		{
			SetAlpha(1f - time / FadeTime);
			time += Time.deltaTime;
			yield return null;
		}
		SetAlpha(0f);
		TipsOff();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 種類に合ったTIPSをランダムに表示
	/// </summary>
	public void DispTips(TipsType type)
	{
		SO_TipsData data = (TipsManager.Instance != null) ? TipsManager.Instance.GetData() : null;
		TipsData[] list = null;
		if (data != null)
		{
			switch (type)
			{
			case TipsType.BATTLE:	list = data.GetBattleTipsData();	break;
			case TipsType.SYSTEM:	list = data.GetSystemTipsData();	break;
			case TipsType.FACTORY:	list = data.GetFactoryTipsData();	break;
			}
		}
		if (list == null || list.Length == 0 || tipsObject == null)
		{
			TipsOff();
			return;
		}

		// Random.Range with int bounds excludes the maximum, so the index is 0 to Length-1.
		TipsData tips = list[Random.Range(0, list.Length)];
		tipsObject.SetActive(true);
		if (tipsLabel != null) tipsLabel.text = tips.label;
		if (tipsSprite != null) tipsSprite.spriteName = tips.sprite;
	}

	/// <summary>
	/// TIPSを消す
	/// </summary>
	public void TipsOff()
	{
		if (tipsObject != null) tipsObject.SetActive(false);
	}

	private void SetAlpha(float alpha)
	{
		if (g_Panel != null) g_Panel.alpha = Mathf.Clamp01(alpha);
	}
}
