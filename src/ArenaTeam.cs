/// <summary>
/// One arena team entry: player identity, rank, best power and its WarriorSaveData array.
/// </summary>
public struct ArenaTeam
{
	public bool IsFate;
	public uint UserID;
	public string UserName;
	public ushort UserPicture;
	public byte UserPictureBase;
	public ushort UserLV;
	public uint BestPower;
	public ushort Rank;
	public WarriorSaveData[] warrior;
}
