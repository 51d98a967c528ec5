/*
 * Defines shared data shapes and numeric codes: a CharacterData interface of getters, plain
 * structs with public fields, and many enums whose members carry fixed numbers. Nothing here runs
 * logic, so what matters most is how each number is set. A member without an initializer takes the
 * previous member's value plus one, even when that previous member is an alias, so inserting or
 * reordering members renumbers everything after them. Many enums give one value several names, and
 * sentinels such as Max, MAX or Count sit after the real members as counts or bounds.
 */
using System;

/// <summary>
/// Implementers supply a character's table values through getters only, and nothing here sets them.
/// GetModelName and GetMaterialName default iStar to 0, so a call without an argument passes 0.
/// </summary>
public interface CharacterData
{
    uint GetNameStrIndex();
    ushort GetAIID();
    EWeapon GetWeapon();
    ushort[] GetBattleSkills();
    float GetMoveSpeed();
    ushort GetRadius();
    ushort GetHeight();
    string GetModelName(byte iStar = 0);
    string GetMaterialName(byte iStar = 0);
    ESkeleton GetAnimatorIndex();
    float GetAITryDurationSec();
    BitMultiFlag GetBeResistFlag();
    BitMultiFlag GetResistFlag();
    BitMultiFlag GetImmuneFlag();
    ushort GetIconIndex();
}


#region Server=>Client
/// <summary>
/// convertCount is a ushort, so it holds 0 to 65535, while pra1 and qty are 32-bit unsigned.
/// </summary>
public struct ChangeServerData
{
    public uint pra1;
    public uint qty;
    public ushort convertCount;
}
#endregion

/// <summary>
/// Rates are stored as int, not float, so this struct itself holds no fractional part; StatusFlag
/// travels with the numbers as a BitSingleFlag.
/// </summary>
public struct DefenceParas
{
    public int Defence;
    public int DodgeRate;
    public int AntiCriticalRate;
    public int BlockRate;
    public int DamageReduRate;
    public int ExtraDamageRedu;
    public BitSingleFlag StatusFlag;
}
/// <summary>
/// Values are explicit and sparse, so each code stays fixed whatever the order. A new member
/// written without a value would take the previous value plus one: one added after Exp would get 2
/// and collide with Coin.
/// </summary>
public enum ECommonReward : byte
{
    Exp = 1,
    Coin = 2,
    StoreCoin = 9,
    Item = 10,
    Achievement = 14,
    Prestige = 18,
    LuckyBag = 20,
    GuildRep = 22,
    VipInt = 27,
    ItemOfClint = 36,
    OldMoney = 37,
    HeroExp = 38,
    designation = 39
}
/// <summary>
/// Kind and ChuldTab are raw bytes, so comparing them with a byte enum such as EBuildKind or
/// EBuildTab needs a cast. The byte fields cap at 255.
/// </summary>
public struct BuildData
{
    public ushort Id;
    public byte ChuldTab;
    public byte Kind;
    public byte LimitLv;
    public byte BuildLv;
    public uint NeedExp;
    public ushort AttributesId;
    public ushort BuildValue;
    public uint BuildPicId;
    public uint MainAttribStr;
    public uint SecAttribStr;
    public uint BuildStr;
}

/// <summary>
/// MAX is 2, the number of deposit types before it, so it can size an array indexed by this enum.
/// </summary>
public enum EHKDepositType : byte
{
    Mycard = 0,
    Alipay,//支付宝
    MAX
}
public struct DropCupData
{
    public ushort nowScore;
    public byte gameType;
    public ushort maxScore;
    public byte addProbability;
    public byte useGoldNum;
    public byte useSilverNum;
    public uint getPrize;
}
/// <summary>
/// Three ordered states: No 0, Maybe 1, Yes 2. default(EDropCup) is No.
/// </summary>
public enum EDropCup : byte
{
    No,
    Maybe,
    Yes
}

public struct DialogData
{
    public ushort m_ID;
    public EPortrait m_Caller;
    public ushort m_NpcDataID;
    public uint m_Name;
    public byte m_Color;
    public uint m_Content;
    public ushort m_NextDialog;
    public ushort m_AudioID;
    public byte m_ClearModel;
}
public struct DailyMission
{
    public ushort Id;
    public uint Number;
}

/// <summary>
/// Max is 10 and counts every member before it, including Null. default(ECameraStatus) is Null.
/// </summary>
public enum ECameraStatus : int
{
    Null = 0,
    Scene,
    CameraWanPath,
    PlayRole,
    NPC,
    WordMap,
    CreateRole,
    Login,
    GuildChallenge,
    BloodyOctagon,
    Max
}

public struct DressEffectData
{
    public ushort kind;
    public ushort value;
}
public struct DeploySaveData
{
    public uint leaderID;
    [myatt(4)]
    public HeroNormalTeamData[] teamInfo;
}
public struct CollectEffect
{
    public ushort kind;
    public ushort value;
}
public struct BeautySlot
{
    public byte slot;
    public ushort beautyId;
}
public struct BeautySaveData
{
    public ushort NpcId;
    public byte Star;
    public uint Feel;
    public uint Charm;
    public byte CharmStar;
}

/// <summary>
/// 创建模型所需要数据
/// </summary>
public struct CopyedModel
{
    /// <summary>
    /// 复制出来的模型实例对象
    /// </summary>
    public UnityEngine.GameObject modelObj;

    public UnityEngine.SkinnedMeshRenderer mesh;
}

