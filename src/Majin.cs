/*
 * Describes one genie: its weapon type, rarity, limit break, attack and attribute, plus six attack
 * motion names chosen by weapon type. Three constructors build it from explicit values, from the
 * player's own genie record, or from another user's record. The last two look up the master genie
 * data for the skill motion, and the other-user constructor also takes type, name and rarity from
 * it. Derived properties give the model name, the combo limit by rarity, and texture paths built
 * from the ID padded to four digits.
 */
using UnityEngine;

using MajinAttackType;

public class Majin 
{
	/// <summary>
	/// Size of AttackName; each weapon motion table below holds exactly this many names.
	/// </summary>
	private const int MAX_COMBO_NUM = 6;

	private int LimitBreak;

	private string[] HammerAttack = {"HammerAttackA","HammerAttackB","HammerAttackC","HammerAttackD","HammerAttackE","HammerAttackF"};
	private string[] BowAttack = {"BowAttackA","BowAttackB","BowAttackC","BowAttackD","BowAttackE","BowAttackF"};
	private string[] SwordAttack = {"SwordAttackA","SwordAttackB","SwordAttackC","SwordAttackD","SwordAttackE","SwordAttackF"};
	private string[] GunAttack = {"GunAttackA","GunAttackB","GunAttackC","GunAttackD","GunAttackE","GunAttackF"};
	private string[] KnuckleAttack = {"KnuckleAttackA","KnuckleAttackB","KnuckleAttackC","KnuckleAttackD","KnuckleAttackE","KnuckleAttackF"};
	private string[] AxeAttack = {"AxeAttackA","AxeAttackB","AxeAttackC","AxeAttackD","AxeAttackE","AxeAttackF"};
	

	public WEAPON_TYPE WeaponType { get; private set; }

	public int ID { get; private set; }                      // ID

	public int Rarity { get; private set; }                 // レア度

	/// <summary>
	/// True only at limit break 4; every other count, including higher ones, gives false.
	/// </summary>
	public bool IsUnlimited { 
		get{ 
			if(LimitBreak == 4) return true; 
			else return false;
		} 
	}
	
	public string Name { get; private set; }                 // ジーニー名

    public string ModelName
    {
        get
        {
            // For example, ID 12 gives "Weapon10012" when IsUnlimited and "Weapon00012" otherwise.
            // IDs above 9999 keep all their digits, so the name gets longer.
            return "Weapon" + (IsUnlimited ? "1" : "0") + ID.ToString("0000");
        }
    }
	
	public int MaxComboNum {
		// Rarity 1 to 6 maps to combo limits 3, 4, 4, 5, 5, 6, and any other rarity gets 3. The
		// top value equals MAX_COMBO_NUM, so every step up to the limit has an AttackName entry.
		get{ switch(Rarity){
			case 1:
				return 3;
			case 2:
				return 4;	
			case 3:
				return 4;
			case 4:
				return 5;
			case 5:
				return 5;
			case 6:
				return 6;
			default:
				return 3;
			}
		}
	}
	
	public string[] AttackName { get; private set; }
	
	public string SkillName{get;private set;}
	
	public string IconTexturePath{get{ return GetGenieIconTexturePath( ID ); } }

	public string CutInTexturePath {	get { return GetGenieCutInTexturePath( ID ); } }

	public string SkillTexturePath {	get { return GetGenieSkillTexturePath( ID ); } }

	public float Attack { get; private set; }

	public WEAPON_ATTRIBUTION Attribution { get; private set; }	//  本来無属性

	//本来「火傷」など
	public StatusAilment AdditionalAilment { get; private set; }	//デフォルトの属性から出る、追加効果

	public float AdditionalEffectProbability { get; private set; }		//追加効果発生確立

