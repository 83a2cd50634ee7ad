/*
 * Drives one cloak-equip button: callers toggle its select, new, equip and voice indicators, set a
 * count label and character sprite, and grey it out when disabled. The avatar-part icon is loaded
 * through AvatarPartsManager. If the texture is not ready yet, the part is stored in reqTex with
 * texChangeReq set, and Update polls each frame until GetIconTexture returns it. nowTex lets a
 * repeat call for the part already shown skip reloading.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorCloakEquipButton : MonoBehaviour {

	/// <summary>
	/// An actor missing from this map makes SetEquipCharaIcon throw KeyNotFoundException.
	/// </summary>
	private static Dictionary<ActorName,string> SpriteNameList = new Dictionary<ActorName, string>(){ {ActorName.LILY,"chara_icon1"}, {ActorName.DASENKA,"chara_icon2"}, {ActorName.RANATE,"chara_icon3"}, {ActorName.SINGH,"chara_icon4"}, {ActorName.ROWE,"chara_icon5"}, {ActorName.ALBERT,"chara_icon6"}};

	[SerializeField]
	private GameObject _selectFrame;
	private GameObject SelectFrame{get{return (this._selectFrame);}}

	[SerializeField]
	private GameObject _newIcon;
	private GameObject NewIcon{get{return (this._newIcon);}}

	[SerializeField]
	private UITexture _avatarPartsIcon;
	private UITexture AvatarPartsIcon{get{return (this._avatarPartsIcon);}}

	[SerializeField]
	private GameObject _countFrame;
	private GameObject CountFrame{get{return (this._countFrame);}}
	
	[SerializeField]
	private UILabel _countLabel;
	private UILabel CountLabel{get{return (this._countLabel);}}

	[SerializeField]
	private GameObject _equipIcon;
	private GameObject EquipIcon{get{return (this._equipIcon);}}

	[SerializeField]
	private UISprite _charaSprite;
	private UISprite CharaSprite{get{return (this._charaSprite);}}

	[SerializeField]
	private UISprite _voiceIconSprite;
	private UISprite VoiceIconSprite{get{return (this._voiceIconSprite);}}

	/// <summary>
	/// Part whose texture is currently shown, or NONE when the icon is empty.
	/// </summary>
	private AvatarParts nowTex = AvatarParts.NONE;
	private AvatarParts reqTex = AvatarParts.NONE;
	private bool texChangeReq = false;
	
	public void SetSelectFrame(bool _sw)
	{
		SelectFrame.SetActive(_sw);
	}

	public void SetNewIcon(bool _sw)
	{
		NewIcon.SetActive(_sw);
	}

	public void SetCount(int _count)
	{
		// Only counts above one are shown, so 3 gives "×3" while 1 or 0 hides the label.
		if(_count > 1){
			this.CountLabel.text = "×" + _count.ToString();
			this.CountLabel.gameObject.SetActive(true);
		}
		else{
			this.CountLabel.gameObject.SetActive(false);
		}
	}

	public void SetAvatarIconTexture(AvatarParts _parts)
	{
		// Passing NONE cancels a pending request so Update cannot later replace the cleared icon.
		if (_parts == AvatarParts.NONE) {
			this.texChangeReq = false;
		}
		if( nowTex != _parts)
		{
			if (_parts != AvatarParts.NONE) {
				SingletonBehaviourBase<AvatarPartsManager>.Instance.LoadIcon (_parts);
				Texture icon = AvatarPartsManager.GetIconTexture (_parts);
				if (icon) {
					// The widget is switched off and on around the texture change so it redraws.
					AvatarPartsIcon.gameObject.SetActive (false);
					AvatarPartsIcon.mainTexture = icon;
					AvatarPartsIcon.gameObject.SetActive (true);
					nowTex = _parts;
					this.texChangeReq = false;
				} else {
					AvatarPartsIcon.mainTexture = null;
					// nowTex is reset to NONE so a later call for the same part is not skipped and
					// retries.
					nowTex = AvatarParts.NONE;
					texChangeReq = true;
					reqTex = _parts;
				}
			} else {
				// テクスチャ無しの場合強制Disable更新
				AvatarPartsIcon.gameObject.SetActive (false);
				AvatarPartsIcon.mainTexture = null;
				AvatarPartsIcon.gameObject.SetActive (true);
				nowTex = AvatarParts.NONE;
			}
		}
	}

	public void SetEquipIconDisp(bool sw)
	{
		EquipIcon.SetActive(sw);
	}

	public void setEnableIcon(bool isEnable)
	{
		UIButton sButton = GetComponent<UIButton>();

		if(isEnable == true){
			// The button's disabled tint is set to match the icon tint before isEnabled is
			// applied.
			sButton.disabledColor = Color.white;
			AvatarPartsIcon.color = Color.white;
		}
		else{
			sButton.disabledColor = Color.gray;
			AvatarPartsIcon.color = Color.gray;
		}
		sButton.isEnabled = isEnable;
	}

	public void SetEquipCharaIcon(ActorName _name)
	{
		CharaSprite.spriteName = SpriteNameList[_name];
	}

	public void SetDispVoiceIcon(bool sw)
	{
		VoiceIconSprite.gameObject.SetActive(sw);
	}

	public void SetVoiceIcon(bool gray)
	{
		if(gray == true){
			VoiceIconSprite.spriteName = "change_vice_icon03";
		}
		else{
			VoiceIconSprite.spriteName = "change_vice_icon01";
		}
	}
	
	void Update()
	{
		if( texChangeReq == true)
		{
			// LoadIcon is not called again here; this only waits for the load that
			// SetAvatarIconTexture already started.
			Texture icon = AvatarPartsManager.GetIconTexture (reqTex);
			if (icon) {
				AvatarPartsIcon.gameObject.SetActive (false);
				AvatarPartsIcon.mainTexture = icon;
				AvatarPartsIcon.gameObject.SetActive (true);
				nowTex = reqTex;
				reqTex = AvatarParts.NONE;
				this.texChangeReq = false;
			}
		}
	}

	void OnDestroy()
	{
	}
}
