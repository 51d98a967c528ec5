/*
 * Keeps the client-side state of the in-game shops and of per-feature "UI sell" consumptions,
 * fills it from server packets, and sends purchase and query requests. CollectShop builds the
 * gold, cash and society lists from the static mall table. The secret, PVP, world boss and
 * expedition lists are rebuilt by their Protocol_Rec handlers, and each handler stores its refresh
 * time as server time plus a seconds offset read from the packet. A UI consumption goes out
 * through Send_UIConsume and returns in Protocol_RecUIConsumer, which re-queries that consumer so
 * that Protocol_RecUIQuery can overwrite its price, count and cooldown in uiConsumer.
 * GetUISellPrice returns 0 until a server reply has stored the consumer in uiConsumer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;


public class Mall : Singleton<Mall>
{
	public const int max_FreeCount = 5;
	public List<MallData> m_GoldStore;
	public List<MallData> m_CashStore;
	public List<MallData> m_SecretStore;
	public List<MallData> m_SocietyStore;
	public List<MallData> m_PVPStore;
	public List<MallData> m_BattleAchievementStore;
	public List<MallData> m_Expedition;
	/// <summary>
	/// Mall ids in the order the server sent them. SetSecretStoreList reads the first N entries by
	/// index, so the list must hold at least that many ids.
	/// </summary>
	public List<ushort> m_SecretMallIDOrder;
	/// <summary>
	/// SetExpeditionStoreList reads indices 0 to 7 directly, so this list needs at least eight ids.
	/// </summary>
	public List<ushort> m_ExpeditionMallIDOrder;
	public byte ExpeditionRecord;
	/// <summary>
	/// Each refresh time stays the default DateTime until its packet arrives. It is then set to
	/// server time plus the seconds the packet carries.
	/// </summary>
	public System.DateTime nextRefreshTime = new System.DateTime();
	public System.DateTime nextPVPRefreshTime = new System.DateTime();
	public System.DateTime nextWorldMallRefreshTime = new System.DateTime();
	public System.DateTime nextExpeditionRefreshTime = new System.DateTime();
	/// <summary>
	/// Set by Protocol_RecBuyRecord type 1 and by the full snapshot in Protocol_RecBuyRecords.
	/// </summary>
	public byte blackRecord;
	/// <summary>
	/// Both record arrays are replaced as a whole by the arrays read from the packet; they are not
	/// merged.
	/// </summary>
	public byte[] buyRecords;
	public byte[] vipBuyRecords;
	public List<PVPItemData> m_PVPItemData;
	public List<WorldMallItemData> m_WorldMallBuyData;
	public List<ExpeditionItemData> m_ExpeditionBuyData;
	public byte[] m_GashaponAccumulation = new byte[3];
	/// <summary>
	/// One slot per gashapon box kind, indexed by (int)kind - 1 for kinds strictly between None and
	/// Max. A slot whose Price is 0 counts as having no adjunct offer.
	/// </summary>
	private GashaponAdjunctInfo[] m_GashaponAdjunctData = new GashaponAdjunctInfo[3];


	/// <summary>
	/// Called with the success flag and consumer id after a consume reply, or with false when the
	/// player declines a check box.
	/// </summary>
	public delegate void UIConsumerCallback(bool success, EUISell id);
	/// <summary>
	/// Set by Send_UIConsume before any price or balance check, so the check-box handlers can
	/// report which consumer failed.
	/// </summary>
	public EUISell lastConsumerId;

	/// <summary>
	/// Protocol_RecUIQuery calls uiQueryCallBack only while this is true, and resets it to false
	/// when it does.
	/// </summary>
	public bool isUIConsumer = false;
	public Mall.UIConsumerCallback uiConsumerCallback;

	public delegate void UIQueryCallback(bool success, EUISell[] id);
	public UIQueryCallback uiQueryCallBack;

	/// <summary>
	/// Server state for one consumer: the kind value, the next price, the cooldown end as an
	/// absolute server time, and a count. GetUISellPrice treats the count as the number of uses
	/// already made.
	/// </summary>
	public class UIConsumerData
	{
		public EUISell consumerId;
		public ushort kind;
		public int nextPrice;
		public System.DateTime coolDownTime = new System.DateTime();
		public byte count;
	}

	/// <summary>
	/// Keyed by consumer id. SetUIConsumerTimes creates or updates the entries.
	/// </summary>
	public Dictionary<EUISell, UIConsumerData> uiConsumer = new Dictionary<EUISell, UIConsumerData>();

	/// <summary>
	/// Each Protocol_RecWarriorToWarriorCoin packet appends one entry here.
	/// </summary>
	public List<warriorToCoin> warriorCoinList = new List<warriorToCoin>();

	public struct warriorToCoin
	{
		public ushort warriorId;
		public ushort power;
	}

	public System.DateTime leaveTime = new System.DateTime();

	public struct OneMallItem
	{
		public ushort storeId;
		public byte haved;
	}

	/// <summary>
	/// Keyed by storeId. A repeated id overwrites the earlier entry, so each id keeps its latest
	/// haved value.
	/// </summary>
	public Dictionary<ushort, OneMallItem> oneMallItems = new Dictionary<ushort, OneMallItem>();

	bool m_IsAlreadyAskAllInfo = false;

	public bool isQueryBlack = false;
	public byte BlackIsOpen = 0;
	public bool black_RedDot = false;

	protected override void Init()
	{
		// Every list is created before CollectShop runs, because CollectShop clears and fills
		// three of them. The remaining lists stay empty until their packets arrive.
		m_GoldStore = new List<MallData>();
		m_CashStore = new List<MallData>();
		m_SecretStore = new List<MallData>();
		m_SocietyStore = new List<MallData>();
		m_SecretMallIDOrder = new List<ushort>();
		m_ExpeditionMallIDOrder = new List<ushort>();
		m_PVPStore = new List<MallData>();
		m_PVPItemData = new List<PVPItemData>();
		m_BattleAchievementStore = new List<MallData>();
		m_WorldMallBuyData = new List<WorldMallItemData>();
		m_Expedition = new List<MallData>();
		m_ExpeditionBuyData = new List<ExpeditionItemData>();
		CollectShop();
	}

	public void SendRefreshSecretShop(bool iClearFlag = false)
	{
		// Sends the refresh request with a single flag byte: 1 when iClearFlag is set, otherwise
		// 0.
		byte flag = 0;
		if (iClearFlag)
		{
			flag = 1;
        }

        Packet packet = new Packet();
        packet.Add(flag);
        ClientSocket.Send(5, 82, packet, true, true);
    }

	/// <summary>
	/// 整理商店中的商品(Client端顯示商店的商品用)
	/// </summary>
	public void CollectShop()
	{
		// Only these three lists are rebuilt here. The secret, PVP, world boss and expedition
		// lists are filled by their packet handlers.
		m_GoldStore.Clear();
		m_CashStore.Clear();
		m_SocietyStore.Clear();

		// The sale window of every item is checked against server time moved back five hours.
		System.DateTime now = Singleton<Role>.Inst.serverDateTime.AddHours(-5);

		foreach (KeyValuePair<ushort, MallData> pair in Singleton<Data>.Inst.mallData)
		{
			if (MallUtil.IsInSell(pair.Value, now) == false)
				continue;

			// A storeTypeStr of 1, 2 or 4 picks the cash, gold or society list. Any other value
			// leaves the item out of all three.
			switch (pair.Value.storeTypeStr)
			{
				case 1:
					m_CashStore.Add(pair.Value);
					break;

				case 2:
					m_GoldStore.Add(pair.Value);
					break;

				case 4:
					m_SocietyStore.Add(pair.Value);
					break;
			}
		}

		//將商店中的商品依Data的值sortOrder排序
		m_GoldStore.Sort((x, y) =>
		{
			return x.sortOrder.CompareTo(y.sortOrder);
		});

		m_CashStore.Sort((x, y) =>
		{
			return x.sortOrder.CompareTo(y.sortOrder);
		});

		m_SocietyStore.Sort((x, y) =>
		{
			return x.sortOrder.CompareTo(y.sortOrder);
		});

		// After rebuilding the lists, requests the secret shop with flag 0, sends two requests
		// that carry no payload, and then refreshes the mall UI if it is open.
		SendRefreshSecretShop(false);
        ClientSocket.Send(31, 5, true, true);
        ClientSocket.Send(33, 6, true, true);

        if (UIs.Visible<UIMall>())
			UIs.GetUI<UIMall>().UpdateGoods();
	}

	/// <summary>
	/// 取得商店分頁商品數裡最多的a
	/// </summary>
	/// <returns></returns>
	public int GetMaxStoreItemNum()
	{
		// Returns the largest of the gold, cash, society, PVP, world boss and expedition counts,
		// never less than eight; the secret store is not counted. For example, with gold 3, cash 5
		// and PVP 12 the result is 12, and with every list under 8 it is 8.
		int result = 0;
		if (m_GoldStore.Count > result)
			result = m_GoldStore.Count;

		if (m_CashStore.Count > result)
			result = m_CashStore.Count;

		if (8 > result)
			result = 8;

		if (m_SocietyStore.Count > result)
			result = m_SocietyStore.Count;

		if (m_PVPStore.Count > result)
			result = m_PVPStore.Count;

		if (m_BattleAchievementStore.Count > result)
			result = m_BattleAchievementStore.Count;

		if(m_Expedition.Count > result)
			result = m_Expedition.Count;

		return result;
	}
	/// <summary>
	/// 依據VIP等級，產生出秘密商店的商品
	/// </summary>
	public void SetSecretStoreList()
	{
		// The slot count is six plus the secretShopExtraItem of the player's current VIP level,
		// when vipData has that level. For example, an extra of 2 reads the first eight ids.
		int storeMaxCount = 6;
		if (Singleton<Data>.Inst.vipData.ContainsKey((ushort)Singleton<Role>.Inst.roleData.vip))
            storeMaxCount += Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].secretShopExtraItem;

		m_SecretStore.Clear();
		for (int i = 0; i < storeMaxCount; i++)
		{
            // Ids missing from mallData are skipped, so the list can end up shorter than
            // storeMaxCount. Fewer ids than storeMaxCount in m_SecretMallIDOrder makes the indexer
            // throw.
            if(Singleton<Data>.Inst.mallData.ContainsKey(m_SecretMallIDOrder[i]))
                m_SecretStore.Add(Singleton<Data>.Inst.mallData[m_SecretMallIDOrder[i]]);
        }
	}

	/// <summary>
	/// 秘密商店
	/// </summary>
	public void Protocol_RecBlackGoods(Packet packet)
	{
		// Packet layout: a BlackGoods record followed by an int of seconds until the next refresh.
		// The reads must stay in this order.
		m_SecretMallIDOrder.Clear();
		BlackGoods blackGoods = packet.Get<BlackGoods>(new BlackGoods());
		for (int i = 0; i < blackGoods.items.Length; i++)
		{
			m_SecretMallIDOrder.Add(blackGoods.items[i]);
		}

		SetSecretStoreList();
		
		int nextRefreshTimeOnSec = packet.Get<int>(default(int));
		nextRefreshTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(nextRefreshTimeOnSec);

		// If the mall is visible, its secret tab is refreshed and any open buy frame is closed.
		if (UIs.Visible<UIMall>())
		{
			UIs.GetUI<UIMall>().RecUpdateSecretShop();

			if (UIs.Visible<UIBuyFrame>())
				UIs.CloseUI<UIBuyFrame>();
		}
	}

	public void Protocol_RecPVPGoods(Packet packet)
	{
		m_PVPStore.Clear();
		m_PVPItemData.Clear();
		PVPItemData tmpData;
        // Packet layout: a count byte, that many PVPItemData records, then an int of seconds until
        // the next refresh.
        byte count = packet.Get<byte>(default(byte));
		for (int i = 0; i < count; i++)
		{
			tmpData = packet.Get<PVPItemData>(default(PVPItemData));

			// m_PVPItemData keeps every record, but m_PVPStore gets only ids found in mallData and
			// is sorted afterwards. Positions in the two lists therefore need not match.
			if (Singleton<Data>.Inst.mallData.ContainsKey(tmpData.id))
				m_PVPStore.Add(Singleton<Data>.Inst.mallData[tmpData.id]);
            m_PVPItemData.Add(tmpData);
		}

		//將商店中的商品依Data的值sortOrder排序
		m_PVPStore.Sort((x, y) =>
		{
			return x.sortOrder.CompareTo(y.sortOrder);
		});

		int nextRefreshTimeOnSec = packet.Get<int>(default(int));
		nextPVPRefreshTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(nextRefreshTimeOnSec);

		if (UIs.Visible<UIMall>())
		{
			UIs.GetUI<UIMall>().RecUpdatePVPShop();
		}
	}

	public void Protocol_ReceiveWorldBossGoods(Packet iPacket)
	{
		D.LogWarning("Protocol_ReceiveWorldBossGoods");

		m_BattleAchievementStore.Clear();
		m_WorldMallBuyData.Clear();
		byte countMax = iPacket.Get<byte>(default(byte));

		// A record whose SellItemID is missing from mallData is dropped from both lists. Only
		// m_BattleAchievementStore is sorted below, so positions in the two lists can differ after
		// the sort.
		for (int i = 0; i < countMax; i++)
		{
			WorldMallItemData tmpData = iPacket.Get<WorldMallItemData>(default(WorldMallItemData));
			if (Singleton<Data>.Inst.mallData.ContainsKey(tmpData.SellItemID))
			{
				m_BattleAchievementStore.Add(Singleton<Data>.Inst.mallData[tmpData.SellItemID]);
				m_WorldMallBuyData.Add(tmpData);
			}
		}
		// The refresh offset is read as a uint in this packet, where the other shop packets use an
		// int.
		uint leaveTimeSec = iPacket.Get<uint>(default(uint));

		//將商店中的商品依Data的值sortOrder排序
		m_BattleAchievementStore.Sort((x, y) =>
		{
			return x.sortOrder.CompareTo(y.sortOrder);
		});

		nextWorldMallRefreshTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(leaveTimeSec);
		if (UIs.Visible<UIMall>())
			UIs.GetUI<UIMall>().RecUpdateWorldBossShop();
	}


	/// <summary>
	/// 產生探勘商店的商品
	/// </summary>
	public void SetExpeditionStoreList()
	{
		m_Expedition.Clear();
		// The result always has exactly eight entries. An id missing from mallData gets a new
		// empty MallData, which keeps every position aligned with m_ExpeditionMallIDOrder.
		for (int i = 0; i < 8; i++)
		{
			if (Singleton<Data>.Inst.mallData.ContainsKey(m_ExpeditionMallIDOrder[i]))
				m_Expedition.Add(Singleton<Data>.Inst.mallData[m_ExpeditionMallIDOrder[i]]);
			else
				m_Expedition.Add(new MallData());
		}
	}

	/// <summary>
	/// 探勘商店
	/// </summary>
	public void Protocol_ReceiveIExpeditionGoods(Packet packet)
	{
		// Uses the same layout as the secret shop: the record array first, then an int of seconds
		// until the refresh.
		m_ExpeditionMallIDOrder.Clear();
		ExpeditionRecords record = packet.Get<ExpeditionRecords>(new ExpeditionRecords());
		for (int i = 0; i < record.items.Length; i++)
		{
			m_ExpeditionMallIDOrder.Add(record.items[i]);
		}

		SetExpeditionStoreList();
		

		int nextRefreshTimeOnSec = packet.Get<int>(default(int));
		nextExpeditionRefreshTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(nextRefreshTimeOnSec);

		if (UIs.Visible<UIMall>())
		{
			UIs.GetUI<UIMall>().RecUpdateIExpeditionShop();

			if (UIs.Visible<UIBuyFrame>())
				UIs.CloseUI<UIBuyFrame>();
		}
	}

	/// <summary>
	/// 購買商品
	/// </summary>
	public void Send_BuyItem(int storeId, int num, int kind, uint totalmoney, int iIndex = 0)
	{
		// storeId is narrowed to ushort, and num, kind and iIndex to byte, so larger values wrap.
		// For example, num 300 is sent as 44.
		Packet packet = new Packet();
		packet.Add((ushort)storeId);
		packet.Add((byte)num);
		packet.Add((byte)kind);
		packet.Add(totalmoney);
		packet.Add((byte)iIndex);
		ClientSocket.Send(5, 80, packet, true, true);
	}

	public void Protocol_RecBuyItem(Packet packet)
	{
		// The reply starts with a result byte. On success it continues with a kind byte and the
		// new balance as a uint; the fields after that depend on kind.
		byte result = packet.Get<byte>(default(byte));

		switch (result)
		{
			case 1: //成功
				uint kind = packet.Get<byte>(default(byte));
				uint changeMoney = packet.Get<uint>(default(uint));
				switch (kind)
				{
					case 1: //折扣幣
						// Kind 1 also carries the handsel balance, a store id, a count and a total
						// price. The count guard prevents division by zero, and the per-unit price
						// uses integer division, so 100 for 3 reports 33.
						Singleton<Role>.Inst.roleData.DepositCash = changeMoney;
						Singleton<Role>.Inst.roleData.HandselCash = packet.Get<uint>(default(uint));
						ushort storeId = packet.Get<ushort>(default(ushort));
						ushort count = packet.Get<ushort>(default(ushort));
						uint price = packet.Get<uint>(default(uint));
						if (count > 0)
						{
							TalkingData.PurchaseStore(storeId, count, price / count);
						}

						break;
					case 2: //金幣
						Singleton<Role>.Inst.roleData.money = changeMoney;
						break;
					case 3: //聲望幣
						Singleton<Role>.Inst.roleData.prestige = changeMoney;
						// Kind 3 carries an item id and a count. Kinds 2 and 6 carry nothing more.
						// Any other kind updates no balance but still shows the success message.
						ushort buyID = packet.Get<ushort>(default(ushort));
						ushort num = packet.Get<ushort>(default(ushort));
						D.Log("ItemID = " + buyID);
						D.Log("ItemCount = " + num);
						if (buyID == 33065)
						{
							Singleton<Chat>.Inst.Chat_GuildMsg(string.Format(Text.Get(510177), Singleton<Role>.Inst.appearanceData.name));
						}
						break;
					case 6:
						Singleton<Role>.Inst.roleData.m_TaiChi = changeMoney;
						D.Log("太極幣剩餘:" + changeMoney);
						break;
				}

				// On every success, a visible welfare UI refreshes its discount state before the
				// center message appears.
				UIWelfare welfare = UIs.GetUI<UIWelfare>();
				if (welfare != null && welfare.isVisible)
				{
					welfare.DiscountSoldOut();
				}

				UIs.AddCenterMessage(Text.Get(621078));
				break;
			case 2: //金額不足
				UIs.AddCenterMessage(Text.Get(700120));
				break;
			case 3: //庫存不足
				UIs.AddCenterMessage(Text.Get(611214));
				break;
			case 4: //價格不符合
				D.Log("價格不符合");
				break;
			case 5:
				D.Log("幫會建築等級不足");
				break;
			default:
				D.Log("失敗 result = " + result);
				break;
		}
	}

	public void Protocol_RecBuyRecord(Packet packet)
	{
		// The type byte decides what the rest of the packet holds. An unknown type reads nothing
		// more, but the mall UI is still refreshed.
		byte type = packet.Get<byte>(default(byte));
		switch (type)
		{
			case 1:
				blackRecord = packet.Get<byte>(default(byte));
				break;
			case 2:
				BuyRecord tmp = packet.Get<BuyRecord>(new BuyRecord());
				buyRecords = tmp.items;
				UISociety ui = UIs.GetUI<UISociety>();
				if (ui != null && ui.isVisible)
				{
					ui.UpdateMallTabRedDot();
				}
				break;
			case 3:
				// Type 3 merges entries into oneMallItems. Unlike the full snapshot, a storeId of
				// 0 is stored here too.
				ushort count = packet.Get<ushort>(default(ushort));
				for (int i = 0; i < count; i++)
				{
					OneMallItem item = new OneMallItem();
					item.storeId = packet.Get<ushort>(default(ushort));
					item.haved = packet.Get<byte>(default(byte));
					if (oneMallItems.ContainsKey(item.storeId))
					{
						oneMallItems[item.storeId] = item;
					}
					else
					{
						oneMallItems.Add(item.storeId, item);
					}
					
				}
				break;
			case 4:
				VipBuyRecords vipBuyRecord = packet.Get<VipBuyRecords>(new VipBuyRecords());
				vipBuyRecords = vipBuyRecord.items;
				break;
			case 7:
				ExpeditionRecord = packet.Get<byte>(default(byte));
				break;

		}
		if (UIs.Visible<UIMall>())
		{
			UIs.GetUI<UIMall>().RecBuyRecordUpdate();
		}
	}

	public void Protocol_RecBuyRecords(Packet packet)
	{
		// Reads the full snapshot in a fixed order: black record byte, BuyRecord, a count of
		// one-mall entries with their pairs, VipBuyRecords, then the expedition byte.
		blackRecord = packet.Get<byte>(default(byte));
		BuyRecord record = packet.Get<BuyRecord>(new BuyRecord());
		buyRecords = record.items;
		ushort oneMallCount = packet.Get<ushort>(default (ushort));
		for(int i=0;i<oneMallCount;i ++)
		{
			OneMallItem item = new OneMallItem();
			item.storeId = packet.Get<ushort>(default(ushort));
			item.haved = packet.Get<byte>(default(byte));
			// Entries with storeId 0 are skipped. oneMallItems is not cleared first, so ids
			// missing from the snapshot keep their old values.
			if(item.storeId != 0)
			{
				if(oneMallItems.ContainsKey(item.storeId))
				{
					oneMallItems[item.storeId] = item;
				}
				else
				{
					oneMallItems.Add(item.storeId, item);
				}
			}
		}
		VipBuyRecords vipBuyRecord = packet.Get<VipBuyRecords>(new VipBuyRecords());
		vipBuyRecords = vipBuyRecord.items;
		ExpeditionRecord = packet.Get<byte>(default(byte));
		// After the snapshot, every entry in uiSellData is queried so that uiConsumer gets filled.
		Send_UISellInfoQuery();
    }

	public EGashaponKind GetGashaponKindByConsumerID(EUISell iConsumerID)
	{
		// Maps the single, ten-pull and adjunct ids of each box to that box's kind. Every other id
		// maps to None.
		if (iConsumerID == EUISell.GashaponVip ||
			iConsumerID == EUISell.GashaponVip10 ||
			iConsumerID == EUISell.GashaponVipAdjunct)
			return EGashaponKind.VipBox;
		else if (iConsumerID == EUISell.GashaponHero ||
				iConsumerID == EUISell.GashaponHero10 ||
				iConsumerID == EUISell.GashaponHeroAdjunct)
			return EGashaponKind.HeroBox;
		else if (iConsumerID == EUISell.GashaponTael ||
			iConsumerID == EUISell.GashaponTael10 ||
			iConsumerID == EUISell.GashaponTaelAdjunct)
			return EGashaponKind.TaelBox;

		return EGashaponKind.None;
	}

	public void UpdateGashaponAdjunctData(EUISell iConsumerID, ushort[] iItemID, ushort[] iItemNum, uint iPrice, byte iDiscount)
	{
		// Ten-pull ids are ignored, so only single and adjunct ids update a slot.
		if (iConsumerID == EUISell.GashaponVip10 ||
			iConsumerID == EUISell.GashaponHero10 ||
			iConsumerID == EUISell.GashaponTael10)
			return;

		EGashaponKind kind = GetGashaponKindByConsumerID(iConsumerID);
		if (kind == EGashaponKind.None || kind >= EGashaponKind.Max)
		{
			D.Log("Error!!! 更新抽卡探索獎項寶箱類型錯誤!!!");
			return;
		}

		// Exactly two item ids and two counts are required. Any other length logs an error and
		// leaves the slot unchanged.
		int maxCount = 2;
		if (iItemID.Length != maxCount || iItemNum.Length != maxCount)
		{
			D.Log("Error!!! 更新抽卡探索獎項物品數量錯誤!!!");
			return;
		}

		// Uses the same (int)kind - 1 index as GetGashaponAdjunctData and IsHasAdjunctItem. New
		// arrays are created and the values copied into them, so the caller's arrays are not kept.
		int index = (int)(kind - 1);
		m_GashaponAdjunctData[index].ItemID = new ushort[maxCount];
		m_GashaponAdjunctData[index].ItemNum = new ushort[maxCount];
		for (int i = 0; i < maxCount; i++)
		{
			m_GashaponAdjunctData[index].ItemID[i] = iItemID[i];
			m_GashaponAdjunctData[index].ItemNum[i] = iItemNum[i];
		}
		m_GashaponAdjunctData[index].Price = iPrice;
		m_GashaponAdjunctData[index].DisCount = (EGashaponAdjunctDiscount)iDiscount;
		m_GashaponAdjunctData[index].ConsumerID = iConsumerID;
	}

	public bool GetGashaponAdjunctData(EGashaponKind iBoxKind, out GashaponAdjunctInfo iAdjunct)
	{
		// The out value starts as a new GashaponAdjunctInfo, so a kind outside the range yields
		// that value and false. An in-range kind returns its slot even when Price is 0;
		// IsHasAdjunctItem tells whether an offer exists.
		iAdjunct = new GashaponAdjunctInfo();
		if (iBoxKind > EGashaponKind.None && iBoxKind < EGashaponKind.Max)
		{
			iAdjunct = m_GashaponAdjunctData[(int)iBoxKind - 1];
			return true;
		}

		return false;
	}

	public bool IsHasAdjunctItem(EGashaponKind iBoxKind)
	{
		if (iBoxKind > EGashaponKind.None && iBoxKind < EGashaponKind.Max)
			return m_GashaponAdjunctData[(int)iBoxKind - 1].Price != 0;

		return false;
	}

	public int GetAdjunctCount()
	{
		// Counts the slots with a nonzero Price, which gives a value from 0 to the array length of
		// 3.
		int count = 0;
		foreach (GashaponAdjunctInfo adjunct in m_GashaponAdjunctData)
		{
			if (adjunct.Price != 0)
				count += 1;
		}

		return count;
	}

	public void SetUIConsumerTimes(EUISell consumerId, ushort kind, int nextPrice, int betweemSec, byte count, bool replace = false)
	{
		// With replace set, all four fields are overwritten. Otherwise a zero argument means "keep
		// the old value", so price, count and cooldown cannot be reset to zero through this path.
		if (uiConsumer.ContainsKey(consumerId))
		{
			UIConsumerData data = uiConsumer[consumerId];
			if (replace)
			{
				data.kind = kind;
				data.nextPrice = nextPrice;
				// The cooldown is stored as an absolute server time: now plus betweemSec.
				data.coolDownTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(betweemSec);
				data.count = count;
			}
			else
			{
				if (kind != 0)
					data.kind = kind;
				if (nextPrice != 0)
					data.nextPrice = nextPrice;
				if (betweemSec != 0)
					data.coolDownTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(betweemSec);
				if (count != 0)
					data.count = count;
			}

			// The key is data.consumerId, which matches consumerId because entries are stored
			// under their own id.
			uiConsumer[data.consumerId] = data;
		}
		else
		{
			// A new entry takes every argument as given. A betweemSec of 0 gives a cooldown equal
			// to the current server time.
			UIConsumerData data = new UIConsumerData();
			data.consumerId = consumerId;
			data.kind = kind;
			data.nextPrice = nextPrice;
			data.coolDownTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(betweemSec);
			data.count = count;
			uiConsumer.Add(data.consumerId, data);
		}
	}

	public byte GetUIConsumerCount(EUISell uiConsumerId)
	{
		// When the id is unknown, these getters return a count of 0, a cooldown of the current
		// server time (so no wait) and a price of 0.
		return uiConsumer.ContainsKey(uiConsumerId) ? uiConsumer[uiConsumerId].count : (byte)0;
	}

	public System.DateTime GetUIConsumerTime(EUISell uiConsumerId)
	{
		return uiConsumer.ContainsKey(uiConsumerId) ? uiConsumer[uiConsumerId].coolDownTime : Singleton<Role>.Inst.serverDateTime;
	}

	public int GetUIConsumerNextPrice(EUISell uiConsumerId)
	{
		return uiConsumer.ContainsKey(uiConsumerId) ? uiConsumer[uiConsumerId].nextPrice : 0;
	}

	public void CheckResult_NoMoney(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		// True only closes the box. False also reports failure for lastConsumerId. Any other
		// result returns without closing the box.
		switch (result)
		{
			case UICheckBox.ECheckResult.True:
				break;
			case UICheckBox.ECheckResult.False:
				if (uiConsumerCallback != null)
					uiConsumerCallback(false, lastConsumerId);
				break;
			default:
				return;
		}

		UIs.CloseUI<UICheckBox>();
	}

	public void CheckResult_NoCash(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		// Handles results exactly like CheckResult_NoMoney.
		switch (result)
		{
			case UICheckBox.ECheckResult.True:
				break;
			case UICheckBox.ECheckResult.False:
				if (uiConsumerCallback != null)
					uiConsumerCallback(false, lastConsumerId);

                break;
            default:
				return;

		}

		UIs.CloseUI<UICheckBox>();
    }

    /// <summary>
    /// 伺服器檢查是否能進行消費 (成功或失敗都有callback)
    /// </summary>
	private void Send_UIQuery(EUISell[] consumerIds, UIQueryCallback callback = null, uint[] iParam = null)
	{
		// Clears isUIConsumer and replaces the pending query callback. The default null callback
		// therefore drops any earlier one.
		isUIConsumer = false;
		uiQueryCallBack = callback;
		Packet packet = new Packet();
		packet.Add((byte)consumerIds.Length);
		for (int i = 0; i < consumerIds.Length; i++)
		{
			// Each id is sent with a uint parameter: iParam[i] when iParam is given, otherwise 0.
			// A non-null iParam must be at least as long as consumerIds.
			packet.Add((byte)consumerIds[i]);
			if (iParam == null)
				packet.Add((uint)0);
			else
				packet.Add(iParam[i]);
		}

		ClientSocket.Send(5, 98, packet, true, true);
	}

	public void Send_UISellInfoQuery()
	{
		Packet packet = new Packet();
		// Sends the same message as Send_UIQuery for every uiSellData entry with parameter 0, but
		// leaves uiQueryCallBack and isUIConsumer unchanged.
		byte numCount = (byte)Singleton<Data>.Inst.uiSellData.Count;
		packet.Add(numCount);

		foreach (KeyValuePair<EUISell, UISellData> pair in Singleton<Data>.Inst.uiSellData)
		{
			packet.Add((byte)pair.Value.Id);
			packet.Add((uint)0);    //自訂參數
        }

		ClientSocket.Send(5, 98, packet, true, true);
    }

    /// <summary>
    /// 消費 (成功或失敗 server都沒有 callback需自已寫好)
    /// </summary>
	public void Send_UIConsume(EUISell iConsumerId, byte iTimes = 1, uint iPrice = 0, UIConsumerParams[] iUIParamAy = null)
	{
		// Unknown consumer ids are dropped without a reply.
		if (!Singleton<Data>.Inst.uiSellData.ContainsKey(iConsumerId))
			return;

		// A formula-priced consumer with no server state in uiConsumer is also dropped silently. A
		// fixed-price consumer continues.
		if (!uiConsumer.ContainsKey(iConsumerId))
		{
            if (Singleton<Data>.Inst.uiSellData[iConsumerId].formulaId != 0)
            {
                return;
            }
		}

		lastConsumerId = iConsumerId;

		// A price of 0 means the price is computed locally. With no uiConsumer entry,
		// GetUISellPrice yields 0 and logs an error.
		if (iPrice == 0)
		{
			iPrice = GetUISellPrice(iConsumerId, iTimes);
			D.Log(string.Format("介面消費 {0} 次 {1} 價錢: ", iTimes, iPrice));
		}
		
		byte moneyType = (byte)Singleton<Data>.Inst.uiSellData[iConsumerId].currency;
		// For cash currencies, a balance below the price opens the deposit prompt and nothing is
		// sent.
		if (moneyType == (byte)EMoneyType.Cash || moneyType == (byte)EMoneyType.AllCash)
		{
			if (Singleton<Role>.Inst.roleData.cash < iPrice)
			{
				UIs.OpenUI<UICheckBox>(Text.Get(640076), Text.Get(640077), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(CheckCallback_GoToDeposit));
				return;
			}
		}

		Packet packet = new Packet();
		packet.Add((byte)iConsumerId);
		packet.Add(moneyType);
		packet.Add(iPrice);
		packet.Add(iTimes);
		//依次数多少循环发送
		for (int i = 0; i < iTimes; i++)
		{
			if (iUIParamAy != null)
			{
				packet.Add(iUIParamAy[i].params1);
				packet.Add(iUIParamAy[i].params2);
			}
		}
		ClientSocket.Send(5, 90, packet, true, true);
		D.Log("C:5_90 <介面消費> +消費ID:" + (byte)iConsumerId + " +花錢的總類:" + moneyType + " +總花費的錢數目:" + iPrice + " +總消費次數:" + iTimes);
    }

	private void CheckCallback_GoToDeposit(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
	{
		// The box is closed before the result is checked. True opens the deposit UI if it is not
		// already visible and closes the sale and level-up panels if they are visible.
		UIs.CloseUI<UICheckBox>();
		switch (iResult)
		{
			case UICheckBox.ECheckResult.True:
				if (!UIs.Visible<UIDeposit>())
					UIs.OpenUI<UIDeposit>();
				if (UIs.Visible<UISale>())
					UIs.CloseUI<UISale>();
				if (UIs.Visible<UILevelUp>())
					UIs.CloseUI<UILevelUp>();
				break;
		}
    }

	public void Protocol_RecUIConsumer(Packet packet)
	{
		// On success, the reply carries a ushort consumer id and a price. Results 2 to 12 read no
		// id, so the final callback receives EUISell.None for them.
		byte result = packet.Get<byte>(default(byte));
		EUISell consumerId = EUISell.None;
		switch (result)
		{
			case 1: //成功
				consumerId = (EUISell)packet.Get<ushort>(default(ushort));
				uint price = packet.Get<uint>(default(uint));
				isUIConsumer = false;
				UIConsumerData data = null;
				// The purchase is reported only when the stored kind equals the Cash money type.
				if (uiConsumer.TryGetValue(consumerId, out data))
				{
					if (data.kind == (byte)EMoneyType.Cash)
						TalkingData.PurchaseUiSell((ushort)consumerId, (ushort)EMoneyType.Cash, price);
				}
				// Re-queries this consumer so that uiConsumer receives the price and count after
				// the purchase. The null callback also clears any pending uiQueryCallBack.
				Send_UIQuery(new EUISell[] { consumerId });
				switch (consumerId)
				{
					case EUISell.BuyBagSpace:
						UIs.AddCenterMessage(Text.Get(700100));
						break;
					case EUISell.BuyQuickItem:
                        UIs.AddCenterMessage(Text.Get(2153));
						if (UIs.GetUI<UIStageInfo>() != null && UIs.GetUI<UIStageInfo>().gameObject.activeSelf)
							UIs.GetUI<UIStageInfo>().SetQuickItem();
						break;
					case EUISell.BuyChallengCount:
						UIs.AddCenterMessage(Text.Get(2157));
						if (UIs.GetUI<UIStageInfo>() != null && UIs.GetUI<UIStageInfo>().gameObject.activeSelf)
							UIs.GetUI<UIStageInfo>().SetNormalBtn();
						break;
					case EUISell.BuyPhysical:
						{
							UIs.GetUI<UIBuy_interface>().ProtocolBack_5_90();
							break;
						}
					case EUISell.BuyEnergy:
						{
							UIs.GetUI<UIBuy_interface>().ProtocolBack_5_90();
							break;
						}
					case EUISell.AC_ChallengCount:
					case EUISell.BWL_ChallengCount:
						UIStageInfo challenge_stage = UIs.GetUI<UIStageInfo>();
						if (challenge_stage != null && challenge_stage.isVisible)
							challenge_stage.SendASChallenge();

						break;
					case EUISell.AC_ResetCount:
					case EUISell.BWL_ResetCount:
						UIStageInfo reset_stage = UIs.GetUI<UIStageInfo>();
						if (reset_stage != null && reset_stage.isVisible)
							reset_stage.OnClick_AS_Reset();

                        break;
					case EUISell.AC_QuickFinish:
					case EUISell.BWL_QuickFinish:
						UIStageInfo quickFinish_stage = UIs.GetUI<UIStageInfo>();
						if (quickFinish_stage != null && quickFinish_stage.isVisible)
							quickFinish_stage.ResetASStage_Finish();

						break;
					case EUISell.WolrdChat:
						if (UIs.GetUI<UIChat>() != null)
						{
							UIChat ui = UIs.GetUI<UIChat>();
							ui.SendProto();
						}

						break;
					case EUISell.GrowingFund:
						UIWelfare_Surprise welfare = UIs.GetUI<UIWelfare_Surprise>();
						if (welfare != null && welfare.isVisible)
						{
							ClientSocket.Send(2, 45, true, true);
							UIs.AddCenterMessage(Text.Get(611215));
						}
						break;
					case EUISell.GrowingFundEX:
						UIWelfare_Surprise welfareEX = UIs.GetUI<UIWelfare_Surprise>();
						if (welfareEX != null && welfareEX.isVisible)
						{
							ClientSocket.Send(2, 45, true, true);
							UIs.AddCenterMessage(Text.Get(611215));
						}
						break;
					case EUISell.GashaponVip:
					case EUISell.GashaponVipAdjunct:
					case EUISell.GashaponHero:
					case EUISell.GashaponHeroAdjunct:
					case EUISell.GashaponTael:
					case EUISell.GashaponTaelAdjunct:
						{
							// Buying an adjunct variant zeroes that box's slot Price.
							// IsHasAdjunctItem then returns false, and GetAdjunctCount drops by
							// one.
							bool isAdjunct = consumerId != EUISell.GashaponVip &&
											consumerId != EUISell.GashaponHero &&
											consumerId != EUISell.GashaponTael;
							if (isAdjunct)
							{
								EGashaponKind kind = GetGashaponKindByConsumerID(consumerId);
								if (kind > EGashaponKind.None && kind < EGashaponKind.Max)
									m_GashaponAdjunctData[(int)kind - 1].Price = 0;
							}
							
							UIGashapon uiGashapon = UIs.GetUI<UIGashapon>();
							if (uiGashapon != null && uiGashapon.isVisible)
							{
								if (isAdjunct)
									uiGashapon.OnClick_CloseUI(null);
								uiGashapon.UpdateCouponOrAdjunctHint();
							}

							if (UIs.GetUI<UIMain>() != null)
								UIs.GetUI<UIMain>().ConfirmationMessage(EInterFaceKind.UIGashapon);
						}
						break;
					case EUISell.IndianaProtectTime:
						UIs.GetUI<UIIndiana>().Receive_BuyProtectSuccess();
						break;
					case EUISell.IndianaCombineTime:
						UIs.GetUI<UIIndiana>().Receive_BuyCombineSuccess();
						break;
					case EUISell.BloodyOctagon_ClearFightCD:
						UIs.GetUI<UIBloody_Octagon>().m_EnemyInfoSystem.Receive_InstantFightSuccess();
						break;
					case EUISell.BloodyOctagon_SilverAttack:
						UIs.GetUI<UIExploits>().Receive_SilverConsumeSuccess();
						break;
					case EUISell.BloodyOctagon_GoldenAttack:
						UIs.GetUI<UIExploits>().Receive_GoldenConsumeSuccess();
						break;
					case EUISell.BloodyOctagon_RefreshBAShop:
						break;
					case EUISell.ResetMysteryScroll:
						{
							if (UIs.Visible<UIMysteryScroll>())
								UIs.GetUI<UIMysteryScroll>().ResetAllPageData();
						}
						break;
					case EUISell.ArenaKind3ResetTimes:
					case EUISell.ArenaResetCDTime:
					case EUISell.ArenaKind6ResetTimes:
					case EUISell.ArenaKind9ResetTimes:
						{
							if (UIs.Visible<UIArena>())
								UIs.GetUI<UIArena>().LastTimes();
						}
						break;
					case EUISell.MonthCard:
						{
							if (UIs.Visible<UIDeposit>())
								UIs.GetUI<UIDeposit>().UpdateAction();
							ClientSocket.Send(2, 45, true, true);
						}
						break;
					case EUISell.LifeCard:
						{
							if (UIs.Visible<UIDeposit>())
								UIs.GetUI<UIDeposit>().UpdateAction();
							ClientSocket.Send(2, 45, true, true);
						}
						break;
					case EUISell.BuyWarrior:
						// Remaining uses are the VIP limit minus the stored count minus one for
						// this purchase; a limit of 5 with count 1 shows 3 of 5. Both lookups
						// index dictionaries directly and throw KeyNotFoundException if the key is
						// missing.
						byte mtimes = Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].eventExtraCount[5];
						UIConsumerData data1 = Singleton<Mall>.Inst.uiConsumer[EUISell.BuyWarrior];
						UIs.AddCenterMessage(string.Format(Text.Get(620038), mtimes - (data1.count + 1), mtimes)); 
						break;
					case EUISell.Revive_EActivity_37:
					case EUISell.Revive_EActivity_38:
					case EUISell.Revive_EActivity_39:
						// The three revive ids report success to the battle manager, and make the
						// battle UI reborn when it exists.
						BattleManager.Inst.ReviveCallack(true);
						UIBattle battleUI = UIs.GetUI<UIBattle>();
						if (battleUI)
							battleUI.Reborn();
						break;
				}

				D.Log("消費成功");
				// After any success, a visible feats UI triggers one more request.
				UIFeats characterFeatrUI = UIs.GetUI<UIFeats>();
				if (characterFeatrUI != null && characterFeatrUI.isVisible)
				{
					ClientSocket.Send(17, 4, true, true);
				}
				break;

			case 2: //點數幣不足
				UIs.AddCenterMessage(Text.Get(640076));
				D.Log("點數幣不足");
				break;

			case 3: //遊戲幣不足
				UIs.AddCenterMessage(Text.Get(640078));
				D.Log("遊戲幣不足");
				break;

			case 4: //未符合標準
				D.Log("未符合標準");
				break;

			case 5: //消費已達上限次數
				D.Log("消費已達上限次數");
				break;
			case 6: //太極幣不足
				//連結到購買太極幣的點
				Singleton<Role>.Inst.buyEnergyShowDetail = true;
				UIs.OpenWaitUI<UICheckBox>(Text.Get(478), Text.Get(52257), Text.Get(111), string.Empty, string.Empty, new UICheckBox.CheckCallback(Singleton<Role>.Inst.BuyEnergy));
				break;
			case 7: //背包沒空間
				UIs.AddCenterMessage(Text.Get(494));
				break;
			case 8: //體力吃滿
				UIs.AddCenterMessage(Text.Get(38897));
				break;
			case 9:
				D.Log("送過去的價格與Server價格不同");
				break;
			case 10:
				UIs.AddCenterMessage(Text.Get(21053));
				break;
			case 11:
				D.Log("VIP串檔消費次數為0");
				break;
			case 12:
				D.Log("無法新增英雄");
				break;
			default:
				D.Log("失敗" + result);
				// Unlisted results read a consumer id. For the revive ids, failure is reported
				// back to the battle manager.
				consumerId = (EUISell)packet.Get<ushort>(default(ushort));
				switch (consumerId)
				{
					case EUISell.Revive_EActivity_37:
					case EUISell.Revive_EActivity_38:
					case EUISell.Revive_EActivity_39:
						BattleManager.Inst.ReviveCallack(false);
						break;
				}
				break;
		}

		if (uiConsumerCallback != null)
			uiConsumerCallback(result == 1, consumerId);
	}

	public void Protocol_RecUIQuery(Packet packet)
	{
		List<EUISell> aryQueryConsumer = new List<EUISell>();
		// The reply holds a count byte, then a result byte per entry. Only result 1 is followed by
		// id, times, next price, cooldown seconds and count; other results read nothing more.
		byte count = packet.Get<byte>(default(byte));
		for (int i = 0; i < count; i++)
		{
			byte result = packet.Get<byte>(default(byte));
			switch (result)
			{
				case 1: //成功
					EUISell consumerId = (EUISell)packet.Get<ushort>(default(ushort));
					byte times = packet.Get<byte>(default(byte));
					int nextPrice = packet.Get<int>(default(int));
					int cdTime = packet.Get<int>(default(int));
					byte count1 = packet.Get<byte>(default(byte));
					// Uses replace = true, so every field of the entry is overwritten with the
					// server's values, zeros included.
					SetUIConsumerTimes(consumerId, times, nextPrice, cdTime, count1, true);

					aryQueryConsumer.Add(consumerId);

					if (UIs.Visible<UIBuy_interface>())
						UIs.GetUI<UIBuy_interface>().ProtocolBack_5_98();

					//買守護 活動倒數
					UISociety uiSociety = UIs.GetUI<UISociety>();
					if (uiSociety != null && uiSociety.isVisible)
						uiSociety.m_GuildBuildUI.UpdateConsumeInfo();
						
					break;

				default:
					D.Log("失敗" + result);
					break;
			}
		}

		// The callback runs at most once per packet: with true and every successful id, or with
		// false and an empty array when none succeeded. In both cases it runs only while
		// isUIConsumer is set.
		if (aryQueryConsumer.Count > 0)
		{
			EUISell[] consumerIds = aryQueryConsumer.ToArray();
			if (isUIConsumer)
			{
				isUIConsumer = false;

				if (uiQueryCallBack != null)
					uiQueryCallBack(true, consumerIds);
			}
		}
		else
		{
			if (isUIConsumer)
			{
				isUIConsumer = false;
				if (uiQueryCallBack != null)
					uiQueryCallBack(false, new EUISell[] { });
			}
		}

		aryQueryConsumer.Clear();
		aryQueryConsumer = null;
	}

	public void Protocol_RecUIConsumerCount(Packet packet)
	{
		EUISell consumerId = (EUISell)packet.Get<ushort>(default(ushort));
		byte count = packet.Get<byte>(default(byte));
		// Goes through the merge path, so a count of 0 leaves the stored count unchanged. An
		// unknown id creates an entry whose cooldown is now.
		SetUIConsumerTimes(consumerId, 0, 0, 0, count);
    }

	public void Protocol_RecUIConsumerTime(Packet packet)
	{
		EUISell consumerId = (EUISell)packet.Get<ushort>(default(ushort));
		int cdTime = packet.Get<int>(default(int));
		// Only the cooldown changes, and a cdTime of 0 keeps the old value.
		SetUIConsumerTimes(consumerId, 0, 0, cdTime, 0);
	}

	public void Protocol_RecWarriorToWarriorCoin(Packet packet)
	{
		// Each packet appends an entry, so repeated warrior ids accumulate in the list.
		warriorToCoin tempInfo = new warriorToCoin();
		tempInfo.warriorId = packet.Get<ushort>(default(ushort));
		tempInfo.power = packet.Get<ushort>(default(ushort));
		warriorCoinList.Add(tempInfo);
	}

	/// <summary>
	/// 檢查是否已售完
	/// </summary>
	/// <param name="mallData"></param>
	/// <param name="index">同一個商品id會有多個價格並存的時候,這個index是會來劃分不同價格的商品數量界限用</param>
	/// <returns></returns>
	public bool Check_SoldOut(MallData mallData, int index)
	{
		return false;
	}

	/// <summary>
	/// 取得還可購買的數量
	/// </summary>
	/// <param name="mallData"></param>
	/// <param name="index">同一個商品id會有多個價格並存的時候,這個index是會來劃分不同價格的商品數量界限用</param>
	/// <returns></returns>
	public int Get_CanBuyLimitNum(MallData mallData, int index)
	{
		return 0;
	}

	/// <summary>
	/// 取得「個人限購」和「庫存」中,較少可購買的數量
	/// </summary>
	/// <param name="mallData"></param>
	/// <param name="index">同一個商品id會有多個價格並存的時候,這個index是會來劃分不同價格的商品數量界限用</param>
	/// <returns></returns>
	public int Get_CanBuyMaxNum(MallData mallData, int index)
	{
		int bestBuy = 0;
		return bestBuy;
	}

	public void Protocol_PreBuyItem(Packet packet)
	{
		ushort itemId = packet.Get<ushort>(default(ushort));
		ItemData data = Singleton<Data>.Inst.itemData[itemId];
		EItem category = data.kind;
	}

	public void Protocol_RecBlackInfo(Packet packet)
	{
		byte num = packet.Get<byte>(default(byte));
		byte type = packet.Get<byte>(default(byte));
		int value = packet.Get<int>(default(int));
		int n2 = packet.Get<int>(default(int));
	}


	#region Util for client

	/// <summary>
    /// 取m商品售出的金葉價錢
    /// </summary>
    /// <param name="iKind">消費的種類(參考XLS表)</param>
    /// <param name="iTimes">消費的次數(預設剩1次)</param>
    /// <returns></returns>
	public uint GetUISellPrice(EUISell iKind, byte iTimes = 1)
	{
        // Returns 0 and logs an error when the kind is missing from either uiSellData or
        // uiConsumer.
        uint total_price = 0;

        if (!Singleton<Data>.Inst.uiSellData.ContainsKey(iKind))
		{
			D.LogError("[串檔查無此資料] " + iKind.ToString());
			return 0;
		}

		if (!uiConsumer.ContainsKey(iKind))
		{
			D.LogError("[Server無此資料] " + iKind.ToString());
            return 0;
		}

		if (Singleton<Data>.Inst.uiSellData[iKind].formulaId == 0)
		{
			// With no formula, the price is nextPrice times iTimes; for example, 20 times 3 gives
			// 60.
			total_price = (uint)(uiConsumer[iKind].nextPrice * iTimes);
		}
		else
		{
			// With a formula, the price is the sum of the formula results for the next iTimes use
			// numbers. For example, a count of 2 with 3 times sums the results for 3, 4 and 5.
			int current_times = uiConsumer[iKind].count;
			for (int i = current_times + 1; i <= current_times + iTimes; i++)
			{
				total_price += (uint)Function.GetFormulaResult(Singleton<Data>.Inst.uiSellData[iKind].formulaId, new int[] { i });
			}
		}

		D.Log(string.Format("[介面消費] {0} 次 = {1} 金葉", iTimes, total_price));
        return total_price;
    }

	#endregion
}
