/*
 * Holds the game's fixed settings in one class: version and build values, Unity tag and layer
 * numbers, size limits and unlock levels per feature, item, text and flag ids, UI colours and
 * sprite names, battle spawn coordinates, and Animator parameter hashes. Most members are const or
 * static readonly values that other code only reads. Role_LvMax is the one member with logic: on
 * each read it takes its value from the level table held by Singleton<Data>. Many arrays are
 * parallel tables indexed by the same tier, slot or rank, so their lengths and orders must stay in
 * step with each other and with the matching *_Max counts.
 */
using UnityEngine;

/// <summary>
/// Members come in two kinds. The compiler copies each const value into every place that uses it,
/// so a changed const only takes effect where that code is recompiled. Static fields get their
/// values from initializers that run before any static field of Consts is first used. If any one of
/// those initializers throws, reading any static field of Consts afterwards fails with a
/// TypeInitializationException.
/// </summary>
public class Consts
{
    public const ushort Project_Version = 102;
    public const ushort Project_Area = 1;
    /// <summary>
    /// With the current values this equals Project_Area × 10000 + Project_Version, that is 1 ×
    /// 10000 + 102 = 10102. It is a separate literal, though, so changing either of those two
    /// values does not update it.
    /// </summary>
    public const uint Project_Version_CheckCode = 10102;
    public const string Product_Name = "洪武英雄";
    public const string Project_Name = "HongwuHero_Hongkong";
    public const string Project_Email = "support@mail.example";
    public const string Bundle_ID = "com.zenvilin.hongwuhero";
    public const string AutoPackage_FTP_Address = "192.168.38.135";
    public const string Project_FTP_Address = "cdn.gamehost.example";
    /// <summary>
    /// The dotted form matches Project_Version 102 digit for digit, but nothing in the code links
    /// the two, so each has to be edited on its own.
    /// </summary>
    public const string ReleaseVersion = "1.0.2";                    //游戏直面向用户的版本命名
    public const string ShortBundleVersion = "1";
    /// <summary>
    /// Contains the same package identifier as Bundle_ID, written out again as a separate string,
    /// so a change to one is not carried into the other.
    /// </summary>
    public const string GAME_LOADPATH = "https://play.google.com/store/apps/details?id=com.zenvilin.hongwuhero";
    public const byte GAME_MOBILE_VERSION = 1;                       //0：旧版1：新版
    public const string FacebookId = "YOUR_FACEBOOK_APP_ID";         //FB帳號
    public const string FacebookName = "洪武英雄";                   //FB帳號
    public const string URL_MYCARDAUTH = "http://billing.gamehost.example/mycard/getauthcode.aspx";//MY卡授權

    public const string URL_MYCARDADD = "http://billing.gamehost.example/mycard/addpoint.aspx";               //MY卡請求加幣

    /// <summary>
    /// Because this is a const bool, the compiler treats any branch guarded by it as fixed. Code
    /// under an if on this value cannot run in a build where it is false.
    /// </summary>
    public const bool IS_TEST_ENVIRONMENT = false;                                            //DEBUG模式
    public const string URL_ALIPAYAUTH = "http://pay.gamehost.example/AliPay/AliPay.aspx";//支付宝授权

    public const string KEY_STORE_NAME = "/06.AndroidKey/HongWuHeroHK.keystore";       //正式版密钥路径
    public const string KEY_STORE_PASS = "YOUR_KEYSTORE_PASSWORD";
    public const string KEY_ALIAS_NAME = "hongwuhero";
    public const string KEY_ALIAS_PASS = "YOUR_KEY_ALIAS_PASSWORD";
    /// <summary>
    /// 工具页标题
    /// </summary>
    public const string ToolTitle = "WL Tools";
    public const string Project_MainScene = "Assets/01.Scenes/Main.unity";
    public const string Project_EnCrypt_Key = "YOUR_KEY";
    public const string Project_EnCrypt_IV = "YOUR_IV8";
    public const int Bundle_Version_Code = 3;                                             //决定此平板版本号(PC_VERSION)，eg：1宗2春节版|3一周年版|4贝尔法斯特
    /// <summary>
    /// Three levels, one per backup slot, matching Deploy_Backup_Max. The array reference is
    /// readonly but its elements are not, so any code can overwrite an entry, and every later
    /// reader sees the change.
    /// </summary>
    public static readonly byte[] Deploy_Backup_RequireLv = { 0, 19, 21 };                //出战替补，需要人物的等级
    public const byte Project_WaitServerResponseTime = 15;                                //C#和Lua接口等待服务器回应的时间 单位 秒

    /// <summary>
    /// Its three ids line up with Mission_RewardFlag_Max, which is also 3, so index i here is the
    /// flag for reward slot i.
    /// </summary>
    public static readonly ushort[] Mission_RewardFlagId = { 2506, 2507, 2508 };

    /// <summary>
    /// These strings have to match tag names defined in the Unity project's tag list exactly,
    /// including letter case.
    /// </summary>
    public const string Unity_Tag_Player = "Player";
    public const string Unity_Tag_Stage = "Stage";
    public const string Unity_Tag_StageMap = "StageMap";
    public const string Unity_Tag_StageObject = "StageObject";
    public const string Unity_Tag_OcclusionHide = "OcclusionHide";

    /// <summary>
    /// Layers 0, 1, 2, 4 and 5 carry Unity's built-in layer names. The rest are project layers and
    /// must match the project's layer settings. To build a LayerMask, shift 1 by the number: 1
    /// &lt;&lt; Unity_Layer_Role is 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int Unity_Layer_Default = 0;
    public const int Unity_Layer_TransparentFX = 1;
    public const int Unity_Layer_IgnoreRaycast = 2;
    public const int Unity_Layer_Water = 4;
    public const int Unity_Layer_UI = 5;
    public const int Unity_Layer_Role = 8;
    public const int Unity_Layer_Refraction = 9;
    public const int Unity_Layer_EventTrigger = 10;
    public const int Unity_Layer_PlantObject = 11;
    public const int Unity_Layer_OnlyShow = 12;
    public const int Unity_Layer_UIRole = 13;
	public const int Unity_Layer_BOSSHide = 14;
    public const int Unity_Layer_NPCRole = 15;
    public const int Unity_Layer_MiniMap = 20;
    public const int Unity_Layer_Wall = 29;
    public const int Unity_Layer_Floor = 30;
    /// <summary>
    /// Layer 31 is the highest Unity allows. As an int mask, 1 &lt;&lt; 31 sets the sign bit and
    /// gives -2147483648, so any mask arithmetic on this layer has to treat the value as a bit
    /// pattern, not as a count.
    /// </summary>
    public const int Unity_Layer_TextureMerge = 31;

    public const byte Game_Account_Max = 3;
    public const byte Game_Account_Server_Max = 2;
    public const byte Game_FunctionHotKey_Max = 3;

    public const string FilePath_Plant = "PLANT/";
    public const string FilePath_Scene = "SCENE/";
    /// <summary>
    /// This holds the same folder string as FilePath_Scene. It is still a separate constant, so the
    /// two can be changed independently.
    /// </summary>
    public const string FilePath_Scene_IOS = "SCENE/";
    public const string FilePath_LightMap = "LightMap/";
    public const string FilePath_Model = "MODEL/";
    public const string FileName_Plant = "PLANT_";
    public const string FileName_Scene = "SCENE_";
    public const string FileName_Seq = "SEQ_";
    public const string FileExtension_Stage = ".bytes";

    /// <summary>
    /// These lowercase clip names are separate from the capitalised Animator parameter names hashed
    /// below, such as "Idle" and "Walk". Animator.StringToHash gives a different id for "idle" than
    /// for "Idle", so the two sets are not interchangeable.
    /// </summary>
    public const string Animation_ClipName_Idle = "idle";
    public const string Animation_ClipName_Walk = "walk";
    public const string Animation_ClipName_Run = "run";
    public const string Animation_ClipName_Jump = "jump_pose";

    public const byte Npc_ActiveSkill_Max = 5;
    public const byte Npc_PassiveSkill_Max = 2;
    public const byte Npc_Relation_Max = 3;
    public const byte Npc_Loot_Max = 8;
    public const byte Npc_RelationWith_Max = 3;
    public const byte Npc_RelationAttr_Max = 2;

    public const byte Skill_Status_Max = 3;
    public const byte Skill_Attribute_Max = 3;
    public const byte Skill_Effect_Max = 6;
    public const byte Skill_Hit_Max = 3;
    public const byte Skill_Animation_Max = 10;
    public const byte Skill_Description_Paras_Num = 4;

    public const byte Status_Attribute_Max = 3;
    public const byte Status_Effect_Max = 2;
    public const int MaxStatusNum = 40;

    public const byte Item_Model_Max = 5;
    public const byte FiveElement_RandEffect_Max = 2;
    public const byte Item_SpecialEffect_Max = 2;
    public const byte Item_CostLvDown = 10;
    
