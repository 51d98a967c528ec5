/*
 * Defines the shared data types of a Unity game client and the small tools they use. Packet
 * records such as rewards, random world events and achievement conditions read their fields with
 * Packet.Get in a fixed order, which must match how the packet was written. Table records cover
 * the mall, teams, plants, stages and animation timing. The tools are bit-flag wrappers, a
 * wrapping counter, a timer that fires on each expiry, and a fixed-point vector that keeps values
 * as integers scaled by 100. Several types read live state from Singleton instances (Role, Data,
 * Warrior, Society, WorldMap) when they are built or read, so their results depend on that state
 * at that moment.
 */
#define DEBUG_LEVEL_LOG

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One reward entry: a kind plus two numbers whose meaning depends on the kind. Both constructors
/// allocate exactly two parameters, and itemId and stackCount index into them.
/// </summary>
public struct RewardData
{
	public RewardData(EReward kind,uint para1,uint para2)
	{
		this.kind = kind;
		parameters = new uint[2];
		parameters[0]=para1;
		parameters[1]=para2;
	}


	/// <summary>
	/// Reads one byte for the kind, then two uints, in that order. The read order must stay as it
	/// is or later fields in the packet shift.
	/// </summary>
	public RewardData(ref Packet iPacket)
	{
		parameters = new uint[2];
		kind           = (EReward)iPacket.Get<byte>(0);
		parameters[0]  = iPacket.Get<uint>(0);
		parameters[1]  = iPacket.Get<uint>(0);
	}


	/// <summary>
	/// Maps each currency-like kind to a fixed display item id. For ClientItem, GangCallPeople and
	/// Item, the real item id is parameters[0], so a reward of kind Item with parameters {1203, 5}
	/// reports item 1203.
	/// </summary>
	public ushort itemId
	{
		get
		{
			switch (kind)
			{
				case EReward.Exp:
					return 65400;
				case EReward.Money:
					return 65401;
				case EReward.Cash:
					return 65402;
				case EReward.Achieve:
					return 65407;
				case EReward.GuildDevelop:
					return 65409;
				case EReward.Vip:
					return 65416;
				case EReward.GuildMoney:
					return 65419;
				case EReward.WarriorExp:
					return 65418;
				case EReward.Physical:
					return 65406;
				case EReward.Energy:
					return 65425;
				case EReward.ClientItem:
				case EReward.GangCallPeople:
				case EReward.Item:
					// The uint is truncated to ushort, so only its low 16 bits survive.
					return (ushort)parameters[0];
				case EReward.PVPMoney:
					return 65424;
				case EReward.Arrow:
					return 65429;
				case EReward.TaiChi:
					return 65430;
			}
			// Any kind not listed above falls through to 0.
			return 0;
		}
	}


	/// <summary>
	/// Amount-carrying kinds report parameters[1] as their count, GangCallPeople and Achieve always
	/// count as 1, and every other kind counts as 0.
	/// </summary>
	public uint stackCount
	{
		get
		{
			switch(kind)
			{
			case EReward.ClientItem:
				case EReward.GuildMoney:
				case EReward.WarriorExp:
				case EReward.Physical:
				case EReward.Energy:
				case EReward.PVPMoney:
				case EReward.Arrow:
				case EReward.TaiChi:
				case EReward.Cash:
				case EReward.Item:
				case EReward.Exp:
				case EReward.Money:
				case EReward.GuildDevelop:
				case EReward.Vip:
					return parameters[1];
				
				case EReward.GangCallPeople:
				case EReward.Achieve:
				
					return 1;

				default:{
					return 0;}
						
			}

		}

	}


	public EReward kind;

	[myatt(2)]
	public uint[] parameters;
	
}


public class MallData
{
	public MallData(){}

	/// <summary>
	/// Converts the OLE Automation date double stored in startTime, and does so again on every
	/// read; endDate works the same way with endTime.
	/// </summary>
	public DateTime startDate
	{
		get{
			return DateTime.FromOADate(startTime);
		}
	}

	public DateTime endDate
	{
		get{
			return DateTime.FromOADate(endTime);
		}
	}

	public ushort id;
	public byte open;
	public byte kind;
	public uint itemId;
	public uint itemNum;
	public byte storeTypeStr;
	public ushort sortOrder;

	public byte itemTag;

	public EMallLimitType limitedType;
	public ushort limitedTimes;
	public ushort limitDayBuyFlag;

	public byte  buyLimitType;
	public byte  buyLimitLevel;

	public EMallCostType costType;
	public uint anotherItemId;
	public uint originPrice;
	public uint discountPrice;

	public uint monthCardPrice;

	public byte saleType;
	public double startTime;
	public double endTime;
	public byte showCount;

	public byte SaleCycleDay;
}


