/*
 * Opens the shared message overlay or the yes/no overlay, and keeps in static state whether one is
 * open and how it was closed. Callers poll IsOpening until it is false and then read Result. Each
 * open resets Result to NONE, and opening again before the first popup closes overwrites both
 * fields.
 */
using UnityEngine;

/// <summary>
/// ポップアップを開いて結果を待つための窓口
/// </summary>
public static class PopupUtitlity
{
	private static bool isOpening = false;
	private static PopupMessageResult result = PopupMessageResult.NONE;

	/// <summary>
	/// ポップアップが開いているか
	/// </summary>
	public static bool IsOpening { get { return isOpening; } }

	/// <summary>
	/// 最後に閉じたポップアップの結果
	/// </summary>
	public static PopupMessageResult Result { get { return result; } }

	/// <summary>
	/// 閉じるボタンだけのポップアップ
	/// </summary>
	public static void OpenPopup(string message, PopUpMenu.closeFunc callback = null)
	{
		isOpening = true;
		result = PopupMessageResult.NONE;
		UIManager.LoadOverlay("PopUpMenu", "Overlay", (GameObject obj) => {
			obj.GetComponent<PopUpMenu>().setPopMenu(() => {
				// CHECK_OK is recorded before the caller's own callback runs.
				result = PopupMessageResult.CHECK_OK;
				isOpening = false;
				if (callback != null) callback();
			}, message, "閉じる", true, 350);
		}, false);
	}

	/// <summary>
	/// はい・いいえのポップアップ
	/// </summary>
	public static void OpenPopupSelect(string message)
	{
		isOpening = true;
		result = PopupMessageResult.NONE;
		UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (GameObject obj) => {
			obj.GetComponent<PopUpSelectMenu>().setPopMenu_simple((PopUpSelectMenu.EPopUpEnum num) => {
				// Any answer other than POSITIVE counts as CHECK_NO.
				result = (num == PopUpSelectMenu.EPopUpEnum.POSITIVE) ? PopupMessageResult.CHECK_YES : PopupMessageResult.CHECK_NO;
				isOpening = false;
			}, message, "はい", "いいえ");
		}, false);
	}
}
