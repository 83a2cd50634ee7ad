/*
 * Holds game setting data: small serializable records for motions and inertia, plus
 * ScriptableObject assets that keep actor prefab and genie master data as parallel lists Unity can
 * serialize, beside dictionaries used at run time. For actors and genies, Init flattens a
 * dictionary into the lists, and Reload rebuilds a dictionary from them when it is empty, pairing
 * entries by list index. Setters find an entry's index through GetCounter and overwrite one slot.
 * SO_GenieMasterData and SO_TipsData keep their first constructed instance in a static Instance,
 * and the tip accessors read and write that instance's arrays. SO_TutorialData holds one public
 * array of TutorialMenu.TutorialData per tutorial.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// モーションデータ保管クラス
/// </summary>
[System.Serializable]
public class MotionData
{
	/// <summary>
	/// The fields are private but marked SerializeField, so Unity serializes them and shows them in
	/// the inspector, while code goes through the properties.
	/// </summary>
	[SerializeField]
	private string _Name;			//モーションの名前
	[SerializeField]
	private float _DelayTime;		//モーションの再生時間
	
	public string Name {
		get { return this._Name; } 
		set { this._Name = value; }
	}
	public float DelayTime {
		get { return this._DelayTime; } 
		set { this._DelayTime = value; }
	}
}

/// <summary>
/// 慣性データ保管クラス
/// </summary>
[System.Serializable]
public class MoveData
{
	/// <summary>
	/// All three floats start at 0 and _MoveDirection at the ForceType default until serialized
	/// data or the setters change them.
	/// </summary>
	[SerializeField]	
	private float _LifeTime = 0f;				//慣性の持続時間
	[SerializeField]	
	private float _DelayTime = 0f;				//慣性の開始時間
	[SerializeField]	
	private ForceType _MoveDirection;		//慣性の方向
	[SerializeField]	
	private float _Strength = 0f;				//慣性の強さ

	public float LifeTime { 				//慣性の持続時間
		get { return this._LifeTime; }
		set { this._LifeTime = value; }
	}
	
	public float DelayTime {				//慣性の開始時間
		get { return this._DelayTime; }
		set { this._DelayTime = value; }
	}

	public ForceType MoveDirection {		//慣性の方向
		get { return this._MoveDirection; } 
		set { this._MoveDirection = value; }
	}

	public float Strength { 				//慣性の強さ
		get { return this._Strength; }
		set { this._Strength = value; }
	}

}

//アクタープレハブ情報記録クラス
public class ActorPrefabData
{
	/// <summary>
	/// prefabPath, canOverKill and isHumanType mirror one slot each of SO_ActorPrefabModel's
	/// valueList, overKillValueList and humanTypeValueList.
	/// </summary>
	public string prefabPath;
	public GameObject prefabObject;
	public bool canOverKill;
	public bool isHumanType;

	public ActorPrefabData(string _path, bool _canOverKill, bool _isHumanType)
	{
		prefabPath = _path;
		// The constructor never loads anything, so prefabObject stays null until a caller assigns
		// it.
		prefabObject = null;		
		canOverKill = _canOverKill;
		isHumanType = _isHumanType;
	}
    
}

//アクタープレハブ格納スクリプタブルオブジェクト
public class SO_ActorPrefabModel : ScriptableObject
{
	/// <summary>
	/// keyList, valueList, overKillValueList and humanTypeValueList are parallel: index i of each
	/// describes the same actor, with keyList[i] being the integer value of an ActorName.
	/// </summary>
	[SerializeField]
	public List<int> keyList = new List<int>();

	[SerializeField]
	public List<string> valueList = new List<string>();

	[SerializeField]
	public List<bool> overKillValueList = new List<bool>();
	[SerializeField]
	public List<bool> humanTypeValueList = new List<bool>();

	/// <summary>
	/// Private and without SerializeField, so it only stages the dictionary's values during Init
	/// and is not saved with the asset.
	/// </summary>
	private List<ActorPrefabData> tempValueList = new List<ActorPrefabData>();

	/// <summary>
	/// The getters read only this dictionary; Unity does not serialize a Dictionary, so after
	/// loading it is empty until Reload refills it from the lists.
	/// </summary>
	public Dictionary<int, ActorPrefabData> actorPrefabList = new Dictionary<int, ActorPrefabData>();

	public void Init()
	{
		keyList.Clear();
		tempValueList.Clear();

		valueList.Clear();
		overKillValueList.Clear();
		humanTypeValueList.Clear();

		// Keys and Values come from the same unchanged dictionary and so enumerate in matching
		// order, which keeps keyList[i] aligned with tempValueList[i].
		keyList = new List<int> (actorPrefabList.Keys);
		tempValueList = new List<ActorPrefabData> (actorPrefabList.Values);

		// Example: a dictionary holding keys 3 and 7 yields keyList [3, 7] and valueList holding
		// the paths of entries 3 and 7 in that order, and likewise for the two bool lists.
		for(int i = 0; i < tempValueList.Count; i++)
		{
			valueList.Add(tempValueList[i].prefabPath);
			overKillValueList.Add(tempValueList[i].canOverKill);
			humanTypeValueList.Add(tempValueList[i].isHumanType);
		}


	}

	public void Reload()
	{
		// Refilling only an empty dictionary keeps a second call from adding the same keys again,
		// which Dictionary.Add rejects with an exception; each parallel list must be at least as
		// long as keyList, or the indexing below throws.
		if(actorPrefabList.Count == 0)
		{
			for(int i = 0; i < keyList.Count; i++)
			{
				ActorPrefabData inst = new ActorPrefabData(valueList[i], overKillValueList[i], humanTypeValueList[i]);
				actorPrefabList.Add(keyList[i], inst);
			}
		}	
	}

	//シリアライズしたいクラスのアクセッサ
	public List<int> GetKeyList()
	{
		return keyList;
	}

	
	//シリアライズしたいクラスのアクセッサ
	public List<string> GetValueList()
	{
		return valueList;
	}

	
	//シリアライズしたいクラスのアクセッサ
	public List<bool> GetOverKillList()
	{
		return overKillValueList;
	}
	//シリアライズしたいクラスのアクセッサ
	public List<bool> GetHumanTypeList()
	{
		return humanTypeValueList;
	}

	public string GetPrefabPath(ActorName actorName)
	{
		// An actor with no entry gets string.Empty.
		string returnStr = string.Empty;

		if(actorPrefabList.ContainsKey((int)actorName))
		{
			returnStr = actorPrefabList[(int)actorName].prefabPath;

			return returnStr;
		}
		
		return returnStr;
	}	

	public bool GetCanOverKill(ActorName actorName)
	{
		// A missing actor reads as false here and in GetIsHumanType.
		if(actorPrefabList.ContainsKey((int)actorName))
		{
			return actorPrefabList[(int)actorName].canOverKill;
		}

		return false;
	}

	public bool GetIsHumanType(ActorName actorName)
	{
		if(actorPrefabList.ContainsKey((int)actorName))
		{
			return actorPrefabList[(int)actorName].isHumanType;
		}
		
		return false;
	}

	/// <summary>
	/// Linear search for value in keyList: returns the first matching index, and 0 when nothing
	/// matches, which is also the first key's index. Example: keyList [5, 2, 9] and value 9 give 2.
	/// </summary>
	public int GetCounter(int value)
	{
		int returnCounter = 0;

		for(int i = 0; i < keyList.Count; i++)
		{
			if(keyList[i] == value)
			{
				returnCounter = i;
				break;
			}
		}

		return returnCounter;

	}


	public void SetValueList(ActorName actorName, string path)
	{			
		// Only the serialized list changes; actorPrefabList keeps its old entry until it is
		// emptied and Reload rebuilds it from the lists.
		valueList[GetCounter((int)actorName)] = path;
	}

	public void SetOverKillList(ActorName actorName,bool value)
	{
		overKillValueList[GetCounter((int)actorName)] = value;
	}

	public void SetHumanTypeList(ActorName actorName,bool value)
	{
		humanTypeValueList[GetCounter((int)actorName)] = value;
	}
}

public class SO_GenieMasterData : ScriptableObject
{
	/// <summary>
	/// keyList and the fifteen lists after it are parallel, each indexed by the position of a genie
	/// id in keyList.
	/// </summary>
	[SerializeField]
	public List<int> keyList = new List<int>();

	[SerializeField]
	public List<string> nameList = new List<string>();

	[SerializeField]
	public List<string> descriptionList = new List<string>();

	[SerializeField]
	public List<int> typeList = new List<int>();

	[SerializeField]
	public List<int> attributeList = new List<int>();

	[SerializeField]
	public List<int> rarityList = new List<int>();

	[SerializeField]
	public List<int> attackList = new List<int>();

	[SerializeField]
	public List<int> attackLimit1List = new List<int>();

	[SerializeField]
	public List<int> attackLimit2List = new List<int>();

	[SerializeField]
	public List<int> attackLimit3List = new List<int>();

	[SerializeField]
	public List<int> attackLimit4List = new List<int>();

	[SerializeField]
	public List<int> attackLimit5List = new List<int>();

	[SerializeField]
	public List<int> attackLimit6List = new List<int>();

	[SerializeField]
	public List<int> priceList = new List<int>();

	[SerializeField]
	public List<string> texNameList = new List<string>();

	[SerializeField]
	public List<string> skillNameList = new List<string>();

	
	/// <summary>
	/// These two lists are private without SerializeField, so they hold data only in the session
	/// where Init filled them; Reload therefore checks their length before reading.
	/// </summary>
	private List<string> skillActionNameList = new List<string>();
	private List<string> skillDescriptionList = new List<string>();

	/// <summary>
	/// dummyDictionary is the only source Init reads, filled through DummyDictionaryAdd;
	/// tempValueList stages its values during Init.
	/// </summary>
	private List<GenieMasterInfomation> tempValueList = new List<GenieMasterInfomation>();	
	private Dictionary<int, GenieMasterInfomation> dummyDictionary = new Dictionary<int, GenieMasterInfomation>();

	/// <summary>
	/// Static, so one dictionary is shared by every instance of this class; TemporaryReload fills
	/// it once and Reload reads it.
	/// </summary>
	static private Dictionary<int,GenieMasterInfomation>  temporaryDic = new Dictionary<int, GenieMasterInfomation>();

	//============================================
	// シングルトンインスタンス求める
	//============================================
	private static SO_GenieMasterData _instance = null;
	public static SO_GenieMasterData Instance { get { return _instance; } }

	/// <summary>
	/// The first constructed instance becomes Instance, and later constructions leave it unchanged.
	/// </summary>
	public SO_GenieMasterData()
	{		
		if(_instance != null)return;

		_instance = this;
	}

	void Start()
	{   
	} // Start

	void Update()
	{
	} // Update


	public void Init()
	{
		///キャラの中に複数回使っているものが残っていたら危険なので、完全に初期化してしまう
		InitList();

		// Keys and Values enumerate in matching order because both come from the same unchanged
		// dictionary.
		keyList = new List<int>(dummyDictionary.Keys);
		tempValueList = new List<GenieMasterInfomation>(dummyDictionary.Values);
		
		Debug.Log("KeyList **** " +keyList.Count + " ***** " + tempValueList.Count);

		// Each key is used as key-1 into tempValueList, so the keys must run from 1 up to the
		// entry count in insertion order; for example keys 1, 2, 3 read values 0, 1, 2 and every
		// list ends up in key order.
		foreach(int key in keyList)
		{
			nameList.Add(tempValueList[key-1].name);
			descriptionList.Add(tempValueList[key-1].description);
			typeList.Add(tempValueList[key-1].type);
			attributeList.Add(tempValueList[key-1].attribute);
			rarityList.Add(tempValueList[key-1].rarity);
			attackList.Add(tempValueList[key-1].attack);
			attackLimit1List.Add(tempValueList[key-1].attack_limit1);
			attackLimit2List.Add(tempValueList[key-1].attack_limit2);
			attackLimit3List.Add(tempValueList[key-1].attack_limit3);
			attackLimit4List.Add(tempValueList[key-1].attack_limit4);
			attackLimit5List.Add(tempValueList[key-1].attack_limit5);
			attackLimit6List.Add(tempValueList[key-1].attack_limit6);
			priceList.Add(tempValueList[key-1].sellingPrice);
			texNameList.Add(tempValueList[key-1].texName);
			skillNameList.Add(tempValueList[key-1].skillName);

			skillActionNameList.Add(tempValueList[key-1].skill_name);
			skillDescriptionList.Add(tempValueList[key-1].skill_description);
		}
	}

	public void TemporaryReload()
	{
		//MenuData側でキャラの一時参照データを取っておいて、編集が終わったら復元するため用
		if(temporaryDic.Count == 0)
		{
			// Snapshots only texName per genie id, and only while temporaryDic is empty, so the
			// first snapshot is kept until that dictionary is cleared.
			for(int i = 0; i < keyList.Count; i++)
			{
				GenieMasterInfomation inst = new GenieMasterInfomation();
				inst.texName = texNameList[i];
				
				temporaryDic.Add(keyList[i],inst);
			}
		}
	}

	public void Reload()
	{
		//MenuData側で再インポートさせる用

		Debug.Log("Reload *** " +keyList.Count + " *** " + temporaryDic.Count);
		texNameList.Clear();

		// texNameList is rebuilt purely from the snapshot, in the order temporaryDic yields its
		// keys; TemporaryReload must have run first, because texNameList[i] is read below for
		// every key.
		foreach(int key in temporaryDic.Keys)
		{
			texNameList.Add(temporaryDic[key].texName);
		}

		// The menu model's genie dictionary is filled only when empty, one GenieMasterInfomation
		// per key, with id from keyList and every other field from the same index i of the lists.
		if(MenuDataModel.Instance.genieMasterDataList.Count == 0)
		{
			for(int i = 0; i < keyList.Count; i++)
			{
				GenieMasterInfomation inst = new GenieMasterInfomation();
				inst.id = keyList[i];
				inst.name = nameList[i];
				inst.description = descriptionList[i];
				inst.type = typeList[i];
				inst.attribute = attributeList[i];
				inst.rarity = rarityList[i];
				inst.attack = attackList[i];
				inst.attack_limit1 = attackLimit1List[i];
				inst.attack_limit2 = attackLimit2List[i];
				inst.attack_limit3 = attackLimit3List[i];
				inst.attack_limit4 = attackLimit4List[i];
				inst.attack_limit5 = attackLimit5List[i];
				inst.attack_limit6 = attackLimit6List[i];
				inst.sellingPrice = priceList[i];
				inst.texName = texNameList[i];
				inst.skillName = skillNameList[i];
				// When the unserialized skill lists are shorter than keyList, skill_name and
				// skill_description keep their default values.
				if (i < skillActionNameList.Count) inst.skill_name = skillActionNameList[i];
				if (i < skillDescriptionList.Count) inst.skill_description = skillDescriptionList[i];
				
				MenuDataModel.Instance.genieMasterDataList.Add(keyList[i], inst);
			}			
		}
	}

	/// <summary>
	/// Resets every list Init appends to, including the two unserialized skill lists.
	/// </summary>
	private void InitList()
	{
		keyList.Clear();
		tempValueList.Clear();
		
		nameList.Clear();
		descriptionList.Clear();
		typeList.Clear();
		attributeList.Clear();
		rarityList.Clear();
		attackList.Clear();
		attackLimit1List.Clear();
		attackLimit2List.Clear();
		attackLimit3List.Clear();
		attackLimit4List.Clear();
		attackLimit5List.Clear();
		attackLimit6List.Clear();
		priceList.Clear();
		texNameList.Clear();
		skillNameList.Clear();

		skillActionNameList.Clear();
		skillDescriptionList.Clear();
	}

	public void DummyDictionaryClear()
	{
		dummyDictionary.Clear();
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate id, so each id can be added once between calls to
	/// DummyDictionaryClear.
	/// </summary>
	public void DummyDictionaryAdd(int id, GenieMasterInfomation info)
	{
		dummyDictionary.Add(id, info);
	}

	public List<int> GetKeyList()
	{
		return keyList;
	}

	public List<string> GetNameList()
	{
		return nameList;
	}

	public List<string> GetDescriptionList()
	{
		return descriptionList;
	}

	public List<int> GetTypeList()
	{
		return typeList;
	}

	public List<int> GetAttributeList()
	{
		return attributeList;
	}

	public List<int> GetRarityList()
	{
		return rarityList;
	}

	public List<int> GetAttackList()
	{
		return attackList;
	}

	public List<int> GetAttackLimit1List()
	{
		return attackLimit1List;
	}

	public List<int> GetAttackLimit2List()
	{
		return attackLimit2List;
	}

	public List<int> GetAttackLimit3List()
	{
		return attackLimit3List;
	}

	public List<int> GetAttackLimit4List()
	{
		return attackLimit4List;
	}

	public List<int> GetAttackLimit5List()
	{
		return attackLimit5List;
	}

	public List<int> GetAttackLimit6List()
	{
		return attackLimit6List;
	}

	public List<int> GetPriceList()
	{
		return priceList;
	}

	public List<string> GetTexNameList()
	{
		return texNameList;
	}

	public List<string> GetSkillNameList()
	{
		return skillNameList;
	}

	/// <summary>
	/// Same search as SO_ActorPrefabModel.GetCounter: first matching index, or 0 when the id is
	/// absent.
	/// </summary>
	public int GetCounter(int value)
	{
		int returnCounter = 0;
		
		for(int i = 0; i < keyList.Count; i++)
		{
			if(keyList[i] == value)
			{
				returnCounter = i;
				break;
			}
		}
		
		return returnCounter;		
	}

	public void SetName(int id, string value)
	{
		nameList[GetCounter(id)] = value;
	}

	public void SetDescription(int id, string value)
	{
		descriptionList[GetCounter(id)] = value;
	}

	/// <summary>
	/// An empty string stores 0; any other text goes through int.Parse, which throws on non-numeric
	/// input, so "12" stores 12. Every numeric setter below follows the same rule.
	/// </summary>
	public void SetType(int id, string value)
	{
		if(value != string.Empty)
		{
			typeList[GetCounter(id)] = int.Parse(value);
		}
		else
		{
			typeList[GetCounter(id)] =  0;
		}
	}

	public void SetAttribute(int id, string value)
	{
		if(value != string.Empty)
		{
			attributeList[GetCounter(id)] = int.Parse(value);
		}
		else
		{
			attributeList[GetCounter(id)] =  0;
		}
	}

	public void SetRarity(int id, string value)
	{
		if(value != string.Empty)
		{
			rarityList[GetCounter(id)] = int.Parse(value);
		}
		else
		{
			rarityList[GetCounter(id)] =  0;
		}
	}

	public void SetAttack(int id, string value)
	{
		if(value != string.Empty)
		{
			attackList[GetCounter(id)] = int.Parse(value);
		}
		else
		{
			attackList[GetCounter(id)] =  0;
		}
	}

	public void SetAttackLimit1(int id, string value)
	{
		if(value != string.Empty)
		{
			attackLimit1List[GetCounter(id)] = int.Parse(value);
		}
		else
		{
			attackLimit1List[GetCounter(id)] =  0;
		}
	}

	public void SetAttackLimit2(int id, string value)
	{		
		if(value != string.Empty)
		{
			attackLimit2List[GetCounter(id)] = int.Parse(value);
		}
		else
		{
			attackLimit2List[GetCounter(id)] =  0;
		}
	}

	public void SetAttackLimit3(int id, string value)
	{		
		if(value != string.Empty)
		{
			attackLimit3List[GetCounter(id)] = int.Parse(value);
		}
		else
		{
			attackLimit3List[GetCounter(id)] =  0;
		}
	}

	public void SetAttackLimit4(int id, string value)
	{		
		if(value != string.Empty)
		{
			attackLimit4List[GetCounter(id)] = int.Parse(value);
		}
		else
		{
			attackLimit4List[GetCounter(id)] =  0;
		}
	}

	public void SetAttackLimit5(int id, string value)
	{		
		if(value != string.Empty)
		{
			attackLimit5List[GetCounter(id)] = int.Parse(value);
		}
		else
		{
			attackLimit5List[GetCounter(id)] =  0;
		}
	}

	public void SetAttackLimit6(int id, string value)
	{		
		if(value != string.Empty)
		{
			attackLimit6List[GetCounter(id)] = int.Parse(value);
		}
		else
		{
			attackLimit6List[GetCounter(id)] =  0;
		}
	}

	/// <summary>
	/// Writes priceList, which Reload copies into sellingPrice.
	/// </summary>
	public void SetSellPrice(int id, string value)
	{		
		if(value != string.Empty)
		{
			priceList[GetCounter(id)] = int.Parse(value);
		}
		else
		{
			priceList[GetCounter(id)] =  0;
		}
	}

	/// <summary>
	/// Reload replaces texNameList from the temporaryDic snapshot, so a name set here is
	/// overwritten whenever Reload runs.
	/// </summary>
	public void SetTexName(int id, string value)
	{		
		texNameList[GetCounter(id)] = value;
	}

	public void SetSkillName(int id, string value)
	{
		skillNameList[GetCounter(id)] = value;
	}
}

//チップスデータを格納しておくクラス
[System.Serializable]
public class TipsData
{
	public string sprite;
	public string label;
}

//TipsDataを格納しているクラスを格納するシリアライズクラス
public class SO_TipsData : ScriptableObject {

	//TipsData型の配列 それぞれ、バトル用、システム用、ファクトリー用、ストーリー用となる
	[SerializeField]
	private TipsData[] battleTipsData;
	[SerializeField]
	private TipsData[] systemTipsData;
	[SerializeField]
	private TipsData[] factoryTipsData;
	[SerializeField]
	private TipsData[] storyTipsData;

	// シングルトンインスタンス求める
	private static SO_TipsData _instance = null;
	public static SO_TipsData Instance { get { return _instance; } }
	
	/// <summary>
	/// The first constructed instance becomes Instance, and later ones leave it unchanged.
	/// </summary>
	public SO_TipsData ()
	{
		if (_instance != null)return;
		_instance = this;
	}

	
	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
	{   
	} // Start
	
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
	} // Update

	// アクセッサ
	public TipsData[] GetBattleTipsData(){
		// Every accessor goes through Instance rather than this, so called on any SO_TipsData
		// object it reads or writes the first constructed instance's arrays; if Instance is null
		// the call throws NullReferenceException.
		return Instance.battleTipsData;
	}
	public void SetBattleTipsData(TipsData[] t){
		// The array reference itself is stored, not a copy, so later changes to the caller's array
		// show up here.
		Instance.battleTipsData = t;
	}
	
	public TipsData[] GetSystemTipsData(){
		return Instance.systemTipsData;
	}
	public void SetSystemTipsData(TipsData[] t){
		Instance.systemTipsData = t;
	}
	
	public TipsData[] GetFactoryTipsData(){
		return Instance.factoryTipsData;
	}
	public void SetFactoryTipsData(TipsData[] t){
		Instance.factoryTipsData = t;
	}
	
	public TipsData[] GetStoryTipsData(){
		return Instance.storyTipsData;
	}
	public void SetStoryTipsData(TipsData[] t){
		Instance.storyTipsData = t;
	}
}

public class SO_TutorialData : ScriptableObject
{
    /// <summary>
    /// One array per tutorial, matching the eleven kinds PlayLog.PlayTutorial counts.
    /// </summary>
    public TutorialMenu.TutorialData[] InGameBasicTutorialData;
    public TutorialMenu.TutorialData[] InGameSkillTutorialData;
    public TutorialMenu.TutorialData[] InGameAreaTutorialData;
    public TutorialMenu.TutorialData[] InGameFeverTutorialData;
    public TutorialMenu.TutorialData[] CloakTutorialData;
    public TutorialMenu.TutorialData[] GachaTutorialData;
    public TutorialMenu.TutorialData[] FactoryTutorialData;
    public TutorialMenu.TutorialData[] QuestTutorialData;
    public TutorialMenu.TutorialData[] GenieEquipTutorialData;
    public TutorialMenu.TutorialData[] GeniePowerUpTutorialData;
    public TutorialMenu.TutorialData[] HomeTutorialData;
   
}
