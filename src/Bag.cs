/*
 * Holds the player's bag as a flat list of slots, each keyed by bag index plus slot index. Every
 * slot packet ends in AddBagItem, which inserts, replaces or clears a slot. Queries sum stacks,
 * filter by the item kind read from the item table, and search stage drops and open mall rows for
 * an item's sources. Shard counts sit in their own dictionary: the init packet replaces it whole
 * and the modify packet sets one id. Send methods write fixed field orders to the server; the
 * matching receive handlers read a result byte, then any rewards, and refresh whichever merge
 * panels are open.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 角色背包: 各格物品(背包索引 + 格子索引), 容量, 以及奪寶碎片(不佔背包格).
/// 協定: 5-50 新增 / 5-51 修改一格(背包索引, 格子索引, ItemSaveData; 數量0表示清空),
/// 5-60 賣出, 5-72 碎片數量, 5-101/5-102/5-105 使用道具, 6-60 裝備升級, 6-61 碎片合成
/// </summary>
public class Bag : Singleton<Bag>
{
	/// <summary>背包已滿時從哪裡要求擴充</summary>
	public enum EExpandBagType : byte
	{
		ByStageInfo,
		ByBag,
	}

	/// <summary>陳列順序</summary>
	public List<MyBagItem> bags = new List<MyBagItem>();

	/// <summary>
	/// IsBagFull compares the slot count with bagLimit, so after Reset (limit 0) even an empty bag
	/// counts as full; bagLimitMax caps expansion purchases.
	/// </summary>
	public ushort bagLimit = 0;
	public ushort bagLimitMax = 0;

	/// <summary>
	/// Shard id to count; GetIndianaShardCount returns the count cast to byte.
	/// </summary>
	private Dictionary<ushort, int> m_IndianaShards = new Dictionary<ushort, int>();

	public void Reset()
	{
		bags.Clear();
		m_IndianaShards.Clear();
		bagLimit = 0;
		bagLimitMax = 0;
	}

	/// <summary>
	/// Null when the item table has no row for this id.
	/// </summary>
	private static ItemData GetData(ushort iItemId)
	{
		ItemData data;
		Singleton<Data>.Inst.itemData.TryGetValue(iItemId, out data);
		return data;
	}

	#region 背包格
	/// <summary>
	/// Keeps one entry per (bag, slot) pair. A null item, item id 0 or stack 0 clears the slot. An
	/// existing slot keeps its list position, and a new slot is appended, so display order follows
	/// arrival until SortBag runs.
	/// </summary>
	public void AddBagItem(byte iBagIndex, byte iItemIndex, ItemSaveData iItem)
	{
		int index = bags.FindIndex(item => item.bagIndex == iBagIndex && item.itemIndex == iItemIndex);
		if (iItem == null || iItem.itemId == 0 || iItem.stackCount == 0)
		{
			if (index >= 0)
				bags.RemoveAt(index);
			return;
		}
		if (index >= 0)
		{
			bags[index].item = iItem;
			return;
		}
		MyBagItem bagItem = new MyBagItem();
		bagItem.bagIndex = iBagIndex;
		bagItem.itemIndex = iItemIndex;
		bagItem.item = iItem;
		bags.Add(bagItem);
	}

	/// <summary>
	/// Field order is bag index byte, slot index byte, then ItemSaveData; reading out of order
	/// would shift every field.
	/// </summary>
	public void Protocol_AddBagItem(Packet iPacket)
	{
		byte bagIndex = iPacket.Get<byte>();
		byte itemIndex = iPacket.Get<byte>();
		AddBagItem(bagIndex, itemIndex, iPacket.Get<ItemSaveData>(new ItemSaveData()));
	}

	/// <summary>
	/// A modify packet uses the add layout because AddBagItem already covers insert, replace and
	/// clear.
	/// </summary>
	public void Protocol_ModifyBagItem(Packet iPacket)
	{
		Protocol_AddBagItem(iPacket);
	}

	/// <summary>依道具排序, 同道具依格子</summary>
	public void SortBag()
	{
		// Compares the table Order first, then item id, bag index and slot index, so no two slots
		// compare equal. Example: item 7 in bag 0 slots 3 and 1 sorts slot 1 first.
		bags.Sort(delegate (MyBagItem a, MyBagItem b)
		{
			int order = GetData(a.item.itemId).Order().CompareTo(GetData(b.item.itemId).Order());
			if (order != 0)
				return order;
			if (a.item.itemId != b.item.itemId)
				return a.item.itemId.CompareTo(b.item.itemId);
			if (a.bagIndex != b.bagIndex)
				return a.bagIndex.CompareTo(b.bagIndex);
			return a.itemIndex.CompareTo(b.itemIndex);
		});
	}

	/// <summary>寶石排序: 品質高的在前, 同品質依ID</summary>
	public int SortHero(MyBagItem a, MyBagItem b)
	{
		// b is compared with a, so a higher color sorts first.
		int color = GetData(b.item.itemId).color.CompareTo(GetData(a.item.itemId).color);
		return color != 0 ? color : a.item.itemId.CompareTo(b.item.itemId);
	}
	#endregion

	#region 查詢
	public int GetItemCount(ushort iItemId)
	{
		// Sums across all slots, so stacks of 20 and 5 of one item give 25.
		int count = 0;
		for (int i = 0; i < bags.Count; i++)
		{
			if (bags[i].item.itemId == iItemId)
				count += bags[i].item.stackCount;
		}
		return count;
	}

	public bool IsBagHasItem(ushort iItemId)
	{
		return GetItemCount(iItemId) > 0;
	}

	public bool IsBagFull()
	{
		// Counts occupied slots, not items.
		return bags.Count >= bagLimit;
	}

	/// <summary>數量已達堆疊上限</summary>
	public bool IsItemStackOver(ushort iItemId)
	{
		ItemData data;
		if (!Singleton<Data>.Inst.itemData.TryGetValue(iItemId, out data))
			return false;
		// The stack limit is compared with the total over all slots; an id missing from the table
		// is never over.
		return GetItemCount(iItemId) >= data.stackLimit;
	}

	public List<MyBagItem> GetKindAllItem(EItem iKind)
	{
		return bags.FindAll(item => GetData(item.item.itemId).kind == iKind);
	}

	public List<MyBagItem> GetBagTabItem(EBagTab iTab)
	{
		return bags.FindAll(delegate (MyBagItem item)
		{
			EItem kind = GetData(item.item.itemId).kind;
			switch (iTab)
			{
				case EBagTab.LuckyBag: return kind.IsLuckyBag();
				case EBagTab.Equip: return kind.IsEquip();
				case EBagTab.Hero: return kind == EItem.Hero || kind == EItem.HeroOrder || kind.IsHeroOrderScrap() || kind.IsScrap();
				// Takes every kind that the LuckyBag, Equip and Hero tabs leave out.
				case EBagTab.Enhance: return !kind.IsLuckyBag() && !kind.IsEquip() && kind != EItem.Hero && kind != EItem.HeroOrder && !kind.IsHeroOrderScrap() && !kind.IsScrap();
				default: return true;
			}
		});
	}

	/// <summary>永久增加屬性的丹藥(Consts.Item_RedID)</summary>
	public List<MyBagItem> GetPermanent()
	{
		return bags.FindAll(item => Array.IndexOf(Consts.Item_RedID, item.item.itemId) >= 0);
	}

	/// <summary>只能賣錢的道具</summary>
	public List<MyBagItem> GetAllGarbageItem()
	{
		return GetKindAllItem(EItem.SellMoney);
	}

	public bool IsBagHasGarbage()
	{
		return GetAllGarbageItem().Count > 0;
	}

	/// <summary>道具的取得來源: 掉落的關卡, 販售的商店</summary>
	public List<DetailItemData> GetItemWhereGet(ushort iItemId)
	{
		List<DetailItemData> result = new List<DetailItemData>();
		// The break adds each stage at most once, even when it drops the item several times.
		foreach (StageData stage in Singleton<Data>.Inst.stageData.Values)
		{
			if (stage.m_ArrayTresureInfo == null)
				continue;
			for (int i = 0; i < stage.m_ArrayTresureInfo.Length; i++)
			{
				if (stage.m_ArrayTresureInfo[i].m_ID == iItemId)
				{
					DetailItemData detail = new DetailItemData();
					detail.m_StageData = stage;
					result.Add(detail);
					break;
				}
			}
		}
		foreach (MallData mall in Singleton<Data>.Inst.mallData.Values)
		{
			// Only mall rows for this item with open equal to 1 count, and Exists keeps a single
			// entry per mall type.
			if (mall.itemId != iItemId || mall.open != 1)
				continue;
			EMallType type = (EMallType)mall.storeTypeStr;
			if (result.Exists(item => item.m_IsFromMall && item.m_MallType == type))
				continue;
			DetailItemData detail = new DetailItemData();
			detail.m_IsFromMall = true;
			detail.m_MallType = type;
			result.Add(detail);
		}
		return result;
	}

	/// <summary>背包已滿: 從背包要求時直接購買擴充, 其他地方開啟背包</summary>
	public void ShowCheckBagFull(EExpandBagType iType)
	{
		// iType travels to the callback as iParam.
		UIs.OpenUI<UICheckBox>(Text.Get(586), string.Empty, Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(CheckBagFullCallback), iType);
	}

	private void CheckBagFullCallback(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
	{
		// The dialog closes whatever the answer.
		UIs.CloseUI<UICheckBox>();
		if (iResult != UICheckBox.ECheckResult.True)
			return;
		// When the request came from stage info, the bag opens instead of a purchase starting.
		if ((EExpandBagType)iParam == EExpandBagType.ByStageInfo)
		{
			UIs.OpenUI<UIBag>();
			return;
		}
		UISellData sellData;
		// Nothing is bought once the limit reaches the maximum or when no price row exists.
		if (bagLimit >= bagLimitMax || !Singleton<Data>.Inst.uiSellData.TryGetValue(EUISell.BuyBagSpace, out sellData))
			return;
		// Buys one unit at the table price only after the price check passes.
		if (Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, (uint)sellData.price, true))
			Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuyBagSpace, 1, (uint)sellData.price, null);
	}
	#endregion

	#region 奪寶碎片
	/// <summary>筆數 ushort, 每筆 碎片ID ushort + 數量 ushort</summary>
	public void Init_IndianaShardData(Packet iPacket)
	{
		m_IndianaShards.Clear();
		// Clearing first means ids absent from this packet read back as 0.
		ushort count = iPacket.Get<ushort>();
		for (int i = 0; i < count; i++)
		{
			ushort id = iPacket.Get<ushort>();
			m_IndianaShards[id] = iPacket.Get<ushort>();
		}
	}

	/// <summary>碎片ID ushort + 新數量 ushort</summary>
	public void Modify_IndianaShardData(Packet iPacket)
	{
		ushort id = iPacket.Get<ushort>();
		// Overwrites the count rather than adding to it.
		m_IndianaShards[id] = iPacket.Get<ushort>();
	}

	public byte GetIndianaShardCount(ushort iShardId)
	{
		int count;
		return (byte)(m_IndianaShards.TryGetValue(iShardId, out count) ? count : 0);
	}
	#endregion

	#region 使用、賣出、合成
	public void SendUseBagItem(ushort iItemId, ushort iCount = 1, ushort iWarriorId = 0)
	{
		Packet packet = new Packet();
		// Layout is item id, count, warrior id, all ushort.
		packet.Add(iItemId);
		packet.Add(iCount);
		packet.Add(iWarriorId);
		ClientSocket.Send(5, 102, packet);
	}

	public void SendSellJunk()
	{
		List<MyBagItem> junk = GetAllGarbageItem();
		Packet packet = new Packet();
		// A byte count, then a bag index and slot index per junk slot.
		packet.Add((byte)junk.Count);
		for (int i = 0; i < junk.Count; i++)
		{
			packet.Add(junk[i].bagIndex);
			packet.Add(junk[i].itemIndex);
		}
		ClientSocket.Send(5, 60, packet);
	}

	public void SendMergeScrap(ushort iItemId, int iCount)
	{
		Packet packet = new Packet();
		packet.Add(iItemId);
		// The count goes out as a ushort.
		packet.Add((ushort)iCount);
		ClientSocket.Send(6, 61, packet);
	}

	public void SendUpgradeEquip(ushort iWarriorId, byte iEquipKind)
	{
		Packet packet = new Packet();
		packet.Add(iWarriorId);
		packet.Add(iEquipKind);
		ClientSocket.Send(6, 60, packet);
	}

	/// <summary>結果 byte(1 成功), 得到的獎勵數 byte + RewardData</summary>
	private static bool RecReward(Packet iPacket)
	{
		// On any result but 1, nothing after the result byte is read.
		byte result = iPacket.Get<byte>();
		if (result != 1)
		{
			D.Log("use item failed " + result);
			return false;
		}
		byte count = iPacket.Get<byte>();
		RewardData[] rewards = new RewardData[count];
		// Each RewardData reads its own fields from the packet through the ref.
		for (int i = 0; i < count; i++)
			rewards[i] = new RewardData(ref iPacket);
		if (count > 0)
			UIs.OpenUI<UIObtain>(rewards, UIObtain.EIntent.GetReward);
		return true;
	}

	/// <summary>俠客裝備頁開著的合成/升級框</summary>
	private static UIMergeInfo GetOpenMergeInfo()
	{
		UIRoleMoreInfo info = UIs.GetUI<UIRoleMoreInfo>();
		// Null unless the role info screen is open with its merge panel active in the hierarchy.
		if (info == null || info.m_UIEquipmentInfo == null || !info.m_UIEquipmentInfo.m_MergeInfo.gameObject.activeInHierarchy)
			return null;
		return info.m_UIEquipmentInfo.m_MergeInfo;
	}

	public void RecUseBagItem(Packet iPacket)
	{
		RecReward(iPacket);
	}

	public void RecUseLuckyBagItem(Packet iPacket)
	{
		RecReward(iPacket);
	}

	public void RecUsePassiveItem(Packet iPacket)
	{
		RecReward(iPacket);
	}

	/// <summary>成功時開著的合成畫面重算數量並播合成特效</summary>
	public void RecMergeScrap(Packet iPacket)
	{
		// On failure no open panel is refreshed.
		if (!RecReward(iPacket))
			return;
		if (UIs.Visible<UIBagMergeInfo>())
			UIs.GetUI<UIBagMergeInfo>().RecActionUpdate();
		UIMergeInfo merge = GetOpenMergeInfo();
		if (merge != null)
			merge.RecMergeMaterialAction();
	}

	/// <summary>結果 byte(1 成功); 身上裝備由 8-x 的俠客包包更新, 升級框關閉</summary>
	public void RecUpgradeEquip(Packet iPacket)
	{
		byte result = iPacket.Get<byte>();
		if (result != 1)
		{
			D.Log("upgrade equip failed " + result);
			return;
		}
		UIMergeInfo merge = GetOpenMergeInfo();
		if (merge != null)
			merge.RecUpgradeEquipAction();
	}

	/// <summary>結果 byte(1 成功); 格子與金錢由 5-51 及角色資料更新</summary>
	public void Protocol_RecSellItem(Packet iPacket)
	{
		// Only a failure is acted on, by logging it.
		byte result = iPacket.Get<byte>();
		if (result != 1)
			D.Log("sell item failed " + result);
	}
	#endregion
}
