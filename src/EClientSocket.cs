/// <summary>
/// 混合驗證戰鬥的主協定
/// </summary>
public enum EClientSocket : byte
{
	MixedVerify = 16,
}