    public const byte Gear_Retention = 17;
    public const int CashItemDataDataByte = 80;
    public const ushort ItemDataMinIndex = 10000;
    public const ushort Gear_CashGearSourceMax = 1500;
    public const ushort Gear_CashGearSourceMin = 1000;
    public const byte Item_ParametersMax = 3;//道具建制中parameters最大数量
    public const byte Gear_Use_Gem_Max = 3;

    public const byte LuckyBag_Item_Max = 20;
    public const byte LuckyBag_ItemParameter_Max = 2;
    public const ushort LuckyBag_PreviewNoBtn = 1000;

    public const byte TransportUI_Open_Lv = 44;
    public const byte Tansport_Reward_Count = 5;
    public const byte Tansport_Enemy_Count = 4;
    public const byte Tansport_Member_Count = 4;

    public const byte CreatGuildLvLimit = 15;
    public const byte GuildMaxLv = 10;
    public const byte ApplyGuildLimitLv = 12;
    public const byte SupHeroMaxCount = 24;

    public const byte EquipGemUI_Open_Lv = 18;



    public const byte Bag_OverSpace = 30;
#region stage

    public const byte Stage_TownAchieveReward_Max = 3;
    public const byte Stage_Achieve_Max = 3;
    public const byte Stage_ShowReward_Max = 4;
    public const byte Stage_CommonReward_Max = 2;
    public const byte Stage_PassReward_Max = 5;
    public const byte Stage_DungeonReward_Max = 4;

    public const byte Stage_Teammate_Max = 2;

    public const byte Stage_GeneralHpBar_Max = 5;
    public const byte Stage_PhaseCondition_Max = 4;
    public const byte Stage_PhaseFlag_Max = 4;
    #endregion

    public const ushort Stage_Pass_ItemId = 31043;
    /// <summary>
    /// Dungeon_Pass_ItemId and Activity_Pass_ItemId both hold 31078 today but are separate
    /// constants. Editing one leaves the other unchanged.
    /// </summary>
    public const ushort Dungeon_Pass_ItemId = 31078;
    public const ushort Activity_Pass_ItemId = 31078;

    public const ushort Warrior_NpcId_Max = 500;

    public const byte Warrior_Gear_Max = 6;
    public const byte Warrior_Gem_Max = 6;
    public const byte Warrior_Skill_Max = 7;
    public const byte Warrior_PillsUsed_Max = 15;
    public const byte Warrior_Spare_Max = 20;
    public const byte Warrior_FightingSkill_Max = 3;

    public const byte Warrior_Star_Min = 1;
    public const byte Warrior_Star_Max = 5;

    public const byte Warrior_Relation_Max = 3;

    public const byte Warrior_Hotkey_RequireLv = 40;
    public const byte Warrior_Hotkey_Max = 3;

    public const byte Warrior_ChaseDistance_Max = 18;

    public const ushort Warrior_LevelUp_ItemId = 31042;
    public const byte Warrior_LevelUp_ItemCount = 5;
    public const byte Warrior_MaxExtraUse = 10;
    public const byte Warrior_MaxSource = 9;

    public const byte Warrior_MinEnhanceLV = 11;

    public const byte Warrior_FlyLv_Max = 30;

    public const byte Warrior_ItemRecord_Max = 40;

    public const byte Warrior_SaveByte_Max = 60;

#region deploy

    public const byte Deploy_Max = 5;
    public const byte Deploy_Guard_Max = 2;
    public const byte Deploy_Backup_Max = 3;

#endregion
    public const ushort PvP_SelfStage = 54051;
#region multiplayer

    public const byte PvPMix_PlayNumberMAX = 4;
    public const byte PvPTeam_PlayNumberMAX = 6;
    /// <summary>
    /// The five entries match Achievement_Rank_Max and rise from 0 to 120, so index i gives the
    /// requirement for rank i. Index 0 is the empty rank that the existing comment describes.
    /// </summary>
    public static readonly byte[] AchievementRank_Require = { 0, 15, 45, 80, 120 };//成就加点配置，0是空段

    /// <summary>
    /// 任务开放等级
    /// </summary>
    public const byte Mission_OpenLv = 9;

    public const byte Mission_SpecialMissionData_Max = 3;
    public const byte Mission_DailyMissionCount = 17;
    public const byte Mission_DailyMission_Max = 30;
    public const byte Mission_SpecialReset_Max = 8;
    public const byte Mission_iparameter_Max = 3;
    public const byte Mission_RewardFlag_Max = 3;

    public const byte Reward_Parameter_Max = 2;

    public const byte Social_Mail_Reward_Max = 5;
    public const byte Social_Gift_GetReward_Max = 6;
    public const byte Social_Gift_SendReward_Max = 4;
    public const byte Social_Gift_SendCount_Max = 10;
    public const byte Social_Mail_Save_Max = 50;
    public const byte Social_Assist_Max = 5;

    public const byte Activity_Reward_Max = 4;
    public const byte Activity_Parameter_Max = 5;
    public const byte Activity_Stage_Max = 3;
    public const byte Activity_Ambush_Point_Max = 4;
    public const byte Activity_UseDonationBox_Max = 3;
    public const byte Activity_BlackBoard_Challenge_Max = 10;
    public const byte Activity_TimesSave_Max = 50;
    public const byte Activity_DropCup_Count = 99;  //出掉落杯子数量

    public const byte Activity_PublicEnemy_Enhance_Max = 10;

    public const ushort TransportItemLocation = 1000;

    public const byte Activity_ArathiBasin_Player_Max = 3;
    public const byte Activity_ArathiBasin_Resource_Max = 20;

    public const byte Activity_SingletransportRank_Max = 3;//单人运镖排行榜上限
    /// <summary>
    /// Rank counts and rank text ids each have three entries, matching
    /// Activity_SingletransportRank_Max, and index i in both refers to the same rank: count 50 goes
    /// with text 38584.
    /// </summary>
    public static readonly ushort[] Activity_SingletransportRankCount = { 0, 50, 100 };
    public static readonly uint[] Activity_SingletransportRankString = { 38583, 38584, 38585 };
    public const byte Activity_EndlessTowner_Warrior_Max = 5;

    public const byte Achievement_Parameter_Max = 4;
    public const byte Achievement_Reward_Max = 2;
    public const byte Achievement_Rank_Max = 5;
    public const byte Achievement_Flag_MaxByte = 125;
    /// <summary>
    /// AchievementData2.Leve below this (1 to 5) marks an achievement, above it (11 to 15) a title.
    /// </summary>
    public const byte AchievementLeve = 10;
#endregion

    public const byte Leaderboard_Winner_Max = 3;
    public const byte Leaderboard_Kind_Max = 9;

    public const byte ShowUI_3DModel_Max = 4;//屏幕最大模型数量

    public const byte Role_WorldChatRequireLv = 10;
    public const byte Role_WorldChatRequireMoney = 100;
    public const byte Role_TransformFury_Max = 50;
    public const byte Role_TransformLv_Max = 4;
    public const ushort Role_CreateRole_StageId = 101;
    public const byte Role_Weapon_Max = 4;
    public const byte Role_Career_Max = 3;
    public const float Role_Height = 3.5f;
    public const float Role_Radius = 0.8f;
    public const float Role_WalkSpeed = 5f;
    public const byte Role_Animator = 101;
    public const byte Role_HairStyle_Max = 5;
    public const byte Role_Warrior_Max = 100;
    public const byte Role_BagItem_Max = 100;
    public const byte Role_Common_Flag_MaxByte = 30;
    public const byte Role_Activity_Flag_MaxByte = 13;
    public const byte Role_Dungeon_Flag_MaxByte = 35;
    public const byte Role_ChatMessage_Max = 50;
    public const ushort Role_CookieEneger = 20;
    public const ushort Role_StaminaMax = 999;
    public const ushort Role_EnegerMax = 999;

    /// <summary>
    /// This is not a stored value. Each read takes the current Count of
    /// Singleton&lt;Data&gt;.Inst.lvData and narrows it to a byte, so the result follows whatever
    /// the level table holds at that moment. The cast is unchecked by default, so a count above 255
    /// wraps around without an error: 256 entries read as 0, and 300 read as 44.
    /// </summary>
    public static byte Role_LvMax
    {
        get { return (byte)Singleton<Data>.Inst.lvData.Count; }
    }

    public const byte Gembag_Max = 220;
    public const byte GetItemBox_Max = 20;

    public const byte Inn_OpenLv = 32;
    public const byte Inn_TitleMaxLv = 3;
    public const byte Inn_WineMax = 3;
    public const byte Inn_EatMax = 3;
    public const byte Inn_TalkOptions_Max = 4;
    public const byte Inn_GiftOptions_Max = 3;
    public const byte Inn_InnCustomMax = 50;
    public const byte Inn_MaxFeelLv = 10;
    public const byte Inn_MaxCharmLv = 4;
    public const byte Inn_OpenEquipBeauty = 5;

