/*
 * Asset storing one enemy kind's per-level EnemyParam entries, empty by default.
 */
using UnityEngine;

/// <summary>
/// 敵一種類分のパラメーター（レベル毎）
/// </summary>
public class SO_EnemyParam : ScriptableObject
{
	[SerializeField]
	public EnemyParam[] EnemyParamArray = new EnemyParam[0];
}
