/*
 * Fills a dungeon status panel from one UserCharacterParam. SetCharacterParam stores the param,
 * writes the character's name, level, HP, defense and next-level experience to labels, then fills
 * up to three genie cards. UpdateMyCharacter reads only the stored param, so it can refresh the
 * labels later, but SetCharacterParam must have run first.
 */
using UnityEngine;

public class DungeonCharaStatusContent : MonoBehaviour {
	[SerializeField] UILabel _lvNumberLabel;
	private UILabel LvNumberLabel	{ get { return _lvNumberLabel; } }
	[SerializeField] UILabel _HPNumberLabel;
	private UILabel HPNumberLabel	{ get { return _HPNumberLabel; } }
	[SerializeField] UILabel _defenseNumberLabel;
	private UILabel DefenseNumberLabel	{ get { return _defenseNumberLabel; } }
	[SerializeField] UILabel _CharaNameLabel;
	[SerializeField] UILabel _NextExpLabel;
	[SerializeField] GenieListContent[] _majinContents;
	public GenieListContent[] MajinContents { get { return _majinContents; } }
	[SerializeField] Transform _modelAdjuster;
	public Transform ModelAdjuster { get { return _modelAdjuster; } }
	
	private UserCharacterParam myCharacterParam;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetCharacterParam(UserCharacterParam param) {
		myCharacterParam = param;
		UpdateMyCharacter ();
		UpdateMyMajin ();
	}

	/// <summary>
	/// Throws if called before SetCharacterParam, because myCharacterParam starts null.
	/// </summary>
	public void UpdateMyCharacter() {
		_CharaNameLabel.text = myCharacterParam.name;
		LvNumberLabel.text = myCharacterParam.level.ToString ();
		HPNumberLabel.text = myCharacterParam.hp.ToString ();
		DefenseNumberLabel.text = myCharacterParam.defense.ToString ();
		_NextExpLabel.text = myCharacterParam.next_level_exp.ToString();
	}
	
	private void UpdateMyMajin() {
		// Slots majin1, majin2 and majin3 map to MajinContents[0], [1] and [2], so the serialized
		// array needs at least three entries.
		UserMajinParam[] majins = new UserMajinParam[] { myCharacterParam.majin1, myCharacterParam.majin2, myCharacterParam.majin3 };
		for( int i = 0 ; i < 3 ; i++ ) {
			if( majins[i] != null ) {
				// Rarity and weapon type come from master data looked up by majin_id, not from the
				// user's own copy of the genie.
				MstMajin mstMajin = ModelManager.MasterDataModel.GetMstMajin( majins[i].majin_id );
				MajinContents[i].Attack = majins[i].attack;
				MajinContents[i].SetAttackObject(true);
				MajinContents[i].Level = majins[i].level;
				MajinContents[i].Rarity = mstMajin.rarity;
				MajinContents[i].WeaponID = mstMajin.type;
				MajinContents[i].EquipCharaID = majins[i].owner;
				MajinContents[i].SetFrameColor();
				// Each card needs a child named "Chara" that holds a GenieTextureSetting.
				MajinContents[i].transform.FindChild("Chara").GetComponent<GenieTextureSetting>()
							 .SetGenieIconTexture(majins[i].majin_id,
				                               	  GenieTextureManager.LoadTextureType.Icon); // Texture
				MajinContents[i].gameObject.SetActive(true);
			}
			else {
				// An empty slot hides its card. For example, if majin2 is null, MajinContents[1]
				// is hidden while the other two cards stay shown.
				MajinContents[i].gameObject.SetActive(false);
			}
		}
	}
}
