/*
 * Plain guild fields, plus a creation time built from separate byte parts.
 */
using System;

/// <summary>公會列表中的一個公會</summary>
public class ServerGuildData
{
	public uint GuildID;

	public string GuildName = string.Empty;

	public ushort GuildLv;

	public string BossName = string.Empty;

	public byte MemberNum;

	public uint Prestige;

	/// <summary>建立時間, 年份自2000起算</summary>
	public byte Year;

	public byte Mon;

	public byte Day;

	public byte Hour;

	public byte Min;

	public byte Sec;

	public string ShortInfo = string.Empty;

	public DateTime CreatTime
	{
		get
		{
			// An invalid month or day gives MinValue: year 15, month 2, day 29 fails because
			// February 2015 has 28 days. Hours, minutes and seconds wrap instead.
			if (Mon < 1 || Mon > 12 || Day < 1 || Day > DateTime.DaysInMonth(2000 + Year, Mon))
				return DateTime.MinValue;
			return new DateTime(2000 + Year, Mon, Day, Hour % 24, Min % 60, Sec % 60);
		}
	}
}
