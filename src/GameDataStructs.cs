/*
 * Plain data layouts for game tables, saves and records: structs plus three classes (LVData,
 * MergeData, WorldData) that hold fields only, with nesting such as ItemData holding
 * ItemEffectData. Many array fields carry a myatt attribute with a count. The only logic is
 * WarriorSaveBagData.GetWeaponRank, which looks up bag entries in the shared item table.
 */
using System;
using UnityEngine;

/// <summary>
/// Wraps a single ushort; WelfareServerData keeps an array of these in EndWelfare.
/// </summary>
public struct EndWelfareData
{
	public ushort EndWelfareID;
}

/// <summary>
/// ItemBuyTimes is a byte, so it holds at most 255; WorldMallItemData has the same two fields and
/// types.
/// </summary>
public struct ExpeditionItemData
{
	public ushort SellItemID;
	public byte ItemBuyTimes;
}

/// <summary>
/// Five ushort operands sit beside a byte formulaNo; each operand is limited to 0 to 65535.
/// </summary>
public struct FormulaData
{
	public ushort Id;
	public byte formulaNo;
	public ushort A;
	public ushort B;
	public ushort C;
	public ushort D;
	public ushort E;
}

/// <summary>
/// As a struct, assigning it copies m_Sect, but the copy's m_AttrEffect still refers to the same
/// array.
/// </summary>
public struct FriendOfWar
{
	public ushort m_Sect;
	[myatt(2)]
	public AttributeEffect[] m_AttrEffect;
}

/// <summary>
/// ItemID and ItemNum are both ushort arrays with the same myatt count of 2; Price is a uint beside
/// them.
/// </summary>
public struct GashaponAdjunctInfo
{
	[myatt(2)]
	public ushort[] ItemID;
	[myatt(2)]
	public ushort[] ItemNum;
	public uint Price;
	public EGashaponAdjunctDiscount DisCount;
	public EUISell ConsumerID;
}

/// <summary>
/// Embeds an OnSale value by value; its two dates are stored as doubles rather than DateTime.
/// </summary>
public struct GashaponItemDataType
{
	public byte ID;
	public byte Kind;
	public ushort ItemID;
	public byte ItemRank;
	public byte Ensure;
	public byte Reveal;
	public OnSale HeroOnSale;
}

/// <summary>
/// Material is the only string here; Illustrate and Ensure are uint, while GashaponItemDataType
/// stores Ensure as a byte.
/// </summary>
public struct GashaponKindDataType
{
	public EGashaponKind Kind;
	public uint Illustrate;
	public uint Ensure;
	public string Material;
}

/// <summary>
/// roleIndex is a ushort, but gearIndex is a byte and so holds at most 255.
/// </summary>
public struct GearIndexData
{
	public ushort roleIndex;
	public byte gearIndex;
}

/// <summary>
/// Both scores are signed ints, so unlike most fields in this file they can be negative.
/// </summary>
public struct GearInfo
{
	public int currentScore;
	public int newScore;
}

/// <summary>
/// All fields are ushort except needMoney, the only uint, which allows values above 65535.
/// </summary>
public struct GemData
{
	public ushort index;
	public ushort id;
	public ushort effectId1;
	public ushort value1;
	public ushort effectId2;
	public ushort value2;
	public ushort nextId;
	public uint needMoney;
	public ushort needGemId;
	public ushort needGemValue;
	public ushort needSpecialId;
	public ushort needSpecialValue;
	public ushort lvPicture;
}

/// <summary>
/// Both arrays are tagged myatt(3), the same count as WarriorBagData.GemID.
/// </summary>
public struct GemSaveData
{
	[myatt(3)]
	public ushort[] id;
	[myatt(3)]
	public ushort[] lv;
}

/// <summary>
/// Gold, LuckybagID and Num are all ushort, capped at 65535.
/// </summary>
public struct GrowingData
{
	public ushort Gold;
	public ushort LuckybagID;
	public ushort Num;
}

