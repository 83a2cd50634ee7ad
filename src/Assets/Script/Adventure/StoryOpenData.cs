/// <summary>
/// 保存用
/// </summary>
public class StoryOpenData
{
    public string section_title;
    public bool effect_flag;
    public bool new_flag;
}
