/*
 * Drives the main screen's top bar, which shows the player's stamina, energy and currency values.
 * OnLoadComplete caches the UILabel references, and UpdateTopFeatures fills them from Role data,
 * both at load and each time the screen reopens. Clicking a stat or currency opens the matching
 * purchase or deposit UI. The time-hint handlers move the hint box under the clicked stat and hand
 * the kind to MInterfaceHint. TopStatus swaps which resource groups are visible and records the
 * requested top type for GetOutType.
 */
using UnityEngine;

public class UIMain_interface : UIController
{
    /// <summary>
    /// The hint handlers subtract this value, so the hint box sits 70 units to the right of the
    /// clicked stat's x.
    /// </summary>
    const float m_TopUIBaseXDistance = -70;


    /// <summary>
    /// Holds the label references that OnLoadComplete fills in. UpdateTopFeatures writes every
    /// label, so it must not run before they are set.
    /// </summary>
    private class cTopData
    {
        public int m_Energy = 0;
        public UILabel m_EnergyMAX;
        public int m_Physical = 0;
        public UILabel m_PhysicalMAX;
        public UILabel m_Silver;
        public UILabel m_Aurea;
        public UILabel m_Kosen = null;
        public UILabel m_ArenaCoin = null;
        public UILabel m_Arrow = null;
        public UILabel m_TaiChi = null;
    }

    public Transform m_Top;
    public Transform m_ObjEnergy;
    public Transform m_ObjPhysical;
    public Transform m_ObjSilver;
    public Transform m_ObjAurea;
    public Transform m_ObjKosen;
    public Transform m_ObjArenaCoin;
    public Transform m_ObjArrow;
    public Transform m_ObjTaiChi;


    public GameObject m_TimeHintObj;                //timeHint用物件
    public Transform m_TimeHintBox;
    bool _IsPhysicalTime, _IsEnergyTime;
    ushort m_PhysicalTime, m_EnergyTime;

    cTopData m_TopData = new cTopData();
    float m_DeltaTime;
    /// <summary>
    /// Set only by TopStatus and read through GetOutType.
    /// </summary>
    private EMain_InterfaceStatusType m_OutType = EMain_InterfaceStatusType.None;

    public EMain_InterfaceStatusType GetOutType
    {
        get
        {
            return m_OutType;
        }
    }

    protected override void OnLoadComplete()
    {
        // Energy and the other grouped resources nest their label one level deeper than the
        // single-label objects.
        m_TopData.m_EnergyMAX = m_ObjEnergy.GetComponent<UILabel>("Energy/Label_MeLing");
        m_TopData.m_PhysicalMAX = m_ObjPhysical.GetComponent<UILabel>("Label_MeLing");
        m_TopData.m_Silver = m_ObjSilver.GetComponent<UILabel>("Label_MeLing");
        m_TopData.m_Aurea = m_ObjAurea.GetComponent<UILabel>("Label_MeLing");
        // Kosen and tai chi labels are looked up under m_ObjKosen, so those
        // children must live in that hierarchy.
        m_TopData.m_Kosen = m_ObjKosen.GetComponent<UILabel>("Kosen/Label_MeLing");
        m_TopData.m_ArenaCoin = m_ObjArenaCoin.GetComponent<UILabel>("ArenaCoin/Label_MeLing");
        m_TopData.m_Arrow = m_ObjArrow.GetComponent<UILabel>("Label_MeLing");
        m_TopData.m_TaiChi = m_ObjKosen.GetComponent<UILabel>("TaiChi/Label_MeLing");
        UpdateTopFeatures();
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // m_Aurea is set in OnLoadComplete, so a null value here means the labels are not loaded
        // yet and a refresh is skipped.
        if (m_TopData.m_Aurea != null)
        {
            UpdateTopFeatures();
        }
        base.OnOpenUI(callByPrevius, paramList);
    }

    public void OnClickEnergy()
    {
        // Energy purchases are blocked below the required level, and a centre message shows that
        // level.
        if (Singleton<Role>.Inst.roleData.level < Consts.USE_ENERGY_REQUIRE_LEVEL)
        {
            UIs.AddCenterMessage(string.Format(Text.Get(640096), Consts.USE_ENERGY_REQUIRE_LEVEL), false);
            return;
        }
        D.Log("---------購買精力----------");
        // An open buy window is closed first, so reopening it passes the new kind as its
        // parameter.
        if (UIs.Visible<UIBuy_interface>())
            UIs.CloseUI<UIBuy_interface>();
        UIs.OpenUI<UIBuy_interface>(EUISell.BuyEnergy);
    }

    public void OnClickPhysical()
    {
        D.Log("---------購買體力----------");
        if (UIs.Visible<UIBuy_interface>())
            UIs.CloseUI<UIBuy_interface>();
        UIs.OpenUI<UIBuy_interface>(EUISell.BuyPhysical);
    }

    public void OnClickSilver()
    {
        D.Log("---------購買銀兩----------");
        if (UIs.Visible<UIBuy_interface>())
            UIs.CloseUI<UIBuy_interface>();
        UIs.OpenUI<UIBuy_interface>(EUISell.BuySilver); //金錢
    }

