/// <summary>
/// 攻撃の追尾のしかた
/// </summary>
public enum FollowType
{
	/// <summary>
	/// The only member, so it is also the default value 0.
	/// </summary>
	SEARCH,		// サーチ時の攻撃（追尾性能が高い）
}
