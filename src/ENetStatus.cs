/// <summary>
/// Byte-backed network status values, from None at zero to Error at six.
/// </summary>
public enum ENetStatus : byte
{
	None,
	Connecting,
	Connected,
	CanLogin,
	Disconnecting,
	Disconnected,
	Error
}
