/// <summary>
/// BGMの番号（SoundManager の bgmDataTables の添字）
/// </summary>
public enum BgmNo
{
	MAIN_THEME,
	HOME,
	FACTORY,
	CLOAK
}
