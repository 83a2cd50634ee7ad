/*
 * Popup that shows up to three missions. Each mission has a clear icon, a cleared or not-cleared
 * sprite, a star with alpha and scale tweens, and a text label. GetMissionData and
 * GetMissionDataForEvent set the three slots from the mission flags of a quest or event record.
 * Both then fill the labels from the dungeon's mission types through ApplyMissionTexts.
 * GetMissionDataForMap instead hides slots 0 and 2 and uses slot 1 for the map's first-clear flag.
 */
using UnityEngine;
using System.Collections;

public class MissionPopUpMenu:UIBase
{
	/// <summary>
	/// These are parallel arrays: indexes 0, 1 and 2 hold missions 1, 2 and 3 in every method
	/// below.
	/// </summary>
	[SerializeField] private GameObject[] missionClearIcons;
	[SerializeField] private UISprite[] missionSprits;
	[SerializeField] private UILabel[] missionLabels;
	[SerializeField] private GameObject[] missionStars;
	[SerializeField] private GameObject[] missionObjects;
    
	/// <summary>
	/// Indexed by mission type minus 1, so type 1 uses the first entry. {0} is replaced by the
	/// mission parameter. Types 7 and 10 map to empty strings.
	/// </summary>
	private string[] missionTexts = {
		"魔神のスキル\n{0}種類以上使った",
		"壷を{0}個以上\n壊した",
		"いっぺんに\n{0}体同時に倒した",
		"敵を全滅させた",
		"コンボ数が\n{0}を超えた",
		"宝箱を全て\n開けた",
		string.Empty,
		"魔神のスキルを\n使用せずにクリア", 
		"魔神を１体のみ\n装備でクリア",
		string.Empty,
		"{0}種類以下の\n魔神でクリア"
	};
    
	/// <summary>
	/// Sprite names for a slot in the cleared and the not-cleared state.
	/// </summary>
	private string missionClearSpriteName = "action_result_clear01";
	private string missionNotClearSpriteName = "action_result_clear02";

	/// <summary>
	/// Both lifecycle overrides only return the base class coroutines.
	/// </summary>
	public override IEnumerator OnOpenUI()
	{		
		return base.OnOpenUI ();		
	}
	
	public override IEnumerator OnCloseUI()
	{
		return base.OnCloseUI ();
	}
	
	public void GetMissionData(MstDungeon dungeonData,UserQuestParam questParam)
	{
		// A null questParam shows all three missions as not cleared.
		if(questParam != null && questParam.mission1)
		{
			missionClearIcons[0].SetActive(true);
			missionSprits[0].spriteName = missionClearSpriteName;
			missionStars[0].SetActive(true);
			// The star is turned on and its tweens play forward only for a cleared mission; a
			// not-cleared slot leaves its star as it was.
			missionStars[0].GetComponent<TweenAlpha>().PlayForward();
			missionStars[0].GetComponent<TweenScale>().PlayForward();
		}else
		{
			missionClearIcons[0].SetActive(false);
			missionSprits[0].spriteName = missionNotClearSpriteName;
		}
		if(questParam != null && questParam.mission2)
		{
			missionClearIcons[1].SetActive(true);
			missionSprits[1].spriteName = missionClearSpriteName;
			missionStars[1].SetActive(true);
			missionStars[1].GetComponent<TweenAlpha>().PlayForward();
			missionStars[1].GetComponent<TweenScale>().PlayForward();
		}else
		{
			missionClearIcons[1].SetActive(false);
			missionSprits[1].spriteName = missionNotClearSpriteName;
		}
		if(questParam != null && questParam.mission3)
		{
			missionClearIcons[2].SetActive(true);
			missionSprits[2].spriteName = missionClearSpriteName;
			missionStars[2].SetActive(true);
			missionStars[2].GetComponent<TweenAlpha>().PlayForward();
			missionStars[2].GetComponent<TweenScale>().PlayForward();
		}else
		{
			missionClearIcons[2].SetActive(false);
			missionSprits[2].spriteName = missionNotClearSpriteName;
		}
        ApplyMissionTexts(dungeonData);
	}

