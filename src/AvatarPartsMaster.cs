/// <summary>
/// アバターパーツのマスター定義
/// </summary>
public class AvatarPartsMaster
{
	/// <summary>
	/// 装備変更API（update_character_equips）に送る配列の番号
	/// </summary>
	public enum EquipPart
	{
		HEAD,		// 頭
		FACE,		// 顔
		BODY,		// 上（上下セット）
		LEG,		// 下
		WAIST,		// 腰
		BODY_ACC,	// 背中
	}
}
