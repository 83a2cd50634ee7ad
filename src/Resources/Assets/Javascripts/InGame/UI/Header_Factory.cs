/*
 * Factory-screen header that writes the user's ether, dark ether, gold and magic stone counts into
 * labels and fills two sliders with each ether amount divided by its tank's capacity. Start stores
 * the live instance in a static field and OnDestroy clears it, so the static HeaderUpDate can be
 * called from anywhere and does nothing while no header exists. labelUpDate reads uParam, which is
 * only set in OnOpenUI, so a refresh before that point would dereference an unset field.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ヘッダークラス
/// </summary>
public class FactoryHeader : HeaderBase
{
	private static FactoryHeader instance;
	
	[SerializeField]  private UILabel	rankLabel;
	[SerializeField]  private UILabel	etherLabel;
	[SerializeField]  private UILabel	darkEtherLabel;
	[SerializeField]  UISlider			etherSlider;
	[SerializeField]  UISlider			darkEtherSlider;
	[SerializeField]  private UILabel	userMoneyLabel;
	[SerializeField]  private UILabel	userStoneLabel;
	
	private UserParam			uParam;		// ユーザ（WebAPI）
		
	public enum HeaderLabelCommand
	{
		Ether,
		DarkEther,
		Coin,
		Stone,
		Rank,
		All
	}
	
	protected override void OnDestroy()
	{
		instance = null;
	}

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
 		Initialized = true;
		// Caches the model's user parameters for labelUpDate to read.
		uParam	=	ModelManager.UserDataModel.uParam;
		
        yield break;
	}
    /// <summary>
    /// Window の初期化
    /// </summary>
	protected override void Start()
	{
		instance = this;
		base.Start();
	}
	
	protected override void Update()
	{
	}
	
	/// <summary>
	/// ヘッダー情報更新
	/// </summary>
	public void labelUpDate(HeaderLabelCommand command)
    {
		FactoryManager fm = FactoryManager.getSingleton();
		
		switch(command)
		{
			case HeaderLabelCommand.Ether:
				etherLabel.text =  "" + uParam.aether;
				if(fm.etherTankData != null) {
					// Slider fill ratio: for example, 300 ether with a tank limit of 1200 gives
					// 0.3. With no tank data, the slider is emptied.
					etherSlider.value = (float)uParam.aether / (float)fm.etherTankData.limitCapacity;
				}else{
				etherSlider.value = 0;
				}
				break;
			case HeaderLabelCommand.DarkEther:
				darkEtherLabel.text = "" + uParam.dark_aether;
				if(fm.darkEtherTankData != null) {
					darkEtherSlider.value = (float)uParam.dark_aether / (float)fm.darkEtherTankData.limitCapacity;
				}else{
					darkEtherSlider.value = 0;				
				}
				break;
			case HeaderLabelCommand.Coin:
				userMoneyLabel.text = "" + uParam.gold;			
				break;
			case HeaderLabelCommand.Stone:
				userStoneLabel.text = "" + uParam.magic_stone;			
				break;
			case HeaderLabelCommand.Rank:
				break;
			case HeaderLabelCommand.All:
				// All refreshes the four resource labels through recursive calls. Rank is not
				// among them.
				labelUpDate(HeaderLabelCommand.Ether);
				labelUpDate(HeaderLabelCommand.DarkEther);
				labelUpDate(HeaderLabelCommand.Coin);
				labelUpDate(HeaderLabelCommand.Stone);
				break;
		}
    }

    public static void HeaderUpDate(HeaderLabelCommand command)
    {
        if (instance == null)
        {
            return;
        }
        instance.labelUpDate(command);
    }
	
   /// <summary>
    /// 工房画面2へ遷移するボタン
    /// </summary>
    public void OnClickedShopButton()
    {
 		UIManager.NextScene("FactoryMenu2");
	
	}
}
