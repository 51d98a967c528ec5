/*
 * Handles the server's replies about heroes and teams. These cover adding, removing and upgrading
 * heroes, skill and secret-book upgrades, training, hero-token exchanges and team setup. Each
 * handler reads a result byte first, and only on success does it read the payload that follows it.
 * On success it updates Singleton<Warrior>.Inst and then refreshes whichever related UI is open,
 * checking visibility in a fixed order. Failure codes are logged and mapped to centered text
 * messages, and many of them share the generic text 2196. Several handlers call
 * UIs.GetUI<UIRoleMoreInfo>() without a null check, so they expect that screen to exist when their
 * reply arrives.
 */
using UnityEngine;

public partial class ProtocolController
{
	#region 8 - 1 增加新俠客
	/// <summary>
	/// 增加新俠客
	/// </summary>
	public void Protocol_008_001(Packet packet)
	{
		byte ResultID = packet.Get<byte>((byte)0);
		
		D.Log("Protocol_008_001" + ResultID);

		switch (ResultID)
		{
			case 1:
				
				D.Log("--------成功-------");
				
				//回應NPC編號
				ushort NPCID = packet.Get<ushort>(0);

				// A new hero's save record is built locally from fixed starting values; only the
				// NPC ID, bag data and fighting value come from the packet.
				WarriorSaveData data = new WarriorSaveData();
				data.npcId = NPCID;
				
				data.level = 1;
				// The starting star is the hero's LowestRank from the hero table.
				data.star = (byte)Singleton<Data>.Inst.m_HeroData[(byte)NPCID].LowestRank;
				data.exp = 0;
				data.trainningValue = new uint[8];
				data.trainningTimes = 0;
				// Seven skill levels are set: slots 3 and 6 start locked at 0, and the others
				// start at level 1.
				data.skillLv = new ushort[] { 1, 1, 1, 0, 1, 1, 0 };
				// Slot 3 opens only if LowestRank is at least 3. For example, LowestRank 2 leaves
				// it at 0, while LowestRank 3 sets it to 1.
				data.skillLv[3] = (byte)Singleton<Data>.Inst.m_HeroData[(byte)NPCID].LowestRank < 3 ? (ushort)0 : (ushort)1;
				data.Fighting = 0;
				data.PillsUsed = new byte[15];
				
				// The bag data is read before the fighting value because that is the order the
				// packet carries them in. This read order is why Fighting is first set to 0 and
				// then overwritten.
				WarriorSaveBagData bagdata = packet.Get<WarriorSaveBagData>(default(WarriorSaveBagData));

				data.Fighting = packet.Get<uint>(0);
				
				// The hero and its bag are added first, and then the hero ID list is rebuilt. This
				// order lets the UI refreshes below see the new hero.
				Singleton<Warrior>.Inst.AddWarrior(NPCID, data);
				Singleton<Warrior>.Inst.AddWarriorBag(NPCID, bagdata);
				Singleton<Warrior>.Inst.UpdateMyHeroIDAy(EMyRolesState.MyRoles);
				
				if(UIs.GetUI<UIGashapon>() != null && UIs.Visible<UIGashapon>())
				{					
					UIs.current.m_UILightController.SetUILight(
						UIs.GetUI<UIGashapon>().transform
						, 0.750f
						, 0.000f
						, 200f
						, 0.500f
						, Consts.UILightColor_Yellow);
				}
				if(UIs.GetUI<UIMyRoles>() != null && UIs.Visible<UIMyRoles>())
				{
					UIs.GetUI<UIMyRoles>().UpdateMyHeroIDAy();
					// The scroll view is re-initialised with the new hero count so that the added
					// entry gets a cell.
					UIs.GetUI<UIMyRoles>().m_ScrollView.RsInit(Singleton<Warrior>.Inst.warriors.Count);
				}

                if (UIs.GetUI<UIRoleMoreInfo>() != null && UIs.Visible<UIRoleMoreInfo>() && UIs.GetUI<UIRoleMoreInfo>().m_State == ERoleMoreInfo.UIOverviewInfo)
                {
					UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.OnUIOverviewInfo();
                }
				
				D.Log("---------增加俠客: " + NPCID + "-------------");
				
				return;
			
			default:
				D.Log("------不知名錯誤:" + ResultID + "-------");
				return;
		}
	}
	#endregion
	
