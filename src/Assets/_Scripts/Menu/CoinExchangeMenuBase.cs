/*
 * Fills one dialog with the title and body for one of three coin exchange states. Each state shows
 * the user's current magic stone count, read at the moment InitializeMenu is called. The shop
 * button leaves for the shop scene and the other button only removes the overlay.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// コイン交換の確認・完了・魔光石不足の表示
/// </summary>
public class CoinExchangeMenuBase : UIBase
{
	public enum SettingUIType
	{
		Check,
		Finish,
		StoneInsufficient,
	}

	[SerializeField] UILabel _TitleLabel;
	[SerializeField] UILabel _Label;

	public override IEnumerator OnOpenUI()
	{
		Initialized = true;
		return base.OnOpenUI();
	}

	public void InitializeMenu(SettingUIType setUIType)
	{
		int magicStone = ModelManager.UserDataModel.uParam.magic_stone;
		switch (setUIType)
		{
		case SettingUIType.Check:
			_TitleLabel.text = "コインを交換する";
			// The [b] tags make the stone count bold in the label's markup.
			_Label.text = "魔光石をコインと交換しますか？\n\n[b]所持魔光石：" + magicStone + "[/b]";
			break;
		case SettingUIType.Finish:
			_TitleLabel.text = "交換完了";
			_Label.text = "コインを交換しました\n\n[b]所持魔光石：" + magicStone + "[/b]";
			break;
		case SettingUIType.StoneInsufficient:
			_TitleLabel.text = "魔光石が足りません";
			_Label.text = "必要な魔光石が足りません\n魔光石を購入しますか？\n\n[b]所持魔光石：" + magicStone + "[/b]";
			break;
		}
	}

	public void OnClicGoStoneShopButton()
	{
		// The overlay is destroyed first, and then the shop scene is loaded.
		UIManager.DestroyOverlay("Overlay");
		UIManager.NextScene("ShopMenu", true, false, null);
	}

	public void OnClickDestroyButton()
	{
		UIManager.DestroyOverlay("Overlay");
	}
}
