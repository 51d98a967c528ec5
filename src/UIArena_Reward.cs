/*
 * Shows the arena reward table for one arena mode in a scrolling list. A small fixed set of row
 * objects is reused for the rows. When the UI loads, the reward table is grouped by its ArenaMode
 * field. Opening the UI needs the mode as its first parameter: it selects that group, restores the
 * panel's scroll position, and fills the first rows. After that, Update watches the slider's
 * change counter and rebinds one reused row object each time it changes. MArena_RewardObj writes
 * one reward row's amounts, rank icon and rank range into its widgets.
 */
using System.Collections.Generic;
using UnityEngine;

public class MArena_RewardObj : MonoBehaviour
{
    [SerializeField] public UISprite m_RankPic;
    public List<UISprite> m_RewardPicList;
    public List<UILabel> m_RewardNumList;
    private string[] m_RewardPic = 
    { 
        "ICON_128", 
        "ICON_130", 
        "ICON_129"
    };
    /// <summary>
    /// iIndex is the 1-based row number. Rows 1 to 3 get a dedicated icon and hide label 3. For
    /// example, row 2 uses the second icon name, and row 5 uses ICON_125 and shows the rank label.
    /// </summary>
    public void IntoData(int iIndex, uint iSilverCount, uint iCashCount, uint iArenaCoinCount)
    {
        m_RewardNumList[0/*SILVER*/].text = Function.NumKComma(iSilverCount);
        m_RewardNumList[1/*CASH*/].text =   Function.NumKComma(iCashCount);
        m_RewardNumList[2/*ARENA_COIN*/].text = Function.NumKComma(iArenaCoinCount);
        if (iIndex <= m_RewardPic.Length)
            m_RankPic.spriteName = m_RewardPic[iIndex - 1];
        else//NORMAL
            m_RankPic.spriteName = "ICON_125";
        m_RewardNumList[3].SetActive(iIndex > m_RewardPic.Length);
    }
    /// <summary>
    /// Shows a single rank when both ends match, such as "7", and otherwise a span such as "4~10".
    /// </summary>
    public void RankRange(ushort iOn, ushort iDown)
    {
        if (iOn == iDown)
            m_RewardNumList[3].text = string.Format("{0}", iOn);
        else
            m_RewardNumList[3].text = string.Format("{0}~{1}", iOn, iDown);
    }
}

public class UIArena_Reward : UIController
{
    [SerializeField]
    public GameObject m_InstObj;
    [SerializeField]
    public Transform m_Panel;
    private UIGrid m_ObjGrid;
    private SlideGUI m_NewObj;
    private List<GameObject> m_ObjList;
    private int m_DataIndex;
    private int m_SaveLastNum;
    private const int m_LoadCount = 3;
    private const int m_ObjInstCount = 9;
    /// <summary>
    /// Replaced by the selected group's row count on each open. The cast to byte keeps only the low
    /// 8 bits of that count.
    /// </summary>
    private byte m_DataCount = 251;
    private int m_ArenaMode;

    List<ArenaRewardData> m_RewardData;
    List<ArenaRewardData> m_RewardThreeData;
    List<ArenaRewardData> m_RewardSixData;
    List<ArenaRewardData> m_RewardNineData;

