/// <summary>
/// Byte kinds from Normal at one to PierceDefence at eight; zero is unnamed.
/// </summary>
public enum ESkillKind : byte
{
    Normal = 1,
    RemoveAddAttrBuff,
    Charge,
    Whirlwind,
    RemoveDebuff,
    RemoveDOT,
    FlashHit,
    PierceDefence
}
