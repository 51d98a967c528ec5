/// <summary>
/// 信件 (主協定 30) 的子協定
/// </summary>
public enum ClientRequest : byte
{
	MailListInfo = 1,
}