/// <summary>
/// PlayerData, ReadyGroup and DeadGroup all carry myatt(100), while EngageGroup carries myatt(6);
/// TeamNumber and BattleResult are bytes.
/// </summary>
public struct GuildChallengeGuildData
{
	public ushort GS_ID;
	public uint GuildID;
	public ushort GuildLevel;
	public string GuildName;
	[myatt(100)]
	public GuildChallengePlayerData[] PlayerData;
	[myatt(100)]
	public byte[] ReadyGroup;
	[myatt(6)]
	public byte[] EngageGroup;
	[myatt(100)]
	public byte[] DeadGroup;
	public uint FightIndex;
	public byte TeamNumber;
	public ushort GM_GSID;
	public byte BattleResult;
}

/// <summary>
/// OriginCombat and CurrentCombat are both uint; ResurrectionChance is a byte, while
/// ResurrectionCounting is a ushort.
/// </summary>
public struct GuildChallengePlayerData
{
	public uint PlayerID;
	public string PlayerName;
	public ushort LeaderID;
	public byte LeaderRank;
	public uint OriginCombat;
	public uint CurrentCombat;
	public byte ResurrectionChance;
	public ushort ResurrectionCounting;
	public byte AttackBuff;
	public byte PlayerVIP;
}

/// <summary>
/// GuildLevel is a byte here, while GuildChallengeGuildData and ServerGuildRankData store guild
/// level as a ushort.
/// </summary>
public struct GuildChallengeRankData
{
	public ushort GuildRank;
	public string GuildName;
	public ushort GS_ID;
	public string LeaderName;
	public byte GuildLevel;
	public uint GuildRankPoint;
	public uint GuildTotalCombat;
}

/// <summary>
/// CD is a DateTime; left unset, it holds DateTime.MinValue, the struct default.
/// </summary>
public struct GuildFireActivityData
{
	public bool TodayIsUse;
	public bool TodayIsWorship;
	public DateTime CD;
	public string OpenName;
}

/// <summary>
/// LocationX and LocationY are signed ints; the struct shares CD and OpenName with
/// GuildFireActivityData.
/// </summary>
public struct GuildLocationActivityData
{
	public bool IsInLocation;
	public int LocationX;
	public int LocationY;
	public ushort Self;
	public uint Guild;
	public DateTime CD;
	public string OpenName;
}

public struct GuildMoneyActivityData
{
	public byte Index;
	public byte NpcKind;
	public bool HaveGet;
}

/// <summary>
/// Limit and Function are uint, IconNo is a ushort, and the remaining fields are bytes.
/// </summary>
public struct HeadIconDataType
{
	public byte ID;
	public byte Type;
	public byte Option;
	public uint Limit;
	public ushort IconNo;
	public uint Function;
}

/// <summary>
/// Tagged myatt(15), against myatt(3) in HeroNormalTeamData; both hold a uint array named HeroIDAy.
/// </summary>
public struct HeroArenaTeamData
{
	[myatt(15)]
	public uint[] HeroIDAy;
}

/// <summary>
/// heroID and heroRare are bytes, while useItemID is a ushort array tagged myatt(18).
/// </summary>
public struct HeroEquipData
{
	public ushort ID;
	public byte heroID;
	public byte heroRare;
	[myatt(18)]
	public ushort[] useItemID;
}

public struct HeroNormalTeamData
{
	[myatt(3)]
	public uint[] HeroIDAy;
}

/// <summary>
/// Nests two UnitVerify values by value. OriDamage and RealDamage are uint, while FluctuantRate,
/// CritRandom and BlockRandom are ushort.
/// </summary>
public struct HitVerify
{
	public byte AttackID;
	public UnitVerify Attacker;
	public byte BeAttackerID;
	public UnitVerify BeAttacker;
	public byte HitKind;
	public ushort HitDataID;
	public ushort HitLevel;
	public uint OriDamage;
	public ushort FluctuantRate;
	public ushort CritRandom;
	public ushort BlockRandom;
	public byte HalfDamage;
	public uint RealDamage;
}

public struct IllegalNameData
{
	public ushort Id;
	public string Text;
}

/// <summary>
/// Chance uses the enum EChance declared inside MSelectFriendOrFoe.
/// </summary>
public struct IndianaFindTreasureData
{
	public byte PlayerIndex;
	public uint PlayerID;
	public string PlayerName;
	public ushort PlayerHeroID;
	public ushort PlayerHeroLv;
	public ushort TargetShardID;
	public MSelectFriendOrFoe.EChance Chance;
}