	#region 8 - 2 刪除俠客
	/// <summary>
	/// 刪除俠客
	/// </summary>
	public void Protocol_008_002(Packet packet)
	{
		//回應NPC編號
		ushort NPCID = packet.Get<ushort>(0);
		
		Singleton<Warrior>.Inst.RemoveWarrior(NPCID);
	}
	#endregion
	
	#region 8 - 3 強制指定俠客戰力值
	/// <summary>
	/// 強制指定俠客戰力值
	/// </summary>
	public void Protocol_008_003(Packet packet)
	{
		//回應NPC編號
		ushort NPCID = packet.Get<ushort>(0);
		
		// The forced value is read as a ushort right after the NPC ID and passed straight through
		// to SetWarriorCoin.
		Singleton<Warrior>.Inst.SetWarriorCoin(NPCID, packet.Get<ushort>(0), true, true);
	}
	#endregion

	#region 8 - 4 教主獎勵
	/// <summary>
	/// 教主獎勵
	/// </summary>
	public void Protocol_008_004(Packet packet)
	{
		byte ResultID = packet.Get<byte>((byte)0);
		
		D.Log(ResultID);
		
		switch (ResultID)
		{
		case 1:
			
			UIs.AddCenterMessage(Text.Get(306), false);
			
			break;
			
		default:
			
			break;
		}
	}
	#endregion

	#region 8 - 5 俠客武功升級
	/// <summary>
	/// 俠客武功升級
	/// </summary>
	public void Protocol_008_005(Packet packet)
	{
		byte ResultID = packet.Get<byte>((byte)0);
		
		switch (ResultID)
		{
			case 1:
				D.Log("---------成功----------");
				// On success the skill panel reloads the skills of the role it is showing. It then
				// redraws and plays its particle effect with false.
				UIs.GetUI<UIRoleMoreInfo>().m_UISkillInfo.UpdateRoleSkill(UIs.GetUI<UIRoleMoreInfo>().m_RoleID);
				UIs.GetUI<UIRoleMoreInfo>().m_UISkillInfo.UpdateSkill();
				UIs.GetUI<UIRoleMoreInfo>().m_UISkillInfo.ParticleShow(false);
				return;
				
			case 242:
				D.Log("---------有扣物品數量 但扣的物品ID為0----------");
				UIs.AddCenterMessage(Text.Get(2189), false);
				return;
				
			case 243:
				D.Log("---------扣銀兩失敗----------");
				UIs.AddCenterMessage(Text.Get(5133), false);
				return;
				
			case 244:
				D.Log("---------無代價武功升級----------");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
				
			case 245:
				D.Log("---------扣物品失敗----------");
				UIs.AddCenterMessage(Text.Get(2190), false);
				return;
				
			case 246:
				D.Log("---------需求物品數量不夠----------");
				// A shortage on skill index 6 gets its own message (2396), and every other index
				// gets 2191.
				if (UIs.GetUI<UIRoleMoreInfo>().m_UISkillInfo.m_SkillIndex == 6)
					UIs.AddCenterMessage(Text.Get(2396), false);
				else
					UIs.AddCenterMessage(Text.Get(2191), false);
				return;
				
			case 247:
				D.Log("---------其他武功 (未達到)開放品階 (Server存未開放技能是LV0)----------");
				UIs.AddCenterMessage(Text.Get(2192), false);
				return;
				
			case 248:
				D.Log("---------如果是7(秘笈) 品階小於 2 品階不足----------");
				UIs.AddCenterMessage(Text.Get(2193), false);
				return;
				
			case 249:
				D.Log("---------技能等級 >= 65535----------");
				UIs.AddCenterMessage(Text.Get(2194), false);
				return;
				
			case 250:
				D.Log("---------技能等級 >= 英雄等級----------");
				UIs.AddCenterMessage(Text.Get(2195), false);
				return;
				
			case 251:
				D.Log("---------Server沒有該英雄技能資料----------");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
				
			case 252:
				D.Log("---------SkillIdx 小於 1----------");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
				
			case 253:
				D.Log("---------SkillIdx 超過 7----------");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
				
			case 254:
				D.Log("---------Server沒有該英雄串檔資料----------");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
				
			case 255:
				D.Log("---------Server未知錯誤----------");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
		}
	}
	#endregion
	
