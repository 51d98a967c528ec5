/// <summary>
/// 活動 (主協定 22) 的子協定: 報名拼酒
/// </summary>
public enum EPackage : byte
{
	ActivityEnrollBeerContest = 17,
}
