using System;

/// <summary>活動表的一列(欄位依表的順序)</summary>
public class ActivityData
{
	/// <summary>開放的星期: 第1位元為星期日, 依序到第7位元星期六</summary>
	public struct WeekFlag
	{
		public byte flag;

		public bool sunday { get { return flag.GetFlag(1); } }
		public bool monday { get { return flag.GetFlag(2); } }
		public bool tuesday { get { return flag.GetFlag(3); } }
		public bool wednesday { get { return flag.GetFlag(4); } }
		public bool thursday { get { return flag.GetFlag(5); } }
		public bool friday { get { return flag.GetFlag(6); } }
		public bool saturday { get { return flag.GetFlag(7); } }
	}

	public byte Id;

	public uint name;

	public byte available;

	public EActivityTag activityKind;

	public string PicID = string.Empty;

	public uint ShowInfo;

	/// <summary>活動說明的字串ID</summary>
	public uint descriptionText;

	/// <summary>伺服器的活動次數區塊中此活動的位置, 從1起算</summary>
	public byte SaveIndex;

	public ushort requireLv;

	public byte timesLimit;

	public ushort UiSellId;

	/// <summary>開服後第幾天開始、持續幾天; 0 表示不限</summary>
	public ushort startDays;

	public ushort durationDays;

	/// <summary>年份自2000起算; 0 表示不限</summary>
	public byte startYear;

	public byte startMonth;

	public byte startDay;

	public byte startHour;

	public byte startMinute;

	public byte endYear;

	public byte endMonth;

	public byte endDay;

	/// <summary>結束時分皆為0表示到24:00</summary>
	public byte endHour;

	public byte endMinute;

	public WeekFlag weekFlag;

	/// <summary>參加所需的消耗</summary>
	public RewardData ActivityNeed;

	[myatt(4)]
	public RewardData[] rewards;

	/// <summary>依活動而定的參數 (素材活動讀到 [4]: 推薦部隊)</summary>
	[myatt(5)]
	public ushort[] parameter;

	/// <summary>
	/// Whether iToday lies in the row's date window, its years counted from iBaseYear. A zero year,
	/// month or day means any, so it takes today's; the ends are compared with today as whole dates
	/// (yyyymmdd), so a window may span months and years.
	/// </summary>
	public bool InDateWindow(DateTime iToday, int iBaseYear)
	{
		int today = iToday.Year * 10000 + iToday.Month * 100 + iToday.Day;
		return (startYear == 0 ? iToday.Year : startYear + iBaseYear) * 10000 + (startMonth == 0 ? iToday.Month : startMonth) * 100 + (startDay == 0 ? iToday.Day : startDay) <= today &&
			(endYear == 0 ? iToday.Year : endYear + iBaseYear) * 10000 + (endMonth == 0 ? iToday.Month : endMonth) * 100 + (endDay == 0 ? iToday.Day : endDay) >= today;
	}
}
