/// <summary>
/// フレンドの状態（サーバーの status）
/// </summary>
public enum FriendStatus
{
	NONE,			// 関係なし
	FRIEND,			// フレンド
	REQUEST,		// 申請中
	WAIT_APPROVAL,	// 承認待ち
	NOT_FRIEND,		// フレンドでない
}
