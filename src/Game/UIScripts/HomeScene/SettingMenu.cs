/*
 * Drives the settings overlay, where sliders and buttons write straight into the static Config for
 * volumes, online mode, handedness, effect quality and shadow quality. Start calls InitializeMenu
 * so the widgets show the current Config before the user touches them. Update advances two timers,
 * so dragging the SE or voice slider plays a sample at most once per 0.25 s instead of on every
 * change. Config.SaveConfig is called only from the back button. The text-input submit handlers
 * clamp typed numbers into private fields, and a separate button shows a random eight-digit code
 * in a popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Master;

public class SettingMenu : UIBase
{
    #region UnityEditor

    [SerializeField]
    private GameObject ShadowHighButton;

    [SerializeField]
    private GameObject ShadowLowButton;
    [SerializeField]
    private GameObject EffectHighButton;

    [SerializeField]
    private GameObject EffectLowButton;

    [SerializeField]
    private GameObject RightHandButton;

    [SerializeField]
    private GameObject LeftHandButton;

    [SerializeField]
    private UILabel InputBGM;

    [SerializeField]
    private UILabel InputSE;

    [SerializeField]
    private UILabel InputVoice;

    [SerializeField]
    private UISlider bgmVolume;

    [SerializeField]
    private UISlider seVolume;

    [SerializeField]
    private UISlider voiceVolume;

    [SerializeField]
    private AudioClip voiceAudio;
    [SerializeField]
    private UILabel InputOnline;

    [SerializeField]
    private UILabel OfflineLabel;

    [SerializeField]
    private UISlider OnlineButton;

	[SerializeField]
	private UISprite OnlineButtonSprite;

	[SerializeField]
	private UISlider HandButton;


	[SerializeField]
	private UILabel InputHand;

	[SerializeField]
	private UILabel HandLabel;

    #endregion

    #region FieldConstant
	//文字列からSE音→再生速度が速すぎて聞こえないのを防止
	private const float SEInterval    = 0.25f;
	/// <summary>
	/// This is the minimum number of seconds between sample sounds while a slider is dragged. It is
	/// compared against SETimer and VoiceTimer, which Update advances.
	/// </summary>
	private const float VoiceInterval = 0.25f;
    #endregion

    #region FieldVariable
    
    /// <summary>
    /// Holds the clamped result of the BGM text input, with a default of 50 and a range of 0 to
    /// 100. The SE and voice fields below follow the same rule.
    /// </summary>
    private float BGMValue = 50f;

    private float SEValue = 50f;

    private float VoiceValue = 50f;

    /// <summary>
    /// The online and hand inputs are clamped to 0 to 1, matching the slider end values that serve
    /// as on and off.
    /// </summary>
    private float OnlineValue = 1f;

    private float HandValue = 1f;

	/// <summary>
	/// Counts the seconds since the last SE or voice sample played, and is reset to zero each time
	/// one plays.
	/// </summary>
	private float SETimer    = 0.0f;
	private float VoiceTimer = 0.0f;

	/// <summary>
	/// This sprite is put on the online switch whenever it shows the off state.
	/// </summary>
	private string SliderSpriteName = "middle_button04";

	/// <summary>
	/// Tints the selected button of a high/low or right/left pair, while OFFColor greys its
	/// partner.
	/// </summary>
	private Color32 ONColor = new Color32 (220, 255, 62, 255);
	private Color32 OFFColor = new Color32 (167, 167, 167, 255);

    #endregion

    #region onloadCallback

    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();

        Initialized = true;

        // Pins the panel depth to 91, the same base depth StoneShopMenu uses.
        GetComponent<UIPanel>().depth = 91;
        yield break;
    }

    #endregion

    #region UnityFunction

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Loads the current Config values into the sliders and labels.
        InitializeMenu();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

		// The timers only grow and are only compared, so after a long idle period the next slider
		// change plays its sample at once.
		SETimer     += Time.deltaTime;
		VoiceTimer  += Time.deltaTime;
    }

    #endregion

    #region Function

    /// <summary>
    /// Copies the slider value into Config and reapplies the volumes at once. Nothing is saved
    /// until OnClickBackButton.
    /// </summary>
    public void OnValueChangeBGM()
    {
		Config.bgmVolume = bgmVolume.value;
		Config.SetSoundVolume ();
    }

    public void OnValueChangeSE()
    {
		Config.seVolume = seVolume.value;
		Config.SetSoundVolume ();
		// Throttles the sample sound. With SEInterval at 0.25, a drag that changes the value every
		// frame at 60 fps plays the decide sound about once every 15 frames.
		if( SETimer > SEInterval){
			SETimer = 0.0f;
			SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f);
		}
    }

    public void OnValueChangeVoice()
    {
		Config.voiceVolume = voiceVolume.value;
		Config.SetSoundVolume ();
		if( VoiceTimer > VoiceInterval){
			VoiceTimer = 0.0f;
			// Plays the sample clip assigned in the inspector on the voice channel.
			SoundManager.Instance.VoiceChannel.PlayVoice (voiceAudio, 1.0f);
		}
    }
   
	public void OnClickBackButton()
	{
        SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0.0f, 1.0f);
        // This is the only place the settings are saved, so every change made in this menu is
        // written out when the user leaves through this button.
        Config.SaveConfig();
		UIManager.CloseOverlay( "Overlay" );
		// Swaps this overlay for the home root menu in the same overlay layer.
		UIManager.LoadOverlay( "HomeRootMenu" , "Overlay" , null );
	}

    public void OnValueChangeOnline()
    {
        // Uses exact comparisons, so only the end values 1 and 0 change the mode. An in-between
        // value leaves Config.IsOnlineMode as it was, and the label is then redrawn from the
        // current mode.
        if (OnlineButton.value == 1f)
        {
            Config.IsOnlineMode = true;
        }
        else if(OnlineButton.value == 0f)
        {
            Config.IsOnlineMode = false;
        }
        if (Config.IsOnlineMode)
        {
            OfflineLabel.text = "あり";
        }
        else
        {
            OfflineLabel.text = "なし";
			OnlineButtonSprite.spriteName = SliderSpriteName;
        }
    }

	/// <summary>
	/// Copies Config into the widgets. The online and hand sliders act as two-position switches,
	/// with 1 meaning online or right-handed and 0 meaning offline or left-handed.
	/// </summary>
	private void InitializeMenu()
	{

		bgmVolume.value = Config.bgmVolume;
		seVolume.value = Config.seVolume;
		voiceVolume.value = Config.voiceVolume;

		if (Config.IsOnlineMode)
        {
            OfflineLabel.text = "あり";
			OnlineButton.value = 1f;
        }
        else
        {
            OfflineLabel.text = "なし";
			OnlineButton.value = 0f;
			OnlineButtonSprite.spriteName = SliderSpriteName;
        }

		if( Config.handedness == HandednessType.RIGHT ){
			HandLabel.text = "右手向け";
            HandButton.value = 1f;
		}else{
			HandLabel.text = "左手向け";
			HandButton.value = 0f;
		}
		
	}

	/// <summary>
	/// The right/left, effect and shadow button pairs all follow one pattern. Each plays the select
	/// sound, stores the choice in Config, tints the chosen button's child sprite ON and tints its
	/// partner OFF.
	/// </summary>
	public void OnClickRightHandButton()
	{
        SoundManager.PlaySEWithSeNo(SeNo.Select, 0.0f, 1.0f);
		Config.handedness = HandednessType.RIGHT;
		RightHandButton.GetComponentInChildren<UISprite>().color = ONColor;
		LeftHandButton.GetComponentInChildren<UISprite>().color = OFFColor;
	}

	public void OnClickLeftHandButton()
	{
        SoundManager.PlaySEWithSeNo(SeNo.Select, 0.0f, 1.0f);
		Config.handedness = HandednessType.LEFT;
		RightHandButton.GetComponentInChildren<UISprite>().color = OFFColor;
		LeftHandButton.GetComponentInChildren<UISprite>().color = ONColor;
	}

	public void OnClickEffectHighButton()
	{
        SoundManager.PlaySEWithSeNo(SeNo.Select, 0.0f, 1.0f);
		Config.effectQuality = EffectQualityType.HIGH;
		EffectHighButton.GetComponentInChildren<UISprite>().color = ONColor;
		EffectLowButton.GetComponentInChildren<UISprite>().color = OFFColor;
	}

	public void OnClickEffectLowButton()
	{
        SoundManager.PlaySEWithSeNo(SeNo.Select, 0.0f, 1.0f);
		Config.effectQuality = EffectQualityType.LOW;
		EffectHighButton.GetComponentInChildren<UISprite>().color = OFFColor;
		EffectLowButton.GetComponentInChildren<UISprite>().color = ONColor;
	}

	public void OnClickShadowHighButton()
	{
        SoundManager.PlaySEWithSeNo(SeNo.Select, 0.0f, 1.0f);
		Config.shadowQuality = ShadowQualityType.HIGH;
		ShadowHighButton.GetComponentInChildren<UISprite>().color = ONColor;
		ShadowLowButton.GetComponentInChildren<UISprite>().color = OFFColor;
	}

	public void OnClickShadowLowButton()
	{
        SoundManager.PlaySEWithSeNo(SeNo.Select, 0.0f, 1.0f);
		Config.shadowQuality = ShadowQualityType.LOW;
		ShadowHighButton.GetComponentInChildren<UISprite>().color = OFFColor;
		ShadowLowButton.GetComponentInChildren<UISprite>().color = ONColor;
	}



	public void OnSubmitInputBGM()
	{
        // TryParse writes straight into BGMValue, and an in-range value is parsed again from the
        // same text, so it stays unchanged. Out-of-range input is clamped and the input box is
        // rewritten: "150" becomes 100 and "-5" becomes 0. Text that doesn't parse resets both the
        // field and the box to 50.
        if (float.TryParse (InputBGM.text, out BGMValue))
        {
            if (BGMValue > 100f)
            {
                InputBGM.GetComponentInChildren<UIInput>().value = "100";
                BGMValue = 100f;
            }
            else if (BGMValue < 0f)
            {
                InputBGM.GetComponentInChildren<UIInput>().value = "0";
                BGMValue = 0f;
            }
            else
            {
                BGMValue = float.Parse(InputBGM.text);
            }
        }
        else
        {
            BGMValue = 50f;
            InputBGM.GetComponentInChildren<UIInput>().value = "50";
        }
	}

	public void OnSubmitInputSE()
	{
        // Applies the same 0 to 100 clamping and the same fallback to 50 as OnSubmitInputBGM, here
        // to the SE input.
        if (float.TryParse (InputSE.text, out SEValue))
        {
            if (SEValue > 100f)
            {
                InputSE.GetComponentInChildren<UIInput>().value = "100";
                SEValue = 100f;
            }
            else if (SEValue < 0f)
            {
                InputSE.GetComponentInChildren<UIInput>().value = "0";
                SEValue = 0f;
            }
            else
            {
                SEValue = float.Parse(InputSE.text);
            }
        }
        else
        {
            SEValue = 50f;
            InputSE.GetComponentInChildren<UIInput>().value = "50";
        }
	}

    #region Voice
	public void OnSubmitInputVoice()
	{
        // Applies the same 0 to 100 clamping and the same fallback to 50 as OnSubmitInputBGM, here
        // to the voice input.
        if (float.TryParse(InputVoice.text, out VoiceValue))
        {
            if (VoiceValue > 100f)
            {
                InputVoice.GetComponentInChildren<UIInput>().value = "100";
                VoiceValue = 100f;
            }
            else if (VoiceValue < 0f)
            {
                InputVoice.GetComponentInChildren<UIInput>().value = "0";
                VoiceValue = 0f;
            }
            else
            {
                VoiceValue = float.Parse(InputVoice.text);
            }
        }
        else
        {
            VoiceValue = 50f;
            InputVoice.GetComponentInChildren<UIInput>().value = "50";
        }
	}
    #endregion

    public void OnClickInputOnline()
    {
        // Flips the online switch between its ends, and any value other than 1 becomes 1.
        if (OnlineButton.value == 1f)
        {
            Debug.Log("aaa");
            OnlineButton.value = 0f;
        }
        else
        {
            Debug.Log("ddd");
            OnlineButton.value = 1f;
        }
    }

    public void OnSubmitInputOnline()
    {
        // Unlike the volume inputs, this clamps values at or beyond the ends to 1 or 0. When the
        // text doesn't parse, TryParse leaves OnlineValue at 0 and the input box is not touched.
        if (float.TryParse(InputOnline.text, out OnlineValue))
        {
            if (OnlineValue >= 1f)
            {
                InputOnline.GetComponentInChildren<UIInput>().value = "1";
                OnlineValue = 1f;
            }
            else if (OnlineValue <= 0f)
            {
                InputOnline.GetComponentInChildren<UIInput>().value = "0";
                OnlineValue = 0f;
            }
            else
            {
                OnlineValue = float.Parse(InputOnline.text);
            }
        }
    }

    public void OnSubmitInputHand()
    {
        Debug.Log("InputHand.text" + InputHand.text);
        // Applies the same 0 to 1 clamping as OnSubmitInputOnline, here to the hand input.
        if (float.TryParse(InputHand.text, out HandValue))
        {
            if (HandValue >= 1f)
            {
                InputHand.GetComponentInChildren<UIInput>().value = "1";
                HandValue = 1f;
            }
            else if (HandValue <= 0f)
            {
                InputHand.GetComponentInChildren<UIInput>().value = "0";
                HandValue = 0f;
            }
            else
            {
                HandValue = float.Parse(InputHand.text);
            }
        }
    }

    public void OnClickInputHand()
    {
        // Flips the hand switch, and any value other than 1 becomes 1.
        if (HandButton.value == 1f)
        {
            HandButton.value = 0f;
        }
        else
        {
            HandButton.value = 1f;
        }
    }

	public void OnValueChangeHand()
	{
        // As in OnValueChangeOnline, only the exact values 1 and 0 update Config.handedness. The
        // label is then redrawn from Config.
        if (HandButton.value == 1f)
        {
            Config.handedness = HandednessType.RIGHT;
        }
        else if (HandButton.value == 0f)
        {
            Config.handedness = HandednessType.LEFT;
        }
		
		if( Config.handedness == HandednessType.RIGHT ){
			HandLabel.text = "右手向け";
		}else{
			HandLabel.text = "左手向け";
		}
	}

    #region PingCode

    public void OnClickLockButton()
    {
    }

    #endregion

    /// <summary>
    /// Asks the SettingMenuBase on the given object to show its certification view, and ignores a
    /// null menu.
    /// </summary>
    public void Certification(GameObject menu)
    {
        if (menu != null)
        {
            menu.GetComponent<SettingMenuBase>().InitializeMenu(SettingMenuBase.SettingUIType.Certification);
        }
    }

	// 押下時ポップアップ表示
	public void OnClickCodePublishButton()
	{
		// 決定音
		SoundManager.PlaySEWithSeNo( SeNo.Decide , 0.0f , 1.0f );

		// ポップアップパーツ
		string code = UnityEngine.Random.Range(0, 10).ToString()
			+ UnityEngine.Random.Range(0, 10).ToString()
			+ UnityEngine.Random.Range(0, 10).ToString()
			+ UnityEngine.Random.Range(0, 10).ToString()
			+ UnityEngine.Random.Range(0, 10).ToString()
			+ UnityEngine.Random.Range(0, 10).ToString()
			+ UnityEngine.Random.Range(0, 10).ToString()
			+ UnityEngine.Random.Range(0, 10).ToString();

		// The code is eight independent digits. Each comes from Random.Range(0, 10), whose upper
		// bound is exclusive, so leading zeros can appear and the code is kept as a string. The
		// popup's close callback does nothing.
		UIManager.LoadOverlay("PopUpMenu", "Overlay", (GameObject obj) =>
		{
            obj.GetComponent<PopUpMenu>().setPopMenu(()=>{
                return;
            }, "引き継ぎコードを発行しました。\n\n" + code + "\n\n", "閉じる", true, 350);
		});
	}

	/// <summary>
	/// Puts the popup's "Scroll View" child panel one depth above the popup panel so its content
	/// draws on top.
	/// </summary>
	public void CallBackCodePublishButton(GameObject menu)
	{
		// デプスを調整
		menu.transform.FindChild("Scroll View").GetComponent<UIPanel>().depth = menu.GetComponent<UIPanel>().depth + 1;
	}

    #endregion
}
