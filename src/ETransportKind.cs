/// <summary>
/// Byte values Guild one and SingleTransport two; zero names no member.
/// </summary>
public enum ETransportKind : byte
{
	Guild = 1,
	SingleTransport
}
