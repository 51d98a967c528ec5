/*
 * Table holding one SArenaReward. The constructor and Clear both run Init on it, and
 * SetArenaReward overwrites only IconId, FlagId, GetSilver and GetGold.
 */
using UnityEngine;


public class CArenaDataPoolTable : CDataPoolTable 
{
	SArenaReward		m_ArenaReward;

	public CArenaDataPoolTable()
	{
		Init();
	}
	
	public void Init()
	{
		m_ArenaReward.Init();
	}

	public void SetArenaReward(SArenaReward arenaReward)
	{
		m_ArenaReward.IconId = arenaReward.IconId;
		m_ArenaReward.FlagId = arenaReward.FlagId;
		m_ArenaReward.GetSilver = arenaReward.GetSilver;
		m_ArenaReward.GetGold = arenaReward.GetGold;
	}

	public SArenaReward GetArenaReward()
	{
		return m_ArenaReward;
	}
	
	public void Clear()
	{
		Init();
	}
}
