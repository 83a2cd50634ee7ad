/*
 * Fills one row of a story section list from a StorySectionData and its StoryOpenData: the title,
 * an episode label or an "EX" marker, and the cleared or new badges. On click it plays a sound and
 * passes the section to the dungeon menu. It then clears the entry's new and effect flags, puts
 * the entry into the menu's open list and saves that list under "StoryOpenData". SetSubSectionData
 * must run first, because OnClick does nothing while sectionData is null.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubSectionListContent : MonoBehaviour {

	[SerializeField] DungeonMenu dungeonMenu;
	[SerializeField] UILabel titleLabel;
	[SerializeField] UILabel subSectionLabel;
	[SerializeField] GameObject clearObject;
	[SerializeField] GameObject newObject;
	[SerializeField] GameObject sectionBooster;
	[SerializeField] GameObject clearStar;

	[SerializeField] GameObject notExtraObject;
	[SerializeField] GameObject extraObject;

	private StorySectionData sectionData;
	private StoryOpenData storyOpenData;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetSubSectionData(StorySectionData _sectionData,StoryOpenData _storyOpenData) {
		sectionData = _sectionData;
		storyOpenData = _storyOpenData;
		titleLabel.text = sectionData.Title;

		// Keeps the last three digits of the section id, so 2005 gives 5 and the label "第5話",
		// while 1999 gives 999 and switches to the EX layout.
		int sectionNumber = sectionData.Section % 1000;

		if (sectionNumber != 999) {
			notExtraObject.SetActive (true);
			extraObject.SetActive (false);
			subSectionLabel.text = "第" + (sectionData.Section % 1000).ToString () + "話";
		} else {
			notExtraObject.SetActive (false);
			extraObject.SetActive (true);
			subSectionLabel.text = "EX";
		}

		if (sectionData.Cleared) {
			clearObject.SetActive (true);
			newObject.SetActive (false);
			clearStar.SetActive (true);
			clearStar.GetComponent<TweenAlpha> ().PlayForward ();
			clearStar.GetComponent<TweenScale> ().PlayForward ();
		} else {
			clearObject.SetActive (false);
			newObject.SetActive (true);
		}

		// For sections that are not cleared, this replaces the newObject state set above, so the
		// badge shows only while new_flag is set.
		if (!sectionData.Cleared) {
			if (_storyOpenData.new_flag) {
				newObject.SetActive (true);
			} else {
				newObject.SetActive (false);
			}
		} 
	}

	public void BoosterSetUp() {
		sectionBooster.SetActive (true);
	}

	public void OnClick() {
		if (sectionData != null && dungeonMenu != null) {
			SoundManager.PlaySEWithSeNo (SeNo.Decide, 0, 1, false);
			Debug.Log("ClickSection ******* " +sectionData.Title);
			dungeonMenu.OnClickSubSectionButton (sectionData.Section, sectionData);

			if (dungeonMenu.GetStoryOpenList().Count != 0) {
				storyOpenData.new_flag = false;
				storyOpenData.effect_flag = false;
				bool found = false;
				// Every entry with the same section title is replaced by this instance, not only
				// the first one.
				for (int i = 0; i < dungeonMenu.GetStoryOpenList().Count; i++) {
					if (dungeonMenu.GetStoryOpenList () [i].section_title == storyOpenData.section_title) {
						Debug.Log ("書き換え ********* ");
						dungeonMenu.GetStoryOpenList () [i] = storyOpenData;
						found = true;
					}
				}
				// Appends the entry only when no title matched, so the list gains at most one
				// entry per click.
				if (!found) {
					dungeonMenu.GetStoryOpenList ().Add (storyOpenData);
				}
				List<StoryOpenData> param = dungeonMenu.GetStoryOpenList ();
				ModelManager.MenuDataModel.SaveData ("StoryOpenData", ref param);
			} else {
				Debug.Log ("データ追加 *********** ");
				storyOpenData.new_flag = false;
				storyOpenData.effect_flag = false;
				dungeonMenu.GetStoryOpenList ().Add (storyOpenData);
				List<StoryOpenData> param = dungeonMenu.GetStoryOpenList ();
				ModelManager.MenuDataModel.SaveData ("StoryOpenData", ref param);
			}
		}
	}
}
