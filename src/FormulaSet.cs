/// <summary>
/// Formula ids of the sophisticate costs; ItemID_Item (271) gives the wash stones needed, as in
/// Function.
/// </summary>
public enum FormulaSet : ushort
{
	ItemID_Item = 271,
	Money_Item,
	Cash_Item
}
