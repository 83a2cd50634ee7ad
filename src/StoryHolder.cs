/*
 * Wraps a story quest, event quest or scenario record so that scene transitions can pass one
 * object. holderType tells which kind is held. Each subclass overrides only the accessors that its
 * record supports, and the base class answers the rest with null or 0. Numeric accessors also
 * return 0 when the held record is missing.
 */
using UnityEngine;

// ストーリーのシーン遷移用のホルダー.
public class StoryHolder
{
 	/// <summary>
 	/// Possible values of holderType; each subclass constructor sets its own.
 	/// </summary>
 	public const int isStoryQuest = 1;
	public const int isEventQuest = 2;
	public const int isScenario = 3;
	
	public int holderType { get; protected set; }
	public virtual MstQuest Quest {get{ return null;}}
	public virtual MstEventQuest eQuest {get{ return null;}}
	public virtual MstScenario Scenario {get{ return null;}}
	public virtual int ID {get{ return 0;}}
	public virtual int Chapter {get{ return 0;}}
	public virtual int Section {get{ return 0;}}
	public virtual int SubSection {get{ return 0;}}
	/// <summary>
	/// Set by the event-data and scenario constructors that take a clear flag; otherwise it stays
	/// false until assigned.
	/// </summary>
	public bool isClear{get; set;}
}

// タロットストーリーホルダー.
public class StoryQuestHolder : StoryHolder
{
	MstQuest _quest;
	
	public StoryQuestHolder(MstQuest quest = null)
	{
		holderType = isStoryQuest;
		_quest = quest;
	}
	
	public override MstQuest Quest{get{ return _quest ; } }
	/// <summary>
	/// Chapter, Section and SubSection read the quest's own fields, or give 0 when the holder was
	/// built without a quest.
	/// </summary>
	public override int ID {get {return (_quest != null) ? _quest.id : 0;}}
	public override int Chapter {get {return (_quest != null) ? _quest.chapter : 0;}}
	public override int Section {get {return (_quest != null) ? _quest.section : 0;}}
	public override int SubSection {get{ return (_quest != null) ? _quest.subsection : 0;}}
}

// イベントストーリーホルダー.
public class EventQuestHolder : StoryHolder
{
	MstEventQuest _quest;
	public EventQuestDataParam eDataParam{get; private set;}
	
	public EventQuestHolder(MstEventQuest q = null)
	{
		holderType = isEventQuest;
		_quest = q;
	}

	public EventQuestHolder(EventQuestDataParam _eDataParam)
	{
		holderType = isEventQuest;
		eDataParam = _eDataParam;
		_quest = ModelManager.MasterDataModel.GetMstEventQuest( _eDataParam.id );
		isClear = _eDataParam.cleared;
	}

	public override MstEventQuest eQuest {get{ return _quest ; } }
	/// <summary>
	/// Uses the master record first, then the event data, then 0. For example, if the master lookup
	/// returned null but eDataParam has id 5, ID is 5.
	/// </summary>
	public override int ID {get {return (_quest != null) ? _quest.id : (eDataParam != null) ? eDataParam.id : 0;}}
	/// <summary>
	/// For event quests, Section carries the event ID and SubSection the rank; Chapter is not
	/// overridden, so it stays 0.
	/// </summary>
	public override int Section {get {return (_quest != null) ? _quest.event_id : (eDataParam != null) ? eDataParam.event_id : 0;}}
	public override int SubSection {get{ return (_quest != null) ? _quest.rank : (eDataParam != null) ? eDataParam.rank : 0;}}
}

// シナリオホルダー.
public class StoryScenarioHolder : StoryHolder
{
	MstScenario _scenario;
	
	public StoryScenarioHolder(MstScenario scenario = null)
	{
		holderType = isScenario;
		_scenario = scenario;
	}
	
	public StoryScenarioHolder( int id, bool _isClear)
	{
		// When no scenario exists for id, the accessors return null or 0 while holderType still
		// reports a scenario.
		_scenario = ModelManager.MasterDataModel.GetMstScenario( id );
		isClear = _isClear;
		holderType = isScenario;
	}
	
	public override MstScenario Scenario{get{ return _scenario ; } }
	public override int ID {get {return (_scenario != null) ? _scenario.id : 0;}}
	public override int Chapter {get {return (_scenario != null) ? _scenario.chapter : 0;}}
	public override int Section {get {return (_scenario != null) ? _scenario.section : 0;}}
	public override int SubSection {get{ return (_scenario != null) ? _scenario.subsection : 0;}}
}
