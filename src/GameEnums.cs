/// <summary>
/// Named value sets used across the game code: connection choices and kinds, and categories for
/// battle, skills, items, shop, pets, UI and tracking. None of them has behaviour. Most take
/// implicit values counting from 0 in declaration order, so inserting or reordering members
/// renumbers everything after them. Several declare aliases that share an earlier member's value.
/// Some end in a Max or MaxCount member whose value equals the number of members before it.
/// </summary>
public enum E_ConnectChoose {
	none,
	Login_Create,
	Login_Signin,
	Login_Hello,
	Info_PlayierInfo,
	Info_Characters,
	Info_Teams,
	Info_Equips,
	Info_Items,
	Info_Materials,
	Info_UseItems,
	Info_Mails,
	Info_Servertime,
	Info_Skilltree,
	Info_CheckBiscuit,
	Info_CheckLotteryAmount,
	Info_MakerMix,
	Info_ActivityRank,
	Info_SyncEnterMap,
	Info_NotifyTips,
	Info_Friends,
	Info_AllFlags,
	Info_FlagBattle,
	Info_FlagEvent,
	Info_Flags_Achievement,
	Info_Flags_MixTable,
	Info_Flags_Mission,
	Info_Flags_Album,
	Item_Reinforce,
	Item_Mix,
	Item_Evolution,
	Item_MakerMix,
	Item_GetMix,
	Item_SellEquip,
	Item_SellItem,
	Item_SellMaterial,
	Item_SupplyReload,
	Battle_Begin,
	Battle_End,
	Battle_Lottery,
	Battle_Lazarus,
	Battle_SetWave,
	Battle_GetWave,
	Revision_Rename,
	Revision_Teamup,
	Revision_Supporter,
	Revision_Equip,
	Revision_UnEquip,
	Revision_UseItem,
	Revision_Achievement,
	Revision_Skilltree,
	Revision_ReplyMission,
	Revision_GetAchiGift,
	Revision_Album,
	Event_Trigger,
	Mail_GetGift,
	Shop_Biscuit,
	Friendly_GetBattles,
	Tool_Test,
	Tool_AddCharacter,
	Tool_AddEquip,
	Tool_AddItem,
	Tool_AddMaterial,
	Tool_AddCoin,
	Tool_AddCrystal,
	Tool_AddExp,
	Tool_AddMail,
	Tool_CleanDailyEvent,
	Tool_CleanDailyInteractive,
	Tool_SkipMainBattle,
	ShopItem_Use,
	Gacha_DoGacha,
	Friend_SearchList,
	Friend_Ask,
	Friend_Agree,
	Friend_Disagree,
	Friend_Find,
	Friend_Del,
	Friend_Gift
}

/// <summary>
/// Implicit values run from None (0) to Friend (15); most E_ConnectChoose prefixes reuse these
/// names, but nothing in the enums ties the two together.
/// </summary>
public enum E_ConnectKind {
	None,
	Login,
	Info,
	Item,
	Battle,
	Revision,
	Event,
	Mail,
	Shop,
	Friendly,
	Tool,
	ShopItem,
	ActivityRankInfo,
	SyncMapInfo,
	Gacha,
	Friend
}

/// <summary>
/// None is 0, Get is 1 and Post is 2, unlike BestHTTP.HTTPMethods, where Get is 0 and Post is 2, so
/// a direct cast would turn Get into Head.
/// </summary>
public enum E_ConnectType {
	None,
	Get,
	Post
}

public enum E_Data {
	Character,
	Skill,
	War,
	Item,
	AddFunc
}

public enum E_EventKind {
	None,
	Battle,
	Activity,
	Skill,
	MixMission,
	Gift,
	Conversation,
	Teaching,
	EventLottery,
	MixList,
	Course,
	Reciprocation,
	UpdateMissionStep
}

public enum E_EventTiming {
	None,
	NotPermanent,
	IsPermanent,
	Randomize
}

public enum E_Feature {
	None,
	Attack,
	Defense,
	Agile,
	Assist,
	General
}

public enum E_Flash {
	Normal,
	Strong,
	Red
}

