/// <summary>
/// 主協定 2 的子協定: 領取 VIP 福利, 查詢儲值資訊
/// </summary>
public static class SubCmdIDC
{
	public const byte CsBuyVipGift = 41;
	public const byte QueryPrePaidInfo = 45;
}
