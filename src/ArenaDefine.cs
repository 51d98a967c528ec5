/*
 * Arena record layouts: a hero list (SArenaHeroInfo holding SArenaHeroData entries), player rows,
 * and an enemy list built from those rows. CArenaDataSystem is a static holder whose one static
 * field keeps the current enemy list.
 */
using System;
using UnityEngine;

public struct SArenaHeroInfo
{
	public Byte m_HeroCount;
	
	public SArenaHeroData[] m_HeroInfo; 
};

public struct SArenaHeroData
{
	public WarriorSaveData m_HeroData;
	public WarriorSaveBagData m_HeroEquipage;
	public bool m_IsFate;//是否有缘分
};

public struct SArenaPlayerData
{
	public Byte m_TeamKind;
	public UInt16 m_Rank;	
	public UInt32 m_TotalFire;			
	public string m_PlayerName;			//玩家名字
	public UInt16 m_NpcId;
	public UInt16 m_NPCRoleHeadId;		//头像Id
	public Byte m_RoleHeadId;		//头像Id
	public UInt16 m_RoleLv;		//等级
	public UInt32 m_RoleID;			//玩家ID
};

public struct SArenaEnemyData
{
	public Byte m_EnemyCount;			
	public SArenaPlayerData[] m_EnemyInfo;			
};


public static class CArenaDataSystem
{
	public static SArenaEnemyData m_EnemyInfo;
}

public static class CArenaDefine
{
	
}
