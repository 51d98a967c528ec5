/// <summary>
/// 旗標 (主協定 3) 的子協定: 新手教學完成
/// </summary>
public enum FlagProtocol : byte
{
	NewBieGuide = 10,
}
