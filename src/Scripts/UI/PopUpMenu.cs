/*
 * Fills a one-button message overlay, plays its open animation, and closes it through either the
 * close button or a tap outside the frame. setPopMenu must run before either close path. A tap
 * outside only works after the open animation has finished, and the stored callback runs before
 * the overlay is closed.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// メッセージとボタン１つのポップアップ
/// </summary>
public class PopUpMenu : UIBase
{
	public delegate void closeFunc();

	private const int DEFAULT_HEIGHT = 350;

	[SerializeField]
	private UILabel mainTextLabel;
	[SerializeField]
	private UILabel buttonLabel;
	[SerializeField]
	private UISprite background;
	[SerializeField]
	private GameObject objParent;
	[SerializeField]
	private GameObject backImg;

	private closeFunc cFunc;
	/// <summary>
	/// Becomes true only when the open animation ends. The first tap outside clears it, so a second
	/// tap cannot close the popup twice.
	/// </summary>
	private bool canOutOfFrameTouch;

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		Initialized = true;
		yield break;
	}

	public void setPopMenu(closeFunc in_func, string mainText, string buttonText, bool backImgOn = true, int height = DEFAULT_HEIGHT)
	{
		cFunc = in_func;
		mainTextLabel.text = mainText;
		buttonLabel.text = buttonText;
		background.height = height;
		backImg.SetActive(backImgOn);
		objParent.SetActive(true);
		UIAnimationManager.play(objParent, () => { canOutOfFrameTouch = true; }, UIAnimationType.Overlay_Popup1);
	}

	public void setPopMenu(string mainText, string buttonText, bool backImgOn = true, int height = DEFAULT_HEIGHT)
	{
		setPopMenu(null, mainText, buttonText, backImgOn, height);
	}

	public void setTextColor(Color color)
	{
		mainTextLabel.color = color;
	}

	public void setMainTextSize(int size)
	{
		mainTextLabel.fontSize = size;
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickedCloseButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.ClosePopup, 0f, 1f, false);
		if (cFunc != null)
		{
			// When the popup was opened by PopupUtitlity, this callback is what clears its
			// IsOpening flag.
			cFunc();
		}
		UIManager.CloseOverlay("Overlay");
	}

	/// <summary>
	/// 枠外タップ
	/// </summary>
	public void OnTapedOutOfFrame()
	{
		if (!canOutOfFrameTouch) return;
		canOutOfFrameTouch = false;
		OnClickedCloseButton();
	}
}