/// <summary>
/// Count is 6, the number of modes before it, so a loop from None up to but not including Count
/// visits each mode once.
/// </summary>
public enum CurveAutoTangentModes
{
    None,
    Smooth,
    Flatten,
    RightLinear,
    LeftLinear,
    BothLinear,
    Count
}

public delegate void CollisionEventCallback(UnityEngine.GameObject sender);


/// <summary>
/// TempNone is set to 10, apart from None, Atk_Only and AtkAndSkill (0 to 2). A range test such as
/// mode &gt; None therefore also accepts TempNone.
/// </summary>
public enum EBattle_Auto : byte
{
    None = 0,
    Atk_Only = 1,  //注:2052977f61
    AtkAndSkill,  //注:ed02048dae
    TempNone = 10,//注:4cdd3fce60
}
public enum EBattleKind : int
{
    PVE = 0,
    PVP,
}
public enum EUseType
{
    None,
    DirectUse,
    Executors,
}
public enum ECommandType : int
{
    None = 0,     //注:7a6f7074c8
    Move,         //注:c0bdcd5ff7
    Skill,        //注:c9c19d0af2
}

/// <summary>
/// OnlyRole is 1 and OnlyWarrior is 2, so All is 3, the same number as OnlyRole | OnlyWarrior. The
/// enum has no Flags attribute, and None is 0.
/// </summary>
public enum ECanUes : byte
{
    None,
    OnlyRole,
    OnlyWarrior,
    All,
}
public enum ECampRolesDo : int
{
    Die,          //注:23e7aabf66
    Disappear,    //注:77e6f1accb
}

/// <summary>
/// Girl (0) and Boy (1) each have several names, and Max is 2, the count of genders. Because names
/// share values, Enum.ToString on 0 or 1 may return any one of its names, so compare values rather
/// than strings.
/// </summary>
public enum EGender : byte
{
    Girl,
    Boy,
    Max,
    Woman = Girl,
    女 = Girl,
    男 = Boy,
    Male = Boy,
}

/// <summary>
/// Colours start at 1, so MAX is 7 while there are only six colours. An array indexed by colour
/// value needs 7 slots, with slot 0 unused.
/// </summary>
public enum EItemColor : byte
{
    White = 1,
    Green,
    Blue,
    Purple,
    Gold,
    GoldOne,
    MAX,
}
public enum ETreasureIdentifyKind : byte
{
    Green,//绿色
    Blue,//蓝色
    Purple,//紫色
    Gold,//橙色
    Max,
}

//==Add_Buff_Eff==
public enum EAttrEffectByStatus : int
{
    /// <summary>
    /// The only member starts at 1, so 0 has no name here.
    /// </summary>
    Weak = 1,
}
//==Add_Buff_Eff_END==

public enum ECurrency : byte
{
    Cash = 1,
    Money,
    Free,
    VCash,
    RealCash = Cash,
    /// <summary>
    /// Gold is another name for Money (2), not a separate currency code, and RealCash is another
    /// name for Cash (1).
    /// </summary>
    Gold = Money,
}

public enum EIndianaType : int
{
    Hunt = 2,
    Find = 3
}

/// <summary>
/// After Non, the numbering runs in threes, with each group listing Def, Atk and Sup in that order.
/// So value = 1 + 3 × group + role: Qimai_Atk = 1 + 3 + 1 = 5 and GerDon_Sup = 30. Store is 31 and
/// GuildPvp is 32. Inserting a member shifts every later value.
/// </summary>
public enum EBuildKind : byte
{
    Non = 0,
    Power_Def,
    Power_Atk,
    Power_Sup,
    Qimai_Def,
    Qimai_Atk,
    Qimai_Sup,
    Agi_Def,
    Agi_Atk,
    Agi_Sup,
    Str_Def,
    Str_Atk,
    Str_Sup,
    ChenLee_Def,
    ChenLee_Atk,
    ChenLee_Sup,
    Hp_Def,
    Hp_Atk,
    Hp_Sup,
    Hit_Def,
    Hit_Atk,
    Hit_Sup,
    Avoid_Def,
    Avoid_Atk,
    Avoid_Sup,
    DefCrit_Def,
    DefCrit_Atk,
    DefCrit_Sup,
    GerDon_Def,
    GerDon_Atk,
    GerDon_Sup,
    Store,
    GuildPvp
}

public enum EBuildTab : byte
{
    Main = 1,
    Sec,
    Build
}

/// <summary>
/// Values are explicit and not in numeric order. Store is 0, so default(EBuildEffectId) reads as
/// Store.
/// </summary>
public enum EBuildEffectId : int
{
    Power = 2,
    Qimai = 5,
    Agi = 3,
    Str = 4,
    ChenLee = 6,
    Hp = 8,
    Hit = 13,
    Avoid = 14,
    DefCrit = 18,
    GerDon = 20,
    Store = 0,
}

public enum EGameProcess : int
{
    Non = 0,
    WaitStart,
    InGame,
    Pause,
    GameOver,
}

public enum EInGameState : int
{
    Non = 0,
    OnDrag,
    DragEnd,
}

/// <summary>
/// Gem1 to Gem6 are 11 to 16, so the gem number is value − 10. Values 1 to 10 have no name.
/// </summary>
public enum EGem : byte
{
    None,
    Gem1 = 11,
    Gem2,
    Gem3,
    Gem4,
    Gem5,
    Gem6,
}

