/// <summary>
/// PopupUtitlity で開いたポップアップの結果
/// </summary>
public enum PopupMessageResult
{
	NONE,
	CHECK_OK,
	CHECK_YES,
	CHECK_NO,
}