/// <summary>
/// Holds MaterialData entries tagged myatt(6), where MergeData holds myatt(4) of the same type.
/// </summary>
public struct IndianaMergeData
{
	public ushort ID;
	public byte MainKind;
	public byte SubKind;
	public ushort ItemID;
	[myatt(6)]
	public MaterialData[] materialData;
	public uint ItemDescribe;
}

public struct IndianaPageData
{
	public byte ID;
	public byte Open;
	public byte MainKind;
	public byte SubKind;
	public uint TextIndex;
}

public struct IndianaSingleRewardInfo
{
	public EIndianaType IndianaType;
	public EFightResult FightResultType;
	public bool IsGetShard;
	public ushort TargetShardID;
}

public struct InnComstomData
{
	public byte Index;
	public EInnCostom CostomKind;
	public byte ComstomRare;
}

/// <summary>
/// eachLvValue is a ushort array tagged myatt(101); valueType is an EAttributeEffect.
/// </summary>
public struct IntensifyData
{
	public ushort id;
	public EAttributeEffect valueType;
	[myatt(101)]
	public ushort[] eachLvValue;
}

public struct IsRobberyUpdate
{
	public byte TransportIndex;
	public byte IsRobberyCount;
}

/// <summary>
/// WarriorSaveBagData.GetWeaponRank reads kind through IsWeapon and returns color; effects holds
/// ItemEffectData tagged myatt(5), and tip holds ushort values tagged myatt(10).
/// </summary>
public struct ItemData
{
	public ushort Id;
	public uint name;
	public bool available;
	public EItem kind;
	public ushort icon;
	public byte modelType;
	public ushort stackLimit;
	public ushort outValueStrengthenID;
	public ushort SpecialWeaponsID;
	public ushort inValueStrengthenID;
	public ushort NullID;
	public uint price;
	public byte tradeSearchType;
	public EItemColor color;
	public byte rareWord;
	[myatt(5)]
	public ItemEffectData[] effects;
	public ushort enchantKind;
	public ushort enchantValueID;
	public ushort equipUpgradeItem;
	public ushort equipNextLevelItem;
	public ushort equipMergeID;
	public byte limitFlag;
	public bool shine;
	public uint description;
	[myatt(10)]
	public ushort[] tip;
}

/// <summary>
/// Element type of ItemData.effects; all three fields are ushort.
/// </summary>
public struct ItemEffectData
{
	public ushort kind;
	public ushort value;
	public ushort refinedID;
}

/// <summary>
/// A class, so assigning it shares one object instead of copying the fields as the structs here do.
/// </summary>
public class LVData
{
	public ushort m_Level;
	public uint m_RequireExp;
	public uint m_KnightExp;
	public ushort m_PhysicalMAX;
	public ushort m_EnergyMAX;
	public ushort m_FriendsMAX;
	public uint m_NewFeatures;
}

/// <summary>
/// nextLvOpen and curLvOpen both carry myatt(4); countUp carries myatt(6).
/// </summary>
public struct LVUpData
{
	public ushort level;
	public uint levelStarStr;
	[myatt(6)]
	public uint[] countUp;
	[myatt(4)]
	public uint[] nextLvOpen;
	[myatt(4)]
	public uint[] curLvOpen;
}

/// <summary>
/// HeroLv and HeroFight are ushort, while HeroID and HeroGrade are bytes.
/// </summary>
public struct LeaderHeroData
{
	public ushort HeroLv;
	public byte HeroID;
	public byte HeroGrade;
	public ushort HeroFight;
}

public struct LoadingData
{
	public byte Id;
	public ushort picture;
	public string title;
	public string description;
}

/// <summary>
/// rewards is tagged myatt(20), the largest count on a RewardData array in this file; Spread uses 6
/// and TransportData 5.
/// </summary>
public struct LuckyBagData
{
	public ushort Id;
	public uint name;
	public bool available;
	public ELuckyBag kind;
	public byte broadcastIndex;
	[myatt(20)]
	public RewardData[] rewards;
}

/// <summary>
/// price and getGold are ushort, so neither can exceed 65535; sortOrder is a byte.
/// </summary>
public struct MCGoldData
{
	public byte Id;
	public byte buyFlag;
	public byte prePaidKind;
	public byte currency;
	public ushort price;
	public ushort getGold;
	public ushort icon;
	public uint itemName;
	public uint BeforeBuyDescription;
	public uint AfterBuyDescription;
	public ushort bonusTag;
	public byte sortOrder;
}

