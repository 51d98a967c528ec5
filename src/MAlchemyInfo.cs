/*
 * Drives the role refinement panel, which shows eight attribute rows for the warrior in
 * m_UIRoleMoreInfo.m_RoleID and sends refinement requests with main code 8 and sub code 21.
 * Opening the panel clears m_Consume and m_Number, shows the run buttons and redraws through
 * ButtonShow, UpdateRoleData and IsAlchemyBtn in that order. The currency handlers and OnOne/OnTen
 * set or reuse m_Consume and call SendAlchemy, which checks funds, records the requested count in
 * m_Number and sends a run request. OnDetermine and OnCancel send the second request kind to
 * accept or discard. m_Consume (0 none, 1 Money, 2 Cash) and m_Number are the state shared by the
 * redraw code to pick labels, layout and which buttons are enabled.
 */
using UnityEngine;

// 角色提煉
public class MAlchemyInfo : MonoBehaviour
{
	public UIRoleMoreInfo	m_UIRoleMoreInfo;
	
	/// <summary>
	/// Parent whose children Label_1 to Label_8 show each row's current value; m_AddNumerical holds
	/// the matching gain labels.
	/// </summary>
	public Transform	m_Numerical;
	public Transform	m_AddNumerical;
	
	
	// 銀錠或金錠
	public Transform[] m_LabelAy;
	// 提煉一次或十次
	public Transform m_Button1;
	/// <summary>
	/// IsAlchemyBtn enables [1] and [2] against the single-run Money and Cash prices, and [0] and
	/// [3] against the ten-run totals.
	/// </summary>
	public Transform[] m_ButtonAy1;
	
	// 提煉
	public Transform m_Button2;
	/// <summary>
	/// [0] is checked against one run and [1] against ten runs of the currency held in m_Consume,
	/// and only while this set is showing.
	/// </summary>
	public Transform[] m_ButtonAy2;

	/// <summary>
	/// Children Label_1 to Label_8 hold the per-row marker text chosen from iText.
	/// </summary>
	public Transform m_PromptText;
	

	/// <summary>
	/// 0 when no currency is chosen, 1 for Money, 2 for Cash; set by the currency handlers before
	/// SendAlchemy and reset on open, OnDetermine and OnCancel.
	/// </summary>
	public byte			m_Consume = 0;
	
	public UILabel m_AlchemyName;
	public UILabel m_AlchemyNumber;
	
	/// <summary>
	/// Runs asked for by the last SendAlchemy; IsAlchemyBtn subtracts it from the remaining count
	/// so buttons reflect the pending runs.
	/// </summary>
	public int m_Number = 0;
	public UILabel m_Label_AreFull;

	// 角色提煉
	public void OnUIAlchemyInfo ()
	{
		D.Log("---------角色提煉----------");
		m_UIRoleMoreInfo.SetTopLabelData(ERoleMoreInfo.UIAlchemyInfo, Text.Get(449), m_UIRoleMoreInfo.m_RoleID, false);
		
		m_UIRoleMoreInfo.CloseUI ();
		
		for (int i = 0; i < m_UIRoleMoreInfo.m_SwitchingBtn.Length; i++)
		{
			m_UIRoleMoreInfo.m_SwitchingBtn[i].gameObject.SetActive(false);
		}
		
		// Clearing both before ButtonShow makes IsAlchemyBtn show both currency labels and treat
		// no runs as pending.
		m_Consume = 0;
		m_Number = 0;
		
		ButtonShow(true);
		
		gameObject.SetActive(true);
		m_UIRoleMoreInfo.m_State = ERoleMoreInfo.UIAlchemyInfo;
	}
	
	public void OffUIAlchemyInfo ()
	{
		// An active m_Button2 means a result is waiting for accept or cancel, so leaving discards
		// it through OnCancel before returning to the more-info view.
		if (m_Button2.gameObject.activeSelf)
		{
			OnCancel ();
		}
		
		
		m_UIRoleMoreInfo.m_UIMoreInfo.OnUIMoreInfo ();
	}