    public const byte Guild_ApplyMax = 5;
    public const ushort Guild_CreatMoney = 10000;
    public const byte Guild_GuildNameMax = 7;
    public const byte Guild_ShortInfoMax = 20;
    public const byte Guild_AnnceMax = 40;
    public const byte Guild_DailyMissionLv = 23;
    public const ushort Guild_MoneyGetDevelope = 100;
    public const ushort Guild_MoneyGetContributioin = 100;
    public const ushort Guild_MoneyGetGuildMoney = 750;
    public const ushort Guild_GoldGetDevelope = 100;
    public const ushort Guild_GoldGetContributioin = 1000;
    public const ushort Guild_GoldGetGuildMoney = 1500;
    public const byte Guild_ActivityByteMax = 2;
    public const int Guild_DoubleLocationMoney = 500;
    public const ushort Guild_SelfMaxDistance = 1000;
    public const double Guild_GuildMaxDistance = 30000d;

    public const int LocaiontScale_X = 1000;
    public const int LocaiontScale_Y = 1000;
    public const int LocaiontScale_Length = 100;

    public const int LoginAward_MaxMoney = 900000000;
    public const byte SavePointActivity_LuckyBagMax = 10;

    public const int Market_AddGoodsMinMoney = 5000;
    /// <summary>
    /// 999999999 fits in an int, whose maximum is 2147483647, so sums of two such amounts (about
    /// 2.0 billion) still fit, but a third would overflow.
    /// </summary>
    public const int Auction_MaxAddGoodsMoney = 999999999;

    /// <summary>
    /// The three widths step down by 20 each time: 170, 150, 130.
    /// </summary>
    public const int Width_Original = 170;
    public const int Width_Second = 150;
    public const int Width_Third = 130;

    public const byte Clip_Num = 6;
    public const byte Clip_Max = 100;
    public const byte Fight_Num = 4;
    public const byte ITEM_EFFECT_IDX = 2;
    public const byte Max_Fight_Count = 200;
    public const int Composite_Lv_Limit = 40;
    public const byte Vip_Fight_Ten_Lv = 2;
    public const ushort Max_Fight_ItemId = 31065;
    public const byte Gashapon_AdjunctItem_Max = 2;

    /// <summary>
    /// These come in pairs of flag count and byte count. If each flag takes one bit, 376 bytes give
    /// 3008 bits for 3000 infinite flags, and 44 bytes give 352 bits for 350 temporary ones. On the
    /// same basis, Achievement_Flag_MaxByte 125 covers 1000 bits.
    /// </summary>
    public const int MAX_NUMBER_FLAGS_INFINITY = 3000;
    public const int MAX_SAVENUMBER_FLAGS_INFINITY = 376;
    public const int MAX_NUMBER_FLAGS_TEMPORARY = 350;
    public const int MAX_SAVENUMBER_FLAGS_TEMPORARY = 44;
    public const int MAX_SAVENUMBER_FLAGS_PUZZLE = 900;

    /// <summary>
    /// This private constant is used only by PosOfLine. Changing it scales all sixteen points
    /// together; the 0.5 × 0.8 factor keeps each inner point at 0.4 of this distance.
    /// </summary>
    private const float LineStandardDistant = 1f;

    /// <summary>
    /// Taking the first argument as x and the second as y, the points walk clockwise around a
    /// square of half-width 1 centred on the origin. The walk starts at the top middle (0,1) and
    /// passes (0.4,1), the corner (1,1), (1,0.4), (1,0), and so on. Each side gets a middle point,
    /// two 0.4 points and the corners.
    /// </summary>
    public static readonly Pos[] PosOfLine = {
    new Pos(0,LineStandardDistant),//0
    new Pos(LineStandardDistant*0.5f*0.8f,LineStandardDistant),//1

    new Pos(LineStandardDistant,LineStandardDistant),//2
    new Pos(LineStandardDistant,LineStandardDistant*0.5f*0.8f),//3
    new Pos(LineStandardDistant,LineStandardDistant*0),//4
    new Pos(LineStandardDistant,-LineStandardDistant*0.5f*0.8f),//5

    new Pos(LineStandardDistant,-LineStandardDistant),//6
    new Pos(LineStandardDistant*0.5f*0.8f,-LineStandardDistant),//7

    new Pos(LineStandardDistant*0,-LineStandardDistant),//8
    new Pos(-LineStandardDistant*0.5f*0.8f,-LineStandardDistant),//9

    new Pos(-LineStandardDistant,-LineStandardDistant),//10
    new Pos(-LineStandardDistant,-LineStandardDistant*0.5f*0.8f),//11

    new Pos(-LineStandardDistant,LineStandardDistant*0),//12
    new Pos(-LineStandardDistant,LineStandardDistant*0.5f*0.8f),//13

    new Pos(-LineStandardDistant,LineStandardDistant),//14
    new Pos(-LineStandardDistant*0.5f*0.8f,LineStandardDistant),//15
    };
    /// <summary>
    /// This must stay equal to PosOfLine.Length, currently 16. It is a separate literal, so adding
    /// or removing a point also means editing this count.
    /// </summary>
    public const int LengthOfPosLine = 16;//总点数

    public static readonly string m_IOS_Texture = "BG_8015";

    /// <summary>
    /// 等级提升界面最大宝物个数
    /// </summary>
    public const int Max_TresureCount = 10;

    /// <summary>
    /// 等级提升界面最大增加背包空间数量
    /// </summary>
    public const int Max_BonusCount = 2;

    /// <summary>
    /// 等级提升界面我超过对手界面最大分享个数
    /// </summary>
    public const int Max_ShareTresureCount = 3;

    public const string Project_FTP_Account = "YOUR_FTP_ACCOUNT";
    public const string Project_FTP_Password = "YOUR_FTP_PASSWORD";

    public const byte SpecialWeapons_Effect_Num = 13;

    public const byte Enchanting_Effect_Groups = 10; //词条一共10组
    public const byte Enchanting_Effect_Num = 4;    //词条一共4个
    public const byte Item_Effect_Max = 5;  //词条效果最多5个

    public const byte Item_Tip_Num = 10;        //装备界面装备基本属性的个数
    public const byte Purify_Weights_Max = 5;
    public const byte Purify_WashPractice_Value = 148;

    public const byte Role_HotKey_Max = 3;
    public const byte Skill_HotKey_Max = 4;

    public const byte Skill_Scroll_Max = 3;

    public const byte MysteryScroll_OpenLv = 1;
    public const byte MysteryScroll_OpenResetLv = 1;
    public const byte MysteryScroll_FreeForResetLv = 45;
    public const byte MysteryScroll_CostPerPoint = 100;

    /// <summary>
    /// Six values, one per MysteryScroll_Kind, rising in steps of 4 from 364 to 384.
    /// </summary>
    public static readonly ushort[] MysteryScroll_Series_Final = { 364, 368, 372, 376, 380, 384 };
    public const ushort EQUIPMENT_SKILL_NUM = 1;
    

    public const byte MysteryScroll_TabCount = 4;
    public const byte MysteryScroll_Kind = 6;
    public const byte MysteryScroll_Active = 3;
    public const byte MysteryScroll_Level = 4;

    /// <summary>
    /// Three parallel tables of five entries each, so index i links one goal, one effect id and one
    /// second value. For example, index 0 pairs goal 8 with effect 20953 and value 4, and index 4
    /// pairs goal 30 with 20957 and 15.
    /// </summary>
    public static readonly byte[] MysteryScroll_CollectGoal = { 8, 12, 18, 24, 30 };
    public static readonly uint[] MysteryScroll_CollectEffect = { 20953, 20954, 20955, 20956, 20957 };
    public static readonly byte[] MysteryScroll_CollectEffectSecond = { 4, 7, 10, 13, 15 };

    /// <summary>
    /// Assigning a Color32 to a Color divides each byte channel by 255, so (66,66,66,255) becomes
    /// about (0.259, 0.259, 0.259, 1). Fields declared as Color throughout this class store those
    /// float values.
    /// </summary>
    public static readonly Color MysteryScroll_DarkGray = new Color32(66, 66, 66, 255);
    public static readonly Color MysteryScroll_Red = new Color32(229, 39, 39, 255);
    public static readonly string MysteryScroll_GreenPlus = "ICON_079";
    public static readonly string MysteryScroll_GrayPlus = "ICON_079_2";

