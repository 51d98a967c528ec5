/*
 * Builds the stamina and energy recovery pop-up and refreshes it about once a second.
 * RecoverHintTime turns the Role singleton's restore timestamps into seconds until the next point,
 * and into seconds until the stat is full. MInterfaceHint writes those times and the remaining
 * purchase counts into its labels, or shows the gold-leaf balances for the alchemy kind. ShowAurea
 * hides two labels and OnClickClose turns them back on, so closing must happen before another kind
 * is shown. Update re-runs ShowTimeHint with the last stored kind.
 */
#define DEBUG_LEVEL_LOG

using System;
using UnityEngine;

public class RecoverHintTime : Singleton<RecoverHintTime>
{
    public int m_Physical;
    public int m_Energy;
    TimeSpan m_TransSecond;

    public int PhysicalTime
    {
        get
        {
            // Seconds left until the next single point, measured against server time rather than
            // the device clock; the value is truncated to whole seconds.
            m_TransSecond = Singleton<Role>.Inst.physicalRestoreTime - Singleton<Role>.Inst.serverDateTime;
            return (int)m_TransSecond.TotalSeconds; ;
        }
    }

    public int EnergylTime
    {
        get
        {
            m_TransSecond = Singleton<Role>.Inst.energyRestoreTime - Singleton<Role>.Inst.serverDateTime;
            return (int)m_TransSecond.TotalSeconds; ;
        }
    }

    public int PhysicalAllTime//總共的回復時間
    {
        get
        {
            // Points still missing after the one already counting down, at 300 seconds each. For
            // example, limit 100 and physical 97 gives (100-97-1)*300 = 600, plus a PhysicalTime
            // of 120 gives 720.
            int i = Singleton<Role>.Inst.roleData.physicalLimit - Singleton<Role>.Inst.roleData.physical - 1;
            i *= 300;
            return i + PhysicalTime;
        }
    }

    public int EnergyAllTime
    {
        get
        {
            // Same scheme as PhysicalAllTime, but with 600 seconds per point.
            int i = Singleton<Role>.Inst.roleData.energyLimit - Singleton<Role>.Inst.roleData.energy - 1;
            i *= 600;
            return i + EnergylTime;
        }
    }
}

public class MInterfaceHint : MonoBehaviour
{
    public GameObject m_TimeHintObj;
    public GameObject m_HintBox;
    public UILabel m_TypeEx;
    public UILabel m_RecoverTime;
    public UILabel m_AllRecoverTime;
    public UILabel m_BuyTime;

    private float m_CountTime = 0f;
    private EUISell e_EnumKind;
    private int m_DiffenceNum;

    bool m_IsSaveSendProtocol = false;