/// <summary>
/// Numbers are explicit and sparse. They coincide with EAttributeEffect members of the same number,
/// for example Dodge 14 = DodgeRateAdd, Cri 16 = CritRateAdd and Speed 21 = NormalAttackSpeedAdd.
/// </summary>
public enum EGemType : int
{
    Non = 0,
    Power = 2,
    Agi = 3,
    Str = 4,
    Qimai = 5,
    Potential = 6,
    Dex = 13,
    Dodge = 14,
    Cri = 16,
    DefCri = 18,
    Speed = 21
}

public enum EGemUseState : int
{
    Non = 0,    //注:836eb2e683 
    Instal,     //注:e43c93e818
    Upgrad,     //注:77b0e1dfa4
}

/// <summary>
/// Numbered 0 to 5 in a different order from EGear (1 to 6). Weapon is 0 here but 3 there, so a
/// cast between the two does not map Weapon to Weapon.
/// </summary>
public enum EEquipType : int
{
    Weapon = 0,  //注:b41a7f55a7
    HandJa,      //注:a81c7ab087
    Necklace,    //注:134731a141 
    Jewelry,     //注:f73cba4910 
    Clothes,     //注:858f378bd9
    Ring,        //注:7851488964
}

public enum ECompare : byte
{
    None = 0,         //注:f2481266d3
    Upgrade = 1,      //注:4967ad33ec
    Degrade = 2,      //注:ad3ae6b83e
    ERR_Weapon = 3,   //注:8b20ffaa05
    ERR_Level = 4,    //注:13f466ca05
    CanNotUse = 5
}

public enum EEquipmentState : int
{
    Zero = 0,  //注:c6d83475d9
    PropsWarrioHintSet = 1,  //注:bbc4034075
    Strengthen = 2, //注:802019b537
    MergeInfo = 3, //注:4f30076ace
}

public enum EGear : byte
{
    None,
    Clothes = 1,
    Boots,
    Weapon,
    Necklace,
    Ring,
    Accessory,
}

/// <summary>
/// 卡片类型，BagTab 区分模式
/// </summary>
public enum EBagTab : byte
{
    All = 0,
    LuckyBag,
    Enhance,
    Equip,
    Hero,
    Max,
}

/// <summary>
/// Each second name shares its value: Zodiac 1, Element 2, Covenant 3, Total 4. Max and Total both
/// equal 4 and count None as well.
/// </summary>
public enum EGashaponKind : byte
{
    None,
    VipBox,
    HeroBox,
    TaelBox,
    Max,
    Zodiac = VipBox,
    Element = HeroBox,
    Covenant = TaelBox,
    Total = Max
}

/// <summary>
/// 抽卡附加状态
/// </summary>
public enum EGashaponAdjunctDiscount : byte
{
    None, //注:2433bdc080 
    OneDollar, //注:f1e4b14239 
    FifityOff, //注:58fa95767b
    ThirtyOff, //注:5c7fcc7cb8
    TenOff, //注:27127f88fd
    Original, //注:0549896658
    Max
}

public struct SkillReminLearnData
{
    public uint SkillID;
    public byte SkillPos;
    public byte complet;
    public byte FunctionState;
}

/// <summary>
/// Max is 5, counting None along with the four kinds.
/// </summary>
public enum ESkillEatenType : byte
{
    None = 0,  //注:6d8ffb95d8
    Enhance,   //注:dc76e9b40d
    ExSkill,   //注:4c11fa53b0
    InSkill,   //注:660cec785c
    Assistance,//注:c76f2d5d85
    Max
}

/// <summary>
/// Kinds are grouped by tens: weapons 10 to 14, wearables from 20, 40 to 46, and 50 to 63.
/// ForValueUse is 255, the top of the byte range, so no member can follow it.
/// </summary>
public enum EItem : byte
{
    None = 0,
    HeavyWeapon = 10,
    Sword,
    PoleWeapon,
    Fist,
    SpecialWeapon,
    Clothes = 20,
    /// <summary>
    /// Necklace is set to 22, so 21 has no name, and Ring and Accessory follow as 23 and 24.
    /// </summary>
    Necklace = 22,//项鍊
    Ring,
    Accessory,
    SkillBook = 40,
    SellMoney = 42,
    ComposeMaterial,
    Stone,
    HeroOrder,
    Hero,
    Normal = 50,
    Tonic,
    Passive,
    PassiveHero,
    Expand,
    LuckyBag,
    Key,
    WarriorTonic,
    AllCanUseTonic,
    WarriorStatusConvert,
    Gem,
    NotCaptureScrap,
    CaptureScrap,
    HeroOrderScrap,

    ForValueUse = 255
}

public enum EMail : byte
{
    None = 0,
    Package,
    ServerMail,
    LocalMail
}
public enum EMailSender : byte
{
    System = 0,
    Player
}

public enum EMailState : byte
{
    Unread = 0,
    ReadNonGain,
    ReadGain,
    Invisible,
}


public enum ERefreshWar : byte
{
    None = 0,
    Back = 1,
    State = 2,
    Card = 3,
    All = 4,
}

/// <summary>
/// All takes 0 here, so each list is one higher than in EMission: Main is 1 here but 0 there, and
/// Daily is 2 against 1.
/// </summary>
public enum ERefreshMission : byte
{
    All = 0,
    Main,
    Daily,
    Activi,
    Event,
}

public enum EMission : byte
{
    Main = 0,
    Daily,
    Guild,
    Activity,
    Event,
    Random,
}

public enum EMissionSort : byte
{
    Reward = 1,
    Special,
    Mission,
}

public enum EMissionState : byte
{
    None = 0,
    Doing = 1,
    Done
}

