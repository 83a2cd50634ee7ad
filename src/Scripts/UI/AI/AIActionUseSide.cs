/// <summary>
/// AIの行動を使う向き
/// </summary>
public enum AIActionUseSide
{
	/// <summary>
	/// Both is 0, the value an unset field of this type holds.
	/// </summary>
	Both,	// 両側
	Left,	// 左
	Right,	// 右
}
