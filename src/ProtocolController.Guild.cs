/*
 * Turns server replies in guild protocol group 21 into client-side effects. Most handlers read a
 * leading result byte and branch on it to log, show a centred message from the Text table, close
 * or refresh UI, or call the Society singleton to resend a request. Handlers that carry more data
 * read fields one after another, so each sequence of Get calls must match the order in which the
 * server writes them. Other handlers pass the whole packet to a Society method, which does its own
 * parsing. Leaving or being removed from a guild resets Society.m_PlayerGuildData and backs out of
 * the UISociety screen.
 */
#define DEBUG_LEVEL_LOG

using System;

public partial class ProtocolController
{
	//***************************************************************//
	//創建幫會
	//***************************************************************//
	public void Protocol_021_001(Packet packet)
	{
		D.Log("S:21_1 <回報創建幫會> + 結果(1)");
		byte bResault = packet.Get<byte>( (byte) 0);
		D.Log(bResault);
		
		switch(bResault)
		{
		case  0: 
			D.Log("失敗");
			break;
			
		case  1: 
			D.Log("創建幫會成功");
			// The screen is closed only when it is both present and visible. ClearInput runs
			// before closing, so the create form does not keep the name that was just used.
			UISociety ui  = UIs.GetUI<UISociety>();
			if(ui != null && ui.isVisible == true)
			{
				D.Log("2 - 關閉UI");
                ui.m_GuildListUI.ClearInput();
				UIs.CloseUI<UISociety>();
			}
			// This runs whether or not the screen was open. It asks the server for fresh guild
			// data so the client picks up the new guild.
			Singleton<Society>.Inst.SendGetGuildInfo(EGuildChildUIType.Info, EWhereToGuild.Main);

			UIs.AddCenterMessage(Text.Get(510017), false);
			break;
			
		case  2: 
			D.Log("已有幫會");
			break;
			
			case  3: 
			D.Log("創建人等級不符");
			break;
			
		case  4: 
			D.Log("金錢不足");
			break;
			
		case  5: 
            UIs.AddCenterMessage(Text.Get(510008), false);
			D.Log("名字重複");
			break;
			
		case  6: 
			D.Log("有申請加入幫會");
			break;	
				
		case  7: 
            UIs.AddCenterMessage(Text.Get(510040), false);
			D.Log("退出幫會一小時內無法創健");
			break;
			
		case  8: 
            UIs.AddCenterMessage(Text.Get(50970), false);
			D.Log("檢查名字不");
			break;
			
		case 9 : 
			D.Log("9幫會數量到達上限");
            UIs.AddCenterMessage(Text.Get(510009), false);
			break;
		}
	}
	//***************************************************************//
	//申請加入幫會
	//***************************************************************//
	public void Protocol_021_002(Packet packet)
	{
		D.Log("S:21_2 <回報加入幫會> ");
		byte bResault = packet.Get<byte>( (byte) 0);
		D.Log(bResault);
		
		switch(bResault)
		{
		// Code 0 is the only one that resends a request. The other outcomes show a message or only
		// log.
		case  0:
			D.Log("失敗");
			//申請失敗就傳一次幫會列表
			Singleton<Society>.Inst.SendGetServerGuildList();
			break;
			
		case  1: 
			D.Log("成功");
            UIs.AddCenterMessage(Text.Get(510001), false);
			break;
			
		case  2: 
			D.Log("已有幫會");
            UIs.AddCenterMessage(Text.Get(510183), false);
			break;
			
		case  3: 
			D.Log("已送出邀請");
            UIs.AddCenterMessage(Text.Get(510029), false);
			break;
			
		case  4: 
			D.Log("一小時內無法送出邀請");
            UIs.AddCenterMessage(Text.Get(510024), false);
			break;
			
		case  5: 
			D.Log("已申請五個");
			break;
		}
	}
	