    public void ShowTimeHint(EUISell ieKind)
    {
        m_TimeHintObj.SetActive(true);
        e_EnumKind = ieKind;
        // m_LastAndTotalTimes indexes uiConsumer with this kind, so without an entry the method
        // stops here. m_TimeHintObj is already active by then, but the box stays hidden.
        if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(e_EnumKind))
            return;
        m_IsSaveSendProtocol = false;
        switch (ieKind)
        {
            case EUISell.BuyPhysical:
                ShowPhysical(e_EnumKind);
                break;
            case EUISell.BuyEnergy:
                ShowEnergy(e_EnumKind);
                break;
            case EUISell.BuyAlchemy: //金葉
                ShowAurea();
                break;
            default:
                break;
        }
        m_HintBox.SetActive(true);
    }

    void ShowPhysical(EUISell ieKind)
    {
        m_TypeEx.text = Text.Get(2179);

        // When the stat is full there is nothing to wait for, so m_BuyTime is hidden and the
        // purchase count moves into m_AllRecoverTime.
        m_BuyTime.gameObject.SetActive(!(Singleton<Role>.Inst.roleData.physical >= Singleton<Role>.Inst.roleData.physicalLimit));
        if (Singleton<Role>.Inst.roleData.physical >= Singleton<Role>.Inst.roleData.physicalLimit)
        {
            m_RecoverTime.text = Text.Get(2183);
            m_AllRecoverTime.text = Text.Get(2182) + m_LastAndTotalTimes(ieKind);
        }
        else
        {
            // Repeats the RecoverHintTime.PhysicalAllTime arithmetic inline.
            m_DiffenceNum = Singleton<Role>.Inst.roleData.physicalLimit - Singleton<Role>.Inst.roleData.physical - 1;
            m_DiffenceNum *= 300;//自訂5分鐘的秒數
            int iPhysicalTime = Singleton<RecoverHintTime>.Inst.PhysicalTime;  //取得回覆秒數
            m_RecoverTime.text = Text.Get(2180) + m_TimeString(iPhysicalTime);
            m_AllRecoverTime.text = Text.Get(2181) + m_TimeString(iPhysicalTime + m_DiffenceNum);
            m_BuyTime.text = Text.Get(2182) + m_LastAndTotalTimes(ieKind);
        }
    }

    void ShowEnergy(EUISell ieKind)
    {
        m_TypeEx.text = Text.Get(2184);
        // Mirrors ShowPhysical with energy text ids and 600 seconds per point.
        m_BuyTime.gameObject.SetActive(!(Singleton<Role>.Inst.roleData.energy >= Singleton<Role>.Inst.roleData.energyLimit));
        if (Singleton<Role>.Inst.roleData.energy >= Singleton<Role>.Inst.roleData.energyLimit)
        {
            m_RecoverTime.text = Text.Get(2188);
            m_AllRecoverTime.text = Text.Get(2187) + m_LastAndTotalTimes(ieKind);
        }
        else
        {
            m_DiffenceNum = Singleton<Role>.Inst.roleData.energyLimit - Singleton<Role>.Inst.roleData.energy - 1;
            m_DiffenceNum *= 600;//自訂10分鐘的秒數
            int iEenergylTime = Singleton<RecoverHintTime>.Inst.EnergylTime; //取得回覆秒數
            m_RecoverTime.text = Text.Get(2185) + m_TimeString(iEenergylTime);
            m_AllRecoverTime.text = Text.Get(2186) + m_TimeString(iEenergylTime + m_DiffenceNum);
            m_BuyTime.text = Text.Get(2187) + m_LastAndTotalTimes(ieKind);
        }
    }

    public void ShowAurea()
    {
        m_TypeEx.text = string.Format(Text.Get(621121), Singleton<Role>.Inst.roleData.DepositCash);
        m_RecoverTime.text = string.Format(Text.Get(621122), Singleton<Role>.Inst.roleData.HandselCash);
        m_TimeHintObj.SetActive(true);
        m_HintBox.SetActive(true);
        // These two labels stay hidden until OnClickClose re-enables them. ShowPhysical and
        // ShowEnergy never turn m_AllRecoverTime back on themselves.
        m_AllRecoverTime.gameObject.SetActive(false);
        m_BuyTime.gameObject.SetActive(false);
    }

    string m_TimeString(int iTime) //秒數轉時分秒
    {
        // 3725 seconds gives 1 hour, (125)/60 = 2 minutes, and 3725-3600-120 = 5 seconds, shown as
        // "01:02:05".
        int iHour = iTime / 3600;
        int iMin = (iTime % 3600) / 60;
        int iSec = iTime - ((iHour * 3600) + (iMin * 60));
        return string.Format("{0:00}:{1:00}:{2:00}", iHour, iMin, iSec);
    }

    string m_LastAndTotalTimes(EUISell ieKind)//次數回傳
    {
        byte iCanBuyTimes = Singleton<Buy_interface>.Inst.m_BuyTimes(ieKind);
        // Remaining purchases are the allowance minus the consumer's recorded count. For example,
        // 10 allowed and 3 used gives "7/10".
        byte iLastTimes = (byte)(iCanBuyTimes - Singleton<Mall>.Inst.uiConsumer[ieKind].count);
        return iLastTimes + "/" + iCanBuyTimes; //10/10

    }

    public void OnClickClose()
    {
        m_TimeHintObj.SetActive(false);
        m_HintBox.SetActive(false);
        // Restores the labels that ShowAurea hid, so the next stamina or energy hint shows all of
        // its rows.
        m_AllRecoverTime.gameObject.SetActive(true);
        m_BuyTime.gameObject.SetActive(true);
    }

    private void Update()
    {
        m_CountTime += Time.deltaTime;
        // The counter resets only when a refresh fires, so the labels are redrawn roughly every
        // second using the kind from the last ShowTimeHint call.
        if (m_CountTime > 1 || (!Singleton<Buy_interface>.Inst.m_IsUIReset && m_IsSaveSendProtocol))
        {
            m_CountTime = 0;
            ShowTimeHint(e_EnumKind);
        }
    }
}