    public static readonly Color RecordUnlockColor = new Color32(236, 186, 144, 255);
    public static readonly Color RecordUnlockEffectColor = new Color32(118, 61, 50, 255);
    public const byte RecordOpenLv = 7;
    public const byte RecordDialogMax = 25;
    public const byte RecordWarriorStoryMax = 4;
    public const ushort RecordOpenShare = 750;

#region detailChinese
    /// <summary>
    /// The index is the digit itself, so ChineseNumber[7] is the word for seven.
    /// </summary>
    public static readonly string[] ChineseNumber = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
    /// <summary>
    /// Index i holds the unit word for 10 to the power i. Index 1 is 十 for ten, index 4 is 萬 for
    /// ten thousand, and index 8 is 億 for one hundred million, the largest unit listed.
    /// </summary>
    public static readonly string[] ChineseUnit = { string.Empty, "十", "百", "千", "萬", "十萬", "百萬", "千萬", "億" };
#endregion

#region sale
    public const byte Sale_InclusionCount = 8;
    public const ushort Sale_YouAreAllowedToTakeThisShit = 739;
    /// <summary>
    /// The six Sale_ arrays from here on are parallel and hold four entries each. One index
    /// therefore picks one offer across all of them: index 0 pairs level 12 with lucky bag 762,
    /// flag 1246, purchase 66, goal 150 and text 622301.
    /// </summary>
    public static readonly byte[] Sale_TriggerLv = { 12, 26, 34, 42 };
    public static readonly ushort[] Sale_LuckyBagID = { 762, 681, 682, 683 };
    public static readonly ushort[] Sale_PurchaseFlag = { 1246, 1243, 1244, 1245 };
    public static readonly byte[] Sale_PurchaseID = { 66, 63, 64, 65 };
    public static readonly ushort[] Sale_PurchaseGoal = { 150, 350, 1000, 1000 };
    public static readonly uint[] Sale_TotalWorthTextID = { 622301, 622287, 622288, 622289 };
    public static readonly string Sale_Button_Gray = "button_4or5_D";
    public static readonly string Sale_Button_Red = "button_004_N";
    public static readonly string Sale_Button_Green = "button_005_N";
    public static readonly Color Sale_Label_Green = new Color32(108, 255, 0, 255);
    public static readonly Color Sale_Label_White = new Color32(224, 253, 253, 255);
#endregion

#region SevenDay
    public const byte SevenDay_SingleDayRewardCount = 4;
    public const byte SevenDay_TotalChestCount = 7;
    public const ushort SevenDay_CurrentPurchaseFlag = 10459;
    public const ushort SevenDay_GetRewardFlag = 2422;
    public const ushort SevenDay_HintChestIcon = 3219;
    /// <summary>
    /// X and Y each hold seven values, matching SevenDay_TotalChestCount. The first six chests sit
    /// 80 apart on one row; the seventh is 120 further along and raised by 25.
    /// </summary>
    public static readonly float[] SevenDay_ChestPosition_X = { -120f, -40f, 40f, 120f, 200f, 280f, 400f };
    public static readonly float[] SevenDay_ChestPosition_Y = { 0f, 0f, 0f, 0f, 0f, 0f, 25f };
    /// <summary>
    /// Each holds two sprite names. Index 0 ends in _N and index 1 in _D, the same suffix pair the
    /// button sprites elsewhere in this class use.
    /// </summary>
    public static readonly string[] SevenDay_NormalChest = { "button_063_N", "button_063_D" };
    public static readonly string[] SevenDay_SuperChest = { "button_064_N", "button_064_D" };
    #endregion

#region GuildChallenge
    public const byte GuildChallenge_FirstDayTeamCount = 64;
    public const byte GuildChallenge_SingleGroupMemberCount = 8;
    public const byte GuildChallenge_OpenGuildLv = 1;
    public const byte GuildChallenge_PlayerInBattleMax = 6;
    public const byte GuildChallenge_PlayerInGuildMax = 100;
    public const int GuildChallenge_TotalBattleTime = 900;
    public const ushort GuildChallenge_WinLetterID = 22;
    public const ushort GuildChallenge_JoinLetterID = 21;
    public const float GuildChallenge_DataUpdateTime = 15f;
    public const byte GuildChallenge_BuffPersentPerBuff = 3;
    public const byte GuildChallenge_ResurrectionTime = 60;
    public const byte GuildChallenge_PayAndGain = 10;

    public static readonly string GuildChallenge_Frame_Wait = "ICON_142";
    public static readonly string GuildChallenge_Frame_Win = "ICON_143";
    public static readonly string GuildChallenge_Frame_Lose = "ICON_141";
    /// <summary>
    /// Six entries. Entry 0 is 0, and the text ids 518119 to 518123 fill indices 1 through 5.
    /// </summary>
    public static readonly uint[] GuildChallenge_RankTextID = { 0, 518119, 518120, 518121, 518122, 518123 };
    public static readonly string GuildChallenge_WinnerSprite = "ICON_141";
    public static readonly string GuildChallenge_LoserSprite = "ICON_142";
    public static readonly string GuildChallenge_AllowEnterScene = "button_004_N";
    public static readonly string GuildChallenge_DenyEnterScene = "button_4or5_D";
    public static readonly string GuildChallenge_PlayerSelfFrame = "button_007_D";
    public static readonly string GuildChallenge_OtherPlayerFrame = "button_007_N";
    public static readonly Color GuildChallenge_RedIcon = new Color32(236, 52, 52, 255);
    public static readonly Color GuildChallenge_BlueIcon = new Color32(0, 87, 255, 255);
    /// <summary>
    /// Six consecutive stage ids, 54116 through 54121, indexed from 0.
    /// </summary>
    public static readonly ushort[] GuildChallenge_BattleStageID = { 54116, 54117, 54118, 54119, 54120, 54121 };

    /// <summary>
    /// Entry 0 lies exactly midway between the average Scene01 spawn points of the two sides. Side
    /// A averages (60, 46.25) and side B (92.5, 36.25), and halfway between them is (76.25, 41.25).
    /// </summary>
    public static readonly Vector3[] GuildChallenge_BattleSceneCenter = { new Vector3(76.25f, 0.05f, 41.25f), new Vector3(51f, 0.05f, 39f) };

    /// <summary>
    /// There are six points, matching GuildChallenge_PlayerInBattleMax. The x value alternates
    /// between 57.5 and 62.5 while z climbs by 2.5 from 40 to 52.5, which lays out a staggered
    /// double column. All y values sit at 0.05.
    /// </summary>
    public static readonly Vector3[] GuildChallenge_Scene01_SpawnPositionA = {
        new Vector3(57.5f, 0.05f, 40f),
        new Vector3(62.5f, 0.05f, 42.5f),
        new Vector3(57.5f, 0.05f, 45f),
        new Vector3(62.5f, 0.05f, 47.5f),
        new Vector3(57.5f, 0.05f, 50f),
        new Vector3(62.5f, 0.05f, 52.5f)
    };

    /// <summary>
    /// This is the side A layout shifted by +32.5 in x and −10 in z: 57.5 becomes 90, and 40
    /// becomes 30.
    /// </summary>
    public static readonly Vector3[] GuildChallenge_Scene01_SpawnPositionB = {
        new Vector3(90f, 0.05f, 30f),
        new Vector3(95f, 0.05f, 32.5f),
        new Vector3(90f, 0.05f, 35f),
        new Vector3(95f, 0.05f, 37.5f),
        new Vector3(90f, 0.05f, 40f),
        new Vector3(95f, 0.05f, 42.5f)
    };

    /// <summary>
    /// The two y values, 105 and −75, differ by exactly 180 degrees, so when read as Euler angles
    /// around the vertical axis the two sides face each other.
    /// </summary>
    public static readonly Vector3 GuildChallenge_Scene01_SpawnDirectionA = new Vector3(0f, 105f, 0f);
    public static readonly Vector3 GuildChallenge_Scene01_SpawnDirectionB = new Vector3(0f, -75f, 0f);

    /// <summary>
    /// Each point moves 3 along both x and z from the one before, which places side A on a diagonal
    /// line from (36,44) to (51,59).
    /// </summary>
    public static readonly Vector3[] GuildChallenge_Scene02_SpawnPositionA = {
        new Vector3(36f, 0.05f, 44f),
        new Vector3(39f, 0.05f, 47f),
        new Vector3(42f, 0.05f, 50f),
        new Vector3(45f, 0.05f, 53f),
        new Vector3(48f, 0.05f, 56f),
        new Vector3(51f, 0.05f, 59f)
    };

    /// <summary>
    /// This is the side A diagonal shifted by +20 in x and −20 in z: (36,44) becomes (56,24).
    /// </summary>
    public static readonly Vector3[] GuildChallenge_Scene02_SpawnPositionB = {
        new Vector3(56f, 0.05f, 24f),
        new Vector3(59f, 0.05f, 27f),
        new Vector3(62f, 0.05f, 30f),
        new Vector3(65f, 0.05f, 33f),
        new Vector3(68f, 0.05f, 36f),
        new Vector3(71f, 0.05f, 39f)
    };