	#region 8 - 6 秘笈殘本兌換開放所有
	/// <summary>
	/// 秘笈殘本兌換開放所有
	/// </summary>
	public void Protocol_008_006(Packet packet)
	{
		byte ResultID = packet.Get<byte>((byte)0);
		
		switch(ResultID)
		{
		case 1:

			// The pages are reset only if the scroll UI is visible; otherwise the success reply
			// has no local effect.
			if(UIs.Visible<UIMysteryScroll>())
				UIs.GetUI<UIMysteryScroll>().ResetAllPageData();
				
			break;
		}
	}
	#endregion
	
	#region 8 - 7 秘笈殘本兌換開放一種
	/// <summary>
	/// 秘笈殘本兌換開放一種
	/// </summary>
	public void Protocol_008_007(Packet packet)
	{
		byte ResultID = packet.Get<byte>((byte)0);
		switch(ResultID)
		{
		case 1:

			if(UIs.Visible<UIMysteryScroll>())
				UIs.GetUI<UIMysteryScroll>().ResetAllPageData();
				
			break;
		}
	}
	#endregion
	
	#region 8 - 8 秘笈殘本兌換升一級
	/// <summary>
	/// 秘笈殘本兌換升一級
	/// </summary>
	public void Protocol_008_008(Packet packet)
	{
		//回應Result
		byte ResultID = packet.Get<byte>((byte)0);
		
		switch (ResultID)
		{
		case 1:
			
			if(UIs.Visible<UIMysteryScroll>())
				UIs.GetUI<UIMysteryScroll>().ResetAllPageData();
			
			break;
			
		default:
			
			break;
		}
	}
	#endregion
	
	#region 8 - 9 秘笈殘本兌換升三級
	/// <summary>
	/// 秘笈殘本兌換升三級
	/// </summary>
	public void Protocol_008_009(Packet packet)
	{
		// The reply carries two results, and the log text in each switch ties the first to
		// fragments and the second to secret books.
		byte ResultID = packet.Get<byte>((byte)0);
		byte ResultID1 = packet.Get<byte>((byte)0);
		bool Redraw = false;
		
		// When both results are 249, one combined message (2397) replaces the two separate
		// shortage messages, and nothing is redrawn.
		if(ResultID == 249 && ResultID1 == 249)
		{
			UIs.AddCenterMessage(Text.Get(2397), false);
			return;
		}
		
		// Results 1 and 2 only mark the screen for a redraw. Every other known code shows a
		// message, and unknown codes do nothing.
		switch (ResultID)
		{
		case 1:
			D.Log("---------成功----------");
			Redraw = true;
			break;
			
		case 2:
			D.Log("---------銀兩或殘本不足----------");
			Redraw = true;
			break;
			
		case 248:
			D.Log("---------銀兩不足----------");
			UIs.AddCenterMessage(Text.Get(5133), false);
			break;
			
		case 249:
			D.Log("---------需求殘本數量不夠----------");
			UIs.AddCenterMessage(Text.Get(2191), false);
			break;
		
		case 250:
			D.Log("---------技能等級 >= 65535----------");
			UIs.AddCenterMessage(Text.Get(2194), false);
			break;
		
		case 251:
			D.Log("---------Server無技能表----------");
			UIs.AddCenterMessage(Text.Get(2196), false);
			break;
			
		case 252:
			D.Log("---------Server無英雄表----------");
			UIs.AddCenterMessage(Text.Get(2196), false);
			break;
			
		case 253:
			D.Log("---------Server沒有該英雄資料----------");
			UIs.AddCenterMessage(Text.Get(2196), false);
			break;
		
		case 254:
			D.Log("---------VIP等級不夠----------");
			UIs.AddCenterMessage(Text.Get(2366), false);
			break;
			
		case 255:
			D.Log("---------Server未知錯誤----------");
			UIs.AddCenterMessage(Text.Get(2196), false);
			break;
			
		default:
			break;
		}

        // The second result is handled only if it differs from the first, or if it is 2 or 249, so
        // the same error is not shown twice. For example, (248,248) shows the silver message once,
        // (1,249) runs both switches, and (1,1) is handled only by the first switch.
        if (ResultID != ResultID1 || ResultID1 == 2 || ResultID1 == 249)
		{
				switch (ResultID1)
				{
					
				case 1:
					D.Log("---------成功----------");
					Redraw = true;
					break;
					
				case 2:
					D.Log("---------銀兩或秘笈不足----------");
					Redraw = true;
					break;
					
				case 248:
					D.Log("---------銀兩不足----------");
					UIs.AddCenterMessage(Text.Get(5133), false);
					break;
					
				case 249:
					D.Log("---------需求秘笈數量不夠----------");
					UIs.AddCenterMessage(Text.Get(2396), false);
					break;
					
				case 250:
					D.Log("---------技能等級 >= 65535----------");
					UIs.AddCenterMessage(Text.Get(2194), false);
					break;
					
				case 251:
					D.Log("---------Server無技能表----------");
					UIs.AddCenterMessage(Text.Get(2196), false);
					break;
					
				case 252:
					D.Log("---------Server無英雄表----------");
					UIs.AddCenterMessage(Text.Get(2196), false);
					break;
					
				case 253:
					D.Log("---------Server沒有該英雄資料----------");
					UIs.AddCenterMessage(Text.Get(2196), false);
					break;
					
				case 254:
					D.Log("---------VIP等級不夠----------");
					UIs.AddCenterMessage(Text.Get(2366), false);
					break;
					
				case 255:
					D.Log("---------Server未知錯誤----------");
					UIs.AddCenterMessage(Text.Get(2196), false);
					break;
					
				default:
					break;
				}
		}

		//Redraw
		if(Redraw)
		{
			// Message 2195 appears only when both results are 1. Any redraw refreshes the skill
			// panel and plays its particle effect with true.
			if(ResultID == 1 && ResultID1 == 1)
				UIs.AddCenterMessage(Text.Get(2195), false);
			
			UIs.GetUI<UIRoleMoreInfo>().m_UISkillInfo.UpdateRoleSkill(UIs.GetUI<UIRoleMoreInfo>().m_RoleID);
			UIs.GetUI<UIRoleMoreInfo>().m_UISkillInfo.UpdateSkill();
			UIs.GetUI<UIRoleMoreInfo>().m_UISkillInfo.ParticleShow(true);
		}
	}
	#endregion
	