	/// <summary>
	///
	/// </summary>
	/// <param name="iUint">大索引對應每小索引加上提煉提升資料  順序為 : 0.(血氣) 1.(內功) 2.(外功) 3.(輕功) 4.(迴避) 5.(生命力) 6.(寒毒) 7. (火毒))</param>
	/// <param name="iText">大索引對應上提升箭頭根據iUint判斷是否生成的NGUI  0 不生成 ; 1 生成箭頭 ; 2 生成滿</param>
	public void UpdateRoleData (uint[] iUint = null, byte[] iText = null)
	{
		// Hidden on every redraw and shown again only when all eight rows come back marked full.
		m_Label_AreFull.SetActive (false);
		WarriorSaveData wWarriorData = Singleton<Warrior>.Inst.GetWarrior (Singleton<Warrior>.Inst.GetWarriorIndex ((ushort)m_UIRoleMoreInfo.m_RoleID));
		
		D.Log ("角色ID: " + wWarriorData.npcId + " ; 角色索引位置: " + Singleton<Warrior>.Inst.GetWarriorIndex ((ushort)m_UIRoleMoreInfo.m_RoleID) + " ; 角色等級: " + wWarriorData.level + " 角色數值 : (血氣)" + wWarriorData.trainningValue [0] + " (外功) " + wWarriorData.trainningValue [1] + " (內功) " + wWarriorData.trainningValue [2]);
		
		// GetAdvAttribute fills wStatus by EAdvAttribute index; only the eight indices listed in
		// iEArray are read below.
		int [] wStatus = new int[14];
		
		FightFormula.GetAdvAttribute (wWarriorData, ref wStatus);
		
		string wCurrent;
		string wAdd;
		UILabel	wUILabel;
		
		int wCritical = 0;
		
		// Star lowers the 50-run cap: star 1 leaves 10 runs in total, star 5 leaves 50; a star
		// outside 1 to 5 keeps wCritical at 0.
		switch (wWarriorData.star)
		{
		case 1:
			wCritical = 40;
			break;
		case 2:
			wCritical = 30;
			break;
		case 3:
			wCritical = 20;
			break;
		case 4:
			wCritical = 10;
			break;
		case 5:
			wCritical = 0;
			break;
		}
		
		// Remaining runs = 50 - wCritical - trainningTimes; e.g. star 3 with 12 runs done gives 50
		// - 20 - 12 = 18, while zero switches to the red full text.
		if (50 - wCritical - wWarriorData.trainningTimes == 0)
		{	
			m_AlchemyName.text = "[ff5555]" + Text.Get (456);
			
			m_AlchemyNumber.text = string.Empty;
		}
		else
		{
			m_AlchemyName.text = "[fbef66]" + Text.Get (20442);
			m_AlchemyNumber.text = (50 - wCritical - wWarriorData.trainningTimes).ToString();
		}
		
		//GetAdvAttribute 內定角色提昇表的顯示的順序
		int[] iEArray = {0, 1, 2, 4, 5, 3, 6, 7};
		
		// Counts rows whose marker is case 2; reaching 8 triggers the full notice.
		int wArrisFull = 0;
		for (int i = 0; i < 8; i++)
		{
			EAdvAttribute wType = (EAdvAttribute)(byte)iEArray[i];
			
			if (wType.IsShowRate ())
			{
				// Rate attributes are stored scaled by 100, so 1250 displays as 12.5.
				wCurrent = (wStatus [iEArray [i]] * 0.01).ToString ();
			}
			else
			{
				wCurrent = wStatus [iEArray [i]].ToString ();
			}
			
			wAdd = string.Empty;
			wUILabel = m_PromptText.GetComponent<UILabel>("Label_" + (i + 1));
			wUILabel.text = string.Empty;
			// Gains and markers appear only when iUint is given; iText is then indexed alongside
			// it, so both need at least eight entries.
			if (iUint != null)
			{
				string wString = iUint[i].ToString();
				if (wType.IsShowRate())
				{
					// Rate gains are prefixed as text rather than scaled, so 5 shows as 0.5% and
					// 25 as 0.25%.
					wString = "0." + wString + "%";
				}
				// A zero gain still shows as (+0), but in red instead of green.
				if (iUint[i] != 0)
				{
					wAdd = "    [6cff00](+" + wString + ")";
				}
				else
				{
					wAdd = "    [ff5555](+" + wString + ")";
				}
				switch (iText[i])
				{
				case 0:
					wUILabel.text = string.Empty;
					break;
				case 1:
					// With Cash chosen the case 1 marker stays blank; only case 2 adds to
					// wArrisFull.
					if (m_Consume == 2)
					{
						wUILabel.text = string.Empty;
					}
					else
					{
						wUILabel.text = "[6cff00]" + Text.Get(452);
					}
					break;
				case 2:
					wUILabel.text = "[6cff00]" + Text.Get(451);
					++wArrisFull;
					break;
				}
				
			}
			
			m_AddNumerical.GetComponent<UILabel>("Label_" + (i + 1)).text = wAdd;
			m_Numerical.GetComponent<UILabel>("Label_" + (i + 1)).text = "[fbef66]" + wCurrent;
		}
		
		// All eight rows full opens a notice box whose callback only closes it, and shows
		// m_Label_AreFull.
		if (wArrisFull == 8)
		{
			UIs.OpenUI<UICheckBox>(Text.Get(449), Text.Get(2417), Text.Get(111), string.Empty, string.Empty, new UICheckBox.CheckCallback(AreFullCallback));
			m_Label_AreFull.SetActive (true);
		}
		
		IsAlchemyBtn ();
	}
	
