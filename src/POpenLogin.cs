/// <summary>
/// 主協定 1 的子協定: 登出
/// </summary>
public enum POpenLogin : byte
{
	Request = 12,
}
