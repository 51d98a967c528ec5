/*
 * Builds UI records for promotional activity entries from the role's SpreadData dictionary and
 * tracks whether their flag-based conditions are met and their rewards claimed. SetData must run
 * first. It copies the dictionary keys into an array and builds one UIInfo per key with formatted
 * times, joined text, reward text, a condition result and a claimed flag. UpInfoData later
 * recomputes only those two booleans over the same arrays. Getred, RewardGet and m_FirstOpenUI_get
 * sum up the UIInfo array, and Show writes the raw entries to the debug log.
 */
using System;
using System.Collections.Generic;

public class MSpreadData : Singleton<MSpreadData>
{
    public enum Kind : byte
    {
        None,
        Flags,
        Max
    }

    public enum status
    {
        Close,
        Open
    }

    public class Data
    {
        public byte index;
        public Spread Structure;
    }

    public class UIInfo
    {
        public Kind  Kind;          //(活動)類型
        public byte  Dataindex;     //資料索引
        public byte  AyIndex;       //存放陣列索引
        public bool  Reward;        //(活動)條件完成
        public bool  RewardGet;     //(活動)已達成獎勵
        public string BeginTimeStr; //(日期)開始時間
        public string EndTimeStr;   //(日期)結束時間
        public string  MainStr;     //(活動)內文
        public string  RewardStr;   //(活動)獎勵內容
    };

    /// <summary>
    /// This takes the dictionary reference from Role when the singleton is built. Only Show reads
    /// it; SetData reads Singleton&lt;Role&gt;.Inst.SpreadData afresh each call.
    /// </summary>
    private Dictionary<byte, Spread> m_SpreadData = Singleton<Role>.Inst.SpreadData;

    //獎勵Flags關卡
    private int[] GetRewardFlagsAy = 
    { 
        2417, 2418, 2419, 2420, 2421 
    };

    //自動開啟
    public bool m_Auto = true;

    //是否有任務通關檢查
    public bool m_FlagsMission = false;

    //當前狀態
	public status m_Status = status.Close;

    //檢查是否有未領獎勵
    public bool Getred
    {
        get
        {
            // Returns false until SetData has filled both arrays. Otherwise it is true as soon as
            // any Flags entry has its condition met.
            if (m_UIinfoAy == null || m_SpreadAy == null)
            {
                return false;
            }

            bool Check = false;

            for (byte i = 0; i < m_UIinfoAy.Length; ++i)
            {
                if (m_UIinfoAy[i].Kind == Kind.Flags && m_UIinfoAy[i].Reward)
                {
                    Check = true;
                    break;
                }
            }

            return Check;
        }
    }

    public bool RewardGet
    {
        get
        {
            if (m_UIinfoAy == null || m_SpreadAy == null)
            {
                return false;
            }

            // Starts true and turns false when any Flags entry is already claimed, so it is also
            // true when there are no Flags entries at all.
            bool Check = true;

            for (byte i = 0; i < m_UIinfoAy.Length; ++i)
            {
                if (m_UIinfoAy[i].Kind == Kind.Flags && m_UIinfoAy[i].RewardGet)
                {
                    Check = false;
                    break;
                }
            }

            return Check;
        }
    }

    //傳入UI資料
    private Spread[] m_SpreadAy;
    public UIInfo[] m_UIinfoAy;