	/// <summary>
	/// ジーニーを生成
	/// </summary>
	/// <param name="_id">識別ID.</param>
	/// <param name="_type">ジーニーの種類</param>
	/// <param name="_limitBreak">限界突破数</param>
	public Majin ( int _id, 
	              WEAPON_TYPE _type,
	              int _rarity,
	              string _name,
	              string _skillName,
	              int _limitBreak,
	              float _attack,
	              WEAPON_ATTRIBUTION _attribution = WEAPON_ATTRIBUTION.NONE,
				  float _probability = 1.0f )
	{
		WeaponType = _type;
		ID = _id;
		Name = _name;
		Rarity = _rarity;
		SkillName = _skillName;
		AttackName = new string[MAX_COMBO_NUM];
		Attack = _attack;
		LimitBreak = _limitBreak;
		Attribution = _attribution;
		// Attributes without a case here, NONE included, leave AdditionalAilment at the enum's
		// default value.
		switch( _attribution){
		case WEAPON_ATTRIBUTION.POISON:
			AdditionalAilment = StatusAilment.POISON;
			break;
		case WEAPON_ATTRIBUTION.FIRE:
			AdditionalAilment = StatusAilment.BURN;
			break;
		case WEAPON_ATTRIBUTION.THUNDER:
			AdditionalAilment = StatusAilment.SHOCK;
			break;
		case WEAPON_ATTRIBUTION.ICE:
			AdditionalAilment = StatusAilment.FREEZING;
			break;
		case WEAPON_ATTRIBUTION.CHIKUWA:
			AdditionalAilment = StatusAilment.CHIKUWA;
			break;
		}
		AdditionalEffectProbability = 1.0f;
		// Copies the weapon's six motion names into AttackName. A type without a table fills all
		// six slots with empty strings.
		switch (_type)
		{
		case WEAPON_TYPE.HAMMER:
			for( int i = 0; i < HammerAttack.Length; i++){
				AttackName[i] = HammerAttack[i];
			}
			break;
		case WEAPON_TYPE.BOW:
			for( int i = 0; i < BowAttack.Length; i++){
				AttackName[i] = BowAttack[i];
			}
			break;
		case WEAPON_TYPE.SWORD:
			for( int i = 0; i < SwordAttack.Length; i++){
				AttackName[i] = SwordAttack[i];
			}
			break;
		case WEAPON_TYPE.GUN:
			for( int i = 0; i < GunAttack.Length; i++){
				AttackName[i] = GunAttack[i];
			}
			break;
		case WEAPON_TYPE.KNUCKLE:
			for( int i = 0; i < KnuckleAttack.Length; i++){
				AttackName[i] = KnuckleAttack[i];
			}
			break;
		case WEAPON_TYPE.AXE:
			for( int i = 0; i < AxeAttack.Length; i++){
				AttackName[i] = AxeAttack[i];
			}
			break;
		default:
			for( int i = 0; i < AttackName.Length; i++){
				AttackName[i] = string.Empty;
			}
			break;
		}
	}
	
	public Majin( UserMajinParam _majin )
	{
		// Requires a master record for majin_id; it supplies only the skill motion, and every
		// other value comes from the user's record.
		MstMajin genieData = ModelManager.MasterDataModel.GetMstMajin(_majin.majin_id);
		WeaponType = (WEAPON_TYPE)(_majin.type);
		ID = _majin.majin_id;
		Name = _majin.name;
		Rarity = _majin.rarity;
		SkillName = genieData.skill_motion;
		AttackName = new string[MAX_COMBO_NUM];
		Attack = _majin.attack;
		LimitBreak = _majin.limit_break;
		
		// The stored attribute is cast straight to StatusAilment and then mapped back to the
		// matching weapon attribute. A value outside the five handled ailments gives NONE, while
		// AdditionalAilment keeps the cast value.
		AdditionalAilment = ( StatusAilment )_majin.attribute;
		switch( AdditionalAilment)
		{
		case StatusAilment.POISON:
			Attribution = WEAPON_ATTRIBUTION.POISON;
			break;
		case StatusAilment.BURN:
			Attribution = WEAPON_ATTRIBUTION.FIRE;
			break;
		case StatusAilment.SHOCK:
			Attribution = WEAPON_ATTRIBUTION.THUNDER;
			break;
		case StatusAilment.FREEZING:
			Attribution = WEAPON_ATTRIBUTION.ICE;
			break;
		case StatusAilment.CHIKUWA:
			Attribution = WEAPON_ATTRIBUTION.CHIKUWA;
			break;
		default:
			Attribution = WEAPON_ATTRIBUTION.NONE;
			break;
		}
		AdditionalEffectProbability = 1.0f;
		switch (WeaponType)
		{
		case WEAPON_TYPE.HAMMER:
			for( int i = 0; i < HammerAttack.Length; i++){
				AttackName[i] = HammerAttack[i];
			}
			break;
		case WEAPON_TYPE.BOW:
			for( int i = 0; i < BowAttack.Length; i++){
				AttackName[i] = BowAttack[i];
			}
			break;
		case WEAPON_TYPE.SWORD:
			for( int i = 0; i < SwordAttack.Length; i++){
				AttackName[i] = SwordAttack[i];
			}
			break;
		case WEAPON_TYPE.GUN:
			for( int i = 0; i < GunAttack.Length; i++){
				AttackName[i] = GunAttack[i];
			}
			break;
		case WEAPON_TYPE.KNUCKLE:
			for( int i = 0; i < KnuckleAttack.Length; i++){
				AttackName[i] = KnuckleAttack[i];
			}
			break;
		case WEAPON_TYPE.AXE:
			for( int i = 0; i < AxeAttack.Length; i++){
				AttackName[i] = AxeAttack[i];
			}
			break;
		default:
			for( int i = 0; i < AttackName.Length; i++){
				AttackName[i] = string.Empty;
			}
			break;
		}
	}
	
