/// <summary>
/// 影の品質設定
/// </summary>
public enum ShadowQualityType
{
	HIGH,
	LOW,
}
