/// <summary>
/// POWER_MSG (主協定 6) 的子協定
/// </summary>
public enum PowerMessageID : byte
{
	ITEM_ENCHANTING = 70,
}
