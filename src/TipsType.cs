/// <summary>
/// 画面読み込み中に出すTipsの種類
/// </summary>
public enum TipsType
{
	/// <summary>
	/// Value 0, so default(TipsType) shows no tips while loading.
	/// </summary>
	NONE,		// 出さない
	SYSTEM,		// システム
	BATTLE,		// バトル
	FACTORY,	// 工房
}
