/*
 * Holds one level's stats for an enemy kind, serializable so SO_EnemyParam can keep an array of
 * them, one entry per level, editable in the inspector.
 */
using UnityEngine;

/// <summary>
/// 敵のレベル毎のパラメーター
/// </summary>
[System.Serializable]
public class EnemyParam
{
	public int LV = 1;				// レベル
	public int MaxHP = 100;			// 最大HP
	public int Attack = 10;			// 攻撃力
	public int Defense = 10;		// 防御力
	public float MoveSpeed = 1.0f;	// 移動速度
	public float TurnSpeed = 180.0f;	// 旋回速度
	public int Gold;				// 落とすグラナ
	public int GeniePoint;			// 倒した時のジーニーポイント
	public int FeverProbability;	// フィーバー（オーバーキル）になる確率(%)
	public int BossType;			// ボス種別(EnemyBossType)

	// 武器種別毎のダメージ倍率(%)
	public int SwordDamageRate = 100;
	/// <summary>
	/// Damage rates are percentages that start at 100; resistances below are percentages that start
	/// at 0.
	/// </summary>
	public int AxeDamageRate = 100;
	public int HammerDamageRate = 100;
	public int KnuckleDamageRate = 100;
	public int BowDamageRate = 100;
	public int GunDamageRate = 100;

	// 状態異常耐性(%)
	public int PoisonResist;
	public int BurnResist;
	public int ShockResist;
	public int FreezeResist;
	public int ChikuwaResist;
}