    /// <summary>
    /// As in Scene01, the two yaw values, 135 and −45, are 180 degrees apart.
    /// </summary>
    public static readonly Vector3 GuildChallenge_Scene02_SpawnDirectionA = new Vector3(0f, 135f, 0f);
    public static readonly Vector3 GuildChallenge_Scene02_SpawnDirectionB = new Vector3(0f, -45f, 0f);
    #endregion

#region Expedition
    /// <summary>
    /// Eight consecutive flag ids, 741 through 748, indexed from 0.
    /// </summary>
    public static readonly ushort[] Expedition_AwardFlagsAy = { 741, 742, 743, 744, 745, 746, 747, 748 };
#endregion


    /// <summary>
    /// Unlike most counts here these are static readonly, not const, so their values are read at
    /// run time instead of being copied into callers when compiled.
    /// </summary>
    public static readonly int AI_Paras_Num = 3;
    public static readonly int AI_Cond_Max_Num = 2;

    /// <summary>
    /// Six rows of two slots each. Read in row order, the used slots count 0 through 8 with no
    /// gaps. The first three rows fill only their first slot and hold -1, the value of INDEX_NONE,
    /// in the second; the last three rows use both slots.
    /// </summary>
    public static readonly int[,] HeroCaptainEffectIndex = { { 0 , -1}, { 1, -1}, { 2 , -1}, { 3 , 4}, { 5 , 6} , { 7 , 8} };

    public static readonly uint[] HeroFeatureStrIndex = { 0, 20059, 20060, 20061 };

    /// <summary>
    /// The index matches the number in the name only at indices 1 and 2. Index 0 repeats
    /// Animator_00001, no entry names 00003, and from index 3 on the number is the index plus one,
    /// so index 30, the last of 31 entries, is Animator_00031. Inserting or removing an entry
    /// shifts every later index.
    /// </summary>
    public static readonly string[] AnimControllerNames = {
                                                              "Animator_00001",
                                                              "Animator_00001",
                                                              "Animator_00002",
                                                              "Animator_00004",
                                                              "Animator_00005",
                                                              "Animator_00006",
                                                              "Animator_00007",
                                                              "Animator_00008",
                                                              "Animator_00009",
                                                              "Animator_00010",
                                                              "Animator_00011",
                                                              "Animator_00012",
                                                              "Animator_00013",
                                                              "Animator_00014",
                                                              "Animator_00015",
                                                              "Animator_00016",
                                                              "Animator_00017",
                                                              "Animator_00018",
                                                              "Animator_00019",
                                                              "Animator_00020",
                                                              "Animator_00021",
                                                              "Animator_00022",
                                                              "Animator_00023",
                                                              "Animator_00024",
                                                              "Animator_00025",
                                                              "Animator_00026",
                                                              "Animator_00027",
                                                              "Animator_00028",
                                                              "Animator_00029",
                                                              "Animator_00030",
                                                              "Animator_00031",
                                                          };

    /// <summary>
    /// The hero, rarity and outline colour tables each have seven entries, and entries 0 and 1
    /// share one grey in each table. The hero and rarity tables currently hold the same RGB values
    /// in the same order, but they are separate arrays, so editing one does not change the other.
    /// </summary>
    public static readonly Color[] Unity_Hero_ColorAy = {
                                                                    new Color32(128, 128, 128, 255),//未解锁
                                                                    new Color32(128, 128, 128, 255),//隧道整的英雄没有军师技
                                                                    new Color32(65, 200, 115, 255),
                                                                    new Color32(95, 180, 255, 255),//蓝色指引
                                                                    new Color32(168, 100, 255, 255),
                                                                    new Color32(250, 190, 0, 255),//黄色指引
                                                                    new Color32(215, 40, 55, 255),
                                                                };
    public static readonly Color[] Unity_Rare_ColorAy = {
                                                                    new Color32(128, 128, 128, 255),//未解锁
                                                                    new Color32(128, 128, 128, 255),//隧道整的英雄没有军师技
                                                                    new Color32(65, 200, 115, 255),
                                                                    new Color32(95, 180, 255, 255),
                                                                    new Color32(168, 100, 255, 255),
                                                                    new Color32(250, 190, 0, 255),
                                                                    new Color32(215, 40, 55, 255),
                                                                };
    /// <summary>
    /// Seven entries, aligned index for index with the hero and rarity tables above. Outline
    /// colours are darker than the fill colours at the same index, except for the light grey at 0
    /// and 1.
    /// </summary>
    public static readonly Color[] Unity_Outline_ColorAy = {
                                                                    new Color32(218, 218, 218, 255),//未解锁
                                                                    new Color32(218, 218, 218, 255),//隧道整的英雄没有军师技
                                                                    new Color32(70, 97, 74, 255),
                                                                    new Color32(66, 111, 140, 255),
                                                                    new Color32(68, 47, 87, 255),
                                                                    new Color32(145, 115, 40, 255),
                                                                    new Color32(111, 0, 0, 255),
                                                                };
    /// <summary>
    /// Several of these colours recur under other names. Unity_Color_Brown matches
    /// Color_BtnLabel_Disabled and IndianaType_Deselected_LabelColor. Unity_Color_Blue has the RGB
    /// that TEXTColor_Blue writes in hex as 3470ca (0x34 = 52, 0x70 = 112, 0xca = 202). Each is its
    /// own field, so changing one leaves the others as they are.
    /// </summary>
    public static readonly Color Unity_Color_White = new Color32(255, 255, 255, 255);//白色
    public static readonly Color Unity_Color_Blue = new Color32(52, 112, 202, 255);//蓝色
    public static readonly Color Unity_Color_Green = new Color32(179, 224, 187, 255);//绿色
    public static readonly Color Unity_Color_SkyBlue = new Color32(152, 217, 250, 255);//淡蓝色
    public static readonly Color Unity_Color_Purple = new Color32(188, 165, 255, 255);//紫色
    public static readonly Color Unity_Color_Gold = new Color32(252, 225, 98, 255);//金色
    public static readonly Color Unity_Color_Brown = new Color32(139, 109, 79, 255);//棕褐色

    /// <summary>
    /// Color.white is (1,1,1,1), the same value as Unity_Color_White converted from
    /// (255,255,255,255).
    /// </summary>
    public static readonly Color Color_BtnLabel_Normal = Color.white;
    public static readonly Color Color_BtnLabel_Disabled = new Color32(139, 109, 79, 255);

    /// <summary>
    /// The three entries line up with the three text ids in HeroTypeOneWord. Entries 1 and 2 have
    /// the same RGB as entries 6 and 3 of Unity_Hero_ColorAy.
    /// </summary>
    public static readonly Color[] HeroKindColor = {
                                                    new Color32(251, 239, 104, 255),
                                                    new Color32(215, 40, 55, 255),
                                                    new Color32(95, 180, 255, 255),
                                                };
    public static readonly uint[] HeroTypeOneWord = { 310532, 310531, 310533 };
    public static readonly Color IndianaType_Selected_LabelColor = new Color32(255, 255, 255, 255);
    public static readonly Color IndianaType_Deselected_LabelColor = new Color32(139, 109, 79, 255);
#region UI_Hero
    public const byte Hero_Skill_Max_Num = 6;
    public const byte Hero_RelationWith_Max = 3;
    public const byte Hero_RelationAttr_Max = 3;
    public const byte Hero_Relation_Max = 3;
    public const byte Hero_Voice_Max = 2;
    public const byte Hero_Captain_Effect_Max = 2;
    public const byte Hero_RelationExtraEffect_Num = 3;
#endregion
#region UI_HeroUpgrade

    public const byte Recover_Physica = 5;
    public const byte Recover_Energy = 10;

    public const byte Material_Num = 4;//升级需要胚子的数目，NPCData表中其余为0为不需要该材料
    /// <summary>
    /// Used as the "no index" marker. The -1 entries in HeroCaptainEffectIndex carry the same
    /// value.
    /// </summary>
    public const int INDEX_NONE = -1;
    public const byte Indiana_Material_Num = 6;
    public const float UI_Animation_Delay_Time = 0.15f;
#endregion


#region HeroUpgradeRule

    /// <summary>
    /// Multiplied together, these three give 24 × 60 × 60 = 86400 seconds in a day and 60 × 60 =
    /// 3600 seconds in an hour.
    /// </summary>
    public const int TimeDefine_HoursPerDay = 24;

    public const int TimeDefine_MinutesPerHour = 60;

    public const int TimeDefine_SecondsPerMinute = 60;

    public const int Base_Attribute_Num = 5;

    public const int Base_Attribute_Start_TextIndex = 1002;

    public const int Beginning_TextIndex = 2251;

    public const ushort Hero_Shard_Base_Index = 42000;

    public static readonly int[] Hero_Upgrade_Require_Shards = { 10, 30, 60, 100, 150, 250 };