public class IndianaPlayerBarData
{
	public byte PlayerIndex;
	public uint PlayerID;
	public string PlayerName;
	public uint PlayerPowerValue;
	public EGender PlayerGender;
	public ushort[] PlayerHeroesID;
	public ushort[] PlayerHeroesLv;
	public byte[] PlayerHeroesRank;
	public EFriendOrFoePlayerType PlayerType;
}

public class IndianaRewardDataBar
{
	public RewardData[] RewardList;

	public IndianaRewardDataBar() {}

	/// <summary>
	/// Allocates the array only. The RewardData elements are default structs whose parameters stay
	/// null until assigned.
	/// </summary>
	public IndianaRewardDataBar(int iInitNum)
	{
		RewardList = new RewardData[iInitNum];
	}
}



//购物界面点击道具传值结构体
public class DetailItemData
{
	public StageData m_StageData;
	public bool m_IsFromMall;
	public EMallType m_MallType;
}

//WorldRandomEvent数据封装类
public class WorldRandomEventData
{
	/// <summary>
	/// 随机事件ID
	/// </summary>
	public ushort EventID;
	/// <summary>
	/// 随机事件结束  即  随机事件结束时间之后  展示消失
	/// </summary>
	public DateTime EventEndTime;
	/// <summary>
	///角色是否已经初始化过一次
	/// </summary>
	public bool IsInit;
	/// <summary>
	/// 随机事件是否已经被展示过，一场事件对应一个玩家时要和其角色对应，否则切换角色随机事件再展示
	/// </summary>
	public bool IsEventShowed = true;

	public WorldRandomEventData() { }

	/// <summary>
	/// 更新随机事件数据并比较现在与上次数据给出是否需要展示的判定
	/// 注意：角色已经初始化过一次（即不是第一次从服务器获取并给该数据赋值时）
	/// </summary>
	/// <param name="iPacket"></param>
	public void UpdateEventData(ref Packet iPacket)
	{
		// The packet supplies the event id first, then its end time as an OLE Automation date.
		EventID = iPacket.Get<ushort>(0);
		DateTime CurrentEventEndTime = DateTime.FromOADate(iPacket.Get<double>(0));

		// The event counts as renewed only if its new end time is later than the stored one, and
		// it must still be running by server time.
		bool IsEventRenewed = EventEndTime < CurrentEventEndTime;
		bool BeforeEventEndTime = Singleton<Role>.Inst.serverDateTime < CurrentEventEndTime;
		
		// The first update only records data, because IsInit is still false. After that, a renewed
		// and still-running event clears IsEventShowed. Example: stored end 10:00, new end 12:00,
		// server time 11:00 marks it unshown.
		if (IsInit && IsEventRenewed && BeforeEventEndTime)
		{
			IsEventShowed = false;
		}
		// Set after the check, so the first update can never clear IsEventShowed.
		IsInit = true;

		EventEndTime = CurrentEventEndTime;
	}

	public TimeSpan GetTimeSpan()
	{
		// A closed event reports zero remaining time no matter what end time is stored.
		bool IsEventOpen = Singleton<WorldMap>.Inst.Query_IsRandomEventOpen(this);
		if (!IsEventOpen)
		{
			return new TimeSpan(0, 0, 0);
		}
		// This can be negative when server time has already passed EventEndTime.
		return EventEndTime - Singleton<Role>.Inst.serverDateTime;
	}
}

//为了修改特定技能cell的颜色的数据
public class SkillColorData
{
	public Color Color_BG;
	public Color Color_Cloud;
	public Color Color_LabelTop;
	public Color Color_LabelSide;

	public SkillColorData(Color iBG,Color iCloud,Color iLabelTop,Color iLabelSide)
	{
		Color_BG = iBG;
		Color_Cloud = iCloud;
		Color_LabelTop = iLabelTop;
		Color_LabelSide = iLabelSide;
	}
}

/// <summary>
///位运算属性值（1个字节） 给每位标值
/// </summary>
public struct BitSingleFlag
{
	public BitSingleFlag(byte iFlag)
	{
		flag = iFlag;
	}

	/// <summary>
	/// Reads and writes one bit of the single byte through Function.GetFlag and Function.SetFlag.
	/// Because this is a struct, the setter changes only the copy it is called on.
	/// </summary>
	public bool this[int index]
	{
		get
		{
			return Function.GetFlag(flag, index);
		}
		set
		{
			flag = Function.SetFlag(flag, index, value);
		}
	}

	public byte flag;
}


/// <summary>
/// 位运算属性值 给每位标值
/// </summary>
public struct BitMultiFlag
{
	public byte[] flags;


	/// <summary>
	/// 所有的标识量按照8位的倍数添加内存空间
	/// </summary>
	/// <param name="iBitNum">需要的位个数</param>
	public BitMultiFlag(int iBitNum)
	{
		// Zero or negative sizes throw, so a BitMultiFlag built this way always has at least one
		// byte.
		if (iBitNum <= 0)
		{
			throw new Exception("Bit Number Cannot Less Than 1");
		}

		// Rounds the bit count up to whole bytes, so 16 bits give 2 bytes and 10 bits also give 2
		// bytes.
		if (iBitNum % 8 == 0)
		{
			flags = new byte[iBitNum / 8];
		}
		else
		{
			flags = new byte[(iBitNum / 8) + 1];
		}
	}
	