/// <summary>
/// MailItemData holds MailItemDataForDataInst entries tagged myatt(6); their ItemID and ItemAmount
/// are uint, wider than the ushort ID here.
/// </summary>
public struct MailDataForDataInst
{
	public ushort ID;
	public uint MailTitle;
	public uint MailContent;
	public byte AttachKind;
	public ushort Flag;
	[myatt(6)]
	public MailItemDataForDataInst[] MailItemData;
}

public struct MailItemDataForDataInst
{
	public byte ItemKind;
	public uint ItemID;
	public uint ItemAmount;
}

public struct MaterialData
{
	public ushort materialID;
	public byte num;
}

/// <summary>
/// A class like LVData, so every holder of a reference sees the same materialData array and fields.
/// </summary>
public class MergeData
{
	public ushort id;
	public ushort itemId;
	public uint itemStrId;
	public byte btnShowType;
	[myatt(4)]
	public MaterialData[] materialData;
	public uint compositeMoney;
}

/// <summary>
/// Reward is a single RewardData rather than an array; Parametric carries three uint values by
/// myatt(3), and Condition is an EMissionType.
/// </summary>
public struct MissionData
{
	public ushort Id;
	public byte Seitch;
	public byte Type;
	public byte Type2;
	public uint Name;
	public uint Explanation;
	public EMissionSort Sort;
	public byte Reset;
	public ushort FlagId;
	public byte Level;
	public EMissionType Condition;
	[myatt(3)]
	public uint[] Parametric;
	public RewardData Reward;
	public byte Fraction;
	public byte GoUI;
	public string ICon;
}

public struct MoneyRollData
{
	public byte Id;
	public ushort Cost;
	public ushort Basis;
	public ushort Total;
}

/// <summary>
/// Element type of WelfareServerData.NewWelfare; welfareServerItemData holds WelfareServerItemData
/// entries tagged myatt(6).
/// </summary>
public struct NewWelfareData
{
	public ushort NewWelfareID;
	public uint TargetNum;
	[myatt(6)]
	public WelfareServerItemData[] welfareServerItemData;
}

/// <summary>
/// appearMissionId and disappearMissionId each sit beside an EMissionState field.
/// </summary>
public struct NpcStageData
{
	public ushort Id;
	public ushort npcId;
	public uint name;
	public uint title;
	public ENpcRank rank;
	public ERankAdd rankAdd;
	public ushort levelCorrection;
	public ENpcMode mode;
	public ushort appearMissionId;
	public EMissionState appearMissionState;
	public ushort disappearMissionId;
	public EMissionState disappearMissionState;
	public byte faction;
	public ushort distributionRange;
	public ushort distributionCount;
	public byte hpBarCount;
	public EKILLALL Clearance;
	public uint hpAlert;
}

/// <summary>
/// Both dates are doubles, not DateTime values.
/// </summary>
public struct OnSale
{
	public double OnSaleDate;
	public double ShelvesDate;
	public ushort Price;
}

/// <summary>
/// ActivityOpen is a byte array tagged myatt(2); the other counts are bytes except GuildLv and
/// GuildDevelope.
/// </summary>
public struct OrganizeData
{
	public ushort GuildLv;
	public uint GuildDevelope;
	public byte GuildSecBossNum;
	public byte GuildMemberNum;
	public byte buschNum;
	public byte buschMaxNum;
	[myatt(2)]
	public byte[] ActivityOpen;
}

public struct PVPItemData
{
	public ushort id;
	public byte buyNum;
}

/// <summary>
/// WashPracticeValue is tagged myatt(148) and Weights myatt(5); each WashPractice also has its own
/// byte Weights.
/// </summary>
public struct PurifyData
{
	public ushort Id;
	public byte Value;
	public ushort BasisValue;
	public ushort MaxValue;
	[myatt(5)]
	public byte[] Weights;
	[myatt(148)]
	public WashPractice[] WashPracticeValue;
}

public struct QuestionData
{
	public ushort Id;
	public string question;
	public byte ans;
	public byte open;
}

public struct RDBFlagTmpType
{
	public ushort m_EventID;
	public uint m_EventStatus;
}

