/// <summary>
/// AIモード
/// </summary>
public enum AIMode
{
	Sleep,		// 何もしない
	Normal,		// 通常
}