/// <summary>
/// 达成条件方式
/// </summary>
public enum EMissionType : byte
{
    /// <summary>
    /// Stage to UITransport run 1 to 18. ActivityAppoint is 7, Spend is 10 and Consume is 11, and
    /// the EMissionType_ enums below carry those three names.
    /// </summary>
    None = 0,
    Stage,                    //根据关卡，最高关卡数量达成 注:7c8a39e93f
    ArmorUpgrade,             //根据铠甲升级方式 注:b7d9d22986
    Armorforging,             //根据铠甲洗练方式 注:ff70ef068a
    WarriorLevel,             //根据武将等级达成 注:484466d3a7
    Experience,               //开启或解锁功能类 注:c3dfc1baa0
    Activity,                 //根据活动达到次数劎注:5602f33ed6
    ActivityAppoint,          //指定活动类型完成次数劎注:7098857c44
    Faction,                  //帮派达成条件 注:3ebe74e004
    FriendContact,            //友好度达成次数 注:99d02bb19c
    Spend,                    //消注:c54ec15819伫 注:7a32c55cfc
    Consume,                  //消耗 注:40d3d45b87
    Fraction,                 //根据角色积分达成 注:985b22b3bb
    SpecialMission,           //特殊任劎注:685731b4d7
    Voice,                    //侠客之声注:b8a5a7aab6
    Equipment,                //根据装备类达成注:a282a34pmfyp
    Skill,                    //个人技能或者武将技能类注:353cb1d7a0
    SToreConslumption,        //商城消注:76d79b310b
    UITransport,              //押镖
}

public enum EMissionType_ActivityAppoint : byte
{
    Steel = 6,  //合炼 注:990d559770
    Worldboss,
}

public enum EMissionType_Spend : byte
{
    /// <summary>
    /// UISpend is 1 and Explore is 3, so 2 has no name.
    /// </summary>
    UISpend = 1,
    Explore = 3  //探险 注:d51a9afa48
}

public enum EMissionType_Consume : byte
{
    /// <summary>
    /// Obj is the only member, so 0 has no name.
    /// </summary>
    Obj = 3 //道具 注:ee5fd84e84
}

public enum EMute : byte
{
    None = 0,  //注:d9a0895ca3
    Map = 1,   //注:eaa3292f97
    Guild = 2  //注:c369501c9a
}

/// <summary>
/// Task to Reserved6 run 1 to 30. The later blocks are named on top of these numbers: explicit
/// aliases copy a value, and each implicit member counts on from the member just before it, whether
/// that member is an alias or not.
/// </summary>
public enum EFunctionColumns : byte
{
    Zero,                  //可删除 
    Task,                             // 任务 注:f8c02e47a1
    SecretSociety,                    // 秘社 注:a1bd8488b2
    Answers,                          // 答题 注:2436ee27b9
    TreasureHouse,                    // 元坊宝库 注:a5ce094bf8
    DenseVolume,                      // 密卷 注:bf41ceb031
    Knight,                           // 武林大会 注:d3e098d349
    HallOfFame,                       // 名 注:517a151930
    Memoirs,                          // 武林往事 注:228d6796d3
    RiversAndLakesRoad,               // 扬州路 注:32c4beddb4
    Lobby,                            // 大堂 注:f26b89d1e9
    MartialArtsDocumentary,           // 武林纪实 注:0decd26faf
    GiftInterface,                    // 新手礼包 注:ae79284360
    SurpriseGifts,                    // 元坊惊喜礼包 注:b7036bf1f3
    TheFifteenthDay,                  // 十五号剧院 注:9208f38ce5
    DrawCard,                         // 九州取宝 注:03f45ab629
    Store,                            // 元坊商城 注:858c2344b4
    Achievement,                      // 成就 注:59e96c009d
    EditorialTeam,                    // 阵容 注:8db19f22e2
    MAP,                              //地图 注:78e70bc817
    Restriction,                      // 限制 注:37bb98a050
    ShockedTheWorld,                  // 惊天赢大礼盒 注:8ae892b299
    GiftsRiversAndLakes,              // 江湖回馈大礼盒 注:83123f639c
    StrongShowdown,                   // 势如破竹 注:314d75f19d
    DailyGifts,                       // 每日礼包 注:bc77e30edd
    Reserved1,                        // 预留 注:dd176e750b
    Reserved2,                        // 预留 注:5f8e77e228
    Reserved3,                        // 预留 注:7756420d2c
    Reserved4,                        // 预留 注:9ce837763b
    Reserved5,                        // 预留 注:d807ccfb2b
    Reserved6,                        // 预留 注:21a6adcc6a
    // The function-column buttons' names for the entries above (same buttons)
    Mission = Task,
    Society = SecretSociety,
    ActivitySystem = Answers,
    Backpack = TreasureHouse,
    /// <summary>
    /// MysteryScroll follows Backpack (4), so it is 5, the same value as DenseVolume. Generals
    /// onward carry on to Shop at 16, then Formation jumps to 18, so Achievement (17) has no second
    /// name.
    /// </summary>
    MysteryScroll,
    Generals,
    Ranking,
    Tutorial,
    Puzzle,
    City,
    MyGenerals,
    ToUp,
    DepartmentStore,
    Welfare,
    Gashapon,
    Shop,
    Formation = EditorialTeam,
    PET = Restriction,
    WISH,
    Spread,
    PVP,
    DailyLogIn,
    // UIMain's feature buttons
    Magazine,
    /// <summary>
    /// Magazine continues from DailyLogIn (24), so Magazine to Lottery take 25 to 33 and overlap
    /// Reserved1 to Reserved6 (25 to 30).
    /// </summary>
    Exam,
    Vipstore,
    UIMap,
    Minister,
    FamousStores,
    ElPsyCongroo,
    Lovemetal,
    Lottery,
    // The lobby toolbar (Consts.Lobby_Toolbar) holds these under the function-column numbers:
    // 12 儲值, 13 百貨獎勵廣告, 15 扭蛋, 20, 21 天殺, 22 推廣, 23 競技, 24 每日登入獎勵.
    Deposit = ToUp,
    UIWelfare_Surprise = DepartmentStore,
    Gashapon1 = Gashapon,
    Arena = PVP,
    /// <summary>
    /// Transcript is pinned to Lottery + 1 = 34. Left implicit, it would follow Arena (23) and
    /// become 24, the value of DailyLogIn. UIEquipment and OnSale follow as 35 and 36.
    /// </summary>
    Transcript = Lottery + 1,
    UIEquipment,
    OnSale,
    Sale = PET,
    UITenshaDan = WISH,
    UISpread = Spread,
    /// <summary>
    /// GuildStartTime is pinned to OnSale + 1 = 37, because the member just before it, UISpread, is
    /// 22.
    /// </summary>
    GuildStartTime = OnSale + 1,
    DailyLoginAward = DailyLogIn,
    // Other names under which UIMain.m_FeaturesBtn is read for those buttons
    TenShaDan = UITenshaDan,
    Function_TenShaDan = UITenshaDan,
    World = UITenshaDan,
    分享 = UISpread,
}

