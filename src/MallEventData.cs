using System;

/// <summary>
/// 福利活動表的一列; 伺服器開啟的活動另帶 ServerStartTime / ServerEndTime (見 Welfare_Surprise, 不在表中)
/// </summary>
public class MallEventData
{
	public ushort Id;

	public bool Open;

	/// <summary>1 首充, 2 每日充值, 3 每日消費, 4 累積充值, 5 累積消費, 6 開服福利</summary>
	public byte MainKind;

	/// <summary>WelfareKind</summary>
	public byte TargetKind;

	public uint TargetNum;

	/// <summary>開服第幾天</summary>
	public byte Days;

	/// <summary>進度計數旗標 (Role.m_DicActionFlag)</summary>
	public ushort TagKind;

	/// <summary>已領取旗標 (Role.m_RDBFlagS)</summary>
	public ushort TagID;

	public uint TitleID_Str1;

	/// <summary>OLE Automation 日期</summary>
	public double startTime;

	public double endTime;

	[myatt(6)]
	public WelfareData[] welfaredata;

	public DateTime ServerStartTime { get; set; }

	public DateTime ServerEndTime { get; set; }

	public DateTime startDate
	{
		get { return DateTime.FromOADate(startTime); }
	}

	public DateTime endDate
	{
		get { return DateTime.FromOADate(endTime); }
	}
}