    /// <summary>
    /// 武将各品阶的颜色代码
    /// <para>白，绿，蓝，紫，金</para>
    /// </summary>
    public static readonly string[] Hero_Tier_ColorCode = { "[FCFAD2]", "[FCFAD2]", "[41c873]", "[5fb4ff]", "[a864ff]", "[FFBE00]", "[D72837]" };
#endregion
#region PromptRule

    public const byte WARRIORBAFDATA_COUNT = 6;

    public const byte INTENSIFY_VALUE_COUNT = 2;

    public const byte EFFECT_IDX_COUNT = 5;

    public const byte GEM_ID_COUNT = 3;

    public const byte GEM_YUBI_COUNT = 14;

#endregion

   #region prompt的宏

    public const byte INTENSIFY_LV_NUM = 101;           // 强化等级数

    public const int BattleSkillMaxNum = 6;             // 战斗中武将技能最大数量
#endregion


#region EquipMergeData

    /// <summary>
    /// 提示玩家物品是否开孔 
    /// </summary>
    public const ushort EQUIPMENT_MERGE_NUM = 1;

    public const ushort EQUIPMENT_STRENGTHEN_NUM = 1;
#endregion


#region UIEquipAlert

    /// <summary>
    /// 天舍铺按钮数量
    /// </summary>
    public const ushort TENSHADAN_BTN_NUM = 14;

    public const ushort UI_UIEnchanting_NUM = 30;

    public const ushort UI_Gem_NUM = 18;

    public const ushort UI_Blacksmith_NUM = 22;
#endregion

#region BlackGoods

    public const byte BlackGoods_Base = 6;
    public const byte BlackGoods_Max = 8;
    public const byte BuyRecord_Max = 60;
    public const byte VIPBuyRecord_Max = 20;
    public const byte ExpeditionRecord_Max = 8;
    /// <summary>
    /// 255 is the largest value a byte can hold, but this constant is declared as int, so
    /// arithmetic on it does not wrap at 255.
    /// </summary>
    public const int MAX_BUY_NUM = 255;
    public const ushort SECRETSHOP_ITEM_STARTID = 61000;
    public const byte QUICK_BATTLE_LV = 9;
    public const byte QUICKMORE_BATTLE_LV = 15;



#endregion
#region 拼图数据

    public const ushort FIRST_PUZZLE_ID = 102;//第一次进游戏拼图ID

    //拼图编辑器会独立复制一份相同的常量
    public const ushort CITY_PUZZLE_ID = 2;
    public const ushort MAIN_PUZZLE_ID = 1;

    public const ushort CITY_UINPC_MAX = 16;//村庄能放置的 最大NPC数量
    public const ushort MAIN_UINPC_MAX = 12;//大地图能放置的 最大NPC数量
#endregion

#region GamePlay

    public const float CmeraTargetHight = 1.7f;//镜头目标抬高高度

    public const float Show_Exp_Time = 1.8f;//显示经验提示的 时间

#endregion

#region RoomRole

    public const ushort RookieRoleLevel = 60;//新手的等级

#endregion
#region Reusable

    /// <summary>
    /// 确认
    /// </summary>
    public const uint TEXT_ID_OK = 111;

    /// <summary>
    /// 取消
    /// </summary>
    public const uint TEXT_ID_CANCEL = 112;

    /// <summary>
    /// 返回
    /// </summary>
    public const uint TEXT_ID_CLOSE = 116;

    /// <summary>
    /// 返回
    /// </summary>
    public const uint TEXT_ID_DEL = 117;
    /// <summary>
    /// 使用
    /// </summary>
    public const uint TEXT_ID_USE = 201;

    /// <summary>
    /// 对应武将属性文本段开始索引
    /// </summary>
    public const uint TEXT_ID_ATTRIBUTE_BEGIN = 5000;

    public const uint TEXT_ID_SECOND = 20893;

    /// <summary>
    /// 万能道具的ID
    /// </summary>
    public const ushort UNIVERSAL_ITEM = 33073;

    public const int FB_BIND_FLAG = 1211;
#endregion

    /// <summary>
    /// The three offsets are 100,000,000 apart. Any id below 100,000,000 added to one of them
    /// therefore stays below the next offset: 200000000 + 5030 gives 200005030. All three sums stay
    /// well inside the uint range of about 4.29 billion.
    /// </summary>
    public const uint PlantNPCIDOffset = 200000000;
    public const uint WorldBoss_EnemyAppearanceIDOffset = 300000000;
    public const uint WorldBoss_PlayerAppearanceIDOffset = 400000000;

    public const string FilePath_UI = "UI";

    public const string FilePath_UseAtlas = "UseAtlas";
    public const string FilePath_Font = "Font";

    public const int MaxTeamMemberNum = 3;

    public const byte BLUE_ITEM_SELL_EXTRA = 10;

    public const byte PURPLE_ITEM_SELL_EXTRA = 30;

    /// <summary>
    /// 稀有度特效由斜杠引导数字表示，最后一位数字表示稀有度
    /// </summary>
    public const uint ITEM_RARE_WORD_BASE_NUM = 1020;

    /// <summary>
    /// 交易所搜索文本基数
    /// </summary>
    public const uint TRADE_SEARCH_TEXT_BASE_NUM = 700000;

    /// <summary>
    /// 队伍人数上限
    /// </summary>
    public const byte TEAM_MEMBER_NUM = 4;

    /// <summary>
    /// 修行用的数值个数
    /// </summary>
    public const byte TRAINNING_VALUE_COUNT = 8;

    public static readonly uint[] TEXT_IDAY_NEED_LV = { 0, 2119, 2120 };

    /// <summary>
    /// Entries 1 through 5 have the same RGB as Unity_Color_White, Green, SkyBlue, Purple and Gold,
    /// in that order. Entry 0 is a dark brown with no named counterpart.
    /// </summary>
    public static readonly Color[] Achievement = {
                                                new Color32(53, 38, 20, 255),
                                                new Color32(255, 255, 255, 255),//白色
                                                new Color32(179, 224, 187, 255),//绿色
                                                new Color32(152, 217, 250, 255),//淡蓝色
                                                new Color32(188, 165, 255, 255),//紫色
                                                new Color32(252, 225, 98, 255)//金色
                                            };
    public static readonly Color[] Achievement_Title = {
                                                new Color32(54, 34, 23, 255),//棕色
                                                new Color32(48, 70, 116, 255),//蓝色
                                                new Color32(109, 20, 77, 255)//紫色
                                            };

    public static readonly int[] FREEBOX_FLAGS = { 1241, 1240, 1242 };

    /// <summary>
    /// Four UI types, stored as System.Type values, so checking membership compares runtime types
    /// rather than instances. Each listed class must exist for this initializer to compile.
    /// </summary>
    public static readonly System.Type[] UILevelUpExceptionUI = { typeof(UIBattle), typeof(UIStageAward), typeof(UIStageInfo), typeof(UIIndiana) };

    /// <summary>
    /// A single CombineModelParas value, built once when Consts' static fields are initialized. Its
    /// constructor therefore runs as part of that initialization, and an exception there fails it.
    /// </summary>
    public static readonly CombineModelParas TransparentModel = new CombineModelParas("Mesh_Woman_36", "Avatar_Woman_36@1", ESkeleton.Woman);

    /// <summary>
    /// This is a plain static field, not const or readonly, so any code may reassign it at run
    /// time, and every later reader sees the new hour.
    /// </summary>
    public static byte DAILY_REFRESH_HOUR = 5;

    public static readonly string[] NGUIAtlasName = { "A01", "A02", "Item", "Npc", "Skill", "title", "BattleAtlas", "A03" };

    #region locateColor

    public static readonly Color m_Color_Red = new Color32(255, 60, 88, 255);
    public static readonly Color Unity_Color_TextWhite = new Color32(247, 242, 212, 255);
    public static readonly Color Unity_Color_Black = new Color32(0, 0, 0, 255);
    public static readonly Color Unity_Color_TextBlack = new Color32(20, 10, 5, 255);
    public static readonly Color Unity_Color_MiniMapBlue = new Color32(29, 119, 255, 255);
    public static readonly Color Unity_Color_DarkBlue = new Color32(69, 255, 240, 255);
    public static readonly Color Unity_Color_Pink = new Color32(255, 120, 235, 255);
    public static readonly Color Unity_Color_Yellow = new Color32(238, 250, 41, 255);
    public static readonly Color Unity_Color_Orange = new Color32(255, 155, 7, 255);
    public static readonly Color Unity_Color_Gray = new Color32(150, 150, 150, 255);
    public static readonly Color Unity_Color_TextChoose = new Color32(248, 232, 156, 255);
    public static readonly Color Unity_Color_TextNotChoose = new Color32(166, 153, 128, 255);
    public static readonly Color Unity_Color_TagChoose = new Color32(255, 255, 255, 255);
    public static readonly Color Unity_Color_TagNotChoose = new Color32(120, 120, 120, 255);
    public static readonly Color Unity_Color_Skin = new Color32(248, 232, 156, 255);
    public static readonly Color Unity_Color_Difficulty1 = new Color32(255, 243, 243, 255);
    public static readonly Color Unity_Color_Difficulty2 = new Color32(255, 105, 105, 255);
    public static readonly Color Unity_Color_Difficulty3 = new Color32(246, 0, 0, 255);

