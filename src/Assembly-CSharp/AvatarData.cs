using UnityEngine;

/// <summary>
/// アバターパーツ1つ分のデータ（SO_Avatar に並ぶ）
/// 名前・説明・価格・セット・部位・装備可能キャラは AvatarPartsManager.GetData が装備マスターから埋める
/// </summary>
[System.Serializable]
public class AvatarData
{
	public AvatarParts AvatarID;						// パーツID（装備マスターの id）

	public string AvatarPath;							// モデルのアセット名
	public string MaleModelTexturePath0;				// 男性用テクスチャ
	public string MaleModelTexturePath1;
	public string FemaleModelTexturePath0;				// 女性用テクスチャ
	public string FemaleModelTexturePath1;
	public string IconTexturePath;						// アイコン
	public bool HairDispOff;							// 頭アクセサリ装備中は髪オプションを隠す

	// 装備マスターから
	public string NameText;
	public string Description;
	public int Price;
	public int SetID;									// 0 ならセットではない
	public AvatarPartsType AvatarEquipPart;				// 部位
	public AvatarEquipType AvatarEquipType;				// 装備できるキャラ
}
