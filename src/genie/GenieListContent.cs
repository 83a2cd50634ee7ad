/*
 * Holds one genie's data for a list row and mirrors part of it into UI widgets.
 * GenieContentInitialize copies a builder's values through the properties, whose setters for
 * EquipCharaID, Rarity, WeaponID, IsCheck and IconTexture refresh their widgets immediately. Level
 * and Attack setters only store the value, and SetLabel writes a given title and number into the
 * attack widgets. SetFrameColor reads EquipCharaID, so it must run after that property is set.
 */
using UnityEngine;

//魔人のリストコンテンツ
public class GenieListContent : MonoBehaviour
{
	/// <summary>
	/// SetRarity hides this many children of the rarity object, so that object needs at least this
	/// many children, and Rarity must not exceed its child count.
	/// </summary>
	private const int NowMaxRarity = 6;		//!< 今表示できる最大レア度
	private int _ID;						//!< ID
	private int _CharaID;					//!< キャラID
	private string _CharaName;				//!< キャラ名
	private int _Attribute;					//!< 属性
	private string _SkillName;				//!< スキル名
	private string _SkillDescription;		//!< スキル説明
	[SerializeField]
	GameObject equipChara;					//!< キャラクターアイコン
	int _EquipCharaID;						//!< 装備キャラID
	[SerializeField]
	GameObject level;						//!< レベル
	int _Level;								//!< Lv.
	[SerializeField]
	GameObject rarity;						//!< レア度
	int _Rarity;							//!< レア度
	[SerializeField]
	GameObject weapon;						//!< 武器
	int _WeaponID;							//!< 武器ID
	[SerializeField]
	GameObject check;						//!< チェック
	bool _isCheck;							//!< チェックフラグ
	[SerializeField]
	GameObject attackObject;				//!< 攻撃力オブジェクト
	[SerializeField]
	UISprite frameCore;						//!<	フレームコアスプライト
	[SerializeField]
	UILabel attackTitle;					//!< Atk　表示
	public UITexture charaIconTexture;		//!< 魔人画像
	Texture2D _IconTexture;					//!< 魔人画像
	int _Attack;							//!< 攻撃力
	public UISprite charFrame;				//!< フレーム
	int _LimitBreakNum;						//!< 限界突破回数
	int _SalePrice;							//!< 売却額

	/// ID
	public int ID {
		get { return _ID; }
		set { _ID = value; }
	}
	/// キャラID
	public int CharaID {
		get { return _CharaID; }
		set { _CharaID = value; }
	}
	/// キャラ名
	public string CharaName {
		get { return _CharaName; }
		set { _CharaName = value; }
	}
	/// 属性
	public int Attribute {
		get { return _Attribute; }
		set { _Attribute = value; }
	}
	/// スキル名
	public string SkillName {
		get { return _SkillName; }
		set { _SkillName = value; }
	}
	/// スキル説明
	public string SkillDescription {
		get { return _SkillDescription; }
		set { _SkillDescription = value; }
	}
	/// 装備キャラID
	public int EquipCharaID {
		get { return _EquipCharaID; }
		// When the icon object is unassigned, the refresh is skipped but the ID is still stored
		// for SetFrameColor.
		set { 
			_EquipCharaID = value;
			if(equipChara != null) {
				SetEquipChara();
			}
		}
	}
	/// Lv.
	public int Level {
		get { return _Level; }
		set { _Level = value; }
	}
	/// レア度
	public int Rarity {
		get { return _Rarity; }
		set { 
			_Rarity = value;
			if(rarity != null) {
				SetRarity();
			}
		}
	}
	/// 武器ID
	public int WeaponID {
		get { return _WeaponID; }
		set { 
			_WeaponID = value;
			if(weapon != null) {
				SetWeapon();
			}
		}
	}
	/// チェックフラグ
	public bool IsCheck {
		get { return _isCheck; }
		set { 
			_isCheck = value;
			if(check != null) {
				check.SetActive (IsCheck);
			}
		}
	}
	/// 魔人画像用のテクスチャ
	public Texture2D IconTexture {
		get { return _IconTexture; }
		set {
			_IconTexture = value;
			// A null texture is stored but leaves the previously shown image on the widget.
			if(_IconTexture != null) {
				SetIconTexture();
			}
		}
	}
	/// 攻撃力
	public int Attack {
		get { return _Attack; }
		set { _Attack = value; }
	}
	/// 限界突破回数
	public int LimitBreakNum {
		get { return _LimitBreakNum; }
		set {_LimitBreakNum = value; }
	}
	/// 売却額
	public int SalePrice {
		get { return _SalePrice; }
		set { _SalePrice = value; }
	}

