/*
 * Runs the shop hub screen. Opening it starts the home BGM, highlights the footer's shop button,
 * waits in fadeTime for sound loading and then plays an NPC greeting voice. Closing waits for the
 * same loading but gives up after 30 seconds. Each click handler and each open method loads one
 * sub-shop overlay into the "Overlay" layer, and only the click handlers play a sound.
 */
using System.Collections;
using Master;
using UnityEngine;

public class ShopMenu : UIBase
{
   
    #region LoadCallback

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    #endregion

    #region OpenCloseCallback

    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        SoundManager.PlayBGM(BgmNo.HOME , 0, 0.0f, 1.0f, 1f, 0.0f, 1.0f, 0.0f);
        Initialized = true;
        // Footer
        DefaultFooter.changeFooterButton(FooterBase.FooterButtonEnum.Shop);

		// The greeting voice below starts only after fadeTime has finished waiting for sound
		// loading.
		yield return StartCoroutine(fadeTime());

		// ロード終了後ボイス再生
		float volume1004 = SoundManager.GetCharaVoiceVolume(1004);
		SoundManager.PlayVoiceAssetBundleStringPath("npcMenu","nunly" , "sys_00001_05.mp3", volume1004);
    }

	/// <summary>
	/// Waits while a copy is in progress, clears voiceDataSet, starts a load with 50 and then polls
	/// LoadEnd once per frame.
	/// </summary>
	IEnumerator fadeTime(){
		while(SoundManager.CopyNowLoading == true){
			yield return 0;
		}
		SoundManager.voiceDataSet = string.Empty;
		SoundManager.setStart(50);
		while(SoundManager.LoadEnd()==false){
			yield return 0;
		}
	
	}

    public override IEnumerator OnCloseUI()
    {
        base.OnCloseUI();
        Initialized = false;
		// The countdown keeps closing from hanging if loading never ends. At 60 fps it gives up
		// after about 1800 frames.
		float timer=30;
		while(SoundManager.LoadEnd()==false)
		{
			timer -= Time.deltaTime;
			if(timer<0)break;
			yield return 0;
		}
    }

    #endregion

    public void OnClickedStoneShopMenuButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f);
        UIManager.LoadOverlay("StoneShopMenu", "Overlay", null);
    }

    public void OnClickedItemShopMenuButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f);
        UIManager.LoadOverlay("ItemShopMenu", "Overlay", null);
    }

    public void OnClickedExtendButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f);
        UIManager.LoadOverlay("ShopExtendMenu", "Overlay", null);
    }

    public void OnClickedStaminaHealButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f);
        UIManager.LoadOverlay("ShopStaminaHealMenu", "Overlay", null);
    }
    
    /// <summary>
    /// 魔光石ショップを開く
    /// タイトルからの遷移用
    /// </summary>
    public void openStoneShop()
    {
        UIManager.LoadOverlay("StoneShopMenu", "Overlay", null);
    }

    /// <summary>
    /// 拡張ショップのウィンドを開く
    /// タイトルからの遷移用
    /// </summary>
    public void openExtendShop()
    {
        UIManager.LoadOverlay("ShopExtendMenu", "Overlay", null);
    }
    
}
