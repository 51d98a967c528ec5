/// <summary>
/// Byte hint kinds from None at zero through WarriorEquip at four.
/// </summary>
public enum EPropsHintType : byte
{
	None,
	Equip,
	Item,
	LuckyBag,
	WarriorEquip
}
