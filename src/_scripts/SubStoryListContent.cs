/*
 * Fills one sub-story list row in one of three layouts: a normal quest, a boss quest or a
 * scenario. The layout is chosen from a StoryHolder, and the row reads master data from
 * ModelManager along with the player's matching UserQuestParam. Quest layouts show stamina, usable
 * character icons, clear and dresscode conditions, mission marks and a location background. The
 * scenario layout shows a character icon and a voice marker. GetSubStoryData must be called first,
 * since the click handlers and the popup callback read the fields it stores. The ADV and quest
 * buttons forward to SubStoryListMenu, then clear new_flag on the matching SubStoryOpenData
 * entries and save the list under "SideStoryOpenData".
 */
using UnityEngine;
using System.Collections.Generic;

public class SubStoryListContent : MonoBehaviour {

	[SerializeField] SubStoryListMenu subStoryListMenu;

	[SerializeField] GameObject questObject;
	[SerializeField] GameObject bossObject;
	[SerializeField] GameObject storyObject;

	[SerializeField] UILabel questTitleLabel;
	[SerializeField] UILabel storyTitleLabel;

	[SerializeField] UISprite questCharaIcon;
	[SerializeField] UISprite subStoryCharaIcon;

	[SerializeField] UILabel questStamina;
	[SerializeField] UILabel questClearLabel;

	[SerializeField] UISprite voiceIcon;
	[SerializeField] UISprite questLocationSprite;

	[SerializeField] GameObject questClearObject;

	[SerializeField] UILabel otherConditionLabel;

	/// <summary>
	/// Indexed by layout: 0 for a normal quest, 1 for a boss quest, 2 for a scenario.
	/// </summary>
	[SerializeField] GameObject[] newIcons;
	[SerializeField] UISprite[] questCharaSprits;
	[SerializeField] UISprite[] questMissionSprits;
	[SerializeField] GameObject[] missionStars;

	[SerializeField] UILabel bossTitleLabel;
	[SerializeField] UISprite bossCharaIcon;
	[SerializeField] UILabel bossStamina;
	[SerializeField] UILabel bossClearLabel;
	[SerializeField] UISprite bossLocationSprite;
	[SerializeField] GameObject bossClearObject;
	[SerializeField] UISprite[] bossCharaSprits;
	[SerializeField] UISprite[] bossMissionSprits;
	[SerializeField] GameObject[] bossMissionStars;

	/// <summary>
	/// These master records are stored by GetSubStoryData and read again later by the button
	/// handlers and SetMissionData.
	/// </summary>
	MstDungeon mst_DungeonData;
	MstQuest mst_QuestData;
	MstScenario mst_ScenarioData;

	/// <summary>
	/// Holds the player's record for this quest. It stays null when no entry in the array passed in
	/// matches the quest id, and most readers check for that.
	/// </summary>
	UserQuestParam userQuestParam;
	SubStoryOpenData subStoryOpenData;

