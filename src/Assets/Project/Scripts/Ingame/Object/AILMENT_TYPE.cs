/// <summary>
/// 状態異常の種類（ZALNETOR_Status の AilmentTimer などの配列番号）
/// </summary>
public enum AILMENT_TYPE
{
	ATTACK_UP,		// 0 攻撃上昇
	DEFENSE_UP,		// 1 防御上昇
	POISON,			// 2 毒
	SILENCE,		// 3 沈黙
	CHARM,			// 4 魅了
	RAGE,			// 5 激怒
	TIRE,			// 6 疲労
	CHIKUWA,		// 7 ちくわ
	BURN,			// 8 火傷
	SHOCK,			// 9 感電
	FREEZING,		// 10 凍結
}