	//***************************************************************//
	//回報此人入會結果
	//***************************************************************//
	public void Protocol_021_003(Packet packet)
	{
		D.Log("S:21_3 <回報此人入會結果>");
		byte bResault = packet.Get<byte>( (byte) 0);
		D.Log("結果 = " +bResault);
		
		switch(bResault)
		{
		// A code 0 failure shows a hardcoded message instead of one from the Text table.
		case  0: 
			D.Log("失敗");
            UIs.AddCenterMessage("測試:入會失敗", false);
			break;
			
		case  1: 
            UIs.AddCenterMessage(Text.Get(510004), false);
            // Codes 1 and 2 both re-request the application list so that it reflects the
            // application that was just handled.
            Singleton<Society>.Inst.SendApplyList();
			break;
			
		case  2: 
			UIs.AddCenterMessage(Text.Get(510005), false);
            Singleton<Society>.Inst.SendApplyList();
			break;
			
		case  3:
			
			break;
			
		case  4: 
			D.Log("無邀請記錄");
			break;	
		}
	}
	//***************************************************************//
	//回報此人拒絕入會結果
	//***************************************************************//
	public void Protocol_021_004(Packet packet)
	{
		D.Log("S:21_4 <回報此人拒絕入會結果>");
		byte bResault = packet.Get<byte>( (byte) 0);
		D.Log(bResault);
		
		switch(bResault)
		{
		case  1: 
			D.Log("成功");
			break;
			
		// Every code except 1 lands here, including 0 and any unknown value. Each one refreshes
		// the application list and shows the same message.
		default: 
			D.Log("失敗");
            Singleton<Society>.Inst.SendApplyList();
			UIs.AddCenterMessage(Text.Get(52202), false);
			break;
		}
	}
	//***************************************************************//
	//回報要求一鍵撤銷自己申請過的幫會結果
	//***************************************************************//
	public void Protocol_021_005(Packet packet)
	{
		byte bResault = packet.Get<byte>( (byte) 0);
		switch (bResault)
		{
		// Only code 0 is logged, and code 1 has no effect. Codes 2 and 3 each show their own
		// centred message.
		case 0:
			D.Log(bResault);
			break;
			
		case 1:
			break;

		case 2:
			UIs.AddCenterMessage(Text.Get(50128), false);
			break;			
			
		case 3:
            UIs.AddCenterMessage(Text.Get(50970), false);
			break;
		}
	}
	
	//***************************************************************//
	//回報通知玩家入會申請需等待幫會批准
	//***************************************************************//
	public void Protocol_021_006(Packet packet)
	{
		// This handler only logs whether the result was success or failure. It changes no state or
		// UI.
		D.Log("S:21_6 <回報編輯公告結果>");
		byte bResault = packet.Get<byte>( (byte) 0);
		switch (bResault)
		{
		case 0:
			D.Log("失敗");
			break;
			
		case 1:
			D.Log("成功");
			break;

		}
	}
	//***************************************************************//
	//回報編輯公告結果
	//***************************************************************//
	public void Protocol_021_007(Packet packet)
	{
		// Only a code 0 result is logged. No other outcome has any effect.
		byte bResault = packet.Get<byte>( (byte) 0);
		switch (bResault)
		{
		case 0:
			D.Log(bResault);
			break;
			
		case 1:
		break;
		}
	}
	
