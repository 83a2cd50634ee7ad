/// <summary>
/// エフェクトの品質設定
/// </summary>
public enum EffectQualityType
{
	HIGH,
	LOW,
}