/// <summary>
/// Positions and Rotation are ushort, so they cannot be negative; Duration is a byte of at most
/// 255.
/// </summary>
public struct RGArrowInfo
{
	public ushort Rotation;
	public ushort FromPosX;
	public ushort FromPosY;
	public ushort ToPosX;
	public ushort ToPosY;
	public byte Duration;
}

public struct RGConditionInfo
{
	public ERGCheckKind Kind;
	public ushort Value_1;
	public ushort Value_2;
}

public struct RGContextInfo
{
	public uint ContextID;
	public ushort ContentPosX;
	public ushort ContentPosY;
}

public struct RGControlInfo
{
	public string Component;
	public bool IsVisible;
}

/// <summary>
/// Combines one RGArrowInfo and one RGContextInfo; RookieGuideDataType keeps three of these through
/// myatt(3).
/// </summary>
public struct RGDialogInfo
{
	public RGArrowInfo Arrow;
	public RGContextInfo Context;
}

public struct RGMPrize
{
	public byte Kind;
	public uint ID;
	public uint Value;
}

/// <summary>
/// Alpha is a byte from 0 to 255; the rectangle values are ushort.
/// </summary>
public struct RGMaskInfo
{
	public byte Alpha;
	public ushort Left;
	public ushort Top;
	public ushort Width;
	public ushort Height;
}

public struct RandomData
{
	public ushort ID;
	public ushort Value;
}

public struct RandomEffectData
{
	public ushort effect;
	public ushort min;
	public ushort maxAdd;
}

public struct RandomEventData
{
	public byte id;
	public ERandomEventKind kind;
	public uint eventString;
}

/// <summary>
/// Name parts are split into single and double forms for boys and girls, all strings beside a byte
/// groupIndex.
/// </summary>
public struct RandomNameData
{
	public byte groupIndex;
	public bool combineName;
	public string lastName;
	public string firstNameBoySingle;
	public string firstNameGirlSingle;
	public string firstNameBoyDouble;
	public string firstNameGirlDouble;
}

/// <summary>
/// DialogData carries RecallDialogData entries tagged myatt(25), and WarriorStory carries myatt(4).
/// </summary>
public struct RecallData
{
	public ushort ChapterID;
	public uint ChapterTitle;
	public uint ChapterName;
	public string BackgroundSavePackName;
	public ushort ChapterUnlockFlag;
	public ushort IsSharedFlag;
	[myatt(25)]
	public RecallDialogData[] DialogData;
	[myatt(4)]
	public ushort[] WarriorStory;
	public string ShareIconURL;
	public uint ShareMainTitle;
	public uint ShareSecondTitle;
}

public struct RecallDialogData
{
	public ushort OpenFlag;
	public uint DialogName;
	public ushort DialogID;
}

public struct RewardDataWl
{
	public EReward kind;
	public ushort parameters;
}

public struct RobberyMePlayerData
{
	public string Name;
	public ushort Level;
	public byte VipLevel;
	public byte HeadPicId;
	public byte HeadFrameId;
}

/// <summary>
/// Embeds a whole RobberyMePlayerData by value, so copying this record copies those fields too.
/// </summary>
public struct RobberyMeRecordData
{
	public RobberyMePlayerData RobberyMePlayerData;
	public ushort MissionId;
}

/// <summary>
/// TeamAry is a ushort array tagged myatt(4); TotalFightPoint is a uint.
/// </summary>
public struct RobberyMissionData
{
	public byte RobberyIndex;
	public ushort TransportId;
	public string Name;
	[myatt(4)]
	public ushort[] TeamAry;
	public uint TotalFightPoint;
}

/// <summary>
/// Condition and DialogIfo each carry myatt(3); Mask is one RGMaskInfo, and NextLessonID is a
/// ushort like LessonID.
/// </summary>
public struct RookieGuideDataType
{
	public ushort LessonID;
	public ushort LessonFlagID;
	[myatt(3)]
	public RGConditionInfo[] Condition;
	public ushort SoundID;
	public ERGuideKind GuideKind;
	public byte MotionID;
	public RGMaskInfo Mask;
	[myatt(3)]
	public RGDialogInfo[] DialogIfo;
	public ushort NextLessonID;
}