	/// <summary>
	/// Sprite names for a cleared and an uncleared mission slot.
	/// </summary>
	private string missionClearSpriteName = "action_result_clear01";
	private string missionNotClearSpriteName = "action_result_clear02";

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Gets the sub story data.
	/// </summary>
	/// <param name="holder">Holder.</param>
	public void GetSubStoryData(StoryHolder holder,UserQuestParam[] questParam,SubStoryOpenData openData) {
		subStoryOpenData = openData;

		// A quest takes priority over a scenario. When the holder has neither, only
		// subStoryOpenData is stored and no layout is changed.
		if (holder.Quest != null) {
			//Questの場合
			MstQuest mst_Quest = ModelManager.MasterDataModel.GetMstQuest(holder.Quest.id);
			// The dungeon record is looked up with the same quest id as the quest record.
			MstDungeon mst_Dungeon = ModelManager.MasterDataModel.GetMstDungeon(holder.Quest.id);
			mst_QuestData = mst_Quest;
			mst_DungeonData = mst_Dungeon;

			//userQuestList
			for (int j = 0; j < questParam.Length; j++) {
				// The first matching entry wins. If none matches, the field keeps its earlier
				// value, which is null on a fresh row.
				if (mst_QuestData.id == questParam [j].quest_id) {
					userQuestParam = questParam [j];
					break;
				}
			}

			if (!mst_Dungeon.is_boss) {
				//通常Quest
				questObject.SetActive(true);
				bossObject.SetActive(false);
				storyObject.SetActive(false);

				questTitleLabel.text = holder.Quest.title;
				questStamina.text = "-" + mst_Dungeon.need_stamina.ToString(); 
				SetUseCharacterQuest (mst_Quest.character_limit);
				SetCharaIcon (mst_Quest.main_character, questCharaIcon);
				SetClearCondition (mst_Dungeon.clear_condition,questClearLabel);
				SetOtherCondition(mst_Dungeon.dresscode_type,mst_Dungeon.dresscode_parameter,otherConditionLabel);
				SetQuestMissionSprite ();
				ChangeLocation (questLocationSprite, mst_Dungeon.map_theme);

				if (subStoryOpenData.new_flag) {
					newIcons [0].SetActive (true);
				} else {
					newIcons [0].SetActive (false);
				}

				// With no user record, the clear badge is left in whatever state it already had.
				if (userQuestParam != null) {
					if (userQuestParam.clear_flag) {
						questClearObject.SetActive(true);
					} else {
						questClearObject.SetActive(false);
					}
				}
			} else {
				//ボスクエスト
				questObject.SetActive(false);
				bossObject.SetActive(true);
				storyObject.SetActive(false);

				bossTitleLabel.text = holder.Quest.title;
				bossStamina.text = "-" + mst_Dungeon.need_stamina.ToString(); 
				SetUseCharacterQuestForBoss (mst_Quest.character_limit);
				SetCharaIcon (mst_Quest.main_character, bossCharaIcon);
				SetClearCondition (mst_Dungeon.clear_condition,bossClearLabel);
				// The boss layout writes its dresscode text into the same otherConditionLabel as
				// the quest layout.
				SetOtherCondition(mst_Dungeon.dresscode_type,mst_Dungeon.dresscode_parameter,otherConditionLabel);
				SetQuestMissionSpriteForBoss ();
				ChangeLocation (bossLocationSprite, mst_Dungeon.map_theme);

				if (subStoryOpenData.new_flag) {
					newIcons [1].SetActive (true);
				} else {
					newIcons [1].SetActive (false);
				}

				if (userQuestParam != null) {
					if (userQuestParam.clear_flag) {
						bossClearObject.SetActive(true);
					} else {
						bossClearObject.SetActive(false);
					}
				}
			}
		} else if (holder.Scenario != null) {
			//Scenarioの場合
			MstScenario mst_Scenario = ModelManager.MasterDataModel.GetMstScenario(holder.Scenario.id);
			mst_ScenarioData = mst_Scenario;

			questObject.SetActive (false);
			bossObject.SetActive (false);
			storyObject.SetActive (true);
			storyTitleLabel.text = holder.Scenario.title;

			SetCharaIcon (mst_Scenario.main_character, subStoryCharaIcon);

			if (subStoryOpenData.new_flag) {
				newIcons [2].SetActive (true);
			} else {
				newIcons [2].SetActive (false);
			}

			// NONE hides the voice icon, while the full and partial values each pick their own
			// sprite.
			if (mst_Scenario != null) {
				switch (mst_Scenario.full_voice) {
				case VoiceStatus.NONE:
					voiceIcon.gameObject.SetActive (false);
					break;
				case VoiceStatus.FULLVOICE:
					voiceIcon.spriteName = "quest_vice_icon";
					break;
				case VoiceStatus.PARTVOICE:
					voiceIcon.spriteName = "quest_vice_icon_02";
					break;
				}
			}
		}
		}

