/// <summary>
/// ストーリーのボイス有無
/// </summary>
public enum VoiceStatus
{
	/// <summary>
	/// NONE is 0, so a field left at its default means no voice.
	/// </summary>
	NONE,
	FULLVOICE,
	PARTVOICE
}
