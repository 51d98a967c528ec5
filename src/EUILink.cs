/// <summary>
/// Byte link targets, counting up from None at zero except where two explicit values skip a number:
/// UIBag is set to thirteen, leaving twelve unused, and UIRoleMoreInfo_Upgrade to fifty-four,
/// leaving fifty-three unused. Later members count on from these, so Max ends at sixty-nine and is
/// one past the highest value, not the member count. Inserting a member without an explicit value
/// shifts every later implicit value.
/// </summary>
public enum EUILink : byte
{
	None,
	UILoginAward,
  UIMain,
  UIDeposit,
  UISystem,
  UIWelfare_Surprise,
  UIWelfare_Surprise_flag,
  UIMyRoles,
  UIRoleMoreInfo,
  UIRoleMoreInfo_armor,
  UIRoleMoreInfo_fate,
  UIRoleMoreInfo_recruit,
  UIBag = 13,
  UISociety,
  UISociety_establish,
  UISociety_activity,
  UISociety_martialarts,
  UISociety_store,
  UISociety_war,
  UIActivity,
  UIActivity_normal,
  UIActivity_competition,
  UIActivity_ui,
  UIMission,
  UILeaderboard,
  UIIndiana,
  UIChat,
  UILetter,
  UIFriends,
  MartialartsCheats,
  Achievement,
  UIGashapon,
  UIPuzzle,
  UIStageInfo,
  UIMall,
  WorldMap,
  arena,
  arenastore,
  Auction,
  UIWelfare,
  UIBuy_interface_silver,
  UIBuy_interface_spirit,
  UIBuy_interface_flag,
  GOMost,
  UIActivity_Pinjiu,
  Memoirs,
  UIPuzzle_LevelSwitch1,
  UIPuzzle_LevelSwitch2,
  UIPuzzle_LevelSwitch3,
  UIGashapon_VipBox,
  UIGashapon_HeroBox,
  UIGashapon_TaelBox,
  UIRoleMoreInfo_Upgrade = 54,
  UIRoleMoreInfo_Skill,
  UIRoleMoreInfo_Alchemy,
  Gem,
  wash,
  Permanent,
  World,
  Stage,
  Enchanting,
  Escort,
  Expedition,
  Trial,
  ExpeditionStore,
  BattleAchievement,
  TimePVP,
  Max
}