	/// <summary>
	/// Sets the use character quest.
	/// </summary>
	/// <param name="_useChara">Use chara.</param>
	private void SetUseCharacterQuest(int[] _useChara) {
		// Shows every owned character when the quest is cleared or has no limit. Otherwise it
		// shows only owned characters listed in the limit, in the order of the user's character
		// list. For example, with limit {3,7} and owned ids 1,3,5,7, slot 0 shows chara_icon3,
		// slot 1 shows chara_icon7, and the remaining slots are hidden.
		bool displayAll = (userQuestParam != null && userQuestParam.clear_flag) || _useChara == null || _useChara.Length == 0;
        int pos = 0;
        if (ModelManager.UserDataModel.uParam.characters != null) {
            foreach (UserCharacterParam c in ModelManager.UserDataModel.uParam.characters) {
                if (displayAll || Extensions.Contains(_useChara, c.character_id)) {
                    questCharaSprits[pos].gameObject.SetActive(true);
                    questCharaSprits[pos].spriteName = "chara_icon" + c.character_id;
                    pos++;
                }
            }
        }
        // Hides every slot after the last one filled, so icons left over from an earlier fill do
        // not remain.
        for (; pos < questCharaSprits.Length; pos++) {
            questCharaSprits[pos].gameObject.SetActive(false);
        }
     }

