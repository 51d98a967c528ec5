/// <summary>
/// 抽卡表 Reveal 欄: 是否公告
/// </summary>
public enum EGashaponReveal : byte
{
	Show = 1,
}
