/// <summary>
/// Byte filters from None at zero through OtherHero at thirteen, consecutive.
/// </summary>
public enum ETradeSearchType : byte
{
	None,
	HeavyWeapon,
	Sword,
	PoleWeapon,
	Fist,
	AttackType,
	DefendType,
	SupportType,
	ShingTianMen,
	FengYunGu,
	WuJiYiGung,
	DuLungJiau,
	ShiuanJianMen,
	OtherHero
}
