/// <summary>
/// 装備（クローク）の種類（装備マスターの type。AvatarPartsType と同じ値）
/// </summary>
public enum EquipType
{
	HEAD = 1,	// 頭
	FACE,		// 顔
	TOP,		// 上
	BOTTOM,		// 下
	WAIST,		// 腰
	BACK,		// 背中
	SET,		// 上下セット
}