    List<ArenaRewardData> m_DefaultData = new List<ArenaRewardData>();
    List<List<ArenaRewardData>> m_RewardListData;
    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        m_ObjGrid = m_Panel.GetComponent<UIGrid>();
        CatchRewardData();
    }
    /// <summary>
    /// Without a mode parameter the UI closes itself right away. The mode is used as a 1-based
    /// group number.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        if (paramList.Length == 0)
        {
            Click_Back();
            return;
        }
        m_ArenaMode = (int)paramList[0];
        D.Log("到時候讀表要切換" + (int)paramList[0] + "人競技模式");
        ArenaModePepole(m_ArenaMode);
        IntoUISet();
        if (null == m_NewObj)
            m_NewObj = new SlideGUI(m_ObjGrid, m_InstObj);
        m_DataCount = (byte)m_RewardData.Count;
        m_NewObj.InPutObjData(m_Panel, m_LoadCount, m_ObjInstCount, m_DataCount);

        m_SaveLastNum = m_NewObj.m_SendChangeTimes();
        m_ObjList = m_NewObj.m_SendObjData();
        // Binds the first min(9, row count) reused objects to rows 1 onward.
        for (int iLoop = 0; iLoop < m_ObjInstCount && iLoop < m_DataCount; ++iLoop)
        {
            m_DataIndex = iLoop + 1;
            ObjUpData(iLoop);
        }
        UIs.GetUI<UIMain_interface>().TopStatus(4);
    }
    Vector2 m_Position;
    Vector2 m_Offset;
    /// <summary>
    /// The first open, when the panel has no SpringPanel, records the panel position and clip
    /// offset. Later opens with a SpringPanel put them back, so the list starts at the top again.
    /// </summary>
    void IntoUISet()
    {
        if(null != m_Panel.GetComponent<SpringPanel>())
        {
            m_Panel.GetComponent<SpringPanel>().enabled = true;
            m_Panel.transform.localPosition = m_Position;
            m_Panel.GetComponent<UIPanel>().clipOffset = m_Offset;
            m_Panel.GetComponent<SpringPanel>().enabled = false;
        }
        else if (null == m_Panel.GetComponent<SpringPanel>())
        {
            m_Position = m_Panel.transform.localPosition;
            m_Offset = m_Panel.GetComponent<UIPanel>().clipOffset;
        }
    }
    /// <summary>
    /// Walks reward keys 1 through the table's count and skips missing keys. Each row goes into the
    /// three fixed lists by mode 1 to 3, and also into m_RewardListData.
    /// </summary>
    void CatchRewardData()
    {
        if (null == m_RewardThreeData)
        {
            m_RewardThreeData = new List<ArenaRewardData>();
            m_RewardSixData = new List<ArenaRewardData>();
            m_RewardNineData = new List<ArenaRewardData>();
            m_RewardListData = new List<List<ArenaRewardData>>();
        }
        for (ushort iLoop = 0; iLoop < Singleton<Data>.Inst.m_DPVPReward.Count; ++iLoop)
        {
            if(Singleton<Data>.Inst.m_DPVPReward.ContainsKey((ushort)(iLoop+1)))
            {
                ArenaRewardData MArenaReward = Singleton<Data>.Inst.m_DPVPReward[(ushort)(iLoop + 1)];
                byte mode = MArenaReward.ArenaMode;
                switch (mode)
                {
                    case 1:
                        m_RewardThreeData.Add(MArenaReward);
                        break;
                    case 2:
                        m_RewardSixData.Add(MArenaReward);
                        break;
                    case 3:
                        m_RewardNineData.Add(MArenaReward);
                        break;
                }

                ArenaRewardData MArenaRewardData = Singleton<Data>.Inst.m_DPVPReward[(ushort)(iLoop + 1)];
                // Grows the group list so index ArenaMode-1 exists. For example, a first row with
                // mode 3 adds three empty groups and goes into index 2.
                if (m_RewardListData.Count < MArenaRewardData.ArenaMode)
                {
                    for (int i = m_RewardListData.Count; i < MArenaRewardData.ArenaMode; i++)
                    {
                        m_RewardListData.Add(new List<ArenaRewardData>());
                    }
                };
                m_RewardListData[MArenaRewardData.ArenaMode - 1].Add(MArenaRewardData);
            }
        }
    }
    /// <summary>
    /// A mode beyond the number of groups keeps the rows from the previous open.
    /// </summary>
    private void ArenaModePepole(int iCount)
    {
        if (m_RewardListData.Count >= iCount)
        {
            m_RewardData = m_RewardListData[iCount - 1];
        }
        else
        {
            m_RewardData = m_RewardData;
        }
    }
    public void Click_Back()
    {
        UIs.GetUI<UIMain_interface>().TopStatus(3);
        UIs.CloseUI<UIArena_Reward>();
        if (null != m_NewObj)
        {
            m_NewObj.ResetData();
            m_NewObj.ResetUI();
        }
        D.Log("關起來");
    }
    /// <summary>
    /// Binds the reused object at slot iIndex to data row m_DataIndex, which is 1-based.
    /// </summary>
    void ObjUpData(int iIndex)
    {
        GameObject inObj = m_ObjList[iIndex];
        ArenaRewardData rewardObj = m_RewardData[m_DataIndex - 1];
        MArena_RewardObj rewardUIObj = inObj.GetComponent<MArena_RewardObj>();
        rewardUIObj.IntoData(m_DataIndex, rewardObj.SilverCount, rewardObj.CashCount, rewardObj.ArenaCoinCount);
        rewardUIObj.RankRange(rewardObj.RankOn, rewardObj.RankDown);
    }
    /// <summary>
    /// The slider's change counter rising from n-1 to n refreshes slot (n-1)%9. Falling to n
    /// refreshes slot n%9. For example, 9 to 10 and 10 to 9 both refresh slot 0, each with the row
    /// index the slider reports.
    /// </summary>
    void Update()
    {
        if (null != m_NewObj)
        {
            m_NewObj.ReData();
            m_DataIndex = m_NewObj.m_SendIndex();
            if (m_NewObj.m_SendChangeTimes() > m_SaveLastNum)
            {
                ObjUpData((m_NewObj.m_SendChangeTimes() - 1) % m_ObjInstCount);
                m_SaveLastNum = m_NewObj.m_SendChangeTimes();
            }
            else if (m_NewObj.m_SendChangeTimes() < m_SaveLastNum)
            {
                ObjUpData(m_NewObj.m_SendChangeTimes() % m_ObjInstCount);
                m_SaveLastNum = m_NewObj.m_SendChangeTimes();
            }

        }
    }
}