	/// <summary>
	/// The setter stores the array returned by Function.SetFlag back into flags.
	/// </summary>
	public bool this[int index]
	{
		get
		{
			return Function.GetFlag(flags, index);
		}
		set
		{
			flags = Function.SetFlag(flags, index, value);
		}
	}

	/// <summary>
	/// A default-constructed BitMultiFlag has null flags and fails this check.
	/// </summary>
	public static bool IsVaild(BitMultiFlag iFlag)
	{
		return !(iFlag.flags == null || iFlag.flags.Length < 1);
	}

	/// <summary>
	/// Returns a bool rather than a new flag set: true when the two share at least one set bit.
	/// </summary>
	public static bool operator &(BitMultiFlag iFlagA, BitMultiFlag iFlagB)
	{
		if (!IsVaild(iFlagA) || !IsVaild(iFlagB))
		{
			return false;
		}

		// Only the bytes both arrays have are compared, so extra bytes in the longer one are
		// ignored.
		for (int i = 0; (i < iFlagA.flags.Length) && (i < iFlagB.flags.Length); i++)
		{
			if ((iFlagA.flags[i] & iFlagB.flags[i]) > 0)
			{
				return true;
			}
		}

		return false;
	}

}

#region 计数器相关工具
/// <summary>
/// 计数器
/// </summary>
public struct Counter
{
	/// <summary>
	/// Starts at 0, so the first Count() returns 1.
	/// </summary>
	private int m_Number;

	/// <summary>
	/// 返回构造以来的计数
	/// </summary>
	public int Count()
	{
		// Wraps to 0 instead of overflowing once it reaches int.MaxValue.
		if (m_Number == int.MaxValue)
		{
			m_Number = 0;
		}
		else
		{
			m_Number++;
		}
		return m_Number;
	}

	/// <summary>
	/// 获取目标计数和当前计数的差异
	/// </summary>
	/// <param name="iNumber"></param>
	/// <returns></returns>
	public int GetDiff(int iNumber)
	{
		// A negative stamp marks something never counted (ItemsCounter uses -1), and it reports
		// the largest possible age.
		if (iNumber < 0)
		{
			return Int32.MaxValue;
		}
		else if (iNumber > m_Number)
		{
			// A stamp above the current count means the counter has wrapped since. Example:
			// current 5, stamp 10 gives int.MaxValue - 5, an age near the top.
			return m_Number - iNumber + Int32.MaxValue;
		}
		else
		{
			return m_Number - iNumber;
		}
	}

	/// <summary>
	/// 清空计数
	/// </summary>
	public void Clear()
	{
		m_Number = 0;
	}
}

/// <summary>
/// 给出时间后，返回是否超出
/// </summary>
public class GetEndTime
{
	public delegate void CallFunction();

	private DateTime m_EndTime;
	private bool m_IsGetTime;
	public CallFunction m_Func;
	private double m_Milliseconds;

	public GetEndTime(double iMilliseconds)
	{
		m_Milliseconds = iMilliseconds;
		// Starts an hour in the past, so the very first TimeisUP call already reports the time as
		// up.
		m_EndTime = System.DateTime.Now.AddHours(-1);
		m_IsGetTime = false;
	}

	private void GetTime()
	{
		m_EndTime = System.DateTime.Now.AddMilliseconds(m_Milliseconds);
		m_IsGetTime = false;
	}

	/// <summary>
	/// 返回连续计时后是否超出预设时间
	/// </summary>
	/// <returns></returns>
	public bool TimeisUP()
	{
		// Reports expiry and fires m_Func once; m_IsGetTime then stops it from firing again until
		// the timer restarts.
		if (System.DateTime.Now > m_EndTime && !m_IsGetTime)
		{
			m_IsGetTime = true;
			if (m_Func != null)
			{
				m_Func();
			}
			return true;
		}
		// The call after a reported expiry restarts the period from now and returns false.
		// Example: with 1000 ms, true at t, false at t+0.1 s, next true after t+1.1 s.
		if (m_IsGetTime)
		{
			GetTime();
		}
		return false;
	}
}

/// <summary>
/// 返回新的物品（每次设置个数都加1，若最大值，则这次设置为0）
/// </summary>
public class ItemsCounter
{
	/// <summary>
	/// A struct held in a class field, so Count() and Clear() change this stored counter in place.
	/// </summary>
	private Counter m_Counter;
	private int[] m_ItemsNumber;

