/// <summary>
/// Where the item detail screen's item sources lead: each is the EUILink code that UILink opens.
/// </summary>
public enum EMenu : byte
{
	Guild = (byte)EUILink.UIActivity_ui,
	B_15GiftPack = (byte)EUILink.UIWelfare,
	GameZone = (byte)EUILink.UIGashapon,
	Pay = (byte)EUILink.UIDeposit,
	DailyTask = (byte)EUILink.UIMission,
	VIP_Bag = (byte)EUILink.UIGashapon_VipBox,
	ChristmasBag = (byte)EUILink.UIGashapon_HeroBox,
	SerialNum = (byte)EUILink.UISystem,
	Achievement = (byte)EUILink.Achievement,
	Snatch = (byte)EUILink.UIIndiana,
	DailyLogin = (byte)EUILink.UILoginAward,
	Crusade = (byte)EUILink.Expedition,
	Trial = (byte)EUILink.Trial,
	Compete = (byte)EUILink.arena,
	Confer = (byte)EUILink.BattleAchievement,
	Expedition = (byte)EUILink.Expedition,
}
