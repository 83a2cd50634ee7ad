/// <summary>
/// AIモード切り替え条件の比較
/// </summary>
public enum AIModeChangeOperator
{
	/// <summary>
	/// Strict and inclusive forms are separate members; values follow declaration order.
	/// </summary>
	Greater,		// ＞
	GreaterEqual,	// ≧
	LessEqual,		// ≦
	Less,			// ＜
}
