/*
 * Holds the gem-socketing state for one chosen hero, equipment piece and gem slot, and turns
 * button events into checks, prompts and insert requests. Callers fill the m_Cur fields before
 * InserEven or InserEvenVer2 runs. Those methods test the chosen gem against the slot state and
 * the item tables, show a center message and stop at the first rule that fails. Otherwise they
 * send a 6/22 packet, either at once or after the replace dialog returns True. UpgradEven prices a
 * gem upgrade from bag counts and merge data and hands the result to UIEquipGem. The remaining
 * helpers filter bag gems by equipment type and step through the hero list.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 裝備鑲嵌寶石 Part
/// </summary>
public class EquipGem : Singleton<EquipGem>
{


    /// <summary>
    /// The m_Cur fields describe the current selection and are read by the insert checks and by
    /// Send_006_022_EquipGem. They must hold the clicked hero, equipment index and slot before an
    /// insert event, and m_CurClickSlotIndex below 0 means no slot is chosen.
    /// </summary>
    public ushort m_CurRoleId;
    public ESlotState m_eCurClickSlotState;
    public int m_CurClickSlotIndex;
    public ushort m_CurClickInEquipGemId;
    public int m_CurEquipIndex;
    public ushort m_CurInserGemId;
    public EItemColor m_CurClickEquipColor;
	
	/// <summary>
	/// Replaced with the bag's gem items on each GetGemForEquipType or SeletGemFromBag call, so it
	/// holds the latest gem snapshot.
	/// </summary>
	public List<MyBagItem> m_BagGemList = new List<MyBagItem>();


    /// <summary>
    /// Two gems are the same kind when their first effects have equal kind values; a gem id missing
    /// from the item table gives false instead of throwing.
    /// </summary>
    public bool IsSameKindGem(ushort iEquipGemId, ushort iOtherGemId)
    {
        ItemData data;

        if (Singleton<Data>.Inst.itemData.TryGetValue(iEquipGemId, out data) == false)
        {
            return false;
        }

        ItemData otherdata;
        if (Singleton<Data>.Inst.itemData.TryGetValue(iOtherGemId, out otherdata) == false)
        {
            return false;
        }

        if (data.effects[0].kind == otherdata.effects[0].kind)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Same test as IsSameKindGem, with the gem already in the clicked slot as the first operand.
    /// </summary>
    public bool IsSameKindCurGem(ushort iOtherGemId)
    {
        ItemData data;
        if (Singleton<Data>.Inst.itemData.TryGetValue(m_CurClickInEquipGemId, out data) == false)
        {
            return false;
        }

        ItemData otherdata;
        if (Singleton<Data>.Inst.itemData.TryGetValue(iOtherGemId, out otherdata) == false)
        {
            return false;
        }

        if (data.effects[0].kind == otherdata.effects[0].kind)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Runs the insert rules in order and stops at the first that fails: a slot must be chosen, the
    /// gem's refine level must fit the equipment color, and the gem must not already be in this
    /// equipment. For an occupied slot it also rejects the gem already there and any gem that
    /// IsGemBiggrInEquipGem does not rank above it, then asks for confirmation.
    /// </summary>
    public void InserEven(ushort iInserGemId)
    {
        // Stored before any check, so Send_006_022_EquipGem reads the chosen gem even when it runs
        // later from the dialog callback.
        m_CurInserGemId = iInserGemId;

        if (m_CurClickSlotIndex < 0)
        {
            UIs.AddCenterMessage(Text.Get(700156), false);
            return;
        }


        if (IsGemOverEquipLevel(m_CurClickEquipColor, iInserGemId))
        {
            UIs.AddCenterMessage(Text.Get(700189), false);
            return;
        }


        if (m_eCurClickSlotState == ESlotState.Empty)
        {
            if (Singleton<Warrior>.Inst.IsHaveSameGemInThisEquip(m_CurRoleId, iInserGemId, m_CurEquipIndex))
            {
                //已鑲嵌寶石
                UIs.AddCenterMessage(Text.Get(700158), false);
                return;
            }
        }


        if (m_eCurClickSlotState == ESlotState.ImIn)
        {

            if (iInserGemId == m_CurClickInEquipGemId)
            {
                //不能選擇現正鑲嵌的寶石
                UIs.AddCenterMessage(Text.Get(700159), false);
                return;
            }



            if (Singleton<Warrior>.Inst.IsHaveSameGemInThisEquip(m_CurRoleId, iInserGemId, m_CurEquipIndex))
            {
                //已鑲嵌寶石
                UIs.AddCenterMessage(Text.Get(700158), false);
                return;
            }


            if (!Singleton<Warrior>.Inst.IsGemBiggrInEquipGem(iInserGemId, m_CurClickInEquipGemId))
            {
                //不能替換為等級更低的寶石
                UIs.AddCenterMessage(Text.Get(700181), false);
                return;
            }

            //詢問是否替換寶石

            UIs.OpenUI<UICheckBox>(Text.Get(700126), Text.Get(700190), Text.Get(640005), Text.Get(640004), string.Empty, new UICheckBox.CheckCallback(CheckEquipCallback));
        }
        else
        {
            // Reached for Empty, after its duplicate check, and for every state other than ImIn.
            Send_006_022_EquipGem();
        }
    }



	/// <summary>
	/// Same flow as InserEven with two differences: there is no refine-level check against the
	/// equipment color, and for an occupied slot the duplicate test is IsHaveSameGemInOtherSlot,
	/// which also receives the clicked slot index.
	/// </summary>
	public void InserEvenVer2(ushort iInserGemId)
	{
		m_CurInserGemId = iInserGemId;
		
		if (m_CurClickSlotIndex < 0)
		{
			UIs.AddCenterMessage(Text.Get(700156), false);
			return;
		}
		
		if (m_eCurClickSlotState == ESlotState.Empty)
		{
			if (Singleton<Warrior>.Inst.IsHaveSameGemInThisEquip(m_CurRoleId, iInserGemId, m_CurEquipIndex))
			{
				//已鑲嵌寶石
				UIs.AddCenterMessage(Text.Get(700158), false);
				return;
			}
		}
		
		
		if (m_eCurClickSlotState == ESlotState.ImIn)
		{
			
			if (iInserGemId == m_CurClickInEquipGemId)
			{
				//不能選擇現正鑲嵌的寶石
				UIs.AddCenterMessage(Text.Get(700159), false);
				return;
			}
			
			
			
			if (Singleton<Warrior>.Inst.IsHaveSameGemInOtherSlot(m_CurRoleId, iInserGemId, m_CurEquipIndex,m_CurClickSlotIndex))
			{
				//已鑲嵌寶石
				UIs.AddCenterMessage(Text.Get(700158), false);
				return;
			}
			
			
			if (!Singleton<Warrior>.Inst.IsGemBiggrInEquipGem(iInserGemId, m_CurClickInEquipGemId))
			{
				//不能替換為等級更低的寶石
				UIs.AddCenterMessage(Text.Get(700181), false);
				return;
			}
			
			//詢問是否替換寶石
			
			UIs.OpenUI<UICheckBox>(Text.Get(700126), Text.Get(700190), Text.Get(640005), Text.Get(640004), string.Empty, new UICheckBox.CheckCallback(CheckEquipCallback));
		}
		else
		{
			Send_006_022_EquipGem();
		}
	}





    //鑲嵌限制，檢查欲鑲嵌寶石等級是否過高
    public bool IsGemOverEquipLevel(EItemColor iEquipColor, ushort iInserGem)
    {
        // The first effect's refinedID is capped per equipment color: above 3 on Blue, above 6 on
        // Purple, or above 8 on Gold or GoldOne counts as too high. For example, a refinedID 7 gem
        // is over level on Purple but fits Gold. Unknown gem ids and any other color also return
        // true, so InserEven rejects them.
        bool overlevel = false;

        ItemData data;

        if (Singleton<Data>.Inst.itemData.TryGetValue(iInserGem, out data))
        {
            switch (iEquipColor)
            {
                case EItemColor.Blue:
                    if (data.effects[0].refinedID > 3)
                    {
                        overlevel = true;
                    }
                    break;
                case EItemColor.Purple:
                    if (data.effects[0].refinedID > 6)
                    {
                        overlevel = true;
                    }
                    break;
                case EItemColor.Gold:
				case EItemColor.GoldOne:
                    if (data.effects[0].refinedID > 8)
                    {
                        overlevel = true;
                    }
                    break;
                default:
                    overlevel = true;
                    break;
            }
        }
        else
        {
            overlevel = true;
        }

        return overlevel;
    }



	//查找裝備內含空位索引
	/// <param name="iEquipData">欲查找之裝備資料</param>
	/// <returns>-1為無空位可鑲嵌</returns>
	public int GetEquipEmptyIndex(WarriorBagData iEquipData)
	{
		// Stays -1 when the equipment id has no item data, when its color is not Blue, Purple,
		// Gold or GoldOne, or when no searched slot is free.
		int index = -1;
		
		ItemData itemdata;
		if (Singleton<Data>.Inst.itemData.TryGetValue((ushort)iEquipData.Id, out itemdata))
		{
			switch (itemdata.color)
			{
				case EItemColor.Purple:
				case EItemColor.Gold:
				case EItemColor.GoldOne:
					//紫金裝
					for (int i = 0;i <iEquipData.GemID.Length - 1;i++)
					{
						// The loop stops before the last GemID entry, and the lowest zero among
						// the other entries wins. For example, GemID {5, 0, 0} gives 1 and {5, 7,
						// 0} gives -1.
						if (iEquipData.GemID[i] == 0)
						{
							index = i;
							break;
						}
					}
					break;
				// Blue equipment checks slot 0 only.
				case EItemColor.Blue:
					//藍裝
					if (iEquipData.GemID[0] == 0)
					{
						index = 0;
					}
					break;
				default:
					break;
			}
		}
		
		return index;
	}



    //是否有材料可升級寶石
    public bool IsThisGemCanUpgrad(ushort iUpgradGemId, EItemColor iEquipColor)
    {
        // Gem id 0, an empty slot, gives false before any lookup.
        if (iUpgradGemId == 0)
        {
            return false;
        }

        int hasCount = 0;
        int needs = 0;

        hasCount = Singleton<Bag>.Inst.GetItemCount(iUpgradGemId);
        ItemData data;
        Singleton<Data>.Inst.itemData.TryGetValue(iUpgradGemId, out data);
        ItemData ndata;
        Singleton<Data>.Inst.itemData.TryGetValue(data.equipNextLevelItem, out ndata);
        // The bag must hold one fewer copy than the merge count; with needs 3, two copies give
        // true. refinedID 8 gives false. In the general branch a shortfall can still pass when
        // IsItemHaveMaterial accepts the missing count, for example 1 when needs is 3 and the bag
        // holds one copy.
        needs = ItemUtil.GetThisGemMergeCount(data);
        //玉的判斷
        if (data.effects[0].refinedID == 1)
        {
            if (hasCount >= needs - 1)
            {
                return true;
            }
            return false;
        }
        //神寶石判斷
        else if (data.effects[0].refinedID == 8)
        {
            return false;
        }
        //一般寶石判斷
        else
        {
            if (hasCount >= needs - 1)
            {
                return true;
            }
            else
            {
                if (ItemUtil.IsItemHaveMaterial(data, needs - 1 - hasCount))
                {
                    return true;
                }
                return false;
            }
        }
    }


    /// <summary>
    /// Works out whether the clicked gem can be upgraded and at what cost, then opens UIEquipGem's
    /// upgrade panel. The panel gets a can-upgrade flag, the money cost, the current gem data and
    /// the next-level data found through equipNextLevelItem. The method also records the gem as
    /// m_CurClickInEquipGemId and rebuilds ItemUtil.m_MaterialInfoList with the bag copies to
    /// consume.
    /// </summary>
    public void UpgradEven(ushort iUpgradGemId)
    {
        m_CurClickInEquipGemId = iUpgradGemId;


        UIEquipGem ui = UIs.GetUI<UIEquipGem>();


        if (iUpgradGemId == 0)
        {
            UIs.AddCenterMessage(Text.Get(700154), false);
            return;
        }

        int hasCount = 0;
        uint _Cost = 0;
        int needs = 0;

        hasCount = Singleton<Bag>.Inst.GetItemCount(iUpgradGemId);
        ItemData data;
        Singleton<Data>.Inst.itemData.TryGetValue(iUpgradGemId, out data);
        ItemData ndata;
        Singleton<Data>.Inst.itemData.TryGetValue(data.equipNextLevelItem, out ndata);
        needs = ItemUtil.GetThisGemMergeCount(data);
        //玉的判斷
        if (data.effects[0].refinedID == 1)
        {
            // Here the cost is the ConculateMoney price of needs - 1 copies plus the merge fee.
            // The general branch charges only the merge fee when the bag holds enough copies.
            if (hasCount >= needs - 1)
            {
                ItemUtil.m_MaterialInfoList.Clear();
                ItemUtil.MaterialInfo _TmpInfo = new ItemUtil.MaterialInfo();
                _TmpInfo.m_Id = data.Id;
                _TmpInfo.m_Count = needs - 1;
                ItemUtil.m_MaterialInfoList.Add(_TmpInfo);
                _Cost = ItemUtil.ConculateMoney(data, needs - 1) + GetGemMergeMoney(ndata.equipMergeID);
                ui.OpenUpgradGemUIverHK(true, _Cost, data, ndata);
            }
            else
            {
                // Without enough copies the panel opens with false and cost 0, and no new material
                // list is built.
                ui.OpenUpgradGemUIverHK(false, _Cost, data, ndata);
            }
        }
        //神寶石判斷
        else if (data.effects[0].refinedID == 8)
        {
            UIs.AddCenterMessage(Text.Get(700155), false);
        }
        //一般寶石判斷
        else
        {
            if (hasCount >= needs - 1)
            {
                ItemUtil.m_MaterialInfoList.Clear();
                ItemUtil.MaterialInfo _TmpInfo = new ItemUtil.MaterialInfo();
                _TmpInfo.m_Id = data.Id;
                _TmpInfo.m_Count = needs - 1;
                ItemUtil.m_MaterialInfoList.Add(_TmpInfo);
                _Cost = GetGemMergeMoney(ndata.equipMergeID);
                ui.OpenUpgradGemUIverHK(true, _Cost, data, ndata);
            }
            else
            {
                // When short, the list holds every bag copy and the remainder, needs - 1 -
                // hasCount, is priced by ConculateMoney. For example, needs 4 and hasCount 1 list
                // 1 copy and price 2. The count is cast to byte. IsItemHaveMaterial only decides
                // the panel's flag, since the cost is computed the same way in both branches.
                if (hasCount != 0)
                {
                    ItemUtil.m_MaterialInfoList.Clear();
                    ItemUtil.MaterialInfo _TmpInfo = new ItemUtil.MaterialInfo();
                    _TmpInfo.m_Id = data.Id;
                    _TmpInfo.m_Count = (byte)hasCount;
                    ItemUtil.m_MaterialInfoList.Add(_TmpInfo);
                }
                else
                {
                    ItemUtil.m_MaterialInfoList.Clear();
                }

                if (ItemUtil.IsItemHaveMaterial(data, needs - 1 - hasCount))
                {
                    _Cost = ItemUtil.ConculateMoney(data, needs - 1 - hasCount) + GetGemMergeMoney(ndata.equipMergeID);
                    ui.OpenUpgradGemUIverHK(true, _Cost, data, ndata);
                }

                else
                {
                    _Cost = ItemUtil.ConculateMoney(data, needs - 1 - hasCount) + GetGemMergeMoney(ndata.equipMergeID);
                    ui.OpenUpgradGemUIverHK(false, _Cost, data, ndata);
                }
            }
        }
    }



    /// <summary>
    /// Returns the merge table's compositeMoney, or 1 when the merge id is not found.
    /// </summary>
    public uint GetGemMergeMoney(ushort iequipMergeId)
    {
        uint m_Money = 1;

        MergeData mergedata;
        if (Singleton<Data>.Inst.mergeData.TryGetValue(iequipMergeId, out mergedata))
        {
            m_Money = mergedata.compositeMoney;
        }
        return m_Money;
    }



    #region UI event

    /// <summary>
    /// Only True sends the insert request; the dialog is closed for every result.
    /// </summary>
    private void CheckEquipCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                Send_006_022_EquipGem();
                break;
            case UICheckBox.ECheckResult.False:
                break;
            default:
                break;
        }

        UIs.CloseUI<UICheckBox>();
    }

    #endregion




    /// <summary>
    /// Returns false when the clicked slot holds no gem (id 0); otherwise it compares first effect
    /// kinds like IsSameKindCurGem.
    /// </summary>
    public bool IsGemSameKindWithEquipGem(ushort iGemId)
    {

        if (m_CurClickInEquipGemId == 0)
        {
            return false;
        }

        ItemData data;

        if (Singleton<Data>.Inst.itemData.TryGetValue(m_CurClickInEquipGemId, out data) == false)
        { }

        ItemData otherdata;

        if (Singleton<Data>.Inst.itemData.TryGetValue(iGemId, out otherdata) == false)
        { }

        if (data.effects[0].kind == otherdata.effects[0].kind)
        { return true; }

        return false;
    }



    private void Send_006_022_EquipGem()
    {
        Packet pkt = new Packet();
        // Payload order is hero id, equipment index, gem item id, slot index. Both indexes are
        // sent 1-based as bytes, so equipment index 0 and slot 1 go out as 1 and 2.
        pkt.Add(m_CurRoleId);
        pkt.Add((byte)(m_CurEquipIndex + 1));
        pkt.Add(m_CurInserGemId);
        pkt.Add((byte)(m_CurClickSlotIndex + 1));
        ClientSocket.Send((byte)6, (byte)22, pkt);

        D.LogVerse(Color.red, "鑲嵌寶石 hero Id= " + m_CurRoleId + " gearType = " + m_CurEquipIndex + " gem itemid = " + m_CurInserGemId + " slot = " + m_CurClickSlotIndex);
    }


    /// <summary>
    /// Each equipment type accepts two gem kinds; for example, Weapon takes Power and Qimai, and
    /// Ring takes Agi and Dodge. Any other type returns an empty list.
    /// </summary>
    public List<MyBagItem> GetGemForEquipType(EEquipType iEquipType)
    {

        List<MyBagItem> ShowGemList = new List<MyBagItem>();
        m_BagGemList = Singleton<Bag>.Inst.GetKindAllItem(EItem.Gem);
        switch (iEquipType)
        {
            case EEquipType.Weapon:
                ShowGemList = SeletGemFromBag(EGemType.Power, EGemType.Qimai);
                break;
            case EEquipType.HandJa:

                ShowGemList = SeletGemFromBag(EGemType.Power, EGemType.Dex);
                break;
            case EEquipType.Necklace:

                ShowGemList = SeletGemFromBag(EGemType.Potential, EGemType.Str);
                break;
            case EEquipType.Jewelry:

                ShowGemList = SeletGemFromBag(EGemType.Qimai, EGemType.Potential);
                break;
            case EEquipType.Clothes:

                ShowGemList = SeletGemFromBag(EGemType.Str, EGemType.Agi);
                break;
            case EEquipType.Ring:

                ShowGemList = SeletGemFromBag(EGemType.Agi, EGemType.Dodge);
                break;
            default:
                break;

        }

        return ShowGemList;
    }



    //根據限制條件選取欲鑲嵌寶石
    private List<MyBagItem> SeletGemFromBag(EGemType iGemType1, EGemType iGemType2)
    {
        // Bag gems without an item-data entry are skipped; the rest are kept when their first
        // effect kind matches either requested gem type.
        List<MyBagItem> ShowGemList = new List<MyBagItem>();
        m_BagGemList = Singleton<Bag>.Inst.GetKindAllItem(EItem.Gem);
        foreach (MyBagItem item in m_BagGemList)
        {
            if (Singleton<Data>.Inst.itemData.ContainsKey(item.item.itemId))
            {
                if (Singleton<Data>.Inst.itemData[item.item.itemId].effects[0].kind == (int)iGemType1 ||
                    Singleton<Data>.Inst.itemData[item.item.itemId].effects[0].kind == (int)iGemType2)
                {
                    ShowGemList.Add(item);
                }
            }
        }

        return ShowGemList;
    }



    //下個英豪跳動
    public ushort GetNextRoleId(ushort iCurRoleId, ENextVector iVec)
    {

        // IndexOf gives -1 for a hero id not in m_MyHeroIDAy, so Left then wraps to the last hero
        // and Right to the first.
        int curIndex = System.Array.IndexOf(Warrior.Inst.m_MyHeroIDAy, iCurRoleId);


        // Both directions wrap around: from index 0 Left goes to Length - 1, and from the last
        // index Right goes to 0. Any other direction value returns the hero at the current index.
        switch (iVec)
        {
            case ENextVector.Left:
                if (curIndex - 1 < 0)
                {
                    curIndex = Warrior.Inst.m_MyHeroIDAy.Length - 1;
                }
                else
                {
                    curIndex -= 1;
                }
                break;
            case ENextVector.Right:
                if (curIndex + 1 > Warrior.Inst.m_MyHeroIDAy.Length - 1)
                {
                    curIndex = 0;
                }
                else
                {
                    curIndex += 1;
                }
                break;
        }



        return Warrior.Inst.m_MyHeroIDAy[curIndex];
    }

    #region 沒用了
    /// <summary>
    /// Returns 0 regardless of its arguments.
    /// </summary>
    public int GetNextRoleIndex(int iIndex, ENextVector iVec)
    {
        return 0;
    }
    #endregion

    public void Test(ushort iCurRoleId)
    {
    }



    /// <summary>
    /// Skips heroes with no equipment of blue grade or higher. If no hero qualifies, this loop
    /// stops after one pass over the heroes.
    /// </summary>
    public ushort GetNextCanEquipGemRoleId(ushort iCurRoleId, ENextVector iVec)
    {
        ushort _RoleId = this.GetNextRoleId(iCurRoleId, iVec);
        int _Tries = Warrior.Inst.m_MyHeroIDAy.Length;
        // The predicate is tested before _Tries is decremented, so a qualifying hero ends the loop
        // without using a try. With 3 heroes and none qualifying, the loop steps 3 more times
        // after the first move and then returns a hero that does not qualify.
        while (Function.IsHaveAboveBuleEquip(_RoleId) == false && _Tries-- > 0)
        { 
            _RoleId = this.GetNextRoleId(_RoleId,iVec); 
        }


        return _RoleId;
    }

}
