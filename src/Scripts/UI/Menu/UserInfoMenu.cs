/*
 * Account screen with four boards: home (user ID and name), a warning before account transfer, the
 * issued transfer code, and name change. changeBoard keeps one board visible at a time through
 * selectBoard. OnOpenUI hides all boards, fills the labels and the name input from
 * UserDataModel.uParam, and starts on home. The button handlers play a sound and then switch
 * boards, copy text to the clipboard with a pop-up notice, or send a new name through changeName.
 * changeName updates the stored user and the labels only when the server reports success.
 */
using System;
using System.Collections;

using UnityEngine;

public class UserInfoMenu : UIBase {

	#region 変数
	//画面種類
	private enum USER_INFO {
		HOME,//ホーム画面
		WORNING_INHERITANCE,// 注意喚起画面
		COMPLETE_INHERITANCE,// 発行完了画面
		USER_NAME_CHANGE//ユーザー名変更画面
	}

	[SerializeField]
	GameObject homeObj;
	[SerializeField]
	GameObject worningObj;
	[SerializeField]
	GameObject completeIssueObj;
	[SerializeField]
	GameObject nameChangeObj;
	/// <summary>
	/// The board currently shown. It is null until the first changeBoard call.
	/// </summary>
	GameObject selectBoard;

	[SerializeField]
	UILabel home_userIdLabel;
	[SerializeField]
	UILabel home_nameLabel;
	[SerializeField]
	UIInput nameChange_nameInput;
	[SerializeField]
	UILabel nameChange_namelabel;

	[SerializeField]
	UILabel complete_codeLabel;
	/// <summary>
	/// Hidden when the warning board opens, and shown again from the animation callback in
	/// changeBoard.
	/// </summary>
	[SerializeField]
	GameObject worningScroolView;

	#endregion

	#region システム系メソッド
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();

		base.GetComponent<UIPanel>().depth = 91;

		homeObj.SetActive(false);
		worningObj.SetActive(false);
		completeIssueObj.SetActive(false);
		nameChangeObj.SetActive(false);

		UserParam uParam = ModelManager.UserDataModel.uParam;
		//ユーザーID
		home_userIdLabel.text = uParam.invite_code;
		//現在の名前
		home_nameLabel.text = uParam.name;

		//初期値を現在値に
		nameChange_nameInput.value = uParam.name;
		nameChange_nameInput.defaultText = string.Empty;

		//引き継ぎコード
		complete_codeLabel.text = uParam.inherit_code;

		//スタートはHOME
		changeBoard(USER_INFO.HOME);