    /// <summary>
    /// Each of the three slots applies the same rule to its own mission_typeN and
    /// mission_parameterN.
    /// </summary>
    private void ApplyMissionTexts(MstDungeon dungeonData)
    {
        // Types 4, 6, 8 and 9 have fixed texts with no parameter, so their entries are assigned
        // without formatting.
        if (dungeonData.mission_type1 != 4 && dungeonData.mission_type1 != 6 &&
           dungeonData.mission_type1 != 8 && dungeonData.mission_type1 != 9)
        {
            // A type of 0 or less leaves the label unchanged.
            if(dungeonData.mission_type1-1 >= 0)
            {
                // For example, type 2 with parameter 10 formats entry 1 into 壷を10個以上\n壊した.
                missionLabels[0].text = string.Format(missionTexts[dungeonData.mission_type1 - 1], dungeonData.mission_parameter1);
            }
        }
        else
        {
            if(dungeonData.mission_type1-1 >= 0) {
                missionLabels[0].text = missionTexts[dungeonData.mission_type1 - 1];
            }
        }                
        if (dungeonData.mission_type2 != 4 && dungeonData.mission_type2 != 6 &&
           dungeonData.mission_type2 != 8 && dungeonData.mission_type2 != 9)
        {
            if(dungeonData.mission_type2-1 >= 0)
            {
                missionLabels[1].text = string.Format(missionTexts[dungeonData.mission_type2 - 1], dungeonData.mission_parameter2);
            }
        }
        else
        {
            if (dungeonData.mission_type2 - 1 >= 0)
            {
                missionLabels[1].text = missionTexts[dungeonData.mission_type2 - 1];
            }
        }
        if (dungeonData.mission_type3 != 4 && dungeonData.mission_type3 != 6 &&
           dungeonData.mission_type3 != 8 && dungeonData.mission_type3 != 9)
        {
            if(dungeonData.mission_type3-1 >= 0)
            {
                missionLabels[2].text = string.Format(missionTexts[dungeonData.mission_type3 - 1], dungeonData.mission_parameter3);
            }
        }
        else
        {
            if(dungeonData.mission_type3-1 >= 0) {
                missionLabels[2].text = missionTexts[dungeonData.mission_type3 - 1];
            }
        }

    }
	/// <summary>
	/// Map view: only slot 1 is used, and it shows clear_flag as the first-clear mission.
	/// </summary>
	public void GetMissionDataForMap(UserMapParam mapParam)
	{
		// Hides the first and third slot objects entirely.
		missionObjects[0].SetActive(false);
		missionObjects[2].SetActive(false);
		if(mapParam.clear_flag)
        {
			missionClearIcons[1].SetActive(true);
			missionSprits[1].spriteName = missionClearSpriteName;
			missionStars[1].SetActive(true);
			missionStars[1].GetComponent<TweenAlpha>().PlayForward();
			missionStars[1].GetComponent<TweenScale>().PlayForward();
		} else
        {
			missionClearIcons[1].SetActive(false);
			missionSprits[1].spriteName = missionNotClearSpriteName;
		}
		// This label is fixed text, and ApplyMissionTexts is not called for maps.
		missionLabels[1].text = "初回クリア";

	}
	
	public void GetMissionDataForEvent(MstDungeon dungeonData,EventQuestDataParam eventParam)
	{
		// Unlike GetMissionData, this reads eventParam's flags with no null check, so eventParam
		// must be set.
		if(eventParam.mission1)
		{
			missionClearIcons[0].SetActive(true);
			missionSprits[0].spriteName = missionClearSpriteName;
			missionStars[0].SetActive(true);
			missionStars[0].GetComponent<TweenAlpha>().PlayForward();
			missionStars[0].GetComponent<TweenScale>().PlayForward();
		}else
		{
			missionClearIcons[0].SetActive(false);
			missionSprits[0].spriteName = missionNotClearSpriteName;
		}
		if(eventParam.mission2)
		{
			missionClearIcons[1].SetActive(true);
			missionSprits[1].spriteName = missionClearSpriteName;
			missionStars[1].SetActive(true);
			missionStars[1].GetComponent<TweenAlpha>().PlayForward();
			missionStars[1].GetComponent<TweenScale>().PlayForward();
		}else
		{
			missionClearIcons[1].SetActive(false);
			missionSprits[1].spriteName = missionNotClearSpriteName;
		}
		if(eventParam.mission3)
		{
			missionClearIcons[2].SetActive(true);
			missionSprits[2].spriteName = missionClearSpriteName;
			missionStars[2].SetActive(true);
			missionStars[2].GetComponent<TweenAlpha>().PlayForward();
			missionStars[2].GetComponent<TweenScale>().PlayForward();
		}else
		{
			missionClearIcons[2].SetActive(false);
			missionSprits[2].spriteName = missionNotClearSpriteName;
		}
        ApplyMissionTexts(dungeonData);
	}
	
	public void OnClickCloseButton()
	{
		// Plays the cancel sound before closing the overlay.
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		UIManager.CloseOverlay("Overlay");
	}

}