	public Majin ( OtherUserMajinParam _majin )
	{
		// For another user's genie, type, name, rarity and skill motion come from master data,
		// while attack and limit break come from that user's record.
		MstMajin genieData = ModelManager.MasterDataModel.GetMstMajin(_majin.majin_id);
		
		ID = _majin.majin_id;
		WeaponType = (WEAPON_TYPE)(genieData.type);
		Name = genieData.name;
		Rarity = genieData.rarity;
		SkillName = genieData.skill_motion;
		AttackName = new string[MAX_COMBO_NUM];
		Attack = _majin.attack;

		LimitBreak = _majin.limit_break;

		// The attribute is always NONE here and AdditionalAilment is not assigned, so the genie
		// carries no extra effect.
		Attribution = WEAPON_ATTRIBUTION.NONE;

		AdditionalEffectProbability = 1.0f;
		
		switch (WeaponType)
		{
		case WEAPON_TYPE.HAMMER:
			for( int i = 0; i < HammerAttack.Length; i++){
				AttackName[i] = HammerAttack[i];
			}
			break;
		case WEAPON_TYPE.BOW:
			for( int i = 0; i < BowAttack.Length; i++){
				AttackName[i] = BowAttack[i];
			}
			break;
		case WEAPON_TYPE.SWORD:
			for( int i = 0; i < SwordAttack.Length; i++){
				AttackName[i] = SwordAttack[i];
			}
			break;
		case WEAPON_TYPE.GUN:
			for( int i = 0; i < GunAttack.Length; i++){
				AttackName[i] = GunAttack[i];
			}
			break;
		case WEAPON_TYPE.KNUCKLE:
			for( int i = 0; i < KnuckleAttack.Length; i++){
				AttackName[i] = KnuckleAttack[i];
			}
			break;
		case WEAPON_TYPE.AXE:
			for( int i = 0; i < AxeAttack.Length; i++){
				AttackName[i] = AxeAttack[i];
			}
			break;
		default:
			for( int i = 0; i < AttackName.Length; i++){
				AttackName[i] = string.Empty;
			}
			break;
		}
	}
	
	/// <summary>
	/// ジーニーIDからジーニーアイコンのテクスチャファイルパスを取得
	/// </summary>
	/// <returns>テクスチャファイルパス</returns>
	public static string GetGenieIconTexturePath( int _genieID )
	{
		// For example, ID 7 gives this prefix followed by "0007"; the cut-in and skill paths pad
		// the ID the same way.
		return "GenieTexture_03S2_Genie_Icon_" + _genieID.ToString("0000");
	}
	
	/// <summary>
	/// ジーニーIDからジーニーカットインのテクスチャファイルパスを取得
	/// </summary>
	/// <returns>テクスチャファイルパス</returns>
	public static string GetGenieCutInTexturePath( int _genieID )
	{
		return "GenieTexture_04C_Genie_CutIn_" + _genieID.ToString("0000");
	}
	
	/// <summary>
	/// ジーニーIDからジーニースキルのテクスチャファイルパスを取得
	/// </summary>
	/// <returns>テクスチャファイルパス</returns>
	public static string GetGenieSkillTexturePath( int _genieID )
	{
		return "GenieTexture_05Skill_Genie_Skill_" + _genieID.ToString("0000");
	}
	
}
