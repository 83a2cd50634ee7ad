/// <summary>
/// 髪色の変更指定
/// </summary>
public enum HairColor
{
	NONE,
}
