/*
 * Holds one activity stage's counters, levels, remaining seconds, quick flag and end time;
 * m_EndTime simply reads and writes the private EndTime field.
 */
using System;

public struct ActivityStageData
{
	public EStageInfoType m_Type;

	public byte m_AlreadyCount;

	public byte m_ResetCount;

	public byte m_Level_History;

	public byte m_Level_Cur;

	public int m_RemainSec;

	public bool m_IsQuick;

    private DateTime EndTime;

    public DateTime m_EndTime
    {
        get
        {
            return this.EndTime;
        }
        set
        {
            this.EndTime = value;
        }
    }
}