	//***************************************************************//
	//回報逐出幫會
	//***************************************************************//
	public void Protocol_021_008(Packet packet)
	{
		D.Log("S:21_8 <回報逐出幫會>");
		byte bResault = packet.Get<byte>( (byte) 0);
		
		switch (bResault)
		{
		case 0:
			D.Log("失敗");
			break;
			
		case 1:
			D.Log("成功");
            // Only success gives visible feedback. A failure is only logged.
            UIs.AddCenterMessage(Text.Get(510033), false);
			break;
		}
	}
	//***************************************************************//
	//回報退出幫會
	//***************************************************************//
	public void Protocol_021_009(Packet packet)
	{
		D.Log("S:21_9 <回報退出幫會>");
		byte bResault = packet.Get<byte>( (byte) 0);
		
		switch (bResault)
		{
		case 0:
			D.Log("失敗");
			break;
			
		case 1:
			
			D.Log("成功");
			//退幫會後，要清掉資料
			Singleton<Society>.Inst.m_PlayerGuildData = new PlayerGuildInfo();
			
			UIs.CloseUI<UISociety>();
			
			// The UI is looked up again after CloseUI. If an instance is still returned,
			// OnClick_Return backs it out as well.
			UISociety ui  = UIs.GetUI<UISociety>();
			
			//若社交UI打開，關閉它
			if(ui != null)
			{
				ui.OnClick_Return();
			}
			
			break;
			
		case 2:
            UIs.AddCenterMessage(Text.Get(510039), false);
			break;
		}
	}
	//***************************************************************//
	//查詢幫會
	//***************************************************************//
	public void Protocol_021_010(Packet packet)
	{
		D.Log("S:21_10 <回報查詢幫會結果>");
		byte bResault = packet.Get<byte>( (byte) 0);
		
		switch (bResault)
		{
		case 0:
			D.Log("失敗");
			break;
			
		case 1:
			D.Log("成功");
			//取得幫會資料 (全幫會資料)
			
			ServerGuildData ServerData = new ServerGuildData();
			// The thirteen fields are read strictly in wire order, and the date parts are stored
			// as raw bytes. A packet that is too short still fills each field from the Get call's
			// argument value.
			ServerData.GuildID = packet.Get<uint>( (uint) 0);
			ServerData.GuildName = packet.Get<string>( string.Empty);
			ServerData.GuildLv = packet.Get<ushort>( (ushort) 0);
			ServerData.BossName = packet.Get<string>( string.Empty);
			ServerData.MemberNum = packet.Get<byte>( (byte) 0);
			ServerData.Prestige = packet.Get<uint>( (uint) 0);
			ServerData.Year = packet.Get<byte>( (byte) 0);
			ServerData.Mon = packet.Get<byte>( (byte) 0);
			ServerData.Day = packet.Get<byte>( (byte) 0);
			ServerData.Hour = packet.Get<byte>( (byte) 0);
			ServerData.Min = packet.Get<byte>( (byte) 0);
			ServerData.Sec = packet.Get<byte>( (byte) 0);
			ServerData.ShortInfo = packet.Get<string>( string.Empty);
			Singleton<Society>.Inst.SearchGuildResult(ServerData);
			break;
		}
	}
	//***************************************************************//
	//回報更動結果
	//***************************************************************//
	public void Protocol_021_011(Packet packet)
	{
		D.Log("21_11 <回報更動結果>");
		byte bResault = packet.Get<byte>( (byte) 0);
		switch (bResault)
		{
		case 0:
			D.Log("失敗");
			break;
			
		case 1:
			D.Log("成功");
			
			// 更動種類
			// 1 - 讓位
			// 2 - 任命
			// 3 - 降階
		
			switch (Singleton<Society>.Inst.m_CurChangeKind)
			{
			case 1:
				D.Log("讓位成功");
                UIs.AddCenterMessage(Text.Get(510032), false);
				break;
				
			case 2:
				D.Log("任命成功");
                UIs.AddCenterMessage(Text.Get(510031), false);
				break;
			
			case 3:
				D.Log("降階成功");
                UIs.AddCenterMessage(Text.Get(510034), false);
				break;
			}
			break;
			
		case 2:
			// Code 2 is only logged, with no message for the player.
			D.Log("副幫主數已達上限");
			break;
		}
	}
	
	//***************************************************************//
	//邀請加入幫會
	//***************************************************************//
	public void Protocol_021_013(Packet packet)
	{
		byte bResault = packet.Get<byte>( (byte) 0);
		switch (bResault)
		{
		case 0:
			
			break;
			
		case 1:

			byte bGuildID = packet.Get<byte>( (byte) 0);
			
			//更新資料
			UIs.CloseUI<UISociety>();
			
			Singleton<Society>.Inst.SendGetGuildInfo(EGuildChildUIType.Info, EWhereToGuild.Main);
			
			break;

		}
	}
	
