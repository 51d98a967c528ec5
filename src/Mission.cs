/*
 * Holds daily-mission state, which callers write through the Set* properties and read through the
 * Get* ones. GetConditionNumber turns a mission type and up to three table parameters into a
 * target count. CheckMunberDoShowMessage uses that target to show a centre message when an
 * incoming daily-mission update first reaches it. The InsertColorcode overloads wrap item names or
 * plain text in colour codes from Consts tables. Show logs the stored state and the whole mission
 * table.
 */
using Mathf = UnityEngine.Mathf;

public class Mission : Singleton<Mission>
{
	#region 資料安置區

    #region 每日任務漸進提示
    /// <summary>
    /// One daily-mission slot; index matches an incoming update to its stored slot.
    /// </summary>
    public class DailyMissionData
    {
        public ushort index;
        public DailyMission DailyMission;
        public EMissionResult Reward;
    }
    private ushort m_Score;//13.累積積分【ushort】
    private byte m_RefreshCount;//16.免費物刷新次數【byte】
    /// <summary>
    /// Thirty slots, all null until filled. CheckMunberDoShowMessage and Show read every slot, so
    /// every slot must be set first.
    /// </summary>
    private DailyMissionData[] m_DailyMissionData = new DailyMissionData[30];    //11.每日任務
    /// <summary>
    /// 376 completion flag bytes. They are exposed only through GetDailyFlag, which returns this
    /// array itself, so callers can write into it.
    /// </summary>
    private byte[] m_DailyFlag = new byte[376];//41.每日任務完成旗標
    private byte m_CompleteCount;//42.完成次數【byte】
    private SpecialMission m_SpecialMission;//43.特殊任務資訊【SpecialMission】
    private EMissionResult m_SpecialReward; //49.特殊任務獎勵
    /// <summary>
    /// Set as a side effect of GetConditionNumber for some activity missions, and read through
    /// GetSpecialCont.
    /// </summary>
    private ushort m_SpecialCont;
	public ELinkUIName m_UIName;//界面跳轉Index
	public EWhereToGuild M_INUIName;//界面跳轉


    #region 70. 公告物品資訊

    //【公告物品資訊】
    //公告物品資訊
    //獎勵物ID：獎勵品
    //需完成儀式：需完成的任務儀式
	public class AnnounceData
	{
		public uint RewardID;
		public byte Fraction;//要剔除不可觸碰任務的積分
	}
    
	/// <summary>
	/// Three announced entries, null until SetAnnounceData replaces the array.
	/// </summary>
	private AnnounceData[] m_AnnounceData = new AnnounceData[3];

    #endregion

    /// <summary>
    /// Starts true and is set to false once CheckMunberDoShowMessage shows its message; nothing
    /// here sets it back.
    /// </summary>
    public bool m_TF = true;

	#endregion
	#endregion
	#region 任務遊戲
	/// <summary>
	/// Write-only setters; the array setters replace the stored array reference rather than copying
	/// its contents.
	/// </summary>
	public ushort SetScore { set { m_Score = value; } }
    public byte SetRefreshCount { set { m_RefreshCount = value; } }
    public byte SetCompleteCount { set { m_CompleteCount = value; } }
    public SpecialMission SetSpecialMission { set { m_SpecialMission = value; } }
    public EMissionResult SetSpecialReward { set { m_SpecialReward = value; } }
	public AnnounceData[] SetAnnounceData { set { m_AnnounceData = value; } }

	public DailyMissionData[] SetDailyMissionData{ set { m_DailyMissionData = value; }}

    /// <summary>
    /// Read-only getters; the array getters return the stored arrays themselves.
    /// </summary>
    public ushort GetScore { get { return m_Score    ; } }
    public byte GetRefreshCount { get { return m_RefreshCount; } }
    public byte GetCompleteCount { get { return m_CompleteCount; } }
    public SpecialMission GetSpecialMission { get { return m_SpecialMission; } }
    public DailyMissionData[] GetDailyMissionData { get { return m_DailyMissionData; } }
    public byte[] GetDailyFlag { get { return m_DailyFlag; } }
    public EMissionResult GetSpecialReward { get { return m_SpecialReward; } }
    public ushort GetSpecialCont { get { return m_SpecialCont; } }
    public AnnounceData[] GetAnnounceData { get { return m_AnnounceData; } }
    private enum EAtlas : byte
    {
        Common = 0,
        Item = 10,
    }
    public enum EMissionResult : byte
    {
        Undone = 0,
        Conform = 1,
        Complete = 2,
    }