    public static readonly Color Unity_Color_DarkOrange = new Color32(235, 140, 45, 255);
    public static readonly Color Unity_Color_DarkerOrange = new Color32(179, 107, 34, 255);

    /// <summary>
    /// White with alpha 0, so anything tinted with it is fully transparent whatever the RGB values
    /// are.
    /// </summary>
    public static readonly Color Unity_Color_Transparent = new Color32(255, 255, 255, 0);

    /// <summary>
    /// These four are declared as Color32, so they keep their byte channels with no division by
    /// 255. UILightColor_White has the same bytes as Unity_Color_TextWhite.
    /// </summary>
    public static readonly Color32 UILightColor_White = new Color32(247, 242, 212, 255);
    public static readonly Color32 UILightColor_Yellow = new Color32(238, 235, 128, 255);
    public static readonly Color32 UILightColor_Model = new Color32(255, 241, 216, 255);
    public static readonly Color32 UILightColor_CreateRole = new Color32(255, 223, 193, 255);

    #endregion

    public const byte _ROOKIE_GUIDE_CHECKVALUE_MAX = 2;
    public const byte _ROOKIE_GUIDE_CONDITION_MAX = 3;
    public const byte _ROOKIE_GUIDE_DIALOG_MAX = 3;
    public const byte _ROOKIE_GUIDE_MISSION_PRIZE_MAX = 5;

    /// <summary>
    /// Both ends are included, so the range covers 30000 − 20001 + 1 = 10000 ids.
    /// </summary>
    public const ushort MALL_BACKSTAGE_START = 20001;
    public const ushort MALL_BACKSTAGE_END = 30000;
    public const ushort BAG_MAX_NUM = 600;
    public const byte BAG_EXPAND_EACH_NUM = 8;
    public const byte LoginADMaxCount = 5;

    #region  bgMusic
    /// <summary>
    /// These are static readonly, not const, so their values are read at run time rather than
    /// compiled into callers.
    /// </summary>
    public static readonly ushort BGMusic_Login = 7001;
    public static readonly ushort BGMusic_CreateRole = 7002;
    public static readonly ushort BGMusic_Lobby = 7008;
#endregion

    #region mecanim

    /// <summary>
    /// Animator.StringToHash turns a parameter name into the int id that the Animator accepts in
    /// place of the string. The string must match the controller's parameter name exactly,
    /// including case, or the hash will not find the parameter. All these hashes are computed once,
    /// during static initialization.
    /// </summary>
    public static readonly int MecanimT_Choose = Animator.StringToHash("Choose");
    public static readonly int MecanimT_Create = Animator.StringToHash("Create");
    ////Control Class
    public static readonly int MecanimT_JumpUp = Animator.StringToHash("JumpUp");
    public static readonly int MecanimT_JumpRoll = Animator.StringToHash("JumpRoll");
    ////View Class
    public static readonly int MecanimT_Drink = Animator.StringToHash("Drink");
    public static readonly int MecanimT_Pose = Animator.StringToHash("Pose");
    /// <summary>
    /// The field name and the hashed string differ here: MecanimF_PoseIndex hashes "PoseID".
    /// Renaming the field does not change the parameter it targets.
    /// </summary>
    public static readonly int MecanimF_PoseIndex = Animator.StringToHash("PoseID");
    public static readonly int MecanimT_Indiana = Animator.StringToHash("Indiana");
    public static readonly int MecanimF_IndianaID = Animator.StringToHash("IndianaID");
    public static readonly int MecanimT_Rookie = Animator.StringToHash("Rookie");
    public static readonly int MecanimF_RookieID = Animator.StringToHash("RookieID");
    public static readonly int MecanimB_RookieTalk = Animator.StringToHash("RookieTalk");
    public static readonly int MecanimT_SeqStart = Animator.StringToHash("SeqStart");
    public static readonly int MecanimT_SeqEnd = Animator.StringToHash("SeqEnd");
    public static readonly int MecanimF_SeqIndex = Animator.StringToHash("SeqIndex");
    public static readonly int MecanimB_DeadRoll = Animator.StringToHash("DeadRoll");
    public static readonly int MecanimB_DeadNormal = Animator.StringToHash("DeadNormal");
    public static readonly int MecanimT_Hit = Animator.StringToHash("Hit");
    public static readonly int MecanimT_Show = Animator.StringToHash("Show");
    public static readonly int MecanimB_Dizzy = Animator.StringToHash("Dizzy");
    public static readonly int MecanimB_Assault = Animator.StringToHash("Assault");
    public static readonly int MecanimB_Whirlwind = Animator.StringToHash("Whirlwind");
    ////Skill Class
    public static readonly int MecanimT_Attack = Animator.StringToHash("Attack");
    public static readonly int MecanimT_SpellEnd = Animator.StringToHash("SpellEnd");
    public static readonly int MecanimT_AttackStop = Animator.StringToHash("AttackStop");
    public static readonly int MecanimF_AttackFront = Animator.StringToHash("AttackFront");
    public static readonly int MecanimF_AttackBehind = Animator.StringToHash("AttackBehind");
    ////Action Class
    public static readonly int MecanimT_Idle = Animator.StringToHash("Idle");
    //key animation
    public static readonly int MecanimB_Run = Animator.StringToHash("Run");
    public static readonly int MecanimT_Walk = Animator.StringToHash("Walk");
    //key animation
    public static readonly int MecanimF_Speed = Animator.StringToHash("Speed");
    public static readonly int MecanimF_IdleKind = Animator.StringToHash("IdleKind");
    public static readonly int MecanimF_WeaponKind = Animator.StringToHash("WeaponKind");

    //Skill Draw Class include mecanim
    public static readonly int Quality_MaskShadow = 6;
    /// <summary>
    /// Unlike the fields around them, the Quality_ values are plain numbers, not StringToHash
    /// results. They run 6, 7, 8.
    /// </summary>
    public static readonly int Quality_ShortShadow = 7;
    public static readonly int Quality_LongShadow = 8;


    #endregion

    public static readonly ushort m_NpcD_BMSword_PlayerID = 5030;   //玩家武将（男战斗）
    public static readonly ushort m_NpcD_BWSword_PlayerID = 5031;//玩家武将（女战斗）

    public static readonly ushort m_NpcD_BMPlayerID = 60001;//玩家武将（男战斗）
    public static readonly ushort m_NpcD_BWPlayerID = 60002;//玩家武将（女战斗）
    public static readonly ushort m_NpcD_UMPlayerID = 60003;//玩家武将（男 展示）
    public static readonly ushort m_NpcD_UWPlayerID = 60004;//玩家武将（女 展示）

    public static readonly ushort m_Audio_MDead = 40001;
    public static readonly ushort m_Audio_WDead = 40002;

    public static readonly int[] ITENCOLOR_MAX_LV = { 2, 4, 6, 8 };
    public static readonly byte[] ITENCOLOR_ARRAY = { 8, 9, 11, 22, 23, 2, 5, 4, 3, 13, 14, 15, 19, 16, 17, 18, 21, 6 };
    /// <summary>
    /// 武器类型索引对应相应默认的攻击速度
    /// </summary>
    public static readonly int[] WeaponAttackSpeed = { 1, 60, 54, 48, 48 };

#region lobby
    /// <summary>
    /// Two rows of five cells, ten in all, the same as FunctionColumns_Length. The last cell of row
    /// 0 is 0, and the other nine values are distinct.
    /// </summary>
    public static readonly byte[,] Lobby_Toolbar = new byte[,] 
    { { 24, 12, 15, 13, 0 }, 
      { 23, 21, 14, 20, 22 } }; //工具条对照表
    /// <summary>
    /// A 3 by 5 array whose fifteen cells all start at 0. Readonly fixes only the array reference,
    /// so its cells can be written at run time.
    /// </summary>
    public static readonly byte[,] Lobby_DragToolbar = new byte[3, 5]; //拖动工具条对照表

    public static readonly byte FunctionColumns_Length = 10; //功能模块列数

