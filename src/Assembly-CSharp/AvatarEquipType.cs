/// <summary>
/// アバターパーツを装備できるキャラ（装備マスターの equipable_type）
/// </summary>
public enum AvatarEquipType
{
	NONE,		// 誰でも
	MALE,		// 男性のみ（RecipeListObject: 1 ならマネキンは男性）
	FEMALE,		// 女性のみ
	LILY,
	DASENKA,
	RANATE,
	SINGH,
	ROWE,
	ALBERT,
}