public enum EFiveElement : byte
{
    None = 0,//注:6aca232860
    Metal,   //金 注:2a61cb509f
    Wood,    //木 注:7c62fee6bc
    Water,   //水 注:f46736b0ab
    Fire,    //火 注:acac8e2683
    Earth    //土 注:0240b9a2e5
}

public enum EGuildTab : byte
{
    Info = 0,
    Build,
    Party,
    War,
    Store,
};

/// <summary>
/// The first five members have the same numbers as EGuildTab (Info 0 to Store 4). GuildList is 5
/// and None is 6, so None is not the default value.
/// </summary>
public enum EGuildChildUIType : byte
{
    Info = 0,
    Build,
    Party,   //Member 注:4b2821aa36
    War,
    Store,
    GuildList,
    None
};

public enum EFriendTab : byte
{
    Friend = 0,
    Recommend,
    Apply,
    Black,
    SearchResult,
    Non,
};

/// <summary>
/// NPC starts at 1, so 0 has no name, and DataError follows as 3.
/// </summary>
public enum EFriendOrFoePlayerType : int
{
    NPC = 1,             //NPC注:16b4cab8f5
    RealPlayer = 2,      //真实玩家 注:6c6cda99b5
    DataError,           //数据错误 注:8c9b850562
};

public enum EGuildCareer : byte
{
    None = 0,
    Boss,
    SecondBoss,
    Normal
}

public enum EColorcode : byte
{
    White = 0,
    Beige,
    Blue_green,
    Gray,
    Red,
    Green,
    Red2,    //注:e1c22a98de
}

/// <summary>
/// Traditional is another name for Taiwanese (0).
/// </summary>
public enum ELanguage : byte
{
    Taiwanese = 0,//注:adada79116
    Minnan,//注:2425effad7
    Traditional = Taiwanese,
}

#region Server=>ClientInner
public enum EOpenRandomInterface : byte
{
    Available = 35,         //行侠仗义 注:2e8488b404
    Knight = 36,            //武林大会 注:00161f08f8
    Melee = 44,             //武林大会淘汰赛 注:4ece86afc3
    Treasure = 51,          //宝藏 注:9783c4c050
    FiveDiamond = 90,       //五阶层马上关咥注:6154dc7d65
    EightDiamond = 91,      //八阶层马上关咥注:46eb5278a0
    TenDiamond = 92,        //十阶层马上关咥注:00f61b09c5
    Engagement = 93,        //武林英雄争霸 注:a6b1fbda77
};

public enum EOpenBoxGetItem : byte
{
    None = 0,
    RandomHeroNormal = 1,  //押
    DoubleRealHero = 2,    //送
    DoubleActivity = 3,    //大侠

    Avarage = 13,         //volt.Num = 2，求余，2次
    DoubleHeavyRelateToday = 15,  //volt.Num = 4，求余，2次显示，一种抽英雄 注:9dbb57de63
    AverageChangeRealHero = 16,  //volt.Num = 5，求余，4次显示, 一种抽英雄 注:eb1a7e2bef
    Triple = 17,           //volt.Num = 7，求余，3次显示 注:d5ecf7f049
}

/// <summary>
/// Values run into the forty-thousands, above the byte limit of 255, which is why the enum is
/// ushort. All values are explicit, and None is 0.
/// </summary>
public enum EOpenBoxMsgNoticeType : ushort
{
    None = 0,
    Melee = 40379,    //淘汰赛 注:9a665e7d0a
    Treasure = 40396, //宝藏 注:2513e97441
    Hero = 40429,     //英雄 注:19e3c74d74
    DiamondForever = 40445,   //钻石恒久 注:58c4f35e1c
    EighthDiamond = 40447,   //八阶层 注:8f9d699939
    TenthDiamond = 40449,   //十阶层 注:66e064354d
    All = 41481,      //美女、装备 注:804239baf0

}
#endregion