	//***************************************************************//
	//逐出需要重新讀取幫會列表
	//***************************************************************//
	public void Protocol_021_014(Packet packet)
	{
		// This message has no result byte. Its effect is unconditional: the guild data is cleared,
		// the screen backs out if it is visible, and a notice is shown.
		Singleton<Society>.Inst.m_PlayerGuildData = new PlayerGuildInfo();
		
		UISociety ui  = UIs.GetUI<UISociety>();
			
		//若社交UI打開，關閉它
		if(ui != null && ui.isVisible == true)
		{
			ui.OnClick_Return();
		}
		
		UIs.AddCenterMessage(Text.Get(510019), false);
	}
	//***************************************************************//
	//回報幫會列表
	//***************************************************************//
	public void Protocol_021_021(Packet packet)
	{
		// Handlers from here through 032 pass the packet to Society unread, so Society parses it
		// from the first field.
		Singleton<Society>.Inst.SetServerGuildList(packet);
	}
	//***************************************************************//
	//回报幫會申請列表
	//***************************************************************//
	public void Protocol_021_022(Packet packet)
	{				
		Singleton<Society>.Inst.SetGuildApplyList(packet);
	}	
	//***************************************************************//
	//主動通知玩家幫會申請列表資訊更新
	//***************************************************************//
	public void Protocol_021_030(Packet packet)
	{
		Singleton<Society>.Inst.UpdateApplyList(packet);
	}	
	//***************************************************************//
	//主動通知玩家幫會列表資訊更新
	//***************************************************************//
	public void Protocol_021_031(Packet packet)
	{
		Singleton<Society>.Inst.UpdateServerGuildList(packet);		
	}
	//***************************************************************//
	//主動通知玩家幫會資訊(右側版面)更新
	//***************************************************************//
	public void Protocol_021_032(Packet packet)
	{
		Singleton<Society>.Inst.UpdatePlayerGuildInfo(packet);
	}	
	
	//***************************************************************//
	//回报幫會留言
	//***************************************************************//
	public void Protocol_021_033(Packet packet)
	{
		D.Log("S:21_33 <幫會留言結果>");
		byte bResault = packet.Get<byte>( (byte) 0);
		switch (bResault)
		{
		// C# does not depend on case order. Any code other than 1 falls to this default and counts
		// as failure.
		default:
			D.Log("失敗");
			break;
			
		case 1:
			D.Log("成功");
			
			//更新幫會留言
			Singleton<Society>.Inst.ReciveSendMessaggeSucess(packet);
			break;
		}
	}
	//***************************************************************//
	//更新留言
	//***************************************************************//
	public void Protocol_021_034(Packet packet)
	{
		Singleton<Society>.Inst.SetMessageBoard(packet);
	}
	
	//***************************************************************//
	//回報幫會建築
	//***************************************************************//
	public void Protocol_021_035(Packet packet)
	{
		D.Log("S:21_35 <回應幫會建築>");
		byte bResault = packet.Get<byte>( (byte) 0);
		switch (bResault)
		{
			case 1:
				D.Log("成功");
			
				ServerBuildData serverBuildData = new ServerBuildData();
			
				// Only on success do three more fields follow: kind, level and experience. The
				// failure codes carry no payload.
				serverBuildData.m_KindNum = packet.Get<byte>( (byte) 0);
				serverBuildData.m_Level = packet.Get<byte>( (byte) 0);
				serverBuildData.m_Exp = packet.Get<uint>( (uint) 0);
			
				Singleton<Society>.Inst.UpdateBuildData(serverBuildData);
				
				break;
			
			case 2:
				D.Log("失敗 - 無幫會");
				break;
			
			case 3:
				D.Log("失敗 - 無建築");
				break;
			
			case 4:
				D.Log("失敗 - 建築已滿等");
				break;
			
			case 5:
				D.Log("失敗 - 幫會等級不足");
				break;
			
			case 6:
				D.Log("失敗 - 已達今日建築上限");
				break;
			
			case 7:
				D.Log("失敗 - 給獎失敗(?)蛤");
				break;
		}
	}
	
