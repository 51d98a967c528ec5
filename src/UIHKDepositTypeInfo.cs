/*
 * Holds a price label and buy button object for one entry.
 */
using UnityEngine;

public class UIHKDepositTypeInfo : MonoBehaviour
{
    public UILabel m_PriceLabel;
    public GameObject m_BuyBtnObj;
}
