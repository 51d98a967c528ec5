/// <summary>
/// Byte values run from Non at zero to Chat at five.
/// </summary>
public enum EOpeningUI : byte
{
	Non,
	Guild,
	Friend,
	Rank,
	DaDoo,
	Chat
}
