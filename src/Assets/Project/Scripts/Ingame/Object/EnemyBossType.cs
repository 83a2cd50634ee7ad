/// <summary>
/// ボス種別（EnemyParam.BossType の値）
/// </summary>
public enum EnemyBossType
{
	NORMAL,
}
