/*
 * Name-entry overlay. Typed text is filtered, and the enter button sends the name to Login. The
 * result reaches the caller through the closeFunc set by setDelegate. A successful login saves the
 * invite code to Config and closes with true. The after button closes with true without logging
 * in, and a tap outside the frame closes with false.
 */
using UnityEngine;
using System.Collections;

public class UserRegistrationMenu : UIBase {
	/// <summary>
	/// Receives true when the overlay closes through a login or the after button, and false for a
	/// tap outside the frame.
	/// </summary>
	public delegate void closeFunc(bool decideflg);

	[SerializeField]
	private UIInput	inputText;
	[SerializeField]
	private UILabel label;

	closeFunc cFunc;

	private bool enableOutOfFrameTouch;
	
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		Initialized = true;
		// Taps outside the frame are ignored until the menu has opened.
		enableOutOfFrameTouch = true;
		yield break;
	}

	protected override void Start() {
		// The label and the input both start empty.
		label.text = string.Empty;
		inputText.value = label.text;
		base.Start();
	}
	
	protected override void Update () {
	
	}

	/// <summary>
	/// Removes line feeds and UTF-16 surrogate units, so characters outside the Basic Multilingual
	/// Plane are dropped. The result is copied to the input, the label and the default text.
	/// </summary>
	public void OnInputChange() {
		string inputstr = inputText.value;
		int size = inputstr.Length;
		int box = 0;
		char[] str = new char[size + 10];
		for(var cnt = 0; cnt < size; cnt++)
		{
			//改行禁止
			if(inputstr[cnt] == '\n')
			{
				Debug.Log("えんまーく");
				continue;
			}
			// サロゲートペア禁止
			{
				bool check = System.Char.IsSurrogate(inputstr[cnt]);
				if(check)
				{
					continue;
				}
				str[box] = inputstr[cnt];
				box++;
			}
		}
		inputstr = new string(str, 0, box);
		inputText.value = inputstr;
		label.text = inputstr;
		inputText.defaultText = inputstr;
	}

	/// <summary>
	/// 決定ボタンタップ
	/// </summary>
	public void OnClickedEnterButton() {
		string u_name = inputText.value;
		StartCoroutine(connectLogin(u_name));
	}

	/// <summary>
	/// 通常フローで使用する、保存ボタンタップ
	/// </summary>
	public void OnClickedAfterButton() {
		if (cFunc != null) cFunc(true);
		UIManager.CloseOverlay("Overlay");
	}

	IEnumerator connectLogin(string name) {
		UIManager.ConnectingMask(true);
		yield return ModelManager.SetCoroutine (
			ModelManager.MenuDataModel.Login(name, (res) => {
				bool ans = false;
				Debug.Log("通信成功");
				// A null response counts as failure. uParam is still set to res before the check.
				if(res == null) ans = false;
				else ans = true;

				ModelManager.UserDataModel.uParam = res;
				if(ans) {
					Config.inviteCode_For_ContactUs = res.invite_code;
					Config.SaveConfig();
				}

				UIManager.ConnectingMask(false);
				if(!ans) {
					string message = "通信エラー";
					// Shows the server's message from APIBase.statusDic when one exists, and a
					// generic error otherwise. The overlay stays open for another try.
					if(APIBase.statusDic.ContainsKey("message")) {
						message = APIBase.statusDic["message"].ToString();
						Debug.Log(message + APIBase.statusDic["status"].ToString());
					}
					UIManager.LoadOverlay("PopUpMenu", "Overlay", obj =>
						{
							obj.GetComponent<PopUpMenu>().setPopMenu(
								message,
								"閉じる", true, 350
							);
						}
					);
					return;
				}
				if (cFunc != null) cFunc(true);
				UIManager.CloseOverlay("Overlay");
			})
		);
		yield return 0;
	}

	public void setDelegate(closeFunc _cFunc) {
		cFunc = _cFunc;
	}

	public void OnTapedOutOfFrame()
	{
		if (!enableOutOfFrameTouch) return;
		if (cFunc != null) cFunc(false);
		UIManager.CloseOverlay("Overlay");
	}
}
