/*
 * Starts an Alipay purchase on Android through a Java bridge object that Init creates from the
 * current Unity activity. doAlipayBuyGold fills the shared order fields (order number, fee and
 * JSON body) and then calls Pay. Pay hands those fields, the account constants and a notify
 * address to the bridge's Pay method, then logs the returned string and keeps it in sResult. Init
 * must have run before a purchase, because Pay calls the bridge object Init creates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using UnityEngine;

public class AliPayCash : Singleton<AliPayCash>
{
    [DllImport("__Internal", EntryPoint = "_iOSAlipay")]
    private static extern void _iOSAlipay(string partner, string seller, string Key, string notify_url, string out_trade_no, string name, string body, string total_fee);

	private const string m_GameType = "77";

	private const string s_appid = "YOUR_ALIPAY_PARTNER_ID";

	private const string s_seller = "YOUR_ALIPAY_SELLER_ID";

    private const string s_Key = "YOUR_ALIPAY_PRIVATE_KEY";

	private UnityEngine.AndroidJavaClass UnityPlayerInstance;

	private UnityEngine.AndroidJavaObject UnityCurrentActivity;

	private UnityEngine.AndroidJavaObject AlipaySDKClass;

	private Dictionary<string, string> DictData;

	private string s_body = "APP Test";

	private string s_out_trade_no = string.Empty;

	private string s_total_fee = "1";

	private string sResult = "0";

	protected override void Init()
	{
		base.Init();
		this.DictData = new Dictionary<string, string>();
		this.UnityPlayerInstance = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
		this.UnityCurrentActivity = this.UnityPlayerInstance.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
		this.AlipaySDKClass = new UnityEngine.AndroidJavaObject("com.GalraLin.ugwing_pure.alipaymanager", new object[]
		{
			this.UnityCurrentActivity
		});
    }

	private void Pay(string iCNY)
	{
		string result = this.AlipaySDKClass.Call<string>("Pay", new object[]
		{
			s_appid,
			s_seller,
			s_Key,
			"http://cnmoney.lorletix.net/AliPay/AliPay.aspx",
			this.s_out_trade_no,
			iCNY + "CNY",
			this.s_body,
			this.s_total_fee
		});

		D.Log("***********" + result);

		this.sResult = "***********" + result;
	}

	public void doAlipayBuyGold(string CNY, EBuyType iBuyType)
	{
		string _out_trade_no = string.Empty;
		// Order number layout is "A_77_", the server time as 14 digits, the four characters from
		// Function.GetRandomStr(4), then "_" and the buy type's numeric value, so buy type 2 ends
		// in "_2".
		_out_trade_no += "A";
		_out_trade_no += "_77_";
		_out_trade_no += Singleton<Role>.Inst.serverDateTime.ToString("yyyyMMddHHmmss");
		_out_trade_no += Function.GetRandomStr(4);
		_out_trade_no += "_" + (byte)iBuyType;
		this.s_out_trade_no = _out_trade_no;

		D.Log("s_out_trade_no = " + this.s_out_trade_no);
		
		// A CNY of "30" becomes the fee "30.00"; Pay also sends the same CNY with "CNY" appended
		// as the order name.
		this.s_total_fee = CNY + ".00";

		DictData.Clear();
		
		DictData.Add("userid", Singleton<Role>.Inst.loginAccount);
		DictData.Add("gameType", m_GameType);
		DictData.Add("serverId", Singleton<Role>.Inst.loginServerId.ToString());
		DictData.Add("dbId", Singleton<Role>.Inst.loginServerGroup.ToString());
		// The body is a JSON object with userid, gameType, serverId and dbId taken from the
		// logged-in role; Clear first keeps Add from throwing on keys left by an earlier purchase.
		this.s_body = Newtonsoft.Json.JsonConvert.SerializeObject(DictData);

		Pay(CNY);
	}

	/// <summary>
	/// Returns Unix time in seconds as text; Convert.ToInt64 rounds the fractional seconds to the
	/// nearest whole number rather than cutting them off.
	/// </summary>
	public static string GetTimeStamp()
	{
		return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
	}
}
