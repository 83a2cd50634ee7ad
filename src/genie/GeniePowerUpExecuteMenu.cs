/*
 * Shows one genie with its next-level cost and the user's points, sends the upgrade request, and
 * later shows the before and after values. The screen works from its own copy, nowGenie, made by
 * CreateBuilder, and redraws its labels from that copy. A genie can be handed in before the screen
 * opens through the static prevGenie, which OnOpenUI uses only when none is set yet. It can also
 * be handed in afterwards through GetGenieData, GeniePrevData or SetGenieData. After the server
 * replies, points are deducted locally, and the animation scene receives the old icon, the new
 * data and prevPage.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 魔神強化の実行画面
/// 強化する魔神と、次のLv・それに要る魔神ポイント・所持魔神ポイントを表示する。
/// 強化ボタンで upgrade_majin を送り、強化演出（GenieAnimationMenu の GeniePowerUpAnimationMenu）へ進む。
/// 演出の後は強化前と強化後を並べて表示し、限界突破していれば限界突破演出、Lvが上がっていればレベルアップ演出を出す。
/// </summary>
public class GeniePowerUpExecuteMenu : UIBase
{
	/// 精霊パワーアップ経験値ゲージアニメーション再生フラグ（レベルアップ演出を閉じると GenieLevelUpOverlay が戻す）
	public static bool isPlayAnimationFlg = false;

	/// <summary>
	/// This is static, so it outlives this screen. Until the back button clears it, a new instance
	/// of the screen opens on the same genie.
	/// </summary>
	private static GenieListContentBuider prevGenie = null;	//!< 画面を開く前に選ばれた魔神

	[SerializeField]
	private GenieListContent genieIcon;		//!< 魔神アイコン
	[SerializeField]
	private UILabel nameLabel;				//!< 魔神名
	[SerializeField]
	private UILabel levelLabel;				//!< Lv
	[SerializeField]
	private UILabel attackLabel;			//!< 攻撃力
	[SerializeField]
	private UILabel nextLevelLabel;			//!< 強化で上がるLv
	[SerializeField]
	private UILabel needPointLabel;			//!< 次のLvに要る魔神ポイント
	[SerializeField]
	private UILabel nowPointLabel;			//!< 所持魔神ポイント
	[SerializeField]
	private GameObject resultObject;		//!< 強化結果の表示
	[SerializeField]
	private UILabel afterLevelLabel;		//!< 強化後のLv
	[SerializeField]
	private UILabel afterAttackLabel;		//!< 強化後の攻撃力

	private GenieListContentBuider nowGenie;	//!< 表示中の魔神
	/// <summary>
	/// Stays -1 until SetGenieData stores a page. The value is passed on to the animation and used
	/// when going back to the list.
	/// </summary>
	private int prevPage = -1;					//!< 戻ったときの魔神ページ

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		Initialized = true;

		resultObject.SetActive(false);
		if (nowGenie == null && prevGenie != null)
		{
			SetGenie(prevGenie);
		}
		yield break;
	}

	/// 画面を開く前に魔神を渡しておく
	public static void GetPrevGenieData(GenieListContent content)
	{
		prevGenie = CreateBuilder(content);
	}

	/// 強化する魔神の設定
	public void GetGenieData(GenieListContent content)
	{
		SetGenie(CreateBuilder(content));
	}

	/// 詳細画面から戻ったときの魔神の設定
	public void GeniePrevData(GenieListContent content)
	{
		SetGenie(CreateBuilder(content));
	}

	/// 強化演出の後：強化前と強化後を表示する
	/// <param name="_beforeData">強化前の魔神</param>
	/// <param name="_afterData">強化後の魔神データ</param>
	/// <param name="_prevPage">戻ったときのページ</param>
	/// <param name="_isPowerUp">パワーアップ中フラグ</param>
	public void SetGenieData(GenieListContent _beforeData, UserMajinParam _afterData, int _prevPage, bool _isPowerUp)
	{
		prevPage = _prevPage;
		int beforeLevel = _beforeData.Level;
		// The icon and top labels show the genie from before the upgrade, while the after labels
		// below show the reply, so both appear side by side.
		SetGenie(CreateBuilder(_beforeData));

		resultObject.SetActive(true);
		afterLevelLabel.text = _afterData.level.ToString();
		afterAttackLabel.text = _afterData.attack.ToString();

		// 強化後の値を今の魔神にする
		nowGenie.level = _afterData.level;
		nowGenie.attack = _afterData.attack;
		nowGenie.limitBreak = _afterData.limit_break;
		// The cost labels are recomputed from the new level. The level and attack labels above
		// still show the old values.
		SetNeedPoint();

		// A limit break takes priority: when both the limit break count and the level rose, only
		// GenieLimitBreakMenu opens. isPlayAnimationFlg stops the level-up overlay from opening
		// again while it is set.
		if (_isPowerUp && _afterData.limit_break > _beforeData.LimitBreakNum)
		{
			UIManager.LoadOverlay("GenieLimitBreakMenu", "Overlay");
		}
		else if (_isPowerUp && _afterData.level > beforeLevel && !isPlayAnimationFlg)
		{
			isPlayAnimationFlg = true;
			UIManager.LoadOverlay("GenieLevelUpMenu", "Overlay");
		}
	}

	/// 強化ボタン：upgrade_majin を送る
	public void OnClickPowerUpButton()
	{
		if (nowGenie == null)
		{
			return;
		}
		// 上限Lvでは限界突破（魔神ポイントは要らない: GenieDetailsMenu）、それ以外は次のLvの魔神ポイントが要る
		MstMajinLimitLevel limit = ModelManager.MasterDataModel.GetMstMajinLimitLevel(nowGenie.rarity);
		MstMajinGrowth growth = ModelManager.MasterDataModel.GetMstMajinGrowth(nowGenie.level + 1);
		// Picks the level cap for the current limit break count from the six caps of this rarity.
		// For example, limitBreak 2 gives limit_level3.
		int limitLevel = new int[] { limit.limit_level1, limit.limit_level2, limit.limit_level3, limit.limit_level4, limit.limit_level5, limit.limit_level6 }[nowGenie.limitBreak];
		// Below the cap, a missing growth row or too few points blocks the upgrade. At the cap the
		// request goes ahead without a point check. Example: at level 9 with a cap of 20, a need
		// of 300 and 250 points held, the popup opens.
		if (nowGenie.level < limitLevel && (growth == null || growth.need_majin_point > ModelManager.UserDataModel.uParam.majin_point))
		{
			UIManager.LoadOverlay("PopUpMenu", "Overlay", delegate(GameObject obj) {
				obj.GetComponent<PopUpMenu>().setPopMenu("[1e0a00]魔神ポイントが足りません。", "閉じる");
			});
			return;
		}
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		StartCoroutine(ModelManager.MenuDataModel.UpgradeMajin(nowGenie.id.ToString(), UpgradeCallback));
	}

	// 強化の結果：払った魔神ポイントと残りのカケラを反映して強化演出へ
	void UpgradeCallback(UpgradeMajinResponseParam param)
	{
		UserParam uParam = ModelManager.UserDataModel.uParam;
		// Points are deducted only when the level rose, by the cost listed for the new level. For
		// a one-level rise, that is the cost SetNeedPoint showed before the upgrade. A reply with
		// the same level deducts nothing.
		if (param.majin.level > nowGenie.level)
		{
			uParam.majin_point -= ModelManager.MasterDataModel.GetMstMajinGrowth(param.majin.level).need_majin_point;
		}
		uParam.majin_piece = param.now_pieces;

		// The icon has not been redrawn with the reply, so it is handed to the animation as the
		// state before the upgrade.
		GenieListContent before = genieIcon;
		UIManager.NextScene("GenieAnimationMenu", false, false, delegate(UIBase uiBase) {
			uiBase.GetComponent<GeniePowerUpAnimationMenu>().setMajinData(before, param.majin, prevPage, true);
		});
	}

	/// 魔神アイコン長押し：詳細を開く
	public void OnLongClickGenie()
	{
		if (nowGenie == null)
		{
			return;
		}
		SoundManager.PlaySEWithSeNo(SeNo.Select);
		UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", delegate(GameObject obj) {
			obj.GetComponent<GenieDetailsMenu>().GetGenieData(genieIcon);
		});
	}

	/// 戻るボタン：強化一覧へ、元のページで戻る
	public void OnClickBackButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		// Clearing prevGenie stops the next opening of this screen from restoring this genie.
		prevGenie = null;
		UIManager.PrevScene("GeniePowerUpMenu", true, delegate(UIBase uiBase) {
			GeniePowerUpMenu menu = uiBase.GetComponent<GeniePowerUpMenu>();
			if (menu != null)
			{
				// The list reopens at the page stored by SetGenieData, or at -1 if that never ran.
				menu.GetPrevScenePage(prevPage);
			}
		});
	}

	// 表示の更新
	void SetGenie(GenieListContentBuider builder)
	{
		nowGenie = builder;
		genieIcon.GenieContentInitialize(builder);
		nameLabel.text = builder.charaName;
		levelLabel.text = builder.level.ToString();
		attackLabel.text = builder.attack.ToString();
		SetNeedPoint();
	}

	// 次のLv、それに要る魔神ポイントと所持魔神ポイント
	void SetNeedPoint()
	{
		// When there is no growth row for level + 1, the labels show dashes. The held points are
		// refreshed in every case.
		MstMajinGrowth growth = ModelManager.MasterDataModel.GetMstMajinGrowth(nowGenie.level + 1);
		nextLevelLabel.text = (growth != null) ? growth.level.ToString() : "-";
		needPointLabel.text = (growth != null) ? growth.need_majin_point.ToString() : "-";
		nowPointLabel.text = ModelManager.UserDataModel.uParam.majin_point.ToString();
	}

	// リストの魔神から値を写す（リストは画面遷移で消える）
	static GenieListContentBuider CreateBuilder(GenieListContent content)
	{
		GenieListContentBuider builder = new GenieListContentBuider();
		builder.id = content.ID;
		builder.charaID = content.CharaID;
		builder.charaName = content.CharaName;
		builder.attribute = content.Attribute;
		builder.skillName = content.SkillName;
		builder.skillDescription = content.SkillDescription;
		builder.equipCharaID = content.EquipCharaID;
		builder.level = content.Level;
		builder.rarity = content.Rarity;
		builder.weaponID = content.WeaponID;
		builder.sellPrice = content.SalePrice;
		builder.attack = content.Attack;
		builder.limitBreak = content.LimitBreakNum;
		builder.iconTexture = content.IconTexture;
		builder.isCheck = content.IsCheck;
		return builder;
	}
}