	public ItemsCounter(int iItemNum)
	{
		// With fewer than one item the array stays null.
		if (iItemNum < 1)
		{
			return;
		}

		m_ItemsNumber = new int[iItemNum];
		for (int i = 0; i < m_ItemsNumber.Length; i++)
		{
			// -1 means the item was never set, which GetDiff treats as the oldest possible.
			m_ItemsNumber[i] = -1;
		}
	}

	public void Set(int iItemIndex)
	{
		if (iItemIndex < 0 || iItemIndex >= m_ItemsNumber.Length)
		{
			return;
		}
		// Stamps the item with the next counter value, so a later Set always gets a higher stamp
		// until the counter wraps.
		m_ItemsNumber[iItemIndex] = m_Counter.Count();
	}

	/// <summary>
	/// 返回iItemIndex1，iItemIndex2隔多久设置的  较新物品的索引，若相同则返回iItemIndex2
	/// </summary>
	/// <param name="iItemIndex1"></param>
	/// <param name="iItemIndex2"></param>
	/// <returns></returns>
	public int GetNewer(int iItemIndex1, int iItemIndex2)
	{
		// Either index out of range gives -1.
		if (iItemIndex1 < 0 || iItemIndex1 >= m_ItemsNumber.Length || iItemIndex2 < 0 || iItemIndex2 >= m_ItemsNumber.Length)
		{
			return -1;
		}

		// A smaller age means a more recent Set. Example: Set(0) stamps 1 and Set(1) stamps 2, so
		// the ages are 1 and 0 and index 1 is returned.
		int i1 = m_Counter.GetDiff(m_ItemsNumber[iItemIndex1]);
		int i2 = m_Counter.GetDiff(m_ItemsNumber[iItemIndex2]);

		// Equal ages, including two items never set, fall to iItemIndex2.
		if (i1 < i2)
		{
			return iItemIndex1;
		}
		else
		{
			return iItemIndex2;
		}
	}

	public void Clear()
	{
		m_Counter.Clear();
		for (int i = 0; i < m_ItemsNumber.Length; i++)
		{
			m_ItemsNumber[i] = -1;
		}
	}
}

#endregion

/// <summary>
/// 放大100倍的Vector3
/// 
/// PS.在战斗运算中部能使用浮点
/// </summary>
public class HEVector3
{
	public int x;
	public int y;
	public int z;

	public HEVector3(int x, int y, int z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public Vector3 vector3
	{
		get
		{
			// Each stored integer is one hundredth of a Unity unit, so x = 150 becomes 1.5f.
			return new Vector3(x * 0.01f, y * 0.01f, z * 0.01f);
		}
	}

	public static HEVector3 zero
	{
		get
		{
			// Builds a new instance on every access, so fields initialised from zero or one never
			// share an object.
			return Vector3.zero.ToHEVector3();
		}
	}

	public static HEVector3 one
	{
		get
		{
			return Vector3.one.ToHEVector3();
		}
	}
}

/// <summary>
/// Vector3扩展方法集合
/// </summary>
public static class Vector3Util
{
	public static HEVector3 ToHEVector3(this Vector3 value)
	{
		// Floors rather than rounds: 1.239 becomes 123, and -0.001 becomes -1.
		return new HEVector3(Mathf.FloorToInt(value.x * 100), Mathf.FloorToInt(value.y * 100), Mathf.FloorToInt(value.z * 100));
	}
}

/// <summary>
/// AnimatorData封装
/// </summary>
public struct AnimatorData
{
    public AnimatorData(ushort Id)
    {
        this.Id = Id;
        approachTime = 0;
        // Always ten attack slots, each with a hit time and a total time of 0.
        attackTime = new AttackTimeData[10];
        for (int i = 0; i < attackTime.Length; i++)
        {
            attackTime[i].hitTime = 0;
            attackTime[i].totalTime = 0;
        }
    }

    /// <summary>
    /// 攻击时间结构体 
    /// </summary>
    public struct AttackTimeData
    {
        /// <summary>
        /// 命中时间
        /// </summary>
        public ushort hitTime;

        /// <summary>
        /// 攻击动作总时间
        /// </summary>
        public ushort totalTime;
    }

    public ushort Id;

    /// <summary>
    /// 靠近时间
    /// </summary>
    public ushort approachTime;

    [myatt(10)]
    public AttackTimeData[] attackTime;
}

public class TownSaveData
{
	public TownSaveData(){}