	/// Genieコンテンツビルダーからの情報設定
	/// <param name="builder">Genieコンテンツビルド</param>
	public void GenieContentInitialize(GenieListContentBuider builder) {
		ID = builder.id;
		CharaID = builder.charaID;
		CharaName = builder.charaName;
		Attribute = builder.attribute;
		SkillName = builder.skillName;
		SkillDescription = builder.skillDescription;
		// Set before SetFrameColor at the end of this method, which picks the frame sprite from
		// this value.
		EquipCharaID = builder.equipCharaID;
		Level = builder.level;
		Rarity = builder.rarity;
		WeaponID = builder.weaponID;
		SalePrice = builder.sellPrice;
		Attack = builder.attack;
		LimitBreakNum = builder.limitBreak;
		IconTexture = builder.iconTexture;
		IsCheck = builder.isCheck;
		SetFrameColor();
	}

	/// 装着アイコンの設定
	public void SetEquipChara() {
		// Zero means no equipped character, so the icon is hidden instead of given a sprite; any
		// other ID, e.g. 3, selects sprite "chara_icon3".
		if (EquipCharaID == 0) {
			equipChara.SetActive (false);
			return;
		}
		equipChara.GetComponent<UISprite> ().spriteName = "chara_icon" + EquipCharaID;
		equipChara.SetActive (true);
	}

	/// 背景枠の色を設定
	public void SetFrameColor() {
		string colorName = string.Empty;
		// IDs 1 to 6 map to frame suffixes out of sequence (for example 2 gives suffix 3 and 4
		// gives suffix 2); 0 and every other value fall to suffix 7.
		switch(EquipCharaID) {
		case 1:
			colorName = "majin_sumframe4_1";
			break;
		case 2:
			colorName = "majin_sumframe4_3";
			break;
		case 3:
			colorName = "majin_sumframe4_6";
			break;
		case 4:
			colorName = "majin_sumframe4_2";
			break;
		case 5:
			colorName = "majin_sumframe4_5";
			break;
		case 6:
			colorName = "majin_sumframe4_4";
			break;
		default:
			colorName = "majin_sumframe4_7";
			break;
		}
		// The sprite name is always computed, and only the assignment depends on the frame widget
		// being set.
		if(frameCore != null) {
			frameCore.spriteName = colorName;
		}
	}

	/// LvをUIに反映する
	void SetLevel() {
		GameObject num = level.transform.FindChild("Num").gameObject;
		num.GetComponent<UILabel>().text = Level.ToString();
	}

	/// 攻撃オブジェの表示の切り替え
	public void SetAttackObject(bool isShow) {
		attackObject.SetActive (isShow);
	}

	/// 武器オブジェの設定
	void SetWeapon() {
		string spriteName = "action_skill_";
		// IDs 0 to 5 append a weapon name, e.g. 1 gives "action_skill_sword"; any other ID leaves
		// the bare prefix as the sprite name.
		switch(WeaponID) {
		case 0:
			spriteName += "hammer";
			break;
		case 1:
			spriteName += "sword";
			break;
		case 2:
			spriteName += "axe";
			break;
		case 3:
			spriteName += "punch";
			break;
		case 4:
			spriteName += "arrow";
			break;
		case 5:
			spriteName += "gun";
			break;
		}
		// Expects a child named Mark holding a UISprite under the weapon object.
		weapon.transform.FindChild ("Mark").GetComponent<UISprite>().spriteName = 
			spriteName;
	}

	/// 画像の設定
	void SetIconTexture() {
		charaIconTexture.mainTexture = IconTexture;
	}

	/// 星表示の設定
	void SetRarity() {
		// Hiding every star first means lowering Rarity, e.g. from 5 to 3, turns off the fourth
		// and fifth stars before the first three are turned back on.
		for(int i = 0; i < NowMaxRarity; i++) {
			rarity.transform.GetChild(i).gameObject.SetActive(false);
		}
		for(int i = 0; i < Rarity; i++) {
			rarity.transform.GetChild(i).gameObject.SetActive(true);
		}
	}

	/// 攻撃力オブジェの設定
	void SetAttack() {
		GameObject atk = attackObject.transform.FindChild ("Atk").gameObject;
		atk.GetComponent<UILabel> ().text = Attack.ToString ();
	}

	/// 攻撃力を表示する
	/// <param name="_title">攻撃力　文字</param>
	/// <param name="_value">表示する　ステータス</param>
	public void SetLabel(string _title, int _value) {
		// The title label is optional, but the Atk child under attackObject must exist and hold a
		// UILabel.
		if(attackTitle != null) {
			attackTitle.text = _title;
		}
		GameObject atk = attackObject.transform.FindChild ("Atk").gameObject;
		atk.GetComponent<UILabel> ().text = _value.ToString ();
	}
}
