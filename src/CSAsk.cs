/// <summary>
/// 裝備洗練 (主協定 6) 的子協定: 取消洗練
/// </summary>
public enum CSAsk : byte
{
	SophisticatedSucces = 65,
}