/// <summary>
/// None is 0 and EquipNone is the last member, so the default value reads as None, not EquipNone.
/// </summary>
public enum E_GrowClass {
	None,
	Normal,
	Slow,
	Fast,
	Soldier,
	Boss,
	ATK_Normal,
	ATK_Fast,
	ATK_Slow,
	DEF_Normal,
	DEF_Fast,
	DEF_Slow,
	SUP_Normal,
	SUP_Fast,
	SUP_Slow,
	DEX_Normal,
	DEX_Fast,
	DEX_Slow,
	AVG_Normal,
	AVG_Fast,
	AVG_Slow,
	FriendShipRank,
	MoodBad,
	MoodNormal,
	MoodGood,
	MoodReset,
	EquipA,
	EquipB,
	EquipC,
	EquipHP2A,
	EquipHP2D,
	EquipATK2D,
	EquipATK2H,
	EquipDEF2A,
	EquipDEF2H,
	EquipHP3AD,
	EquipHP3HA,
	EquipHP3HD,
	EquipATK3HD,
	EquipATK3AH,
	EquipATK3AD,
	EquipDEF3AH,
	EquipDEF3DA,
	EquipDEF3DH,
	EquipNone
}

public enum E_ItemKind {
	KindA,
	KindB,
	KindC,
	KindD
}

public enum E_Lang {
	ZhTW,
	ZhCN,
	EnUS
}

/// <summary>
/// E_Lang and E_Language share value 0 for ZhTW and Zhtw, but value 1 is ZhCN in one and Ja in the
/// other, so casting between them changes the language.
/// </summary>
public enum E_Language {
	Zhtw,
	Ja
}

public enum E_LaunchDetail {
	None,
	Self,
	SpecificTarget,
	AnyOfTeamates,
	Target,
	None2,
	LaunchTarget,
	Round,
	TeamLeader
}

public enum E_LaunchDetailType {
	None,
	InTheBattle,
	ValueComparison
}

public enum E_LaunchTargetType {
	None,
	Soldier,
	Boss,
	SpecificTarget
}

/// <summary>
/// BattleStart and EnemyNormal alias WaveStart (2), and BossStart and EnemyBoss alias BossWaveStart
/// (3). Aliased names are equal values, so ToString cannot tell them apart, and a switch may list
/// only one name per value.
/// </summary>
public enum E_LaunchTiming {
	None,
	Permanent,
	WaveStart,
	BossWaveStart,
	Attacking,
	BeingAttacked,
	UsingSkills,
	IsDead,
	BattleStart = WaveStart,
	BossStart = BossWaveStart,
	EnemyNormal = WaveStart,
	EnemyBoss = BossWaveStart
}

/// <summary>
/// Coin is 0 and Crystal is 1 here, while E_OwnerKind has Coin as 5 and Crystal as 6, so the two
/// enums are not interchangeable by cast.
/// </summary>
public enum E_LotteryCostKind {
	Coin,
	Crystal
}

public enum E_LotteryGiftKind {
	Character,
	Equip,
	Item,
	Material,
	Mix
}

public enum E_LotteryType {
	BattleEndLottery,
	EventLottery,
	MainLottery,
	PetInactiveLottery
}

public enum E_MainLotteryKind {
	None,
	Basic,
	AddReward,
	Guarantee
}

public enum E_MessageKind {
	None,
	One,
	Team
}

public enum E_Mold {
	None,
	Impulse,
	Caring,
	Liberty,
	Shrewd,
	Tricky,
	Normal
}

/// <summary>
/// Max is 11, equal to the count of members before it, from None to Upset.
/// </summary>
public enum E_Mood {
	None,
	Sigh,
	Exclamation,
	Question,
	Sweat,
	Angry,
	Cry,
	Speechless,
	Love,
	Flower,
	Upset,
	Max
}

/// <summary>
/// Equipment aliases Equip (2), Point aliases CreativePoint (7), and Null and NULL both alias None
/// (0), so parsing any of these names yields the base member's value.
/// </summary>
public enum E_OwnerKind {
	None,
	Character,
	Equip,
	Item,
	Material,
	Coin,
	Crystal,
	CreativePoint,
	ShopItem,
	Biscuit,
	Exp,
	MixList,
	Equipment = Equip,
	Point = CreativePoint,
	Null = None,
	NULL = None
}

