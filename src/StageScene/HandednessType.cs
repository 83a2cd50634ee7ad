/// <summary>
/// 利き手（操作ボタンの配置）
/// </summary>
public enum HandednessType
{
	/// <summary>
	/// Value 0, so an unset field of this type means right-handed.
	/// </summary>
	RIGHT,	// 右利き
	LEFT,	// 左利き
}