	#region 8 - 10 新增秘笈(背包)
	/// <summary>
	/// 新增秘笈(背包)
	/// </summary>
	public void Protocol_008_010(Packet packet)
	{
		byte ResultID = packet.Get<byte>((byte)0);
		
		D.Log(ResultID);
		
		switch (ResultID)
		{
		case 1:
			break;
		default:
			break;
		}
	}
	#endregion
	
	#region 8 - 11 設定隊伍俠客
	/// <summary>
	/// 設定隊伍俠客
	/// </summary>
	public void Protocol_008_011(Packet packet)
	{
		// The result byte is passed to ResetTeam as its first argument, together with the three
		// unit IDs read after it.
		byte ResultID = packet.Get<byte>((byte)0);
		uint[] UIDAy=new uint[3];
		for(int i = 0; i < 3; i++)
		{
			UIDAy[i] = packet.Get<uint>(0u);	
		}
		
		Singleton<Warrior>.Inst.ResetTeam(ResultID,UIDAy);
		
		// Only the first open UI in this order reacts: the more-info page, then stage info (which
		// sends the challenge), then the team-hero screen, then the team screen.
		if(UIs.GetUI<UIRoleMoreInfo>()
			&& UIs.Visible<UIRoleMoreInfo>()
			&& UIs.GetUI<UIRoleMoreInfo>().m_State == ERoleMoreInfo.UIMoreInfo)
		{
			UIs.AddCenterMessage(Text.Get(2233), false);
				
			UIs.GetUI<UIRoleMoreInfo>().m_UIMoreInfo.m_LabelCaptain.text = Text.Get(380);
		}
		else if (UIs.GetUI<UIStageInfo>() != null && UIs.GetUI<UIStageInfo>().gameObject.activeSelf)
		{
			UIs.GetUI<UIStageInfo>().SendChallenge();
		}
        else if (UIs.GetUI<UITeamHero>() != null && UIs.GetUI<UITeamHero>().gameObject.activeSelf)
        {
            D.Log("關閉UITeamHero");
            UIs.GetUI<UITeamHero>().ProtocolBack_8_11();
        }
		else if (UIs.GetUI<UITeam>() != null && UIs.GetUI<UITeam>().gameObject.activeSelf)
		{
			D.Log("關閉UITeam");
			UIs.GetUI<UITeam>().ProtocolBack_CloseUI();
		}
		
	}
	#endregion
	
