/// <summary>
/// 移動データの力のかけ方
/// </summary>
public enum ForceType
{
	/// <summary>
	/// Members number from 0 in order, so inserting one changes the value of every later member.
	/// </summary>
	ABSOLUTE_STOP,		// 速度による完全停止
	STOP,				// フォースによる停止
	UP_FORCE,
	DOWN_FORCE,
	FORWARD_FORCE,
	BACK_FORCE,
	UP_VELOCITY,
	DOWN_VELOCITY,
	FORWARD_VELOCITY,
	BACK_VELOCITY,
	LEFT_FORCE,
	RIGHT_FORCE,
	LEFT_VELOCITY,
	RIGHT_VELOCITY,
}
