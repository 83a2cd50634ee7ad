namespace NORVIRIX{
	/// <summary>
	/// Fade の向き
	/// </summary>
	public enum Fading{
		FadeOut,
	}
}
