/// <summary>
/// 星夜幻境 (主協定 35) 的子協定
/// </summary>
public enum ERGSale : byte
{
	GetReward = 1,
}