#region On_Off Check
/// <summary>
/// Every value is written out, and they run without gaps from 0 to 37, so reordering the lines does
/// not renumber them.
/// </summary>
public enum EAchievementkind : byte
{
    None = 0,
    Leve = 1,        //等级列阶段完成注:d8de8164aa
    VIP = 2,     //vip等级列阶段完成注:61764f330b
    SignIN = 3,      //登录累积天数阶段需注注:50d8636fb1
    SignIN_AllDay = 4,	//全勤天数累计注:3e882b7cbc
    Spend_Silver = 5,//消费银票数注:1b5fdd910e
    Spend_Gold = 6,//消费元宝达到注:42f175cba5
    Store_Gold = 7,//拥有元宝达到多少注:d253b71094
    fail = 8,//技能升级到某级注:5437a7c058
    TeamPower = 9,        //全队战功达到多少注:00a7f9e8d4
    Heronumber = 10,//共拥有多少英雄注:f74b6787d7
    HeroMartialArts = 11,//共拥有多少武功注:7cf4f360b4
    HeroGrade = 12, //拥有的武将排在前几位注:13d1f2d51e
    MarkEternal = 13,//共邂逅多少永恒烙印注:2e34feab98
    Ranking = 14,//排行榜排名注:2719c2de8c
    Sorts = 15,//元坊物x品数注:3f07e4fd92
    ClothesFraction = 16,//当前物品评级分数注:7a8162b6c0
    ClothesSteelCombination = 17,//洗练成功次恎注:29f95045ff
    ClothesNumber = 18,//穿戴指定品级的物品数注:a326117790
    AssistanceTreasure = 19,      //拆解指定品级物品注:64d9969efc
    SnatchTreasure = 20,//夺宝次恎注:403c491c01
    WineFraction = 21,//装备武魂分数达到多少注:7836e0ac7c
    SteelCombination = 22,//合炼次恎注:1bd7b8d0e8
    SteelTime = 23,//成功合炼额次恎注:96a603ecbd
    SteelNumber = 24,//成功合炼多少武功秘籍次数注:99ae71f9d5
    SocietyLeve = 25,//帮派达到多咎注:6e0845c422
    SocietySignature = 26,//签名注:80337f3f9f
    Demonstrate = 27,     //演武或者切磋次数领取完成注:19d6e49cd3
    Friends = 28,        //成为好友多少个领取完成注:9883da03c3
    CarryFriends = 29,//携带好友汢门领取完成注:ca8f1d138c
    Shake = 30,           //摇一摇次数注:131b97a1b3
    WineNumber = 31,//进行瑶酒次数注:84a3ba0a79
    EyesightFraction = 32,//元坊幻真图分屎注:d26201e1f5
    EyesightNumber = 33,//成功鉴定几件幻真图注:d028b4656b
    PVP_KillNum = 34,     //PVP单场MVP次数 注:7f2e861070
    PVP_WinCount_Mix = 35,     //PVP混编场次胜利数 注:2daaab57b6
    PVP_WinCount_Team = 36,     //PVP跨服场次胜利数 注:ea9807786e
    PVP_WeekScore = 37,     //PVP周战功 注:cd5bce679d
}

#endregion

public enum ConnectionType : int
{
    Connection = 0,
    ModifyNode,
}

public enum DebugShowKind : int
{
    Log = 0,
    Error,
    Warm,
}

public enum EActionKind : int
{
    Move = 0,
    Attack,
    Summoner,
    Else,
}

/// <summary>
/// Max is 4, the number of scores. Non comes after it as 5, so a loop up to Max never reaches Non.
/// </summary>
public enum EActivityScore : byte
{
    ActivityClickAddOneScore = 0,
    ActivityHeroEatHamburgerScore,
    ActivitySteelScore,
    ActivityPinJiuScore,
    Max,
    Non,
}

public enum EActivityTag : byte
{
    None = 0,
    Normal,
    PVP,
    Interface,
    Guild,
    War,
    Arena,
    MAterial,
    RealPVP,
    Max,
    /// <summary>
    /// The cast takes EActivityType.PinJiu, which is 3, so BeerContest equals Interface
    /// numerically.
    /// </summary>
    BeerContest = (byte)EActivityType.PinJiu,
}

/// <summary>
/// Matreial1 to Matreial18 are 19 to 36 (Matreial n = 18 + n). Max is 43 and counts None.
/// EActivity_Num copies Max, and Month, Weekly and Daily continue from it as 44 to 46, outside the
/// activity range.
/// </summary>
public enum EActivityType : byte
{
    None = 0,
    AtkCity,
    BattleWL,
    PinJiu,
    Indiana,
    PVP,
    SupHero,
    GiveOtherMoney,
    MasterTeachMe,
    Salary,
    Expedition,
    Steel,
    ClickAddOne,
    GuildChallenge,
    Arena3,
    Arena6,
    Arena9,
    HeroEatHamburger,
    GuildChallengePro,
    Matreial1,
    Matreial2,
    Matreial3,
    Matreial4,
    Matreial5,
    Matreial6,
    Matreial7,
    Matreial8,
    Matreial9,
    Matreial10,
    Matreial11,
    Matreial12,
    Matreial13,
    Matreial14,
    Matreial15,
    Matreial16,
    Matreial17,
    Matreial18,
    Master_1,
    Master_2,
    Master_3,
    GatherGroundOfPeople,
    TimePvP,
    TimePvP2,
    Max,
    EActivity_Num = Max,
    Month,
    Weekly,
    Daily,
}

public enum EBundleDLType : byte
{
    Sample = 0,
    Normal,
    Full,
    Max,
}

public enum EBundleExtension : int
{
    u3d = 0,
    unity3d,
}

