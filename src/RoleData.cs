/*
 * Holds the player's role values; derived properties compute experience progress, creation date
 * and total cash.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR

using System;

public class RoleData
{
	public uint exp;

	public ushort level;

	public uint money;

	public uint DepositCash;

	public uint HandselCash;

	public byte vip;

	public ushort physical;

	public ushort physicalLimit;

	public ushort physicalRestoreTime;

	public uint prestige;

	public double createOADate;

	public uint activitySavePoint;

	public uint activitySpendPoint;

	public bool firstSavePoint;

	public byte dailyAwardFlag;

	public string giftCode = string.Empty;

	public ushort dailyLoginDays;

	public byte continueLoginDays;

	public uint totalDepositCash;

	public byte[] savePoiteGetRewardCount = new byte[10];

	public byte iconID;

	public byte frameID;

	public ushort energy;

	public ushort energyLimit;

	public ushort energyRestoreTime;

	public uint m_GuildMoney;

	public uint m_GuildReputation;


	public byte m_MoneyTreeStage;

	public uint m_MoneyTreeAmount;

	public uint m_Arenacoin;

	public uint m_Arrow;

	public uint m_GuildId;

	public uint m_TaiChi;

	/// <summary>
	/// Reads the experience required for level+1 from lvData, and gives 0 at a level with no next
	/// entry. At level 10, with 500 required for level 11, it gives 500.
	/// </summary>
	public uint maxExp
	{
		get
		{
			return Singleton<Data>.Inst.lvData.ContainsKey((ushort)((int)this.level + 1)) ? Singleton<Data>.Inst.lvData[(ushort)((int)this.level + 1)].m_RequireExp : 0u;
		}
	}

	/// <summary>
	/// With exp 250 and maxExp 500 this is 0.5. When maxExp is 0, as at the top level, it returns
	/// 1, so a bar shows full and no division by zero happens.
	/// </summary>
	public float expRate
	{
		get
		{
			return (this.maxExp != 0u) ? ((float)this.exp / (float)this.maxExp) : 1f;
		}
	}

	public DateTime createDateTime
	{
		get
		{
			// createOADate is an OLE Automation date, the day-count value that DateTime.FromOADate
			// expects.
			return DateTime.FromOADate(this.createOADate);
		}
	}

	public uint cash
	{
		get
		{
			// Sums DepositCash and HandselCash as uint.
			return this.DepositCash + this.HandselCash;
		}
	}
}
