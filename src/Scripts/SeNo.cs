/// <summary>
/// 効果音の番号（SoundManager の seDataTables の添字）
/// 並びはバンドル順：all（システム）→ battle → adv → jingle
/// </summary>
public enum SeNo
{
	NONE = -1,

	// all（システム・メニュー）
	Decide,
	Cancel,
	Select,
	Enter,
	NextPage,
	OpenPopup,
	ClosePopup,
	GetString,
	ItemBuy,
	UseItem,
	LoginGet,
	LoginStamp,
	QuestOpen,
	QuestMap,
	CloakChange,
	CloakEnd,
	GenieSet,
	GenieOff,
	GenieSell,
	GenieLvUp,
	FactoryLvUpStart,
	FactoryEnd,
	Gacha3,
	Gacha4,
	Gacha5,

	// battle
	Avoid,
	Hit4,
	DeathEnemyc,
	AdvEnemy,
	BreakPot,
	RunManB,
	RunWomanB,
	QuestSkill,
	QuestItem,
	QuestItem2,
	QuestGra,
	QuestTreasure,
	Finish,

	// adv（ストーリー）
	OpenStory,
	StoryOpen,

	// jingle
	QuestDeath,
	FactoryStart,
	FactoryAvatarGetLow,
	FactoryLvUp,
	FactoryLvUpEnd,
	GenieGet3,
	GenieGet4,

	SE_MAX
}
