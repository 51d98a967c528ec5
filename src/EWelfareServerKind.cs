/// <summary>
/// 伺服器開啟的福利種類 (MallEventData.MainKind)
/// </summary>
public enum EWelfareServerKind : byte
{
	DailyPay = 2,
	DailySpend = 3,
	TotalPay = 4,
	TotalSpend = 5,
}
