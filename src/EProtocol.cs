/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum EProtocol : byte
{
	Login = 2,
	EactivityRealmPath = 10,
	Noitce = 40,
}