public struct RookieMissionDataType
{
	public ushort LessonID;
	public ushort LessonFlag;
	public ushort MissionFlag;
	public uint ContextID;
	public RGMPrize Prize;
}

public struct ServerGuildRankData
{
	public string GuildName;
	public ushort GuildLv;
	public string BossName;
	public ushort MemberCount;
	public string ShortInfo;
}

/// <summary>
/// RewardData has no myatt tag, unlike most reward arrays here, and the field shares its type's
/// name.
/// </summary>
public struct SevenDayData
{
	public byte ID;
	public DateTime StartTime;
	public DateTime EndTime;
	public ushort PurchaseGoal;
	public RewardData[] RewardData;
}

public struct SimpleNpcAppearanceData
{
	public ushort DataID;
	public ushort Level;
}

/// <summary>
/// _Data holds entries of the nested RSMission type declared below, tagged myatt(3).
/// </summary>
public struct SpecialMission
{
	public ushort Id;
	[myatt(3)]
	public SpecialMission.RSMission[] _Data;

	public struct RSMission
	{
		public byte Type;
		public byte Result;
	}
}

public struct SpecialWeaponsEffectData
{
	public ushort kind;
	public ushort value;
}

public struct SpecialattrData
{
	public ushort Id;
	[myatt(13)]
	public SpecialWeaponsEffectData[] SpecialWeaponsEffect;
}

/// <summary>
/// Str is a char array tagged myatt(20) and Ubi a byte array tagged myatt(35); both dates are
/// DateTime.
/// </summary>
public struct Spread
{
	public DateTime BeginTime;
	public DateTime EndTime;
	[myatt(20)]
	public char[] Str;
	public byte Kind;
	[myatt(2)]
	public ushort[] parameter;
	[myatt(6)]
	public RewardData[] Reward;
	[myatt(35)]
	public byte[] Ubi;
}

public struct StageTresure
{
	public uint m_ID;
	public uint m_Count;
}

/// <summary>
/// functionFlag and parameters both carry myatt(2); kind is an ETriggerEvent.
/// </summary>
public struct StageTriggerData
{
	public ushort Id;
	[myatt(2)]
	public byte[] functionFlag;
	public ETriggerEvent kind;
	[myatt(2)]
	public uint[] parameters;
}

public struct StatusAdd
{
	public ESkillTarget targetRoleKind;
	public ushort statusID;
}

public struct StatusSave
{
	public ushort m_StatusID;
	public FightUnit m_Attacker;
	public DamageParas m_DamageParas;
}

public struct StatusVerify
{
	public ushort ID;
	public ushort Level;
}

/// <summary>
/// Five separate ushort stage fields instead of an array, so code that walks them has to name each
/// one.
/// </summary>
public struct StoryData
{
	public ushort StoryID;
	public ushort WarriorID;
	public ushort StageID_1;
	public ushort StageID_2;
	public ushort StageID_3;
	public ushort StageID_4;
	public ushort StageID_5;
}

public struct TVersion
{
	public string ExeVer;
	public string DataVer;
}

public struct TansportNpcData
{
	public ushort NpcId;
	public byte NpcLv;
}

/// <summary>
/// reward holds the nested AchieveRewardData type declared below, tagged myatt(3).
/// </summary>
public struct TownPuzzleRewardData
{
	public byte Id;
	[myatt(3)]
	public TownPuzzleRewardData.AchieveRewardData[] reward;

	public struct AchieveRewardData
	{
		public ushort condition;
		public ushort reward;
	}
}

/// <summary>
/// NpcIconAry carries myatt(4), while RobberyStateAry and RewardDataAry carry myatt(5); both times
/// are split into byte hour and minute fields.
/// </summary>
public struct TransportData
{
	public ushort Id;
	public bool available;
	public uint MissionSrtId;
	public byte OpenLevel;
	[myatt(4)]
	public ushort[] NpcIconAry;
	public uint NpcTotalFP;
	public ushort PointHeroId;
	public ushort PointSuggestFP;
	public ushort PointMaxFP;
	public byte TansportHour;
	public byte TansportMin;
	public byte RobberyHour;
	public byte RobberyMin;
	[myatt(5)]
	public byte[] RobberyStateAry;
	[myatt(5)]
	public RewardData[] RewardDataAry;
}