	public byte GetStageAchieve(ushort stageId)
	{
		StageData data;

		// An unknown stage id, or a puzzle with no stored stars, gives 0 stars.
		if (!Singleton<Data>.Inst.stageData.TryGetValue(stageId,out data))
		{
			return 0;
		}

		if (!puzzleAchieves.ContainsKey(data.m_StagePreface))
		{
			return 0;
		}

		switch ((EStageDifficulty)data.m_HardLevel)
		{
			case EStageDifficulty.Normal:
				// puzzleAchieves holds one value per puzzle (stage preface) that stacks difficulties:
				// 0-3 stars are Normal, 4-6 Nightmare and 7-9 Hell. For example, a stored 8 gives
				// Normal 3, Nightmare 3 and Hell 2.
				return (byte)Mathf.Clamp(puzzleAchieves[data.m_StagePreface],0,3);
				
			// Example: a stored 5 gives Nightmare 2; a stored 3 or less gives 0.
			case EStageDifficulty.Nightmare:
				if (puzzleAchieves[data.m_StagePreface] > 3 )
				{
					return (byte)Mathf.Clamp(puzzleAchieves[data.m_StagePreface] - 3,0,3);
				}
				return 0;
				
			case EStageDifficulty.Hell:
				if (puzzleAchieves[data.m_StagePreface] > 6 )
				{
					return (byte)Mathf.Clamp(puzzleAchieves[data.m_StagePreface] - 6,0,3);
				}
				return 0;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Overwrites the stored value for the puzzle instead of keeping the higher one, so the caller
	/// passes the stacked total.
	/// </summary>
	public void AddPuzzleAchieve(byte puzzleId,byte star)
	{
		
		if (!puzzleAchieves.ContainsKey(puzzleId))
		{
			puzzleAchieves.Add(puzzleId,star);
		}
		else
		{
			puzzleAchieves[puzzleId] = star;
		}
	}

	public byte rewardFlag;

	public Dictionary<byte,byte> puzzleAchieves = new Dictionary<byte, byte>();
}

public class TeamInfo {
	public ushort stageId;

	public byte mateCount;
	public byte mateMax;

	public string leaderName = string.Empty;
}
public class TeamMateInfo
{
	public TeamMateInfo()
	{
		// The mates array comes from its field initializer before this body runs, so the loop
		// fills all three slots.
		teamId = 0;
		leaderIndex = 0;
		for (int i = 0; i < mates.Length; i++)
		{
			mates[i] = new TeamMate();
		}
	}

	public uint teamId;
	public byte leaderIndex;
	public TeamMate[] mates = new TeamMate[3];

	public class TeamMate
	{
		public uint roleId;
		public string name = string.Empty;
		public bool ready;
		public uint score;
		public ushort weaponId;
	}
}


public class PlantData
{
	public PlantData(uint plantId,int objectsCount)
	{
		Id = plantId;
		// The count is only a capacity hint; the list starts empty.
		objects = new List<PlantObjectData>(objectsCount);
	}

	public uint Id;
	public List<PlantObjectData> objects;
}

public class PlantObjectData
{
	public EPlantObject kind;
	public int phase;
	public int parameter;
	
	public string model = string.Empty;
	
	public HEVector3 position = HEVector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 scale = Vector3.one;
	public Vector3 collider = Vector3.zero;
}

public struct NpcStageFlag
{
	/// <summary>
	/// KillAll reads bit index 1 of this byte through Function.GetFlag.
	/// </summary>
	public byte flag;

	/// <summary>
	/// 杀光所有敌人
	/// </summary>
	public bool KillAll{get{return Function.GetFlag(flag, 1);}}
}
public struct GetHeros
{
	public byte HeroID;                                                    //俠客ID
	public ushort ObjID;                                                   //物品ID
	public ushort ObjNum;                                                  //物品Num
	public EGetHero type;                                                  //類型(None,Scrap碎片,Intact整隻)
	public ItemData ItemData;                                              //整隻物品資料
	public GetHeros(ushort iID, ushort Num, EGetHero iType)
	{
		ObjID = iID;
		ObjNum = Num;
		type = iType;
		// When the item is missing, a new empty ItemData is used so the struct field is still set.
		if (Singleton<Data>.Inst.itemData.ContainsKey(ObjID))
		{
			Singleton<Data>.Inst.itemData.TryGetValue(ObjID, out ItemData);
		}
		else
		{
			ItemData = new ItemData();
			D.Log("找不到物品索引!!");
		}
		// Ids 43001 to 43048 are treated as whole-hero items, and the hero id is the offset: 43005
		// gives HeroID 5. For Scrap, the item id becomes 1000 lower, so 43005 gives 42005.
		if (iID >= 43001 && iID <= 43048)
		{
			HeroID = (byte)(iID - 43000);
			if (type == EGetHero.Intact)
				ObjID = iID;
			else if (type == EGetHero.Scrap)
				ObjID = (ushort)(iID - 1000);
			else
				D.Log("整隻俠客物品ID正確，但沒給類型[整隻]或[碎片]");
		}
		else
		{
			// Any other id overrides the passed type to None, with HeroID 0.
			type = EGetHero.None;
			HeroID = 0;
		}
	}
}

/// <summary>
/// 成就封装类
/// </summary>
public struct AchievementData2
{
	public ushort Id;									//成就ID
	public byte Seitch;									//开关
	public bool Hide;

	//UI信息
	public UIFeats.ETab ETab;							//成就类型(冒险，挑战，英雄)
	public byte ChildTab;								//小项类型(副本，精英，剧本)
	public uint ChildTabID;								//小项类型ID
	public byte Leve;									//品质(绿，蓝，紫，金，1.普通，2.少成就.3.多成就)
	public string PicStr;								//图标类型(文字"Picture")
	public uint PicId;									//图标类型ID
	public uint Explanation;							//成就条件

	//成就条件信息
	public EAchievementkind Condition;					//成就状态充种类
	[myatt(4)]
	public uint[] ConditionParamete;
	public byte UILinkID;								//前后置成就ID

	//完成标志成成就结束
	public ushort CompleteMark;							//完成状态

	//标注成就是否领奖
	public ushort AwardMark;							//领奖状态

	//奖励
	[myatt(3)]
	public RewardData[] Reward;

	public Color GetColor()
	{
		EItemColor col = EItemColor.White;

		// Leve values 2 to 5 and 12 to 15 pick the same four colours in pairs; anything else stays
		// White.
		switch (Leve)
		{
			case 2:
			case 12:
				col = EItemColor.Green;
				break;
			case 3:
			case 13:
				col = EItemColor.Blue;
				break;
			case 4:
			case 14:
				col = EItemColor.Purple;
				break;
			case 5:
			case 15:
				col = EItemColor.Gold;
				break;
		}

		// Consts.Achievement is indexed by the numeric value of EItemColor.
		return Consts.Achievement[(byte)col];
	}

}

/// <summary>
/// 成就条件参数
/// </summary>
public struct AchievementCondition
{
	public AchievementCondition(Packet packet)
	{
		// Mixes values taken from the local Role and Society singletons with values read from the
		// packet. The packet reads must keep exactly this order.
		Leve = Singleton<Role>.Inst.roleData.level;
		VIP = Singleton<Role>.Inst.roleData.vip;
		SignIN_AllDay = Singleton<Role>.Inst.roleData.dailyLoginDays;
		Spend_Silver = packet.Get<uint>(0);
		Spend_Gold = packet.Get<uint>(0);
		Store_Gold = Singleton<Role>.Inst.roleData.totalDepositCash;
		Fail = packet.Get<uint>(0);
		TeamPower = packet.Get<uint>(0);
		Heronumber = packet.Get<ushort>(0);
		HeroMartialArts = packet.Get<uint>(0);
		AssistanceTreasure = packet.Get<uint>(0);
		SnatchTreasure = packet.Get<uint>(0);
		WineFraction = packet.Get<uint>(0);
		SteelComobo = packet.Get<uint>(0);
		SteelTime = packet.Get<uint>(0);
		SteelNumber = packet.Get<uint>(0);
		SocietyLeve = Singleton<Society>.Inst.m_PlayerGuildData.GuildLv;
		SocietySignature = packet.Get<uint>(0);
		Demonstrate = packet.Get<uint>(0);
		Friends = packet.Get<uint>(0);
		CarryFriends = packet.Get<uint>(0);
		// A count, then that many uints keyed by ERanking 0, 1, 2 and so on in packet order.
		ushort rankValue = packet.Get<ushort>(0);
		Rank = new Dictionary<ERanking, uint>(rankValue);
		for (byte i = 0; i < rankValue; i++)
		{
			Rank.Add((ERanking)i, packet.Get<uint>(0));
		}
		Steelcombination = packet.Get<byte>(0);
		SignIN = packet.Get<ushort>(0);
		ClothesFraction = packet.Get<uint>(0);
		ClothesComobo = packet.Get<uint>(0);
		ClothesSteelCombination = packet.Get<byte>(0);
		ClothesNumber = packet.Get<uint>(0);
		WineNumber = packet.Get<uint>(0);
		EyesightNumber = packet.Get<uint>(0);
		EyesightFraction = packet.Get<uint>(0);
		Sorts = packet.Get<uint>(0);
		PVP_KillNum = packet.Get<uint>(0);
		PVP_WinCount_Mix = packet.Get<ushort>(0);
		PVP_WinCount_Team = packet.Get<ushort>(0);
		PVP_WeekScore = packet.Get<ushort>(0);
		// Both dictionaries are created before GatWarriorData, because a struct constructor must
		// assign every field before it calls an instance method, and that method clears them.
		HeroRank_Initial = new Dictionary<EHeroRank, byte>();
		HeroRank = new Dictionary<EHeroRank, byte>();
		// Hero counts come from the local warrior list, not from the packet.
		GatWarriorData();
	}

	/// <summary>
	/// 主角等級
	/// </summary>
	public ushort Leve;

	/// <summary>
	/// VIP
	/// </summary>
	public byte VIP;

	/// <summary>
	/// 一天内 收徽（签到数）
	/// </summary>
	public ushort SignIN;

	/// <summary>
	/// 累积签到天数
	/// </summary>
	public ushort SignIN_AllDay;

	/// <summary>
	/// 累计消费银币(一次即时竞猜花1)
	/// </summary>
	public uint Spend_Silver;

	/// <summary>
	/// 累计花费元宝值
	/// </summary>
	public uint Spend_Gold;
	
	/// <summary>
	/// 累计充值元宝（充值额度）
	/// </summary>
	public uint Store_Gold;

	/// <summary>
	/// 挑战失败次数
	/// </summary>
	public uint Fail;

	/// <summary>
	/// 冥想等级
	/// </summary>
	public uint TeamPower;

	/// <summary>
	/// 英雄数量(类型-数量)
	/// </summary>
	public ushort Heronumber;
	
	/// <summary>
	/// 英雄武功总和
	/// </summary>
	public uint HeroMartialArts;

	/// <summary>
	/// 英雄排序之和
	/// </summary>
	public uint Sorts;

	/// <summary>
	/// 外观分值
	/// </summary>
	public uint ClothesFraction;

	/// <summary>
	/// 外观钢甲的数量
	/// </summary>
	public byte ClothesSteelCombination;

	/// <summary>
	/// 外观的套数
	/// </summary>
	public uint ClothesNumber;

	/// <summary>
	/// 宝箱总和（拥有数量）
	/// </summary>
	public uint SnatchTreasure;

	/// <summary>
	/// 夺宝次数
	/// </summary>
	public uint AssistanceTreasure;
	
	/// <summary>
	/// 装备强化等级
	/// </summary>
	public uint WineFraction;

	public uint WineNumber;

	/// <summary>
	/// 钢甲合击等级
	/// </summary>
	public uint Steelcombination;
	
	/// <summary>
	/// 钢甲次数
	/// </summary>
	public uint SteelTime;

	/// <summary>
	/// 钢甲数量
	/// </summary>
	public uint SteelNumber;

	/// <summary>
	/// 社团等级
	/// </summary>
	public ushort SocietyLeve;
	
	/// <summary>
	/// 社团签到
	/// </summary>
	public uint SocietySignature;

	/// <summary>
	/// 大武修炼等级
	/// </summary>
	public uint Demonstrate;

	/// <summary>
	/// 好友数
	/// </summary>
	public uint Friends;

	/// <summary>
	/// 带领好友数
	/// </summary>
	public uint CarryFriends;

	/// <summary>
	/// 主角排行(排行类型 - 名次)
	/// </summary>
	public Dictionary<ERanking, uint> Rank;

	/// <summary>
	/// 英雄星级数(0+,1+,2+........)
	/// </summary>
	public Dictionary<EHeroRank, byte> HeroRank;
	
	/// <summary>
	/// 英雄初始
	/// </summary>
	public Dictionary<EHeroRank, byte> HeroRank_Initial;

	/// <summary>
	/// 眼神属性：数量
	/// </summary>
	public uint EyesightNumber;

	/// <summary>
	/// 眼神属性值：分数
	/// </summary>
	public uint EyesightFraction;

	/// <summary>
	/// 钢甲合击
	/// </summary>
	public uint SteelComobo;

	/// <summary>
	/// 合戎
	/// </summary>
	public uint ClothesComobo;

	/// <summary>
	/// 竞技场击杀玩家人数
	/// </summary>
	public uint PVP_KillNum;

	/// <summary>
	/// 混战成功次数
	/// </summary>
	public ushort PVP_WinCount_Mix;

	/// <summary>
	/// 团队混战成功次数
	/// </summary>
	public ushort PVP_WinCount_Team;

	/// <summary>
	/// 竞技场周最高积分
	/// </summary>
	public ushort PVP_WeekScore;

	
	//读取所有武侠信息
	private void GatWarriorData()
	{
		//从服务器解析过来的英雄数值(HeroRank)清空(如果解析顺序发生改变就会造成数量错误)并将数值重新赋予为0
		HeroRank.Clear();
		// Both tallies are rebuilt from scratch on each call.
		HeroRank_Initial.Clear();
		//获取到本地数据库中的英雄数据(Singleton<Warrior>.Inst.warriors)
		foreach (WarriorSaveData data in Singleton<Warrior>.Inst.warriors.Values)
		{
			//获取到本地数据库中表格数据(data.npcId)
			HeroData HD = new HeroData();
			Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)data.npcId,out HD);
			if (!HeroRank.ContainsKey((EHeroRank)data.star))
			{
				//给解析好的数据内添加本地数据库中英雄数据对应星级的数量
				HeroRank.Add((EHeroRank)data.star, 0);
			}


			// Each warrior is also counted under its hero's LowestRank from the table, alongside
			// its current star.
			if (!HeroRank_Initial.ContainsKey(HD.LowestRank))
			{
				HeroRank_Initial.Add(HD.LowestRank, 0);
			}

			//解析好的数据  => 星级对应的数量+1
			HeroRank[(EHeroRank)data.star]++;
			// Example: warriors at stars 2, 2 and 4 give HeroRank {2: 2, 4: 1}.
			HeroRank_Initial[HD.LowestRank]++;
		}
	}
}

public struct CombineModelParas
{
	public string ModelName;
	public string MaterialName;
	public string AnimControllerName;
	
