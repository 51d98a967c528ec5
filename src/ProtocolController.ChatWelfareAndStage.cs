/*
 * Handles server replies for chat, welfare events and stage flow, one method per protocol id. Each
 * handler reads fields from the packet strictly in wire order, and the type of the default passed
 * to packet.Get picks which value is read, so fields must never be reordered or skipped. The
 * decoded results go into shared singletons (Chat, Welfare, Welfare_Surprise, Role, Stage), into
 * windows fetched with UIs.GetUI, or into center messages looked up by text id. Where a count
 * prefixes a list, the loop reads exactly that many entries, so a count of zero reads nothing
 * more.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ProtocolController
{
	// Protocol 009-003
	public void Protocol_009_003(Packet packet)
	{
		// Returns as soon as the name is empty or the following id is not a key of npcData;
		// nothing else is read or changed.
		string otherName = packet.Get(string.Empty);
		if (string.IsNullOrEmpty(otherName))
		{
			return;
		}

		ushort otherId = packet.Get((ushort)0);
		
		if (!Singleton<Data>.Inst.npcData.ContainsKey(otherId))
		{
			return;
		}
	}

	// Protocol 009-010
	public void Protocol_009_010(Packet packet)
	{
		ChatData c = new ChatData();
		// The channel is read first because case 2 below uses it to choose between a guild message
		// and a world log line.
		c.channel = packet.Get((EChannel)0);
		
		byte m_isSencces = packet.Get((byte)0);
		// 1 is success and only logs; 0, 2 (guild only) and 5 show center messages; any other code
		// only logs.
		switch(m_isSencces){
		case 0:
			UIs.AddCenterMessage(Text.Get(197), false);
			break;
		case 1:
			D.Log ("發送成功");
			break;
		case 2:
			if(c.channel == EChannel.World){
				D.Log ("世界頻道不扣道具囉~當你看到這句話 就代表事情大條了 ");
			}else if(c.channel == EChannel.Guild){
				UIs.AddCenterMessage(Text.Get(191), false);
			}
			break;
		case 5:
			UIs.AddCenterMessage(Text.Get(622461), false);
			break;
		default:
			D.Log ("發送失敗");
			break;
		}
	}

	// Protocol 009-011
	public void Protocol_009_011(Packet packet){
		D.Log ("唷乎~~9_11來囉");
		
		ChatData c = new ChatData();
		c.channel = packet.Get((EChannel)0);
		
		// System messages carry no sender block: a timestamp, then a list of segments that are
		// either literal text (type 1) or a text id plus substitution strings.
		if (c.channel == EChannel.System){
			c.RoleChat_Year = packet.Get((byte)0);
			c.RoleChat_mon = packet.Get((byte)0);
			c.RoleChat_Day = packet.Get((byte)0);
			c.RoleChat_Hour = packet.Get((byte)0);
			c.RoleChat_Min = packet.Get((byte)0);
			c.RoleChat_Sec = packet.Get((byte)0);
			
			byte m_ChatContentCount = packet.Get((byte)0);
			
			// Every segment writes the same RoleMessage field, so the message added after the loop
			// holds the text of the last segment read.
			for (int i = 0; i < m_ChatContentCount; ++i)
			{
				c.RoleMessageType = packet.Get((byte)0);
				
				string m_ChatReplaceMsg = string.Empty;
				
				if (c.RoleMessageType == 1){
					c.RoleMessage = packet.Get(string.Empty);
				}else{
					c.StringID = packet.Get(0U);
					
					byte m_StringCount = packet.Get((byte)0);
					
					string[] m_StringReplaceChar = new string[m_StringCount];
					
					for (int j = 0; j < m_StringCount; ++j){
						m_StringReplaceChar[j] = packet.Get(string.Empty);
						// Each argument is padded with one space per side, so a template "{0} got
						// {1}" with "A" and "B" yields " A  got  B ".
						m_StringReplaceChar[j] = " " + m_StringReplaceChar[j] + " ";
					}
					
					// If the template has more placeholders than arguments were sent,
					// string.Format throws; the exception is logged and the segment text stays
					// empty.
					try{
						m_ChatReplaceMsg = string.Format(Text.Get(c.StringID), m_StringReplaceChar);
					}catch(Exception){
						D.Log (" 9_11 字串替代字元 與 傳來的數量不相符");
					}
					
					c.RoleMessage = m_ChatReplaceMsg;
				}
				
			}
			
			Singleton<Chat>.Inst.AddMessage(c);
			
		}else{
		
			// Non-system messages start with a chat id and a six-byte timestamp before the speaker
			// block.
			c.RoleChatId = packet.Get(0U);
			c.RoleChat_Year = packet.Get((byte)0);
			c.RoleChat_mon = packet.Get((byte)0);
			c.RoleChat_Day = packet.Get((byte)0);
			c.RoleChat_Hour = packet.Get((byte)0);
			c.RoleChat_Min = packet.Get((byte)0);
			c.RoleChat_Sec = packet.Get((byte)0);
			
			// Whisper packets insert a receiver block; only its id and VIP frame are kept, while
			// the byte, ushort, byte and string after them are still read so later fields stay
			// aligned.
			if (c.channel == EChannel.Whisper){
				c.RecRoleId = packet.Get(0U);
				packet.Get((byte)0);
				c.RecRoleVIPFrame = packet.Get((byte)0);
				packet.Get((ushort)0);
				packet.Get((byte)0);
				packet.Get(string.Empty);
			}
			
			c.TalkRoleId = packet.Get(0U);
			c.TalkRoleIcon = packet.Get((byte)0);
			c.TalkRoleVIPFrame = packet.Get((byte)0);
			
			c.TalkRoleLv = packet.Get((ushort)0);
			c.TalkRoleVIP = packet.Get((byte)0);
			c.TalkRoleName = packet.Get(string.Empty);
			
			c.RoleMessageType = packet.Get((byte)0);
			
			if (c.RoleMessageType == 1){
				c.RoleMessage = packet.Get(string.Empty);
				
				// IndexOf returns 0 for a match at the very start, so only a match after the first
				// character flags the society chat notice, and never for the player's own name.
				if (c.RoleMessage.IndexOf(Text.Get(515038)) > 0 && c.TalkRoleName != Singleton<Role>.Inst.appearanceData.name){
					Singleton<Society>.Inst.m_IsChatSupMeg = true;
				}
				
				// The item attachment is optional: a bool is read first and the ItemSaveData only
				// follows when it is true.
				var m_IsItemSaveData = packet.Get(false);
				if(m_IsItemSaveData)
				{
					c.RoleitemSaveData = packet.Get(new ItemSaveData());
				}
				
			}else{
				
				// Any type other than 1 is treated as voice: the voice id is stored and its length
				// in whole seconds ("F0" formatting, so 3.6 becomes "4") is looked up locally.
				ushort m_VoiceID = c.RoleChat_VoiceId = packet.Get((ushort)0);
				
				c.VoiceSec = Singleton<TVoiceRecordingData>.Inst.GetDataSecond(m_VoiceID).ToString("F0");
				
				D.Log ("是音訊檔");
				D.Log ("秒數 = " + c.VoiceSec);
			}
			
			
			Singleton<Chat>.Inst.AddMessage(c);
		}
		
	}

	// Protocol 009-012
	public void Protocol_009_012(Packet packet){
		
		ChatData c = new ChatData();
		// The shared history list is cleared before anything is read, so a failed lookup leaves it
		// empty and GetHistory is not called.
		Singleton<Chat>.Inst.m_HistoryMsgList.Clear();
		D.Log ("唷乎~~9_12來囉");
		c.channel = packet.Get((EChannel)0);
		
		byte m_IsFoundHistory = packet.Get((byte)0);
		switch(m_IsFoundHistory){
		case 1:
			
			byte m_MessageCount = packet.Get((byte)0);
			
			// The channel read once into c decides the layout of every entry, so all entries in
			// one packet share one channel.
			for (int i = 0; i < m_MessageCount; ++i){
				ChatData c2 = new ChatData();
				
				c2.RoleChatId = packet.Get(0U);
				c2.RoleChat_Year = packet.Get((byte)0);
				c2.RoleChat_mon = packet.Get((byte)0);
				c2.RoleChat_Day = packet.Get((byte)0);
				c2.RoleChat_Hour = packet.Get((byte)0);
				c2.RoleChat_Min = packet.Get((byte)0);
				c2.RoleChat_Sec = packet.Get((byte)0);
				
				// Same receiver block as in Protocol_009_011: the unneeded fields are read and
				// dropped to keep the read position correct.
				if (c.channel == EChannel.Whisper){
					c2.RecRoleId = packet.Get(0U);
					
					packet.Get((byte)0);
					c2.RecRoleVIPFrame = packet.Get((byte)0);
					
					packet.Get((ushort)0);
					packet.Get((byte)0);
					packet.Get(string.Empty);
				}
				
				c2.TalkRoleId = packet.Get(0U);
				
				c2.TalkRoleIcon = packet.Get((byte)0);
				c2.TalkRoleVIPFrame = packet.Get((byte)0);
				
				c2.TalkRoleLv = packet.Get((ushort)0);
				c2.TalkRoleVIP = packet.Get((byte)0);
				c2.TalkRoleName = packet.Get(string.Empty);
				
				c2.RoleMessageType = packet.Get((byte)0);
				
				if (c2.RoleMessageType == 1){
					c2.RoleMessage = packet.Get(string.Empty);
					
					var m_IsItemSaveData = packet.Get(false);
					
					if(m_IsItemSaveData){
						c2.RoleitemSaveData = packet.Get(new ItemSaveData());
					}
				}else{
					
					ushort m_VoiceID2 = c2.RoleChat_VoiceId = packet.Get((ushort)0);
					
					c2.VoiceSec = Singleton<TVoiceRecordingData>.Inst.GetDataSecond(m_VoiceID2).ToString("F0");
					
					D.Log ("是音訊檔");
				}
				
				// The word filter runs on every entry after decoding, for both text and voice
				// entries.
				c2.RoleMessage = Text.ParseDirtyWord(c2.RoleMessage);
				
				Singleton<Chat>.Inst.m_HistoryMsgList.Add(c2);
				
			}
			
			// GetHistory gets the carrier object c, which holds only the channel; the entries
			// themselves are in m_HistoryMsgList.
			Singleton<Chat>.Inst.GetHistory(c);
			
			break;
		default:
			D.Log ("失敗");
			break;
		}
	}

	// Protocol 009-013
	public void Protocol_009_013(Packet packet){
		
		D.Log ("唷乎~~9_13來囉");
		
		// The static whisper list is cleared up front and UpdateUI runs after the switch in every
		// case, so a failure shows an empty list.
		UIChat.ChatWhisperList.Clear();
		
		byte m_IsFindWhisperList = packet.Get((byte)0);
		switch(m_IsFindWhisperList){
		case 1:
			
			byte m_ListCount = packet.Get((byte)0);
			
			for (int i = 0; i < m_ListCount; ++i){
				
				WhisperData m_WhisperData = packet.Get(new WhisperData());
				
				UIChat.ChatWhisperList.Add(m_WhisperData);
				
			}
			
			break;
		default:
			D.Log ("失敗");
			break;
		}
		
		UIs.GetUI<UIChat>().UpdateUI();
	}

	// Protocol 009-014
	public void Protocol_009_014(Packet packet) {
		D.Log ("唷乎~~9_14來囉");
		
		ChatData chatData = new ChatData();
		
		chatData.channel = packet.Get((EChannel)0);
		
		byte m_IsCorrect = packet.Get((byte)0);
		if (m_IsCorrect == 1) {
			// DecodePacket takes the packet by ref and reads the rest of the voice payload itself,
			// returning the chat id that is then played.
			chatData.RoleChatId = Singleton<TVoiceRecordingData>.Inst.DecodePacket (chatData.channel, ref packet);
			D.Log("***_ChatData.RoleChatId" +chatData.RoleChatId);
			MVoiceRecordingMgr.Self.Play(chatData.RoleChatId);
		}
	}

	// Protocol 009-050
	public void Protocol_009_050(Packet packet){
		byte m_IsSuccess = packet.Get((byte)0);
		// On 1 the surprise window is told the claim succeeded before the message shows; any other
		// code only shows the failure text.
		if (m_IsSuccess == 1){
			
			UIWelfare_Surprise m_UIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>();
			m_UIWelfare_Surprise.GetPhysical_Success();
			
			UIs.AddCenterMessage(Text.Get(611048), false);
		}else{
			UIs.AddCenterMessage(Text.Get(622459), false);
		}
	}

	// Protocol 009-051
	public void Protocol_009_051(Packet packet){
		// The window is fetched before the result byte, and on success is reset to
		// EMallEventType.Max and the main page group before it refreshes.
		UIWelfare_Surprise m_UIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>();
		byte m_IsSuccess = packet.Get((byte)0);
		if (m_IsSuccess == 1){
			m_UIWelfare_Surprise.Receive_SystemMessage();
			m_UIWelfare_Surprise.m_CurrentType = EMallEventType.Max;
			m_UIWelfare_Surprise.MainPageGroup();
			m_UIWelfare_Surprise.UpdateUI();
			UIs.AddCenterMessage(Text.Get(611149), false);
		}else{
			UIs.AddCenterMessage(Text.Get(611150), false);
		}
	}

	// Protocol 009-052
	public void Protocol_009_052(Packet packet){
		// Protocols 009_052 to 009_055 share this pattern: 1 shows the success text, refreshes the
		// window and then its system message; anything else shows the failure text.
		byte m_IsSuccess = packet.Get((byte)0);
		if (m_IsSuccess == 1){
			UIs.AddCenterMessage(Text.Get(611149), false);
			UIWelfare_Surprise m_UIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>();
			m_UIWelfare_Surprise.UpdateUI();
			m_UIWelfare_Surprise.Receive_SystemMessage();
		}else{
			UIs.AddCenterMessage(Text.Get(611150), false);
		}
	}

	// Protocol 009-053
	public void Protocol_009_053(Packet packet){
		byte m_IsSuccess = packet.Get((byte)0);
		if (m_IsSuccess == 1){
			UIs.AddCenterMessage(Text.Get(611149), false);
			UIWelfare_Surprise m_UIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>();
			m_UIWelfare_Surprise.UpdateUI();
			m_UIWelfare_Surprise.Receive_SystemMessage();
		}else{
			UIs.AddCenterMessage(Text.Get(611150), false);
		}
	}

	// Protocol 009-054
	public void Protocol_009_054(Packet packet){
		byte m_IsSuccess = packet.Get((byte)0);
		if (m_IsSuccess == 1){
			UIs.AddCenterMessage(Text.Get(611149), false);
			UIWelfare_Surprise m_UIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>();
			m_UIWelfare_Surprise.UpdateUI();
			m_UIWelfare_Surprise.Receive_SystemMessage();
		}else{
			UIs.AddCenterMessage(Text.Get(611150), false);
		}
	}

	// Protocol 009-055
	public void Protocol_009_055(Packet packet){
		byte m_IsSuccess = packet.Get((byte)0);
		if (m_IsSuccess == 1){
			UIs.AddCenterMessage(Text.Get(611149), false);
			UIWelfare_Surprise m_UIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>();
			m_UIWelfare_Surprise.UpdateUI();
			m_UIWelfare_Surprise.Receive_SystemMessage();
		}else{
			UIs.AddCenterMessage(Text.Get(611150), false);
		}
	}

	// Protocol 009-056
	public void Protocol_009_056(Packet packet){
		byte m_IsSuccess = packet.Get((byte)0);
		// Unlike the surprise handlers this one updates UIWelfare and treats code 5 as its own
		// case with a separate message.
		if (m_IsSuccess == 1){
			UIs.AddCenterMessage(Text.Get(611149), false);
			UIWelfare m_UIWelfare = UIs.GetUI<UIWelfare>();
			m_UIWelfare.FinishMessage();
			m_UIWelfare.UpdateUI();
			m_UIWelfare.Receive_SystemMessage();
		}else if (m_IsSuccess == 5){
			UIs.AddCenterMessage(Text.Get(611058), false);
		}else{
			UIs.AddCenterMessage(Text.Get(611150), false);
		}
	}

	// Protocol 009-057
	public void Protocol_009_057(Packet packet){
		byte m_IsSuccess = packet.Get((byte)0);
		if (m_IsSuccess == 1){
			
			UIs.AddCenterMessage(Text.Get(611149), false);
			// After a successful claim the people-welfare data is reset and the window's red dot
			// is recomputed.
			Singleton<Welfare_Surprise>.Inst.m_PeopleWelfare.SetInit();
			UIWelfare_Surprise m_UIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>();
			m_UIWelfare_Surprise.RedDot_PeopleWelfare();
		}else{
			UIs.AddCenterMessage(Text.Get(611150), false);
		}
	}

	// Protocol 009-058
	public void Protocol_009_058(Packet packet){
		// The buy count is always stored; the people-welfare data is only reset when the surprise
		// window is visible and showing that tab.
		Singleton<Welfare_Surprise>.Inst.m_BuyCount = packet.Get((uint)0);
		UIWelfare_Surprise m_UIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>();
		if (m_UIWelfare_Surprise != null && m_UIWelfare_Surprise.isVisible){
			if (m_UIWelfare_Surprise.m_CurrentType == EMallEventType.PeopleWelfare)
			{
				Singleton<Welfare_Surprise>.Inst.m_PeopleWelfare.SetInit();
			}
		}
	}

	// Protocol 009-059
	public void Protocol_009_059(Packet packet){
		byte m_IsSuccess = packet.Get((byte)0);
		if (m_IsSuccess == 1){
			
			UIs.AddCenterMessage(Text.Get(611149), false);
			UIWelfare_Surprise m_UIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>();
			// The online-reward timer is rechecked and its claimed tag cleared before the red dot
			// is refreshed.
			m_UIWelfare_Surprise.m_OnlineRewardObj.GetComponent<MOnlineReward>().Check_Time();
			m_UIWelfare_Surprise.m_OnlineRewardObj.GetComponent<MOnlineReward>().m_IsGetTag = false;
			m_UIWelfare_Surprise.RedDot_OnlineReward();
			
		}else{
			UIs.AddCenterMessage(Text.Get(611150), false);
		}
	}

	// Protocol 009-060
	public void Protocol_009_060(Packet packet){
		// Kind and Open are always read; Kinds 6, 7, 8 and 255 change singleton flags, and every
		// other Kind builds an entry for m_WelfareServerList.
		WelfareServerData _Data = new WelfareServerData();
		_Data.Kind = packet.Get((byte)0);
		_Data.Open = packet.Get((byte)0);
		
		// Fetched before any branch so the refresh at the end can run for every Kind.
		UIWelfare_Surprise m_UIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>();
		
		if (_Data.Kind == 6){
			if (_Data.Open == 0){
				Singleton<Welfare>.Inst.m_IsOpen = false;
				UIWelfare m_UIWelfare = UIs.GetUI<UIWelfare>();
				UIMain m_UIMain = UIs.GetUI<UIMain>();
				if (m_UIWelfare != null && m_UIWelfare.isVisible){
					// Closing Welfare (Kind 6, Open 0) also closes its window if it is currently
					// visible.
					m_UIWelfare.Close_OnClick();
				}
				
			}else{
				Singleton<Welfare>.Inst.m_IsOpen = true;
			}
		}else if (_Data.Kind == 7){
			if (_Data.Open == 1){
				Singleton<Welfare_Surprise>.Inst.m_IsMoneyTreeOpen = true;
				// Times arrive as OLE Automation date doubles and are only present when the event
				// is open, so a closed event reads no further fields.
				Singleton<Welfare_Surprise>.Inst.m_MoneyTreeStartTime = DateTime.FromOADate(packet.Get(0d));
				Singleton<Welfare_Surprise>.Inst.m_MoneyTreeEndTime = DateTime.FromOADate(packet.Get(0d));
			}else{
				Singleton<Welfare_Surprise>.Inst.m_IsMoneyTreeOpen = false;
			}
		}else if (_Data.Kind == 8){
			if (_Data.Open == 0){
				Singleton<Role>.Inst.m_IsOnlineReward = false;
			}else{
				Singleton<Role>.Inst.m_IsOnlineReward = true;
				Singleton<Role>.Inst.m_OnlineRewardStartTime = DateTime.FromOADate(packet.Get(0d));
				Singleton<Role>.Inst.m_OnlineRewardEndTime = DateTime.FromOADate(packet.Get(0d));
				// Kind 8 carries a third date after start and end, stored as m_OnlineReward.
				Singleton<Role>.Inst.m_OnlineReward = DateTime.FromOADate(packet.Get(0d));
			}
		}else if (_Data.Kind == 255){
			D.Log("============================= _Data.Kind " + _Data.Kind + "===========================");
			if (_Data.Open == 1){
				Singleton<Role>.Inst.m_IsDepositDoubleStart = true;
				Singleton<Role>.Inst.m_DepositDoubleStartTime = DateTime.FromOADate(packet.Get(0d));
				Singleton<Role>.Inst.m_DepositDoubleEndTime = DateTime.FromOADate(packet.Get(0d));
			}else{
				Singleton<Role>.Inst.m_IsDepositDoubleStart = false;
			}
		}else{
			// For generic Kinds, an open event carries start and end dates, then a list of ended
			// item ids; a closed one carries nothing after Open.
			if(_Data.Open == 1){
				_Data.StartTime = DateTime.FromOADate(packet.Get(0d));
				_Data.EndTime = DateTime.FromOADate(packet.Get(0d));
				
				byte m_EndWelfareCount = packet.Get((byte)0);
				_Data.EndWelfare = new EndWelfareData[m_EndWelfareCount];
				for(int i = 0; i < m_EndWelfareCount; ++i){
					//關閉商品
					_Data.EndWelfare[i].EndWelfareID = packet.Get((ushort)0);
					D.Log((i+1) + "_關閉種類 = " + _Data.Kind + " 關閉ID = " + _Data.EndWelfare[i].EndWelfareID);
				}
				
				// Kind 9 has no new-item list; every other generic Kind reads one.
				if (_Data.Kind != 9){
					byte m_NewWelfareCount = packet.Get((byte)0);
					_Data.NewWelfare = new NewWelfareData[m_NewWelfareCount];
					for(int i = 0; i < m_NewWelfareCount; ++i){
						//新增商品
						_Data.NewWelfare[i].NewWelfareID = packet.Get((ushort)0);
						_Data.NewWelfare[i].TargetNum = packet.Get((uint)0);
						D.Log((i+1) + "_新增種類 = " + _Data.Kind + " 新增ID = " + _Data.NewWelfare[i].NewWelfareID);
						
						// Each new entry carries exactly six item slots of id and count, read
						// whether or not all are used.
						_Data.NewWelfare[i].welfareServerItemData = new WelfareServerItemData[6];
						
						for (int j = 0; j < 6; ++j){
							_Data.NewWelfare[i].welfareServerItemData[j].Item_ID = packet.Get((ushort)0);	
							_Data.NewWelfare[i].welfareServerItemData[j].Item_Count = packet.Get((ushort)0);	
						}
					}
				}
				
				
			}
			
			// The new-list flag is set for every generic Kind, open or closed.
			Singleton<Welfare_Surprise>.Inst.m_IsHaveNewList = true;
			// At most one entry per Kind is kept: an existing one is removed and the new data
			// appended, so an updated Kind moves to the end of the list.
			if (Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.Exists(Item => Item.Kind == _Data.Kind)){
				int index = Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.FindIndex(Item => Item.Kind == _Data.Kind);
				Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.RemoveAt(index);
				Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.Add(_Data);
			}else{
				Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.Add(_Data);
			}
		}
		
		// The visible surprise window is refreshed for every Kind, including 6, 7, 8 and 255, in
		// the order page group, id change, scroll view, main page, banner time.
		if (m_UIWelfare_Surprise != null && m_UIWelfare_Surprise.isVisible){
			m_UIWelfare_Surprise.MainPageGroup();
			
			Singleton<Welfare_Surprise>.Inst.WelfareSurpriseID_OnChange(_Data);
			
			m_UIWelfare_Surprise.UpdateScrollView();
			
			m_UIWelfare_Surprise.WelfareServer_OnMainPage();
			Singleton<Welfare_Surprise>.Inst.GetTotalBannerTime();
		}
		
	}


	// Protocol 010-001
	public void Protocol_010_001(Packet packet)
	{
		byte result = packet.Get((byte)0);
		D.Log(result);

		switch(result)
		{
			case 1:
				// Only result 1 starts the coroutine that enters the game; other results do
				// nothing.
				CoroutineMgr.StartCoroutineEx(Main.ToGame(EOtherTeamIndex.Non));
				break;
			default:
				break;
		}
	}

	// Protocol 010-002
	public void Protocol_010_002(Packet packet)
	{
		// C# evaluates arguments left to right, so the ushort, ushort and uint are read in the
		// order ChangePhase takes them.
		CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangePhase(packet.Get((ushort)0), packet.Get((ushort)0), packet.Get((uint)0)));
	}

	// Protocol 010-003
	public void Protocol_010_003(Packet packet)
	{
		SquencerMgr.Skip(packet.Get((UInt16)0));
	}

	// Protocol 010-004
	public void Protocol_010_004(Packet packet)
	{
		// An unknown stage id returns before anything else is read.
		UInt16 stageId = packet.Get((UInt16)0);
		if (!Singleton<Data>.Inst.stageData.ContainsKey(stageId)){
			return;
		}

		UInt32 sleepTime = packet.Get((UInt32)0);											// 返回時間
		UInt32 cost = packet.Get((UInt32)0);												// 消耗的AP
		UInt32 exp = packet.Get((UInt32)0);													// 獲得玩家的EXP
		bool successFinish = packet.Get(false);												// 是否為第一次過關
		byte rewardCount = packet.Get((byte)0);				// 掉落物品數量
		// Exactly five RewardData are always read whatever rewardCount says; rewardCount is passed
		// on separately with the array.
		RewardData[] rewardIds = new RewardData[5];											// 最多有5個掉落物品種類
		for (int i = 0; i < 5; ++i)
		{
			rewardIds[i] = packet.Get(new RewardData());									// 每個掉落物品稱為木筏id
		}

		// The object array is positional and puts exp before cost even though cost is read first;
		// PlayStageShow reads it by index.
		Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, new object[] { stageId, sleepTime, exp, cost, successFinish, rewardCount, rewardIds });
	}

	// Protocol 010-005
	public void Protocol_010_005(Packet packet)
	{
		UInt16 stateId;
		StageData stage;
		stateId = packet.Get((ushort)0);
		if (!Singleton<Data>.Inst.stageData.TryGetValue(stateId, out stage)){
			return;
		}

		UInt32 sleepTime = packet.Get((uint)0);												// 返回時間
		UInt32 cost = packet.Get((uint)0);													// 消耗的AP

		byte m_support_ct = packet.Get((byte)0);
		Dictionary<uint,string> support_dict= new Dictionary<uint, string>();
		// A repeated friend id keeps the first name read; the duplicate's fields are still
		// consumed.
		for(int i=0;i<m_support_ct;i++)
		{
			uint friend_id = packet.Get((uint)0);
			string friend_name = packet.Get(string.Empty);

			if(!support_dict.ContainsKey(friend_id))
			support_dict.Add(friend_id,friend_name);

		}
		string m_name = packet.Get(string.Empty);

		ushort extraValue = packet.Get((ushort)0);
		byte rewardCount = packet.Get((byte)0);					// 關卡破紀錄獎勵數量
		// Here the reward array is sized by the count, so zero gives an empty array, unlike the
		// fixed five in Protocol_010_004.
		RewardData[] rewardIds = new RewardData[rewardCount];
		for (int i = 0; i < rewardCount; ++i)
		{
			rewardIds[i] = packet.Get(new RewardData());
		}

		Singleton<Stage>.Inst.PlayStageShow
		(
			EStageShow.StageEnd, 
			new object[] 
			{
				stateId, 
				sleepTime, 
				cost, 
				support_dict,
				m_name,
				extraValue,
				rewardIds,
			}
		);
	}

	// Protocol 010-006
	public void Protocol_010_006(Packet packet)
	{
	}

	// Protocol 010-009
	public void Protocol_010_009(Packet packet)
	{
		byte result = packet.Get((byte)0);
		switch (result)
		{
			case 1:
				break;
			default:
				break;
		}
	}

	// Protocol 010-010
	public void Protocol_010_010(Packet packet)
	{
		byte result = packet.Get((byte)0);												// 請求的位置 0 Peerid 1 personalroom 2 waiting room
		switch (result){
		case 1:
			break;
		case 0:
			break;
		case 2:
			break;
		}
			
	}

	// Protocol 010-012
	public void Protocol_010_012(Packet packet)
	{
		// Stage id is read before the achievement byte, matching the argument order.
		Singleton<Role>.Inst.SetStageAchieve(packet.Get((ushort)0), packet.Get((byte)0));
	}

	// Protocol 010-013
	public void Protocol_010_013(Packet packet)
	{
	}

	// Protocol 010-014
	public void Protocol_010_014(Packet packet)
	{
		byte isSuccess = packet.Get((byte)0);

		switch (isSuccess) {
		case 0:
				break;
		case 1:
				break;
		default:
			break;
		}
	
	}

	// Protocol 010-015
	public void Protocol_010_015(Packet packet)
	{
		// Win and fail texts arrive as a template text id plus a list of uint substitution values,
		// which ParseMailContent combines before the show starts.
		bool m_IsTimeOut = packet.Get(false);											// false 停止刷新 true 秒數到自動更新
		uint m_ID = packet.Get((uint)0);												// 此活動任務ID
		ushort m_StageID = packet.Get((ushort)0);										// 寫入此活動關卡號碼
		uint m_BossLevel = packet.Get((uint)0);											// 寫入BOSS難度
		uint m_FailedStringID = packet.Get((uint)0);									// 戰敗字首ID
		byte m_FailedCount = packet.Get((byte)0);										//戰敗字串替代字元數量
		uint[] m_FailedReplaceChar = new uint[m_FailedCount];
		for (int i = 0; i < m_FailedCount; ++i){
			m_FailedReplaceChar [i] = packet.Get((uint)0);
		}
		
		uint m_WinStringID = packet.Get((uint)0);										// 戰勝字首ID
		byte m_WinCount = packet.Get((byte)0);											// 戰勝字串替代字元數量
		uint[] m_WinReplaceChar = new uint[m_WinCount];
		for (int i = 0; i < m_WinCount; ++i){
			m_WinReplaceChar [i] = packet.Get((uint)0);
		}
		
		byte m_RewardCount = packet.Get((byte)0);										//掉落道具數量
		// The list capacity is preset from the count; zero rewards gives an empty list.
		List<RewardData> m_RewardData = new List<RewardData>((int)m_RewardCount);		//掉落道具陣列	
		for (int i = 0; i < m_RewardCount; ++i){
			m_RewardData.Add(packet.Get(new RewardData()));
		}
		
		Singleton<Stage>.Inst.PlayStageShow(EStageShow.ActivityEnd, new object[]{ m_IsTimeOut, m_ID, m_StageID, m_BossLevel, Function.ParseMailContent(Text.Get(m_FailedStringID), m_FailedReplaceChar), Function.ParseMailContent(Text.Get(m_WinStringID), m_WinReplaceChar), m_RewardData });
	}

	// Protocol 010-016
	public void Protocol_010_016(Packet packet)
	{

	}

	// Protocol 010-020
	public void Protocol_010_020(Packet packet)
	{
		byte result = packet.Get((byte)0);
		switch (result)
		{
		case 0:
			// 0 ends the stage show with no arguments; the other codes each read their own
			// payload.
			Singleton<Stage>.Inst.PlayStageShow(EStageShow.Finished, new object[] { });
			break;
		case 1:
			{
				FriendSaveData friend;
				// AnalysePacket reads the inviter from the packet, and the resulting friend is
				// passed as the check box payload for InviteCheckCallback.
				FriendSaveData.AnalysePacket(packet, out friend);
				UIs.OpenTownUI<UICheckBox>(Text.Get(488), string.Empty, Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(Singleton<Social>.Inst.InviteCheckCallback), friend);
			} break;
		case 2:
			break;
		case 3:
			// Codes 3 and 4 both set stageInfo, one from a uint and one from a ushort.
			Singleton<Stage>.Inst.stageInfo = packet.Get((uint)0);
			break;
		case 4:
			Singleton<Stage>.Inst.stageInfo = packet.Get((ushort)0);
			break;
		case 5:
			// The server sends elapsed seconds, so the start time is set back from server time: 90
			// gives a start 90 seconds before serverDateTime.
			Singleton<Stage>.Inst.startTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(-1f * packet.Get((ushort)0));

			UIBattle m_UIBattle = UIs.GetUI<UIBattle>();

			// The remaining time is only redrawn when the battle window exists and is visible.
			if (m_UIBattle && m_UIBattle.isVisible)
			{
				m_UIBattle.UpdateTimeLeft(false);
			}
			break;
		case 6:
			break;
		case 7:
			break;
		case 8:
			{
				// Object id then player index, passed in that order to the disappear show.
				uint id = packet.Get((uint)0);
				uint playerIndex = packet.Get((uint)0);
				Singleton<Stage>.Inst.PlayStageShow(EStageShow.GeneralDisappear, new object[] { id, playerIndex });
			} break;
		}
	}

	// Protocol 010-022
	public void Protocol_010_022(Packet packet)
	{
		byte isSuccess = packet.Get((byte)0);
		switch (isSuccess)
		{
		case 1:
			ushort plantId = packet.Get((ushort)0);
			// Unknown plant ids are ignored without further reads.
			if (!Singleton<Stage>.Inst.plantObjects.ContainsKey(plantId))
			{
				return;
			}
			switch (Singleton<Stage>.Inst.plantObjects[plantId].kind)
			{
			case EPlantObject.Trigger:
				// Entering a trigger sets it active or inactive according to its enterSwitch.
				Singleton<Stage>.Inst.plantObjects[plantId].SetActive(Singleton<Stage>.Inst.plantObjects[plantId].enterSwitch);
				StageTriggerData stageTrigger;
				// The trigger's parameter is the key into stageTriggerData, cast to ushort.
				if (Singleton<Data>.Inst.stageTriggerData.TryGetValue((ushort)Singleton<Stage>.Inst.plantObjects[plantId].parameter, out stageTrigger))
				{
					switch (stageTrigger.kind)
					{
					case ETriggerEvent.Flag:
						break;
					case ETriggerEvent.Skill:
						break;
					case ETriggerEvent.EarthQuake:
						// parameters[0] is passed as the shake argument with a fixed offset of 0.2
						// on every axis.
						CameraController.Inst.RandomShakeCamera(stageTrigger.parameters[0], Vector3.one * 0.2f);
						break;
					case ETriggerEvent.CenterMessage:
						UIs.AddCenterMessage(Text.Get(stageTrigger.parameters[0]), false);
						break;
					case ETriggerEvent.Sequencer:
						// The sequencer id is parameters[0] cast to ushort, with the stage's
						// callback and a trailing zero.
						Singleton<Stage>.Inst.PlayStageShow(EStageShow.Sequeencer, new object[] { (ushort)stageTrigger.parameters[0], new SquencerMgr.ObjectCallBack(Singleton<Stage>.Inst.SequencerCallback), (uint)0 });
						break;
					}
				}
				break;
			case EPlantObject.NpcLock:
				// An NPC lock is deactivated when the server confirms it.
				Singleton<Stage>.Inst.plantObjects[plantId].SetActive(false);
				break;
			}
			break;
		default:
			break;
		}
	}

	// Protocol 010-024
	public void Protocol_010_024(Packet packet)
	{
		byte m_IsSuccess = packet.Get((byte)0);
		switch (m_IsSuccess)
		{
		case 1:
			ushort plantId = packet.Get((ushort)0);
			if (!Singleton<Stage>.Inst.plantObjects.ContainsKey(plantId))
			{
				return;
			}
			EPlantObject plantKind = Singleton<Stage>.Inst.plantObjects[plantId].kind;
			switch (plantKind)
			{
			case EPlantObject.Trigger:
				// Leaving a trigger only changes its state when exitChange is set, and then
				// applies exitSwitch.
				if (Singleton<Stage>.Inst.plantObjects[plantId].exitChange)
				{
					Singleton<Stage>.Inst.plantObjects[plantId].SetActive(Singleton<Stage>.Inst.plantObjects[plantId].exitSwitch);
				}
				break;
			}
			break;
		default:
			break;
		}
	}

	// Protocol 010-030
	public void Protocol_010_030(Packet packet)
	{
		byte result = packet.Get((byte)0);
		switch (result)
		{
		case 1:
			break;
		default:
			break;
		}
	}

	// Protocol 010-041
	public void Protocol_010_041(Packet packet)
	{
		// Codes 3 to 6 each show a different center message; 1, 2 and any other value show
		// nothing.
		byte result = packet.Get((byte)0);
		switch (result)
		{
		case 1:
			break;
		case 2:
			break;
		case 3:
			UIs.AddCenterMessage(Text.Get(38983), false);
			break;
		case 4:
			UIs.AddCenterMessage(Text.Get(52338), false);
			break;
		case 5:
			UIs.AddCenterMessage(Text.Get(38966), false);
			break;
		case 6:
			UIs.AddCenterMessage(Text.Get(38982), false);
			break;
		}
	}

	// Protocol 010-045
	public void Protocol_010_045(Packet packet)
	{
		byte result = packet.Get((byte)0);
		switch (result)
		{
		case 1:
			break;
		case 2:
			break;
		case 3:
			// Only code 3 shows a message.
			UIs.AddCenterMessage(Text.Get(52244), false);
			break;
		default:
			break;
		}
	}

	// Protocol 010-046
	public void Protocol_010_046(Packet packet)
	{
		byte result = packet.Get((byte)0);
		switch (result)
		{
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		default:
			break;
		}
	}

	// Protocol 010-047
	public void Protocol_010_047(Packet packet)
	{
	}

	// Protocol 010-048
	public void Protocol_010_048(Packet packet)
	{
		byte result = packet.Get((byte)0);
		switch (result)
		{
		case 1:
			break;
		default:
			break;
		}
	}

	// Protocol 010-051
	public void Protocol_010_051(Packet packet)
	{
		byte result = packet.Get((byte)0);
		switch (result){
		case 0:	//驗證失敗
				break;
		case 1:
			// Field order is treasure count, then two ushorts for the damage random index, then
			// optional friend data; reordering these steps would misread the packet.
			BattleManager.m_TreasureNum = packet.Get((byte)0);
			DamageCalculate.SetRandomIndex(packet.Get((ushort)0), packet.Get((ushort)0));
			// The stage is switched to the current puzzle id before the game coroutine and scene
			// change start.
			Singleton<Stage>.Inst.ChangeStage(Singleton<Role>.Inst.m_CurPuzzleID, 0, EActivityType.None);
			CoroutineMgr.StartCoroutineEx(Main.ToGame(EOtherTeamIndex.Non));
			Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.World, true, true);

			// Friend data follows in the packet only when the stage info window exists and reports
			// a helping friend.
			if(UIs.GetUI<UIStageInfo>() != null && UIs.GetUI<UIStageInfo>().IsHelpFriend())
			{
				BattleManager.SetFriendData(packet);
			}

			// The battle is entered with protocol index 10-59, client verification and 3 as the
			// last argument.
			BattleManager.EnterStage(Singleton<Role>.Inst.m_CurPuzzleID, new ProtocolIndex(10, 59), EVerifier.Client, 3);

			// 根據檔寫入玩家劇情紀錄 回主城顯示劇情圖示
			StageData stage;
			// The dialogue sign is the bit at the stage's m_StageSign position in the role's flag
			// bytes; an unknown stage leaves it unchanged.
			if (Singleton<Data>.Inst.stageData.TryGetValue(Singleton<Role>.Inst.m_CurPuzzleID, out stage)){
				Singleton<Role>.Inst.m_IsDialogueSign = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (int)stage.m_StageSign);
			}
			break;
		}
	}
}
