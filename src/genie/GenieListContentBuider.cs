using UnityEngine;

/// <summary>
/// Genieリストの1コンテンツ分の情報（GenieListContent.GenieContentInitialize に渡す）
/// </summary>
public class GenieListContentBuider
{
	public int id;						//!< ユーザー魔人ID
	public int charaID;					//!< キャラID（魔人マスターID）
	public string charaName;			//!< キャラ名
	public int attribute;				//!< 属性
	public string skillName;			//!< スキル名
	public string skillDescription;		//!< スキル説明
	public int equipCharaID;			//!< 装着しているキャラID（0 なら未装着）
	public int level;					//!< Lv
	public int rarity;					//!< レア度
	public int weaponID;				//!< 武器種
	public int sellPrice;				//!< 売却額
	public int attack;					//!< 攻撃力
	public int limitBreak;				//!< 限界突破回数
	public Texture2D iconTexture;		//!< 魔人画像
	public bool isCheck;				//!< 選択チェック
}