	#region 8 - 12 NPC徵用
	/// <summary>
	/// NPC徵用
	/// </summary>
	public void Protocol_008_012(Packet packet)
	{
		//NPC名字
		string NPCName = packet.Get<string>(string.Empty);
		
		//找不到NPC資料表
		ushort NPCID = packet.Get<ushort>(0);
		if(!Singleton<Data>.Inst.npcData.ContainsKey(NPCID))
			return;
	}
	#endregion

	#region 8 - 21 練武
	/// <summary>
	/// 練武
	/// </summary>
	public void Protocol_008_021(Packet packet)
	{
		// The first byte picks the sub-action: 1 runs a training roll, 2 keeps the rolled values,
		// and 3 resets them. Each sub-action then reads its own result byte.
		byte EventFunction = packet.Get<byte>((byte)0);

		switch (EventFunction)
		{
			case 1:				
				
				D.Log("------------練武--------------");
				byte ResultID = packet.Get<byte>((byte)0);
				switch (ResultID)
				{
					case 1:
						
						D.Log("------------成功--------------");
						
						uint[] Datas = new uint[8];
						for (int i = 0; i < 8; i++)
						{
							Datas[i] = packet.Get<uint>((uint)0);
						}
						// The eight values are reordered by source index 0,5,6,1,2,7,3,4 to match
						// the UI's slot order. For example, the value read sixth (index 5) moves
						// to slot 1.
						uint[] DatasReSort = new uint[8] {  Datas[0]
							, Datas[5]
							, Datas[6]
							, Datas[1]
							, Datas[2]
							, Datas[7]
							, Datas[3]
							, Datas[4]};
						
						// The count byte sets the array length, but the reorder below reads
						// indexes up to 7, so the server must send at least 8 entries.
						byte[] Consumes = new byte[packet.Get<byte>((byte)0)];
						for(int i = 0; i < Consumes.Length; i++)
						{
							Consumes[i] = packet.Get<byte>((byte)0);
						}
						byte[] ConsumesReSort = new byte[8] {  Consumes[0]
							, Consumes[5]
							, Consumes[6]
							, Consumes[1]
							, Consumes[2]
							, Consumes[7]
							, Consumes[3]
							, Consumes[4]};

						UIs.GetUI<UIRoleMoreInfo>().m_UIAlchemyInfo.ButtonShow(false, DatasReSort, ConsumesReSort);
						
						UIs.GetUI<UIRoleMoreInfo>().RoleParticleShow();
						
						break;
					
					case 2:
						
						D.Log("------------失敗, 銀兩不足--------------");
						UIs.AddCenterMessage(Text.Get(5133), false);
						break;
					
					case 3:
						
						D.Log("------------失敗, 金葉不足--------------");
						UIs.AddCenterMessage(Text.Get(2328), false);
						break;
					
					case 4:
						
						D.Log("------------失敗, 剩餘練武次數不足--------------");
						UIs.AddCenterMessage(Text.Get(2329), false);
						break;
					
					case 5:
						
						D.Log("------------失敗, 俠客索引錯誤--------------");
						UIs.AddCenterMessage(Text.Get(2196), false);
						break;
				}
				break;
				
			case 2:
				
				D.Log("------------保留練武數值--------------");
				// This ResultID is the variable declared in case 1, because C# switch sections
				// share one scope.
				ResultID = packet.Get<byte>((byte)0);
				if(ResultID == 1)
				{
					ushort NPCID = packet.Get<ushort>((ushort)0);
					WarriorSaveData data = packet.Get<WarriorSaveData>(default(WarriorSaveData));
					
					// The hero's saved data is replaced by the server copy, found by the hero's
					// index for that NPC ID.
					Singleton<Warrior>.Inst.SetWarriorData(Singleton<Warrior>.Inst.GetWarriorIndex(NPCID), data);
					
					// After keeping the values, the buttons return to their idle state only when
					// m_Consume is 0. A reset (case 3) always returns them to that state.
					if(UIs.GetUI<UIRoleMoreInfo>().m_UIAlchemyInfo.m_Consume == 0)
						UIs.GetUI<UIRoleMoreInfo>().m_UIAlchemyInfo.ButtonShow(true, null, null);
				}
				else
				{					
					D.Log("------------失敗, 俠客索引錯誤--------------");		
					UIs.AddCenterMessage(Text.Get(2196), false);
				}
			break;
				
			case 3:
				
				D.Log("------------重置練武回應--------------");
				ResultID = packet.Get<byte>((byte)0);
				if(ResultID == 1)
				{
					ushort NPCID = packet.Get<ushort>((ushort)0);
					WarriorSaveData data = packet.Get<WarriorSaveData>(default(WarriorSaveData));
					
					Singleton<Warrior>.Inst.SetWarriorData(Singleton<Warrior>.Inst.GetWarriorIndex(NPCID), data);
					
					UIs.GetUI<UIRoleMoreInfo>().m_UIAlchemyInfo.ButtonShow(true, null, null);
				}
				else
				{
					D.Log("------------失敗, 俠客索引錯誤--------------");
					UIs.AddCenterMessage(Text.Get(2196), false);
				}
				break;
				
			default:
			break;
		}
	}
	#endregion
	
