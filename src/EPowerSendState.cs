/// <summary>
/// Only two values: Not aliases NotSend at zero, Should aliases SendEnd at one.
/// </summary>
public enum EPowerSendState : byte
{
	NotSend,
	SendEnd,
	Not = NotSend,
	Should = SendEnd
}
