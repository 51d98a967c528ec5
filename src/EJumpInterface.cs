/// <summary>
/// Where the merge screen's item sources lead: the EUILink codes that UILink.OpenUI takes as a byte.
/// </summary>
public static class EJumpInterface
{
	/// <summary>
	/// Each code equals the EMenu member in the same position; for example, Deposit and Pay both
	/// open UIDeposit.
	/// </summary>
	public const byte PSStart = (byte)EUILink.UIActivity_ui;
	public const byte Love15Gift = (byte)EUILink.UIWelfare;
	public const byte HeroDvasp = (byte)EUILink.UIGashapon;
	public const byte Deposit = (byte)EUILink.UIDeposit;
	public const byte DailyQuests = (byte)EUILink.UIMission;
	public const byte VipStart = (byte)EUILink.UIGashapon_VipBox;
	public const byte LegedStart = (byte)EUILink.UIGashapon_HeroBox;
	public const byte Card = (byte)EUILink.UISystem;
	public const byte Achievement = (byte)EUILink.Achievement;
	public const byte Pick = (byte)EUILink.UIIndiana;
	public const byte DailyEvent = (byte)EUILink.UILoginAward;
	/// <summary>
	/// Crusade and Expedition (the last) share EUILink.Expedition, so one switch can't have both as
	/// case labels.
	/// </summary>
	public const byte Crusade = (byte)EUILink.Expedition;
	public const byte Trial = (byte)EUILink.Trial;
	/// <summary>
	/// PVP_Start opens EUILink.arena, the same target as EMenu.Compete.
	/// </summary>
	public const byte PVP_Start = (byte)EUILink.arena;
	public const byte BattleAchievement = (byte)EUILink.BattleAchievement;
	public const byte Expedition = (byte)EUILink.Expedition;
}
