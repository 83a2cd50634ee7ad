/// <summary>
/// ストーリーセクション情報
/// </summary>
public class StorySectionData
{
    public int Section;
    public string Title;
    public bool Cleared;
}
