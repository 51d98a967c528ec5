/*
 * Dialog for choosing how many of one mall entry to buy and sending the purchase. Opening it with
 * a mall id looks up the entry, fills in the icon, name and owned count, and works out the unit
 * price and the largest allowed quantity. The add and minus buttons and the text input keep the
 * quantity between 1 and that maximum, then refresh the input and the total. Confirm either
 * answers a shortfall of currency according to the cost type or sends the buy request and closes.
 * Init runs from OnLoadComplete and must come before OnOpenUI, because SetUpInfo draws on the item
 * frame it creates.
 */
using UnityEngine;

public class UIBuyFrame : UIController 
{
	/// <summary>
	/// Local position of the item icon inside m_ItemParentObj; its z is fixed at -20.
	/// </summary>
	public const int 		ICON_X 							= -104;
	public const int 		ICON_Y 							= 80;
	
	private UIItemFrame 	m_ItemScript;
	public GameObject		m_ItemParentObj;
	public UILabel      	m_ItemNameLabel;
	public UILabel			m_HaveNumLabel;
	public UIInput			m_BuyNumInput;
	public UILabel			m_TotalPrice;
	
	public UIButton         m_AddNumBtn;
	public UIButton         m_MinusNumBtn;
	public UIButton         m_CancelBtn;
	public UIButton         m_ConfirmBtn;
	
	private MallData		m_MallData;
	/// <summary>
	/// Current quantity; the button and input paths keep it at least 1 and clamp it to m_MaxBuyNum.
	/// </summary>
	private ushort			m_BuyNum							= 1;
	
	private int				m_MaxBuyNum;
	private uint			m_ItemPrice;

	private Vector3 HINT_POS = new Vector3(  -200f, 0f, -620f  );
	/// <summary>
	/// Optional second open parameter; it is sent as the buy index only for Secret and Expedition
	/// entries.
	/// </summary>
	private int m_ItemIndex	= 0;

	protected override void OnLoadComplete()
	{
		base.OnLoadComplete();
		Init();
	}
	
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// The first parameter is unboxed straight to ushort, so a boxed int here throws
		// InvalidCastException.
		SetUpInfo((ushort)paramList[0]);

		m_ItemIndex = 0;
		if(paramList.Length > 1) {
			m_ItemIndex = (int)paramList[1];
		}

