/// <summary>
/// AIの行動の種類
/// </summary>
public enum AIActionType
{
	Attack,		// 攻撃
	Heal,		// 回復
	Escape,		// 逃走
}
