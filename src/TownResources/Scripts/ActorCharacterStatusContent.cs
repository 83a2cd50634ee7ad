/*
 * Fills a character status panel from either the player's own character data or another user's.
 * Each SetCharacterParam overload stores its parameter and then refreshes the equipment names
 * through UpdateAvatar, the level, HP and defense labels, and three majin slots. Both paths write
 * into the same labels and MajinContents slots, so whichever overload ran last decides what is on
 * screen. SetDispLabel later switches the slot captions between attack and level. It reads the
 * stored parameters, so a SetCharacterParam call must come first.
 */
using UnityEngine;

public class ActorCharacterStatusContent : MonoBehaviour {

	[SerializeField]
	private UILabel _lvNumberLabel;
	private UILabel LvNumberLabel{get{return (this._lvNumberLabel);}}

	[SerializeField]
	private UILabel _HPNumberLabel;
	private UILabel HPNumberLabel{get{return (this._HPNumberLabel);}}

	[SerializeField]
	private UILabel _defenseNumberLabel;
	private UILabel DefenseNumberLabel{get{return (this._defenseNumberLabel);}}

	[SerializeField]
	private UILabel _headAccEquipLabel;
	private UILabel HeadAccEquipLabel{get{return (this._headAccEquipLabel);}}

	[SerializeField]
	private UILabel _faceAccEquipLabel;
	private UILabel FaceAccEquipLabel{get{return (this._faceAccEquipLabel);}}

	[SerializeField]
	private UILabel _bodyEquipLabel;
	private UILabel BodyEquipLabel{get{return (this._bodyEquipLabel);}}

	[SerializeField]
	private UILabel _legEquipLabel;
	private UILabel LegEquipLabel{get{return (this._legEquipLabel);}}

	[SerializeField]
	private UILabel _bodyAccEquipLabel;
	private UILabel BodyAccEquipLabel{get{return (this._bodyAccEquipLabel);}}

	[SerializeField]
	private UILabel _bodyAndLegEquipLabel;
	private UILabel BodyAndLegEquipLabel{get{return (this._bodyAndLegEquipLabel);}}

	[SerializeField]
	private GameObject _bodyEquipObject;
	private GameObject BodyEquipObject {get{return (this._bodyEquipObject); }}

	[SerializeField]
	private GameObject _legEquipObject;
	private GameObject LegEquipObject {get{return (this._legEquipObject); }}

	[SerializeField]
	private GameObject _bodyAndLegEquipObject;
	private GameObject BodyAndLegEquipObject {get{return (this._bodyAndLegEquipObject); }}

	[SerializeField]
	private GameObject _bodyAccEquipObject;
	private GameObject BodyAccEquipObject {get{return (this._bodyAccEquipObject); }}

	[SerializeField]
	private GenieListContent[] _majinContents;
	private GenieListContent[] MajinContents {get{return (this._majinContents); }}

	[SerializeField]
	private Transform _modelAdjuster;
	public Transform ModelAdjuster {get{return (this._modelAdjuster); }}
	
	/// <summary>
	/// Shown in any equipment label whose AvatarPartsManager lookup returns null.
	/// </summary>
	private readonly string EquipNoneText = "なし";
	/// <summary>
	/// Only the matching overload sets these, and nothing clears them. If both get set on one
	/// instance, SetDispLabel uses myCharacterParam.
	/// </summary>
	private OtherUserCharacterParam friendCharacterParam;
	private UserCharacterParam myCharacterParam;

	public void SetCharacterParam(OtherUserCharacterParam param)
	{
		// 他ユーザの時
		this.friendCharacterParam = param;

		// 更新(相手)
		this.UpdateFriendCharacter();
		this.UpdateFriendMajin();
	}

	public void SetCharacterParam(UserCharacterParam param)
	{
		// 自分
		this.myCharacterParam = param;

		// 更新(自分)
		this.UpdateMyCharacter();
		this.UpdateMyMajin();
	}

