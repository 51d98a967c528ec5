/// <summary>
/// 星夜幻境領獎 (35-1) 的結果碼
/// </summary>
public enum ESaleResult : byte
{
	Disable = 0,
	Success = 1,
	BagFull = 2,
	Outdate = 3,
}
