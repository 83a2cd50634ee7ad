/*
 * Shared battle constants: actor speed, height and timing limits, the genie skill slot count, and
 * the colors of damage numbers.
 */
using UnityEngine;

/// <summary>
/// インゲームの共通定数
/// </summary>
public static class Defines
{
	/// <summary>アクターの最大速度</summary>
	public const float MaxMagnitude = 20.0f;
	/// <summary>アクターの最大の高さ（これより上では速度を止める）</summary>
	public const float MaxHeight = 5.0f;
	/// <summary>被ダメージ後の無敵時間</summary>
	public const float MaxNoDamageTime = 1.0f;
	/// <summary>ノックバックの時間</summary>
	public const float MaxKnockBackTime = 0.3f;
	/// <summary>魔神のスキルスロットの最大数</summary>
	public const int MaxDevilSkillSlotNum = 6;

	/// <summary>ダメージ表示の色</summary>
	public static readonly Color DamagaColorNormal = Color.white;		// 通常
	/// <summary>
	/// These are static readonly rather than const because C# cannot declare a Color struct as
	/// const.
	/// </summary>
	public static readonly Color DamagaColorWeak = new Color(1.0f, 0.6f, 0.0f);	// 弱点
	public static readonly Color DamagaColorGuard = new Color(0.6f, 0.6f, 0.6f);	// 耐性
	public static readonly Color DamagaColorPlayer = Color.red;		// プレイヤーの被ダメージ
	public static readonly Color DamagaColorHeal = Color.green;		// 回復
}
