/*
 * Plain data holders that pair a quest id or a subsection title with effect and new flags.
 */
using UnityEngine;

public class StoryInfo
{
	public int quest_id;
	public bool effect_flag;
	public bool new_flag;
}

public class SubSectionOpenData
{
	public string subsection_title;
	public bool effect_flag;
	public bool new_flag;
}
