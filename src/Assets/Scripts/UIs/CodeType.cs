/// <summary>
/// 入力したコードの種類（サーバーの code_type）
/// </summary>
public enum CodeType
{
	SERIAL,		// シリアルコード
	REGIST,		// 事前登録コード
}
