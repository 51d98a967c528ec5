/// <summary>
/// Currency kinds of the UI sale table, in ECurrency's numbering: Cash is 1 and AllCash the
/// virtual cash, 4.
/// </summary>
public enum EMoneyType : byte
{
	Cash = 1,
	AllCash = 4
}
