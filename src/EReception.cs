/// <summary>
/// 武林長征回應的結果碼
/// </summary>
public enum EReception : byte
{
	Success = 1,
}