    #endregion

	/// <summary>
	/// Compares, for slots whose index equals iData.index, the stored count and the new count
	/// against the target from GetConditionNumber. The message shows only when the stored count is
	/// below the target and the new one reaches it, the role is level 4 or higher, and the cap (30
	/// minus the completion count, as a byte) is above zero, which holds for counts up to 29. The
	/// stored slot is left unchanged here.
	/// </summary>
	public void CheckMunberDoShowMessage(DailyMissionData iData)
    {
        //判定是否有完成能解鎖尚未解鎖的每日任務
        //任務條件
        byte t_missioncountmax = (byte)(30 - GetCompleteCount);//每天最多要能完成的最高任務次數
        // Every slot is visited and its index read, so none may be null.
        for (byte i = 0; i < GetDailyMissionData.Length; i++)
        {
            if (GetDailyMissionData[i].index != iData.index) continue;//只確認同個任務的索引
            
            bool t_b1 = false; //前次未達成任務條件
            bool t_b2 = false; //本次已達成任務條件
            //串表
            MissionData t_mission_data;
            // The condition type and parameters come from the mission table, looked up by the
            // stored slot's mission Id.
            Singleton<Data>.Inst.missionData.TryGetValue(GetDailyMissionData[i].DailyMission.Id, out t_mission_data);
            uint MissionCondition = Mission.Inst.GetConditionNumber(t_mission_data.Condition, t_mission_data.Parametric);

            // Example: target 5, stored count 4 and new count 5 give t_b1 false and t_b2 true, so
            // the message can show.
            if (GetDailyMissionData[i].DailyMission.Number >= MissionCondition) t_b1 = true;
            if (iData.DailyMission.Number >= MissionCondition) t_b2 = true;

            //當必需轉出提示訊息的時候
            if (!t_b1 && t_b2 && Role.Inst.roleData.level >= 4 && t_missioncountmax > 0)
            {
                m_TF = false;
                UIs.AddCenterMessage(string.Format(Text.Get(550059)),false);
            }
        }
        
    }
    /// <summary>
    /// Returns the target count for a mission type from up to three parameters; types without a
    /// case return 0.
    /// </summary>
    public uint GetConditionNumber(EMissionType iEmissionType, params uint[] iparameter)
    {
        // An array with fewer than three entries is copied into a zero-filled array of three and
        // the call repeats, so every case can read indices 0 to 2. For example, {5} becomes {5, 0,
        // 0}. A null array skips this step.
        if ((iparameter != null) && (iparameter.Length < 3))
        {
            uint[] t_int = new uint[3];
            for (int i = 0; i < iparameter.Length; i++)
            {
                t_int[i] = iparameter[i];
            }
            return GetConditionNumber(iEmissionType, t_int);
        }

        switch (iEmissionType)
        {
            #region 任務系統
            case EMissionType.None:
                return 0;
            case EMissionType.Stage:		//0.領主對戰													完成戰役
                return iparameter[1];
            case EMissionType.ArmorUpgrade:	//1.裝備等級													強化裝備
                return iparameter[1];
            case EMissionType.Armorforging:	//2.裝備階級													驅魔/役魔
                return iparameter[1];
            case EMissionType.WarriorLevel:	//3.武將等級													猶有未及
                // Prefers [2] unless it is 0: {x, 0, 7} gives 7, {x, 4, 0} gives 4, and {x, 4, 7}
                // gives 7.
                if (iparameter[1] == 0) return iparameter[2];
                else if (iparameter[2] == 0) return iparameter[1];
                else return iparameter[2];
            case EMissionType.Experience:	//4.經驗値						//成就									累積經驗値
                return iparameter[0];
            case EMissionType.Activity:		//5.活動													開放活動
                return iparameter[1];
            case EMissionType.ActivityAppoint: //6.指定活動 參數[1]    款式，參數【1】為【0】時讀 [2]，參數【1】為【2】時讀 [3]，參數【1】為【4】時讀 [4] 
                // [0] selects the activity subtype.
                EMissionType_ActivityAppoint t_ActivityAppoint = (EMissionType_ActivityAppoint)(byte)iparameter[0];
                switch (t_ActivityAppoint)
                {
                    case EMissionType_ActivityAppoint.Steel:		    //剷點秘技 
                        return iparameter[1] == 0 ? iparameter[2] : iparameter[1];

                    case EMissionType_ActivityAppoint.Worldboss:		    //世界BOSS 
                    default:
                        // Here [1] values of 2, 3 and 4 set m_SpecialCont to 3, 6 and 9, and any
                        // other value leaves it unchanged. The target is always [2].
                        if (iparameter[1] == 2)     //Player Killer【2】
                        {
                            m_SpecialCont = 3;
                        }
                        else if (iparameter[1] == 3)     //Guild Killer【3】
                        {
                            m_SpecialCont = 6;
                        }
                        else if (iparameter[1] == 4)     //Player Killer Boss【4】
                        {
                            m_SpecialCont = 9;
                        }
                        return iparameter[2];
                }
            case EMissionType.Faction:	//7.陣營									完成戰役打倒魔王    參數【1】狀態編號
                return iparameter[1];
            case EMissionType.FriendContact:	//8.好友連絡						好友列表
                return iparameter[1];
            case EMissionType.Spend:	//9.花費						         搖獎機
                // [0] selects the spend subtype. Explore reads [1], UISpend reads [2], and other
                // subtypes read [1] unless it is 0, then [2].
                switch ((EMissionType_Spend)(byte)iparameter[0])
                {
                    case EMissionType_Spend.Explore:		    //探索挑戰 
                        return iparameter[1];
                    case EMissionType_Spend.UISpend:		    //指定UI型態 參數【1】為1，參數【1】為1【2】///常備Spend參數【1】為2
                        return iparameter[2];
                    default:   //默認值  參數【1】為【0】時沒有 [1] 則讀 [2]  
                        return iparameter[1] == 0 ? iparameter[2] : iparameter[1];
                }

            case EMissionType.Consume:	//10.消費						         金幣神廟ㄝ
                // Obj reads [2]; other subtypes read [1], falling back to [2] when [1] is 0.
                EMissionType_Consume t_Consume = (EMissionType_Consume)(byte)iparameter[0];
                switch (t_Consume)
                {
                    case EMissionType_Consume.Obj:		    //指定道具 參數【1】為1，參數【1】為1【2】///常備Spend參數【1】為2
                        return iparameter[2];
                    default:   //默認值  參數【1】為【0】時沒有 [1] 則讀 [2]  
                        return iparameter[1] == 0 ? iparameter[2] : iparameter[1];
                }
            case EMissionType.Fraction:	//12.累積積分													完成任務
                return iparameter[1];
            case EMissionType.SpecialMission:  //13.特殊任務
                // Returns the first non-zero of [2], [1] and [0]: {7, 0, 0} gives 7, and {7, 3, 0}
                // gives 3.
                return iparameter[2] != 0 ? iparameter[2] : iparameter[1] != 0 ? iparameter[1] : iparameter[0]; //特殊任務優先判定實例，再判定類型與索引
            case EMissionType.Voice:	//11.每日任務//沒有用的
                return iparameter[0];
            case EMissionType.Equipment:	//15.使用裝備													全員換裝
                return iparameter[1];
            case EMissionType.Skill:	//18.使用技能													完成戰役
                return iparameter[0];
            case EMissionType.SToreConslumption:	//38.獅子商會消費
                // Returns [1] when it is above 0, otherwise [2].
                return iparameter[1] > 0 ? iparameter[1] : iparameter[2];

            case EMissionType.UITransport:
                return iparameter[1];


			#endregion
		}
		// Reached by types with no case above.
		return 0;
	}
	/// <summary>
	/// 色碼控制(道具表)
	/// </summary>
	public string InsertColorcode(RewardData iRewardData, params EColorcode[] iEColorcode)
	{
		// Looks up the reward's item, and an unknown item id yields an empty string. With no
		// colours given, the ItemData overload uses the item's own rarity colour through the
		// EItemColor overload; otherwise it uses the first colour given.
		ItemData temp_Data;
		if (Singleton<Data>.Inst.itemData.TryGetValue(iRewardData.itemId, out temp_Data))
			return InsertColorcode(temp_Data, iEColorcode);
		else
			return string.Empty;
	}
    /// <summary>
    /// 色碼控制(道具表)
    /// </summary>
    public string InsertColorcode(ItemData iItemData, params EColorcode[] iEColorcode)
    {
        //如果沒有指定，就是道具的顏色
        if (iEColorcode.Length == 0)
            return InsertColorcode(Text.Get(iItemData.name), iItemData.color);
        else
            return InsertColorcode(Text.Get(iItemData.name), iEColorcode);
    }
    /// <summary>
    /// 色碼控制(和ItemData共用EColorcode)
    /// </summary>
    public string InsertColorcode(string istring, params EColorcode[] iEColorcode)
    {
        // Only the first colour code is used. The text is wrapped between that code's
        // Consts.InsertColorAy prefix and the closing tag "[-]".
        if (iEColorcode.Length < 1) return istring;
        return string.Format("{0}{1}{2}", Consts.InsertColorAy[(byte)iEColorcode[0]], istring, "[-]");
    }
    public string InsertColorcode(string istring, EItemColor iEItemColor)
    {
        // The enum's byte value indexes Consts.Rare_InsertColorAy, so the table needs an entry for
        // every EItemColor value used.
        return string.Format("{0}{1}{2}", Consts.Rare_InsertColorAy[(byte)iEItemColor], istring, "[-]");
    }
    public string InsertHeroColorcode(ItemData iItemData)
    {
        // Same wrapping, but the hero tier table is indexed by the item's colour.
        return string.Format("{0}{1}{2}", Consts.Hero_Tier_ColorCode[(byte)iItemData.color], Text.Get(iItemData.name), "[-]");
    }
    /// <summary>
    /// 測試格式
    /// </summary>
    public void Show()
    {
        // Debug dump through D.Log. It reads the special mission and every daily slot, so all of
        // them must be set.
        D.Log("累積積分 = " + GetScore);
        D.Log("免費刷新次數 = " + GetRefreshCount);
        D.Log("完成次數 = " + GetCompleteCount);
        D.Log("特殊任務ID = " + GetSpecialMission.Id);

        for (int i = 0; i < GetSpecialMission._Data.Length; i++)
        {
            D.Log("特殊任務:[" + i + "]任務型態 = " + GetSpecialMission._Data[i].Type);
            D.Log("特殊任務:[" + i + "]是否完成 = " + GetSpecialMission._Data[i].Result);
        }
        D.Log("-----------------我是分隔線-----------------");
        for (int i = 0; i < GetDailyMissionData.Length; i++)
        {
            D.Log("每日任務:[" + i + "]索引 = " + GetDailyMissionData[i].index);
            D.Log("每日任務:[" + i + "]任務ID = " + GetDailyMissionData[i].DailyMission.Id);
            D.Log("每日任務:[" + i + "]完成次數 = " + GetDailyMissionData[i].DailyMission.Number);
        }
        D.Log("-----------------以上為Server傳來資料、以下為串表資料-----------------");

        // Logs every row of the mission table, including three Parametric entries, so each row's
        // Parametric needs at least three items.
        foreach (MissionData Temp_Data in Singleton<Data>.Inst.missionData.Values)
        {
            D.Log(string.Format("任務編號:{0} 開關:{1} 任務型態:{2} 任務名稱:{3} 任務說明:{4} 任務分類:{5} 能否重解:{6} 標記編號:{7} 任務條件:{8} 任務參數[1]:{9} 任務參數[2]:{10} 任務參數[3]:{11} 積分:{12} 前往介面:{13} 圖片名:{14}",
                                Temp_Data.Id, Temp_Data.Seitch, Temp_Data.Type,
                                Temp_Data.Name, Temp_Data.Explanation, Temp_Data.Sort,
                                Temp_Data.Reset, Temp_Data.FlagId, Temp_Data.Condition,
                                Temp_Data.Parametric[0], Temp_Data.Parametric[1], Temp_Data.Parametric[2], Temp_Data.Fraction, Temp_Data.GoUI, Temp_Data.ICon));
        }
    }
}
