/*
 * InitMenu copies a hidden template once per party member into a grid. Each copy gets its icon and
 * name from the character master, and the current pick is marked. The first press of a character
 * button or the close button sends the result and closes the overlay. A shared flag makes any
 * later press do nothing. InitMenu must run before any button press, because it stores the
 * receiver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャラクター一覧（オーバーレイ）
/// 開いたメニューのパーティーを並べ、選ばれたキャラを開いたメニューの OnClickCharacterListMenu(ActorName) に返す
/// 何も選ばずに閉じたときは ActorName.NONE を返す
/// </summary>
public class CharacterListMenu : UIBase
{
	[SerializeField]
	private GameObject buttonPrefab;		// キャラボタン（アイコン "Icon"、名前 "Name"、選択中マーク "Select"）
	[SerializeField]
	private UIGrid grid;					// ボタンを並べるグリッド

	private GameObject callbackObject;		// 開いたメニュー
	private bool isSelected = false;		// 選択済み（二度押し防止）

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		Initialized = true;
		yield break;
	}

	/// <summary>
	/// 一覧の初期化
	/// </summary>
	/// <param name="_callbackObject">選択結果を受け取るオブジェクト</param>
	/// <param name="_party">並べるキャラ</param>
	/// <param name="_nowActor">今選ばれているキャラ</param>
	public void InitMenu(GameObject _callbackObject, ActorName[] _party, ActorName _nowActor)
	{
		callbackObject = _callbackObject;
		// The template stays hidden and only serves as the source for copies.
		buttonPrefab.SetActive(false);
		for (int i = 0; i < _party.Length; i++)
		{
			ActorName actor = _party[i];
			GameObject button = (GameObject)Instantiate(buttonPrefab);
			button.transform.parent = grid.transform;
			button.transform.localScale = Vector3.one;
			// Object names and icon names use the actor's numeric value; value 3 gives Chara3 and
			// chara_icon3.
			button.name = "Chara" + (int)actor;
			button.SetActive(true);

			button.transform.Find("Icon").GetComponent<UISprite>().spriteName = "chara_icon" + (int)actor;
			MstCharacter mstChara = ModelManager.MasterDataModel.GetMstCharacter((int)actor);
			// A character missing from the master gets an empty name.
			button.transform.Find("Name").GetComponent<UILabel>().text = (mstChara != null) ? mstChara.name : string.Empty;
			button.transform.Find("Select").gameObject.SetActive(actor == _nowActor);

			// actor is declared inside the loop, so each button's delegate keeps its own
			// character.
			EventDelegate.Add(button.GetComponent<UIButton>().onClick, delegate { OnClickCharacter(actor); });
		}
		// Asks the grid to lay out the newly added buttons.
		grid.repositionNow = true;
	}

	/// <summary>
	/// キャラを選択
	/// </summary>
	public void OnClickCharacter(ActorName _actor)
	{
		// Once a choice or a close has been handled, later presses do nothing, so the receiver
		// gets at most one result.
		if (isSelected)
		{
			return;
		}
		isSelected = true;
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		if (callbackObject != null)
		{
			// SendMessage calls OnClickCharacterListMenu on the receiver's components; Unity logs
			// an error by default if none of them has that method.
			callbackObject.SendMessage("OnClickCharacterListMenu", _actor);
		}
		UIManager.CloseOverlay("Overlay");
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickCloseButton()
	{
		if (isSelected)
		{
			return;
		}
		isSelected = true;
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		if (callbackObject != null)
		{
			callbackObject.SendMessage("OnClickCharacterListMenu", ActorName.NONE);
		}
		UIManager.CloseOverlay("Overlay");
	}
}