public struct TryItemData
{
	public ushort itemId;
	public byte bagIndex;
	public ushort itemIndex;
	public ushort itemNum;
}

public struct TutorialData
{
	public byte ID;
	public ETutorialKind Kind;
	public uint Name;
	public bool IsOpen;
	public uint Content_Terms;
	public uint Content_Award;
	public uint Content;
}

/// <summary>
/// Year is a ushort while Month and Day are bytes; the box and offset values are ushort, so none
/// can be negative.
/// </summary>
public struct UINpcData
{
	public ushort Id;
	public byte HUDShow;
	public byte ShowLV;
	public ushort BoxC_X;
	public ushort BoxC_Y;
	public ushort BoxC_Z;
	public ushort Offset_X;
	public ushort Offset_Y;
	public ushort Offset_Z;
	public byte Scaling;
	public ushort Improve;
	public ushort Angle;
	public ushort Rot;
	public ushort Distance;
	public ushort Wide;
	public ushort Year;
	public byte Month;
	public byte Day;
	public EInterFaceKind Method;
}

/// <summary>
/// price is a signed int, unlike the unsigned prices in MCGoldData and ItemData.
/// </summary>
public struct UISellData
{
	public ushort Id;
	public bool available;
	public ECurrency currency;
	public int price;
	public ushort formulaId;
	public byte buyLimit;
}

/// <summary>
/// Damage, NowHP and MaxHP are uint; Rank and Level are bytes.
/// </summary>
public struct UnitRecord
{
	public ushort DataID;
	public byte Rank;
	public byte Level;
	public uint Damage;
	public uint NowHP;
	public uint MaxHP;
}

public struct UseTextData
{
	public uint idx;
	public string text;
}

/// <summary>
/// eventExtraCount is tagged myatt(34) and flag myatt(2); most counters are bytes capped at 255.
/// </summary>
public struct VipData
{
	public byte Id;
	public uint require;
	public ushort freeGiftID;
	public ushort buyGiftID;
	public ushort buyGiftPrice;
	public byte buyWLFlagCount;
	public byte buyEnergyCount;
	public byte buyCoinCount;
	public byte freeTicketNum;
	public byte PVPExtraCount;
	public byte freeRefineCount;
	public byte freeEnchantCount;
	public byte resetMissionCount;
	public byte refreshSecretShopCount;
	public byte keep;
	[myatt(34)]
	public byte[] eventExtraCount;
	public ushort buyCoinBaseValue;
	public ushort buyCoinMaxValue;
	public byte buyCoinRate;
	public byte missionRefreshCount;
	public byte secretShopExtraItem;
	public byte GuildActivitySalaryAddtion;
	[myatt(2)]
	public byte[] flag;
	public uint description;
}

/// <summary>
/// Bundles one WarriorSaveData with its WarriorSaveBagData; SArenaHeroData holds the same pair plus
/// a bool.
/// </summary>
public struct WarriorAttr
{
	public WarriorSaveData Self;
	public WarriorSaveBagData Equips;
	[myatt(3)]
	public byte[] Relation;
}

/// <summary>
/// Id is an int, but GetWeaponRank casts it to ushort for the item lookup. EffectIdx carries
/// myatt(5), GemID myatt(3) and Yubi myatt(14).
/// </summary>
public struct WarriorBagData
{
	public int Id;
	public ushort IntensifyVal1;
	[myatt(5)]
	public ushort[] EffectIdx;
	[myatt(3)]
	public ushort[] GemID;
	public byte EnchantLv;
	public ushort EnchantExp;
	[myatt(14)]
	public byte[] Yubi;
}

public struct WarriorExtraAttributeValue
{
	public int value;
	public byte num;
}

public struct WarriorHotKeySave
{
	public ushort skillId;
	public byte skillLv;
}

public struct WarriorIconData
{
	public ushort Icon;
	public ushort Level;
	public byte Rank;
	public bool Death;
}

/// <summary>
/// The array is tagged myatt(6) and shares its element type's name.
/// </summary>
public struct WarriorSaveBagData
{
	[myatt(6)]
	public WarriorBagData[] WarriorBagData;

