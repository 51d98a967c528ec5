/// <summary>
/// 福利 (主協定 9) 的子協定: 領取福利
/// </summary>
public enum ToGW : byte
{
	WelfareReq = 56,
}
