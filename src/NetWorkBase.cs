/// <summary>
/// Numbering starts at 1, so 0 names no hit flag; Destiny is 5.
/// </summary>
public enum EHitFlag : int
{
    Dodge = 1,   //闪避 注:4e435c29d1
    Critical,    //暴击 注:d94bc731ff
    Block,       //格挡 注:28dbabfa9f
    Resist,      //抵抗 注: 26ba52fce8
    Destiny,     //命运免死 注:c1b20e05ea
}
public enum EAttackOrigin : int
{
    Active = 0,   //主动攻击，包含武技 注:26e72fb0f1
    Trigger,      //被动触发 注:2dedb781f8
    Status,        //状态  注:77be24d9c6
    CounterDamage,//反伤 注:f886142897
    Normal = Active,
}

/// <summary>
/// MAX = 8 counts every damage type, including None.
/// </summary>
public enum EDamageType : byte
{
    None = 0,       //无伤害，无类型 注:806cc82eaa
    Normal,         //普通伤害，无属性 注:97bc23d665
    External,       //外伤的物理伤害 注:bfef9c9c97
    Internal,       //内伤的魔法伤害 注:c4d921da2e
    Status,         //状态伤害 注:0db5bf520b
    Heal,           //治疗 注:7979e55c86
    Direct,         //直接结果、直接伤害 注:88bfa738fc
    NowHpRate,		//当前生命值百分比
    MAX,
    外功 = External,
    內功 = Internal,
}
/// <summary>
/// Every Dec member is its Add member plus 100, e.g. DefAdd is 15 and DefDec is 115, up to
/// ExtraDamageReduRateDec at 132. Keep both lists in the same order, and all values fit the byte
/// range.
/// </summary>
public enum EAttributeEffect : byte
{
    None = 0,
    AllBaseAttrAdd,       //所有基础属性
    StrAdd,               //强
    DexAdd,               //敏
    VitAdd,               //体
    PulseAdd,             //脉
    PotAdd,               //潜
    HpRateAdd,            //生命
    HpAdd,                //生命值
    ExAtkAdd,             //外功攻击力
    ExAtkRateAdd,         //外功攻击力
    InAtkAdd,             //内功攻击力
    InAtkRateAdd,         //内功攻击力
    HitRateAdd,           //命中
    DodgeRateAdd,         //闪避
    DefAdd,               //防御
    CritRateAdd,          //暴击率
    CritMultiAdd,         //暴击伤害
    AntiCritAdd,          //暴防
    DamageReduRateAdd,    //伤害减免
    BlockRateAdd,         //格挡
    NormalAttackSpeedAdd,
    ExtraDamageAdd,
    ExtraDamageReduAdd,
    ExSkillHitRateAdd,
    InSkillHitRateAdd,
    GetMoreExDamage,
    GetMoreInDamage,
    GetMoreExtraDamage,
    GetMoreAllDamage,
    PVPDamageReduRateAdd,   //PVP伤害减免
    ExtraDamageRateAdd,
    ExtraDamageReduRateAdd,
    /// <summary>
    /// MAX_KIND = 33 lies one past the Add list only and does not cover the Dec members.
    /// </summary>
    MAX_KIND,

    AllBaseAttrDec = 101, //减少所有基础属性
    StrDec,
    DexDec,
    VitDec,
    PulseDec,
    PotDec,
    HpRateDec,
    HpDec,
    ExAtkDec,
    ExAtkRateDec,
    InAtkDec,
    InAtkRateDec,
    HitRateDec,
    DodgeRateDec,
    DefDec,
    CritRateDec,
    CritMultiDec,
    AntiCritDec,
    DamageReduRateDec,
    BlockRateDec,
    NormalAttackSpeedDec,
    ExtraDamageDec,
    ExtraDamageReduDec,
    ExSkillHitRateDec,
    InSkillHitRateDec,
    GetLessExDamage,
    GetLessInDamage,
    GetLessExtraDamage,
    GetLessAllDamage,
    PVPDamageReduRateDec,   //减少PVP伤害减免
    ExtraDamageRateDec,
    ExtraDamageReduRateDec,

    // Names FightFormula and FightUnit use for the slots above.
    Undefined = None,
    PrimaryBasicAttribute = AllBaseAttrAdd,
    MaxHPRate = HpRateAdd,
    MaxHP = HpAdd,
    ExternalAttack = ExAtkAdd,
    ExternalAttackRate = ExAtkRateAdd,
    InternalAttack = InAtkAdd,
    InternalAttackRate = InAtkRateAdd,
    HitRate = HitRateAdd,
    DodgeRate = DodgeRateAdd,
    Defense = DefAdd,
    CriticalRate = CritRateAdd,
    CriticalMultiple = CritMultiAdd,
    AntiCriticalRate = AntiCritAdd,
    DamageReductionRate = DamageReduRateAdd,
    BlockRate = BlockRateAdd,
    AttackSpeed = NormalAttackSpeedAdd,
    ExtraDamage = ExtraDamageAdd,
    ExtraDamageReduction = ExtraDamageReduAdd,
    ExtraDamageRate = ExtraDamageRateAdd,
    ExtraDamageReductionRate = ExtraDamageReduRateAdd,
    // The six slots CalcBattleAttribute copies into BattleAttrs 1..6 (EBattleAttribute order).
    HealRate = ExSkillHitRateAdd,
    ReboundRate = InSkillHitRateAdd,
    ManaDrain = GetMoreExDamage,
    ManaResistanceRate = GetMoreInDamage,
    AntiManaDrainRate = GetMoreExtraDamage,
    ThreatRate = GetMoreAllDamage,
    // A Special status keeps its EStatusSpecEffect in attributeAdd[0].kind.
    AttrAbsorb = (byte)EStatusSpecEffect.Absorb,
}

/// <summary>
/// MAX = 14 equals the number of advanced attributes.
/// </summary>
public enum EAdvAttribute : byte
{
    Health = 0,      //血量
    ExternalAttack,  //物理攻击力
    InternalAttack,  //法术攻击力
    Defense,         //防御力
    HitRate,         //命中率
    DodgeRate,       //闪避率
    CriticalRate,    //暴击率
    CriticalMultiple,//暴击倍数
    AntiCriticalRate,//破防率（抗暴）
    DamageReductionRate, //伤害减免率
    BlockRate,       //格挡率
    NormalAttackSpeed,   //基础攻击速度
    ExtraDamage,     //额外伤害
    ExtraDamageReduction,//额外伤害减免
    MAX,
    MaxHp = Health,
    AttackSpeed = NormalAttackSpeed,
}
/// <summary>
/// MAX = 5 equals the number of base attributes.
/// </summary>
public enum EBaseAttribute : byte
{
    Strength = 0,
    Dexterity,
    Vitality,
    Pulse,
    Potential,
    MAX,
}
public enum EBattleAttribute : int
{
    NormalAttack = 0,
    ExSkillHitRate,
    InSkillHitRate,
    GetExDamage,
    GetInDamage,
    GetExtraDamage,
    GetAllDamage,
    MAX,
}