	/// <summary>
	/// The colour of the equipped weapon; 0 when no weapon is equipped.
	/// </summary>
	public EItemColor GetWeaponRank()
	{
		ItemData item;
		// The null check sits in the loop condition, so a null array skips the loop and falls
		// through to the default return.
		for (int i = 0; WarriorBagData != null && i < WarriorBagData.Length; i++)
		{
			// Id is cast to ushort without a range check, so 65537 looks up item 1 and -1 looks up
			// 65535. Entries missing from itemData are skipped, and the first weapon in array
			// order wins.
			if (Singleton<Data>.Inst.itemData.TryGetValue((ushort)WarriorBagData[i].Id, out item) && item.kind.IsWeapon())
			{
				return item.color;
			}
		}
		return default(EItemColor);
	}
}

public struct WashPractice
{
	public ushort Value;
	public byte Weights;
}

public struct WelfareData
{
	public ushort Item_ID;
	public ushort Item_Count;
}

/// <summary>
/// EndWelfare and NewWelfare have no myatt tag; StartTime and EndTime are DateTime.
/// </summary>
public struct WelfareServerData
{
	public byte Kind;
	public byte Open;
	public DateTime StartTime;
	public DateTime EndTime;
	public EndWelfareData[] EndWelfare;
	public NewWelfareData[] NewWelfare;
}

/// <summary>
/// Same two ushort fields as WelfareData.
/// </summary>
public struct WelfareServerItemData
{
	public ushort Item_ID;
	public ushort Item_Count;
}

/// <summary>
/// A class, so copies share the object; the coordinates and rotation are ushort and cannot be
/// negative.
/// </summary>
public class WorldData
{
	public ushort ID;
	public uint AreaName;
	public byte Type;
	public byte AreaPreface;
	public ushort Coord_X;
	public ushort Coord_Y;
	public ushort Coord_Z;
	public ushort Rotate_Y;
	public string ModelName;
	public string StageBGName;
	public ushort LevelLimit;
	public ushort PrefaceSign;
	public ushort StarLimit;
	public ushort StartStage;
	public byte StageCount;
	public uint ChaptersStr;
}

public struct WorldMallItemData
{
	public ushort SellItemID;
	public byte ItemBuyTimes;
}

/// <summary>
/// RankingUpperBound and RankingLowerBound are ushort, so ranks past 65535 cannot be stored.
/// </summary>
public struct WorldRewardData
{
	public ushort ID;
	public byte RewardKind;
	public ushort RankingUpperBound;
	public ushort RankingLowerBound;
	public uint SilverMoneyAmount;
	public uint GoldMoneyAmount;
	public uint BattleAchievementToken;
}

public struct WorldStageData
{
	public EWorldMapObjType CameraTargetType;
	public int TargetStageID;
}

public struct sHeroInjuryData
{
	public ushort heroID;
	public ushort Level;
	public byte Class;
	public uint HP_Left;
	public uint HP_Max;
	public uint hurt;
	public uint cure;
	public uint endure;
	public byte killnumber;
}

/// <summary>
/// RecordData holds sPVPRecordData entries tagged myatt(2), and Ranking holds uint values tagged
/// myatt(3).
/// </summary>
public struct sPVPRecord
{
	public ushort Score;
	[myatt(2)]
	public sPVPRecordData[] RecordData;
	[myatt(3)]
	public uint[] Ranking;
}

/// <summary>
/// ContinueWinTime is a byte capped at 255, while the other counters are ushort or uint.
/// </summary>
public struct sPVPRecordData
{
	public ushort WeekWinTime;
	public ushort WeekFightTime;
	public ushort BestWinRate;
	public byte ContinueWinTime;
	public ushort TotalWinTime;
	public ushort TotalFightTime;
	public uint TotalKillNum;
}

/// <summary>
/// HeroInjuryDataAy has no myatt tag; Background_Color and Target_Color are Unity Color values.
/// </summary>
public struct sPlayerInjuryData
{
	public uint PlayID;
	public ushort Level;
	public string Name;
	public uint Power;
	public byte TeamNumber;
	public byte Ranking;
	public byte HeroNumber;
	public sHeroInjuryData[] HeroInjuryDataAy;
	public Color Background_Color;
	public Color Target_Color;
	public string Target_Pic;
	public byte ResetIndexSort;
}

/// <summary>
/// recTime is a double; the three values are signed ints.
/// </summary>
public struct sTimeRecord
{
	public double recTime;
	public int value1;
	public int value2;
	public int value3;
}