/// <summary>
/// Chapters_nn equals nn (1 to 15); Other is 16, Patch 17, AUDIO_TW 18 and Max 19. The A-prefixed
/// members follow Max as 20 to 24, so A99_End is 24.
/// </summary>
public enum EBundlePackage : int
{
    Base = 0,
    Chapters_01,
    Chapters_02,
    Chapters_03,
    Chapters_04,
    Chapters_05,
    Chapters_06,
    Chapters_07,
    Chapters_08,
    Chapters_09,
    Chapters_10,
    Chapters_11,
    Chapters_12,
    Chapters_13,
    Chapters_14,
    Chapters_15,
    Other,
    Patch,
    AUDIO_TW,
    Max,
    A0_None,
    A00_Begin,
    A01_Total,
    A02_First,
    A99_End,
}

public enum EChargeAttackMode : byte
{
    Target = 0,
    Path,
}

public enum EChargePosition : byte
{
    Forward = 0,
    Backward,
    /// <summary>
    /// Inverse is another name for Forward (0).
    /// </summary>
    Inverse = Forward,
}

public enum EConnectError : byte
{
    ConnectError = 0,
    ConnectingError,
    ReceiveMsgError,
    SendMsgError,
}

public enum EDistanceTip : int
{
    InRange = 0,
    TooFar,
    TooClose,
    NoTarget,
    /// <summary>
    /// Normal shares 0 with InRange, the default value.
    /// </summary>
    Normal = InRange,
}

public enum EFailMailState : byte
{
    OverTime = 1,
    BagFull,
}

/// <summary>
/// MAX is 4 and counts None. The three names after it share values 1 to 3 with Defend, Attack and
/// Support.
/// </summary>
public enum EFeature : byte
{
    None = 0,
    Defend,
    Attack,
    Support,
    MAX,
    防 = Defend,
    攻 = Attack,
    輔 = Support,
}

/// <summary>
/// Success is 1 and 0 has no name, so a default EFightResult is neither result. Failure is another
/// name for Fail (2).
/// </summary>
public enum EFightResult : int
{
    Success = 1,
    Fail,
    Failure = Fail,
}

/// <summary>
/// States rise in the listed order, from None 0 to Complete 8.
/// </summary>
public enum EGameState : byte
{
    None = 0,
    PlayLogo,
    LoadFirstUI,
    LoadText,
    LoadData,
    LoadAssets,
    LoadUI,
    LoadCoimbineInfo,
    Complete,
}

/// <summary>
/// The ten pieces fill 31052 to 31061 without gaps, one value each, though the source order is not
/// numeric: Weapon is lowest and Amulet highest.
/// </summary>
public enum EGearCostDown : int
{
    None = 0,
    Helm = 31053,
    Clothes = 31054,
    Belt = 31057,
    Pants = 31055,
    Boots = 31060,
    Weapon = 31052,
    Wrist = 31058,
    Necklace = 31059,
    Ring = 31056,
    Amulet = 31061,
}

public enum EGetSetPowerType : byte
{
    Non = 0,
    Once,
    All,
}

public enum EGuildChallengeAskDataState : int
{
    MainUI = 0,
    PlayerListUI,
    EnterScene,
    BattleScene,
    Lobby,
    Purchase,
}

public enum EGuildChallengeDiceResult : int
{
    GetHit = 0,
    MoveStep,
    ChangeEnemy,
    SkillAttack,
    NormalAttack,
}

public enum EGuildChallengeOpenUIKind : int
{
    None = 0,
    Normal,
    Pro,
}

public enum EGuildChallengePlayerListState : int
{
    Main_Engage = 0,
    Main_Resurrection,
    Main_Dead,
    Battle_Engage,
    Battle_Resurrection,
}

public enum EHeroRank : byte
{
    Normal = 1,
    Good,
    Nonpareil,
    God,
    Legend,
    TenSei,
    /// <summary>
    /// MAX is set to 6, equal to TenSei rather than one past it. It therefore names a real rank,
    /// and ToString on 6 may give either name.
    /// </summary>
    MAX = 6,
}

public enum EHintFrom : byte
{
    None = 0,
    Bag,
    Gear,
    Gem,
    OtherPlayer,
    Auction,
    Wardrobe,
}

/// <summary>
/// Each member is a single bit, 1 &lt;&lt; 0 to 1 &lt;&lt; 17, so several can be combined with |
/// and tested with &amp;; for example Sell | Equip = 1 | 32 = 33. Without a Flags attribute,
/// ToString on such a combination prints the number.
/// </summary>
public enum EHintFunc : uint
{
    None = 0,
    Sell = 1 << 0,
    Auction = 1 << 1,
    Evolution = 1 << 2,
    Identify = 1 << 3,
    UseItem = 1 << 4,
    Equip = 1 << 5,
    GemLevelUp = 1 << 6,
    OffEquip = 1 << 7,
    EquipGem = 1 << 8,
    OffGem = 1 << 9,
    MakeSuit = 1 << 10,
    MailItem = 1 << 11,
    LuckyBagView = 1 << 12,
    ToUse = 1 << 13,
    TryOn = 1 << 14,
    MoveToCashPlace = 1 << 15,
    ReMoveTryOn = 1 << 16,
    GemDismantle = 1 << 17,
}

public enum EIdleKind : byte
{
    Normal = 1,
    Battle,
}

