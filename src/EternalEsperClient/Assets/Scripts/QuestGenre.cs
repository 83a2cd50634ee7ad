/// <summary>
/// クエストのジャンル（マスターの quest_genre）
/// </summary>
public enum QuestGenre
{
}
