/// <summary>
/// Purchase and action codes whose implicit members count up from a few explicit anchors; sixteen
/// and forty are unused. SaleLv26 through SaleLv12 take 63 to 66 although declared after
/// BloodyOctagon_MoraleLifeOff at 72, and Revive_EActivity_37 through RefreshExpeditionShop fill 68
/// to 71, so declaration order is not numeric order. SophisticatedItem aliases
/// EquipmentSophisticated1 at 27, SophisticatedCash aliases EquipmentSophisticated2 at 43. Because
/// each implicit value follows the previous member, moving or inserting a line can make it equal an
/// existing code.
/// </summary>
public enum EUISell
{
	None,
	BuyPhysical,
	BuySilver,
	BuyEnergy,
	BuyBagSpace,
	BuyQuickItem,
	BuyChallengCount,
	AC_ChallengCount,
	AC_ResetCount,
	AC_QuickFinish,
	BWL_ChallengCount,
	BWL_ResetCount,
	BWL_QuickFinish,
	WolrdChat,
	BuyAlchemy,
	ResetMysteryScroll,
	RefreshSecretShop = 17,
	IndianaProtectTime,
	IndianaCombineTime,
	CreatGuild,
	GiveOtherMoneyHeroFresh,
	GiveOtherMoneyMartialMaster,
	GiveOtherMoneyMartialTeacher,
	GiveOtherMoneyMartialOldBrother,
	GiveOtherMoneyMartialYoungBrother,
	BuyMasterTeachMe,
	EquipmentSophisticated1,
	BuyMissionReset,
	AC_PinJiu,
	AC_Steel,
	GashaponVip,
	GashaponVip10,
	GashaponVipAdjunct,
	GashaponHero,
	GashaponHero10,
	GashaponHeroAdjunct,
	GashaponTael,
	GashaponTael10,
	GashaponTaelAdjunct,
	BuildByMoney = 41,
	BuildByCash,
	EquipmentSophisticated2,
	ArenaSilverReset,
	ArenaKind3ResetTimes,
	ArenaResetCDTime,
	ClickAddOne,
	ArenaMallReset,
	ArenaKind6ResetTimes,
	ArenaKind9ResetTimes,
	GuildChallengeResurrection,
	GuildChallengeAttackBuff,
	GuildChallengeDefenseBuff,
	AC_EyeSight,
	BuyWarrior,
	MonthCard,
	LifeCard,
	GrowingFund,
	GrowingFundEX,
	BloodyOctagon_ClearFightCD = 60,
	BloodyOctagon_GoldenAttack,
	BloodyOctagon_SilverAttack,
	BloodyOctagon_RefreshBAShop = 67,
	BloodyOctagon_MoraleLifeOff = 72,
	SaleLv26 = 63,
	SaleLv34,
	SaleLv42,
	SaleLv12,
	Revive_EActivity_37 = 68,
	Revive_EActivity_38,
	Revive_EActivity_39,
	RefreshExpeditionShop,
	SophisticatedItem = EquipmentSophisticated1,
	SophisticatedCash = EquipmentSophisticated2,
}
