/*
 * Starts a MyCard purchase on Android. BuyMyCard is a coroutine that builds trade fields, signs
 * them with a lowercase MD5 hash and requests an auth code from the billing server. StartPay then
 * stores that code in mAuthCode and calls the SDK's StartPayment with the game object name
 * "MyCardBilling". MyCardBilling.AddPoint later reads mAuthCode, so StartPay must have set it
 * first. mIsPay is set at the start of BuyMyCard and cleared at the end of StartPay.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

public class MyCardCash : Singleton<MyCardCash>
{
    private AndroidJavaClass m_MyCardSDK;

    public bool mIsPay;

    public string mAuthCode = string.Empty;

    protected override void Init()
    {
        base.Init();
        this.m_MyCardSDK = new AndroidJavaClass("tw.com.mycard.paymentsdk.unity.MyCardSDK");
    }

    public IEnumerator BuyMyCard(int vCount, EBuyType iBuyType)
    {
        mIsPay = true;
        string aPlatform = string.Empty;
        aPlatform = "A";

        // The trade sequence is "A", the account with every "@" removed, the server date as
        // yyyyMMdd, then Function.GetRandomStr(2).
        string aFacTradeSeq = string.Format("{0}{1}{2}", aPlatform, Singleton<Role>.Inst.loginAccount.Replace("@", string.Empty), Singleton<Role>.Inst.serverDateTime.ToString("yyyyMMdd") + Function.GetRandomStr(2));
        string aGameType = "77";
        string aTradeType = ((byte)iBuyType).ToString();
        string aServerId = Singleton<Role>.Inst.loginServerGroup.ToString();
        string aCustomerId = Singleton<Role>.Inst.loginAccount;
        string aProductName = string.Format("{0}Points", vCount);
        string aAmount = vCount.ToString();
        string aCurrency = "TWD";
        string aFlowId = Singleton<Role>.Inst.loginServerId.ToString();
        string aCheckCode = "YOUR_MYCARD_CHECK_CODE";
        // The hash covers the ten fields in this exact order with aCheckCode last. aCheckCode is
        // not sent in the query, and reordering either list changes the hash. For a vCount of 150,
        // the product is "150Points" and the amount is "150" TWD.
        string aHash = StringUtil.ToMD5(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}",
            aFacTradeSeq,
            aTradeType,
            aServerId,
            aCustomerId,
            aProductName,
            aAmount,
            aCurrency,
            aGameType,
            aFlowId,
            aCheckCode)).ToLower();
        D.Log("hash = " + aHash);
        string aParam = string.Format("?FacTradeSeq={0}&TradeType={1}&ServerId={2}&CustomerId={3}&ProductName={4}&Amount={5}&Currency={6}&GameType={7}&FlowId={8}&hash={9}", aFacTradeSeq, aTradeType, aServerId, aCustomerId, aProductName, aAmount, aCurrency, aGameType, aFlowId, aHash);
        D.Log("Param = " + aParam);

        WWW aWWW = new WWW("http://worldstorebilling.lorletix.net/mycard/getauthcode.aspx" + aParam);
        yield return aWWW;
        if (aWWW.error != null)
        {
            D.LogError(aWWW.error);
            yield break;
        }
        D.LogWarning(aWWW.text);

        StartPay(aWWW.text);

        yield break;
    }

    void StartPay(string iAuthCode)
    {
        const string aGameObjName = "MyCardBilling";
        mAuthCode = iAuthCode;
		// Passes the text "false", lowercased from bool.ToString's "False".
		m_MyCardSDK.CallStatic("SetIsTestServer", new object[] { false.ToString().ToLower() });

        m_MyCardSDK.CallStatic("StartPayment", new object[]
        {
            aGameObjName,
            mAuthCode
        });

        mIsPay = false;
    }
}