    public static readonly byte[] Lobby_Horizontal = { 2, 1, 17, 5, 4, 18, 6 }; //大厅UI的行数，采用从上往下的编号顺序，除0是显示玩家自身信息条不可见不隐藏
    public static readonly byte[] Lobby_Vertical = { 9, 7, 19 };//大厅UI的列数，采用从左往右的编号顺序，除0是隐藏时显示位置，其余为显示位置
    /// <summary>
    /// These two arrays hold the same values as Lobby_Horizontal and Lobby_Vertical, but they are
    /// separate arrays, so changing one set does not change the other.
    /// </summary>
    public static readonly byte[] Multiplayer_Horizontal = { 2, 1, 17, 5, 4, 18, 6 }; //多人UI的行数，采用从上往下的编号顺序
    public static readonly byte[] Multiplayer_Vertical = { 9, 7, 19 };//多人UI的列数，采用从左往右的编号顺序
    /// <summary>
    /// The puzzle layout uses only the first four rows; the remaining row slots and all three
    /// column slots are 0.
    /// </summary>
    public static readonly byte[] Puzzle_Horizontal = { 1, 5, 4, 6, 0, 0, 0 }; //拼图的界面行数
    public static readonly byte[] Puzzle_Vertical = { 0, 0, 0 };//拼图的列数
#endregion

    //AD在拼图中的MAP序号：2016 8 12；盘葢，长巷，南山，草堂田，凌霄，太史宅，白狼关；附带红色序号为AD编号，白色序号为版权信息
    public static readonly byte[] MAP_Index = { 18, 7, 20, 15, 21, 25, 3, 14, 16, 13, 23, 26, 8, 22, 19, 27};

    public static readonly ushort[] PUZZLE_STAGE_CHECK_LV = { 1031, 1032, 1033 }; //拼图关卡验证给的LV

    /// <summary>
    /// PUZZLE_STAGE_CHECK_LV, PUZZLE_LEVEL_NEED_LV and PUZZLE_LEVEL_BGCOLOR each hold three
    /// entries, so one index picks one level from each. Index 1 pairs check value 1032 with unlock
    /// level 8 and the reddish background.
    /// </summary>
    public static readonly byte[] PUZZLE_LEVEL_NEED_LV = { 1, 8, 17 }; //拼图SCROLL VIEW锁住的等级
    public static readonly Color[] PUZZLE_LEVEL_BGCOLOR = { new Color(0.58f, 0.58f, 0.58f, 1f), 
                                                          new Color(0.78f, 0.58f, 0.58f, 1f), 
                                                          new Color(0.39f, 0.58f, 0.58f, 1f) };
    /// <summary>
    /// USE_HELPPLAYER_REQUIRE_LEVEL and RookieNPCID are plain static fields with no readonly. Both
    /// can be reassigned at run time, and for RookieNPCID that means the whole array can be
    /// swapped, not just its elements.
    /// </summary>
    public static byte USE_HELPPLAYER_REQUIRE_LEVEL = 5;
    public static ushort[] RookieNPCID = { 5036, 5035, 5037 };

    /// <summary>
    /// The three RealPVP arrays each hold four entries, one per player slot, matching
    /// PvPMix_PlayNumberMAX. The target icons alternate between two sprite names.
    /// </summary>
    public static readonly string[] RealPVPTeamColor = { "[B43CF0]", "[5AE178]", "[E14B3C]", "[005AF0]" };
    public static readonly string[] RealPVPTargetColor ={ "[F594FF]", "[58FF17]", "[FFFFFF]", "[FFFFFF]" };
    public static readonly string[] RealPVPTarget = { "ICON_088", "ICON_054", "ICON_088", "ICON_054" };

    #region Points Related Item ID
    //数组，体力药（洗髓、千千、金箭）
    public static readonly ushort[] USE_ITEMID_PHYSICAL = { 33009, 33010, 33011 };
    //数组，内力药（洗髓、千千、金箭）
    public static readonly ushort[] Permanent_EnergyRestore_Item_Array = { 33012, 33013, 33014 };
    //永久经验包
    public static readonly ushort[] Permanent_ExpPill_Item_Array = { 33003, 33004, 33005, 33006 };

    /// <summary>
    /// USE_ENERGY_REQUIRE_LEVEL and PHYSICAL_ENERGY_MAX_NUM are mutable statics.
    /// PHYSICAL_ENERGY_MAX_NUM holds 999, the same as the const Role_StaminaMax and Role_EnegerMax,
    /// but reassigning it does not change those constants.
    /// </summary>
    public static byte USE_ENERGY_REQUIRE_LEVEL = 16;                 //内力药使用解锁等级
    ///体力区间0-999
    public static ushort PHYSICAL_ENERGY_MAX_NUM = 999;
    #endregion
    
    /// <summary>
    /// Fifteen consecutive item ids, 33042 through 33056, kept in a static array with no readonly.
    /// </summary>
    public static ushort[] Item_RedID = { 33042, 33043, 33044, 33045, 33046, 33047, 33048, 33049, 33050, 33051, 33052, 33053, 33054, 33055, 33056 }; //小红点对应道具
    //文本颜色
    public static readonly string TEXTColor_Red = "[ff5555]";
    /// <summary>
    /// Each colour string is a six-digit hex RGB wrapped in square brackets. TEXTColor_Red's ff5555
    /// is (255, 85, 85).
    /// </summary>
    public static readonly string TEXTColor_Blue = "[3470ca]";
    /// <summary>
    /// Seven entries, aligned by index with Unity_Rare_ColorAy. The hex values encode the same RGB
    /// at every index, for example 808080 = (128,128,128) at 0 and 1 and 41c873 = (65,200,115) at
    /// 2. Hero_Tier_ColorCode holds the same strings as this table at indices 2, 3, 4, 5 and 6.
    /// </summary>
    public static readonly string[] Rare_InsertColorAy = new string[] { "[808080]",    //普通（白）
                                                                    "[808080]",     //精品（白）
                                                                    "[41c873]",     //稀有（绿）
                                                                    "[5fb4ff]",     //秘藏（蓝）
                                                                    "[a864ff]",     //罕世（紫）
                                                                    "[FFBE00]",     //神话（金）
                                                                    "[D72837]",     //神话伝说（红）
                                                                    };


    /// <summary>
    /// Entry 6, E52727, is (229, 39, 39), the same RGB as MysteryScroll_Red.
    /// </summary>
    public static readonly string[] InsertColorAy = new string[] {"[FFFFFF]",   //白色    00
                                                                "[FBF9D1]",     //金色
                                                                "[02F9F6]",     //蓝色
                                                                "[737371]",     //黑色
                                                                "[FF140C]",     //红色
                                                                "[6CFF00]",     //绿色
                                                                "[E52727]",     //紫色
                                                                };

    /// <summary>
    /// Index 0 is null, so reading slot 0 yields no colour data, and only indices 1 through 6 hold
    /// values. Every entry shares the same first colour, (1, 218/255, 122/255, 122/255), which
    /// works out to about (1, 0.855, 0.478, 0.478), partly transparent. The other three colours
    /// vary per entry.
    /// </summary>
    public static readonly SkillColorData[] m_SkillColorAy = {
        null,
        new SkillColorData(new Color(1f, 218f / 255, 122f / 255, 122f / 255), new Color(236f / 255, 52f / 255, 79f / 255, 1f), new Color(118f / 255, 5f / 255, 12f / 255, 1f), new Color(1f, 86f / 255, 86f / 255, 1f)),
        new SkillColorData(new Color(1f, 218f / 255, 122f / 255, 122f / 255), new Color(65f / 255, 123f / 255, 238f / 255, 1f), new Color(60f / 255, 1f / 255, 98f / 255, 1f), new Color(41f / 255, 193f / 255, 1f, 1f)),
        new SkillColorData(new Color(1f, 218f / 255, 122f / 255, 122f / 255), new Color(1f, 1f, 1f, 1f), new Color(64f / 255, 25f / 255, 2f / 255, 1f), new Color(253f / 255, 248f / 255, 177f / 255, 1f)),
        new SkillColorData(new Color(1f, 218f / 255, 122f / 255, 122f / 255), new Color(150f / 255, 1f, 207f / 255, 1f), new Color(64f / 255, 25f / 255, 2f / 255, 1f), new Color(7f / 255, 184f / 255, 104f / 255, 1f)),
        new SkillColorData(new Color(1f, 218f / 255, 122f / 255, 122f / 255), new Color(238f / 255, 65f / 255, 212f / 255, 1f), new Color(75f / 255, 5f / 255, 90f / 255, 1f), new Color(1f, 101f / 255, 238f / 255, 1f)),
        new SkillColorData(new Color(1f, 218f / 255, 122f / 255, 122f / 255), new Color(1f, 191f / 255, 54f / 255, 1f), new Color(49f / 255, 38f / 255, 4f / 255, 1f), new Color(1f, 230f / 255, 32f / 255, 1f)),
    };

    /// <summary>
    /// Both are composite format strings with one {0} slot for string.Format. They are plain static
    /// fields, so either can be replaced at run time, and later reads see the new pattern.
    /// </summary>
    public static string LoginADTextureName = "Texture_{0}.jpg";
    public static string LoginADUrl = "http://ad.gamesite.example/pic/{0}";
}
