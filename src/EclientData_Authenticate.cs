/// <summary>
/// Role.appAuthenticateSwitch 的旗標位置
/// </summary>
public enum EclientData_Authenticate : byte
{
	Pay = 0,
}
