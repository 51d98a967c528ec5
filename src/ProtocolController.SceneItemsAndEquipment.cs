/*
 * Applies server messages about scene roles, bag items, the mall and hero equipment to local
 * client state, one public handler per message. Each handler reads its fields from the Packet in
 * order, since every Get call reads the next value, so handlers read or discard fields in exactly
 * the order they arrive. Most handlers either pass the packet on to a singleton manager (Bag,
 * Mall, Item, Warrior) or update that state themselves and then refresh the matching UI if it is
 * open. Result-coded replies treat 1 as success: they read the payload only in that case, and
 * otherwise log the code or show a localized centre message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ProtocolController
{
	/// <summary>
	/// Applies one appearance or state change to a role. It looks up the id first in Stage.roles
	/// and then in invisiblePlayers. If neither has it, it returns without reading the type byte or
	/// its value. When the id is the local player's roleId, it also copies the new value into
	/// Role.appearanceData so the cached look stays in step with the scene object.
	/// </summary>
	public void Protocol_004_020(Packet packet)
	{
		uint key = packet.Get<uint>(0u);
		BaseRoleController baseRoleController;
		if (Singleton<Stage>.Inst.roles.ContainsKey(key))
		{
			baseRoleController = Singleton<Stage>.Inst.roles[key];
		}
		else
		{
			if (!Singleton<Stage>.Inst.invisiblePlayers.ContainsKey(key))
			{
				return;
			}
			baseRoleController = Singleton<Stage>.Inst.invisiblePlayers[key];
		}
		byte appearanceType = packet.Get<byte>((byte)0);
		// Every case that carries a value reads it, even when the value is unused. Cases 10 to 12
		// read nothing.
		switch (appearanceType)
		{
		case 1:
		{
			ushort moveSpeed = packet.Get<ushort>((ushort)0);
			baseRoleController.moveSpeed = moveSpeed;
			if (key == Singleton<Role>.Inst.roleId)
			{
				Singleton<Role>.Inst.appearanceData.moveSpeed = moveSpeed;
			}
			break;
		}
		case 2:
			// RoleChangeForce is given the key, not the controller. The local copy on the next
			// lines reads baseRoleController.force, so it depends on that call updating the same
			// controller object found above.
			Singleton<Stage>.Inst.RoleChangeForce(key, packet.Get<byte>((byte)0));
			if (key == Singleton<Role>.Inst.roleId)
			{
				Singleton<Role>.Inst.appearanceData.force = baseRoleController.force;
			}
			break;
		case 3:
			baseRoleController.AddStatus(packet.Get<ushort>((ushort)0), packet.Get<uint>(0u), true);
			break;
		case 4:
			baseRoleController.RemoveStatus(packet.Get<ushort>((ushort)0));
			break;
		case 5:
			baseRoleController.GuildName = packet.Get<string>(string.Empty);
			if (key == Singleton<Role>.Inst.roleId)
			{
				Singleton<Role>.Inst.appearanceData.guildName = baseRoleController.GuildName;
			}
			break;
		case 6:
		{
			ushort achievement = packet.Get<ushort>((ushort)0);
			baseRoleController.Achievement = achievement;
			break;
		}
		case 7:
			// The ushort is read and thrown away so the packet is still consumed the same way as
			// in the other cases.
			packet.Get<ushort>((ushort)0);
			break;
		case 8:
			packet.Get<ushort>((ushort)0);
			break;
		case 9:
		{
			uint currentHp = packet.Get<uint>(0u);
			baseRoleController.CurrentHP = currentHp;
			if (key == Singleton<Role>.Inst.roleId)
			{
				Singleton<Role>.Inst.appearanceData.currentHp = currentHp;
			}
			break;
		}
		case 10:
		case 11:
		case 12:
			break;
		case 13:
			baseRoleController.ownerId = packet.Get<uint>(0u);
			break;
		case 14:
			// A full reset: HP goes back to the controller's own maxHp and all statuses are
			// cleared, and no value is read from the packet.
			baseRoleController.CurrentHP = baseRoleController.maxHp;
			baseRoleController.RemoveAllStatus();
			break;
		case 15:
		{
			// The defaults here are 1 rather than 0, unlike the other reads in this switch.
			ushort heroId = packet.Get<ushort>((ushort)1);
			byte heroRank = packet.Get<byte>((byte)1);
			EGender egender = packet.Get<EGender>(default(EGender));
			if (key == Singleton<Role>.Inst.roleId)
			{
				Singleton<Role>.Inst.appearanceData.heroID = heroId;
				Singleton<Role>.Inst.appearanceData.heroRank = heroRank;
			}
			baseRoleController.ChangeRoleLook(heroId, heroRank, egender);
			break;
		}
		case 16:
			baseRoleController.RoleName = packet.Get<string>(string.Empty);
			break;
		}
	}

	/// <summary>
	/// Moves a role toward a server position. For visible roles the server's y is replaced by the
	/// role's current y, so only the horizontal target comes from the packet. An invisible player
	/// has its transform set directly to the full vector, with no movement.
	/// </summary>
	public void Protocol_004_101(Packet packet)
	{
		uint key = packet.Get<uint>(0u);
		Vector3 vector = packet.Get<HEVector3>(HEVector3.zero).vector3;
		if (Singleton<Stage>.Inst.roles.ContainsKey(key))
		{
			vector.y = Singleton<Stage>.Inst.roles[key].position.y;
			// The true flag and EMoveSender.Server mark this move as coming from the server. The
			// same call is made in Protocol_004_104.
			Singleton<Stage>.Inst.roles[key].MoveToPosition(vector, true, EMoveSender.Server, null);
		}
		else if (Singleton<Stage>.Inst.invisiblePlayers.ContainsKey(key))
		{
			Singleton<Stage>.Inst.invisiblePlayers[key].transform.position = vector;
		}
	}

	/// <summary>
	/// Teleports rather than walks. Unlike Protocol_004_101, the y from the packet is kept, and the
	/// EObjectTeleport value that follows the vector is passed through.
	/// </summary>
	public void Protocol_004_102(Packet packet)
	{
		uint key = packet.Get<uint>(0u);
		Vector3 vector = packet.Get<HEVector3>(HEVector3.zero).vector3;
		EObjectTeleport eobjectTeleport = packet.Get<EObjectTeleport>(default(EObjectTeleport));
		if (Singleton<Stage>.Inst.roles.ContainsKey(key))
		{
			Singleton<Stage>.Inst.roles[key].TeleportToPosition(vector, eobjectTeleport);
		}
		else if (Singleton<Stage>.Inst.invisiblePlayers.ContainsKey(key))
		{
			Singleton<Stage>.Inst.invisiblePlayers[key].transform.position = vector;
		}
	}

	/// <summary>
	/// Like Protocol_004_101, but a server move is applied only to roles that are neither
	/// player-controlled nor owned by a player. Those roles are stopped instead of moved, so the
	/// server can halt them but not steer them.
	/// </summary>
	public void Protocol_004_104(Packet packet)
	{
		uint key = packet.Get<uint>(0u);
		Vector3 vector = packet.Get<HEVector3>(HEVector3.zero).vector3;
		if (Singleton<Stage>.Inst.roles.ContainsKey(key))
		{
			vector.y = Singleton<Stage>.Inst.roles[key].position.y;
			if (!Singleton<Stage>.Inst.roles[key].isPlayerControl && !Singleton<Stage>.Inst.roles[key].ownerIsPlayer)
			{
				Singleton<Stage>.Inst.roles[key].MoveToPosition(vector, true, EMoveSender.Server, null);
			}
			else
			{
				Singleton<Stage>.Inst.roles[key].StopMove();
			}
		}
		else if (Singleton<Stage>.Inst.invisiblePlayers.ContainsKey(key))
		{
			Singleton<Stage>.Inst.invisiblePlayers[key].transform.position = vector;
		}
	}

	public void Protocol_005_040(Packet packet)
	{
	}

	public void Protocol_005_041(Packet packet)
	{
		Singleton<Mall>.Inst.Protocol_RecWarriorToWarriorCoin(packet);
	}

	public void Protocol_005_050(Packet packet)
	{
		Singleton<Bag>.Inst.Protocol_AddBagItem(packet);
	}

	/// <summary>
	/// After Bag updates the item, the gem list is rebuilt only when UIEquipGem exists and is
	/// visible. A closed UI is not refreshed here.
	/// </summary>
	public void Protocol_005_051(Packet packet)
	{
		Singleton<Bag>.Inst.Protocol_ModifyBagItem(packet);
		UIEquipGem ui = UIs.GetUI<UIEquipGem>();
		if (ui != null && ui.isVisible)
		{
			ui.UpdateGemList();
		}
	}

	/// <summary>
	/// The bag is sorted before any UI reads it, so each refresh below sees the sorted order. Each
	/// UI is refreshed only if it is currently visible.
	/// </summary>
	public void Protocol_005_052(Packet packet)
	{
		D.Log("Protocol_005_052", new object[0]);
		Singleton<Bag>.Inst.SortBag();
		if (UIs.Visible<UIBag>())
		{
			UIBag ui = UIs.GetUI<UIBag>();
			// The flag passed to UpdateScrollView depends on whether the merge-info panel is open
			// on top of the bag.
			if (UIs.Visible<UIBagMergeInfo>())
			{
				ui.UpdateScrollView(false);
			}
			else
			{
				ui.UpdateScrollView(true);
			}
		}
		// The Obtain UI is refreshed only when it was opened to use an item. Other intents are
		// left alone.
		if (UIs.Visible<UIObtain>() && UIs.GetUI<UIObtain>().m_Intent == UIObtain.EIntent.UseItem)
		{
			UIs.GetUI<UIObtain>().UpdateDataIntoUI();
		}
		UIGashapon uiGashapon = UIs.GetUI<UIGashapon>();
		if (uiGashapon != null && uiGashapon.isVisible)
		{
			uiGashapon.UpdateCouponOrAdjunctHint();
		}
	}

	/// <summary>
	/// Only logs failure codes. Code 1 and any unlisted code do nothing.
	/// </summary>
	public void Protocol_005_057(Packet packet)
	{
		byte b = packet.Get<byte>((byte)0);
		switch (b)
		{
		case 1:
			break;
		case 2:
			D.Log("5_57_2 not open", new object[0]);
			break;
		case 3:
			D.Log("5_57_3 item not found", new object[0]);
			break;
		case 4:
			D.Log("5_57_4", new object[0]);
			break;
		}
	}

	public void Protocol_005_058(Packet packet)
	{
		byte b = packet.Get<byte>((byte)0);
		switch (b)
		{
		case 1:
			break;
		case 2:
			D.Log("5_58_2", new object[0]);
			break;
		}
	}

	/// <summary>
	/// On result 1 the first uint is skipped, and the next two are shown as separate formatted
	/// centre messages. A zero amount gets no message. For example, if the amounts are 0 and 5,
	/// only the message for text 700050 appears, with "5".
	/// </summary>
	public void Protocol_005_059(Packet packet)
	{
		byte b = packet.Get<byte>((byte)0);
		switch (b)
		{
		case 1:
		{
			packet.Get<uint>(0u);
			uint num = packet.Get<uint>(0u);
			uint num2 = packet.Get<uint>(0u);
			if (num != 0U)
			{
				string message = string.Format(Text.Get(700021U), num.ToString());
				UIs.AddCenterMessage(message, false);
			}
			if (num2 != 0U)
			{
				string message2 = string.Format(Text.Get(700050U), num2.ToString());
				UIs.AddCenterMessage(message2, false);
			}
			break;
		}
		case 2:
		case 3:
			break;
		}
	}

	public void Protocol_005_060(Packet packet)
	{
		Singleton<Bag>.Inst.Protocol_RecSellItem(packet);
	}

	public void Protocol_005_061(Packet packet)
	{
	}

	public void Protocol_005_062(Packet packet)
	{
	}

	public void Protocol_005_065(Packet packet)
	{
		Singleton<Item>.Inst.Protocol_RecEquipGem(packet);
	}

	public void Protocol_005_066(Packet packet)
	{
		Singleton<Item>.Inst.Protocol_RecOffGem(packet);
	}

	public void Protocol_005_067(Packet packet)
	{
		Singleton<Item>.Inst.Protocol_MoveToCashPlace(packet);
	}

	public void Protocol_005_070(Packet packet)
	{
	}

	public void Protocol_005_072(Packet iPacket)
	{
		D.Log("Protocol_005_072 Enter.", new object[0]);
		Singleton<Bag>.Inst.Modify_IndianaShardData(iPacket);
	}

	public void Protocol_005_080(Packet packet)
	{
		Singleton<Mall>.Inst.Protocol_RecBuyItem(packet);
	}

	public void Protocol_005_081(Packet packet)
	{
		Singleton<Mall>.Inst.Protocol_RecBuyRecord(packet);
	}

	public void Protocol_005_082(Packet packet)
	{
		Singleton<Mall>.Inst.Protocol_RecBlackGoods(packet);
	}

	public void Protocol_005_084(Packet packet)
	{
	}

	public void Protocol_005_085(Packet packet)
	{
		Singleton<Mall>.Inst.Protocol_ReceiveIExpeditionGoods(packet);
	}

	public void Protocol_005_090(Packet packet)
	{
		Singleton<Mall>.Inst.Protocol_RecUIConsumer(packet);
	}

	/// <summary>
	/// Rebuilds the purchase-result list from fixed-size records. Each record is a ushort, a byte
	/// and a uint (2 + 1 + 4 = 7 bytes), so the record count is the packet length divided by 7. A
	/// 21-byte packet gives 3 records, and any leftover bytes are not read.
	/// </summary>
	public void Protocol_005_092(Packet packet)
	{
		List<Buy_interface_Panel> list = new List<Buy_interface_Panel>();
		int num = packet.Length / 7;
		for (int i = 0; i < num; i++)
		{
			Buy_interface_Panel buy_interface_Panel = new Buy_interface_Panel();
			buy_interface_Panel.m_SpentAurea = packet.Get<ushort>((ushort)0);
			buy_interface_Panel.m_CritAmount = packet.Get<byte>((byte)0);
			buy_interface_Panel.m_GetAmount = packet.Get<uint>(0u);
			// Records whose spent amount is 0 are read but not kept. The finished list replaces
			// m_GetDataList as a whole rather than being added to it.
			if (buy_interface_Panel.m_SpentAurea != 0)
			{
				list.Add(buy_interface_Panel);
			}
		}
		Singleton<Buy_interface>.Inst.m_GetDataList = list;
	}

	public void Protocol_005_098(Packet packet)
	{
		Singleton<Mall>.Inst.Protocol_RecUIQuery(packet);
	}

	/// <summary>
	/// Reads and discards a ushort and two bytes, with no other effect.
	/// </summary>
	public void Protocol_005_099(Packet packet)
	{
		packet.Get<ushort>((ushort)0);
		packet.Get<byte>((byte)0);
		packet.Get<byte>((byte)0);
	}

	public void Protocol_005_100(Packet packet)
	{
		Singleton<Mall>.Inst.Protocol_RecUIConsumerTime(packet);
	}

	public void Protocol_005_101(Packet packet)
	{
		Singleton<Bag>.Inst.RecUseLuckyBagItem(packet);
	}

	public void Protocol_005_102(Packet packet)
	{
		Singleton<Bag>.Inst.RecUseBagItem(packet);
	}

	public void Protocol_005_103(Packet packet)
	{
		UIGashapon ui = UIs.GetUI<UIGashapon>();
		if (ui != null && ui.isVisible)
		{
			ui.Rcv_ObtianInfo(packet);
		}
	}

	/// <summary>
	/// The packet holds three blocks in a fixed order: VIP, hero and tael adjuncts. Each block has
	/// two (buy id, currency type) pairs followed by a time uint and a times byte, and each block
	/// is handed to Mall as soon as it is read.
	/// </summary>
	public void Protocol_005_104(Packet packet)
	{
		EUISell[] array = new EUISell[]
		{
			EUISell.GashaponVipAdjunct,
			EUISell.GashaponHeroAdjunct,
			EUISell.GashaponTaelAdjunct
		};
		// Both arrays are created once and refilled on every pass of the outer loop before each
		// Mall call.
		ushort[] iBuyId = new ushort[2];
		ushort[] iCurrencyType = new ushort[2];
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 2; j++)
			{
				iBuyId[j] = packet.Get<ushort>((ushort)0);
				iCurrencyType[j] = packet.Get<ushort>((ushort)0);
			}
			uint iMsgTime = packet.Get<uint>(0u);
			byte iTimes = packet.Get<byte>((byte)0);
			Singleton<Mall>.Inst.UpdateGashaponAdjunctData(array[i], iBuyId, iCurrencyType, iMsgTime, iTimes);
		}
	}

	public void Protocol_005_105(Packet packet)
	{
		Singleton<Bag>.Inst.RecUsePassiveItem(packet);
	}

	/// <summary>
	/// Reads four ushorts and adds two hero entries: one Intact entry for the new item id and one
	/// Scrap entry for the original item id.
	/// </summary>
	public void Protocol_005_107(Packet packet)
	{
		ushort itemId = packet.Get<ushort>((ushort)0);
		ushort count = packet.Get<ushort>((ushort)0);
		ushort originalItemId = packet.Get<ushort>((ushort)0);
		ushort originalCount = packet.Get<ushort>((ushort)0);
		D.Log(string.Format("物品ID:{0} 數量:{1} 原物品ID:{2} 原物品數量:{3}", new object[]
		{
			itemId,
			count,
			originalItemId,
			originalCount
		}), new object[0]);
		Singleton<GetHero>.Inst.AddHero(itemId, count, EGetHero.Intact);
		Singleton<GetHero>.Inst.AddHero(originalItemId, count, EGetHero.Scrap);
	}

	/// <summary>
	/// Stores the skill hotkey set sent for one weapon type on the local Role.
	/// </summary>
	public void Protocol_006_002(Packet packet)
	{
		EWeapon iWeapon = packet.Get<EWeapon>(default(EWeapon));
		SkillHotKey hotKey = packet.Get<SkillHotKey>(new SkillHotKey());
		Singleton<Role>.Inst.SetHotKey(iWeapon, hotKey);
	}

	/// <summary>
	/// Reply to putting equipment on a hero. On success, the server's hero id is mapped to a local
	/// warrior index, and the 1-based equipSlot from the server becomes a 0-based slot index. For
	/// example, slot 3 is stored at index 2. Other codes are only logged.
	/// </summary>
	public void Protocol_006_022(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		switch (result)
		{
		case 1:
		{
			ushort heroId = packet.Get<ushort>((ushort)0);
			byte equipSlot = packet.Get<byte>((byte)0);
			WarriorBagData equipment = packet.Get<WarriorBagData>(default(WarriorBagData));
			ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(heroId);
			Singleton<Warrior>.Inst.SetWarriorBag(warriorIndex, (int)(equipSlot - 1), equipment);
			UIEquipGem ui = UIs.GetUI<UIEquipGem>();
			if (ui != null && ui.isVisible)
			{
				ui.SetParticle(EParticleType.Instal);
				ui.UpdateEquipList(heroId);
				// A negative result from GetEquipEmptySlot makes the selected slot stay resident.
				// Otherwise the UI auto-selects, which keeps the current selection in step with
				// whether the equipment still has an empty gem slot.
				if (ui.GetEquipEmptySlot(equipSlot - 1) < 0)
				{
					ui.ShowCurEquipData((int)(equipSlot - 1), ESelectSlotMod.Resident);
				}
				else
				{
					ui.ShowCurEquipData((int)(equipSlot - 1), ESelectSlotMod.AutoSelect);
				}
			}
			break;
		}
		case 2:
			D.Log("錯誤俠客資訊", new object[0]);
			break;
		case 3:
			D.Log("俠客品階太低", new object[0]);
			break;
		case 4:
			D.Log("錯誤的裝備位置", new object[0]);
			break;
		case 5:
			D.Log("錯誤的物品ID", new object[0]);
			break;
		case 6:
			D.Log("物品的種類不是寶石", new object[0]);
			break;
		case 7:
			D.Log("沒有對應的裝備存擋", new object[0]);
			break;
		case 8:
			D.Log("沒有寶石空位", new object[0]);
			break;
		case 9:
			D.Log("俠客位階不夠，需大於5階", new object[0]);
			break;
		case 10:
			D.Log("刪除道具失敗", new object[0]);
			break;
		case 11:
			D.Log("塞寶石失敗", new object[0]);
			break;
		}
	}

	/// <summary>
	/// Reply to a gem upgrade. On success, the equipment slot and the gem slot both come 1-based
	/// from the server and are turned into 0-based indexes before the new gem id is stored. After
	/// the equip UI refreshes, the upgrade-gem sub-UI is closed.
	/// </summary>
	public void Protocol_006_023(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		switch (result)
		{
		case 1:
		{
			ushort heroId = packet.Get<ushort>((ushort)0);
			byte equipSlot = packet.Get<byte>((byte)0);
			byte gemSlot = packet.Get<byte>((byte)0);
			ushort gemId = packet.Get<ushort>((ushort)0);
			ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(heroId);
			Singleton<Warrior>.Inst.SetWarriorGem(warriorIndex, (int)(equipSlot - 1), (int)(gemSlot - 1), gemId);
			UIEquipGem ui = UIs.GetUI<UIEquipGem>();
			if (ui != null && ui.isVisible)
			{
				ui.SetParticle(EParticleType.Upgrad);
				ui.UpdateEquipList(heroId);
				if (ui.GetEquipEmptySlot(equipSlot - 1) < 0)
				{
					ui.ShowCurEquipData((int)(equipSlot - 1), ESelectSlotMod.Resident);
				}
				else
				{
					ui.ShowCurEquipData((int)(equipSlot - 1), ESelectSlotMod.AutoSelect);
				}
				ui.CloseUpgradGemUI();
			}
			break;
		}
		case 2:
			D.Log("2 錯誤的裝備位置", new object[0]);
			break;
		case 3:
			D.Log("3 錯誤的寶石位置", new object[0]);
			break;
		case 4:
			D.Log("4 取裝備存檔失敗", new object[0]);
			break;
		case 5:
			D.Log("5 寶石位置為空值", new object[0]);
			break;
		case 6:
			D.Log("6 空的寶石道具資料", new object[0]);
			break;
		case 7:
			D.Log("7 升級滿了", new object[0]);
			break;
		case 8:
			D.Log("8 金錢不足", new object[0]);
			break;
		case 9:
			D.Log("9 材料不足", new object[0]);
			break;
		case 10:
			D.Log("10 合成失敗", new object[0]);
			break;
		case 11:
			D.Log("11 更新寶石ID失敗", new object[0]);
			break;
		}
	}

	/// <summary>
	/// The handlers from Protocol_006_049 to Protocol_006_057 serve the Indiana feature. A result
	/// other than 1 is logged as a warning through ProtocolErrorCodeManager, keyed by (6, message
	/// number, code). In most of them the code and packet are still forwarded, so the UI handles
	/// failures as well.
	/// </summary>
	public void Protocol_006_031(Packet packet)
	{
		Singleton<Item>.Inst.Protocol_RecUseItem(packet);
	}

	public void Protocol_006_049(Packet iPacket)
	{
		byte result = iPacket.Get<byte>((byte)0);
		UIIndiana.Static_ReceiveProtocol_SetCombineLeftTimes(result);
	}

	public void Protocol_006_050(Packet iPacket)
	{
		UIs.GetUI<UIIndiana>().m_IndianaHistoryUI.ReceiveProtocol_HistoryPack(iPacket);
	}

	/// <summary>
	/// A sub-code byte is present only on success. On failure, 0 is passed as the sub-code and the
	/// rest of the packet is left for the receiver.
	/// </summary>
	public void Protocol_006_051(Packet iPacket)
	{
		byte b = iPacket.Get<byte>((byte)0);
		if (b != 1)
		{
			string message = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(6, 51, (int)b, 0, 0);
			D.LogWarning(message, new object[0]);
			UIs.GetUI<UIIndiana>().m_SelectFriendOrFoeUI.ReceiveProtocol_HuntTargetResult(b, 0, iPacket);
			return;
		}
		byte subCode = iPacket.Get<byte>((byte)0);
		UIs.GetUI<UIIndiana>().m_SelectFriendOrFoeUI.ReceiveProtocol_HuntTargetResult(b, subCode, iPacket);
	}

	public void Protocol_006_052(Packet iPacket)
	{
		byte b = iPacket.Get<byte>((byte)0);
		if (b != 1)
		{
			string message = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(6, 52, (int)b, 0, 0);
			D.LogWarning(message, new object[0]);
		}
		UIIndiana.Static_ReceiveProtocol_IndianaPageData(b, iPacket);
	}

	public void Protocol_006_053(Packet iPacket)
	{
		byte b = iPacket.Get<byte>((byte)0);
		if (b != 1)
		{
			D.Log("Error. Error Code : " + b, new object[0]);
			string message = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(6, 53, (int)b, 0, 0);
			D.LogWarning(message, new object[0]);
		}
		UIs.GetUI<UIIndiana>().m_SelectFriendOrFoeUI.ReceiveProtocol_PlayerDataPacket(b, iPacket);
	}

	public void Protocol_006_054(Packet iPacket)
	{
		byte b = iPacket.Get<byte>((byte)0);
		if (b != 1)
		{
			D.Log("Error. Error Code : " + b, new object[0]);
			string message = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(6, 54, (int)b, 0, 0);
			D.LogWarning(message, new object[0]);
		}
		UIs.GetUI<UIIndianaSingleRunReward>().ReceiveProtocol_RedoResult(b);
	}

	public void Protocol_006_055(Packet iPacket)
	{
		byte b = iPacket.Get<byte>((byte)0);
		if (b != 1)
		{
			string message = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(6, 55, (int)b, 0, 0);
			D.LogWarning(message, new object[0]);
		}
		UIs.GetUI<UIIndiana>().ReceiveProtocol_CombineResult(b, iPacket);
	}

	public void Protocol_006_056(Packet iPacket)
	{
		byte b = iPacket.Get<byte>((byte)0);
		if (b != 1)
		{
			D.Log("Error. Error Code : " + b, new object[0]);
			string message = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(6, 56, (int)b, 0, 0);
			D.LogWarning(message, new object[0]);
		}
		UIs.GetUI<UIIndiana>().m_SelectFriendOrFoeUI.ReceiveProtocol_PlayerDataPacket(b, iPacket);
	}

	/// <summary>
	/// On success, the sub-code chooses the receiver: 1 goes to the find-treasure UI and 2 to the
	/// friend-or-foe UI. Any other sub-code is read and then dropped.
	/// </summary>
	public void Protocol_006_057(Packet iPacket)
	{
		byte b = iPacket.Get<byte>((byte)0);
		if (b != 1)
		{
			string message = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(6, 57, (int)b, 0, 0);
			D.LogWarning(message, new object[0]);
			UIs.GetUI<UIIndiana>().m_SelectFriendOrFoeUI.ReceiveProtocol_FindTreasureResult(b, 0, iPacket);
			return;
		}
		byte subCode = iPacket.Get<byte>((byte)0);
		if (subCode == 1)
		{
			UIs.GetUI<UIIndiana>().m_IndianaFindTreasureUI.ReceiveProtocol_FindTreasureResult(b, subCode, iPacket);
		}
		if (subCode == 2)
		{
			UIs.GetUI<UIIndiana>().m_SelectFriendOrFoeUI.ReceiveProtocol_FindTreasureResult(b, subCode, iPacket);
		}
	}

	/// <summary>
	/// Starts a client-run battle. If the stage number is not in stageData, it returns before the
	/// seeds or enemy data are read. Otherwise the damage random seeds are set, and BattleManager
	/// reads the enemy data from the rest of the packet. Only after that are the stage switch, the
	/// game coroutine, the scene change and EnterStage called.
	/// </summary>
	public void Protocol_006_058(Packet iPacket)
	{
		ushort no = iPacket.Get<ushort>((ushort)0);
		StageData stageData;
		if (!Singleton<Data>.Inst.stageData.TryGetValue(no, out stageData))
		{
			return;
		}
		ushort atkseed = iPacket.Get<ushort>((ushort)0);
		ushort defseed = iPacket.Get<ushort>((ushort)0);
		DamageCalculate.SetRandomIndex(atkseed, defseed);
		BattleManager.SetEnemyData(iPacket);
		Singleton<Stage>.Inst.ChangeStage(no, 0, EActivityType.None);
		CoroutineMgr.StartCoroutineEx(Main.ToGame(EOtherTeamIndex.Non));
		Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.World, true, true);
		// The verifier is EVerifier.Client, and the leave-stage protocol comes from the stage
		// number through Extension.GetLeaveStageProtocol.
		BattleManager.EnterStage(no, Extension.GetLeaveStageProtocol(no), EVerifier.Client, 3);
	}

	/// <summary>
	/// Handles the result of a hunt run. The bytes are copied into a new Packet, which is read here
	/// and then handed on, so the later receiver reads from that copy rather than from iPacket.
	/// </summary>
	public void Protocol_006_059(Packet iPacket)
	{
		D.Log("Protocol_006_059 Enter.", new object[0]);
		Packet packet = new Packet();
		packet.Add(iPacket, (int)iPacket.Length);
		byte b = packet.Get<byte>((byte)0);
		if (b != 1)
		{
			D.Log("Error. Error Code : " + b, new object[0]);
			string message = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(6, 59, (int)b, 0, 0);
			D.LogWarning(message, new object[0]);
		}
		// If the stage has already ended, the reward UI takes the result at once. Otherwise the
		// result rides along with the ActivityEnd stage show, with arguments in the order activity
		// type, result, Indiana type, packet.
		if (Singleton<Stage>.Inst.state == EStageState.End)
		{
			UIs.GetUI<UIIndianaSingleRunReward>().ReceiveProtocol_HuntTargetResult(b, packet);
		}
		else
		{
			Singleton<Stage>.Inst.PlayStageShow(EStageShow.ActivityEnd, new object[]
			{
				EActivityType.Indiana,
				b,
				EIndianaType.Hunt,
				packet
			});
		}
	}

	public void Protocol_006_060(Packet packet)
	{
		Singleton<Bag>.Inst.RecUpgradeEquip(packet);
	}

	public void Protocol_006_061(Packet packet)
	{
		Singleton<Bag>.Inst.RecMergeScrap(packet);
	}

	/// <summary>
	/// Reply to strengthening equipment. On success, the packet holds a warrior index and then six
	/// (level, crit) int pairs, one per equipment slot. This index is used as-is, while
	/// Protocol_006_022 maps a hero id to an index first.
	/// </summary>
	public void Protocol_006_062(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		switch (result)
		{
		case 1:
		{
			byte warriorIndex = packet.Get<byte>((byte)0);
			int[] levels = new int[6];
			int[] crits = new int[6];
			for (int i = 0; i < 6; i++)
			{
				levels[i] = packet.Get<int>(0);
				crits[i] = packet.Get<int>(0);
			}
			for (int j = 0; j < 6; j++)
			{
				// A level of 9999 leaves that slot's stored equipment unchanged. All six values,
				// including any 9999 entries, are still passed to the strengthen effect below.
				if (levels[j] != 9999)
				{
					WarriorBagData warriorBag = Singleton<Warrior>.Inst.GetWarriorBag((ushort)warriorIndex, j);
					// The bag entry is read, changed and written back, because changing the local
					// copy alone does not update the Warrior store.
					warriorBag.IntensifyVal1 = (ushort)levels[j];
					Singleton<Warrior>.Inst.SetWarriorBag((ushort)warriorIndex, j, warriorBag);
					D.Log("俠客ID: " + warriorIndex.ToString() + " ; 裝備位置: " + (j + 1).ToString() + " ; LV: " + levels[j].ToString() + " ; 爆擊: " + crits[j].ToString(), new object[0]);
				}
			}
			MEquipment m_UIEquipmentInfo = UIs.GetUI<UIRoleMoreInfo>().m_UIEquipmentInfo;
			CoroutineMgr.StartCoroutineEx(m_UIEquipmentInfo.StrengthenEffects(m_UIEquipmentInfo.m_EffectsPlayTime, levels, crits));
			break;
		}
		case 2:
			D.Log("---------超過俠客等級-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(700056U), false);
			break;
		case 3:
			D.Log("---------金錢不夠-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(700032U), false);
			// Not enough money also opens the silver purchase UI after the message.
			UIs.OpenUI<UIBuy_interface>(new object[]
			{
				EUISell.BuySilver
			});
			break;
		case 4:
			D.Log("---------強化石不夠-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(700031U), false);
			break;
		case 5:
			D.Log("---------超過俠客等級-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(700056U), false);
			break;
		// Any code not listed falls back to the generic text 2196, with the server code in the
		// log.
		default:
			D.Log("其他錯誤,Server錯誤編號:" + result, new object[0]);
			UIs.AddCenterMessage(Text.Get(2196U), false);
			break;
		}
	}

	/// <summary>
	/// Reply to a refine attempt. The UISophisticated instance is fetched before the switch because
	/// both the success case and case 8 use it. On success, the button pair switches from index 0
	/// to index 1; Protocol_006_065 switches it back.
	/// </summary>
	public void Protocol_006_063(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		UISophisticated ui = UIs.GetUI<UISophisticated>();
		switch (result)
		{
		case 1:
		{
			byte warriorIndex = packet.Get<byte>((byte)0);
			byte equipSlot = packet.Get<byte>((byte)0);
			ui.m_ScratchNo = packet.Get<ushort>((ushort)0);
			Extension.SetActive(ui.m_BtnSophisticated[0], false);
			Extension.SetActive(ui.m_BtnSophisticated[1], true);
			ui.m_IsFirstOpening = false;
			// A byte between the scratch number and the equipment data is read and ignored.
			packet.Get<byte>((byte)0);
			WarriorBagData equipment = packet.Get<WarriorBagData>(default(WarriorBagData));
			Singleton<Warrior>.Inst.SetWarriorBag((ushort)warriorIndex, (int)(equipSlot - 1), equipment);
			ui.UpdateBase(ui.m_EquipmentIndex);
			break;
		}
		case 2:
			D.Log("---------錯誤的次數-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(2196U), false);
			break;
		case 3:
			D.Log("---------錯誤的物品種類-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(2196U), false);
			break;
		case 4:
			D.Log("---------錯誤的英雄ID-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(2196U), false);
			break;
		case 5:
			D.Log("---------未知的物品ID-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(2196U), false);
			break;
		case 6:
			D.Log("---------不可強化的等級-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(700198U), false);
			break;
		case 7:
			D.Log("---------錢不夠-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(5133U), false);
			break;
		case 8:
			D.Log("---------洗煉石不夠-------", new object[0]);
			// When materials run short, a confirm dialog opens and reports its answer to the UI's
			// MallCheckCallback, instead of showing a centre message.
			UIs.OpenUI<UICheckBox>(new object[]
			{
				Text.Get(700123U),
				Text.Get(700183U),
				Text.Get(111U),
				Text.Get(112U),
				string.Empty,
				new UICheckBox.CheckCallback(ui.MallCheckCallback)
			});
			break;
		case 9:
			D.Log("---------扣錢失敗-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(2196U), false);
			break;
		case 10:
			D.Log("---------扣物品失敗-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(2196U), false);
			break;
		case 11:
			D.Log("---------金葉不足-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(2328U), false);
			break;
		case 12:
			D.Log("---------扣點數失敗-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(2196U), false);
			break;
		case 13:
			D.Log("---------洗鍊失敗-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(2196U), false);
			break;
		case 14:
			D.Log("--------洗練已滿-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(700199U), false);
			break;
		case 15:
			D.Log("---------洗鍊串表ID錯誤-------", new object[0]);
			UIs.AddCenterMessage(Text.Get(2196U), false);
			break;
		}
	}

	/// <summary>
	/// Reply to upgrading several equipment pieces at once. Whether UIRoleMoreInfo is shown is
	/// checked once before the loop, and that answer decides both the per-slot effects and the
	/// closing effect. The sound plays on every success, visible or not.
	/// </summary>
	public void Protocol_006_064(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		if (result != 1)
		{
			UIs.AddCenterMessage(Text.Get(700091U), false);
			return;
		}
		bool infoVisible = false;
		if (UIs.GetUI<UIRoleMoreInfo>() != null && UIs.Visible<UIRoleMoreInfo>())
		{
			infoVisible = true;
		}
		byte idx = packet.Get<byte>((byte)0);
		byte count = packet.Get<byte>((byte)0);
		// Each entry is a 1-based slot byte followed by the equipment data. A centre message is
		// shown only if the new item id is found in itemData, but the equipment is stored either
		// way.
		for (int i = 0; i < (int)count; i++)
		{
			byte slot = packet.Get<byte>((byte)0);
			WarriorBagData equipment = packet.Get<WarriorBagData>(default(WarriorBagData));
			if (Singleton<Data>.Inst.itemData.ContainsKey((ushort)equipment.Id))
			{
				UIs.AddCenterMessage(string.Format(Text.Get(700064U), Text.Get(Singleton<Data>.Inst.itemData[(ushort)equipment.Id].name)), false);
			}
			Singleton<Warrior>.Inst.SetWarriorBag((ushort)idx, (int)(slot - 1), equipment);
			if (infoVisible)
			{
				Effect.Play(5018, false, 5, UIs.GetUI<UIRoleMoreInfo>().m_UIEquipmentInfo.m_Equipment[(int)(slot - 1)], 1f, 0f, 0U);
			}
		}
		if (infoVisible)
		{
			CoroutineMgr.StartCoroutineEx(PlayProtocol_006_064Particle());
		}
		Audio.PlaySound(30006, null, 0f);
	}

	/// <summary>
	/// Plays the background effect and waits 1.5 seconds before resetting the upgrade view. It
	/// fetches UIRoleMoreInfo again after the wait rather than keeping a reference from before it.
	/// </summary>
	private IEnumerator PlayProtocol_006_064Particle()
	{
		Effect.Play(5128, false, 5, UIs.GetUI<UIRoleMoreInfo>().m_UIEquipmentInfo.m_BackgroundProperties.parent, 1f, 0f, 0U);
		yield return new WaitForSeconds(1.5f);
		UIs.GetUI<UIRoleMoreInfo>().m_UIEquipmentInfo.ResetUpgradeEquip(false, false);
		yield break;
	}

	/// <summary>
	/// Reply to undoing a refine. On success, the stored equipment is replaced and the UI goes back
	/// to its first-open state: button 0 shows, consume and refine counters become 0, and the
	/// effect index is taken from the restored equipment. The base view and the spend display are
	/// then recalculated.
	/// </summary>
	public void Protocol_006_065(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		if (result == 1)
		{
			D.Log("裝備洗練還原", new object[0]);
			UIs.AddCenterMessage(Text.Get(700196U), false);
			UISophisticated ui = UIs.GetUI<UISophisticated>();
			byte warriorIndex = packet.Get<byte>((byte)0);
			byte equipSlot = packet.Get<byte>((byte)0);
			ui.m_IsFirstOpening = true;
			WarriorBagData equipment = packet.Get<WarriorBagData>(default(WarriorBagData));
			Singleton<Warrior>.Inst.SetWarriorBag((ushort)warriorIndex, (int)(equipSlot - 1), equipment);
			Extension.SetActive(ui.m_BtnSophisticated[0], true);
			Extension.SetActive(ui.m_BtnSophisticated[1], false);
			ui.m_Consume = 0;
			ui.m_SophisticatedNumber = 0;
			ui.m_EffectIdx = equipment.EffectIdx;
			ui.UpdateBase(ui.m_EquipmentIndex);
			ui.UpdateSpend();
		}
		else
		{
			D.Log("洗練還原失敗", new object[0]);
			UIs.AddCenterMessage(Text.Get(700197U), false);
		}
	}
}
