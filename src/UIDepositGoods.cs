/*
 * Fills one pack row of the deposit list with its title, icon and currency-prefixed price, plus a
 * description, banner and one-time tag chosen by the pack kind and by whether the player's buy
 * flags mark it as bought. UIDeposit calls SetItemInfo for each visible row and reads m_DepositID
 * back when a row is clicked.
 */
using UnityEngine;
using System;

public class UIDepositGoods : MonoBehaviour 
{
    public UILabel m_InfoLabel;
    public UILabel m_TitleLabel;
    public UILabel m_PriceLabel;
    public UISprite m_IconSprite;
    public UISprite m_BannerSprite;
    public GameObject m_BuyOneTimeObj;
    /// <summary>
    /// Set from the pack data; UIDeposit uses it to look the pack up on click.
    /// </summary>
    public byte m_DepositID;
    public UISprite m_LeafIcon;

    public void SetItemInfo(IAGoldData iData)
    {
        m_DepositID = iData.Id;
        m_TitleLabel.text = Text.Get(iData.titleID);
        m_PriceLabel.SetActive(true);
        m_LeafIcon.SetActive(false);

        // The currency prefix is set first and the price appended after it, e.g. NTD and price 150
        // give NTD150.
        if (iData.currency == (byte)CurrencyType.NTD)
        {
            m_PriceLabel.text = "NTD";
        }
        else if (iData.currency == (byte)CurrencyType.USD)
        {
            m_PriceLabel.text = "USD";
        }
        else if (iData.currency == (byte)CurrencyType.HKD)
        {
            m_PriceLabel.text = "HKD";
        }
        m_IconSprite.spriteName = iData.icon.ToString();
        m_PriceLabel.text += iData.price.ToString();
        if (iData.prePaidKind == (byte)PrePaidKind.Point || iData.prePaidKind == (byte)PrePaidKind.NineCardCash)
        {
            SetDepositFlagState(iData);
        }

        else if (iData.prePaidKind == (byte)PrePaidKind.ForeverLeaf)
        {
            m_InfoLabel.text = Text.Get(iData.beforeBuyContentID);
            SetBanner(iData.feedbackPic);
            m_BuyOneTimeObj.SetActive(false);
        }
        else
        {
            // For Month, Life and other kinds, a set buy flag shows the after-purchase text, and
            // month cards add the remaining whole days.
            if (Function.GetFlag(Singleton<Role>.Inst.m_DepositBuyFlag, iData.buyFlag + 1))
            {
                if (iData.prePaidKind == (byte)PrePaidKind.Month)
                {
                    TimeSpan tDateTime = Singleton<Role>.Inst.m_MonthDueDate - Singleton<Role>.Inst.serverDateTime;
                    // Under one day left shows a fixed text; under 3 days the count is wrapped in
                    // an NGUI colour tag, e.g. 2 becomes [FF5555]2[-].
                    if (tDateTime.Days < 1)
                    {
                        m_InfoLabel.text = Text.Get(640101);
                    }
                    else
                    {
                        string tDays = tDateTime.Days.ToString();
                        if (tDateTime.Days < UIDeposit.BUY_MONTHCARD_DAY)
                        {
                            tDays = "[FF5555]" + tDays + "[-]";
                        }
                        m_InfoLabel.text = string.Format(Text.Get(iData.afterBuyContentID), tDays);
                    }
                }
                else
                {
                    m_InfoLabel.text = Text.Get(iData.afterBuyContentID);
                }
                m_BuyOneTimeObj.SetActive(false);
            }
            else
            {
                m_InfoLabel.text = Text.Get(iData.beforeBuyContentID);
                m_BuyOneTimeObj.SetActive(true);
            }
            SetBanner(iData.feedbackPic);
        }
        // Month cards never show the one-time tag, whichever branch ran.
        if (iData.prePaidKind == (byte)PrePaidKind.Month)
        {
            m_BuyOneTimeObj.SetActive(false);
        }
    }

    /// <summary>
    /// Row variant with no price, banner or one-time tag that always shows the after-purchase text.
    /// </summary>
    public void SetMycardItemInfo(IAGoldData iData)
    {
        m_DepositID = iData.Id;
        m_PriceLabel.SetActive(false);
        m_BuyOneTimeObj.SetActive(false);
        m_BannerSprite.SetActive(false);
        m_TitleLabel.text = Text.Get(iData.titleID);
        m_IconSprite.spriteName = iData.icon.ToString();
        m_InfoLabel.text = Text.Get(iData.afterBuyContentID);
    }

    /// <summary>
    /// The banner is shown first, then hidden for 0 or given a sprite for 1 to 3; any other value
    /// leaves it shown with its current sprite.
    /// </summary>
    private void SetBanner(ushort iType)
    {
        m_BannerSprite.SetActive(true);
        switch (iType)
        {
            case 0:
                m_BannerSprite.SetActive(false);
                break;
            case 1:
                m_BannerSprite.spriteName = "ICON_064A";
                break;
            case 2:
                m_BannerSprite.spriteName = "ICON_061A";
                break;
            case 3:
                m_BannerSprite.spriteName = "ICON_059A";
                break;
        }
    }

    /// <summary>
    /// Unbought packs show the before-purchase text, banner and one-time tag; bought ones show the
    /// after-purchase text with both hidden.
    /// </summary>
    private void SetDepositFlagState(IAGoldData iData)
    {
        if (!Function.GetFlag(Singleton<Role>.Inst.m_DepositBuyFlag, iData.buyFlag + 1))
        {
            m_InfoLabel.text = Text.Get(iData.beforeBuyContentID);
            SetBanner(iData.feedbackPic);
            m_BuyOneTimeObj.SetActive(true);
        }
        else
        {
            m_InfoLabel.text = Text.Get(iData.afterBuyContentID);
            m_BannerSprite.SetActive(false);
            m_BuyOneTimeObj.SetActive(false);
        }
    }
}