	//***************************************************************//
	//********* 幫會戰(無來源)
	//***************************************************************//
	public void Protocol_021_041(Packet packet)
	{
		uint gid1 = packet.Get<uint>( (uint) 0);
		string name1 = packet.Get<string>( string.Empty);
		uint gid2 = packet.Get<uint>( (uint) 0);
		string name2 = packet.Get<string>( string.Empty);
	}	
	//***************************************************************//	
		public void Protocol_021_042(Packet packet)
	{
		string name = packet.Get<string>( string.Empty);
		byte stage = packet.Get<byte>( (byte) 0);
	}
	//***************************************************************//
	public void Protocol_021_051(Packet packet) 
	{
	}
	//***************************************************************//
	//聚団聚人
	//***************************************************************//
	public void Protocol_021_052(Packet packet)
	{
		// The first byte selects the sub-operation. Sub-operations 1 and 2 then read a second
		// status byte, and only status 1 acts.
		byte bResault = packet.Get<byte>( (byte) 0);
		switch (bResault)
		{
			case 1://領取獎勵
				bResault = packet.Get<byte>( (byte) 0);
				if(bResault == 1)
				{
					//發聊天
					Function.SetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2803, true);
					Singleton<Chat>.Inst.Chat_GuildMsg(string.Format(Text.Get(514037), Singleton<Role>.Inst.appearanceData.name));
					
					Packet packetSend = Packet.GetTemp();
					// The outgoing packet carries only sub-code 3 and is sent back on 21/52. The
					// red dot is cleared locally without waiting for a reply.
					packetSend.Add ((byte) 3); //Flag+ 第二代碼 0=回報人     1=累積獎勵     2=累積上線     3=完成:獎勵領取 4=完成:未領取
					Singleton<RedDotMessage>.Inst.SetActivityRedPoint(EActivityType.GatherGroundOfPeople, false);
					ClientSocket.Send(21, 52, packetSend);
				}
				
				break;
			
			case 2:
				bResault = packet.Get<byte>( (byte) 0);
				if(bResault == 1)
				{
					//開啟判斷
					Function.SetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 900, true);
					// The initial value 1 is outside 30..33, so it acts as a "no match" marker for
					// the range check below.
					int giveRewardID = 1;
					UIs.GetUI<UIGuildActivity>().m_ClassGatherGroundOfPeople.UpdateUI();
					// Each reward row 30–33 is tested for whether m_SingMenCount falls inside its
					// [condition[0], condition[1]] range, and the last matching row wins. For
					// example, if row 31's range is 6..15 and the count is 12, then giveRewardID
					// becomes 31.
					for(int i = 30; i < 34; i++)//看一下 現在已達成的認
					{
						if(Singleton<Data>.Inst.guildActivityRewardData[i].condition[0] <= Singleton<Society>.Inst.m_GatherGroundOfPeople.m_SingMenCount && Singleton<Data>.Inst.guildActivityRewardData[i].condition[1] >=Singleton<Society>.Inst.m_GatherGroundOfPeople.m_SingMenCount)
						{
							giveRewardID = i;
						}
					}
					if(giveRewardID < 30 || giveRewardID > 33) 
					{
						D.Log("錯誤,或者沒達成條件");
						// Returning here also skips the red-dot update below, so an unmatched
						// count leaves the activity dot unchanged.
						return;
					}
					for(int i = 0; i < Singleton<Data>.Inst.guildActivityRewardData[giveRewardID].rewardData.Length; i++)
					{
						// Only reward entries whose parameters[1] is non-zero are announced in the
						// system channel.
						if(Singleton<Data>.Inst.guildActivityRewardData[giveRewardID].rewardData[i].parameters[1] != 0)
						{
							UIGuildActivity.AddSystemChannel(Singleton<Data>.Inst.guildActivityRewardData[giveRewardID].rewardData[i]);
						}
					}
					Singleton<RedDotMessage>.Inst.SetActivityRedPoint(EActivityType.GatherGroundOfPeople, true);
				}
				