	public ESkeleton m_Skeleton;

	public CombineModelParas(string iModel,string iMaterial,ESkeleton iSkeleton)
	{
		ModelName = iModel;
		MaterialName = iMaterial;
		m_Skeleton = iSkeleton;
		// The animation controller name is always derived from the skeleton and is never passed
		// in.
		AnimControllerName = m_Skeleton.GetName();
	}
}

public struct RoleAttackParas
{
	public ActionData ActionData;
	public float Accelerate;  //传入加速度
	public float TotalTime;
	/// <summary>
	/// If not given, Accelerate defaults to 1 and TotalTime to 0; the Get properties only forward
	/// fields of ActionData.
	/// </summary>
	public RoleAttackParas(ActionData iActionData, float iAccelerate=1f,float iTotalTime = 0f)
	{
		ActionData=iActionData;
		Accelerate=iAccelerate;
		TotalTime = iTotalTime;
	}

	public ushort GetFrontTime
	{
		get
		{
			return ActionData.m_SpellTime;
		}
	}

	public byte GetFrontID
	{
		get
		{
			return ActionData.m_SpellId;
		}
	}

	public byte GetBehindID
	{
		get
		{
			return ActionData.m_AttackId;
		}
	}

	public SkillEffect[] GetEffects
	{
		get
		{
			return ActionData.m_Effects;
		}
	}
}

public struct RoleHitParas
{
	#region HUD颜色