public enum E_PrerequisitesKind {
	None,
	Owner,
	Event,
	Achievement,
	DayOfWeek,
	DateTime,
	BetweenChapters,
	Mission
}

/// <summary>
/// Type_Non is another name for None (0).
/// </summary>
public enum E_Property {
	None,
	Physical,
	Thunder,
	Ice,
	Fire,
	Earth,
	Type_Non = None
}

public enum E_RunMode {
	Attack,
	Retreat
}

public enum E_Scene {
	None,
	SignIn,
	MainGame,
	MainEvent,
	MainBattle,
	Empty
}

public enum E_Seat {
	None,
	Left,
	Right,
	Both,
	Mid
}

/// <summary>
/// Members are indices 0 to 7 in declaration order, so inserting one renumbers every later entry.
/// </summary>
public enum E_ServerIdx {
	OfficeMac_Out,
	Zendator,
	OfficeMac2_In,
	valvatec_Aws,
	OBRIVEL_Aws,
	Obrivel_Office,
	Obrivel_obvovioVM,
	Laota
}

public enum E_ShopGoods {
	None,
	Biscuit,
	Coin,
	ShopItem
}

public enum E_ShopItem {
	None,
	B_Exp,
	B_GiftChage,
	B_GiftCount,
	SkillTree,
	Bag_Equip,
	Bag_Item,
	Bag_Material,
	PetAward,
	PetToy
}

public enum E_ShopItemEffect {
	None,
	CoinValue,
	FeedValue,
	AwardValue,
	ExpRate
}

public enum E_Side {
	Player,
	Enemy
}

public enum E_SkillBaseKind {
	None,
	Attack,
	Assist
}

/// <summary>
/// Skill_01 to Skill_04 are 0 to 3, but Skill_05 is 7 and Skill_06 is 9, so the Skill_ members do
/// not form a contiguous range.
/// </summary>
public enum E_SkillCharAnim {
	Skill_01,
	Skill_02,
	Skill_03,
	Skill_04,
	Atk,
	Atk2,
	Charge,
	Skill_05,
	Jump,
	Skill_06
}

public enum E_SkillCharPos {
	SelfPos,
	CenterPos,
	TargetPos,
	TargetPosFar
}

public enum E_SkillEffectTarget {
	Single,
	ForeBack,
	Row,
	All
}

public enum E_SkillEffectTime {
	BeforeAtk,
	AfterAtk,
	BeingAtked
}

/// <summary>
/// The bef_, aft_ and bak_ prefixes are only part of the names and are interleaved. For example,
/// bak_TotalDef is 7, between bef_Angry (6) and bef_Speed (9), so a prefix cannot be found by value
/// range.
/// </summary>
public enum E_SkillEffectType {
	None,
	aft_Damage,
	bef_MultiplyDamage,
	aft_NoDefDamage,
	aft_Recover,
	aft_MP,
	bef_Angry,
	bak_TotalDef,
	bak_Def,
	bef_Speed,
	bak_EvasionRate,
	aft_Poison,
	bef_Thunder,
	bef_Ice,
	bef_Fire,
	bef_Earth,
	bef_Physical,
	bef_Silence,
	bef_Confusion,
	bef_TotalAtk,
	bef_Atk,
	bef_HitRate,
	bef_CritRate,
	bef_Fascination,
	aft_AddFunction,
	bef_AttackSelf,
	bef_Paralysis,
	bef_Depressed,
	bef_Imprison,
	bef_Curse,
	bef_Freeze,
	aft_Burn,
	bef_Disable,
	bef_BloodSucking,
	bak_BloodSucking,
	bef_RemoveSilence,
	bef_RemoveConfusion,
	bef_RemoveFascination,
	bef_RemovePoison,
	bef_RemoveAttackSelf,
	bef_RemoveParalysis,
	bef_RemoveDepressed,
	bef_RemoveImprison,
	bef_RemoveCurse,
	bef_RemoveFreeze,
	bef_RemoveBurn,
	bef_RemoveDisable,
	bak_AntiPhysical,
	bak_AntiThunder,
	bak_AntiIce,
	bak_AntiFire,
	bak_AntiEarth,
	bak_AntiAll,
	bak_AntiBoss,
	bak_SilenceInvalid,
	bak_ConfusionInvalid,
	bak_FascinationInvalid,
	bak_PoisonInvalid,
	bak_AttackSelfInvalid,
	bak_ParalysisInvalid,
	bak_DepressedInvalid,
	bak_ImprisonInvalid,
	bak_CurseInvalid,
	bak_FreezeInvalid,
	bak_BurnInvalid,
	bak_DisableInvalid
}

