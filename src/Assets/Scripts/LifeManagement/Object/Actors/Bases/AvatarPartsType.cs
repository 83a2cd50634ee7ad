/// <summary>
/// アバターパーツの部位（装備マスターの type と同じ値。EquipType と並びを合わせる）
/// 髪と顔は装備マスターになく、AvatarPartsManager.GetData が ID の範囲で決める
/// </summary>
public enum AvatarPartsType
{
	HEAD_ACCESSORY = 1,	// 頭飾り		EquipType.HEAD
	FACE_ACCESSORY,		// 顔飾り		EquipType.FACE
	BODY,				// 上着			EquipType.TOP
	LEG,				// 下衣			EquipType.BOTTOM
	WAIST_ACCESSORY,	// 腰飾り		EquipType.WAIST
	BODY_ACCESSORY,		// 背中飾り		EquipType.BACK
	BODY_AND_LEG,		// 上下セット	EquipType.SET
	HAIR,				// 髪
	FACE,				// 顔
}
