/*
 * Shows the player's name, currencies and stamina. Stamina and its recovery timer are refreshed
 * every frame from UserDataModel, while currency labels change only when headerUpDate runs. A
 * static instance, set in OnOpenUI and cleared in OnDestroy, lets other code call HeaderUpdate and
 * SetHeaderEnable.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ヘッダークラス(ダンジョン後半探索時)
/// </summary>
public class DefaultHeader : HeaderBase
{
	private static DefaultHeader instance;
	
	[SerializeField]  private UILabel	stoneLabel;
	[SerializeField]  private UILabel	coinLabel;
	[SerializeField]  private UILabel	majinPointLabel;
	[SerializeField]  private UILabel	nameLabel;
	[SerializeField]  private UILabel	staminaPointLabel;
	[SerializeField]  private UILabel	remainTimeLabel;
	[SerializeField]  private UISprite	staminaPointSlider;
    [SerializeField]  private GameObject staminaButton;
	[SerializeField]  private GameObject shopButton;
		
	protected override void OnDestroy()
	{
		base.OnDestroy();
		instance = null;
	}

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
 		Initialized = true;
		instance = this;
		UserParam param = ModelManager.UserDataModel.uParam;
		// The name is filled only when user parameters are already loaded; headerUpDate sets it
		// again later.
		if(param != null){
			nameLabel.text = ""+ param.name ; 
		}
        yield break;
	}

	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		int stamina = ModelManager.UserDataModel.stamina;
		// Read every frame, so uParam must be loaded while the header is active.
		int max_stamina = ModelManager.UserDataModel.uParam.max_stamina;
		staminaPointLabel.text = "" + stamina + " / " +  max_stamina;
		staminaPointSlider.fillAmount = (float)stamina / (float)max_stamina ;
		
		// At full stamina the countdown is blanked, so it shows only while recovering.
		if(stamina == max_stamina){
			remainTimeLabel.text = "";
			return;
		}
		int remain_sec = ModelManager.UserDataModel.remainTime;
		
		// Only the remainder within a 300-second cycle is shown: for remain_sec 425, 425 % 300 =
		// 125, giving 02 : 05.
		int m = remain_sec % 300/60;
		int s = (remain_sec % 300)%60;
		
		remainTimeLabel.text = "あと " + m.ToString("00") + " : " + s.ToString("00");
	}
	
	public override void setEnableHeader(bool flg)
	{
        gameObject.SetActive(flg);
	}
	
	public static void SetHeaderEnable(bool flg)
	{
		// Dereferences instance without a check, so the header must have opened. HeaderUpdate
		// instead returns quietly when no header exists.
		instance.setEnableHeader(flg);
	}

    /// <summary>
    /// ショップ画面へ遷移するボタン
    /// </summary>
    public void ONClickedShopButton()
    {
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1.0f, false);
		// When already on ShopMenu, the click only plays the sound.
		if(UIManager.GetCurentSceneName() == "ShopMenu"){
			return;
		}
		if(HomeMenu.FinishTutorialFlg == true)
		{
			ModelManager.UserDataModel.LogShowMenuAfterTutorial(FirstHomeLog.Header_Shop) ;	
		}

        UIManager.DestroyOverlay("Overlay");
        UIManager.NextScene("ShopMenu");
    }
	
	public override void headerUpDate()
    {
        UserParam param = ModelManager.UserDataModel.uParam;

        // Capped for display: stones at 99999, gold and majin_point at 99999999.
        int stoneNum = Mathf.Min(param.magic_stone, 99999);
        stoneLabel.text = stoneNum.ToString();

        int coinNum = Mathf.Min(param.gold, 99999999);
        coinLabel.text = coinNum.ToString();

        int majinNum = Mathf.Min(param.majin_point, 99999999);
        majinPointLabel.text = majinNum.ToString();

        nameLabel.text = param.name;
    }

    public static void HeaderUpdate()
    {
        if (instance == null)
        {
            return;
        }
        instance.headerUpDate();
    }
	/// <summary>
	/// ヘッダータップから回復画面の呼び出し
	/// </summary>
    public void OnClickedStaminaBar()
    {
		if(HomeMenu.FinishTutorialFlg == true){
			ModelManager.UserDataModel.LogShowMenuAfterTutorial(FirstHomeLog.Header_HealRequest) ;
		}
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0, 1.0f, false);			
		// Opens stamina recovery as an overlay, leaving the current scene in place.
		UIManager.LoadOverlay("ShopStaminaHealMenu", "Overlay");
	
    }
    public void setEnableShopButton(bool flg)
    {
		shopButton.SetActive(flg);  //ショップボタン
    }
    public void setEnableStaminaButton(bool flg)
    {
		staminaButton.SetActive(flg);  //スタミナボタン
    }
}
