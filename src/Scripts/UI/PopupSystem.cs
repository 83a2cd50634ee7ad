/// <summary>
/// ポップアップのボタン種別
/// </summary>
public class PopupSystem
{
	public enum ButtonType
	{
		NONE,
		OK,
		CANCEL,
	}
}
