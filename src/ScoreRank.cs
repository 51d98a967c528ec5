/*
 * Builds an activity score leaderboard from a server packet and ranks it per activity kind.
 * ProtocolBack_002_003_68 resets state and fills m_ScoreRankList with CScoreRankData rows, each
 * holding one score per kind. RankScoreSort sorts the list for one kind, optionally after
 * overwriting the player's own score. It then fills names and icons from the role or friend list,
 * drops friends offline too long and assigns tied ranks. The player's row position and rank are
 * kept in m_DataIndex and m_NowRank for m_MyScore. While the list is null, the ranking and score
 * methods log an error and return early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One leaderboard row. Scores and ranks are indexed by (byte)EActivityScore kind, while name,
/// head, frame and level are filled only by SetFriendinfo or the test constructor.
/// </summary>
public class CScoreRankData
{
	public uint m_RoID;

	public string m_PlayerName;

	public byte m_HeadID;

	public byte m_HeadFrameID;

	public ushort m_Level;

	public uint[] m_ScoreArray;

	public byte[] m_PlayerRank;

	public EActivityScore e_Kind = EActivityScore.Non;

    /// <summary>
    /// Friends offline this many days or more are dropped from the ranking through SetFriendinfo.
    /// </summary>
    private int m_OffDayNotShow = 7;//留言板時間上限 - 玩家離開日(天)
    public CScoreRankData() 
    {
    }
    //for_Test
    public CScoreRankData(int x, byte iSaveCount)
    {
        //帳號 
        m_RoID = (uint)x;
        m_ScoreArray = new uint[iSaveCount];
        m_PlayerRank = new byte[iSaveCount];
        for (int i = 0; i < iSaveCount; i++)
        {
            m_ScoreArray[i] = (uint)(x * i + 100);
        }
        m_PlayerName = x.ToString();
        m_HeadFrameID = (byte)x;
        m_HeadID = (byte)x;
        m_Level = (ushort)x;
    }
    //接收協議團隊副本get_Packet_
    public CScoreRankData(Packet iPacket, byte iSaveCount)
    {
        m_RoID = iPacket.Get<uint>();
        m_ScoreArray = new uint[iSaveCount];
        m_PlayerRank = new byte[iSaveCount];
        for (int i = 0; i < iSaveCount; i++)
        {
            m_ScoreArray[i] = iPacket.Get<uint>();
        }
    }

    //設定好友資料with排行榜
    public void SetFriendinfo(ref bool iIsHaveData)
	{
		if (this.m_RoID == Singleton<Role>.Inst.roleId)
		{
			this.m_PlayerName = Singleton<Role>.Inst.appearanceData.name;
			this.m_HeadFrameID = Singleton<Role>.Inst.roleData.frameID;
			this.m_HeadID = Singleton<Role>.Inst.roleData.iconID;
			this.m_Level = Singleton<Role>.Inst.roleData.level;
			iIsHaveData = true;
		}
		else
		{
			FriendSaveData friendData = Singleton<Friends>.Inst.GetFriendData(this.m_RoID);
			this.m_PlayerName = friendData.name;
			this.m_HeadFrameID = friendData.headFrameId;
			this.m_HeadID = friendData.headId;
			this.m_Level = friendData.level;
			iIsHaveData = !m_IsOffLong(this.m_OffDayNotShow, friendData.offlineYear + 2000, friendData.offlineMonth, friendData.offlineDay);
		}
	}

    //設定好友資訊時間過濾 - 離線天數大於X天就不再設定
    private bool m_IsOffLong(int iOverDay, int iYear, int iMonth, int iDay)
	{
		if (iYear == 0 || iMonth == 0 || iDay == 0)
		{
			return false;
		}
		DateTime ServerTime = Singleton<Role>.Inst.serverDateTime;
		DateTime MessageBoardTime = new DateTime(iYear, iMonth, iDay);
		TimeSpan LeaveMSBTime = ServerTime - MessageBoardTime;
		return LeaveMSBTime.TotalDays >= (int)iOverDay;
	}
}



public class ScoreRank : Singleton<ScoreRank>
{
    private List<CScoreRankData> m_ScoreRankList; 
    /// <summary>
    /// Rank of the player's own row for the last sorted kind; 0 means no ranking has run since the
    /// last reset.
    /// </summary>
    private byte m_NowRank;
    /// <summary>
    /// Index of the player's own row in the sorted list.
    /// </summary>
    private byte m_DataIndex;
    private EActivityScore e_Kind = EActivityScore.Non;
    /// <summary>
    /// Number of scores read per row from the packet and the length of each row's score and rank
    /// arrays; a kind index must stay below it.
    /// </summary>
    private byte m_ScoreCount = 8;//欄位數量 - 活動分數欄位數量

	/// <summary>
	/// Logs an error on a null list but still returns null.
	/// </summary>
	public List<CScoreRankData> m_GetScoreRankList
	{
		get
		{
			if (this.m_ScoreRankList == null)
			{
				D.LogError("資料有誤");
			}
			return this.m_ScoreRankList;
		}
	}
    //重置
    public void DataReSet()
    {
        m_NowRank = 0;
        this.m_DataIndex = 0;
        e_Kind = EActivityScore.Non;
        m_ScoreRankList = null;
    }

    /// <summary>
    /// Clears previous results, then reads one leading row, a byte count and that many rows. Rows
    /// with role ID 0 are skipped only after being read, so later rows are read from the right
    /// place.
    /// </summary>
    public void ProtocolBack_002_003_68(Packet iPacket)
    {

		DataReSet();
        this.m_ScoreRankList = new List<CScoreRankData>();
        CScoreRankData PlayerData = new CScoreRankData(iPacket, m_ScoreCount);
		m_ScoreRankList.Add(PlayerData);
        byte PlayCount = iPacket.Get<byte>(0);
        for (byte i = 0; i < PlayCount; i++)//接獲排行榜數量
        {
            PlayerData = new CScoreRankData(iPacket, m_ScoreCount);
            if (PlayerData.m_RoID <= 0)
            {
                continue;
            }
            m_ScoreRankList.Add(PlayerData);
        }
      
    }

	/// <summary>
	/// Hands back the shared list itself, not a copy. Returns the player's 1-based position in the
	/// sorted list, or 0 when there is no data; tied players share a rank but still have different
	/// positions.
	/// </summary>
	public byte RankScoreSort(EActivityScore ieKind, ref List<CScoreRankData> iScoreRankList, uint iScore = 0)
    {
		if (this.m_ScoreRankList == null)
        {
            D.LogError("沒有資料");
            return 0;
        }
        //分數改變
        if (iScore != 0)
        {
            VaryMyScore(ieKind, iScore);
        }
        SetRankScore(ieKind);
        switch (ieKind)//更改順序
        {
			case EActivityScore.ActivityClickAddOneScore: break;
			case EActivityScore.ActivityHeroEatHamburgerScore: break;
			case EActivityScore.ActivitySteelScore: break;
			case EActivityScore.ActivityPinJiuScore: break;

        }
        iScoreRankList = m_ScoreRankList;
        return (byte)(m_DataIndex + 1);
    }

	/// <summary>
	/// Casts the type through byte to int and defers to the int overload.
	/// </summary>
	public uint m_MyScore(EActivityType iActivityType)
	{
		return this.m_MyScore((int)((byte)iActivityType));
	}

	/// <summary>
	/// Zero is rejected with an error. Before any ranking, the score comes from row 0, the packet's
	/// leading row; afterwards it comes from the player's row at m_DataIndex.
	/// </summary>
	public uint m_MyScore(int iActivityIndex)
    {
        if (iActivityIndex == 0)
        {
            D.LogError("活動索引錯誤");
            return (uint)iActivityIndex;
        }
        if (this.m_ScoreRankList == null)
        {
            D.LogError("資料錯誤(抓自己分數");
            return (uint)iActivityIndex;
        }
        EActivityScore ActivityIndex = e_ActivityEnum(iActivityIndex);
        switch (ActivityIndex)
        {
			case EActivityScore.ActivityClickAddOneScore: break;
			case EActivityScore.ActivityHeroEatHamburgerScore: break;
			case EActivityScore.ActivitySteelScore: break;
			case EActivityScore.ActivityPinJiuScore: break;
			default:
					D.LogWarning("沒有這類型的分數");
					break;
        }
        return m_NowRank > 0 ? this.m_ScoreRankList[m_DataIndex].m_ScoreArray[(byte)ActivityIndex] : this.m_ScoreRankList[0].m_ScoreArray[(byte)ActivityIndex];

    }

    private void VaryMyScore(EActivityScore ieKind, uint iScore)
    {
		if (this.m_ScoreRankList == null)
        {
            D.LogError("沒有資料");
            return;
        }
        uint _RoleID = Singleton<Role>.Inst.roleId;
		// Matches the player's row by role ID and overwrites only the score for ieKind.
		CScoreRankData _tempPlayerDate = this.m_ScoreRankList.Find(x => x.m_RoID == _RoleID);
        _tempPlayerDate.m_ScoreArray[(byte)ieKind] = iScore;
    }
 
    private void SetRankScore(EActivityScore ieKind)
    {
		if (this.m_ScoreRankList == null || ieKind == EActivityScore.Non)
        {
            D.LogError("沒有資料");
            return;
        }
        // ScoreSort reads e_Kind, so it must be set before Sort.
        e_Kind = ieKind;
		this.m_ScoreRankList.Sort(ScoreSort);
        SetRank(ieKind);
    }

    /// <summary>
    /// Orders higher scores first and breaks equal scores by lower role ID: 50 (ID 9), 50 (ID 4)
    /// and 80 (ID 2) sort as IDs 2, 4, 9.
    /// </summary>
    private int ScoreSort(CScoreRankData iTempA, CScoreRankData iTempB)
    {
        if (iTempB.m_ScoreArray[(byte)e_Kind] == iTempA.m_ScoreArray[(byte)e_Kind])
        {
            return iTempA.m_RoID.CompareTo(iTempB.m_RoID);
        }
        return iTempB.m_ScoreArray[(byte)e_Kind].CompareTo(iTempA.m_ScoreArray[(byte)e_Kind]);
    }

    private void SetRank(EActivityScore ieKind)
    {
		if (this.m_ScoreRankList == null)
        {
            D.LogError("沒有資料");
            return;
        }
		// After a removal, i-- steps back so the row that moved into index i is checked next. At
		// index 0 the byte wraps to 255, and the loop's increment wraps it back to 0.
		for (byte i = 0; i < this.m_ScoreRankList.Count; i++)
        {
            bool IsHaveData = false;
			this.m_ScoreRankList[i].SetFriendinfo(ref IsHaveData);
            if (!IsHaveData)
            {
				this.m_ScoreRankList.Remove(this.m_ScoreRankList[i]);
                i--;
            }
            else
            {
                //抓自己名次
				if (this.m_ScoreRankList[i].m_RoID == Singleton<Role>.Inst.roleId)
                {
                    this.m_DataIndex = i;
                }
                // Competition ranking: scores 90, 90, 70 give ranks 1, 1, 3, because a tie copies
                // the previous rank and a new score takes position i+1.
                if (i == 0)
                {
					this.m_ScoreRankList[i].m_PlayerRank[(byte)ieKind] = (byte)(i + 1);
                }
                else
                {
                    //分數相同 名次相同
					if (this.m_ScoreRankList[i].m_ScoreArray[(byte)ieKind] == this.m_ScoreRankList[i - 1].m_ScoreArray[(byte)ieKind])
                    {
						this.m_ScoreRankList[i].m_PlayerRank[(byte)ieKind] = this.m_ScoreRankList[i - 1].m_PlayerRank[(byte)ieKind];
                    }
                    else
                    {
						this.m_ScoreRankList[i].m_PlayerRank[(byte)ieKind] = (byte)(i + 1);
                    }
                }
            }
        }
        // Reads the rank at m_DataIndex, which is set when the player's own row is seen in this
        // pass.
        m_NowRank = this.m_ScoreRankList[m_DataIndex].m_PlayerRank[(byte)ieKind];
    }



    /// <summary>
    /// Maps an activity type number to its score kind; types without a score map to Non.
    /// </summary>
    public EActivityScore e_ActivityEnum(int iIndex)
    {
        EActivityType TempIndex = (EActivityType)iIndex;
        switch (TempIndex)
        {
			case EActivityType.ClickAddOne: return EActivityScore.ActivityClickAddOneScore;
			case EActivityType.HeroEatHamburger: return EActivityScore.ActivityHeroEatHamburgerScore;
			case EActivityType.Steel: return EActivityScore.ActivitySteelScore;
			case EActivityType.PinJiu: return EActivityScore.ActivityPinJiuScore;
			default: return EActivityScore.Non;
        }


    }


}


/// <summary>
/// Holds one displayed ranking row's index, ranking, head ID and fraction as a component.
/// </summary>
public class eActivitiesRankingData : MonoBehaviour
{
	public int m_Index;

	public byte m_Ranking;

	public byte m_HeadID;

	public uint m_Fraction;
}
