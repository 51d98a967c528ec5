/// <summary>
/// 儲值幣別, 與 IAGoldData.currency 的編號相同 (GetPayKind: 1 台幣, 2 美金, 3 港幣)
/// </summary>
public enum Currency : byte
{
	TWD = 1,
	USD,
	HKD,
}
