/*
 * Holds the logged-in role's client state as a singleton: login details, role data, flag arrays,
 * skill hot keys and town entries. Login and city requests are written into Packets and passed to
 * ClientSocket.Send. Currency and energy checks compare roleData values. When a value is short,
 * they open a UICheckBox whose callbacks close it, run the caller's CloseCallback and may open a
 * purchase UI. Cleared stages are bits in m_RDBFlagS, from which star counts, stage access and the
 * highest stage per difficulty are computed. The city position lives in the last Setting account.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Role : Singleton<Role>
{
	//角色账户、登录服务器相关信息
	public string loginAccount = string.Empty;
	public string loginPassword = string.Empty;
	/// <summary>
	/// Bit flags read with Function.GetFlag; CheckPrice tests the Pay bit here before offering a
	/// recharge popup.
	/// </summary>
	public byte[] appAuthenticateSwitch = new byte[4];
	public ELogin loginKind = ELogin.None;
	public uint roleId = 0;
	public ushort loginServerVersion = 0;
	public ushort loginServerGroup = 0;
	public ushort loginServerId = 0;
	public uint loginCheckCode = 0;
	public EAccount accountKind = EAccount.Normal;
	public TimeSpan serverTimeSpan = TimeSpan.Zero;
	public DateTime serverDateTime = DateTime.MinValue;
	public DateTime serverStartTime;
	
	//part 1: 
	public bool m_IsDepositDoubleStart = false;
	public DateTime m_DepositDoubleStartTime;
	public DateTime m_DepositDoubleEndTime;
	public uint m_DepositBuyFlag = 0;

	//part 2:
	public byte m_AcceptMonthCard = 0;
	public byte m_AcceptThankCard = 0;
	public DateTime m_MonthDueDate;
	
	public bool m_IsOnlineReward = false;
	public DateTime m_OnlineReward;
	public DateTime m_OnlineRewardStartTime;
	public DateTime m_OnlineRewardEndTime;
	
	public Dictionary<byte, Spread> SpreadData = new Dictionary<byte, Spread>();
	
	public RoleData roleData = new RoleData();
	public AppearanceData appearanceData = new AppearanceData();
	/// <summary>
	/// Reset reallocates this to the same 30 bytes, clearing every flag.
	/// </summary>
	public byte[] commonFlag = new byte[1 * 30];        
	public byte[] activityFlag = new byte[1 * (13)];
	public DateTime[] BoxTime = new DateTime[3];
	public ushort passStageChance = 0;
	public Dictionary<ushort, ushort> skills = new Dictionary<ushort, ushort>();
	public Dictionary<EWeapon, SkillHotKey> skillHotKeys = new Dictionary<EWeapon, SkillHotKey>();
	public DateTime physicalRestoreTime;
	public DateTime energyRestoreTime;
	
	//神秘卷轴特性
	public byte[] m_MysteryScrollLevel = new byte[6];       //6类神秘卷轴当前等级(灵感、力量、体魄、怒气、金币、经验)
	public byte[] m_MysteryScrollPoint = new byte[2];       //进度,前1个是当前，后1个是之前(0~100)
	public byte[] m_MysteryScrollActive = new byte[3];      //神秘卷轴可供选择的3个特性标识，值为卷轴类别索引 1~6
	
	//活动副本的数据
	public byte[] SaveActivityRedPoint = null;//Activity小红点
	public byte[] SaveactivityTimes = null;//开启活动的次数
	
	//根基系统
	public ushort[] m_FoundationFlag = new ushort[3];       //招财，物品转换，次数 offset in bits
	
	public Dictionary<byte, byte> towns = new Dictionary<byte, byte>();
	
	//后台管理功能屏蔽
	public HashSet<byte> functionRestricted = new HashSet<byte>();

	public ushort m_AllStarCount = 0;		//收集悬赏令总星数(包含每个小关卡的星数)
	//导师信息
	public ushort m_CurStageID = 1;
	/// <summary>
	/// One entry per difficulty 0 to 2, filled by GetHighestStage with world IDs, never below 1
	/// after its first loop.
	/// </summary>
	public ushort[] m_HighestStageID = new ushort[3];
	
	public bool m_IsDialogueSign = true;
	
	public ushort m_CurPuzzleID = 0;//主线当前进行中的ID
	public byte m_CurPuzzleCount = 0;//悬赏令当前进行中的数量
	public EPuzzleLevel m_CurPuzzleLevel = EPuzzleLevel.Common;//悬赏令当前进行中的难度
	
	public InfoTmpData m_PlayerInfo = null;
	public InfoTmpData[] m_WarriorInfoAy = new InfoTmpData[3];//启动游戏进角色选择界面的时候就请求这是数据
	
	public ActivityStageData[] m_ASDataAy = new ActivityStageData[3];//启动游戏进角色选择界面的时候就请求这是数据
	
	/// <summary>
	/// Bit array indexed by stage sign; a set bit marks that stage as done and is read by every
	/// stage query below.
	/// </summary>
	public RDBFlagS m_RDBFlagS = new RDBFlagS();
	
	/// <summary>
	/// Allocated lazily on first read, sized to the number of entries in Data's activity table.
	/// Assigning null makes the next read allocate a fresh zeroed array.
	/// </summary>
	public byte[] activityTimes
	{
		get
		{
			if(SaveactivityTimes == null)
			{
				SaveactivityTimes = new byte[Singleton<Data>.Inst.m_DactivityData.Count];
			}
			return SaveactivityTimes;
		}
		set
		{
			SaveactivityTimes = value;
		}
	}
	
	/// <summary>
	/// Same lazy allocation as activityTimes, sized to the same activity count.
	/// </summary>
	public byte[] ActivityRedPoint
	{
		get
		{
			if(SaveActivityRedPoint == null)
			{
				SaveActivityRedPoint = new byte[Singleton<Data>.Inst.m_DactivityData.Count];
			}
			return SaveActivityRedPoint;
		}
		set
		{
			SaveActivityRedPoint = value;
		}
	}
	
	/// <summary>
	/// Reads 0 when roleData is null instead of throwing.
	/// </summary>
	public float expRate { get { return roleData != null ? roleData.expRate : 0f; } }

	public byte[] m_Flags_PuzzleResetCountAy = new byte[900];
	
	public Dictionary<ushort, uint> m_DicActionFlag = new Dictionary<ushort, uint>();
	
	public bool buyEnergyShowDetail = false;
	public bool m_IOS_Submittal = false;
	public bool m_IsGameGetItme = true;
	
	/// <summary>
	/// Replaces role and appearance data, clears skills, hot keys, towns and restrictions, and
	/// resets the other game singletons. The login fields, activity flags and puzzle fields are
	/// left as they are.
	/// </summary>
	public void Reset()
	{
		roleData = new RoleData();
		appearanceData = new AppearanceData();
		commonFlag = new byte[1 * 30];    
		functionRestricted.Clear();
		skills.Clear();
		skillHotKeys.Clear();
		passStageChance = 0;
		towns.Clear();
		Bag.Inst.Reset();
		Social.Inst.Reset();
		Warrior.Inst.Reset();
		SquencerMgr.Reset();
		Chat.Inst.Reset();
		Welfare_Surprise.Inst.Reset();
		Welfare.Inst.Reset();
		Leaderboard.Inst.Reset();
		StageTimer.Clear();
		Notifications.init = false;
		WorldMap.Inst.Reset();
		m_RDBFlagS = new RDBFlagS();
	}
	
	public void BindingCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
	}
	
	/// <summary>
	/// Waits for the resource path to load and sends nothing unless the version state is Normal.
	/// The packet starts with two constants, the check code and the login kind. A reconnect then
	/// adds a zero byte, the account and the password. Other logins add the account kind and that
	/// kind's fields, and an unknown kind sends no credentials.
	/// </summary>
	public IEnumerator SendLogin()
	{
		yield return CoroutineMgr.StartCoroutineEx(RMSGlobal.LoadResourcePath()).coroutine;
		if(RMS.VersionState != EVersionState.Normal)
			yield break;
		
		Packet sendPacket = new Packet();        
		sendPacket.Add(10102u);
		sendPacket.Add((byte)1);
		sendPacket.Add(loginCheckCode);
		sendPacket.Add(Convert.ToByte(loginKind));
		if(loginKind == ELogin.Reconnect)
		{
			sendPacket.Add(Convert.ToByte(0));
			sendPacket.Add(loginAccount);
			sendPacket.Add(loginPassword);
		}
		else
		{
			sendPacket.Add(Convert.ToByte(accountKind));
			switch(accountKind)
			{
			case EAccount.Normal: sendPacket.Add(loginAccount); sendPacket.Add(loginPassword); break;
			// Facebook and Weixin put a fixed "000000" string between account and password, so the
			// field count differs per kind.
			case EAccount.Facebook: sendPacket.Add(loginAccount); sendPacket.Add("000000"); sendPacket.Add(loginPassword); break;
			// Guest sends two empty strings in place of account and password.
			case EAccount.Guest: sendPacket.Add(string.Empty); sendPacket.Add(string.Empty); break;
			case EAccount.Weixin: sendPacket.Add(loginAccount); sendPacket.Add("000000"); sendPacket.Add(loginPassword); sendPacket.Add(loginAccount); break;
			default: break;
			}
		}
		ClientSocket.Send(EPacketHead.Common, EOrder.Login, sendPacket, true, true);
	}
	
	public void SendPlatform()
	{
		Packet sendPacket = new Packet();
		sendPacket.Add((byte)1);
		// The request body is a single constant byte.
		ClientSocket.Send(EPacketHead.Platform, EOrder.PlatformInfo, sendPacket, true, true);
	}
	
	public void SetColorLv(byte index, byte colorLv)
	{
	}
	
	public TownSaveData GetTown(byte m_Area)
	{
        return new TownSaveData();
	}
		
	public void SetTown(byte m_Area, TownSaveData townSaveData, bool updateRedDot = true)
	{
	}
		
	public void SetTown(byte iId, byte iValue)
	{
		// Dictionary.Add throws ArgumentException if iId is already present, so each town ID can
		// be set only once until Reset clears the map.
		towns.Add(iId, iValue);
	}

	public bool GetTownFlag(byte m_Area, int rewardIndex)
	{
		return true;
	}

	public void SetTownFlag(byte m_Area, byte flag)
	{
	}

	//红点部分
    
	/// <summary>
	/// 提示悬赏令是否有可领取的奖励
	/// </summary>
	/// <returns></returns>
	public bool PuzzleHaveRedDot()
	{
		foreach (var item in Singleton<Data>.Inst.townData.Keys)
		{
			TownPuzzleRewardData scpTownPuzzleRewardData;
			if (!Singleton<Data>.Inst.townPuzzleRewardData.TryGetValue(item, out scpTownPuzzleRewardData))
			{
			}
			else
			{
				int achieveCount = GetTownAchieve((byte)item);
				for (int i = 0; i < scpTownPuzzleRewardData.reward.Length; i ++)
				{
					//提示奖励未领取
					if (GetTownFlag((byte)item, i + 1))
					{
						continue;
					}
					if (scpTownPuzzleRewardData.reward[i].reward == 0)
					{
						continue;
					}
					if (achieveCount >= scpTownPuzzleRewardData.reward[i].condition)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public int GetTownAchieve(byte m_Area)
	{
		int achieve = 0;
		
		return achieve;
	}

	public byte GetPuzzleAchieve(byte m_Area, byte m_StagePreface)
	{
		return 0;
	}

	public byte GetStageAchieve(ushort stageId)
	{
        return 0;
	}
	
	public void SetStageAchieve(ushort stageId, byte star)
	{
		StageData scpStageData;
		if(!Singleton<Data>.Inst.stageData.TryGetValue(stageId, out scpStageData))
			return;
		
		switch((EStageDifficulty)scpStageData.m_HardLevel)
		{
		case EStageDifficulty.Nightmare: star += (byte)3; break;
		case EStageDifficulty.Hell: star += (byte)6; break;
		}
	}

	public void SetHotKey(EWeapon weaponKind, SkillHotKey hotKey)
	{
		// Inserts or overwrites, so the last hot key set for a weapon wins.
		if(!skillHotKeys.ContainsKey(weaponKind))
			skillHotKeys.Add(weaponKind, hotKey);
		else
			skillHotKeys[weaponKind] = hotKey;
	}

	public ushort GetWeaponSkillID(EWeapon weaponKind, byte hotKeyIndex)
	{
		if (!skillHotKeys.ContainsKey(weaponKind))
			return 0;
		// hotKeyIndex is 1-based: index 1 reads skillId[0]. A weapon with no hot key entry yields
		// skill 0.
		return skillHotKeys[weaponKind].skillId[hotKeyIndex - 1];
	}
	
	public bool ActivityHaveRedDot(ushort activityId)
	{
        return true;
	}
	
	public bool ActivityHaveRedDot()
	{
		return false;
	}
	#region 判断消费货币
	/// <summary>
	/// 检查某种消费货币是否足够
	/// </summary>
	public bool CheckPrice(ECurrency iCurrency, uint iPrice, bool iOpenAddPoint = true, CloseCallback iCallback = null)
	{
		switch(iCurrency)
		{
		case ECurrency.Money:
			if(roleData.money < iPrice)
			{
				if(iOpenAddPoint)
					UIs.OpenUI<UICheckBox>(Text.Get(640078), Text.Get(640079), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(CallBack_CheckPrice_Money), iCallback);
				else
					UIs.AddCenterMessage(Text.Get(640078), false);
                return false;
			}
			break;
		case ECurrency.Cash:
			if(roleData.cash < iPrice)
			{
				// With the Pay bit clear, no recharge callback is attached, so iCallback is not
				// run for this path.
				if (!Function.GetFlag(Singleton<Role>.Inst.appAuthenticateSwitch, (int)(EclientData_Authenticate.Pay)))
				{
					UIs.OpenUI<UICheckBox>(Text.Get(50524), Text.Get(50524), Text.Get(111));
					D.Log("????,功能未知");
				}
				else if (iOpenAddPoint)
		            				UIs.OpenUI<UICheckBox>(Text.Get(640076), Text.Get(640077), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(CallBack_CheckPrice_Cash), iCallback);
		            			else
					UIs.AddCenterMessage(Text.Get(640076), false);
				return false;
			}
			break;
		case ECurrency.VCash:
			if(roleData.cash < iPrice)
			{
				if (!Function.GetFlag(Singleton<Role>.Inst.appAuthenticateSwitch, (int)(EclientData_Authenticate.Pay)))
				{
					UIs.OpenUI<UICheckBox>(Text.Get(50524), Text.Get(50524), Text.Get(111));
					D.Log("????,功能未知");
				}
				else if (iOpenAddPoint)
				 	UIs.OpenUI<UICheckBox>(Text.Get(640076), Text.Get(640077), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(CallBack_CheckPrice_Cash), iCallback);
				else
		            			UIs.AddCenterMessage(Text.Get(640076), false);
				return false;
			}
			break;
		default:
			break;
		}

        return true;
	}
	//立即充值消费弹窗回调
	private void CallBack_CheckPrice_Cash(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
	{
		switch(iResult)
		{
		case UICheckBox.ECheckResult.True:
			UIs.OpenUI<UIDeposit>();
			break;
		}
		if(iParam != null)
			((CloseCallback)iParam).Invoke();
		UIs.CloseUI<UICheckBox>();
	}
	//铜币消费弹窗回调(招财)
	private void CallBack_CheckPrice_Money(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
	{
		switch(iResult)
		{
		case UICheckBox.ECheckResult.True:
			UIs.OpenUI<UIBuy_interface>(EUISell.BuySilver);
			break;
		}
		if(iParam != null)
			((CloseCallback)iParam).Invoke();
		UIs.CloseUI<UICheckBox>();
	}
	
	#endregion

	#region 购买或恢复活力值
	/// <summary>
	/// Refuses with a message when physical has already reached physicalLimit, since buying more
	/// would exceed the cap.
	/// </summary>
	private bool CheckBuyEnergy()
	{
		if(roleData.physical >= roleData.physicalLimit)
		{
			UIs.AddCenterMessage(Text.Get(952), false);
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 检查角色体魄是否足够，若不足弹窗提示购买
	/// </summary>
	/// <returns><c>true</c> 足够<c>false</c> 不足</returns>
	public bool CheckEnergy(int checkValue, bool showMessgae = true)
	{
		if(roleData.physical >= checkValue)
		{
			return true;
		}
		else if(roleData.physical >= roleData.physicalLimit)
		{
			if(showMessgae)
			{
				UIs.AddCenterMessage(Text.Get(478), false);
			}
		}
		else
		{
			if(showMessgae)
			{
				buyEnergyShowDetail = false;
				BuyEnergy(UICheckBox.ECheckResult.False) ;
			}
			return false;
		}
		return false;
	}
	
	/// <summary>
	/// 恢复体魄购买回调
	/// </summary>
	/// <param name="result">
	/// A <see cref="UICheckBox.ECheckResult"/>
	/// </param>
	/// <param name="param">
	/// A <see cref="System.Object"/>
	/// </param>
	public void BuyEnergy(UICheckBox.ECheckResult result = UICheckBox.ECheckResult.False, object param = null, bool extraCheck = false)
	{
		if(result != UICheckBox.ECheckResult.False)
			UIs.CloseUI<UICheckBox>();

		if(!CheckBuyEnergy())
			return;
	}
	
	
	//检查并排序
	private int SortEnergyItem(ushort a, ushort b)
	{
		ItemData itemdataA;
		if(!Singleton<Data>.Inst.itemData.TryGetValue(a, out itemdataA))
			return 0;
		ItemData itemdataB;
		if(!Singleton<Data>.Inst.itemData.TryGetValue(b, out itemdataB))
			return 0;
		if(itemdataA.effects[1].value < itemdataB.effects[1].value)
			return -1;
		else if(itemdataA.effects[1].value > itemdataB.effects[1].value)
			return 1;
		return 0;
	}

	/// <summary>
	/// On success, stops if energy is already full or the role's VIP level has no entry in vipData,
	/// showing a message for the latter.
	/// </summary>
	private void BuyEnergyQueryCallback(bool success, EUISell[] ids)
	{
		if(success)
		{
			if(!CheckBuyEnergy())
				return;
			if(!Singleton<Data>.Inst.vipData.ContainsKey((ushort)Singleton<Role>.Inst.roleData.vip))
			{
				UIs.AddCenterMessage(Text.Get(961), false);
				return;
			}
		}
	}

	/// <summary>
	/// 恢复体魄检测回调
	/// </summary>
	/// <param name="result">
	/// A <see cref="UICheckBox.ECheckResult"/>
	/// </param>
	/// <param name="param">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <param name="extraCheck">
	/// A <see cref="System.Boolean"/>
	/// </param>
	private void EnergyCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		// The box is closed before the result is handled, so an early return from CheckBuyEnergy
		// leaves no box open.
		UIs.CloseUI<UICheckBox>();
		switch (result)
		{
			case UICheckBox.ECheckResult.True:
				if(!CheckBuyEnergy())
					return;
				break;
		}
	}
	
	private void EnergyUIConsumerCallback(bool success, EUISell id)
	{
		if(success)
		{
         			UIs.AddCenterMessage(Text.Get(960), false);
		}
	}

	/// <summary>
	/// 检查购买离线体魄是否成功
	/// </summary>
	public void OfflineEnergyChooseCallback(int choosedIndex, RewardData rewardData)
	{
		// A negative index means nothing was chosen.
		if(choosedIndex < 0)
			return;
	}
	private void BuyOfflineEnergyCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch (result)
		{
			case UICheckBox.ECheckResult.True:
			UIs.CloseUI<UICheckBox>();
				break;
			case UICheckBox.ECheckResult.False:
			UIs.CloseUI<UICheckBox>();
				break;
		}
	}
	
	#endregion
	
	
	/// <summary>
	/// Recounts from zero. One is added per stage whose type is 2, sign is positive, bit is set in
	/// m_RDBFlagS and m_StageTypeToBigorSmall is 2.
	/// </summary>
	public void GetPuzzleStarCount()
	{
		m_AllStarCount = 0;
		foreach(var item in Data.Inst.stageData)
		{
			if((item.Value as StageData).m_StageType == 2)
			{
				if((item.Value as StageData).m_StageSign > 0)
				{
					if(Function.GetFlag(m_RDBFlagS.m_FlagsByteArray, ((item.Value as StageData).m_StageSign)))
					{
						if((item.Value as StageData).m_StageTypeToBigorSmall == 2)
						{
							m_AllStarCount ++;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Starts each difficulty at 1, then checks world keys 1 through the dictionary's count. For a
	/// type 1 world, the last stage sign is ID*1000 + StageCount*10 + 1 plus the difficulty.
	/// Example: world 3 with StageCount 5 gives 3051, 3052, 3053. When that stage is done and the
	/// next world exists with LevelLimit at or below the role level, the difficulty's entry becomes
	/// ID + 1. Later worlds overwrite earlier ones.
	/// </summary>
	public void GetHighestStage()
	{
		for(byte nDiffType = 0; nDiffType < 3; nDiffType++)
		{
			m_HighestStageID[nDiffType] = 1;
		}
		
		ushort tmpStageSign = 0;
		StageData tmpStageData;
		WorldData tmpWorlddata;
		
		for(int i = 1; i <= (Data.Inst.WorldDataDic.Count); i++)
		{
			if(Data.Inst.WorldDataDic.TryGetValue((ushort)i , out tmpWorlddata))
			{
				if((tmpWorlddata as WorldData).Type == 1)
				{
					tmpStageSign = (ushort)((tmpWorlddata as WorldData).ID * 1000 
					+ (tmpWorlddata as WorldData).StageCount * 10 + 1);
					for(byte nDiffType = 0; nDiffType < 3; nDiffType++)//难度
					{	
						WorldData nextWorldData;
						if(Data.Inst.stageData.TryGetValue(tmpStageSign, out tmpStageData)
						&& tmpStageData.m_StageType == 2
						&& tmpStageData.m_StageSign > 0
						&& Function.GetFlag(m_RDBFlagS.m_FlagsByteArray, (ushort)(tmpStageData.m_StageSign))
						&&Data.Inst.WorldDataDic.TryGetValue((ushort)(i+1) , out nextWorldData)
						&&Singleton<Role>.Inst.roleData.level>=nextWorldData.LevelLimit)
						{
							m_HighestStageID[nDiffType] = (ushort)((tmpWorlddata as WorldData).ID);
							m_HighestStageID[nDiffType] ++;
						}
						tmpStageSign ++;
					}
				}
			}
		}
		
		// Keeps difficulty 1's value before the adjustment below, so the difficulty 2 check can
		// tell whether it was lowered.
		ushort Tmp = m_HighestStageID[1];
		// If difficulty 1 has caught up with difficulty 0, it is stepped back one world when the
		// ...1 stage of world m_HighestStageID[0] is not done, floored at 1.
		if(m_HighestStageID[1] >= m_HighestStageID[0] &&Data.Inst.WorldDataDic.TryGetValue(m_HighestStageID[0], out tmpWorlddata))
		{
			tmpStageSign = (ushort)((tmpWorlddata as WorldData).ID * 1000 
			+ (tmpWorlddata as WorldData).StageCount * 10 + 1);
			if(Data.Inst.stageData.TryGetValue(tmpStageSign, out tmpStageData)
			&& !Function.GetFlag(m_RDBFlagS.m_FlagsByteArray, (ushort)(tmpStageData.m_StageSign)))
			{
				m_HighestStageID[1] --;
				if(m_HighestStageID[1] <=0)
				{
					m_HighestStageID[1] = 1;
				}
			}
		}
		
		// Difficulty 2 never exceeds difficulty 1. When they are equal and difficulty 1 was not
		// lowered, difficulty 2 steps back if the ...2 stage of world m_HighestStageID[0] is not
		// done.
		if(m_HighestStageID[2] > m_HighestStageID[1])
		{
			m_HighestStageID[2] = m_HighestStageID[1];
		}
		else if(m_HighestStageID[2] == m_HighestStageID[1]
		&& Tmp == m_HighestStageID[1]
		&&Data.Inst.WorldDataDic.TryGetValue(m_HighestStageID[0], out tmpWorlddata))
		{
			tmpStageSign = (ushort)((tmpWorlddata as WorldData).ID * 1000 
			+ (tmpWorlddata as WorldData).StageCount * 10 + 2);
			if(Data.Inst.stageData.TryGetValue(tmpStageSign, out tmpStageData)
			&& !Function.GetFlag(m_RDBFlagS.m_FlagsByteArray, (ushort)(tmpStageData.m_StageSign)))
			{
				m_HighestStageID[2] --;
			}
		}
	}
	
	public int Query_StageStarNum(int iStageID)
	{
		// iStageID is matched against each stage's m_Area, so this collects every stage in that
		// area.
		List<StageData> iLstStage = new List<StageData>(Singleton<Data>.Inst.stageData.Values).FindAll(delegate(StageData x){ return x.m_Area == iStageID; });
		string log = string.Format("※ StageID : {0}, Count : {1}", iStageID, iLstStage.Count);
		D.LogWarning(log);
		
		int iTotal_PerfectStage_StarNum = 0;
		// Counts one per stage with m_StageTypeToBigorSmall 2 whose bit is set, not per star.
		for(int i = (0); i < iLstStage.Count; i++)
		{
			StageData record = iLstStage[i] as StageData;
			if(record.m_StageTypeToBigorSmall != 2)
				continue;
			
			bool iIsPerfect = Singleton<Role>.Inst.GetRDBFlag(record.m_StageSign);
			if(iIsPerfect)
			{
				iTotal_PerfectStage_StarNum++;
			}
		}
		return iTotal_PerfectStage_StarNum;
	}
	
	#region 关卡是否开放
	/// <summary>
	/// An unknown ID returns false with no message. The first prerequisite bit is always tested.
	/// The second is tested only when its sign is above 0, and either one unset shows a message and
	/// returns false.
	/// </summary>
	public bool CheckStageSign( ushort iID )
	{
		StageData scpStageData;
		if(Data.Inst.stageData.TryGetValue(iID, out scpStageData))
		{
			//检查前置关卡是否通关
			if(!Function.GetFlag( Role.Inst.m_RDBFlagS.m_FlagsByteArray, (ushort)(scpStageData as StageData).m_PreposStageSignOne )
			|| ((scpStageData as StageData).m_PreposStageSignTwo > 0 && !Function.GetFlag( Role.Inst.m_RDBFlagS.m_FlagsByteArray, (ushort)(scpStageData as StageData).m_PreposStageSignTwo )))
			{
				UIs.AddCenterMessage( Text.Get(700063), false );
				return false;
			}
		}
		else
		{
			return false;
		}
		return true;
	}
	#endregion
	#region 友盟统计通关率
	public void SetRDBFlag(int iSign, bool iBool)
	{
		// Sets or clears the bit at iSign in m_RDBFlagS; this is the state the stage queries above
		// read.
		Function.SetFlag(m_RDBFlagS.m_FlagsByteArray, iSign, iBool);
	}
	
	public bool GetRDBFlag(int iSign)
	{
		return Function.GetFlag(m_RDBFlagS.m_FlagsByteArray, iSign);
	}
	#endregion
	
	public void Send_20_060(byte iType)
	{
		// Below the activity's open level nothing is sent.
		if(roleData.level<Singleton<ActivityRedDot>.Inst.ActivityOpenLv(iType))
		{
			return;
		}
		Packet SendPacket = Packet.GetTemp();
		SendPacket.Add(iType);
		ClientSocket.Send(EPacketHead.Activity, EOrder.ActivityCountGetReq, SendPacket, true, true);
	}
	
	public bool CheckDepositDoubleStart()
	{
		bool bl = false;
		// Both bounds are strict, so at exactly the start or end time the bonus reads as inactive.
		if(m_IsDepositDoubleStart 
				&& serverDateTime > m_DepositDoubleStartTime
				&& serverDateTime < m_DepositDoubleEndTime)
		{
			bl = true;
		}
		
		return bl;
	}
	
	//按照进入游戏默认城市buildind之间的距离加载对应的城市里buildind之间的距离
	public IEnumerator LoadDefaultPosInCity()
	{
		// Loads only while the default is still zero. If the plant data has no StartPoint, the
		// default stays zero and the next call loads again.
		if(DefaultPosInCity == Vector3.zero)
		{
			RMSSystemObject tempObject = new RMSSystemObject();
			yield return CoroutineMgr.StartCoroutineEx(Data.Inst.LoadPlantData(2101u, tempObject)).coroutine;
			if(tempObject.data == null)
			{
				// Missing plant data becomes an empty PlantData, so the loop below finds nothing
				// rather than throwing.
				tempObject.data = new PlantData(2101u, 0);
			}
			
			PlantData _PlantData = tempObject.data as PlantData;
			for(int i=0; i<_PlantData.objects.Count; i++)
			{
				if(_PlantData.objects[i].kind == EPlantObject.StartPoint)
				{
					DefaultPosInCity = (_PlantData.objects[i].position).vector3;
					break;
				}
			}
		}
		yield return true;
	}
	
	Vector3 DefaultPosInCity = Vector3.zero;
	/// <summary>
	/// Stored in the last account of Setting. With no accounts, reads return zero and writes are
	/// dropped.
	/// </summary>
	public Vector3 PosInCity
	{
		get
		{
			if(Singleton<Setting>.Inst.accounts.Count == 0)
			{
				return Vector3.zero;
			}
			return Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count - 1].m_CityPos;
		}
		set
		{
			if(Singleton<Setting>.Inst.accounts.Count == 0)
			{
				return;
			}
			Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count - 1].m_CityPos = value;
		}
	}
	
	///等setting中相应数据加载完再调用
	public void LoadPosInCity()
	{
		if(PosInCity == Vector3.zero)
		{
			PosInCity = DefaultPosInCity;
		}
	}
	
	public void SendToEnterCity(ushort iZoneID)
	{
		Packet SendPacket = Packet.GetTemp();
		// The packet carries the Enter code followed by the zone ID.
		SendPacket.Add((ushort)ECity.Enter);
		SendPacket.Add(iZoneID);
		ClientSocket.Send(EPacketHead.City, EOrder.CitySquareGetReq, SendPacket, true, false);
	}

	/// <summary>
	/// The city's entry naming no zone (the city gate, the drum's walk): the server picks it. Zone
	/// 0 is the lobby's own entry, sent as the lobby opens.
	/// </summary>
	public void SendToEnterCity()
	{
		Packet SendPacket = Packet.GetTemp();
		// Only the Enter code is written, with no zone field, which is what lets the server
		// choose.
		SendPacket.Add((ushort)ECity.Enter);
		ClientSocket.Send(EPacketHead.City, EOrder.CitySquareGetReq, SendPacket, true, false);
	}
}
