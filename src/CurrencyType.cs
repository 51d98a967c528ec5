/// <summary>
/// Deposit currencies, numbered as IAGoldData.GetPayKind maps them.
/// </summary>
public enum CurrencyType : byte
{
	NTD = 1,
	USD = 2,
	HKD = 3
}
