/*
 * Describes an activity entry: its page, its StrTable text and how many times it can be joined.
 */
using SPacket;

public struct SActivityMAterial
{
    //activity page
    public ushort m_Page;
    //存储StrTable索引
    public ushort m_StrID;

    public byte m_ActivityID;
    public byte m_ActivityTimes;

    public byte m_LastTimes
    {
        // m_ActivityID counts from 1, so ID 2 reads activityTimes[1]; with m_ActivityTimes 3 and 1
        // recorded, this gives 2.
        get { return (byte)(m_ActivityTimes - Singleton<Role>.Inst.activityTimes[m_ActivityID - 1]); }
    }
}
