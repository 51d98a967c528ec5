/// <summary>
/// 綁定帳號的種類 (回應 Protocol_002_008 的 moduleId)
/// </summary>
public enum EAccountMarker : byte
{
	Facebook = 1,
}