public enum E_SkillKind {
	None,
	Promotion,
	Reduction,
	Condition,
	AddFunction
}

/// <summary>
/// Max is 70, the number of members before it.
/// </summary>
public enum E_SkillKind_Target {
	None,
	HP,
	TotalHP,
	NowHP,
	Damage,
	MP,
	Angry,
	TotalATK,
	TotalDEF,
	ATK,
	DEF,
	Speed,
	HitRate,
	EvasionRate,
	CriticalRate,
	Silence,
	Confusion,
	Fascination,
	Poison,
	Thunder,
	Ice,
	Fire,
	Earth,
	Physical,
	AttackSelf,
	Paralysis,
	Depressed,
	Imprison,
	Curse,
	Freeze,
	Burn,
	Disable,
	BloodSucking,
	RemoveSilence,
	RemoveConfusion,
	RemoveFascination,
	RemovePoison,
	RemoveAttackSelf,
	RemoveParalysis,
	RemoveDepressed,
	RemoveImprison,
	RemoveCurse,
	RemoveFreeze,
	RemoveBurn,
	RemoveDisable,
	AntiPhysical,
	AntiThunder,
	AntiIce,
	AntiFire,
	AntiEarth,
	AntiAll,
	AntiBoss,
	SilenceInvalid,
	ConfusionInvalid,
	FascinationInvalid,
	PoisonInvalid,
	AttackSelfInvalid,
	ParalysisInvalid,
	DepressedInvalid,
	ImprisonInvalid,
	CurseInvalid,
	FreezeInvalid,
	BurnInvalid,
	DisableInvalid,
	Revive,
	WakeUp,
	Guard,
	Provoke,
	RandomProperty,
	PowerUp,
	Max
}

public enum E_Skill_Amount {
	Unit,
	Percent
}

public enum E_Skill_CDAmount {
	None,
	Round,
	Time
}

public enum E_Skill_Range {
	Self,
	One,
	All,
	Vertical,
	Horizontal,
	Random2,
	Random3,
	Random4
}

public enum E_Skill_Startup {
	None,
	Initiative,
	Passive
}

/// <summary>
/// Unknown aliases BothSides (0), so the default value is BothSides under either name.
/// </summary>
public enum E_Skill_Target {
	BothSides,
	OurSide,
	OtherSide,
	Unknown = BothSides
}

public enum E_Specialty {
	None,
	Medicine,
	Machine,
	Energy,
	Fantasy
}

public enum E_TableType {
	RollerTable,
	ArrayTable,
	BackPackTable
}

public enum E_TalkType {
	MainTalk,
	BubbleTalk
}

/// <summary>
/// Main is 1 and the rest follow up to Interactive (9), so 0, the default, names no member.
/// </summary>
public enum E_TutorialFlag {
	Main = 1,
	BattlePrepare,
	EditTeam,
	EquipReform,
	MixItem,
	Recipe,
	Gacha,
	Explore,
	Interactive
}

public enum E_UGuiCall {
	PetInteractiveAward,
	CharacterInfo,
	CharacterInfoBattleTeam,
	CharacterInfoPetTeam,
	MAINBOADVIEW_SHOW
}

public enum E_UIForm {
	None,
	FriendList,
	CharacterList,
	TeamList,
	Set,
	ChooseFriend,
	MissionAbout,
	EquipFitOut,
	UseItem,
	MissionList_1,
	MissionList_2,
	MissionList_3,
	DayMission,
	Map,
	Score,
	ScoreGet,
	Synthesis,
	MaterialList,
	News,
	BGMSet,
	GiftBox,
	WeekGift,
	CoinBuy,
	CrystalBuy,
	Stage,
	Achievement,
	Chapter,
	Skilltree,
	Activity,
	EquipReadiness,
	EquipReinforce,
	EquipEvolutions,
	MixList,
	Bag,
	Album,
	OptionSet,
	Gashapon,
	LeaderBoards,
	Shop,
	TeamMission,
	CharacterInfo_Pet,
	CharacterInfo_Team,
	PrepareBattle_Mission,
	PrepareBattle_Item,
	PrepareBattle_Friend,
	DemoZone1,
	DemoZone2,
	DemoZone3,
	DemoZone4,
	DemoZone5,
	DemoZone6,
	DemoZone7
}

