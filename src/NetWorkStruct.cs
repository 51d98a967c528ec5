/// <summary>
/// Holds enums for chat, login steps, movement, battle AI, purchases, messages, button cooldowns
/// and guild actions, plus INPCInterface, whose single read-write member NpcID lets an implementer
/// expose and change an NPC id. Most enums count up from their first value, while several are
/// explicit and sparse, so only the listed numbers have names. EChatTypr starts at 1, leaving 0
/// unnamed. Where a member is an alias, as OK is of Start, both names stand for one value and
/// compare equal.
/// </summary>
public enum EChatTypr : byte
{
    MsgType = 1,
    VoiceType,
}
public enum EChannel : byte
{
    System = 0,
    World,
    Whisper,
    Team,
    Guild,
    Max
}
#region Login
public enum ELogin : byte
{
    ServerList = 0,
    Rigister,
    Login,
    Reconnect,
    /// <summary>
    /// None sits between Reconnect (3) and Update (5) with value 4, so it is not the default;
    /// ServerList is 0.
    /// </summary>
    None,
    Update,
}

public enum EGetHero : byte
{
    None = 0,      
    Intact,        
    Scrap,         
}
#endregion

#region Scene Map
public enum EMoveSender : byte
{
    None = 0,    //注:e6e34eccb9
    Player,       //注:5b5b3c81ae
    AI,           //注:e62a849553
    Server        //注:9983621dc4
}

public enum EMoveType : int
{
    Walk = 0,     //注:867bc18653
    Teleport,     //注:8d954b6abe
    Attack,       //注:615ba3b653
    BeAttack,     //注:427a366f9d
    Force,        //注:cb8723bd2d
    Rush,         //注:937f34455d
    ForceWalk,    //注:d82c2929d6
}

public enum EApproach : byte
{
    Immediately = 0,
    Fade,
    Stand,
    UpJump,
    BackJump,
}

public enum EInterlude : byte
{
    FlyIn = 0,
    FlyOut,
    BossIn,
}

public enum EAttachKind : byte
{
    Non = 0,
    Lucky,
    Common,
    Hero,
    AddCash = 10,
}
#endregion

#region Battle
public enum EAIActionKind : byte
{
    CastRoleSkill = 0,       //注:89ca38beba
    /// <summary>
    /// Values are explicit and sparse (0, 5, 11, 12, 14), so a cast from any other byte gives a
    /// value with no name.
    /// </summary>
    FallBack = 5,            //注:da8a04b36e
    FocusEnemy = 11,         //注:2a3cf16b03
    Cover = 12,              //注:2f6b5d9151
    TalkTough = 14,          //注:c238b4ee0c
}

public enum EAIFocusKind : int
{
    Npc_NpcId = 1,
    Hero_Spec = 2,
}

/// <summary>
/// Values are explicit and sparse, from 0 to 23.
/// </summary>
public enum EAIConditionKind : byte
{
    None = 0,
    FirstAction = 1,
    ManyEnemy = 3,
    HPRate_Self = 5,
    HPRate_Friend = 6,
    Status_Self = 8,
    Statis_Friend = 9,
    HasFeatureHero = 22,
    NearGeneral = 23,        //注:31a736ee18
}
public enum EUpdateCase : int
{
    AllChange = 0,//注:b3ccf11936
    HPChange,//注:53bb5a6110
    RageChange,//注:996dfa9756
    StatusChange,//注:536b54656f
}

#endregion

#region Finance
public enum EBuyType : byte
{
    Point = 1,
    Month
}
#endregion

#region Document
public enum EHeroUpgradeType : int
{
    /// <summary>
    /// Both values are explicit ints, 279 and 280; 0 has no name.
    /// </summary>
    Upgrade = 279,
    Invite = 280
}

#endregion

#region Map
public interface INPCInterface
{
    ushort NpcID { get; set; }
}
#endregion

#region Message
public enum ELetterType : byte
{
    System = 0,
    Auction,
    Heroes,
}
public enum EDeleteCause : int
{
    Dead = 0,
    NPCStageFlag,
    Disappear,
}
public enum EDeadKind : byte
{
    Normal = 0,
    Roll,
}
#endregion

#region Time
public enum EBtnCDType : int
{
    Ready = 0,
    Start,
    Running,
    StopPartical,
    FriendExsit,
    OK = Start,     // the cooldown overlay is empty: the skill can be used
}

#endregion

#region Guild
public enum EBtnType : int
{
    Voice = 0,     //手机中的"喇叭"注:ece8b3b42f
    Best,          //推荐 注:525fa294b0
    Search,        //查找 注:c21ce97e33
    Black,         //黑名单注:738e0013cf
    Friend,        //好友列表注:d12c3340e1
    KickOut,       //踢人 注:9c770ded9f
    GiveWayTo,     //让位 注:3283ce661c
    Appoint,       //任命 注:f3d54dfb2f
    Demote,       //罢免 注:2cfa1ad039
    ApplyGuild,   //申请加入帮派 注:e773819e3d
}

public enum EGuildRewardConditionKind : byte
{
    None = 0,
    Level,            //HQLevelGroup 注:34b8d4fa17
    SelfLocation,     //自己阵位 注:8a66189f44
    UiSell,           //UI变卖 注:8fe1c06684
}
#endregion
