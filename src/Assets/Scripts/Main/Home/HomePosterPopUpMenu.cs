/*
 * Banner popup that keeps the BannerParam given through setBannerParam. Go closes the overlay and
 * loads the banner's scene, and for event quests it first passes the argument along.
 * setBannerParam must run before Go is pressed.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ホームのポスター（イベントバナー）を押した時の案内。「行く」でバナーの飛び先へ
/// </summary>
public class HomePosterPopUpMenu : UIBase
{
	private BannerParam bannerParam;

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		// Depth 91 puts this panel above panels with a lower depth.
		GetComponent<UIPanel>().depth = 91;
		Initialized = true;
		yield break;
	}

	public void setBannerParam(BannerParam bParam)
	{
		bannerParam = bParam;
	}

	public void OnClickedGoButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		UIManager.CloseOverlay("Overlay");
		if ((BannerActionType)bannerParam.action == BannerActionType.EVENT_QUEST)
		{
			// 特定のイベントダンジョンがあるときはここで値をセット
			DungeonDifficultyMenu.SetEventDataFromHome(bannerParam.argument);
		}
		UIManager.NextScene(bannerParam.sceneName);
	}

	public void OnClickedCloseButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		UIManager.CloseOverlay("Overlay");
	}
}
