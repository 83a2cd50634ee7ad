/// <summary>
/// チュートリアルの進み具合（サーバーの tutorial_progress。進む順に並ぶ）
/// </summary>
public enum TutorialProgress
{
	/// <summary>
	/// Start is 0 and each member is one higher than the one before it, so End is 14.
	/// </summary>
	Start,
	Adv_1_0_1_End,
	Adv_1_0_2_End,
	Adv_1_0_3_End,
	Adv_1_1_1_End,
	Cloak_End,
	Adv_1_1_2_End,
	InGame_1_End,
	Adv_1_1_3_End,
	Gacha_1_End,
	Gacha_2_End,
	Adv_1_1_4_End,
	InGame_2_End,
	Adv_1_1_5_End,
	End,
}