public enum E_VFXKind {
	HitEffect,
	LaunchEffect
}

public enum E_VFXMode {
	Liner,
	EaseIn,
	EaseOut,
	Parabola
}

public enum E_VFXType_H {
	Single,
	All
}

/// <summary>
/// AtoI starts at 1 and the list counts up to DtoII (9), while EtoIIIorI is set to 0 and so is the
/// default value despite being listed last.
/// </summary>
public enum E_VFXType_L {
	AtoI = 1,
	AtoII,
	BtoI,
	BtoII,
	CtoIII,
	CtoIV,
	CtoI,
	DtoI,
	DtoII,
	EtoIIIorI = 0
}

/// <summary>
/// One is 0, so each value is one less than the number named; for example, Ten is 9.
/// </summary>
public enum E_ZhNum {
	One,
	Two,
	Three,
	Four,
	Five,
	Six,
	Seven,
	Eight,
	Nine,
	Ten
}

public enum eAttackMovingType {
	None,
	Run,
	Walk,
	RunFromOutSide,
	WalkFromOutSide,
	JumpFromOutSide,
	WalkMoon
}

public enum eAttackShiftingType {
	None,
	MoveToTarget,
	MoveToOutSide
}

public enum eBattleAction {
	GameOver,
	GameVictory,
	CostToContinue,
	CostLottery,
	AdviceItem
}

/// <summary>
/// MaxCount is 11, the number of camera types before it.
/// </summary>
public enum eCameraMovementType {
	None,
	FollowCharacter,
	EnemyAll,
	EnemySingle,
	PlayerAll,
	PlayerSingle,
	PullUp,
	Original,
	Stop,
	Victory,
	FollowCharacterFar,
	MaxCount
}

/// <summary>
/// Values follow declaration order, not size: Normal is 0 and Small is 1, so comparing values does
/// not rank sizes.
/// </summary>
public enum eCharacterSize {
	Normal,
	Small,
	Big,
	Huge
}

public enum eCreatureType {
	Undefine,
	Cat,
	Dog,
	Human,
	Other
}

public enum eInterludeType {
	None,
	ScreenFade
}

/// <summary>
/// Max is 9, one past the skills BadMoodRevive to ShareDamageBySameCreature, which are 1 to 8.
/// </summary>
public enum eLeaderSkill {
	None,
	BadMoodRevive,
	AtkTwiceByFullAngry,
	UseItemPlusAtk,
	ExpUp,
	AngrySpeedUpByProperty,
	DefUpByKind,
	ComboAtkBySameCreature,
	ShareDamageBySameCreature,
	Max
}

public enum ePetAction {
	None,
	DoAward,
	DoFeed,
	DoWalk,
	GetAwardMood,
	GetAwardExp,
	GetFeedMood,
	GetFeedExp,
	GetWalkMood,
	GetWalkExp,
	GetWalkCoin,
	GetWalkCrystal,
	GetWalkCp,
	GetWalkEquip,
	GetWalkItem,
	GetWalkMaterial,
	GetWalkShopItem,
	ClickPet,
	ToyPlace,
	ToyRemove,
	ToyRecharge,
	ToyCollect,
	GetToyAward,
	GetToyCoin,
	GetToyFeed
}

public enum ePlayTextSpeed {
	Normal,
	Slow,
	Fast,
	SuperSlow,
	SuperFast
}

public enum eShopAction {
	Biscuit,
	ExtraGift2,
	ExtraGift3,
	ExtraGift4,
	ItemSupplyReload
}

public enum eTalkEffect {
	None,
	ShakeNormal,
	Frighten,
	Toilet
}

public enum eTrackerEvent {
	SignIn,
	OpenUI,
	ShopCrystal,
	Event,
	TutorialMain,
	TutorialRecipe,
	Pet,
	DoRecipeLearn,
	MixItem,
	Battle,
	Gacha
}
