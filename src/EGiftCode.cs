/// <summary>
/// Kinds of gift code sent to the server.
/// </summary>
public enum EGiftCode : byte
{
	Title,
	RewardBox
}
