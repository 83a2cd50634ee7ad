/// <summary>
/// インゲームのコミュニケーションボイス（スタンプ）の種類
/// </summary>
public enum VoiceCommunicationName
{
	/// <summary>
	/// NONE is 0, so an unset value means no voice is chosen.
	/// </summary>
	NONE,
	AISATU,		// 挨拶
	KANSHA,		// 感謝
	SHAZAI,		// 謝罪
	OWAKARE,	// お別れ
	NETA,		// ネタ
	RUN,		// 逃げる
	OK
}
