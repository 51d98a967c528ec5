/// <summary>
/// 福利 (主協定 9) 的子協定; 領獎為 WelfareTag + 活動主類 (EMallEventType.FirstPay ~ DailySpend = 1 ~ 5)
/// </summary>
public enum WelfareCommand : int
{
	GetPhysical = 50,
	WelfareTag = 50,
	GetFirstPay = 51,
}
