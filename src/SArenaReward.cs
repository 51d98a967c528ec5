/// <summary>
/// Arena reward values: icon, flag, silver and gold.
/// </summary>
public struct SArenaReward
{
	public ushort IconId;
	public ushort FlagId;
	public uint GetSilver;
	public uint GetGold;

	public void Init()
	{
		IconId = 0;
		FlagId = 0;
		GetSilver = 0;
		GetGold = 0;
	}
}
