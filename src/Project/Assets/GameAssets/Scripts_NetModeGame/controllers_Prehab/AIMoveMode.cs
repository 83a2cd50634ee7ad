/// <summary>
/// AIの移動方法
/// </summary>
public enum AIMoveMode
{
	Attack,				// 攻撃対象に近づく
	Escape,				// 攻撃対象から離れる
	KeepPlayer,			// プレイヤーとの距離を保つ
	KeepGeneratedPos,	// 生成位置の周りにいる
	Fix,				// 動かない
}