		yield break;
	}

	// Use this for initialization
	protected override void Start() {
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
	}
	#endregion

	#region UI関係のメソッド

	//ユーザーIDコピーボタン押下
	public void OnClickedCopyButton_home()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		copyClipBoard(home_userIdLabel.text);
		// The pop-up's action is empty, so dismissing it only closes the notice.
		UIManager.LoadOverlay("PopUpMenu", "Overlay", obj =>
			{
				obj.GetComponent<PopUpMenu>().setPopMenu(
					() => { },
					"ユーザーIDをコピーしました", "閉じる",
					true,350
				);
			}
		);
	}

	//引継ぎボタン押下
	public void OnClickedInheritanceButton_home()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		changeBoard(USER_INFO.WORNING_INHERITANCE);
	}

	//名前変更ボタン押下
	public void OnClickedNameChangeButton_home()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		changeBoard(USER_INFO.USER_NAME_CHANGE);
	}
	//閉じるボタン押下
	public void OnClickedCloseButton_home()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		UIManager.CloseOverlay("Overlay");
		// Closing from home replaces this overlay with HomeRootMenu.
		UIManager.LoadOverlay("HomeRootMenu", "Overlay");
	}

	//次へボタン押下(引き継ぎ警告画面)
	public void OnClickedNextButton_worning()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		changeBoard(USER_INFO.COMPLETE_INHERITANCE);
	}
	//戻るボタン押下
	public void OnClickedBackButton_worning()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		changeBoard(USER_INFO.HOME);
	}

	//引継ぎコードコピーボタン押下
	public void OnClickedCopyButton_issueComp()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		copyClipBoard(complete_codeLabel.text);
		UIManager.LoadOverlay("PopUpMenu", "Overlay", obj =>
			{
				obj.GetComponent<PopUpMenu>().setPopMenu(
					() => { },
					"ゲーム引継ぎコードを\nコピーしました", "閉じる",
					true,350
				);
			}
		);
	}

	//閉じるボタン押下(引継ぎ発行完了画面)
	public void OnClickedCloseButton_issueComp()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		changeBoard(USER_INFO.HOME);
	}

	//決定ボタン押下(名前変更画面)
	public void OnClickedDecideChangeName_nameChange()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);

		string name = nameChange_nameInput.value;
		// An empty name never reaches the server; a pop-up explains why instead.
		if (string.IsNullOrEmpty(name))
		{
			nameChange_nameInput.defaultText = string.Empty;
			UIManager.LoadOverlay("PopUpMenu", "Overlay", obj =>
			{
				obj.GetComponent<PopUpMenu>().setPopMenu(
					() => { },
					"名前が入力されていません", "閉じる",
					true, 350
				);
			}
			);
		}
		else
		{
			StartCoroutine(changeName(nameChange_nameInput.value));	
		}
	}
	//名前変更処理
	IEnumerator changeName(string name)
	{
		// The connecting mask stays up while the request runs. On success, the stored user name,
		// the header, the home label and the input are updated before the confirmation pop-up is
		// loaded, and its load callback also lifts the mask. On failure nothing is shown.
		UIManager.ConnectingMask(true);	//マスク有効

		//まずAPI投げて、ダメだったらロールバック
		yield return ModelManager.SetCoroutine(
			ModelManager.MenuDataModel.SetUserName(name, res => {
				//ユーザーネーム変更
				if (res != null && res.succeeded)	//変更成功
				{
					//名前変更
					ModelManager.UserDataModel.uParam.name = name;

					//ヘッダー
					DefaultHeader.HeaderUpdate();
					//画面描画
					home_nameLabel.text = name;

					nameChange_nameInput.defaultText = name;
					nameChange_nameInput.value = name;

					UIManager.LoadOverlay("PopUpMenu", "Overlay", obj =>
						{
							UIManager.ConnectingMask(false);	//マスク解除
							obj.GetComponent<PopUpMenu>().setPopMenu(
								() => { },
								"ユーザー名を変更しました", "閉じる",
								true,350
							);
						}
					);
				}
				else //変更失敗
				{ }
			})
		);
		// Lifts the mask after the request whatever the result, so a failed request does not leave
		// input blocked.
		UIManager.ConnectingMask(false);	//マスク解除
	}

	//戻るボタン押下(名前変更画面)
	public void OnClickedBackButton_nameChange()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		changeBoard(USER_INFO.HOME);
	}

	//文字入力時(名前変更画面)
	public void OnInputChange()
	{
		// Drops line feeds and every UTF-16 surrogate unit, so characters outside the Basic
		// Multilingual Plane, such as many emoji, disappear entirely. For example, "a\nb" becomes
		// "ab". The cleaned text is written back to the input, the preview label and the default
		// text.
		string inputstr = nameChange_nameInput.value;
		int size = inputstr.Length;
		int counter = 0;
		// The output can be no longer than the input, so only the first counter slots end up in
		// the string.
		char[] str = new char[size + 10];
		for (var cnt = 0; cnt < size; cnt++)
		{
			//改行禁止
			if (inputstr[cnt] == '\n')
			{
				Debug.Log("えんまーく");
				continue;
			}
			// サロゲートペア禁止
			{
				bool check = Char.IsSurrogate(inputstr[cnt]);
				if (check)
				{
					continue;
				}
				str[counter] = inputstr[cnt];
				counter++;
			}
		}
		inputstr = new string(str, 0, counter);
		nameChange_nameInput.value = inputstr;
		nameChange_namelabel.text = inputstr;
		nameChange_nameInput.defaultText = inputstr;
	}

	//押下されたら、ボード切り替え
	private void changeBoard(USER_INFO info)
	{
		GameObject scroolView = null;
		//以前表示していた画面を隠す
		if (selectBoard)
		{
			// Hides the previous board first. On the first call there is none to hide.
			selectBoard.SetActive(false);
		}

		switch (info)
		{
			case USER_INFO.HOME:
				selectBoard = homeObj;
				break;
			case USER_INFO.WORNING_INHERITANCE:
				selectBoard = worningObj;
				// The scroll view starts hidden here and is turned back on from the animation
				// callback below.
				scroolView = worningScroolView; scroolView.SetActive(false);
				break;
			case USER_INFO.COMPLETE_INHERITANCE:
				selectBoard = completeIssueObj;
				break;
			case USER_INFO.USER_NAME_CHANGE:
				selectBoard = nameChangeObj;
				//名前変更欄の初期値の設定(inputにしか反映されないから両方)
				nameChange_nameInput.defaultText = ModelManager.UserDataModel.uParam.name;
				nameChange_nameInput.value = ModelManager.UserDataModel.uParam.name;
				break;
			// For any other value, selectBoard keeps the previous board, which is then shown
			// again.
			default:
				break;
		}

		//新しいオブジェクトを表示
		selectBoard.SetActive(true);

		//アニメーション
		if (scroolView == null)
		{ UIAnimationManager.play(selectBoard, null,UIAnimationType.Overlay_Popup2);}
		else
		{
			// Only the warning board passes a callback, which turns its scroll view back on.
			UIAnimationManager.play(selectBoard, () => {
					scroolView.SetActive(true);
				},
				UIAnimationType.Overlay_Popup2
			);
		}
	}

	#endregion
	
	//クリップボードにコピー(ユーザーID)
	public void copyClipBoard(string str)
	{
		// Logs the copied text before handing it to ClipBoard.ExportString.
		Debug.Log("クリップボード保存" + str);
		ClipBoard.ExportString(str);
	}
}
