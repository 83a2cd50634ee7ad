/*
 * Popup that shows one received login bonus. setParam fills it from the daily result, and
 * showCampaignWindow fills it from the first remaining campaign bonus. When closed, it reopens
 * this same menu through showCampaignWindow while campaign bonuses remain; otherwise it opens
 * NoticeMenu. So a response with three campaign bonuses shows three campaign windows before the
 * notices. Opening raises the panel depth to 91, shows the target, and plays the popup animation
 * and sound.
 */
using UnityEngine;
using System.Collections;

public class LoginBonusDetailMenu : UIBase
{
	// ターゲットオブジェクト（フェードを担当）
	[SerializeField]
	private GameObject target;
	//　何周目かのテキスト
	[SerializeField]
	private UILabel roundLabel;
	// 何を何個
	[SerializeField]
	private UILabel getLabel;
	// 中央の画像
	[SerializeField]
	private UISprite spriteItem;
	// タイトル
	[SerializeField]
	private GameObject title;
	/// <summary>
	/// Filled by setParam or showCampaignWindow, and read again by the close button.
	/// </summary>
	ReceiveLoginBonusResponseParam loginBonus;
	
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
		// FinishPopup is the callback that runs when the popup animation ends.
		UIAnimationManager.play(target, FinishPopup, UIAnimationType.Overlay_Popup2);
		SoundManager.PlaySEWithSeNo(SeNo.LoginGet);
		yield break;
	}
	
	//　開始時に呼ばれる
	protected override void Start()
	{
		base.Start();
	}

	//　UIが開かれていたら毎フレーム呼ばれる
	protected override void Update()
	{
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	public void OnClickedCloseButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		//　ウィンドウ　オーバーレイ閲覧
		UIManager.CloseOverlay("Overlay");
		// showCampaignWindow removes the entry it shows from campaignBonus, so each close moves on
		// to the next entry until the array is empty.
		if (loginBonus.campaignBonus.Length != 0)
		{
			//　ウィンドウ生成
			UIManager.LoadOverlay("LoginBonusDetailMenu", "Overlay", obj => {
				// The callback receives the newly loaded overlay and passes it the same response.
				obj.GetComponent<LoginBonusDetailMenu>().showCampaignWindow(loginBonus);
			});
		}
		else
		{
			//　ウィンドウ生成
			UIManager.LoadOverlay("NoticeMenu", "Overlay");
		}
	}

	/// <summary>
	/// ParamをUIにセットする
	/// </summary>
	public void setParam(ReceiveLoginBonusResponseParam res)
	{
		//　とってきたパラメータをセットする
		loginBonus = res;
		//　個数が１じゃない場合は
		var num = loginBonus.type == 11 || loginBonus.type == 10 || loginBonus.type == 9 ? 1 : loginBonus.argument;
		//　何周目かのテキスト
		roundLabel.text = loginBonus.round + "周目";
		//　得たアイテム
		getLabel.text = loginBonus.name + "×" + num +  "をGETしました！";
		//　スプライトを変更
		if (loginBonus.type == 11)
		{
			// Type 11 uses argument as a UserItemType key for the icon. Types 9, 10 and 11 show a
			// count of 1 in getLabel, and other types show argument as the count.
			spriteItem.spriteName = LoginBonusData.spriteNameItem[(UserItemType)loginBonus.argument];
		}
		else
		{
			spriteItem.spriteName = LoginBonusData.spriteName[(PresentType)loginBonus.type];
		}
	}

	/// <summary>
	/// Takes the first campaign bonus and stores the remaining ones back in campaignBonus. The
	/// round label then shows the campaign name instead of a round number.
	/// </summary>
	public void showCampaignWindow(ReceiveLoginBonusResponseParam res)
	{
		//　とってきたパラメータをセットする
		loginBonus = res;
		//　リストにして
		var list = new System.Collections.ArrayList(loginBonus.campaignBonus);
		//　一番最初だけとる
		LoginBonusParam bonus = (LoginBonusParam)list[0];
		//　Campaignの配列からとった分の要素削除
		list.RemoveAt(0);
		//　配列にもどして
		loginBonus.campaignBonus = (LoginBonusParam[])list.ToArray(typeof(LoginBonusParam));
		//　スプライトもとに戻す
		title.GetComponent<UISprite>().spriteName = "menu_title02";
		// The title is hidden here so that FinishPopup finds it inactive and runs its enlarge
		// step.
		title.SetActive(false);
		//　テキスト
		var num = bonus.type == 11 || bonus.type == 10 || bonus.type == 9 ? 1 : bonus.argument;
		//　何周目かのテキスト
		roundLabel.text = bonus.campaignName;
		//　得たアイテム
		getLabel.text = bonus.name + "×" + num + "をGETしました！";
		//　スプライトを変更
		if (bonus.type == 11)
		{
			spriteItem.spriteName = LoginBonusData.spriteNameItem[(UserItemType)bonus.argument];
		}
		else
		{
			spriteItem.spriteName = LoginBonusData.spriteName[(PresentType)bonus.type];
		}
	}

	/// <summary>
	/// Runs when the popup animation from OnOpenUI ends.
	/// </summary>
	public void FinishPopup()
	{
		// It acts only while the title is inactive, which is the state showCampaignWindow leaves
		// it in.
		if (!title.activeSelf)
		{
			// Doubles the sprite, so 100x40 becomes 200x80, then turns on TweenScale and shows the
			// title.
			title.GetComponent<UISprite>().height *= 2;
			title.GetComponent<UISprite>().width *= 2;
			title.GetComponent<TweenScale>().enabled = true;
			title.SetActive(true);
		}
	}
}