		base.OnOpenUI(callByPrevius, paramList);
	}
	
	private void Init()
	{
		InitItemFrame();
		InitEvent();
	}

	private void InitItemFrame ()
	{
		UIFrame uif = UIs.GetUI<UIFrame>();
		GameObject newbox = uif.GetItemFrameObj(  true, false, false, false, false, false, false, false  );

		newbox.transform.parent = m_ItemParentObj.transform;
		newbox.transform.localScale = Vector3.one;
		newbox.transform.localPosition = new Vector3(  ICON_X, ICON_Y, -20f  );
		newbox.SetActive( true );
		
		m_ItemScript = newbox.GetComponent<UIItemFrame>();
		
		m_ItemScript.m_IsSetHintPos = true;
		m_ItemScript.m_HintPos = HINT_POS;
	}
	
	private void InitEvent()
	{
		UIEventListener.Get(m_AddNumBtn.gameObject).onClick 				= OnAddBtnClicked;
		UIEventListener.Get(m_MinusNumBtn.gameObject).onClick               = OnMinusBtnClicked;
		UIEventListener.Get(m_CancelBtn.gameObject).onClick 				= OnCancelBtnClicked;
		UIEventListener.Get(m_ConfirmBtn.gameObject).onClick 				= OnConfirmBtnClicked;
		EventDelegate.Add(m_BuyNumInput.onChange, OnInputChange);
	}
	
	public void OnAddBtnClicked(GameObject iObj)
	{
		// At or above the cap, the quantity is reset to the cap rather than left as it was.
		if(m_BuyNum >= m_MaxBuyNum)
		{
			m_BuyNum = (ushort)m_MaxBuyNum;
		}
		else
		{
			++m_BuyNum;
		}
		
		SetTotalPrice();
		SetInputNum();
	}
	
	public void OnMinusBtnClicked(GameObject iObj)
	{
		if(m_BuyNum <= 1)
		{
			m_BuyNum = 1;
		}
		else
		{
			--m_BuyNum;
		}
		
		SetTotalPrice();
		SetInputNum();
	}
	
	public void OnCancelBtnClicked(GameObject iObj)
	{
		UIs.CloseUI<UIBuyFrame>();
	}
	
	public void OnConfirmBtnClicked(GameObject iObj)
	{
		// The cost is the quantity times the unit price, so three items at 50 check for 150.
		if(!MallUtil.IsMoneyEnough(m_MallData, m_BuyNum * m_ItemPrice))
		{
			// Each cost type has its own response, and the method returns before any request is
			// sent.
			switch(m_MallData.costType)
			{
			case EMallCostType.GoldLeaf:
				UIs.OpenUI<UICheckBox>(new object[]
				{
					Text.Get(139),                  // 標題
				    Text.Get(640077),               // 內容
				    Text.Get(111),                  // 確認
				    Text.Get(112),                  // 取消
				    string.Empty,                   // 其他
				    new UICheckBox.CheckCallback(GoDeposit)
				});
				break;
			case EMallCostType.GameCoin:		// 題示購買銀幣
				{
					// Any open buy interface is closed before it is reopened in silver-buying
					// mode, and this dialog is closed too.
					if (UIs.Visible<UIBuy_interface >()) 
					{
						UIs.CloseUI<UIBuy_interface >();
					}

					UIs.OpenUI<UIBuy_interface >(new object[] { EUISell.BuySilver });
					UIs.CloseUI<UIBuyFrame>();
				}
				break;
			case EMallCostType.GuildMoney:
				UIs.AddCenterMessage(Text.Get(516014));
				break;
			case EMallCostType.PVPMoney:
				UIs.AddCenterMessage(Text.Get(80031));
				break;
			case EMallCostType.BloodWar:
				UIs.AddCenterMessage(Text.Get(310046));
				break;
			case EMallCostType.TaiChi:
				UIs.AddCenterMessage(Text.Get(2451));
				break;
			}
			return;
		}

		int index = 0;
		if (	m_MallData.limitedType == EMallLimitType.Secret 
			||	m_MallData.limitedType == EMallLimitType.Expedition ) {
			index = m_ItemIndex;
		}
		else if ( m_MallData.limitedType == EMallLimitType.PVP ) {
			// FindIndex plus one gives a 1-based position; an entry at position 0 sends 1, and a
			// missing entry gives -1 + 1 = 0, the same as the default.
			index = Singleton< Mall >.Inst.m_PVPItemData.FindIndex( (PVPItemData Item) => Item.id == m_MallData.id ) + 1;
		}
		else if ( m_MallData.limitedType == EMallLimitType.BloodWar ) {
			index = Singleton< Mall >.Inst.m_WorldMallBuyData.FindIndex( (  WorldMallItemData Item  ) => Item.SellItemID == m_MallData.id ) + 1;
		}

		Singleton<Mall>.Inst.Send_BuyItem(m_MallData.id, m_BuyNum, (byte)m_MallData.costType, m_BuyNum * m_ItemPrice, index);

		UIs.CloseUI<UIBuyFrame>();
	}
	
	public void OnInputChange()
	{
		ushort inputNum = 1;
		// Text that does not parse, including empty or negative input or numbers over 65535, falls
		// back to 1.
		if(ushort.TryParse(m_BuyNumInput.value, out inputNum))
		{
			if(inputNum > m_MaxBuyNum)
			{
				inputNum = (ushort)m_MaxBuyNum;
			}
			else if(inputNum < 1)
			{
				inputNum = 1;
			}
		}
		else
		{
			inputNum = 1;
		}
		m_BuyNum = inputNum;
		// The clamped value is written back so the field shows what will actually be bought.
		SetInputNum();
		SetTotalPrice();
	}
	
	/// <summary>
	/// 設定商品資料狀態
	/// </summary>
	void SetUpInfo(ushort iMallID)
	{
		// An unknown id leaves the dialog unchanged, including the previous quantity and price.
		if(Singleton<Data>.Inst.mallData.TryGetValue(iMallID, out m_MallData))
		{
			m_BuyNum = 1;

			m_ItemScript.SetMallItemIcon   ( m_MallData );
			ItemUtil.SetItemLabelColor	   ( m_ItemNameLabel, (ushort)m_MallData.itemId );
			ItemUtil.SetItemLabelName	   ( m_ItemNameLabel, (ushort)m_MallData.itemId );
			
			m_HaveNumLabel.text = string.Format(Text.Get(218), Singleton<Bag>.Inst.GetItemCount( (ushort)m_MallData.itemId ) );
			
			// The price comes first because the total depends on it, and the maximum comes before
			// the input and total.
			SetItemPrice();
			SetMaxBuyNum();
			SetInputNum();
			SetTotalPrice();

			ShowPropsHint();
		}
	}
	
	/// <summary>
	/// 顯示商品單價
	/// </summary>
	void SetItemPrice()
	{
		// During a discount the discount price is used, and the month-card price replaces it only
		// if the flag is set, the card has not expired, and that price is nonzero and lower.
		// Outside a discount, the flag and a nonzero month-card price are enough.
		m_ItemPrice = m_MallData.originPrice;
		if(MallUtil.IsInDiscountTime(m_MallData))
		{
			m_ItemPrice = m_MallData.discountPrice;
			if (Function.GetFlag(Singleton<Role>.Inst.m_DepositBuyFlag, 8)
				&& Singleton<Role>.Inst.serverDateTime < Singleton<Role>.Inst.m_MonthDueDate
				&& m_MallData.monthCardPrice != 0 && m_MallData.monthCardPrice < m_ItemPrice)
			{
				m_ItemPrice = m_MallData.monthCardPrice;
			}
		}
		else if (Function.GetFlag(Singleton<Role>.Inst.m_DepositBuyFlag, 8)
			&& m_MallData.monthCardPrice != 0)
		{
			m_ItemPrice = m_MallData.monthCardPrice;
		}
	}
	
	/// <summary>
	/// 設定總價格
	/// </summary>
	void SetTotalPrice()
	{
		string prefixStr = string.Empty;
		// The uint product comes first, then the currency word for the cost type; an unlisted type
		// shows only the number.
		prefixStr += (m_ItemPrice * m_BuyNum).ToString();
		
		switch(m_MallData.costType)
		{
		case EMallCostType.GoldLeaf:
			prefixStr += Text.Get(622040);
			break;
		case EMallCostType.GameCoin:
			prefixStr += Text.Get(622041);
			break;
		case EMallCostType.GuildMoney:
			prefixStr += Text.Get(622042);
			break;
		case EMallCostType.PVPMoney:
			prefixStr += Text.Get(622043);
			break;
		case EMallCostType.BloodWar:
			prefixStr += Text.Get(310047);
			break;
		case EMallCostType.TaiChi:
			prefixStr += Text.Get(2440);
			break;
		}
		m_TotalPrice.text = prefixStr;
	}

	/// <summary>
	/// 設定輸入購買數量
	/// </summary>
	void SetInputNum()
	{
		m_BuyNumInput.value = m_BuyNum.ToString ();
	}

	/// <summary>
	/// 設定最大購買數量
	/// ex: 金幣袋(物品編號01002)的堆疊數是1000
	/// 		玩家先天購買只限一個，於是最大購買數量=1
	/// 		玩家已累積200個金幣袋物品，於是最大購買數量=1000 - 200 = 800
	/// </summary>
	void SetMaxBuyNum()
	{
		if(!Singleton<Data>.Inst.itemData.ContainsKey((ushort)m_MallData.itemId))
		{
			// =1的主要原因是，玩家再怎麼樣都要保證至少買一個
			m_MaxBuyNum = 1;
			return;
		}
		
		ItemData itemData = Singleton<Data>.Inst.itemData[(ushort)m_MallData.itemId];

		int dayBuZhi;
		int hadBuZhi;
		// Free room in the stack, divided by the units each purchase gives, capped at 255. With a
		// limit of 1000, 200 owned and 10 per purchase, that is 800 / 10 = 80.
		long used = itemData.stackLimit - Singleton<Bag>.Inst.GetItemCount((ushort)m_MallData.itemId);
		m_MaxBuyNum = 255;
		if(used / m_MallData.itemNum < m_MaxBuyNum)
		{
			m_MaxBuyNum = (int)(used / m_MallData.itemNum);
		}
		
		switch(m_MallData.limitedType)
		{
		case EMallLimitType.NoUse:
			break;
		case EMallLimitType.Daily:	// 今天要購買的數量
			// Remaining daily count is the limit minus the purchases recorded in the slot at
			// limitDayBuyFlag - 1. With a limit of 5 and 2 already bought, the cap becomes at most
			// 3.
			dayBuZhi = m_MallData.limitedTimes - Singleton<Mall>.Inst.buyRecords[m_MallData.limitDayBuyFlag - 1];
			if(dayBuZhi < m_MaxBuyNum)
			{
				m_MaxBuyNum = dayBuZhi;
			}
			break;
		case EMallLimitType.Life:	// 總計從來沒買過這個物品的話，最多購買1
			if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (int)m_MallData.limitDayBuyFlag))
			{
				m_MaxBuyNum = 1;
			}
			break;
		case EMallLimitType.Secret:
		case EMallLimitType.Expedition:
			if (!Function.GetFlag(Singleton<Mall>.Inst.blackRecord, (int)m_MallData.limitDayBuyFlag))
			{
				m_MaxBuyNum = 1;
			}
			break;
		case EMallLimitType.VIP:
			{
				// The VIP allowance comes from a formula over limitedTimes and the VIP level,
				// minus the VIP purchases already recorded in the same 1-based slot.
				hadBuZhi = Function.GetFormulaResult(m_MallData.limitedTimes, Singleton<Role>.Inst.roleData.vip);
				dayBuZhi = hadBuZhi - Singleton<Mall>.Inst.vipBuyRecords[m_MallData.limitDayBuyFlag - 1];
				if(dayBuZhi < m_MaxBuyNum)
				{
					m_MaxBuyNum = dayBuZhi;
				}
			}
			break;
		
		case EMallLimitType.PVP:
			{
				// The PVP entry's remaining count is limitedTimes minus its own buyNum, and it
				// only lowers the cap.
				PVPItemData tInfo = Singleton< Mall >.Inst.m_PVPItemData.Find( (  PVPItemData Item  ) => Item.id == m_MallData.id );
				
				//记录这次兑换了几次
				int tBuyNum = tInfo.buyNum;
				
				hadBuZhi = m_MallData.limitedTimes;
				dayBuZhi = hadBuZhi - tBuyNum;
				if(dayBuZhi < m_MaxBuyNum)
				{
					m_MaxBuyNum = dayBuZhi;
				}
			}
			break;
		}
	}

	/// <summary>
	/// 跳轉儲值介面
	/// </summary>
	/// <param name="iResult"></param>
	/// <param name="iParam"></param>
	/// <param name="iExtraCheck"></param>
	public void GoDeposit(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
	{
		// Only Yes leads to the deposit screen and closes this dialog; the check box closes in
		// every case.
		if(iResult == UICheckBox.ECheckResult.Yes)
		{
			UIs.OpenUI<UIDeposit>();

			UIs.CloseUI<UIBuyFrame>();
		}

		UIs.CloseUI<UICheckBox>();
	}

	/// <summary>
	/// 主動觸發點擊道具圖示
	/// </summary>
	public void ShowPropsHint ()
	{
		m_ItemScript.m_IsSetHintPos = true;
		m_ItemScript.m_HintPos = HINT_POS;
		// The item frame's click handler is called directly so its hint opens at HINT_POS without
		// a tap. This depends on a UIEventListener being present on that object.
		m_ItemScript.gameObject.GetComponent<UIEventListener>()
			.onClick.Invoke( m_ItemScript.gameObject );
	}
}
