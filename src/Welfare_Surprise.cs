/*
 * Keeps the client's state for welfare and recharge events as one singleton, and answers the
 * red-dot queries the UI asks for. MallEventData() fills per-kind lists (2 daily pay, 3 daily
 * spend, 4 total pay, 5 total spend, 8 online, 9 people) from the config table.
 * WelfareSurpriseID_OnChange merges server pushes into those same lists, and ReSetWlfareSData
 * drops expired entries and re-adds ones now in range. The red-dot checks compare role flag bits
 * (claimed or not) with action counters (progress) against each entry's TargetNum. Call order
 * matters: Reset before MallEventData to avoid duplicates, IAGoldGetData before the fund checks,
 * and GetTime_Physical before the physical-window checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Methods below reach this same instance either directly or through
/// Singleton&lt;Welfare_Surprise&gt;.Inst, so both paths read and write the same lists.
/// </summary>
public class Welfare_Surprise : Singleton<Welfare_Surprise> {

	/// <summary>
	/// Keys into Singleton&lt;Data&gt;.Inst.iaGoldData, looked up by IAGoldGetData for the primary
	/// and advanced fund.
	/// </summary>
	public const byte m_Primary = 10;
	public const byte m_Advanced = 11;
	public const int m_ItemMax = 6;
	/// <summary>
	/// Bounds the loop in GetFundValue, which needs 7 passes to reduce 255 down to 1.
	/// </summary>
	public byte m_FundItemCount = 8;
	/// <summary>
	/// A claimed-count value at or above this makes FundPrimary_IsOver true. GetFundValue(255)
	/// would give 8, one past the last m_LevelLimit index, so the IsOver check must come first.
	/// </summary>
	public ushort m_PrimaryNum = 255;
	public ushort m_AdvancedNum = 255;

	/// <summary>
	/// Role-level thresholds indexed by GetFundValue's result. For example, a claimed value of 3
	/// maps to index 2, which needs level 38.
	/// </summary>
	public ushort[] m_LevelLimit = new ushort[8] { 20, 29, 38, 47, 56, 65, 74, 83 };
	public ushort[] m_LevelLimitEX = new ushort[8] { 25, 34, 43, 52, 61, 70, 79, 88 };

	public List <MallEventData> m_MallDailyPayList = new List <MallEventData> ();		//每日首充列表
	public List <MallEventData> m_MallDailySpendList = new List <MallEventData> ();		//每日消费列表
	public List <MallEventData> m_MallTotalPayList = new List <MallEventData> ();		//总充值列表
	public List <MallEventData> m_MallTotalSpendList = new List <MallEventData> ();		//总消费列表
	public List <MallEventData> m_OnlineWelfareList = new List <MallEventData> ();		//在线福利列表
	public List <MallEventData> m_PeopleWelfareList = new List <MallEventData> ();		//全民福利列表
	/// <summary>
	/// Receives every config entry MallEventData() walks, of any kind and whether open or not.
	/// </summary>
	public List <MallEventData> m_WelfareSurpriseList = new List <MallEventData> ();

	/// <summary>
	/// Action-counter keys used by Welfare_GetTarget when an entry's TagKind is 0.
	/// DeleteOrNewAddWelfareID also uses them as the TagKind of server-pushed entries.
	/// </summary>
	public ushort m_DailyPayTag_10453 = 10453;
	public ushort m_DailySpendTag_10454 = 10454;
	public ushort m_TotalPayTag_10603 = 10603;
	public ushort m_TotalSpendTag_10604 = 10604;

	/// <summary>
	/// Compared with a strict greater-than against people-welfare TargetNum in
	/// PeopleWelfare_RedDot.
	/// </summary>
	public uint m_BuyCount = 0;			//购买总数
	public MMoneyTree m_MoneyTree;		//发财树
	public MGrowing_Fund m_Growing_Fund;	//成长基金
	public MOnlineReward m_OnlineReward;	//在线福利
	public MPeopleWelfare m_PeopleWelfare;	//全民福利
	public MSevenDay m_SevenDay;			//开服七天乐
	/// <summary>
	/// End times set by NewTime and GetTime, then matched to the second by OnReSetTimeToGetData.
	/// </summary>
	public DateTime m_TotalPayTime;
	public DateTime m_TotalSpendTime;
	public DateTime m_DailyPayTime;
	public DateTime m_DailySpendTime;

	/// <summary>
	/// Copied by GetTag from the TagKind of each list's first entry; an empty list leaves the old
	/// value.
	/// </summary>
	public ushort m_DailyPayTag;
	public ushort m_DailySpendTag;
	public ushort m_TotalPayTag;
	public ushort m_TotalSpendTag;
	public ushort m_MoneyTreeTag;

	public IAGoldData m_PrimaryData;
	public IAGoldData m_AdvancedData;
	public MallEventData m_FirstPayData = new MallEventData();
	public MallEventData m_MoneyTreeData = new MallEventData();

	public Color m_ReceiveColor = new Color32(108, 255, 000, 255);
	public Color m_NotReceiveColor = new Color32(251, 249, 209, 255);
	public bool m_IsHaveNewList = false;
	public bool m_IsMoneyTreeOpen = false;
	public bool m_IsMallEventData = false;
	public bool m_IsPeopleWelfare = false;
	public bool m_Is24Lv = false;
	public DateTime m_MoneyTreeStartTime;
	public DateTime m_MoneyTreeEndTime;
	public int m_OnlineTagNum = 0;

	/// <summary>
	/// Per-kind server state read by WelfareS_IsOpen, WelfareS_RedDot and GetTotalBannerTime; Kind
	/// picks the event list.
	/// </summary>
	public List <WelfareServerData> m_WelfareServerList = new List <WelfareServerData> ();	//福利服務器數據

	private DateTime m_ServerTime;
	/// <summary>
	/// Set by GetTime_Physical for the current server date. The PhysicalRedDot_* checks read only
	/// their Hour and, for the start times, Minute.
	/// </summary>
	public DateTime m_NoonTime;		//午餐时间
	public DateTime m_NoonEndTime;
	public DateTime m_NightTime;	//晚餐时间
	public DateTime m_NightEndTime;	
	public DateTime m_MidNightTime;	//夜宵时间
	public DateTime m_MidNightEndTime;	

	public Welfare_Surprise()
	{
	}	

	public void Reset()
	{
		// Clears the event lists and the flags set while building them. It leaves m_FirstPayData,
		// tags, end times and m_WelfareServerList as they are, so those keep their values until
		// overwritten.
		m_OnlineTagNum = 0;
		m_OnlineWelfareList.Clear ();
		m_PeopleWelfareList.Clear ();
		m_MallDailyPayList.Clear ();
		m_MallDailySpendList.Clear ();
		m_MallTotalPayList.Clear ();
		m_MallTotalSpendList.Clear ();
		m_WelfareSurpriseList.Clear ();

		m_IsMallEventData = false;
		m_IsHaveNewList = false;
		m_IsPeopleWelfare = false;
	}		

	//判断首冲双倍领取有没有开启 true 开启
	public bool IsFirstPayAwardFlag()
	{
		// Reads bit 1205 of the role's flag bytes.
		if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 1205) == true) 
		{
			return true;
		}
		return false;
	}

	//判断首冲礼包有没有购买 true 开启
	public bool IsFirstPayFlag()
	{
		// True only when flag 1204 is set and flag 1205 is not; once 1205 is set this returns
		// false whatever 1204 holds.
		if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 1205) == true) 
		{
			return false;
		}

		if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 1204) == true) 
		{
			return true;
		}
		return false;
	}

	//创建角色后是否超过领取时间 false 没有
	public bool IsOnlineReward_Start()
	{
		// With m_IsOnlineReward false this and IsOnlineReward_End both return false, so false from
		// here does not mean the period is still ahead.
		if (Singleton<Role>.Inst.m_IsOnlineReward == true) 
		{
			if (Singleton<Role>.Inst.serverDateTime >= Singleton<Role>.Inst.m_OnlineRewardStartTime) {
				return true;
			}
			else
				return false;
		}
		return false;
	}

	//创建角色后是否过期 true 過期
	public bool IsOnlineReward_End()
	{
		if (Singleton<Role>.Inst.m_IsOnlineReward == true) 
		{
			if (Singleton<Role>.Inst.serverDateTime >= Singleton<Role>.Inst.m_OnlineRewardEndTime) {
				return true;
			}
			else
				return false;
		}
		return false;
	}

	//成長基金（初級、高級）
	public void IAGoldGetData()
	{
		// Looks up the table only while Id is 0, so an entry already loaded is kept on later
		// calls.
		if (m_PrimaryData.Id == 0) 
		{
			Singleton<Data>.Inst.iaGoldData.TryGetValue (m_Primary, out m_PrimaryData);	
		}

		if (m_AdvancedData.Id == 0) 
		{
			Singleton<Data>.Inst.iaGoldData.TryGetValue (m_Advanced, out m_AdvancedData);	
		}
	}

	public bool IsPrimaryDataFlag()
	{
		// Tests bit buyFlag + 1 of m_DepositBuyFlag. It reads m_PrimaryData, so IAGoldGetData must
		// have filled it.
		if (Function.GetFlag (Singleton<Role>.Inst.m_DepositBuyFlag, m_PrimaryData.buyFlag + 1) == true) 
		{
			return true;
		}
		return false;
	}

	public bool IsAdvancedDataFlag()
	{
		if (Function.GetFlag (Singleton<Role>.Inst.m_DepositBuyFlag, m_AdvancedData.buyFlag + 1) == true) 
		{
			return true;
		}
		return false;
	}

	//初级基金领取个数
	public ushort GetPrimaryFoundationFlag()
	{
		// Element 0 holds the primary fund's claimed value and element 1 the advanced one; callers
		// treat it as a bit pattern (see GetFundValue).
		return Singleton<Role>.Inst.m_FoundationFlag [0];
	}

	//高级基金领取个数
	public ushort GetAdvancedFoundationFlag()
	{
		return Singleton<Role>.Inst.m_FoundationFlag [1];
	}

	//位移值
	public ushort GetFundValue(ushort iNum)
	{
		// Counts how many times (n-1)/2 can be applied before reaching 1, then adds one for any
		// nonzero input. Traced: 0→0, 1→1, 3→2, 7→3, 15→4, 255→8, so a value with its low n bits
		// set gives n. For 0, (0-1)/2 truncates to 0 in C#, no branch fires, and the early return
		// gives 0.
		ushort k = 0;
		Int32 k2 = 0;
		Int32 k3 = 0;
		k2 = iNum;

		for(Int32 i = 0; i < m_FundItemCount; i++)
		{
			k3 = (k2 - 1) / 2;

			if (k3 > 1) {
				k++;
				k2 = k3;
			} else if (k3 == 1) {
				k++;
				break;
			} 
		}

		// Only zero skips the final increment. For 1 and 2 the loop adds nothing, so both return
		// 1.
		if (iNum == 0) {
			return k;
		} 
		k++;

		return k;
	}

	//初级基金是否全部领取完
	public bool FundPrimary_IsOver()
	{
		if (GetPrimaryFoundationFlag () >= m_PrimaryNum) 
		{
			return true;
		}
		return false;
	}

	//高级基金是否全部领取完
	public bool FundAdvanced_IsOver()
	{
		if (GetAdvancedFoundationFlag () >= m_AdvancedNum) 
		{
			return true;
		}
		return false;
	}

	//基金增长
	public bool FundGrowing_RedDot()
	{
		// No red dot unless the fund was bought and not fully claimed. The IsOver check also keeps
		// index below 8 for the array lookup below.
		if (IsPrimaryDataFlag ()) 
		{
			if (FundPrimary_IsOver ()) 
			{
				return false;
			}

			int index = GetFundValue (GetPrimaryFoundationFlag ());
			if (index == 0) 
			{
				// Either branch of the loop body returns, so with index 0 only m_LevelLimit[0]
				// (level 20) decides the result.
				for (int i = 0; i < m_LevelLimit.Length; i++) 
				{
					if (Singleton<Role>.Inst.roleData.level >= m_LevelLimit [i]) 
					{
						return true;
					} 
					else 
						return false;
				}

			} 
			else
			{
				// Example: claimed value 7 gives index 3, so the dot shows once the role's level
				// is at least 47.
				if (Singleton<Role>.Inst.roleData.level >= m_LevelLimit [index]) 
				{
					return true;
				} 
				else 
					return false;
			}
		}
		else
		{
			return false;
		}
		return false;
	}

	//基金EX增长
	public bool FundGrowingEX_RedDot()
	{
		// Same steps as FundGrowing_RedDot, but on the advanced fund's purchase bit, claimed value
		// and m_LevelLimitEX. Index 0 is decided by level 25 alone.
		if (IsAdvancedDataFlag ()) 
		{
			if (FundAdvanced_IsOver ()) 
			{
				return false;
			}

			int index = GetFundValue (GetAdvancedFoundationFlag ());

			if (index == 0) 
			{
				for (int i = 0; i < m_LevelLimitEX.Length; i++) 
				{
					if (Singleton<Role>.Inst.roleData.level >= m_LevelLimitEX [i]) 
					{
						return true;
					} 
					else 
						return false;
				}
			} 
			else
			{
				if (Singleton<Role>.Inst.roleData.level >= m_LevelLimitEX [index]) 
				{
					return true;
				} 
				else 
					return false;
			}				
		}
		else
		{
			return false;
		}
		return false;
	}

	//在线福利
	public bool OnlineWelfare_RedDot()
	{
		// Outside the reward window, including exactly on neither side of its bounds being
		// crossed, no red dot is shown.
		if (Singleton<Role>.Inst.m_IsOnlineReward == false)
			return false;
		if (Singleton<Role>.Inst.serverDateTime < Singleton<Role>.Inst.m_OnlineRewardStartTime || Singleton<Role>.Inst.serverDateTime > Singleton<Role>.Inst.m_OnlineRewardEndTime)
			return false;

		bool isRedDot = false;
		TimeSpan ts;
		// Minutes since Role.m_OnlineReward are compared against each entry's TargetNum.
		ts = Singleton<Role>.Inst.serverDateTime - Singleton<Role>.Inst.m_OnlineReward;
		Int32 i = 0;

		for (i = 0; i < m_OnlineWelfareList.Count; i++) 
		{
			// A claimed entry (TagID bit set) is passed over. The loop stops only at the first
			// unclaimed entry whose minutes are reached and that is either first in the list or
			// has its TagKind bit set.
			if(Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, m_OnlineWelfareList[i].TagID) == true)
			{
				isRedDot=false;
			}
			else if(ts.TotalMinutes>=m_OnlineWelfareList[i].TargetNum)
			{
				if(i==0)
				{
					isRedDot=true;
					break;
				}
				else if(Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, m_OnlineWelfareList[i].TagKind) == true)
				{
					isRedDot=true;
					break;
				}
				else
					isRedDot=false;
			}
			else
				isRedDot=false;
		}

		// True only when the loop broke; every other pass leaves isRedDot false.
		return isRedDot;
	}

	//全民福利
	public bool PeopleWelfare_RedDot()
	{
		bool isRedDot = false;

		for(int i=0;i<m_PeopleWelfareList.Count;i++)
		{
			// Strict comparison: with TargetNum 100, a buy count of 100 shows no dot and 101 does.
			// Entries whose TagID bit is set are skipped.
			if(m_BuyCount>m_PeopleWelfareList[i].TargetNum)
			{
				if(!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray,m_PeopleWelfareList[i].TagID))
				{
					isRedDot=true;
					break;
				}
			}
			isRedDot=false;				
		}

		return isRedDot;
	}

	// 4、开服七天乐（7天）
	public bool SevenDay_RedDot()
	{
		// The dot needs an active seven-day event, today's purchase at or above today's goal, and
		// flag 2422 still clear.
		if (Singleton<SevenDayManager>.Inst.IsProcessing() == true)
		{
			uint purchase = Singleton<SevenDayManager>.Inst.GetCurrentPurchase();
            uint target = Singleton<SevenDayManager>.Inst.m_TodayPurchaseGoal;
            if (purchase >= target)
            {
				if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2422) == false)
				{
					return true;
				}
			}
		}

		return false;
	}

	//中秋体力红点
	public void GetTime_Physical()
	{
		// Builds the three windows on today's server date. The late-night end is 01:00 of the same
		// date, so PhysicalRedDot_MidNight treats that window as spanning midnight by hour.
		DateTime time = Singleton<Role>.Inst.serverDateTime;

		m_NoonTime = new DateTime (time.Year, time.Month, time.Day, 11, 30, 0);
		m_NoonEndTime = new DateTime (time.Year, time.Month, time.Day, 14, 0, 0);
		m_NightTime = new DateTime (time.Year, time.Month, time.Day, 17, 30, 0);
		m_NightEndTime = new DateTime (time.Year, time.Month, time.Day, 20, 0, 0);
		m_MidNightTime = new DateTime (time.Year, time.Month, time.Day, 22, 30, 0);
		m_MidNightEndTime = new DateTime (time.Year, time.Month, time.Day, 01, 0, 0);

		// Server start date at Consts.DAILY_REFRESH_HOUR; only this method writes it.
		m_ServerTime = new DateTime (Singleton<Role>.Inst.serverStartTime.Year, Singleton<Role>.Inst.serverStartTime.Month, Singleton<Role>.Inst.serverStartTime.Day, (Int32)Consts.DAILY_REFRESH_HOUR, 0, 0);
	}

	//精力时间圈数据
	public bool GetPhysical_RedDot()
	{
		// Each window counts only while it is active and its claim bit (2407, 2408, 2409) is still
		// clear; the first such window returns true.
		if (PhysicalRedDot_Noon () && !physicalFlag_Noon ()) 
			return true;
		if (PhysicalRedDot_Night () && !physicalFlag_Night ()) 
			return true;
		if (PhysicalRedDot_MidNight () && !physicalFlag_MidNight ()) 
			return true;
		return false;
	}

	public bool physicalFlag_Noon()
	{
		if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2407) == true) 
		{
			return true;
		}
		return false;
	}

	public bool physicalFlag_Night()
	{
		if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2408) == true) 
		{
			return true;
		}
		return false;
	}

	public bool physicalFlag_MidNight()
	{
		if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2409) == true) 
		{
			return true;
		}
		return false;
	}

	//中午自动领取体力
	public bool PhysicalRedDot_Noon()
	{
		bool isActivity = false;

		// Compares by hour, then rejects start-hour minutes before :30. Example: 11:29 false,
		// 11:30 true, 13:59 true, 14:00 false.
		if(Singleton<Role>.Inst.serverDateTime.Hour >= m_NoonTime.Hour 
			&& Singleton<Role>.Inst.serverDateTime.Hour < m_NoonEndTime.Hour)

		{
			if(Singleton<Role>.Inst.serverDateTime.Hour == m_NoonTime.Hour 
				&& Singleton<Role>.Inst.serverDateTime.Minute < m_NoonTime.Minute)
			{
				isActivity = false;
			}
			else
				isActivity = true;	
		}

		return isActivity;
	}
		
	//下午自动领取
	public bool PhysicalRedDot_Night()
	{
		bool isActivity = false;

		if(Singleton<Role>.Inst.serverDateTime.Hour >= m_NightTime.Hour 
			&& Singleton<Role>.Inst.serverDateTime.Hour < m_NightEndTime.Hour)
		{
			if(Singleton<Role>.Inst.serverDateTime.Hour == m_NightTime.Hour 
				&& Singleton<Role>.Inst.serverDateTime.Minute < m_NightTime.Minute)
			{
				isActivity = false;
			}
			else
				isActivity = true;	
		}

		return isActivity;
	}
		
	//夜宵自动领取
	public bool PhysicalRedDot_MidNight()
	{
		bool isActivity = false;

		// OR instead of AND because the window wraps midnight: 22:15 false, 22:30 true, 00:45
		// true, 01:00 false (hour 1 is not below the end hour 1).
		if (Singleton<Role>.Inst.serverDateTime.Hour >= m_MidNightTime.Hour 
			|| Singleton<Role>.Inst.serverDateTime.Hour < m_MidNightEndTime.Hour) 
		{
			if (Singleton<Role>.Inst.serverDateTime.Hour == m_MidNightTime.Hour 
				&& Singleton<Role>.Inst.serverDateTime.Minute < m_MidNightTime.Minute) 
			{
				isActivity = false;
			}
			else
				isActivity = true;	
		}

		return isActivity;
	}



	public bool WelfareID_Check(byte iKind, uint iID)
	{
		// Same id ranges as IsServerID and the minID/maxID pairs in DeleteOrNewAddWelfareID:
		// 31–50, 71–90, 111–130, 151–170 for kinds 2–5.
		if (iKind == 2 && iID > 30 && iID < 51) 
		{
			return true;
		}

		if (iKind == 3 && iID > 70 && iID < 91) 
		{
			return true;
		}

		if (iKind == 4 && iID > 110 && iID < 131) 
		{
			return true;
		}

		if (iKind == 5 && iID > 150 && iID < 171) 
		{
			return true;
		}

		return false;
	}

	//计算服务器福利
	public bool Welfare_GetTag(MallEventData iData)
	{
		int tagid = 0;

		//计算福利id是否是服务器数据
		if (iData.MainKind == 2 && iData.Id > 30 && iData.Id < 51) {
			tagid = 2740 + (iData.Id - 30);
		} else if (iData.MainKind == 3 && iData.Id > 70 && iData.Id < 91) {
			tagid = 2760 + (iData.Id - 70);
		} else if (iData.MainKind == 4 && iData.Id > 110 && iData.Id < 131) {
			tagid = 1540 + (iData.Id - 110);
		} else if (iData.MainKind == 5 && iData.Id > 150 && iData.Id < 171) {
			tagid = 1560 + (iData.Id - 150);
		}else {            
			tagid = iData.TagID;
		}

		if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, tagid)) {
			return true;
		}
        
		return false;
	}

	public bool Welfare_GetTarget(MallEventData iData)
	{
		uint tagid = 0;

		// Progress comes from the action counter keyed by TagKind. When TagKind is 0, the key is
		// the fixed per-kind tag; for a MainKind outside 2–5, k stays 0 and that key is read.
		if (iData.TagKind != 0) 
		{
			tagid = Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, iData.TagKind);
		} 
		else 
		{
			UInt16 k = 0;
			if (iData.MainKind == 2) 
			{
				k = Singleton<Welfare_Surprise>.Inst.m_DailyPayTag_10453;
			}
			else if (iData.MainKind == 3) 
			{
				k = Singleton<Welfare_Surprise>.Inst.m_DailySpendTag_10454;
			}
			else if (iData.MainKind == 4) 
			{
				k = Singleton<Welfare_Surprise>.Inst.m_TotalPayTag_10603;
			}
			else if (iData.MainKind == 5) 
			{
				k = Singleton<Welfare_Surprise>.Inst.m_TotalSpendTag_10604;
			}
			tagid = Function.GetFlag (Singleton<Role>.Inst.m_DicActionFlag, k);
		}

		if (tagid >= iData.TargetNum) 
		{
			return true;
		}
		return false;
	}

	public int WelfareS_PayAndSpend(List <MallEventData> iList)
	{
		// The loop is 1-based so the result can use 0 for "nothing". Example: first entry claimed
		// and second entry reached returns 2.
		for(int i=1;i<iList.Count+1;i++)
		{
			if(!Welfare_GetTag(iList[i-1]))
			{
				if(Welfare_GetTarget(iList[i-1]))
				{
					return i;
				}
			}
		}

		return 0;
	}
	//服务器福利新月
	public bool WelfareS_RedDot()
	{
		WelfareServerData curServerData = new WelfareServerData();

		// Kinds are tried in the order 4, 5, 2, 3. Because && short-circuits, WelfareS_PayAndSpend
		// runs only when the kind is open and inside its time window.
		curServerData = Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.Find (Item => Item.Kind.Equals (4));
		if ((curServerData.Open == 1) && Singleton<Welfare_Surprise>.Inst.WelfareS_IsOpen(4)&&WelfareS_PayAndSpend(m_MallTotalPayList)>0) 
		{
			return true;	
		}
		curServerData = Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.Find (Item => Item.Kind.Equals (5));
		if ((curServerData.Open == 1) && Singleton<Welfare_Surprise>.Inst.WelfareS_IsOpen(5)&&WelfareS_PayAndSpend(m_MallTotalSpendList)>0) 
		{
			return true;	
		}
		curServerData = Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.Find (Item => Item.Kind.Equals (2));
		if ((curServerData.Open == 1) && Singleton<Welfare_Surprise>.Inst.WelfareS_IsOpen(2)&&WelfareS_PayAndSpend(m_MallDailyPayList)>0) 
		{
			return true;	
		}
		curServerData = Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.Find (Item => Item.Kind.Equals (3));
		if ((curServerData.Open == 1)&& Singleton<Welfare_Surprise>.Inst.WelfareS_IsOpen(3)&&WelfareS_PayAndSpend(m_MallDailySpendList)>0) 
		{
			return true;	
		}
		return false;
	}

	public void MallEventData()
	{
		// Appends without clearing, so Reset must come first or entries repeat. Kinds 2–5 need
		// Open and a server time strictly between startDate and endDate.
		foreach (KeyValuePair <UInt16, MallEventData> info in Singleton <Data>.Inst.malleventData) 
		{
			if (info.Value.MainKind == 1) {
				// A later kind-1 entry in the table's enumeration order replaces an earlier one.
				m_FirstPayData = info.Value;
			} else if (info.Value.MainKind == 2) {
				if (info.Value.Open) {		
					if (Singleton<Role>.Inst.serverDateTime > info.Value.startDate) {
						if (Singleton<Role>.Inst.serverDateTime < info.Value.endDate) {
							m_MallDailyPayList.Add (info.Value);
						}
					}
				}
			} else if (info.Value.MainKind == 3) {
				if (info.Value.Open) {
					if (Singleton<Role>.Inst.serverDateTime > info.Value.startDate)
					{
						if (Singleton<Role>.Inst.serverDateTime < info.Value.endDate)
						{
							m_MallDailySpendList.Add (info.Value);
						}
					}
				}
			} else if (info.Value.MainKind == 4) {
				if (info.Value.Open) 
				{
					if (Singleton<Role>.Inst.serverDateTime > info.Value.startDate)
					{
						if (Singleton<Role>.Inst.serverDateTime < info.Value.endDate)
						{
							m_MallTotalPayList.Add (info.Value);
						}
					}
				}
			} else if (info.Value.MainKind == 5) {
				if (info.Value.Open) {
					if (Singleton<Role>.Inst.serverDateTime > info.Value.startDate)
					{
						if (Singleton<Role>.Inst.serverDateTime < info.Value.endDate)
						{
							m_MallTotalSpendList.Add (info.Value);
						}
					}	
				}
			}
			else if(info.Value.MainKind==8)
			{
				if(info.Value.Open)
				{
					m_OnlineWelfareList.Add(info.Value);
				}
			}
			else if(info.Value.MainKind==9)
			{
				if(info.Value.Open)
				{
					// Marks the people welfare as present even when every open entry is already
					// claimed and none is added.
					m_IsPeopleWelfare = true;
					if(!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, info.Value.TagID))
					{
						m_PeopleWelfareList.Add(info.Value);
					}
				}
			}
			// Runs for every entry, whatever its kind or state.
			m_WelfareSurpriseList.Add(info.Value);
		}

		// The lists are not sorted at this point, so NewTime and GetTag take the first entry in
		// table order.
		NewTime ();
		GetTag ();
	}

	//收到服务器推送活动
	public void WelfareSurpriseID_OnChange(WelfareServerData iData)
	{
		// Kinds 2–5 are merged only when Open is 1. Kind 9 needs Open and at least one end id;
		// every other kind is ignored.
		if (iData.Kind > 1 && iData.Kind < 6)
		{
			if (iData.Open == 1) {
				DeleteOrNewAddWelfareID (iData);
			}
		}
		else if(iData.Kind == 9)
		{
			if(iData.Open == 1 && iData.EndWelfare.Length>0)
			{
				UpdatePeopleWlfaredList(iData);
			}
		}
		else
			return;
	}

	//减少和增长福利
	private void DeleteOrNewAddWelfareID(WelfareServerData iData)
	{		
		List <MallEventData> _MallList = new List <MallEventData> ();
		UInt16 minID = 0;		//最小标志位
		UInt16 maxID = 0;		//最大标志位

		if (iData.Kind == 2) {
			// _MallList refers to the member list itself, so every change below edits live state.
			_MallList = m_MallDailyPayList;
			minID = 31;
			maxID = 50;
		} else if (iData.Kind == 3) {
			_MallList = m_MallDailySpendList;
			minID = 71;
			maxID = 90;
		} else if (iData.Kind == 4) {
			_MallList = m_MallTotalPayList;
			minID = 111;
			maxID = 130;
		} else if (iData.Kind == 5) {
			_MallList = m_MallTotalSpendList;
			minID = 151;
			maxID = 170;
		} 			

		//服务器发来的关闭ID，在前端不存在就不用关闭
		for (int i = 0; i < iData.EndWelfare.Length; i++) 
		{						
			// End ids not in the list are ignored; each present one removes its first match.
			if (_MallList.Exists (Item => Item.Id.Equals (iData.EndWelfare [i].EndWelfareID))) 
			{					
				int index = _MallList.FindIndex (Item => Item.Id.Equals (iData.EndWelfare [i].EndWelfareID));					
				_MallList.RemoveAt (index);
			} 
		}

		//服务器开启活动，原来活动有的关闭，活动有的服务器再开启了，不关闭
		for (int i = 0; i < iData.NewWelfare.Length; i++)
		{
			if (_MallList.Exists (Item => Item.Id.Equals (iData.NewWelfare [i].NewWelfareID))) 
			{
				continue;
			}
			MallEventData info=new MallEventData();
			// From WelfareSurpriseID_OnChange this runs only with Open == 1, so new entries come
			// out open.
			if(iData.Open==0)
				info.Open=false;
			else
				info.Open=true;
			info.Id=iData.NewWelfare[i].NewWelfareID;						
			info.MainKind=iData.Kind;
			if (iData.Kind == 2) {
				info.TagKind=Singleton<Welfare_Surprise>.Inst.m_DailyPayTag_10453;
			}else if(iData.Kind==3)
			{
				info.TagKind=Singleton<Welfare_Surprise>.Inst.m_DailySpendTag_10454;
			}else if (iData.Kind == 4) {
				info.TagKind=Singleton<Welfare_Surprise>.Inst.m_TotalPayTag_10603;
			}
			else if (iData.Kind == 5) {
				info.TagKind=Singleton<Welfare_Surprise>.Inst.m_TotalSpendTag_10604;
			}

			info.TargetNum=iData.NewWelfare[i].TargetNum;

			info.ServerStartTime=iData.StartTime;
			info.ServerEndTime=iData.EndTime;
			// Copies exactly six reward slots, so the pushed welfareServerItemData needs at least
			// six elements.
			info.welfaredata=new WelfareData[6];
			for(int welfareData=0;welfareData<6;welfareData++)
			{
				info.welfaredata[welfareData].Item_ID=iData.NewWelfare[i].welfareServerItemData[welfareData].Item_ID;
				info.welfaredata[welfareData].Item_Count=iData.NewWelfare[i].welfareServerItemData[welfareData].Item_Count;
			}
			_MallList.Add(info);
		}
			
		// Ids are gathered first and removed afterwards so that removal does not shift the indices
		// being scanned. After this, the server range holds only the pushed ids, and config ids
		// outside minID–maxID stay.
		List <UInt16> ReMoveList=new List<UInt16>();

		for(Int32 j=0;j<_MallList.Count;j++)
		{
			if(_MallList[j].Id>=minID && _MallList[j].Id<=maxID)
			{
				if(!IsInNewData(_MallList[j].Id,iData))
				{
						ReMoveList.Add(_MallList[j].Id);;
				}
			}
		}							

		for (int i = 0; i < ReMoveList.Count; i++) 
		{
			int index=_MallList.FindIndex (Item => Item.Id.Equals (ReMoveList[i]));
			D.Log("***ReMoveList"+ReMoveList[i]);
			_MallList.RemoveAt (index);
		}
							
		// Sorts ascending by TargetNum; List.Sort is unstable, so entries with equal targets may
		// change order. Example: ids 31 and 32 plus config id 5, with a push of new ids {32, 33},
		// end with 5, 32 and 33.
		_MallList.Sort (CompareWlfareList);					
	}
	//更新全民福利F
	private void UpdatePeopleWlfaredList(WelfareServerData iData)
	{
		//服务器发来的关闭ID，在前端不存在就不用关闭
		for (int i = 0; i < iData.EndWelfare.Length; i++) 
		{						
			// Only removals apply to the people list; ids in NewWelfare are not added here.
			if (m_PeopleWelfareList.Exists (Item => Item.Id.Equals (iData.EndWelfare [i].EndWelfareID))) 
			{					
				int index = m_PeopleWelfareList.FindIndex (Item => Item.Id.Equals (iData.EndWelfare [i].EndWelfareID));					
				m_PeopleWelfareList.RemoveAt (index);
			} 
		}
	}

	//服务器活动是否存在福利包中
	private bool IsInNewData(UInt16 iID,WelfareServerData iData)
	{
		for(int i=0;i<iData.NewWelfare.Length;i++)
		{
			if(iID==iData.NewWelfare[i].NewWelfareID)
			{
				return true;
			}
		}
		return false;
	}

	public int CompareWlfareList(MallEventData Item_X, MallEventData Item_Y) 
	{
		// Orders ascending by TargetNum, so after sorting index 0 has the smallest target; NewTime
		// and GetTag read that entry.
		if (Item_X.TargetNum > Item_Y.TargetNum)
		{
			return 1;
		}
		else if (Item_X.TargetNum == Item_Y.TargetNum)
		{
			return 0;
		}			
		else		
			return -1;
	}

	//判断是不是领取福利,true是领取了
	public bool IsGetTargetFlag(byte iKind, uint iID)
	{
		List <MallEventData> _List = new List <MallEventData> ();
		if (iKind == 2) {
			_List = m_MallDailyPayList;
		} else if (iKind == 3) {
			_List = m_MallDailySpendList;
		} else if (iKind == 4) {
			_List = m_MallTotalPayList;
		} else if (iKind == 5) {
			_List = m_MallTotalSpendList;
		} 
		MallEventData tmpData = new MallEventData ();
		tmpData = _List.Find (Item => Item.Id == iID);
		// Despite the comment above, this compares the action counter with TargetNum and reads no
		// claim bit. It is true once the target is reached, whether claimed or not.
		uint nValue = Function.GetFlag (Singleton<Role>.Inst.m_DicActionFlag, tmpData.TagKind);
		if (nValue >= tmpData.TargetNum) {
			return true;
		} else {
			return false;
		}
	}

	private void GetTag()
	{
		if (m_MallTotalPayList.Count > 0) {
			m_TotalPayTag = m_MallTotalPayList [0].TagKind;
		}
		if (m_MallTotalSpendList.Count > 0) {
			m_TotalSpendTag = m_MallTotalSpendList [0].TagKind;
		}
		if (m_MallDailyPayList.Count > 0) {
			m_DailyPayTag = m_MallDailyPayList [0].TagKind;
		}
		if (m_MallDailySpendList.Count > 0) {
			m_DailySpendTag = m_MallDailySpendList [0].TagKind;
		}
    }
		
	public bool WelfareS_IsOpen(byte iKind)
	{		
		// Returns on the first entry of the kind with Open == 1; entries with other Open values
		// are passed over.
		for (int i = 0; i < m_WelfareServerList.Count; i++)
		{
			if (m_WelfareServerList [i].Kind == iKind) 
			{
				if (m_WelfareServerList [i].Open == 1) 
				{
					
					// A StartTime year of 2010 or earlier means the server sent no window, so the
					// config dates are used. The server window is half-open: start included, end
					// excluded.
					if (m_WelfareServerList[i].StartTime.Year>2010) {
						if (Singleton<Role>.Inst.serverDateTime >= m_WelfareServerList[i].StartTime
						    &&Singleton<Role>.Inst.serverDateTime < m_WelfareServerList[i].EndTime) {
							return true;
						} else
							return false;
					} 
					else {
						List <MallEventData> mllEvent = GetMallEventDatas (iKind);
						if (mllEvent == null || mllEvent.Count == 0) {
							return false;
						}
						bool isActivity = false;
						isActivity = GetDataTime (mllEvent);
						return isActivity;
					}
				}
			}
		}
		return false;
	}
	//当服务器没有时间传递时，使用配置表时间
	private bool GetDataTime(List <MallEventData> iList)
	{
		for (int i = 0; i < iList.Count; i++) 
		{
			// Config entries need a startDate year after 2015 and a server time strictly inside
			// the range. Any one such entry makes the kind active.
			if(iList[i].startDate.Year>2015)
			{
				if(Singleton<Role>.Inst.serverDateTime>iList[i].startDate)
				{
					if(Singleton<Role>.Inst.serverDateTime<iList[i].endDate)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
		
	//三个总条目自动关闭时间
	public void GetTotalBannerTime()
	{
		// Only server kinds 2–5 carry banner end times.
		for (int i = 0; i < m_WelfareServerList.Count; i++) 
		{
			if (m_WelfareServerList [i].Kind > 1) 
			{
				if (m_WelfareServerList [i].Kind < 6) {
					
					GetTime (m_WelfareServerList [i]);	
				}
			}			
		}
	}

	private void GetTime(WelfareServerData iData)
	{
		if (iData.Kind == 2)
		{
			// Prefers the server EndTime when its year is after 2015. Otherwise it takes the first
			// list entry with such an endDate; if there is none, the field keeps its old value.
			if (iData.EndTime.Year > 2015) {
				m_DailyPayTime = iData.EndTime;
			} else {
				for (int i = 0; i < m_MallDailyPayList.Count; i++) {
					if (m_MallDailyPayList [i].endDate.Year > 2015) {
						m_DailyPayTime = m_MallDailyPayList [i].endDate;
						break;
					}
				}
			}
		}
		else if (iData.Kind == 3)
		{
			if (iData.EndTime.Year > 2015) {
				m_DailySpendTime = iData.EndTime;
			} else {
				for (int i = 0; i < m_MallDailySpendList.Count; i++) {
					if (m_MallDailySpendList [i].endDate.Year > 2015) {
						m_DailySpendTime = m_MallDailySpendList [i].endDate;
						break;
					}
				}
			}
		}
		else if (iData.Kind == 4)
		{
			if (iData.EndTime.Year > 2015) {
				m_TotalPayTime = iData.EndTime;
			} else {
				for (int i = 0; i < m_MallTotalPayList.Count; i++) {
					if (m_MallTotalPayList [i].endDate.Year > 2015) {
						m_TotalPayTime = m_MallTotalPayList [i].endDate;
						break;
					}
				}
			}
		}
		else if (iData.Kind == 5)
		{
			if (iData.EndTime.Year > 2015) {
				m_TotalSpendTime = iData.EndTime;
			} else {
				for (int i = 0; i < m_MallTotalSpendList.Count; i++) {
					if (m_MallTotalSpendList [i].endDate.Year > 2015) {
						m_TotalSpendTime = m_MallTotalSpendList [i].endDate;
						break;
					}
				}
			}
		}
	}

	//在福利活动自动关闭时间，刷新数据
	public byte OnReSetTimeToGetData()
	{
		DateTime time = Singleton<Role>.Inst.serverDateTime;
		// Drops the sub-second part so equality with the stored end times can hold. It still
		// matches only while the clock is within that exact second.
		DateTime _time = new DateTime (time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
	
		// Checked in the order daily pay, daily spend, total pay, total spend. If two end times
		// coincide, the earlier kind is returned; 0 means no match.
		if(_time == m_DailyPayTime)
		{
			return 2;
		}
		if(_time == m_DailySpendTime)
		{
			return 3;
		}
		if(_time == m_TotalPayTime)
		{
			return 4;
		}
		if(_time == m_TotalSpendTime)
		{
			return 5;
		}
		return 0;
	}

	private bool IsServerID(byte iKind,UInt16 iID)
	{
		if (iKind == 2) 
		{
			if (iID > 30 && iID < 51) 
			{
				return true;
			}
			return false;
		}
		else if (iKind == 3) 
		{
			if (iID > 70 && iID < 91) 
			{
				return true;
			}
			return false;
		}
		else if (iKind == 4) 
		{
			if (iID > 110 && iID < 131) 
			{
				return true;
			}
			return false;
		}
		else if (iKind == 5) 
		{
			if (iID > 150 && iID < 171) 
			{
				return true;
			}
			return false;
		} 
		else
			return false;
	}

	//時間計算
	//计算福利福利是否结束，结束就删除福利，然后重新赋给前端福利列表
	public void ReSetWlfareSData()
	{
		List<MallEventData> _mallEventList = new List<MallEventData> ();
		// Pass one, for each kind 2–5: collect ids to drop, remove them, then re-sort. Config ids
		// expire when server time is at or past endDate or at or before startDate.
		for (int i = 2; i < 6; i++) 
		{
			// GetMallEventDatas returns the member list itself, so DeleteList and Sort act on live
			// state.
			_mallEventList = GetMallEventDatas ((byte)i);
			List<UInt16> _idList = new List<UInt16> ();
			for (int j = 0; j < _mallEventList.Count; j++) 
			{
				if (!IsServerID ((byte)i, _mallEventList [j].Id)) 
				{
					if (Singleton<Role>.Inst.serverDateTime >= _mallEventList [j].endDate
						|| Singleton<Role>.Inst.serverDateTime <= _mallEventList [j].startDate) {
						int _index = _mallEventList.FindIndex (Item => Item.Id.Equals (_mallEventList [j].Id));
						_idList.Add (_mallEventList [j].Id);
					}
				} 
				else//服务器福利继续算活动时间
				{
					//有后续判断再打开
					//活动时间在现在的时间就开始(服务器活动)
					if (Singleton<Role>.Inst.serverDateTime >= _mallEventList [j].ServerEndTime
					    && Singleton<Role>.Inst.serverDateTime <= _mallEventList [j].ServerStartTime) {
						int _index = _mallEventList.FindIndex (Item => Item.Id.Equals (_mallEventList [j].Id));
						_idList.Add (_mallEventList [j].Id);					
					}
				}
			}

			DeleteList (_mallEventList, _idList);
			_mallEventList.Sort (CompareWlfareList);
		}

		foreach (KeyValuePair <UInt16, MallEventData> info in Singleton <Data>.Inst.malleventData) 
		{
			//新增活动从表格取数据
			List<MallEventData> _curList = GetMallEventDatas (info.Value.MainKind);
			// Entries already present, or whose MainKind has no list, are skipped or match none of
			// the branches below. The bounds here include both startDate and endDate.
			if (_curList != null && _curList.Exists (Item => Item.Id == info.Value.Id))
				continue;
			if (info.Value.MainKind == 2) {
				if (info.Value.Open) {														
					if (Singleton<Role>.Inst.serverDateTime >= info.Value.startDate) 
					{					
						if (Singleton<Role>.Inst.serverDateTime <= info.Value.endDate)
						{		
							Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Add (info.Value);							
						}
					}
				}
			} else if (info.Value.MainKind == 3) {
				if (info.Value.Open) {										
					if (Singleton<Role>.Inst.serverDateTime >= info.Value.startDate) {	
						if (Singleton<Role>.Inst.serverDateTime <= info.Value.endDate) 
						{							
							Singleton<Welfare_Surprise>.Inst.m_MallDailySpendList.Add (info.Value);
						}
					}
				}
			} else if (info.Value.MainKind == 4) {
				if (info.Value.Open) {						

					if (Singleton<Role>.Inst.serverDateTime >= info.Value.startDate) {	
						if (Singleton<Role>.Inst.serverDateTime <= info.Value.endDate) 
						{							
							Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Add (info.Value);
						}
					}
				}
			} else if (info.Value.MainKind == 5) {
				if (info.Value.Open) {					

					if (Singleton<Role>.Inst.serverDateTime >= info.Value.startDate) {
						if (Singleton<Role>.Inst.serverDateTime <= info.Value.endDate) 
						{							
							Singleton<Welfare_Surprise>.Inst.m_MallTotalSpendList.Add (info.Value);
						}
					}
				}
			}
		}

		// Re-sorts every list after the additions so index 0 again has the smallest TargetNum
		// before NewTime reads it.
		for (int i = 2; i < 6; i++) 
		{
			GetMallEventDatas ((byte)i).Sort (CompareWlfareList);
		}

		NewTime ();
	}

	//刪除活動
	private void DeleteList(List<MallEventData> iList,List<UInt16> iIdList)
	{
		for (int i = 0; i < iIdList.Count; i++) 
		{							
			// The ids were taken from this same list, so each lookup finds a match. A repeated id
			// removes one match per occurrence.
			int index=iList.FindIndex (Item => Item.Id.Equals (iIdList[i]));
			D.Log("***ReMoveList"+iIdList[i]);
			iList.RemoveAt (index);
		}
			
	}

	//刷新活动时间
	private void NewTime()
	{
		// Each end time comes from the first, lowest-target entry: server-range ids use
		// ServerEndTime and other ids use the config endDate. An empty list leaves the field
		// unchanged.
		if (m_MallDailyPayList.Count > 0) {
			if (!IsServerID (m_MallDailyPayList [0].MainKind, m_MallDailyPayList [0].Id)) {
				m_DailyPayTime = m_MallDailyPayList [0].endDate;
			}else
				m_DailyPayTime=m_MallDailyPayList[0].ServerEndTime;
		}
		if (m_MallDailySpendList.Count > 0) {
			if (!IsServerID (m_MallDailySpendList [0].MainKind, m_MallDailySpendList [0].Id)) {
				m_DailySpendTime = m_MallDailySpendList [0].endDate;
			}else
				m_DailySpendTime=m_MallDailySpendList[0].ServerEndTime;
		}
		if (m_MallTotalPayList.Count > 0) {
			if (!IsServerID (m_MallTotalPayList [0].MainKind, m_MallTotalPayList [0].Id)) {
				m_TotalPayTime = m_MallTotalPayList [0].endDate;
			}else
				m_TotalPayTime=m_MallTotalPayList[0].ServerEndTime;
		}
		if (m_MallTotalSpendList.Count > 0) {
			if (!IsServerID (m_MallTotalSpendList [0].MainKind, m_MallTotalSpendList [0].Id)) {
				m_TotalSpendTime = m_MallTotalSpendList [0].endDate;
			}else
				m_TotalSpendTime=m_MallTotalSpendList[0].ServerEndTime;
		}
	}
	public void Send_MoneyTreeTime()
	{
		// Sends a packet of two UInt32 values, 70 then 0, through ClientSocket.Send with arguments
		// 3 and 0; no reply is handled here.
		Packet packet = new Packet();
		packet.Add((UInt32)70);
		packet.Add((UInt32)0);
		ClientSocket.Send(3, 0, packet);
	}
	private List <MallEventData> GetMallEventDatas(byte iKind)
	{
		// Returns the member list itself rather than a copy, and null for any kind outside 2–5.
		// Callers must check for null.
		if (iKind == 2) {
			return m_MallDailyPayList;
		}
		if (iKind == 3) {
			return m_MallDailySpendList;
		}
		if (iKind == 4) {
			return m_MallTotalPayList;
		}
		if (iKind == 5) {
			return m_MallTotalSpendList;
		}
		return null;
	}
}
