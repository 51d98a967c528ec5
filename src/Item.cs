/*
 * Holds the VIP gift flags and stored value from 2-40 and 2-41, and applies hero gem, bag and item
 * replies to the Warrior store. Each reply handler reads a result byte first and stops on anything
 * but 1, leaving all state untouched. On success it reads the rest of the packet and refreshes the
 * deposit or gem window if that window is visible. Gem equip and gem removal share one parser
 * because their packets have the same layout.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// VIP 福利狀態與俠客身上道具的回應.
/// VIP 旗標: 第 (等級 + 1) 位元表示該等級的免費禮包已領 / 付費禮包已買.
/// </summary>
public class Item : Singleton<Item>
{
	public uint vipfreeFlag = 0;
	public uint vippointFlag = 0;
	/// <summary>VIP 儲值額度</summary>
	public uint vipstoredValue = 0;

	/// <summary>
	/// The mode value for a free claim; any other mode value is treated as a purchase.
	/// </summary>
	private const byte VIP_GIFT_FREE = 2;

	public void Send_QueryVipInfo()
	{
		ClientSocket.Send(2, 40);
	}

	private static void RefreshDeposit()
	{
		UIDeposit ui = UIs.GetUI<UIDeposit>();
		if (ui != null && ui.isVisible)
		{
			ui.SetVIPGiftBtnLabel();
			ui.UpdateTopVIPInfo();
		}
	}

	/// <summary>2-40: 免費旗標 uint, 付費旗標 uint, 儲值額度 uint</summary>
	public void Protocol_RecQueryVipInfo(Packet iPacket)
	{
		vipfreeFlag = iPacket.Get<uint>();
		vippointFlag = iPacket.Get<uint>();
		vipstoredValue = iPacket.Get<uint>();
		RefreshDeposit();
	}

	/// <summary>2-41: 結果 byte(1 成功), VIP 等級 byte, 方式 byte(1 購買, 2 免費領取)</summary>
	public void Protocol_RecGetVipAward(Packet iPacket)
	{
		byte result = iPacket.Get<byte>();
		if (result != 1)
		{
			D.Log("vip award failed " + result);
			return;
		}
		byte level = iPacket.Get<byte>();
		byte mode = iPacket.Get<byte>();
		// The level is the bit position; level 3 gives 1u << 3, the value 8.
		uint bit = 1u << level;
		if (mode == VIP_GIFT_FREE)
			vipfreeFlag |= bit;
		else
			vippointFlag |= bit;
		RefreshDeposit();
	}

	/// <summary>已達的 VIP 等級中還有未領的免費禮包</summary>
	public bool CheckVIPFreeBag()
	{
		byte vip = Singleton<Role>.Inst.roleData.vip;
		// Walks levels 1 up to the player's VIP level and skips levels with no vipData entry.
		// Level 0 is never checked, so a player at VIP 0 always gets false.
		for (int level = 1; level <= vip; level++)
		{
			if (Singleton<Data>.Inst.vipData.ContainsKey((ushort)level) && !Function.GetFlag(vipfreeFlag, level + 1))
				return true;
		}
		return false;
	}

	/// <summary>結果 byte(1 成功), 俠客ID ushort, 裝備位置 byte(1起), 寶石位置 byte(1起), 寶石ID ushort</summary>
	private void RecGem(Packet iPacket)
	{
		byte result = iPacket.Get<byte>();
		if (result != 1)
		{
			D.Log("gem failed " + result);
			return;
		}
		ushort npcId = iPacket.Get<ushort>();
		byte equipSlot = iPacket.Get<byte>();
		byte gemSlot = iPacket.Get<byte>();
		ushort gemId = iPacket.Get<ushort>();
		// Slots arrive one-based and are passed on zero-based. For example, equipment slot 1 and
		// gem slot 2 become 0 and 1.
		Singleton<Warrior>.Inst.SetWarriorGem(Singleton<Warrior>.Inst.GetWarriorIndex(npcId), equipSlot - 1, gemSlot - 1, gemId);
		UIEquipGem ui = UIs.GetUI<UIEquipGem>();
		if (ui != null && ui.isVisible)
			ui.UpdateEquipList(npcId);
	}

	public void Protocol_RecEquipGem(Packet iPacket)
	{
		RecGem(iPacket);
	}

	public void Protocol_RecOffGem(Packet iPacket)
	{
		RecGem(iPacket);
	}

	/// <summary>結果 byte(1 成功), 俠客ID ushort, 裝備位置 byte(1起), WarriorBagData</summary>
	public void Protocol_MoveToCashPlace(Packet iPacket)
	{
		byte result = iPacket.Get<byte>();
		if (result != 1)
		{
			D.Log("move to cash place failed " + result);
			return;
		}
		ushort npcId = iPacket.Get<ushort>();
		byte slot = iPacket.Get<byte>();
		WarriorBagData data = iPacket.Get<WarriorBagData>();
		// The equipment slot is converted from one-based to zero-based before the bag data is
		// stored.
		Singleton<Warrior>.Inst.SetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(npcId), slot - 1, data);
	}

	/// <summary>對俠客使用道具: 結果 byte(1 成功), 俠客ID ushort, WarriorSaveData</summary>
	public void Protocol_RecUseItem(Packet iPacket)
	{
		byte result = iPacket.Get<byte>();
		if (result != 1)
		{
			D.Log("use item failed " + result);
			return;
		}
		ushort npcId = iPacket.Get<ushort>();
		WarriorSaveData data = iPacket.Get<WarriorSaveData>();
		// Replaces the hero's whole saved data with the record from the reply.
		Singleton<Warrior>.Inst.SetWarriorData(Singleton<Warrior>.Inst.GetWarriorIndex(npcId), data);
	}
}