	private static Color Color_Red = new Color32(255, 91, 91, 255);
	private static Color Color_LRed = new Color32(223,148,148,255);
	private static Color Color_LYellow = new Color32(255,223,164,255);
	private static Color Color_White = new Color32(255,255,255,255);
	private static Color Color_Green = new Color32(179,224,187,255);
	private static Color Color_Purple = new Color32(232,123,249,255);
	#endregion

	public RoleHitParas(ERoleHitKind iHitKind, HitFlag iHitFlag, int iHitValue, uint iNewHP, uint iAttackerID = 0, ushort iDataID = 0) //发起打击的武侠  仅供系统造成伤害或打击时用
	{
		this.HitKind = iHitKind;
		this.HitFlag = iHitFlag;
		this.HitValue = iHitValue;
		this.CurrentHP = iNewHP;
		this.AttackerID = iAttackerID;
		this.DataID = iDataID;
	}

	public Color GetHUDColor(bool iIsFriend)
	{
		// A positive HitValue returns green before DamageType is looked up, so no data table is
		// read for it.
		if (HitValue > 0)
		{
			return Color_Green;
		}

		// Direct damage is purple for friends and enemies alike; StrikeBack hits always land here.
		if (DamageType == EDamageType.Direct)
		{
			return Color_Purple;
		}
		// For friends, every other hit uses light yellow, critical or not.
		if (iIsFriend)
		{
			return Color_LYellow;
		}
		else
		{
			// For enemies, Status hits are purple; the rest are red when critical and white
			// otherwise.
			if (HitKind == ERoleHitKind.Status)
			{
				return Color_Purple;
			}
			return HitFlag.m_Critical ? Color_Red : Color_White;
		}
	} 