    //設定DATA
    public void SetData()
    {
        // With an empty dictionary, the arrays and m_FlagsMission from an earlier call are left as
        // they were.
        if (Singleton<Role>.Inst.SpreadData.Count == 0)
        {
            return;
        }

        // Cleared here, then set again by CheckCondition for each Flags entry not yet claimed.
        m_FlagsMission = false;

        byte[] iKey = new byte[Singleton<Role>.Inst.SpreadData.Count];

        // AyIndex records a key's position in the dictionary's key order, and Dataindex records
        // the key itself.
        Singleton<Role>.Inst.SpreadData.Keys.CopyTo(iKey, 0);

        m_SpreadAy    = new Spread[iKey.Length];
        m_UIinfoAy    = new UIInfo[iKey.Length];

        for (byte i = 0; i < iKey.Length; ++i)
        {
            Singleton<Role>.Inst.SpreadData.TryGetValue(iKey[i], out m_SpreadAy[i]);

            UIInfo iUIinfo    = new UIInfo();

            iUIinfo.Dataindex = iKey[i];
            iUIinfo.AyIndex   = i;

            // The lookup is repeated only to choose a branch. If it fails, the entry keeps empty
            // strings and Kind None.
            if (Singleton<Role>.Inst.SpreadData.TryGetValue(iKey[i], out m_SpreadAy[i]))
            {
                iUIinfo.Kind              = (Kind)m_SpreadAy[i].Kind;
                iUIinfo.BeginTimeStr      = m_SpreadAy[i].BeginTime.ToString("MM/dd HH:mm tt");
                iUIinfo.EndTimeStr        = m_SpreadAy[i].EndTime.ToString("MM/dd HH:mm tt");

                // MainStr starts as null, and string concatenation treats null as empty, so the
                // pieces simply join.
                for (byte j = 0; j < m_SpreadAy[i].Str.Length; ++j)
                    iUIinfo.MainStr      += m_SpreadAy[i].Str[j];

                iUIinfo.RewardStr         = SetRewardStr(m_SpreadAy[i]);
            }
            else
            {
                D.Log("get(Role.Inst.SpreadData) error!! Not[Key]: " + iKey[i]);
            }

            // Dataindex is 1-based against GetRewardFlagsAy, so key 3 gives index 2 and reward
            // flag 2419.
            iUIinfo.Reward    = CheckCondition((byte)(iUIinfo.Dataindex - 1), m_SpreadAy[i]);
            iUIinfo.RewardGet = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, GetRewardFlagsAy[iUIinfo.Dataindex - 1]);
            m_UIinfoAy[i] = iUIinfo;
        }
    }

    //檢查條件
    private bool CheckCondition(byte iDataindex, Spread iSpread)
    {
        //是否為結束
        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, GetRewardFlagsAy[iDataindex])) 
        {
            // An entry whose reward flag is already set reports false before its kind is checked.
            return false;
        }

        bool Check = false;

        switch ((Kind)iSpread.Kind)
        {
            case Kind.Flags:
                {
                    // Only an unclaimed Flags entry reaches this point, so m_FlagsMission means at
                    // least one such entry exists.
                    m_FlagsMission = true;

                    bool CheckFlags = true;
                    byte Count = 0;

                    // Zero parameters are skipped and counted; every non-zero parameter is a flag
                    // id that must be set. For {2001, 0}, Count is 1, so the result is flag 2001.
                    // For {0, 0}, Count equals the length and the result stays false.
                    for (byte i = 0; i < iSpread.parameter.Length; ++i)
                    {
                        if (iSpread.parameter[i] == 0)
                        {
                            Count++;
                        }
                        else
                        {
                            CheckFlags &= Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (int)iSpread.parameter[i]);
                        }
                    }

                    if (Count < iSpread.parameter.Length)
                    {
                        Check = CheckFlags;
                    }
                } 
                break;
        }

        return Check;
    }

    //UI資料刷新
    public void UpInfoData()
    {
        if (m_UIinfoAy == null || m_SpreadAy == null)
        {
            return;
        }

        // Bounded by both arrays, and walked in the same order SetData filled them, so
        // m_SpreadAy[i] and m_UIinfoAy[i] describe the same entry.
        for (byte i = 0; i < m_UIinfoAy.Length && i < m_SpreadAy.Length; ++i)
        {
            m_UIinfoAy[i].Reward      = CheckCondition((byte)(m_UIinfoAy[i].Dataindex - 1), m_SpreadAy[i]);
            m_UIinfoAy[i].RewardGet   = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, GetRewardFlagsAy[m_UIinfoAy[i].Dataindex - 1]);
        }
    }

    //獎勵轉換字串[目前最大獎勵物件假設為五個]
    private string SetRewardStr(Spread iSpread)
    {
        string ParametrtStr = string.Empty;

        // Rewards with item id 0 add nothing. Each other reward adds one line, so the text has one
        // line per real item.
        for (byte i = 0; i < iSpread.Reward.Length; ++i)
        {
            if(iSpread.Reward[i].itemId == 0) continue;

            ParametrtStr += SetRewardStr(iSpread.Reward[i]);
        }

        return ParametrtStr;
    }
    private string SetRewardStr(RewardData iReward)
    {
        string ItemName = Singleton<Mission>.Inst.InsertColorcode(iReward);
        // The shown count is taken from parameters[1] of the reward.
        string ItemCount = iReward.parameters[1].ToString();
        // NGUI colour tags print the "x count" part in white and then restore the earlier colour.
        string ItemToString = string.Format("{0}[FFFFFF]x{1}[-]\n", ItemName, ItemCount);

        return ItemToString;
    }
    private status m_AutoOpenUI;
    //First Time Open UI
    public status m_FirstOpenUI_get
    {
        // Open only when bit 1 of dailyAwardFlag is set, m_Auto is still true, SetData has run and
        // the first UIInfo is unclaimed; any other case gives Close. UISpread clears m_Auto when
        // it opens.
        get
        {
            //日常任務是否開啟
            m_AutoOpenUI = Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, (byte)1)? (m_Auto && m_UIinfoAy != null) ? !m_UIinfoAy[0].RewardGet? status.Open : status.Close : status.Close : status.Close;


            return m_AutoOpenUI;
        }
    }

    //show to Debug
    public void Show()
    {
        //推廣活動
        byte[] iKey = new byte[m_SpreadData.Count];

        m_SpreadData.Keys.CopyTo(iKey, 0);

        // Debug dump; it walks a fresh copy of the keys and logs the time, text, kind, parameter
        // and reward ids of each entry.
        D.Log(string.Format("當前活動狀態:{0}", m_Status));

        for (int i = 0; i < iKey.Length; ++i)
        {
            if (m_SpreadData.ContainsKey(iKey[i]))
            {
                Spread SpreadItem = m_SpreadData[iKey[i]];

                D.Log(string.Format("------第{0}筆資料------", (i + 1)));
                D.Log(string.Format("開始時間:{0}", SpreadItem.BeginTime));
                D.Log(string.Format("結束時間:{0}", SpreadItem.EndTime));
                for (int j = 0; j < SpreadItem.Str.Length; ++j )
                    D.Log(string.Format("字串內容:{0}", SpreadItem.Str[j]));
                D.Log(string.Format("條件類型:{0}", SpreadItem.Kind));
                D.Log(string.Format("參數[1]:{0}、參數[2]:{1}", SpreadItem.parameter[0], SpreadItem.parameter[1]));
                
                D.Log(string.Format("獎勵[1]:{0}、獎勵[2]:{1}、獎勵[3]:{2}、獎勵[4]:{3}、獎勵[5]:{4}", 
                    SpreadItem.Reward[0].itemId, SpreadItem.Reward[1].itemId, SpreadItem.Reward[2].itemId, SpreadItem.Reward[3].itemId, SpreadItem.Reward[4].itemId, SpreadItem.Reward[5].itemId));

                D.Log(string.Format("預留空間長度:{0}", SpreadItem.Ubi.Length));
            }
            else
            {
                D.Log("無該索引推廣資料!! 索引:" + iKey[i]);
            }
        }
    }
}
