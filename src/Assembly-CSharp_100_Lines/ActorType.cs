/// <summary>
/// アクターの種類（ActorManager の actorList の番号。PLAYER～TREASURE の 6 種）
/// </summary>
public enum ActorType
{
	NONE = -1,
	PLAYER,			// 0 プレイヤー
	CO_OP,			// 1 協力プレイヤー
	ENEMY,			// 2 敵
	PLAYER_BULLET,	// 3 プレイヤーの弾
	ENEMY_BULLET,	// 4 敵の弾
	TREASURE,		// 5 宝箱
	MAX,
}
