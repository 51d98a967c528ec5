/*
 * A hero's saved record, whose arrays have fixed lengths set by myatt. WeaponType reads the
 * HeroData row keyed by npcId cut to a byte, and gives default(EWeapon) when no row matches.
 */
using System;

/// <summary>俠客存檔資料(封包欄位依宣告順序)</summary>
public struct WarriorSaveData
{
	public ushort npcId;

	public ushort level;

	public uint exp;

	public byte star;

	[myatt(8)]
	public uint[] trainningValue;

	public byte trainningTimes;

	[myatt(7)]
	public ushort[] skillLv;

	public uint Fighting;

	[myatt(15)]
	public byte[] PillsUsed;

	public EWeapon WeaponType
	{
		get
		{
			HeroData hero;
			return Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)npcId, out hero) ? hero.Weapon : default(EWeapon);
		}
	}

	/// <summary>領隊能力說明文字</summary>
	public string GetCaptainEffectDescription()
	{
		return Singleton<Warrior>.Inst.GETLeaderADD(npcId);
	}
}
