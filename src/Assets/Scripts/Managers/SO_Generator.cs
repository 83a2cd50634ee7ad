/*
 * Asset holding one generator's list of GenerateData entries, empty by default.
 */
using UnityEngine;

/// <summary>
/// ジェネレーター一つ分の発生データ
/// </summary>
public class SO_Generator : ScriptableObject
{
	[SerializeField]
	public GenerateData[] GeneratData = new GenerateData[0];
}
