/// <summary>
/// ヘルプボタンが開くページ
/// </summary>
public enum HELP_PAGE
{
}
