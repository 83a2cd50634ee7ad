/*
 * Holds the icon lookup tables used by all the login bonus screens, plus the weekly login bonus
 * screen itself. OnOpenUI waits for GetLoginBonus, which fetches the bonus, reloads user data and
 * fills the seven day boxes. It then shows the window and plays the popup, and when the popup ends
 * FinishPopup shows the title. Update counts time from the moment the target is active; after
 * delTime seconds it calls FinishStamp once. FinishStamp replaces this overlay with
 * LoginBonusDetailMenu, filled with the same data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ログインボーナスデータ
/// </summary>
public class LoginBonusData
{
	//　画像素材
	public static readonly Dictionary<PresentType, string> spriteName = new Dictionary<PresentType, string>()
	{
		{ PresentType.GOLD, "shop_item_icon_02" },
		{ PresentType.MAJIN_POINT, "shop_item_icon_01" },
		{ PresentType.MAGIC_STONE, "makoseki001" },
		{ PresentType.MAP, "action_result_icon_map2" },
		{ PresentType.ITEM, "menu_icon_03" },
		{ PresentType.RECIPE, "quest_icon_recipe" }
	};

	//　画像素材
	public static readonly Dictionary<UserItemType, string> spriteNameItem = new Dictionary<UserItemType, string>()
	{
		// コインターボ
		{ UserItemType.COIN_TURBO, "item_q_icon_03" },
		// エーテルターボ
		{ UserItemType.ETHER_TURBO, "item_q_icon_05" },
		// 経験値ターボ
		{ UserItemType.EXP_TURBO, "item_q_icon_02" },
		// 魔人ポイントターボ
		{ UserItemType.GENIE_POINT_TURBO, "item_q_icon_004" },
		//　レア掘りターボ
		{ UserItemType.RARE_DROP_TURBO, "item_q_icon_01" },
		//　サーチクローク　頭
		{ UserItemType.SEARCH_CLOAK_HEAD, "item_w_icon_01" },
		//　サーチクローク　顔
		{ UserItemType.SEARCH_CLOAK_FACE, "item_w_icon_02" },
		//　サーチクローク　上
		{ UserItemType.SEARCH_CLOAK_TOP, "item_w_icon_03" },
		//　サーチクローク　下
		{ UserItemType.SEARCH_CLOAK_BOTTOM, "item_w_icon_04" },
    //  サーチクローク　セット
		{ UserItemType.SEARCH_CLOAK_SET, "item_w_icon_05" },
    //  サーチクローク　背中
		{ UserItemType.SEARCH_CLOAK_BACK, "item_w_icon_06" }
	};
}


/// <summary>
/// ログインボーナスのフォルダ
/// </summary>
public class LoginBonusMenu : UIBase
{
	// ターゲットオブジェクト（フェードを担当）
	[SerializeField]
	private GameObject target;
	//　ログインボーナスのデータ
	ReceiveLoginBonusResponseParam loginBonus;
	//　何周目かのテキスト
	[SerializeField]
	private UILabel roundLabel;
	//　七日分の箱がはいってるやつ
	[SerializeField]
	private GameObject[] days;
	//　一番最初に弾むやつ
	[SerializeField]
	private GameObject titleSprite;
	//　たしたら消えちゃうやつをいれる変数
	GameObject tweenStamp;
	//　エフェクトが終了するまでの時間
	[SerializeField]
	float delTime;
	//　システム上の今の時間
	float nowTime;

	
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
		//　ログイン情報行く
		yield return StartCoroutine(GetLoginBonus());
		//　ターゲットオブジェクトを有効にする
		target.SetActive(true);
		// FinishPopup runs when this popup animation ends.
		UIAnimationManager.play(target, FinishPopup, UIAnimationType.Overlay_Popup2);
		SoundManager.PlaySEWithSeNo(SeNo.LoginGet);
	}

	//　開始時に呼ばれる
	protected override void Start()
	{
		base.Start();
	}

	//　UIが開かれていたら毎フレーム呼ばれる
	protected override void Update()
	{
		//　データ取得前は待つ
		if (!target.activeSelf) return;
		//　時間を進める
		nowTime += Time.deltaTime;
		//　エフェクト終了までの時間になったらログインボーナス詳細画面を呼ぶ
		if (delTime < nowTime)
		{
			// Disabling the component stops Update, so FinishStamp is called only once. nowTime
			// only grows after GetLoginBonus has finished and the target is shown.
			enabled = false;
			FinishStamp();
		}
	}
	
	/// <summary>
	/// ログインボーナス取得
	/// </summary>
	public IEnumerator GetLoginBonus()
	{
		//　とってくるよ
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.ReceiveLoginBonus(res =>
		{
			// The callback stores the response, and the code below reads it once the request
			// coroutine returns.
			loginBonus = res;
		}));

		// A null date closes the overlay, but the rest of this method still runs.
		if (loginBonus.date == null)
		{
			UIManager.CloseOverlay("Overlay");
		}
		//　ログボ取得後はユーザーの情報を再取得
		yield return StartCoroutine(HomeMenu.connectUserData());
		//　スプライトを最初は外しとく
		titleSprite.SetActive(false);
		//　七つぶん回す
		var num = 0;
		// num indexes days in step with weekBonus, so days needs at least as many entries as
		// weekBonus.
		foreach (var bonus in loginBonus.weekBonus)
		{
			//　報酬テキスト
			//　個数が１じゃない場合は
			if (bonus.type == 11 || bonus.type == 10)
			{
				// Types 10 and 11 show ×1. For type 11, argument is the item kind used for the
				// icon below, not a count.
				days[num].transform.FindChild("Argument").GetComponent<UILabel>().text = "×1";
			}
			else
			{
				// Other types show argument as the count; for example, an argument of 300 shows
				// ×300.
				days[num].transform.FindChild("Argument").GetComponent<UILabel>().text = "×" + bonus.argument;
			}
			//　スプライトを変更
			if (bonus.type == 11)
			{
				days[num].transform.FindChild("Item").GetComponent<UISprite>().spriteName = LoginBonusData.spriteNameItem[(UserItemType)bonus.argument];
			}
			else 
			{
				days[num].transform.FindChild("Item").GetComponent<UISprite>().spriteName = LoginBonusData.spriteName[(PresentType)bonus.type];
			}
			//　何周目かのテキスト
			roundLabel.text = loginBonus.round + "周目";
			//　スタンプ
			UISprite stamp = days[num].transform.FindChild("Stamp").GetComponent<UISprite>();
			// day counts from 1. With day 3, boxes 0 and 1 get their stamp now at 85x85, and box
			// 2's stamp is kept for FinishTitle.
			if (num + 1 < loginBonus.day)
			{
				stamp.height = 85;
				stamp.width = 85;
				stamp.enabled = true;
			}
			else if (num + 1 == loginBonus.day)
			{
				// Today's stamp is saved so FinishTitle can reveal it and play its scale tween.
				// Later days get no stamp.
				tweenStamp = days[num].transform.FindChild("Stamp").gameObject;
			}

			num++;

		}
		// Sends the login point event with the current user's id.
		ArtWrapper.sendLtv(CvPointId.loginPoint, null, ModelManager.UserDataModel.uParam.id);

		// Copies the received date into the cached user data.
		ModelManager.UserDataModel.uParam.login_bonus_time = this.loginBonus.date;
	}

	//　終わった　→　タイトルのポップアニメーションが終わったら呼ばれる
	public void FinishPopup()
	{
		// Shows the title once the popup animation ends.
		titleSprite.SetActive(true);
	}

	//　スタンプポンやつが終わったら呼ばれる
	public void FinishTitle()
	{
			//　アセット消えてるやつを表示にする
			tweenStamp.GetComponent<UISprite>().enabled = true;
			//　アセットのイベントを発動させる
			tweenStamp.GetComponent<TweenScale>().enabled = true;

			// StampSE runs as its own coroutine, so the stamp sound plays 0.2 seconds after the
			// tween starts.
			StartCoroutine(StampSE());
	}
	private IEnumerator StampSE()
	{
		yield return new WaitForSeconds(0.2f);
		SoundManager.PlaySEWithSeNo(SeNo.LoginStamp);
	}
	
	//　スタンプがポンやつが終わったら呼ばれる
	public void FinishStamp()
	{
		// Update calls this after delTime. It plays the sound, closes this overlay and opens the
		// detail popup.
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		// ウィンドウを閉じる
		UIManager.CloseOverlay("Overlay");
		// ウィンドウ生成（ログインボーナス詳細）
		UIManager.LoadOverlay("LoginBonusDetailMenu", "Overlay", obj => {
			// The detail popup gets the same response, so it can show today's reward and then any
			// campaign bonuses.
			obj.GetComponent<LoginBonusDetailMenu>().setParam(loginBonus);
		});
	}
}
