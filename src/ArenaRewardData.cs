using UnityEngine;
using LuaInterface;

/// <summary>
/// Wraps one arena reward record filled from a Lua table.
/// </summary>
public class ArenaRewardData : LuaNameData
{
	// One row of the PVP reward table: ranks RankOn to RankDown of mode ArenaMode get these
	// counts.
	public ushort ID;
	public byte ArenaMode;
	public ushort RankOn;
	public ushort RankDown;
	public uint SilverCount;
	public uint CashCount;
	public uint ArenaCoinCount;

	private SArenaReward _pInstance = new SArenaReward();
	public new void Init()
	{
		
	}

	public SArenaReward GetInstance()
	{
		return _pInstance;
	}

    public void LuaInit(LuaDataPool inLDP, string inFileName, string inTableName, uint initalCount)
    {
        base.LuaInit(inLDP, inFileName, inTableName, initalCount);
        // The base load must run first so m_rTable is populated before the fields are copied from
        // it.
        CDataPoolLuaInst.StringFillBase<SArenaReward>(_pInstance, m_rTable);
    }
}
