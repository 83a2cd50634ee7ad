/*
 * Agreement screen that reports the choice through a callback: the caller registers a closeFunc
 * with setDelegate, and each button plays its sound, closes the Overlay layer, then passes true or
 * false on.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 利用規約の同意画面
/// </summary>
public class AgreementMenu : UIBase
{
	public delegate void closeFunc(bool agreeFlg);

	private closeFunc cFunc;

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		Initialized = true;
		yield break;
	}

	public void setDelegate(closeFunc _cFunc)
	{
		cFunc = _cFunc;
	}

	/// <summary>
	/// 同意するボタン
	/// </summary>
	public void OnClickedAgreeButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
		Close(true);
	}

	/// <summary>
	/// 同意しないボタン
	/// </summary>
	public void OnClickedDisagreeButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0f, 1f, false);
		Close(false);
	}

	private void Close(bool agreeFlg)
	{
		UIManager.CloseOverlay("Overlay");
		// With no delegate registered the screen still closes, but the choice goes nowhere.
		if (cFunc != null) cFunc(agreeFlg);
	}
}
