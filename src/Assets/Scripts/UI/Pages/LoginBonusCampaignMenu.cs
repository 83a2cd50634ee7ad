/*
 * Popup that lists campaign login bonuses. setParam clones the itemMessage template once for each
 * bonus, puts the copy under the grid, and fills its text and icon. After all rows are added, it
 * asks the grid to lay them out. Awake hides the target, and opening the UI raises the panel depth
 * to 91 and shows the target again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginBonusCampaignMenu : UIBase
{
	// ターゲットオブジェクト（フェードを担当）
	[SerializeField]
	private GameObject target;
	//　本体
	[SerializeField]
	private GameObject itemMessage;
	//　本体のグリッド
	[SerializeField]
	private UIGrid grid;
	//　タイトル
	[SerializeField]
	private UILabel title;
	/// <summary>
	/// Holds the array last passed to setParam.
	/// </summary>
	LoginBonusParam[] campaignBonus;
	
	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		//　基底クラスのAwakeメソッドを呼び出し
        base.Awake();
		//　ターゲットオブジェクトを無効にする
		target.SetActive(false);
	}
	
	
	/// <summary>
	/// UI開始時の処理
	/// </summary>
	/// <returns>コルーチン</returns>
	public override IEnumerator OnOpenUI()
	{
		//　親クラスのOverrideを呼び
		base.OnOpenUI();
		//　初期化済みにする
		this.Initialized = true;
		//　後ろのオブジェクトをタップできなくなるためデプスを調整
		GetComponent<UIPanel>().depth = 91;
		//　ターゲットオブジェクトを有効にする
		target.SetActive(true);
                   
		yield break;
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	public void OnClickedCloseButton()
	{
		//　ウィンドウ　オーバーレイ閲覧
		UIManager.CloseOverlay("Overlay");
	}

	/// <summary>
	/// Campaignのアイテムをセットする
	/// </summary>
	public void setParam(LoginBonusParam[] res)
	{
		//　ログインボーナスパラメータを取得
		campaignBonus = res;
		//　ボーナスの数だけfor文で回す
		foreach (LoginBonusParam bonus in campaignBonus)
		{
			//　アイテムメッセージを追加
			GameObject newObj = (GameObject)Instantiate(itemMessage);
			//　isActiveをtrue
			newObj.SetActive(true);
			//　親子関係付ける
			newObj.transform.parent = grid.transform;
			//　スケールをあわせる（初期値０
			newObj.transform.localScale = new Vector2(1.0f, 1.0f);
			
			// Types 10 and 11 always show a count of 1. Every other type shows argument as the
			// count.
			if ( bonus.type == 11 || bonus.type == 10 )
			{
				// The bracketed hex codes are NGUI color tags, and [-] ends each color, so the
				// name and the count get different colors.
				newObj.transform.FindChild( "itemText" ).GetComponent<UILabel>().text = "[1E1000]" + bonus.name + "×[-][0050A9]1[-]";
				if ( bonus.type == 11 )
				{
					// For type 11, argument is not a count. It is the UserItemType that picks the
					// icon from spriteNameItem.
					newObj.transform.FindChild( "itemSprite" ).GetComponent<UISprite>().spriteName = LoginBonusData.spriteNameItem[ (UserItemType)bonus.argument];
				}
				else 
				{
					newObj.transform.FindChild("itemSprite").GetComponent<UISprite>().spriteName = LoginBonusData.spriteName[(PresentType)bonus.type];
				}
			}
			else 
			{
				// For example, a bonus whose argument is 500 shows its name followed by ×500.
				newObj.transform.FindChild("itemText").GetComponent<UILabel>().text = "[1E1000]" + bonus.name + "×[-][0050A9]" + bonus.argument + "[-]";
				newObj.transform.FindChild("itemSprite").GetComponent<UISprite>().spriteName = LoginBonusData.spriteName[(PresentType)bonus.type];
			}
		}

		// This runs once, after every row has been added, so the grid positions all the new
		// children together.
		grid.GetComponent<UIGrid>().repositionNow= true;
	}
}