    public void OnClickAurea()
    {
        D.Log("---------購買金葉----------");
        // Opens the deposit screen only when it is not already visible, without closing and
        // reopening it.
        if (!UIs.Visible<UIDeposit>())
            UIs.OpenUI<UIDeposit>();
    }

    public void OnClickPhysicalTimeHint()
    {
        // Aligns the box under the stamina icon. The z value of -500 is set on each click.
        m_TimeHintBox.localPosition = new Vector3(m_ObjPhysical.localPosition.x - m_TopUIBaseXDistance, m_TimeHintBox.localPosition.y, -500);
        m_TimeHintObj.GetComponent<MInterfaceHint>().ShowTimeHint(EUISell.BuyPhysical);
        D.Log("武令旗TimeHint");
    }

    public void OnClickEnergylTimeHint()
    {
        m_TimeHintBox.localPosition = new Vector3(m_ObjEnergy.localPosition.x - m_TopUIBaseXDistance, m_TimeHintBox.localPosition.y, -500);
        m_TimeHintObj.GetComponent<MInterfaceHint>().ShowTimeHint(EUISell.BuyEnergy);
        D.Log("精力TimeHint");
    }

    public void OnClickAureaHint() //金葉
    {
    }

    public void UpdateTopFeatures()
    {
        // Stamina and energy are shown as current/limit, such as "45/120". The currencies go
        // through Function.NumKComma.
        m_TopData.m_EnergyMAX.text = Singleton<Role>.Inst.roleData.energy + "/" + Singleton<Role>.Inst.roleData.energyLimit;
        m_TopData.m_PhysicalMAX.text = Singleton<Role>.Inst.roleData.physical + "/" + Singleton<Role>.Inst.roleData.physicalLimit;
        m_TopData.m_Silver.text = Function.NumKComma(Singleton<Role>.Inst.roleData.money);
        m_TopData.m_Aurea.text = Function.NumKComma(Singleton<Role>.Inst.roleData.cash);
        m_TopData.m_Kosen.text = Function.NumKComma(Singleton<Role>.Inst.roleData.m_GuildMoney);
        m_TopData.m_ArenaCoin.text = Function.NumKComma(Singleton<Role>.Inst.roleData.m_Arenacoin);
        m_TopData.m_Arrow.text = Function.NumKComma(Singleton<Role>.Inst.roleData.m_Arrow);
        m_TopData.m_TaiChi.text = Function.NumKComma(Singleton<Role>.Inst.roleData.m_TaiChi);
    }

    /// <summary>
    /// 決定TOP切換（Main_interface)
    /// </summary>
    /// <param name="iStatus">決定是哪一種型態</param>
    /// <param name="iType">新的TOP型態</param>
	public void TopStatus(byte iStatus, EMain_InterfaceStatusType iType = EMain_InterfaceStatusType.None)
    {
        // The type is stored even when iStatus matches no case; in that case no objects change.
        m_OutType = iType;
        switch (iStatus)
        {
            // Cases 1/2, 3/4, 5/6 and 7/8 come in pairs that toggle one alternate resource (Kosen,
            // arena coin, arrow, tai chi) against the regular energy display. The order differs by
            // pair: 1 and 3 restore energy, while 5 and 7 hide it.
            case 1:
                m_ObjKosen.FindChild("Kosen").SetActive(false);
                m_ObjEnergy.FindChild("Energy").SetActive(true);
                break;
            case 2:
                m_ObjKosen.FindChild("Kosen").SetActive(true);
                m_ObjEnergy.FindChild("Energy").SetActive(false);
                break;
            case 3:
                m_ObjArenaCoin.FindChild("ArenaCoin").SetActive(false);
                m_ObjEnergy.FindChild("Energy").SetActive(true);
                // Cases 3–8 also toggle the whole stamina object, but cases 1 and 2 leave it
                // unchanged.
                m_ObjPhysical.SetActive(true);
                break;
            case 4:
                m_ObjArenaCoin.FindChild("ArenaCoin").SetActive(true);
                m_ObjEnergy.FindChild("Energy").SetActive(false);
                m_ObjPhysical.SetActive(false);
                break;
            case 5:
                m_ObjPhysical.SetActive(false);
                m_ObjEnergy.FindChild("Energy").SetActive(false);
                m_ObjArrow.SetActive(true);
                break;
            case 6:
                m_ObjPhysical.SetActive(true);
                m_ObjEnergy.FindChild("Energy").SetActive(true);
                m_ObjArrow.SetActive(false);
                break;
            case 7:
                m_ObjEnergy.FindChild("Energy").SetActive(false);
                m_ObjPhysical.SetActive(false);
                m_ObjTaiChi.SetActive(true);
                break;
            case 8:
                m_ObjEnergy.FindChild("Energy").SetActive(true);
                m_ObjPhysical.SetActive(true);
                m_ObjTaiChi.SetActive(false);
                break;
        }
    }
};
