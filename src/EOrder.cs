/// <summary>
/// 子協定 (與 EPacketHead 的主協定一起送出)
/// </summary>
public static class EOrder
{
	/// <summary>1-1 登入</summary>
	public const byte Login = 1;
	/// <summary>2-100 平台資訊</summary>
	public const byte PlatformInfo = 100;
	/// <summary>4-0 城鎮廣場的角色</summary>
	public const byte CitySquareGetReq = 0;
	/// <summary>20-60 活動資訊</summary>
	public const byte ActivityCountGetReq = 60;
}