/// <summary>
/// Values run 1 to 5 one by one rather than one bit each, so OR-ing two gives another member: Dodge
/// | Block = 1 | 2 = 3 = Defence.
/// </summary>
public enum EIgnoreFlag : int
{
    Dodge = 1,
    Block,
    Defence,
    DamageRedu,
    NoCrit,
}

public enum EImmuneFlag : int
{
    None = 0,
    ExternalAttack,
    InternalAttack,
    Dizzy,
    KnockBack,
    Suction,
    Taunt,
    InterInjury,
    Weak,
    Crazy,
    Imprison,
    Vampire,
    CounterDamage,
    HpRateDamage,
    /// <summary>
    /// Members run 0 to 13, and MAX is set to 16, so 14 and 15 have no name.
    /// </summary>
    MAX = 16,
}

public enum EInTeamState : int
{
    Waiting = 0,
    Fighting,
    Dead,
    /// <summary>
    /// UnFight shares 0 with Waiting.
    /// </summary>
    UnFight = Waiting,
}

public enum EIndianaPlayMode : int
{
    Play_Once = 1,
    Play_Ten_Times = 10,
}

public enum EInnCostom : byte
{
    None = 0,
    HotSpring,
    Wine,
    FamousStateOne,
    Money,
    FamousStateTwo,
    Eat,
    FamousStateThree,
}

public enum EInterFaceKind : byte
{
    None = 0,
    UIBag,
    /// <summary>
    /// UIActivity_Limit jumps to 3, so 2 has no name, and UIMission onward run from 4 up to
    /// UIGuildChallengeSchedule at 41.
    /// </summary>
    UIActivity_Limit = 3,
    UIMission,
    UIMysteryScroll,
    UIPuzzle,
    UIMall,
    UIGashapon,
    City,
    UIWelfare,
    UISociety,
    UIWorldMap,
    UIMyRoles_Wash,
    UITransport,
    UIArena_Hall,
    UIMyRoles_Gem,
    Town,
    UIRoleMoreInfo,
    UIRecord,
    UIActivity_Game,
    UIActivity_Melee,
    TenShaDanRoleAtk,
    UIEnchanting,
    DirectPurchaseWarriorFeatures,
    ZhenwuTrial,
    BloodyOctagon,
    UIRealTimePVP,
    UITenshaDan,
    UIMyRoles_List,
    UIFeats,
    UIFriends,
    UICheckBox,
    UIWelfare_Surprise,
    UIDeposit,
    UILeaderboard,
    UIRoleMoreInfo_Equipment,
    UISpread,
    UIMAP,
    UISale,
    UILoginAward,
    UIGuildChallengeSchedule,
    Multiplayer = City,
    /// <summary>
    /// Activity continues from Multiplayer, an alias of City (9), so it is 10, the same value as
    /// UIWelfare.
    /// </summary>
    Activity,
    商店英雄 = DirectPurchaseWarriorFeatures,
}

public enum EKILLALL : int
{
    None = 0,
    Kill,
}

public enum ELinkUIName : byte
{
    None = 0,
    UIPuzzle,
}

public enum ELoadState : int
{
    New = 0,
    Loading,
    Ok,
}

public enum ELoadType : int
{
    Resource = 0,
    Asset,
}

public enum ELoginType : byte
{
    First = 1,
    ChangeAccount,
}

public enum ELoginreward : byte
{
    None = 0,
    DailyLogin,
    ContinueLogin,
    Online,
    Activity,
}

public enum ELuckyBag : byte
{
    DrawOne = 0,
    GetAll,
    Stage,
}

public enum EMain_InterfaceStatusType : int
{
    None = 0,
    /// <summary>
    /// ShowArrow starts at 5 and the rest follow as 6 to 8, so 1 to 4 have no name.
    /// </summary>
    ShowArrow = 5,
    HideArrow,
    ShowTaiChi,
    HideTaiChi,
}

public enum EMallCostType : byte
{
    GoldLeaf = 1,
    GameCoin,
    GuildMoney,
    PVPMoney,
    BloodWar,
    TaiChi,
}

public enum EMallEventType : int
{
    FirstPay = 1,
    TotalPay,
    TotalSpend,
    DailyPay,
    DailySpend,
    MoneyTree,
    Growup,
    GrowupEX,
    OnLineReward,
    PeopleWelfare,
    GetPhysical,
    SevenDay,
    /// <summary>
    /// Events start at 1, so Max is 13 against twelve events. An array indexed by value needs 13
    /// slots.
    /// </summary>
    Max,
}

public enum EMallEvent_SetActive : int
{
    NotRight = 0,
    OnStart,
    End,
}

public enum EMallLimitType : byte
{
    NoUse = 0,
    Daily,
    Life,
    Secret,
    VIP,
    PVP,
    BloodWar,
    Expedition,
}

public enum EMallType : int
{
    Cash = 1,
    Gold,
    Secret,
    Society,
    PVP,
    BattleAchievement,
    Expedition,
}

public enum EModelCombine : byte
{
    None = 0,
    Combine,
    Complete,
}

public enum EModelKind : int
{
    Hero = 0,
    Npc,
    /// <summary>
    /// Player is another name for Hero (0), and NPC for Npc (1).
    /// </summary>
    Player = Hero,
    NPC = Npc,
}

public enum EModelMotionKind : int
{
    Run = 0,
    Idle,
    Walk,
    Show,
    Drink,
    Attack,
    Pose,
    Indiana,
    RookieGuide,
}

public enum EModelUseKind : byte
{
    None = 0,
    User3D,
    User2D,
    UserAnimation,
}

public enum EMovementDirection : int
{
    Horizontal = 0,
    Vertical,
}
