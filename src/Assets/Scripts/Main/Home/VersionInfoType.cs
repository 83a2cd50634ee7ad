/// <summary>
/// アプリのバージョンの状態（サーバーの status。2 が公開中、それ以外は審査用：BootMenu）
/// </summary>
public enum VersionInfoType
{
	Review = 1,		// 審査中
	Running = 2,	// 公開中
}
