/// <summary>
/// Values one to six: Extend, Chain, RemoveDebuff, RemoveDOT, RemoveAddAttrBuff, HalfDamage.
/// </summary>
public enum ESpecFlag
{
  Extend = 1,
  Chain,
  RemoveDebuff,
  RemoveDOT,
  RemoveAddAttrBuff,
  HalfDamage
}
