/// <summary>
/// 奪寶/尋寶的協定編號
/// </summary>
public class Protocol
{
	public enum Type : byte
	{
		/// <summary>
		/// These are protocol numbers on the wire and must match the server.
		/// </summary>
		Main = 6,
	}

	public enum ToMain : byte
	{
		IndianaHuntStart = 51,		//搶奪
		IndianaHuntRequest = 53,	//要求戰鬥頁資料
		IndianaFindRequest = 56,	//要求尋寶選好友頁資料
		IndianaFindStart = 57,		//尋寶
	}
}