	#region 8 - 22 俠客升階
	/// <summary>
	/// 俠客升階
	/// </summary>
	public void Protocol_008_022(Packet iPacket)
	{
		byte result = iPacket.Get<byte>((byte)0);

		// Any result other than 1 is looked up in the error-code manager and logged, with no
		// message shown to the player.
		if (result != 1)
		{			
			string fail_code = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(8, 22, result, 0, 0);
			D.LogWarning(fail_code);
			D.LogWarning("俠客升階回應協定發生錯誤");
		}
		
		if (result == 1)
		{
			ushort npcId = iPacket.Get<ushort>((ushort)0);
			byte upgradeTime = iPacket.Get<byte>((byte)0);
			D.LogWarning("俠客升階回應 : 成功.");
			D.LogWarning(string.Format("俠客 ID : {0}, 升級至第幾階 : {1}", npcId, upgradeTime));

			// On success only the rank reached is passed to the upgrade panel; the NPC ID is only
			// logged.
			UIs.GetUI<UIRoleMoreInfo>().m_UIUpgradeInfo.ReceiveProtocol_UpgradeSucceed(upgradeTime);
		}
	}
	#endregion
	
	#region 8 - 23 俠客令兌換
	/// <summary>
	/// 俠客令兌換
	/// </summary>
	public void Protocol_008_023(Packet packet)
	{
		//回應Result
		byte ResultID = packet.Get<byte>((byte)0);
		
		switch (ResultID)
		{
			case 1:
				
				ushort NPCID = packet.Get<ushort>((ushort)0);
				
				// The success message formats text 2282 with the hero's name. The name is found
				// through the warrior index of the returned NPC ID, so that hero must already be
				// in the local list.
				UIs.AddCenterMessage(string.Format(Text.Get(2282), WarriorUtil.NpcName(Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(NPCID)), false)), false);
				
				UIGashapon gashapon = UIs.GetUI<UIGashapon>();
				if (gashapon != null && gashapon.isVisible)
					gashapon.AfterInviteHero();
				
				// The item ID is 43000 plus the NPC ID, so NPC 12 gives 43012, which is passed to
				// AddHero.
				ushort ItemID = (ushort)(43000 + NPCID);
				
				Singleton<GetHero>.Inst.AddHero(ItemID, 0, EGetHero.Intact);
				
				return;
				
			case 2:
				
				D.Log("------失敗, 俠客id錯誤-------");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
				
			case 3:
				
				D.Log("------失敗, 俠客令不足-------");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;

			case 4:
				D.Log("失敗, 銀兩不足");
				UIs.AddCenterMessage(Text.Get(5133), false);
				return;
				
			default:
				
				D.Log("------未知錯誤: " + ResultID + "-------");
				
				return;
		}
	}
	#endregion
	
	#region 8 - 24 萬能俠客令兌換
	/// <summary>
	/// 萬能俠客令兌換
	/// </summary>
	public void Protocol_008_024(Packet packet)
	{
		//回應Result
		byte ResultID = packet.Get<byte>((byte)0);
		
		switch (ResultID)
		{
			case 1:
				
				//成功
				UIs.AddCenterMessage(Text.Get(587), false);

				//更新俠客令介面
				UIs.GetUI<UIRoleMoreInfo>().m_UIUpgradeInfo.OnUIUpgradeInfo();

				// On success the upgrade panel is refreshed and the bag merge window is closed.
				UIs.CloseUI<UIBagMergeInfo>();
				return;
				
			case 2:
				
				D.Log("背包已滿");
				UIs.AddCenterMessage(Text.Get(586), false);
				return;
				
			case 3:
				
				D.Log("物品串檔無此俠客令");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
				
			case 4:
				
				D.Log("兌換數量為0");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
				
			case 5:
				
				D.Log("此物品種類非俠客令");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
				
			case 6:
				
				D.Log("萬能俠客令不足");
				UIs.AddCenterMessage(Text.Get(585), false);
				// When there are not enough universal tokens, the mall is opened right after the
				// message.
				UIs.OpenUI<UIMall>();
				return;
			
			case 7:
				
				D.Log("兌換後的俠客令超過最大堆疊數量");
				UIs.AddCenterMessage(Text.Get(586), false);
				return;
				
			case 8:
				
				D.Log("扣除萬能俠客令失敗");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
			
			case 9:
				
				D.Log("增加俠客令失敗");
				UIs.AddCenterMessage(Text.Get(2196), false);
				return;
				
			default:
				
				D.Log("------未知錯誤: " + ResultID + "-------");
				
				return;
		}
	}
	#endregion
	
	#region 8 - 31 更新隊伍發送的封包
	/// <summary>
	/// 更新隊伍發送的封包
	/// </summary>
	public void Protocol_008_031(Packet packet)
	{
		byte ResultID = packet.Get<byte>((byte)0);
		switch (ResultID)
		{
			case 1:
				
				D.Log("成功");

				// The team index, capacity and NPC IDs are read to consume the payload, but the
				// IDs are only logged. The local team is not changed here.
				byte TeamIndex = packet.Get<byte>((byte)0);
				byte Capacity = packet.Get<byte>((byte)0);
				ushort[] SetedNPCIDAy = new ushort[Capacity];
				for (byte i = 0  ; i < Capacity ; i ++)
				{
					SetedNPCIDAy[i] = packet.Get<ushort>((ushort)0);
					D.Log("俠客編號 : " + SetedNPCIDAy[i].ToString());
				}

				// The team screen closes only if it exists and is visible. Failure codes 2 and 3
				// are only logged.
				if (UIs.GetUI<UITeam>() != null && UIs.Visible<UITeam>())
				{
					UIs.GetUI<UITeam>().ProtocolBack_CloseUI();
				}
				
				break;
				
				
			case 2:
				
				D.Log("失敗, 隊伍索引錯誤");
				break;
				
			case 3:
				
				D.Log("失敗, 俠客索引錯誤");
				break;
				
			default:
				
				D.Log("------未知錯誤: " + ResultID + "-------");
				
				break;
		}
	}
	#endregion
	#region 8 - 32 刪除俠客更新隊伍
	/// <summary>
	/// 刪除俠客更新隊伍
	/// </summary>
	public void Protocol_008_032(Packet packet)
	{
		byte ResultID = packet.Get<byte>((byte)0);
		switch (ResultID)
		{
			case 1:
				
				D.Log("成功");

				// Same payload layout as 8-31: team index, a capacity byte, then that many ushort
				// NPC IDs. They are only logged before the team screen is closed.
				byte TeamIndex = packet.Get<byte>((byte)0);
				byte Capacity = packet.Get<byte>((byte)0);
				ushort[] SetedNPCIDAy = new ushort[Capacity];
				for (byte i = 0  ; i < Capacity ; i ++)
				{
					SetedNPCIDAy[i] = packet.Get<ushort>((ushort)0);
					D.Log("俠客編號 : " + SetedNPCIDAy[i].ToString());
				}

				if (UIs.GetUI<UITeam>() != null && UIs.Visible<UITeam>())
				{
					UIs.GetUI<UITeam>().ProtocolBack_CloseUI();
				}
				
				break;
				
				
			case 2:
				
				D.Log("失敗, 隊伍索引錯誤");
				break;
				
			case 3:
				
				D.Log("失敗, 俠客索引錯誤");
				break;
				
			default:
				
				D.Log("------未知錯誤: " + ResultID + "-------");
				
				break;
		}
	}
	#endregion
}