	/// <summary>
	/// Motion is shown only for a negative value from a skill attack.
	/// </summary>
	public bool ShowMotion { get { return HitValue < 0 && HitKind == ERoleHitKind.BeSkillAttack; } }

	//私有
	private EDamageType DamageType
	{
		get{
			switch(HitKind)
			{
				case ERoleHitKind.BeSkillAttack:
					// DataID indexes the skill table for skill hits and the status table for
					// status hits. For any other kind it is not used here.
					return Singleton<Data>.Inst.m_SkillData[SkillDataID].DamageType;
				case ERoleHitKind.Status:
					return Singleton<Data>.Inst.m_StatusData[StatusDataID].hurtKind;
				case ERoleHitKind.StrikeBack:
					return EDamageType.Direct;
				default:
					return EDamageType.Normal;
			}
		}
	}

	public ushort SkillDataID
	{
		get
		{
			// Reports 0 unless the hit is a skill attack; StatusDataID follows the same rule for
			// status hits.
			return HitKind == ERoleHitKind.BeSkillAttack ?
				DataID : (ushort)0;
		}
	}

	public ushort StatusDataID { get { return HitKind == ERoleHitKind.Status ? DataID : (ushort)0; } }

	public ERoleHitKind HitKind;
	public uint AttackerID;
	public ushort DataID;
	public HitFlag HitFlag;
	public int HitValue;
	public uint CurrentHP;
}