	//============================================================
	void UpdateAvatar( AvatarSetting setting )
	{
		// Each equipment id is cast to AvatarParts and looked up. A null result means the slot
		// shows EquipNoneText.
		AvatarData avatar;
		
		avatar = AvatarPartsManager.GetData((AvatarParts)setting.headEquip);
		if(avatar != null){
			HeadAccEquipLabel.text = avatar.NameText;
		}
		else{
			HeadAccEquipLabel.text = this.EquipNoneText;
		}

		avatar = AvatarPartsManager.GetData((AvatarParts)setting.faceEquip);
		if(avatar != null){
			FaceAccEquipLabel.text = avatar.NameText;
		}
		else{
			FaceAccEquipLabel.text = this.EquipNoneText;
		}
		
		// The top item decides the row layout. A one-piece item uses the combined row, and
		// anything else uses the separate body and leg rows. Rows sit 70 units apart. With the
		// body row at y=100, a one-piece layout puts the back accessory row at 30. Separate pieces
		// put the leg row at 30 and the back accessory row at -40.
		avatar = AvatarPartsManager.GetData((AvatarParts)setting.topEquip);
		if(avatar != null)
		{
			// 服装着用
			if(avatar.AvatarEquipPart == AvatarPartsType.BODY_AND_LEG){
				// 上下一体着用
				BodyAndLegEquipLabel.text = avatar.NameText;
				BodyAndLegEquipObject.SetActive(true);
				BodyEquipObject.SetActive(false);
				LegEquipObject.SetActive(false);

				// The hidden body row still serves as the vertical anchor for the rows below it.
				float yPos = BodyEquipObject.transform.localPosition.y;
				BodyAccEquipObject.transform.localPosition = new Vector3(0, yPos - 70, 0);
			}
			else{
				// 上着と下着を着用
				BodyEquipLabel.text = avatar.NameText;
				BodyAndLegEquipObject.SetActive(false);
				BodyEquipObject.SetActive(true);
				LegEquipObject.SetActive(true);

				float yPos = BodyEquipObject.transform.localPosition.y;
				LegEquipObject.transform.localPosition = new Vector3(0, yPos - 70, 0);
				BodyAccEquipObject.transform.localPosition = new Vector3(0, yPos - 140, 0);
			}
		}
		else{
			// 何も着用してない
			BodyEquipLabel.text = this.EquipNoneText;
			BodyAndLegEquipObject.SetActive(false);
			BodyEquipObject.SetActive(true);
			LegEquipObject.SetActive(true);
		}
		
		// The leg label is written even when the one-piece layout has hidden its row.
		avatar = AvatarPartsManager.GetData((AvatarParts)setting.bottomEquip);
		if(avatar != null){
			LegEquipLabel.text = avatar.NameText;
		}
		else{
			LegEquipLabel.text = this.EquipNoneText;
		}
		
		
		avatar = AvatarPartsManager.GetData((AvatarParts)setting.backEquip);
		if(avatar != null){
			BodyAccEquipLabel.text = avatar.NameText;
		}
		else{
			BodyAccEquipLabel.text = this.EquipNoneText;
		}

	}

	//============================================================
	public void UpdateMyCharacter()
	{
		// AvatarSettingを作成
		AvatarSetting	myAvatarSetting = AvatarPartsManager.GetAvatarNowSetting((ActorName)this.myCharacterParam.character_id);
	
		// 装備を更新
		this.UpdateAvatar(myAvatarSetting);

		// ステータスを更新
		this.LvNumberLabel.text 		= this.myCharacterParam.level.ToString();
		this.HPNumberLabel.text 		= this.myCharacterParam.hp.ToString();
		this.DefenseNumberLabel.text 	= this.myCharacterParam.defense.ToString();
	}
	
	//============================================================
	public void UpdateFriendCharacter()
	{
		// AvatarSettingを作成
		AvatarSetting	friendAvatarSetting = AvatarPartsManager.CreateAvatarSettingFromOtherUserParam(this.friendCharacterParam);
	
		// 装備を更新
		this.UpdateAvatar(friendAvatarSetting);

		// ステータスを更新
		this.LvNumberLabel.text 		= this.friendCharacterParam.level.ToString();
		this.HPNumberLabel.text 		= this.friendCharacterParam.hp.ToString();
		this.DefenseNumberLabel.text 	= this.friendCharacterParam.defense.ToString();
	}

