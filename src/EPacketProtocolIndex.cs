/// <summary>
/// 好友 (主協定 15) 的子協定
/// </summary>
public enum EPacketProtocolIndex : byte
{
	/// <summary>
	/// The numbers have gaps, and each must match the server's sub-protocol under main protocol 15.
	/// </summary>
	Friend_Apply = 2,
	Friend_Accept = 3,
	Friend_RemoveFriend = 4,
	Friend_ThisGuyEasyData = 7,
	Friend_Dany = 11,
	Friend_Blacklist = 16,
	Friend_RemoveBlack = 17,
	Friend_GetPlayerDetailInfo = 33,
}