	/// <summary>
	/// Same rules as SetUseCharacterQuest, but filling the boss layout's sprites.
	/// </summary>
	private void SetUseCharacterQuestForBoss(int[] _useChara) {
		bool displayAll = (userQuestParam != null && userQuestParam.clear_flag) || _useChara == null || _useChara.Length == 0;
        int pos = 0;
        if (ModelManager.UserDataModel.uParam.characters != null) {
            foreach (UserCharacterParam c in ModelManager.UserDataModel.uParam.characters) {
                if (displayAll || Extensions.Contains(_useChara, c.character_id)) {
                    bossCharaSprits[pos].gameObject.SetActive(true);
                    bossCharaSprits[pos].spriteName = "chara_icon" + c.character_id;
                    pos++;
                }
            }
        }
        for (; pos < bossCharaSprits.Length; pos++) {
            bossCharaSprits[pos].gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Shows one icon per id in array order and hides the slots beyond the array's length. A null
	/// array leaves every slot unchanged.
	/// </summary>
	private void SetUseCharacterBoss(int[] _useChara) {
		if (_useChara != null) {
			for (int i = 0; i < bossCharaSprits.Length; i++) {
				if (i < _useChara.Length) {
					bossCharaSprits [i].gameObject.SetActive (true);
					bossCharaSprits [i].spriteName = "chara_icon" +  _useChara[i];
				} else {
					bossCharaSprits [i].gameObject.SetActive (false);
				}
			}
		}
	}

	private void SetCharaIcon(int _id,UISprite sprite) {
		sprite.spriteName = "chara_icon" + _id;
	}

	/// <summary>
	/// クリア条件
	/// </summary>
	private void SetClearCondition(int _id,UILabel label) {
		// Only id 1 writes text. Every other id leaves the label's existing text.
		switch (_id) {
		case 0:
			break;
		case 1:
			label.text = "最深部の敵撃破";
			break;
		case 2:
			break;
		}
	}

	private void SetOtherCondition(int dresscode_type, int dresscode_parameter, UILabel label) {
		// The text comes from MenuDataModel.GetDresscodeString for the dungeon's dresscode type
		// and parameter.
		label.text = MenuDataModel.GetDresscodeString(dresscode_type, dresscode_parameter);
	}

	/// <summary>
	/// mission sprite 制の 設定
	/// </summary>
	public void SetQuestMissionSprite() {
		// Each of the three missions is handled the same way. A cleared mission gets the clear
		// sprite and its star is shown with alpha and scale tweens. Otherwise it gets the
		// uncleared sprite and its star is left as it was.
		if (userQuestParam != null && userQuestParam.mission1) {
			questMissionSprits[0].spriteName = missionClearSpriteName;
			missionStars [0].SetActive (true);
			missionStars [0].GetComponent<TweenAlpha> ().PlayForward ();
			missionStars [0].GetComponent<TweenScale> ().PlayForward ();
		} else {
			questMissionSprits [0].spriteName = missionNotClearSpriteName;
		}

		if (userQuestParam != null && userQuestParam.mission2) {
			questMissionSprits[1].spriteName = missionClearSpriteName;
			missionStars [1].SetActive (true);
			missionStars [1].GetComponent<TweenAlpha> ().PlayForward ();
			missionStars [1].GetComponent<TweenScale> ().PlayForward ();
		} else {
			questMissionSprits [1].spriteName = missionNotClearSpriteName;
		}
		if (userQuestParam != null && userQuestParam.mission3) {
			questMissionSprits[2].spriteName = missionClearSpriteName;
			missionStars [2].SetActive (true);
			missionStars [2].GetComponent<TweenAlpha> ().PlayForward ();
			missionStars [2].GetComponent<TweenScale> ().PlayForward ();
		} else {
			questMissionSprits [2].spriteName = missionNotClearSpriteName;
		}
	}

	/// <summary>
	/// Boss用
	/// </summary>
	public void SetQuestMissionSpriteForBoss() {
		// Mirrors SetQuestMissionSprite, using the boss sprites and stars instead.
		Debug.Log("Mission ****** " + (userQuestParam != null && userQuestParam.mission1));

		if (userQuestParam != null && userQuestParam.mission1) {
			bossMissionSprits[0].spriteName = missionClearSpriteName;
			bossMissionStars [0].SetActive (true);
			bossMissionStars [0].GetComponent<TweenAlpha> ().PlayForward ();
			bossMissionStars [0].GetComponent<TweenScale> ().PlayForward ();
		} else {
			bossMissionSprits [0].spriteName = missionNotClearSpriteName;
		}

		if (userQuestParam != null && userQuestParam.mission2) {
			bossMissionSprits[1].spriteName = missionClearSpriteName;
			bossMissionStars [1].SetActive (true);
			bossMissionStars [1].GetComponent<TweenAlpha> ().PlayForward ();
			bossMissionStars [1].GetComponent<TweenScale> ().PlayForward ();
		} else {
			bossMissionSprits [1].spriteName = missionNotClearSpriteName;
		}
		if (userQuestParam != null && userQuestParam.mission3) {
			bossMissionSprits[2].spriteName = missionClearSpriteName;
			bossMissionStars [2].SetActive (true);
			bossMissionStars [2].GetComponent<TweenAlpha> ().PlayForward ();
			bossMissionStars [2].GetComponent<TweenScale> ().PlayForward ();
		} else {
			bossMissionSprits [2].spriteName = missionNotClearSpriteName;
		}
	}

	/// <summary>
	/// ミッションボタンを押した時
	/// </summary>
	public void OnClickMissionButton() {
		Debug.Log ("MissionBUttonClick");
		SoundManager.PlaySEWithSeNo (SeNo.Decide, 0, 1, false);
		// SetMissionData is passed as the callback and receives the loaded popup's GameObject.
		UIManager.LoadOverlay ("MissionPopUpMenu","Overlay",SetMissionData, false);
	}

	private void SetMissionData(GameObject obj) {
		Debug.Log ("DungeonData ****** " + mst_DungeonData.mission_type1);

		// Hands the stored dungeon record and the user record, which may be null, to the popup.
		obj.GetComponent<MissionPopUpMenu> ().GetMissionData (mst_DungeonData, userQuestParam);
	}

	/// <summary>
	/// ADVボタン
	/// </summary>
	public void OnClickADVButton() {
		SoundManager.PlaySEWithSeNo (SeNo.Decide, 0, 1, false);
		subStoryListMenu.OnClickADVButton (mst_ScenarioData);
		//ここでNew を外す
		if (subStoryListMenu.GetSubStoryOpenDataList().Contains(subStoryOpenData)){
			subStoryOpenData.new_flag = false;
			// Every entry with the same title is overwritten with this instance, then the whole
			// list is saved.
			for (int i = 0; i < subStoryListMenu.GetSubStoryOpenDataList ().Count; i++) {
				if (subStoryListMenu.GetSubStoryOpenDataList ()[i].subStoryTitle == subStoryOpenData.subStoryTitle) {
					subStoryListMenu.GetSubStoryOpenDataList()[i] = subStoryOpenData;
				}
			}
			List<SubStoryOpenData> param = subStoryListMenu.GetSubStoryOpenDataList ();
			ModelManager.MenuDataModel.SaveData("SideStoryOpenData",ref param);
		}
	}

	/// <summary>
	/// Quest へ 進む
	/// </summary>
	public void OnClickQuestButton() {
		SoundManager.PlaySEWithSeNo (SeNo.Decide, 0, 1, false);
		// The cleared flag passed on is false when no user record was found.
		subStoryListMenu.OnClickQuestButton (mst_DungeonData, userQuestParam != null && userQuestParam.clear_flag);
		//ここでNew を外す

		if (subStoryListMenu.GetSubStoryOpenDataList().Contains(subStoryOpenData)) {
			subStoryOpenData.new_flag = false;
			for (int i = 0; i < subStoryListMenu.GetSubStoryOpenDataList ().Count; i++) {
				if (subStoryListMenu.GetSubStoryOpenDataList ()[i].subStoryTitle == subStoryOpenData.subStoryTitle) {
					subStoryListMenu.GetSubStoryOpenDataList()[i] = subStoryOpenData;
				}
			}
			List<SubStoryOpenData> param = subStoryListMenu.GetSubStoryOpenDataList ();
			ModelManager.MenuDataModel.SaveData("SideStoryOpenData",ref param);
		}

		// Plays the location tweens on the layout that is in use for this quest.
		if (mst_DungeonData.is_boss) {
			bossLocationSprite.GetComponent<TweenScale> ().PlayForward ();
			bossLocationSprite.GetComponent<TweenAlpha> ().PlayForward ();
		} else {
			questLocationSprite.GetComponent<TweenScale> ().PlayForward ();
			questLocationSprite.GetComponent<TweenAlpha> ().PlayForward ();
		}
	}

	/// <summary>
	/// Location の 設定
	/// </summary>
	private void ChangeLocation(UISprite sprite ,int id) {
		// Maps the map theme id to a background sprite name: 5 gives "quest_bg2_2" and 13 gives
		// "quest_bg3_4". Any id outside 1 to 13 leaves just "quest_bg".
		string cutObjName = "quest_bg";
		switch (id) {
		case 1:
			cutObjName += "1_1";
			break;
		case 2:
			cutObjName += "1_2";
			break;
		case 3:
			cutObjName += "1_3";
			break;
		case 4:
			cutObjName += "2_1";
			break;
		case 5:
			cutObjName += "2_2";
			break;
		case 6:
			cutObjName += "2_3";
			break;
		case 7:
			cutObjName += "3_1";
			break;
		case 8:
			cutObjName += "3_2";
			break;
		case 9:
			cutObjName += "3_3";
			break;
		case 10:
			cutObjName += "4_1";
			break;
		case 11:
			cutObjName += "4_2";
			break;
		case 12:
			cutObjName += "4_3";
			break;
		case 13:
			cutObjName += "3_4";
			break;
		}

		sprite.spriteName = cutObjName;
	}
}

/// <summary>
/// A saved entry in the side-story open list. Entries are matched by subStoryTitle, and new_flag
/// drives the new icon.
/// </summary>
public class SubStoryOpenData {
	public string subStoryTitle;
	public bool new_flag;
}
