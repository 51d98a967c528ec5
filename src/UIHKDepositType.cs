/*
 * Runs the payment-channel popup for a pack. SetUpInfo shows only the channels whose bits are set
 * in the pack's CashFlowFlag, stacked top down with their prices, and records whether the pack is
 * bought as a card or as points. Channel buttons start the Alipay or MyCard purchase, a separate
 * nine-card view collects a number and password, and tapping the background hides the popup.
 */
using UnityEngine;
public class UIHKDepositType : MonoBehaviour
{
    public const ushort CASHTYPE_START_X = 0;
    public const ushort CASHTYPE_START_Y = 60;
    public const ushort CASHTYPE_GAP_Y = 120;
    private const int CASHTYPE_NUM = 2;
    public GameObject m_BGObj;
    public GameObject m_SelectcashTypeObj;
    public GameObject m_NineCardInputObj;
    /// <summary>
    /// Slot i holds the channel whose ECashType value is i + 1, as both Init and SetUpInfo index
    /// it.
    /// </summary>
    public UIHKDepositTypeInfo[] m_CashTypeObjAy;
    public UIInput m_NineCardNoLabel;
    public UIInput m_NineCardPWLavel;
    public GameObject m_NineCardConfirmBtnObj;
    private ushort m_PriceMycard;
    private ushort m_PriceCN;
    private EBuyType m_BuyType;


    public void Init()
    {
        UIEventListener.Get(m_BGObj).onClick   = OnBGClicked;
        UIEventListener.Get(m_CashTypeObjAy[(int)ECashType.Alipay - 1].m_BuyBtnObj).onClick = OnAlipayClicked;
        UIEventListener.Get(m_CashTypeObjAy[(int)ECashType.Mycard - 1].m_BuyBtnObj).onClick = OnMycardClicked;
        UIEventListener.Get(m_NineCardConfirmBtnObj).onClick = OnNineCardConfirmClicked;
    }

    /// <summary>
    /// Clears the MyCard in-progress flag so a new payment can start.
    /// </summary>
    public void SetUpInfo(IAGoldData iData)
    {
        Singleton<MyCardCash>.Inst.mIsPay = false;
        m_SelectcashTypeObj.SetActive(true);
        m_NineCardInputObj.SetActive(false);

        m_PriceMycard = iData.priceforMycard;
        m_PriceCN = iData.priceforCN;
        int tCount = 0;
        // Visible slots stack from y 60 downward by 120, so with both channels shown the first
        // sits at 60 and the second at -60.
        for(int i = 0; i < CASHTYPE_NUM; ++i)
        {
            m_CashTypeObjAy[i].SetActive(false);
            if (Function.GetFlag(iData.CashFlowFlag, (int)(i + 1)) == true)
            {
                m_CashTypeObjAy[i].SetActive(true);
                m_CashTypeObjAy[i].transform.localPosition = new Vector3(CASHTYPE_START_X, CASHTYPE_START_Y - CASHTYPE_GAP_Y * tCount++, m_CashTypeObjAy[i].transform.localPosition.z);
                if (i == (int)ECashType.Alipay - 1)
                {
                    m_CashTypeObjAy[i].m_PriceLabel.text = m_PriceCN.ToString();
                }
                else
                {
                    m_CashTypeObjAy[i].m_PriceLabel.text = m_PriceMycard.ToString();
                }

            }
            else
            {
                m_CashTypeObjAy[i].SetActive(false);
            }
        }
        // Month and Life cards are bought as Month; every other kind is bought as Point.
        m_BuyType = EBuyType.Point;
        if (iData.prePaidKind == (byte)PrePaidKind.Month || iData.prePaidKind == (byte)PrePaidKind.Life)
        {
            m_BuyType = EBuyType.Month;
        }
        gameObject.SetActive(true);
    }

    public void ShowNineCardInput()
    {
        m_NineCardNoLabel.value = string.Empty;
        m_NineCardPWLavel.value = string.Empty;
        m_SelectcashTypeObj.SetActive(false);
        m_NineCardInputObj.SetActive(true);
        gameObject.SetActive(true);
    }

    public void OnBGClicked(GameObject iObj)
    {
        gameObject.SetActive( false);
    }

    /// <summary>
    /// Ignored while a MyCard payment is marked in progress.
    /// </summary>
    public void OnAlipayClicked(GameObject iObj)
    {
        if (Singleton<MyCardCash>.Inst.mIsPay == true)
        {
            return;
        }
        Singleton<AliPayCash>.Inst.doAlipayBuyGold(m_PriceCN.ToString(), m_BuyType);
    }

    public void OnMycardClicked(GameObject iObj)
    {
        if (Singleton<MyCardCash>.Inst.mIsPay == true)
        {

            return;
        }
        // BuyMyCard returns an enumerator, so it runs as a coroutine.
        CoroutineMgr.StartCoroutineEx(Singleton<MyCardCash>.Inst.BuyMyCard(m_PriceMycard, m_BuyType));
    }

    public void OnNineCardConfirmClicked(GameObject iObj)
    {
        Singleton<NineCardCash>.Inst.Pay(m_NineCardNoLabel.value, m_NineCardPWLavel.value);
    }
}