				break;
			case 3://回報
				// The day index resets the gather activity state. The activity UI is then
				// refreshed only if an instance exists.
				byte dayIndex = packet.Get<byte>( (byte) 0);
				Singleton<Society>.Inst.m_GatherGroundOfPeople.Init(dayIndex);
				if(UIs.GetUI<UIGuildActivity>() != null)
				{
					UIs.GetUI<UIGuildActivity>().m_ClassGatherGroundOfPeople.UpdateUI();
				}
				break;
			
			default:
				break;
		}
	}
	//***************************************************************//
	public void Protocol_021_053(Packet packet) 
	{
	}		
	//***************************************************************//
	public void Protocol_021_054(Packet packet)
	{
	}	
		public void Protocol_021_055(Packet packet)
	{
	}	

	//***************************************************************//
	//形像募資
	//***************************************************************//
	public void Protocol_021_057(Packet packet)
	{
		byte bResault = packet.Get<byte>( (byte) 0);
		switch (bResault)
		{
			case 1://有捐錢
				
				bResault = packet.Get<byte>( (byte) 0);

				// Status 1 reads the donor's count and the total and records the donation. Status
				// 4 means the player has already donated. Other statuses have no effect.
				switch (bResault)
				{
					case 1:
				
						byte count = packet.Get<byte>( (byte) 0);
						byte allCount = packet.Get<byte>( (byte) 0);
				
						Singleton<Society>.Inst.m_GiveOtherMoney.DonatedSuccess(count, allCount);
						Singleton<RedDotMessage>.Inst.SetActivityRedPoint(EActivityType.GiveOtherMoney, false);
				
						break;
					case 4: //捐過了
					UIs.AddCenterMessage(Text.Get(512028), false);
					break;
				}
				
				break;
			
			case 2:
				
				bResault = packet.Get<byte>( (byte) 0);

				if(bResault == 1)
				{
					byte donatedCount = packet.Get<byte>( (byte) 0);
					// donatedCount entries follow, each one byte. Each entry is built with that
					// byte and 0 as its second argument.
					GiveOtherMoneyData.GiveOtherMonetyMen[] arary = new GiveOtherMoneyData.GiveOtherMonetyMen[donatedCount];
					for(int i=0; i<donatedCount; i++){arary[i] = new GiveOtherMoneyData.GiveOtherMonetyMen( packet.Get<byte>( (byte) 0), 0);}
					byte yy = packet.Get<byte>( (byte) 0);
					byte mm = packet.Get<byte>( (byte) 0);
					byte dd = packet.Get<byte>( (byte) 0);
					byte hh = packet.Get<byte>( (byte) 0);
					byte ii = packet.Get<byte>( (byte) 0);
					byte ss = packet.Get<byte>( (byte) 0);
						// The year byte is an offset from 2000. The six date bytes come after the
						// donor list, which is why that list has to be read first.
						DateTime time = new DateTime(yy + 2000, mm, dd, hh, ii, ss);
						Singleton<Society>.Inst.m_GiveOtherMoney.Refresh(arary, time);				
				}
				
				break;
			
			default:
				break;
		}
	
	}

	public void Protocol_021_058(Packet packet)
	{
		// The first code selects the action and the second code gives its outcome. Only the pairs
		// 1/1, 1/7 and 2/1 have any effect.
		byte type = packet.Get<byte>( (byte) 0);//第一代碼
		if(type == 1)
		{
			type = packet.Get<byte>( (byte) 0);//第二代碼
			if(type == 1)
			{
				Singleton<Society>.Inst.m_MasterTeachMe.SetZendean(1);
			}
			else if(type == 7)
			{
				UIs.AddCenterMessage(Text.Get(513024), false);
				// After the notice, request 21/62 is sent with no payload, so that
				// Protocol_021_062 reloads the state.
				ClientSocket.Send( 21, 62);
			}
			
		}
		else if(type == 2)
		{
			type = packet.Get<byte>( (byte) 0);//第二代碼
			if(type == 1)
			{
				Singleton<Society>.Inst.m_MasterTeachMe.SetBaijin(1);
				UIs.GetUI<UIGuildActivity>().m_ClassMasterTeachMe.UpdateUI();
				// The guild chat line names the local player and the name stored in m_ZedeanName.
				string mess = string.Format(Text.Get(513027), Singleton<Role>.Inst.appearanceData.name, Singleton<Society>.Inst.m_MasterTeachMe.m_ZedeanName);
				Singleton<Chat>.Inst.Chat_GuildMsg(mess);
			}
		}
	}
	
	public void Protocol_021_059(Packet packet) //影響力詳情(廢棄)
	{
	}

	public void Protocol_021_062(Packet packet)
	{
		// The field order is id, name, two state bytes, six date bytes, then two more state bytes.
		// The trailing states must be read after the date bytes.
		uint gid = packet.Get<uint>( (uint) 0);
		string name = packet.Get<string>( string.Empty);
		byte state1 = packet.Get<byte>( (byte) 0);
		byte state2 = packet.Get<byte>( (byte) 0);
		byte applySuccessYY = packet.Get<byte>( (byte) 0);
		byte applySuccessMM = packet.Get<byte>( (byte) 0);
		byte applySuccessDD = packet.Get<byte>( (byte) 0);
		byte applySuccessHH = packet.Get<byte>( (byte) 0);
		byte applySuccessMin = packet.Get<byte>( (byte) 0);
		byte applySuccessSec = packet.Get<byte>( (byte) 0);
		DateTime applySuccessTime;
		// A zero year marks "no date". This guard keeps DateTime from being built with zero month
		// and day, which it would reject. Instead, the time is set two days before the current
		// server time.
		if(applySuccessYY != 0)
		{
			applySuccessTime = new DateTime(applySuccessYY + 2000, applySuccessMM, applySuccessDD, applySuccessHH, applySuccessMin, applySuccessSec);
		}
		else
		{
			applySuccessTime = Singleton<Role>.Inst.serverDateTime.AddDays(-2);
		}
		
		byte state3 = packet.Get<byte>( (byte) 0);
		byte state4 = packet.Get<byte>( (byte) 0);

		Singleton<Society>.Inst.m_MasterTeachMe.Init(gid, name, state1, state2, applySuccessTime, state3, state4);
		UIFunctionColumns uiFunction  = UIs.GetUI<UIFunctionColumns>();
			
		UISociety uiSociety  = UIs.GetUI<UISociety>();
		UIGuildActivity uiGuildActivity = UIs.GetUI<UIGuildActivity>();
			
		//若幫會活動UI打開，更新它
		if(uiGuildActivity != null && uiGuildActivity.gameObject.activeSelf)
		{
			uiGuildActivity.m_ClassMasterTeachMe.UpdateUI();
		}
		
		// The red dot is cleared before the open screens refresh, so UpdatePartyRedDot and the
		// function column read the cleared state.
		Singleton<RedDotMessage>.Inst.SetActivityRedPoint(EActivityType.MasterTeachMe, false);
		
		if(uiSociety != null && uiSociety.gameObject.activeSelf)
		{
			uiSociety.UpdatePartyRedDot();
		}

		if(uiFunction != null && uiFunction.gameObject.activeSelf)
		{
			uiFunction.UpdateProtocolMessage(EFunctionColumns.SecretSociety);
		}
	}

	public void Protocol_021_063(Packet packet)//領取每日津貼
	{
		byte kind = packet.Get<byte>( (byte) 0);
		switch(kind)
		{
			case 1:
				D.Log("領取成功");
				// Only success has a visible effect, through GetSalary on the guild activity UI.
				// Every failure reason is only logged.
				UIs.GetUI<UIGuildActivity>().GetSalary();
				break;
				
			case 2:
				D.Log("今天已領過");
				break;
				
			case 3:
				D.Log("聲譽還沒超過200");
				break;
				
			case 4:
				D.Log("未達最低等級限制");
				break;
				
			case 5:
				D.Log("無幫會");
				break;
		}
	}
	
	public void Protocol_021_064(Packet packet)//自行搓出獎勵
	{
		byte kind = packet.Get<byte>( (byte) 0);
		switch(kind)
		{
			case 1:
				// Code 1 shows a message. Any other code is only logged with its number.
				UIs.AddCenterMessage(Text.Get(52555), false);
			break;
			
			default:
				D.Log(kind);
				break;
		}
	}
	
	public void Protocol_021_070(Packet ipacket)//送出需求 回報
	{
		byte result = ipacket.Get<byte>( (byte) 0 );
		D.Log( "S:021_070 發布任務 ( 支援前線 )  result = " + result );
		switch (  result)
		{
		case 1:
			// On success, the support list is requested again. The chat line names the item stored
			// in Society.m_CurClickNeedId.
			Singleton<Society>.Inst.Send_GetSupHeroData();
			Singleton<Chat>.Inst.Chat_GuildMsg(string.Format(Text.Get(515014), Singleton<Role>.Inst.appearanceData.name, ItemUtil.SetItemNameAndColor(Singleton<Society>.Inst.m_CurClickNeedId)));
			break;
		}
	}
	
	public void Protocol_021_071(Packet ipacket)//取得任務列表 回報
	{
		byte result = ipacket.Get<byte>( (byte) 0 );
		D.Log( "S:021_071 取得當前所有搜級任務資訊 ( 支援前線 )  result = " + result );
		switch (  result)
		{
		case 1:
			// Society parses the rest of the packet after the result byte.
			Singleton<Society>.Inst.UpdateSupHero( ipacket );
			break;
		}
	}
	
	public void Protocol_021_072(Packet ipacket)//領取任務的給予阿材 回報
	{
		byte result = ipacket.Get<byte>( (byte) 0 );
		D.Log( "S:021_072 給予俠客令 ( 支援前線 )  result = " + result );
		switch (  result )
		{
		case 1:
			
			// On success, the list is refreshed and the reward is shown, both for
			// m_CurClickHeroBrandId. Codes 4, 6 and 10 also refresh the list, and 6 and 10 show a
			// message as well.
			Singleton<Society>.Inst.Send_GetSupHeroData();
			Singleton<Society>.Inst.ShowRewardMsg(Singleton<Society>.Inst.m_CurClickHeroBrandId);
			Singleton<Chat>.Inst.Chat_GuildMsg(string.Format(Text.Get(515019), Singleton<Role>.Inst.appearanceData.name, ItemUtil.SetItemNameAndColor(Singleton<Society>.Inst.m_CurClickHeroBrandId)));
			break;
			
		case 4:
			Singleton<Society>.Inst.Send_GetSupHeroData();
			break;
		case 6:
			UIs.AddCenterMessage(Text.Get(515033), false);
			Singleton<Society>.Inst.Send_GetSupHeroData();
			break;
		case 10:
			UIs.AddCenterMessage(Text.Get(515032), false);
			Singleton<Society>.Inst.Send_GetSupHeroData();
			break;
		}
	}
	//***************************************************************//
	//回报一鍵申請幫會結果
	//***************************************************************//
	public void Protocol_021_100(Packet packet)
	{
		D.Log("S:21_100 <回報一鍵申請幫會> ");
		byte bResault = packet.Get<byte>( (byte) 0);
				
		switch(bResault)
		{
			case  0:
				D.Log("訊息 : 失敗");
				break;
			
			case  1: 
				D.Log("訊息 : 申請多個幫會成功");
				// Of the codes, only 1 and 5 show a message to the player. The rest are only
				// logged.
				UIs.AddCenterMessage(Text.Get(510003), false);
				break;
			
			case  2: 
				D.Log("訊息 : 玩家已有幫會");
				break;
			
			case  3: 
				D.Log("訊息 : 已送出邀請");
				break;
			
			case  4: 
				D.Log("訊息 : 一小時內無法送出邀請");
				break;
			case 5:
				UIs.AddCenterMessage(Text.Get(510182), false);
				break;
			
		}
	}
}
