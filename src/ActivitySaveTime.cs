/*
 * Holds the save state of a timed activity (duration, session, cooldown and times played), and
 * m_GetFourAdd1 picks a value from the server hour measured against m_ChangeDataTime.
 */
using SPacket;

public class ActivitySaveTime
{
	private const byte m_ChangeDataTime = 5;

	//持续时间
	public int m_DurationTime;

	//Session Time
	public int m_LastTime;

	//CD time
	public int m_CloseTime;

	public bool m_isOnOff;

	public bool m_isLimit;
	
	//是否过了一天
	public bool m_isOverDay;
	
	//最後參加時相有關參數
	public byte m_LastActivityTimes;

	//總次數
	public byte m_TotalActivityTimes;

    public int m_GetFourAdd1 {
        get {
            int four_add1 = 0;
            
            // The day turns at hour 5, not midnight: at 05:00 or later the result is 1; before
            // 05:00 on a Sunday it is 6; before 05:00 on any other day it stays 0.
            if (Singleton<Role>.Inst.serverDateTime.Hour >= m_ChangeDataTime && Singleton<Role>.Inst.serverDateTime.Second >= 0)
                four_add1 = 1;
            else if (Singleton<Role>.Inst.serverDateTime.Hour < m_ChangeDataTime && Singleton<Role>.Inst.serverDateTime.DayOfWeek == System.DayOfWeek.Sunday)
                four_add1 = 6;

            return four_add1;
        }
    }
}
