/// <summary>
/// 福利 (主協定 20) 的子協定
/// </summary>
public enum EWelfare : byte
{
	SevenDayDataRequest = 80,
	SevenDayGetReward = 81,
}
