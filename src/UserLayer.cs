/// <summary>
/// ゲームで使うレイヤー番号（GameObject.layer）
/// </summary>
public enum UserLayer
{
	/// <summary>
	/// This value is compared with GameObject.layer, so renumbering it breaks that match.
	/// </summary>
	STRUCT_TRANS = 23,	// カメラと対象の間に入ったら透ける建物
}
