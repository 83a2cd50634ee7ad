/// <summary>
/// アバターの性別
/// </summary>
public enum Sex
{
	MALE,
	FEMALE,
}
