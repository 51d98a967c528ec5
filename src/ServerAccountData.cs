/// <summary>
/// 伺服器回傳的帳號在某一伺服器上的角色 (封包欄位依宣告順序)
/// </summary>
public class ServerAccountData
{
	public ushort Id;

	public ushort level;

	public string Name = string.Empty;
}
