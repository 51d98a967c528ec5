/// <summary>
/// Single recommendations run from Girl at one to Support at seventeen, which SingleMax aliases;
/// StFWD is thirty-one, and Sjo and GroupMax are thirty-two.
/// </summary>
public enum ETeamRecommend : byte
{
  Non,
  // single
  Girl,
  Boy,
  External,
  Internal,
  Sword,
  PoleWeapon,
  HeavyWeapon,
  Fist,
  ShingTianMen,
  FengYunGu,
  WuJiYiGung,
  DuLungJiau,
  ShiuanJianMen,
  Other,
  Defend,
  Attack,
  Support,
  SingleMax = Support,
  StFWD = SingleMax + 14,
  Sjo,
  GroupMax = Sjo
}
