/// <summary>
/// AIコンボの次の行動へ飛ぶ条件
/// </summary>
public enum AIComboJumpCondition
{
	None,		// 条件なし
	Hit,		// 攻撃が当たった
	Random,		// ランダム
}
