/*
 * Fills one row of a present list from a PresentParam by wrapping it in a PresentData, writing the
 * present's name, sender and received time, then showing exactly one of four icon displays.
 * setData first maps the present type to a sprite name or a special icon kind (majin, cloak or
 * material). A second switch then turns on and fills only that display, loading majin and cloak
 * textures through coroutines. Awake hides all four displays beforehand, and the get button passes
 * the stored PresentData to PresentMenu.GetPresent, so setData must run before a click.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PresentButton : MonoBehaviour {
	private enum IconType {
		MAJIN = 0,
		CLOAK = 1,
		MATERIAL = 2,
		OTHER = 3,
	}

	[SerializeField] UILabel nameLabel;
	[SerializeField] UILabel fromLabel;
	[SerializeField] UILabel getTimeLabel;

	[SerializeField] FactoryMaterialIcon mIcon;

	[SerializeField] UITexture clockTexture;
	[SerializeField] UITexture majinTexture;

	[SerializeField] UISprite attributeTexture;
	[SerializeField] UILabel majinLevelLabel;
	[SerializeField] GameObject[] rareStars;

	[SerializeField] UISprite iconSprite;

	/// <summary>
	/// Set by the first switch in setData and read by the second to pick which display to fill.
	/// </summary>
	private IconType iType = IconType.OTHER;

	public PresentData pData { get; private set; }

	private void Awake() {
		majinTexture.gameObject.SetActive (false);
		clockTexture.gameObject.SetActive (false);
		iconSprite.gameObject.SetActive (false);
		mIcon.gameObject.SetActive (false);
	}

	private void Start () {
	}

	private void Update () {
	}

	public void setData(PresentParam pParam) {

		pData = new PresentData (pParam);

		nameLabel.text = pData.getPresentName ();
		fromLabel.text = pData.name;
		if (pParam.created_at.HasValue) {
			DateTime dt = pParam.created_at.Value;
			// Month, day, hour and minute are zero-padded to two digits, the year is not, and two
			// spaces separate date and time.
			string s = dt.Year + "/" + dt.Month.ToString("00") + "/" + dt.Day.ToString("00") + "  " + dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00");
			getTimeLabel.text = s;
		} else {
			getTimeLabel.text = "---";
		}

		// Reset on each call so a kind chosen by an earlier setData does not carry over.
		iType = IconType.OTHER;
		string spriteName = string.Empty;

		switch (pParam.type) {
		case PresentType.GOLD:
			spriteName = "shop_item_icon_02";
			break;
		case PresentType.MAJIN_POINT:
			spriteName = "shop_item_icon_01";
			break;
		case PresentType.MAGIC_STONE:
			spriteName = "makoseki001";
			break;
		case PresentType.AETHER:
			spriteName = "work_icon_ether";
			break;
		case PresentType.DARK_AETHER:
			spriteName = "work_icon_dark";
			break;
		case PresentType.RECIPE:
			spriteName = "quest_icon_recipe";
			break;
		case PresentType.MAP:
			spriteName = DungeonChallangeTabManager.getIconSpriteName(PresentType.MAP, pParam.argument);
			break;
		case PresentType.ITEM:
			spriteName = UserItemParam.GetFileName((UserItemType)pData.argument);
			break;
		case PresentType.MAJIN:
			iType = IconType.MAJIN;
			break;
		case PresentType.EQUIP:
			iType = IconType.CLOAK;
			break;
		case PresentType.MATERIAL:
			iType = IconType.MATERIAL;
			break;
		// Reuses the sprite already on iconSprite, so the OTHER branch reapplies its current
		// image.
		default:
			spriteName = iconSprite.spriteName;
			break;
		}

		switch (iType) {
		case IconType.MAJIN:
			majinTexture.gameObject.SetActive (true);
			StartCoroutine (getMajinTex(pData.argument));
			MstMajin mMajin = ModelManager.MasterDataModel.GetMstMajin (pData.argument);
			nameLabel.text = mMajin.name;
			majinLevelLabel.text = pData.argument2.ToString();

			//レアリティ
			for(int i=0; i<mMajin.rarity; i++) {
				// Stars are enabled from index 0 upward, one per rarity point, so rareStars needs
				// at least mMajin.rarity entries.
				rareStars[i].SetActive(true);
			}
			
			//武器種(UserMajinStatuser2参照)
			string s = string.Empty;
			switch((WEAPON_TYPE)mMajin.type)
			{
			case WEAPON_TYPE.HAMMER:s = "action_skill_hammer";break;
			case WEAPON_TYPE.SWORD:s = "action_skill_sword";break;
			case WEAPON_TYPE.AXE:s = "action_skill_axe";break;
			case WEAPON_TYPE.KNUCKLE:s = "action_skill_punch";break;
			case WEAPON_TYPE.BOW:s = "action_skill_arrow";break;
			case WEAPON_TYPE.GUN:s = "action_skill_gun";break;
			}
			attributeTexture.spriteName = s;
			break;
		case IconType.CLOAK:
			clockTexture.gameObject.SetActive (true);
			StartCoroutine (getCloakTex(pData.argument));
			nameLabel.text = ModelManager.MasterDataModel.GetMstEquip (pData.argument).name;
			break;
		case IconType.MATERIAL:
			mIcon.gameObject.SetActive (true);
			MstMaterial mMater = ModelManager.MasterDataModel.GetMstMaterial(pData.argument);
			mIcon.setIcon(mMater, false);
			break;
		case IconType.OTHER:
			iconSprite.gameObject.SetActive (true);
			iconSprite.spriteName = spriteName;
			// The position is saved here and restored after SetRect so the resize does not shift
			// the icon.
			Vector3 pos = iconSprite.transform.localPosition;
			UISpriteData spData = iconSprite.GetAtlasSprite();
			UIRect uir = iconSprite.GetComponent<UIRect>();
			// Scales the sprite to a width of 72 while keeping its aspect ratio, e.g. a 144 by 96
			// sprite gives scl 0.5 and a 72 by 48 rect.
			float scl = 72.0f / spData.width;
			uir.SetRect(0, 0, spData.width * scl, spData.height * scl);
			iconSprite.transform.localPosition = pos;
			break;
		}
		// Gives the PresentData this row's transform.
		pData.setTrans (transform);
	}

	public void OnClickedGetButton() {
		PresentMenu.GetPresent (pData);
	}

	/// <summary>
	/// Runs entirely in its first step and ends at once, so the coroutine adds no frame delay.
	/// </summary>
	private IEnumerator getMajinTex(int id) {
		//魔神
		GenieTextureSetting st = majinTexture.gameObject.GetComponent<GenieTextureSetting>();
		st.SetGenieIconTexture(id, GenieTextureManager.LoadTextureType.Icon);
		yield break;
	}

	/// <summary>
	/// Requests the icon load, then uses the texture at once if it is already present, otherwise
	/// polls for it.
	/// </summary>
	private IEnumerator getCloakTex(int avaterID) {
		AvatarParts par = (AvatarParts)avaterID;
		AvatarPartsManager.Instance.LoadIcon(par);
		Texture tex = AvatarPartsManager.GetIconTexture(par);
		if (tex) {
			clockTexture.gameObject.SetActive(false);
			clockTexture.mainTexture = tex;
			clockTexture.gameObject.SetActive(true);
		} else {
			// Polls once per frame with no limit until the texture is returned or the coroutine is
			// stopped.
			while (tex == null) {
				tex = AvatarPartsManager.GetIconTexture(par);
				
				if(tex) {
					clockTexture.gameObject.SetActive(false);
					clockTexture.mainTexture = tex;
					clockTexture.gameObject.SetActive(true);
					yield break;
				}
				yield return 0;
			}
		}
		yield break;
	}

}
