/// <summary>
/// 女性アバターの体型（ボディのメッシュ切り替え）
/// </summary>
public enum BustSize
{
	S,
	L,
	LESSER = S,	// S と同じ（BodyObjectNameFemale を使う）
}
