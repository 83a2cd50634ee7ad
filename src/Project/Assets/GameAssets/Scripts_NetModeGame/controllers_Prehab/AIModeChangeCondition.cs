/// <summary>
/// AIモードを切り替える条件
/// </summary>
public enum AIModeChangeCondition
{
	PlayerDistance,		// 対象までの距離
	StartDistance,		// 開始地点からの距離
	HP,					// HP
	DeathParent,		// 親の死亡
	Time,				// 経過時間
	EndAction,			// 行動の終了
}