	//是否有顯示提煉按鈕的判斷
	private void IsAlchemyBtn ()
	{
		WarriorSaveData wWarriorData = Singleton<Warrior>.Inst.GetWarrior (Singleton<Warrior>.Inst.GetWarriorIndex ((ushort)m_UIRoleMoreInfo.m_RoleID));
		
		int wCritical = 0;
		
		switch (wWarriorData.star)
		{
		case 1:
			wCritical = 40;
			break;
		case 2:
			wCritical = 30;
			break;
		case 3:
			wCritical = 20;
			break;
		case 4:
			wCritical = 10;
			break;
		case 5:
			wCritical = 0;
			break;
		}
		
		// Subtracts the pending runs too; e.g. 18 left with 10 pending gives 8, which disables
		// every ten-run button.
		int wIntensifyTimes = 50 - wCritical - wWarriorData.trainningTimes - m_Number; 
		
		int wPrice = 0;
		
		int iLevel = 1;
		
		// Each m_LabelAy entry's Label_2 holds a price: 0 single Money, 1 ten Money, 2 single
		// Cash, 3 ten Cash, so at least four entries are needed.
		UILabel [] m_Label = new UILabel[m_LabelAy.Length];
		
		for (int i = 0; i < m_LabelAy.Length; i++)
		{
			m_Label [i] = m_LabelAy[i].GetComponent<UILabel> ("Label_2");
		}
		
		// Formula 237 feeds the Money labels and 238 the Cash ones, evaluated at trainningTimes +
		// 1; e.g. with 12 runs done the single price uses 13 and the ten-run total sums 13 through
		// 22.
		int[] iLevels = { wWarriorData.trainningTimes + iLevel};
		m_Label [0].text = Function.GetFormulaResult (237, iLevels).ToString ();
		for (int i = 0; i < 10; i++)
		{
			iLevels = new int[] { wWarriorData.trainningTimes + iLevel  + i};
			wPrice += Function.GetFormulaResult (237, iLevels);
		}
		m_Label [1].text = wPrice.ToString ();
		wPrice = 0;
		
		iLevels = new int[] { wWarriorData.trainningTimes + iLevel};
		m_Label [2].text = Function.GetFormulaResult (238, iLevels).ToString ();
		for (int i = 0; i < 10; i++)
		{
			iLevels = new int[] { wWarriorData.trainningTimes + iLevel + i};
			wPrice += Function.GetFormulaResult (238, iLevels);
		}
		m_Label [3].text = wPrice.ToString ();
		
		//初始錢的判斷與顯示
		////銀幣
		if (Singleton<Role>.Inst.roleData.money < int.Parse (m_Label [0].text) || wIntensifyTimes == 0)
		{
			// Prices are read back from the label text with int.Parse, so the labels must hold
			// plain integers; a button is disabled when funds fall short or too few runs remain
			// (none for single, under ten for ten-run).
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy1 [1].gameObject, false, 5);
		}
		else
		{
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy1 [1].gameObject, true, 5);
		}
		
		if (Singleton<Role>.Inst.roleData.money < int.Parse (m_Label [1].text) || wIntensifyTimes < 10)
		{
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy1 [0].gameObject, false, 4);
		}
		else
		{
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy1 [0].gameObject, true, 4);
		}
		
		////金幣
		if (Singleton<Role>.Inst.roleData.cash < int.Parse (m_Label [2].text) || wIntensifyTimes == 0)
		{
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy1 [2].gameObject, false, 5);
		}
		else
		{
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy1 [2].gameObject, true, 5);
		}

		if (Singleton<Role>.Inst.roleData.cash < int.Parse (m_Label [3].text) || wIntensifyTimes < 10)
		{
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy1 [3].gameObject, false, 4);
		}
		else
		{
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy1 [3].gameObject, true, 4);
		}

		// Balance of the chosen currency; stays 0 when m_Consume is 0, which the checks below
		// never use.
		uint wCurrency = 0;
		
		if (m_Consume == 1)
		{
			wCurrency = Singleton<Role>.Inst.roleData.money;
		}
		else if (m_Consume == 2)
		{
			wCurrency = Singleton<Role>.Inst.roleData.cash;
		}
		
		// With Money chosen only label 0 shows, moved to x 356; with Cash only label 2; with none
		// both show and label 0 returns to x 175.
		if (m_Consume == 1)
		{
			m_LabelAy[0].SetActive (true);
			m_LabelAy[0].localPosition = new Vector3(356.0f,-226.0f,0.0f);
			m_LabelAy[2].SetActive (false);
		}
		else if (m_Consume == 2)
		{
			m_LabelAy[2].SetActive (true);
			m_LabelAy[0].localPosition = new Vector3(175.0f,-226.0f,0.0f);
			m_LabelAy[0].SetActive (false);
		}
		else
		{
			m_LabelAy [0].SetActive (true);
			m_LabelAy [2].SetActive (true);
			m_LabelAy[0].localPosition = new Vector3(175.0f,-226.0f,0.0f);
		}
		
		// The accept-phase buttons are refreshed only while m_Button2 is showing.
		if (!m_Button2.gameObject.activeSelf) return;
		
		//按取當前銀錢在能否按鈕
		if ((m_Consume == 1 && wCurrency < int.Parse (m_Label [0].text)) || (m_Consume == 2 && wCurrency < int.Parse (m_Label [2].text)) || wIntensifyTimes <= 0)
		{
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy2 [0].gameObject, false, 5);
		}
		else
		{
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy2 [0].gameObject, true, 5);
		}
		
		if ((m_Consume == 1 && wCurrency < int.Parse (m_Label [1].text)) || (m_Consume == 2 && wCurrency < int.Parse (m_Label [3].text)) || wIntensifyTimes < 10)
		{
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy2 [1].gameObject, false, 4);
		}
		else
		{
			m_UIRoleMoreInfo.BtnReset (m_ButtonAy2 [1].gameObject, true, 4);
		}
		
		
	}
	
	/// <summary>
	/// //iResult 1.是選擇提煉一次或十次  2.是選擇確定或取消
	/// //iType 1.是選擇銀錠  2.是選擇金錠
	/// iFrequency  iResult等於 1. iFrequency的數值是1(提煉一次) 或 10(提煉十次)  iResult等於 2不是確定  iFrequency的數值是 0
	/// </summary>
	/// <param name="iResult">I result.</param>
	/// <param name="iType">I type.</param>
	/// <param name="iFrequency">I frequency.</param>
	private void SendAlchemy (byte iResult , byte iType , byte iFrequency)
	{
		// No refinements left: the full state that UpdateRoleData writes.
		if (m_AlchemyName.text == "[ff5555]" + Text.Get (456)) return;
		
		// Only run requests check funds, and only against the single-run price label of the chosen
		// type, even when iFrequency is 10.
		if (iResult == 1)
		{
			if (!Singleton<Role>.Inst.CheckPrice (iType == 1 ? ECurrency.Money : ECurrency.Cash,
			                                     uint.Parse(m_LabelAy[iType == 1 ? 0 : 2].GetComponent<UILabel>("Label_2").text),
			                                     true))
			{
				return;
			}
		}
		
		D.Log("------------送8_21協定--------------");
		// Run requests carry result, type, role ID as ushort and count in that order; accept or
		// cancel requests carry only result and type.
		Packet wPacket = new Packet();
		switch (iResult)
		{
		case 1:
			wPacket.Add(iResult);
			wPacket.Add(iType);
			wPacket.Add((ushort)m_UIRoleMoreInfo.m_RoleID);
			wPacket.Add(iFrequency);
			break;
		case 2:
			wPacket.Add(iResult);
			wPacket.Add (iType);
			break;
		}
		
		// Recorded before sending so IsAlchemyBtn counts these runs as pending; accept and cancel
		// pass 0 and clear it.
		m_Number = iFrequency;

		ClientSocket.Send((byte)8, (byte)21, wPacket);
	}
	
	/// <summary>
	/// true shows the run buttons and false the accept/cancel set; either way the rows and button
	/// states are redrawn.
	/// </summary>
	public void ButtonShow (bool iBool , uint [] iUint = null , byte [] iText = null)
	{
		m_Button1.gameObject.SetActive (iBool);
		m_Button2.gameObject.SetActive (!iBool);
		
		UpdateRoleData (iUint , iText);
	}
	
	//刷新界面 / 銀錠以提煉一次 //
	public void OnSilver ()
	{
		m_Consume = 1;
		SendAlchemy (1 , 1 , 1);
	}
	
	//刷新界面 / 銀錠以提煉十次 //
	public void OnSilverTen ()
	{
		m_Consume = 1;
		SendAlchemy (1 , 1 , 10);
	}

	//刷新界面 / 金錠以提煉一次 //
	public void OnAurea ()
	{
		m_Consume = 2;
		SendAlchemy (1 , 2 , 1);
	}
	
	//刷新界面 / 金錠以提煉十次 //
	public void OnAureaTen ()
	{
		
		m_Consume = 2;
		SendAlchemy (1 , 2 , 10);
	}

	//確定
	public void OnDetermine ()
	{
		m_Number = 0;
		m_Consume = 0;
		SendAlchemy (2 , 1 , 0);
	}
	
	//取消/沒錢
	public void OnCancel ()
	{
		m_Number = 0;
		m_Consume = 0;
		// Switches back and redraws before sending, so the view resets even when SendAlchemy
		// returns early on the full state.
		ButtonShow (true);
		SendAlchemy (2 , 2 , 0);
	}
	
	public void OnReshuffle ()
	{
		// Opens a confirmation box; BuyInterfaceCheckCallback handles the answer.
		UIs.OpenUI<UICheckBox>(Text.Get(453), Text.Get(224), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(BuyInterfaceCheckCallback));
	}
	
	public void OnOne ()
	{
		// Reuses the currency kept in m_Consume from the run that opened the accept phase.
		SendAlchemy (1 , m_Consume , 1);
	}
	
	public void OnTen ()
	{
		SendAlchemy (1 , m_Consume , 10);
	}
	
	private void BuyInterfaceCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		switch (result)
		{
		case UICheckBox.ECheckResult.True:
			UIs.CloseUI<UIBuy_interface>();
			
			// Confirming needs 100 Cash; the purchase goes through Mall with the role ID of the
			// open UIRoleMoreInfo and a price of 100.
			if (!Singleton<Role>.Inst.CheckPrice (ECurrency.Cash, 100, true))
			{
				return;
			}
			
			D.Log ("-------送購買協定拉--------");
			
			UIConsumerParams[] wparams = {new UIConsumerParams((uint)(UIs.GetUI<UIRoleMoreInfo>().m_RoleID), 0u)};
			Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuyAlchemy, 1, 100, wparams);
			break;
		case UICheckBox.ECheckResult.False:
			break;
		}
	}

	public static  void AreFullCallback (UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		// Only closes the notice; both results are ignored.
		UIs.CloseUI<UICheckBox>();
		switch (result)
		{
		case UICheckBox.ECheckResult.True:
			break;
		case UICheckBox.ECheckResult.False:
			break;
		}
	}
}
