/// <summary>
/// Two values: Once is zero and the default, All is one.
/// </summary>
public enum EReceiveType
{
	Once,
	All
}
