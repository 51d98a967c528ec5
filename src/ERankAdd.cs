/// <summary>
/// Two byte values: None at zero and BoosDeadShow at one.
/// </summary>
public enum ERankAdd : byte
{
	None,
	BoosDeadShow
}
