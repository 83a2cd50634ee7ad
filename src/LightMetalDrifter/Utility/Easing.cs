namespace NORVIRIX{
	/// <summary>
	/// Fade の補間のしかた
	/// </summary>
	public enum Easing{
		Linear,		// 線形
		QuadOut,	// 出だし速、終りゆっくり
		QuadIn,		// 出だしゆっくり、終り速
		QuadInOut,	// 出だし、終り共にゆっくり
		SinOut,
		SinIn,
		SinInOut,
	}
}
