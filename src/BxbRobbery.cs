/// <summary>
/// 押鏢 (主協定 18) 的子協定
/// </summary>
public enum BxbRobbery : byte
{
	ReqRefreash = 10,
}
