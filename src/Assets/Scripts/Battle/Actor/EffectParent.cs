/// <summary>
/// 攻撃エフェクトを付ける親
/// </summary>
public enum EffectParent
{
	ACTOR,				// アクター
	ACTOR_RIGHT_HAND,	// アクターの右手
	WORLD,				// ワールド
	GRIFFIN_HEAD,		// グリフィンの頭
}