	//============================================================
	void UpdateFriendMajin()
	{
		OtherUserMajinParam userMajin;
		MstMajin MstMajin;
		GenieTextureSetting GenSetMajin;
		
		// Packs the three majin fields in slot order so the loop can index them together with
		// MajinContents.
		OtherUserMajinParam[] otherParamList = new OtherUserMajinParam[3] {this.friendCharacterParam.majin1, this.friendCharacterParam.majin2, this.friendCharacterParam.majin3};
		
		for(int i = 0; i < 3; i++)
		{
			userMajin = otherParamList[i];
			
			// An empty slot is deactivated. Nothing in this method reactivates a slot, so a slot
			// hidden by an earlier call stays hidden even when it later gets a majin.
			if(userMajin != null)
			{
				// Rarity and weapon type come from master data for the majin id, while attack and
				// level come from the user's own record.
				MstMajin = ModelManager.MasterDataModel.GetMstMajin(userMajin.majin_id);
				
				MajinContents[i].EquipCharaID = this.friendCharacterParam.character_id;
				MajinContents[i].SetFrameColor();
				MajinContents[i].Attack = userMajin.attack;
				MajinContents[i].SetAttackObject( true );
				MajinContents[i].Level = userMajin.level;
				MajinContents[i].Rarity = MstMajin.rarity;
				MajinContents[i].WeaponID = MstMajin.type;
					
				// The caption starts out showing attack, and SetDispLabel can switch it to level.
				MajinContents[i].SetLabel("攻撃力", userMajin.attack);
				
				// Each slot needs a child named "Chara" that holds a GenieTextureSetting, which
				// loads the majin's icon texture.
				GenSetMajin = this.MajinContents[i].transform.FindChild("Chara").GetComponent<GenieTextureSetting>();
				GenSetMajin.SetGenieIconTexture( userMajin.majin_id, GenieTextureManager.LoadTextureType.Icon );
			}
			else
			{
				// 魔神情報なければ非表示にする
				this.MajinContents[i].gameObject.SetActive(false);
			}
		}
	}

	//============================================================
	void UpdateMyMajin()
	{
		UserMajinParam userMajin;
		MstMajin MstMajin;
		GenieTextureSetting GenSetMajin;
		
		// Same steps as UpdateFriendMajin, but reading the player's own majin records.
		UserMajinParam[] MajinList = new UserMajinParam[3] {this.myCharacterParam.majin1, this.myCharacterParam.majin2, this.myCharacterParam.majin3};
		
		for(int i = 0; i < 3; i++)
		{
			userMajin = MajinList[i];
			
			if(userMajin != null)
			{
				MstMajin = ModelManager.MasterDataModel.GetMstMajin(userMajin.majin_id);
				
				MajinContents[i].EquipCharaID = this.myCharacterParam.character_id;
				MajinContents[i].SetFrameColor();
				MajinContents[i].Attack = userMajin.attack;
				MajinContents[i].SetAttackObject( true );
				MajinContents[i].Level = userMajin.level;
				MajinContents[i].Rarity = MstMajin.rarity;
				MajinContents[i].WeaponID = MstMajin.type;
					
				MajinContents[i].SetLabel("攻撃力", userMajin.attack);
				
				GenSetMajin = this.MajinContents[i].transform.FindChild("Chara").GetComponent<GenieTextureSetting>();
				GenSetMajin.SetGenieIconTexture( userMajin.majin_id, GenieTextureManager.LoadTextureType.Icon );
			}
			else
			{
				// 魔神情報なければ非表示にする
				this.MajinContents[i].gameObject.SetActive(false);
			}
		}
	}

	//============================================================
	public void SetDispLabel(bool isAttack)
	{
		// Own data is checked first. If neither parameter has been set, nothing changes.
		if(this.myCharacterParam != null)
		{		
			UserMajinParam[] MajinList = new UserMajinParam[3] {this.myCharacterParam.majin1, this.myCharacterParam.majin2, this.myCharacterParam.majin3};
			// isAttack true shows the attack value, and false shows "Lv." with the level. Empty
			// slots are hidden in both cases.
			if(isAttack == true)
			{
				for(int i = 0; i < 3; i++)
				{
					if(MajinList[i] != null)
					{	
						MajinContents[i].SetLabel("攻撃力", MajinList[i].attack);
					}
					else
					{
						// 魔神情報なければ非表示にする
						this.MajinContents[i].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				for(int i = 0; i < 3; i++)
				{
					if(MajinList[i] != null)
					{
						MajinContents[i].SetLabel("Lv.", MajinList[i].level);
					}
					else
					{
						// 魔神情報なければ非表示にする
						this.MajinContents[i].gameObject.SetActive(false);
					}
				}
			}
		}
		else if(this.friendCharacterParam != null)
		{
			OtherUserMajinParam[] otherParamList = new OtherUserMajinParam[3] {this.friendCharacterParam.majin1, this.friendCharacterParam.majin2, this.friendCharacterParam.majin3};
			if(isAttack)
			{
				for(int i = 0; i < 3; i++)
				{
					if(otherParamList[i] != null)
					{
						MajinContents[i].SetLabel("攻撃力", otherParamList[i].attack);
					}
					else
					{
						// 魔神情報なければ非表示にする
						this.MajinContents[i].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				for(int i = 0; i < 3; i++)
				{
					if(otherParamList[i] != null)
					{
						MajinContents[i].SetLabel("Lv.", otherParamList[i].level);
					}
					else
					{
						// 魔神情報なければ非表示にする
						this.MajinContents[i].gameObject.SetActive(false);
					}
				}
			}		
		}
	}

}
