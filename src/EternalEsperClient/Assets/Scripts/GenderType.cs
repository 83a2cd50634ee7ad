/// <summary>
/// 性別（マスター・ユーザーの gender）
/// </summary>
public enum GenderType
{
}
