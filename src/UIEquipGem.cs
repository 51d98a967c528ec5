/*
 * Drives a gem-socketing screen for one hero's six equipment pieces. On load it builds the
 * equipment tabs, two gem slots, the header icons, the upgrade-panel frames and a recycling gem
 * list. Opening takes a role id and an equipment index when parameters are given. Selecting a tab
 * runs through ShowCurEquipData, which lights the tab, shows the item, lays out the slots by item
 * color, picks a slot and refills the gem list for that equipment type. Selection is mirrored into
 * fields of Singleton<EquipGem>.Inst, which Send_006_023 and the HK upgrade panel read back, so
 * those fields must be set before either is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEquipGem : UIController
{
    /// <summary>
    /// Index of the shown equipment tab, 0 to 5. It is also cast to EEquipType because
    /// CreatEquipList gives tab i the type (EEquipType)i. It is sent to the server as index + 1.
    /// </summary>
    public int m_CurEquipIndex;
    public int m_CurEquipGemIndex;
    /// <summary>
    /// Zero-based gem slot currently selected, or -1 when none. It is sent as index + 1 and also
    /// indexes m_PaticleParenrAry for effects.
    /// </summary>
    public int m_CurSlotIndex;

    /// <summary>
    /// Item id of the gem picked in the bag list, with 0 meaning none. OnSetData marks a row
    /// selected only when this is nonzero and matches the row's item id. It is the gem id sent in
    /// packet 6/22.
    /// </summary>
    public ushort m_CurTargetGemListId;
    /// <summary>
    /// Id of the gem sitting in the selected slot, read from the warrior bag, or 0 when the slot is
    /// empty. UpdateUpgradUI looks up its next-level item from it.
    /// </summary>
    public ushort m_CurTargetEquipGemId;
    /// <summary>
    /// Cost of the pending merge, set by either upgrade-panel update. Send_006_023 refuses to send
    /// while the role's money is below it.
    /// </summary>
    public uint m_CurMergeNeedMoney;
    public ESlotState m_CurClickSlotState;
    int m_CurClickEquipIndex;

    public ItemData m_CurClickEquipGem;
    public MGem m_CurClickEquipGemData = new MGem();

    /// <summary>
    /// These three arrays are parallel, with MAX_EQUIP_COUNT entries each, so the same index refers
    /// to the same tab.
    /// </summary>
    MEquipGem[] m_EquipGrid;
    UISprite[] m_EquipBgs;
    UIButton[] m_EquipBtns;
    /// <summary>
    /// Sprite names used by SetTabState: LIGHT for the selected tab and DARK for every other tab.
    /// </summary>
    string BUTTON_LIGHT = "button_001_D";
    string BUTTON_DARK = "button_001_N";
    byte MAX_EQUIP_COUNT = 6;
    /// <summary>
    /// Also sizes m_CurEquipGems. Blue equipment locks the slot at MAX_GEM_COUNT - 1.
    /// </summary>
    byte MAX_GEM_COUNT = 2;   //目前只有2孔
    public GameObject m_EquipGridParent;
    public GameObject m_EquipTmp;

    /// <summary>
    /// m_RoleId identifies the hero in packets and UI, while m_RoleIndex comes from
    /// Warrior.GetWarriorIndex and is the key for every bag and gem lookup. Both must change
    /// together.
    /// </summary>
    public ushort m_RoleId;
    public ushort m_RoleIndex;
    UIHeroFrame m_HeroFrame;
    public UILabel m_LabHeroName;
    UIItemFrame m_CurItmeFrame;
    public UILabel m_LabEQuipName;

    public GameObject m_TopInfoParent;

    /// <summary>
    /// One widget per gem hole, created by CreatGemSlot with m_SlotIndex equal to its array index.
    /// </summary>
    MGem[] m_CurEquipGems;
    public GameObject m_GemTmp;
    public GameObject m_GemParent;
    UISprite[] m_GemTargetIcons;

    /// <summary>
    /// Filled from m_SpriteTable.height in InitLoop and passed to the loop as its viewport height.
    /// </summary>
    int MAX_TABLE_H;
    public UISprite m_SpriteTable;
    public GameObject m_GemTable;
    public UIScrollViewEx m_MyGemLoop;
    public UIScrollView m_ScrollParent;
    /// <summary>
    /// Filled through ref by InitGetComponent with the pooled MGem rows. CloseTargetGemLisIcon
    /// walks these rows to clear their highlight.
    /// </summary>
    public List<MGem> m_Gem_List = new List<MGem>();

    public List<MyBagItem> m_BagGemList = new List<MyBagItem>();

    /// <summary>
    /// The gems currently listed, filtered by equipment type. OnSetData indexes into this list, so
    /// its count must match what the loop was last initialised with.
    /// </summary>
    public List<MyBagItem> m_CurShowGemList = new List<MyBagItem>();
    public float m_ItemScale = 0.8f;


    public GameObject m_PaticleParent0;
    public GameObject m_PaticleParent1;
    /// <summary>
    /// Indexed by m_CurSlotIndex in SetParticle, so it needs at least one entry per gem slot.
    /// </summary>
    public GameObject[] m_PaticleParenrAry;

    public UILabel m_LabInfoWord;

    string m_ShowCount;

    public GameObject m_GemUpgradUI;
    public UILabel m_LabUpgradGemNAme;
    public GameObject m_MaterialGrid;
    public GameObject m_SpendMonyObj;
    public UILabel m_LabSpendMoney;

    byte MAX_MERGE_COUNT = 3;
    /// <summary>
    /// Ten frames, laid out as two rows of five by CreatGemIconForUpgradUI. SetMaterialContent
    /// indexes them by material position, so a material list longer than ten would run past the
    /// end.
    /// </summary>
    UIItemFrame[] m_MaterialFrames = new UIItemFrame[10];

    public GameObject m_UpgradBtn;

    public GameObject m_CurGemParent;
    public UIItemFrame m_CurGemFrame;

    public GameObject m_SecGemParent;
    public UIItemFrame m_SecGemFrame;

    public GameObject m_UpgradGemParent;
    public UIItemFrame m_UpgradGemFrame;


    /// <summary>
    /// Position of the first material frame. CreatGemIconForUpgradUI moves y down by 70 for each
    /// row and never restores it, so running that method again would start the rows lower.
    /// </summary>
    Vector3 m_StartPos = new Vector3(-140, 0, 0);

    public UILabel m_LabMaterialCount;


    public UILabel m_LabCurGemClass;
    public UILabel m_LabNextGemClass;
    public UILabel m_LabSecGemClass;
    /// <summary>
    /// Builds the upgrade panel's current-gem, second-gem and result frames, then ten material
    /// frames. For example, for row p = 1 and column i = 3, the frame is stored at index 8 and
    /// placed at (-140 + 3*70, -70, 0) = (70, -70, 0).
    /// </summary>
    void CreatGemIconForUpgradUI()
    {

        UIFrame theUI = UIs.GetUI<UIFrame>();
        GameObject item;


        item = theUI.GetItemFrameObj(false, false, false, false, false, false, false, false);
        item.transform.parent = m_CurGemParent.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        item.SetActive(true);
        m_CurGemFrame = item.GetComponent<UIItemFrame>();


        // The second-gem frame is created inactive at 0.7 scale, unlike the other two frames.
        item = theUI.GetItemFrameObj(false, false, false, false, false, false, false, false);
        item.transform.parent = m_SecGemParent.transform;
        item.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        item.transform.localPosition = Vector3.zero;
        item.SetActive(false);
        m_SecGemFrame = item.GetComponent<UIItemFrame>();

        item = theUI.GetItemFrameObj(false, false, false, false, false, false, false, false);
        item.transform.parent = m_UpgradGemParent.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        item.SetActive(true);
        m_UpgradGemFrame = item.GetComponent<UIItemFrame>();


        // Starts at -1 and is incremented before each store, so the first frame lands in slot 0
        // and the last in slot 9.
        int material_index = -1;
        for (byte p = 0; p < 2; p++)
        {

            for (int i = 0; i < 5; i++)
            {
                item = theUI.GetItemFrameObj(true, false, false, false, false, false, false, false);
                item.transform.parent = m_MaterialGrid.transform;
                item.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                item.transform.localPosition = new Vector3(m_StartPos.x + i * 70, m_StartPos.y, m_StartPos.z);
                item.SetActive(true);
                material_index++;
                m_MaterialFrames[material_index] = item.GetComponent<UIItemFrame>();

            }
            // Moves the next row of five frames 70 units lower.
            m_StartPos.y -= 70;
        }
    }
    /// <summary>
    /// Activates the panel and fills it from m_CurTargetEquipGemId, so a slot must already be
    /// selected.
    /// </summary>
    public void OpenUpgradGemUI(bool iIsCanUpgrad, uint iSpendMoney)
    {
        m_GemUpgradUI.SetActive(true);
        UpdateUpgradUI(iIsCanUpgrad, iSpendMoney);
    }

    /// <summary>
    /// Same as OnUpgradGemUI but takes the current and next gem data directly instead of looking
    /// them up.
    /// </summary>
    public void OpenUpgradGemUIverHK(bool iIsCanUpgrad, uint iSpendMoney, ItemData iCurGemData, ItemData iNextGemData)
    {
        m_GemUpgradUI.SetActive(true);
        UpdateUpgradUIverHK(iIsCanUpgrad, iSpendMoney, iCurGemData, iNextGemData);
    }
    public void CloseUpgradGemUI()
    {
        m_GemUpgradUI.SetActive(false);
    }

    /// <summary>
    /// Hides all ten frames, then shows one frame per material in list order with the required id
    /// and count. The two branches differ only in the last SetNeedGem argument, which equals
    /// iIsCanUpgrad.
    /// </summary>
    public void SetMaterialContent(List<ItemUtil.MaterialInfo> iMaterialInfoList, bool iIsCanUpgrad)
    {
        if (iIsCanUpgrad)
        {
            for (int i = 0; i < m_MaterialFrames.Length; i++)
            {
                m_MaterialFrames[i].SetActive(false);
            }

            for (int i = 0; i < iMaterialInfoList.Count; i++)
            {
                m_MaterialFrames[i].SetNeedGem(iMaterialInfoList[i].m_Id, true, (uint)iMaterialInfoList[i].m_Count, true);
                m_MaterialFrames[i].SetActive(true);
            }

        }
        else
        {
            for (int i = 0; i < m_MaterialFrames.Length; i++)
            {
                m_MaterialFrames[i].SetActive(false);
            }

            for (int i = 0; i < iMaterialInfoList.Count; i++)
            {
                m_MaterialFrames[i].SetNeedGem(iMaterialInfoList[i].m_Id, true, (uint)iMaterialInfoList[i].m_Count, false);
                m_MaterialFrames[i].SetActive(true);
            }

        }


    }
    /// <summary>
    /// Relies on m_CurTargetEquipGemId and its equipNextLevelItem both being found in itemData,
    /// because both results are dereferenced without a check.
    /// </summary>
    public void UpdateUpgradUI(bool iIsCanUpgrad, uint iSpendMoney)
    {
        m_CurMergeNeedMoney = iSpendMoney;
        ItemData item;
        Singleton<Data>.Inst.itemData.TryGetValue(m_CurTargetEquipGemId, out item);
        ItemData nextitem;
        Singleton<Data>.Inst.itemData.TryGetValue(item.equipNextLevelItem, out nextitem);

        m_LabUpgradGemNAme.text = Text.Get(nextitem.name);
        ItemUtil.SetItemLabelColor(m_LabUpgradGemNAme, nextitem, true);
        // Formats with group separators, so 12500 becomes "12,500" under a culture that groups
        // with commas.
        m_LabSpendMoney.text = iSpendMoney.ToString("#,0");
        // Uses the same affordability test that Send_006_023 enforces before sending.
        if (Singleton<Role>.Inst.roleData.money >= iSpendMoney)
        {
            m_LabSpendMoney.color = Color.green;
        }
        else
        {
            m_LabSpendMoney.color = Color.red;
        }


        m_CurGemFrame.SetCommonInfoItem(item.Id, true, 1);
        m_UpgradGemFrame.SetCommonInfoItem(nextitem.Id, true, 1);


        // The cost and the upgrade button are shown only when an upgrade is possible.
        m_SpendMonyObj.SetActive(iIsCanUpgrad);
        m_UpgradBtn.SetActive(iIsCanUpgrad);
        if (iIsCanUpgrad)
        {
            m_LabMaterialCount.text = this.MAX_MERGE_COUNT.ToString();
            m_LabMaterialCount.color = Color.white;
            // Shows whatever ItemUtil.m_MaterialInfoList already holds, so the caller must have
            // filled it before this call.
            SetMaterialContent(ItemUtil.m_MaterialInfoList, iIsCanUpgrad);
        }
        else
        {
            // When an upgrade is not possible, the shared material list is replaced with a single
            // entry for the same gem. For example, with 1 in the bag the label reads "2", counting
            // the socketed gem, and 2 - 1 = 1 more is shown as needed.
            ItemUtil.m_MaterialInfoList.Clear();
            int itemHecking = 0;

            itemHecking = Singleton<Bag>.Inst.GetItemCount(m_CurTargetEquipGemId);
            m_LabMaterialCount.text = (itemHecking + 1).ToString();
            m_LabMaterialCount.color = Color.red;
            ItemUtil.MaterialInfo materialInfoA = new ItemUtil.MaterialInfo();
            materialInfoA.m_Id = m_CurTargetEquipGemId;
            materialInfoA.m_Count = (byte)(2 - itemHecking);
            ItemUtil.m_MaterialInfoList.Add(materialInfoA);
            SetMaterialContent(ItemUtil.m_MaterialInfoList, iIsCanUpgrad);
        }

    }
    /// <summary>
    /// Reads the merge requirement from ItemUtil.GetThisGemMergeCount. It formats each gem's grade
    /// from effects[0].refinedID through ToChineseNumber, so both items need at least one effect.
    /// </summary>
    public void UpdateUpgradUIverHK(bool iIsCanUpgrad, uint iSpendMoney, ItemData iCurGemData, ItemData iNextGemData)
    {
        m_CurMergeNeedMoney = iSpendMoney;
        int MergeCount = ItemUtil.GetThisGemMergeCount(iCurGemData);
        m_LabUpgradGemNAme.text = Text.Get(iNextGemData.name);
        ItemUtil.SetItemLabelColor(m_LabUpgradGemNAme, iNextGemData, false);
        m_LabCurGemClass.text = string.Format(Text.Get(700191), ((int)iCurGemData.effects[0].refinedID).ToChineseNumber());
        m_LabNextGemClass.text = string.Format(Text.Get(700191), ((int)iNextGemData.effects[0].refinedID).ToChineseNumber());

        // White items use Color.white; every other color indexes Consts.Unity_Rare_ColorAy by the
        // enum's byte value.
        m_LabCurGemClass.color = iCurGemData.color == EItemColor.White ? Color.white : Consts.Unity_Rare_ColorAy[(byte)iCurGemData.color];
        m_LabNextGemClass.color = iNextGemData.color == EItemColor.White ? Color.white : Consts.Unity_Rare_ColorAy[(byte)iNextGemData.color];


        m_CurGemFrame.SetCommonInfoItem(iCurGemData.Id, true, 1);
        m_UpgradGemFrame.SetCommonInfoItem(iNextGemData.Id, true, 1);

        m_LabSpendMoney.text = iSpendMoney.ToString("#,0");
        // Unlike UpdateUpgradUI, an affordable cost is shown in white here rather than green.
        m_LabSpendMoney.color = Singleton<Role>.Inst.roleData.money >= iSpendMoney ? Color.white : Color.red;


        m_SpendMonyObj.SetActive(iIsCanUpgrad);
        m_UpgradBtn.SetActive(iIsCanUpgrad);
        if (iIsCanUpgrad)
        {
            m_LabMaterialCount.text = MergeCount + "/" + MergeCount;
            m_LabMaterialCount.color = Color.green;
            SetMaterialContent(ItemUtil.m_MaterialInfoList, iIsCanUpgrad);
        }
        else
        {
            ItemUtil.m_MaterialInfoList.Clear();
            int itemHecking = 0;

            // Reads the gem id stored in Singleton<EquipGem>.Inst by SetClickEquipGemData or its
            // Ver2, not this class's field. For example, with MergeCount 3 and 1 gem in the bag,
            // the label reads "2/3" and 3 - 1 - 1 = 1 more is needed.
            itemHecking = Singleton<Bag>.Inst.GetItemCount(Singleton<EquipGem>.Inst.m_CurClickInEquipGemId);
            m_LabMaterialCount.text = (itemHecking + 1).ToString() + "/" + MergeCount;
            m_LabMaterialCount.color = Color.red;
            ItemUtil.MaterialInfo materialInfoA = new ItemUtil.MaterialInfo();
            materialInfoA.m_Id = Singleton<EquipGem>.Inst.m_CurClickInEquipGemId;
            materialInfoA.m_Count = (byte)(MergeCount - 1 - itemHecking);
            ItemUtil.m_MaterialInfoList.Add(materialInfoA);
            SetMaterialContent(ItemUtil.m_MaterialInfoList, iIsCanUpgrad);
        }

    }
    /// <summary>
    /// Order matters: OnOpenUI uses the tabs, slots and header frames built here. InitLoop reads
    /// m_CurShowGemList, which is still empty, so the list starts with zero rows until
    /// UpdateGemList(EEquipType) calls RsInit.
    /// </summary>
    protected override void OnLoadComplete()
    {
        CreatEquipList();
        CreatGemSlot();
        CreatIcon();
        CreatGemIconForUpgradUI();
        InitLoop();
    }

    /// <summary>
    /// Allows opening only from role level 18; a centered message is added when the level is lower.
    /// </summary>
    public override bool CanOpenUI(params object[] paramList)
    {
        if (Singleton<Role>.Inst.roleData.level < 18)
        {
            UIs.AddCenterMessage(string.Format(Text.Get(2073), 18));
        }
        return Singleton<Role>.Inst.roleData.level >= 18;
    }

    /// <summary>
    /// When parameters are passed, paramList[0] must be a boxed ushort and paramList[1] a boxed
    /// int, since unboxing to another type throws. Without parameters, the previous hero and tab
    /// are reused.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        if (paramList.Length > 0)
        {
            m_RoleId = (ushort)paramList[0];
            Singleton<EquipGem>.Inst.m_CurRoleId = m_RoleId;
            m_CurEquipIndex = (int)paramList[1];
            Singleton<EquipGem>.Inst.m_CurEquipIndex = m_CurEquipIndex;
        }

        m_RoleIndex = Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleId);
        UpdateHeroInfo(m_RoleId);


        // Clears any slot and bag-list highlight and resets the selection fields before the tab is
        // shown again.
        CloseTargetGemIcon();
        CloseTargetGemLisIcon();
        m_CurEquipGemIndex = -1;
        m_CurSlotIndex = -1;
        m_CurTargetEquipGemId = 0;
        m_CurTargetGemListId = 0;
        m_CurMergeNeedMoney = 0;
        m_CurClickEquipGem = new ItemData();
        Singleton<EquipGem>.Inst.m_CurClickInEquipGemId = 0;
        Singleton<EquipGem>.Inst.m_CurEquipIndex = Function.GetAboveBuleEquipIndex(m_RoleId);
        ShowCurEquipData(m_CurEquipIndex, ESelectSlotMod.AutoSelect);
        UpdateEquipList(m_RoleId);

        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(
            ERGCheckKind.RGC_UI, 
            19, 
            0);
    }

    /// <summary>
    /// 藉由外部呼叫跟裡外資料 刷新更新UI
    /// </summary>
    /// <param name="iRoleId"></param>
    public void UpdateUI(ushort iRoleId)
    {
        // Because OnOpenUI also sets m_RoleId, calling this with the already shown hero changes
        // nothing.
        if (m_RoleId == iRoleId)
        {
            // 若是相同則 不更新
            return;
        }

       
        m_RoleId = iRoleId;
        Singleton<EquipGem>.Inst.m_CurRoleId = iRoleId;
        m_RoleIndex = Singleton<Warrior>.Inst.GetWarriorIndex(iRoleId);
        UpdateHeroInfo(iRoleId);

        
        // Unlike OnOpenUI, the tab here always comes from Function.GetAboveBuleEquipIndex, not
        // from a caller.
        m_CurEquipIndex = Function.GetAboveBuleEquipIndex(m_RoleId);
        Singleton<EquipGem>.Inst.m_CurEquipIndex = Function.GetAboveBuleEquipIndex(m_RoleId);

        
        ShowCurEquipData(m_CurEquipIndex, ESelectSlotMod.AutoSelect);
        UpdateEquipList(m_RoleId);
    }


    /// <summary>
    /// Payload order is role id (ushort), tab index + 1 (byte), list gem id (ushort), slot index +
    /// 1 (byte). For example, tab 0 and slot 1 go out as bytes 1 and 2. It is sent when the confirm
    /// dialog returns True.
    /// </summary>
    public void Send_006_022_EquipGem()
    {
        Packet pkg = new Packet();
        pkg.Add(m_RoleId);
        pkg.Add((byte)(m_CurEquipIndex + 1));
        pkg.Add(m_CurTargetGemListId);
        pkg.Add((byte)(m_CurSlotIndex + 1));
        ClientSocket.Send((byte)6, (byte)22, pkg);
    }


    /// <summary>
    /// Only the money check uses this class's state. Role, tab and slot come from
    /// Singleton&lt;EquipGem&gt;.Inst, and the indices are sent 1-based.
    /// </summary>
    public void Send_006_023()
    {
        if (Singleton<Role>.Inst.roleData.money < m_CurMergeNeedMoney)
        {
            UIs.AddCenterMessage(Text.Get(700032));
        }
        else
        {
            Packet pkg = new Packet();
            pkg.Add(Singleton<EquipGem>.Inst.m_CurRoleId);
            pkg.Add((byte)(Singleton<EquipGem>.Inst.m_CurEquipIndex + 1));
            pkg.Add((byte)(Singleton<EquipGem>.Inst.m_CurClickSlotIndex + 1));
            ClientSocket.Send((byte)6, (byte)23, pkg);
        }
    }



    /// <summary>
    /// Hands the loop the table height, the current table position, the initial row count from
    /// m_CurShowGemList, the OnSetData callback, and m_Gem_List to receive the pooled rows.
    /// </summary>
    public void InitLoop()
    {
        MAX_TABLE_H = m_SpriteTable.height;
        m_MyGemLoop.InitGetComponent<MGem>(1, 7, new Vector2(0, MAX_TABLE_H), m_GemTable.transform.localPosition, m_CurShowGemList.Count,
             m_GemTable.transform, OnSetData, ref m_Gem_List);


    }
    /// <summary>
    /// Loads every gem in the bag into m_BagGemList, sorts it with Bag.SortHero and resizes the
    /// loop to that count. It is called after SetClickEquipGemData.
    /// </summary>
    public void UpdateGemList()
    {
        m_BagGemList = Singleton<Bag>.Inst.GetKindAllItem(EItem.Gem);
        m_BagGemList.Sort(Singleton<Bag>.Inst.SortHero);
        m_MyGemLoop.ReSetDataCount(m_BagGemList.Count);
    }

    /// <summary>
    /// Replaces the shown list with the gems for the given equipment type, sorts it, and rebuilds
    /// the loop with RsInit for the new count.
    /// </summary>
    public void UpdateGemList(EEquipType iEquipType)
    {
        m_CurShowGemList.Clear();
        m_CurShowGemList = Singleton<EquipGem>.Inst.GetGemForEquipType(iEquipType);
        m_CurShowGemList.Sort(Singleton<Bag>.Inst.SortHero);
        m_MyGemLoop.RsInit(m_CurShowGemList.Count);
    }

    #region Loop
    List<MyBagItem> GetGemForEquipType(EEquipType iEquipType)
    {
        List<MyBagItem> theShowList = new List<MyBagItem>();
        m_BagGemList = Singleton<Bag>.Inst.GetKindAllItem(EItem.Gem);
        
        switch (iEquipType)
        {
            case EEquipType.Weapon:                
                break;
            case EEquipType.HandJa:                
                break;
            case EEquipType.Necklace:                
                break;
            case EEquipType.Jewelry:               
                break;
            case EEquipType.Clothes:                
                break;
            case EEquipType.Ring:                
                break;
        }
        return theShowList;
    }
    /// <summary>
    /// iIndex is the data position and iAyID the pooled row. A row's icon is created once, the
    /// first time it has no frame. Rows past the end of m_CurShowGemList are hidden rather than
    /// bound.
    /// </summary>
    public void OnSetData(int iIndex, int iAyID)
    {
        MGem item = m_MyGemLoop.GetObject(iAyID).GetComponent<MGem>();
        if (item.m_ItemFrame == null)
        {
            item.CreatGemIcon(new Vector3(-140, 0, 0), 0.8f);

        }
        if (iIndex < m_CurShowGemList.Count)
        {            
            item.SetGemData(m_CurShowGemList[iIndex], m_ScrollParent);
            item.m_DataIndex = iIndex;
            if (m_CurTargetGemListId != 0)
                item.m_ItemFrame.SetSelect(m_CurTargetGemListId == m_CurShowGemList[iIndex].item.itemId);
            else
                item.m_ItemFrame.SetSelect(false);

            item.gameObject.SetActive(true);

        }
        else
        {
            item.gameObject.SetActive(false);
        }


    }
    #endregion

    /// <summary>
    /// Places the hero portrait and a 0.8-scaled equipment frame, with its particle object, into
    /// the top info bar.
    /// </summary>
    void CreatIcon()
    {
        Vector3 pos = new Vector3(-110, 1.5f, 0);

        GameObject item = UIs.GetUI<UIFrame>().CreatHeroFrame(Vector3.one, pos, m_TopInfoParent, true);
        m_HeroFrame = item.GetComponent<UIHeroFrame>();

        item = UIs.GetUI<UIFrame>().GetItemFrameObj
            (
                false, false, false, false, false, true, true, false
            );
        item.transform.parent = m_TopInfoParent.transform;
        item.transform.localScale = new Vector3(m_ItemScale, m_ItemScale, m_ItemScale);
        item.transform.localPosition = new Vector3(-36.7f, 3.6f, 0f);
        item.SetActive(true);
        m_CurItmeFrame = item.GetComponent<UIItemFrame>();
        m_CurItmeFrame.InitEquipParticleObj(m_ItemScale);
    }
    /// <summary>
    /// Clones the tab template six times, 78.2 units apart downward, so tab 2 sits at y = -156.4.
    /// The background sprite is found at the child path "Animation/Background", and the template is
    /// hidden afterwards.
    /// </summary>
    void CreatEquipList()
    {
        float ItemDis = 78.2f;
        m_EquipGrid = new MEquipGem[MAX_EQUIP_COUNT];
        m_EquipBgs = new UISprite[MAX_EQUIP_COUNT];
        m_EquipBtns = new UIButton[MAX_EQUIP_COUNT];
        for (int i = 0; i < m_EquipGrid.Length; i++)
        {
            GameObject InforAt = Instantiate(m_EquipTmp.gameObject) as GameObject;
            m_EquipGridParent.AddChild(InforAt);
            InforAt.transform.localScale = Vector3.one;
            InforAt.transform.localPosition = new Vector3(0, -i * ItemDis, 0);
            m_EquipGrid[i] = InforAt.GetComponent<MEquipGem>();
            m_EquipGrid[i].Init();
            m_EquipGrid[i].m_EquipIndex = i;
            m_EquipGrid[i].m_eEquipType = (EEquipType)i;
            m_EquipBgs[i] = InforAt.FindChild("Animation/Background").GetComponent<UISprite>();
            m_EquipBtns[i] = InforAt.GetComponent<UIButton>();
        }

        m_EquipTmp.SetActive(false);
    }


    /// <summary>
    /// Clones the slot template MAX_GEM_COUNT times, 85 units apart downward, each with a
    /// 0.7-scaled icon at x = -140. The template is then hidden.
    /// </summary>
    void CreatGemSlot()
    {
        float ItemDis = 85;
        m_CurEquipGems = new MGem[MAX_GEM_COUNT];
        for (int i = 0; i < m_CurEquipGems.Length; i++)
        {
            GameObject slotAt = Instantiate(m_GemTmp.gameObject) as GameObject;
            m_GemParent.AddChild(slotAt);
            slotAt.transform.localScale = Vector3.one;
            slotAt.transform.localPosition = new Vector3(0, -i * ItemDis, 0);
            m_CurEquipGems[i] = slotAt.GetComponent<MGem>();
            m_CurEquipGems[i].m_SlotIndex = i;
            m_CurEquipGems[i].CreatGemIcon(new Vector3(-140, 0, 0), 0.7f);
        }

        m_GemTmp.SetActive(false);
    }
    /// <summary>
    /// Converts the role id to a warrior index, then fills each tab with its bag entry and that
    /// entry's item data, using the tab index as the equipment type.
    /// </summary>
    public void UpdateEquipList(ushort iRoleId)
    {
        
        ushort checkId = Singleton<Warrior>.Inst.GetWarriorIndex(iRoleId);
        

        for (int i = 0; i < m_EquipGrid.Length; i++)
        {
            WarriorBagData WarriorEquipId = Singleton<Warrior>.Inst.GetWarriorBag((ushort)checkId, i);
            ItemData NowData;
            Singleton<Data>.Inst.itemData.TryGetValue((ushort)WarriorEquipId.Id, out NowData);
            m_EquipGrid[i].SetData((EEquipType)i, NowData, WarriorEquipId);
        }
    }

    /// <summary>
    /// The portrait takes the role id cast to byte, while the name comes from the saved warrior
    /// data found by index.
    /// </summary>
    void UpdateHeroInfo(ushort iRoleId)
    {
        m_HeroFrame.SetRelationHeroPic((byte)iRoleId);
        WarriorSaveData NowtHeroSaveData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(iRoleId));
        m_LabHeroName.text = WarriorUtil.NpcName(NowtHeroSaveData, false);
    }

    /// <summary>
    /// Lights exactly the tab at iEquipIndex; an index outside 0 to 5 leaves every tab dark.
    /// </summary>
    void SetTabState(int iEquipIndex)
    {
        for (int i = 0; i < MAX_EQUIP_COUNT; i++)
        {
            if (i != iEquipIndex)
            {
                m_EquipBgs[i].spriteName = BUTTON_DARK;
                m_EquipBtns[i].normalSprite = BUTTON_DARK;
                m_EquipBtns[i].hoverSprite = BUTTON_DARK;
            }
            else
            {
                MEquipGem eq = m_EquipGrid[i];

                m_EquipBgs[i].spriteName = BUTTON_LIGHT;
                m_EquipBtns[i].normalSprite = BUTTON_LIGHT;
                m_EquipBtns[i].hoverSprite = BUTTON_LIGHT;
            }
        }
    }

    /// <summary>
    /// All slot buttons are hidden first. Purple, Gold and GoldOne open every slot, Blue opens slot
    /// 0 and locks the last, and White and Green lock both. A filled open slot gets its button,
    /// plus the plus marker when IsThisGemCanUpgrad agrees. Other colors only hide the buttons.
    /// </summary>
    void UpdateCruEquipGem(EItemColor iEquipColor, ushort[] iGemsIds)
    {

        for (int q = 0; q < m_CurEquipGems.Length; q++)
        {
            m_CurEquipGems[q].m_BtnObj.SetActive(false);
        }
        switch (iEquipColor)
        {
            case EItemColor.Purple:
            case EItemColor.Gold:
            case EItemColor.GoldOne:
                {
                    for (int i = 0; i < m_CurEquipGems.Length; i++)
                    {
                        m_CurEquipGems[i].SlotOnEmpty();
                        if (iGemsIds[i] != 0)
                        {
                            ItemData datanow;
                            Singleton<Data>.Inst.itemData.TryGetValue((ushort)iGemsIds[i], out datanow);
                            m_CurEquipGems[i].SetGemData(datanow);
                            m_CurEquipGems[i].m_BtnObj.SetActive(true);
                            if (Singleton<EquipGem>.Inst.IsThisGemCanUpgrad(datanow.Id, iEquipColor))     //判定是否可升级
                            {
                                m_CurEquipGems[i].m_PlusObj.SetActive(true);
                            }

                        }
                    }
                }
                break;
            case EItemColor.Blue:     //{1,0}
                {
                    m_CurEquipGems[0].SlotOnEmpty();
                    if (iGemsIds[0] != 0)
                    {
                        ItemData datanow;
                        Singleton<Data>.Inst.itemData.TryGetValue((ushort)iGemsIds[0], out datanow);
                        m_CurEquipGems[0].SetGemData(datanow);
                        m_CurEquipGems[0].m_BtnObj.SetActive(true);
                        if (Singleton<EquipGem>.Inst.IsThisGemCanUpgrad(datanow.Id, iEquipColor))     //判定是否可升级
                        {
                            m_CurEquipGems[0].m_PlusObj.SetActive(true);
                        }

                    }
                    m_CurEquipGems[(int)MAX_GEM_COUNT - 1].SlotOnLock();
                }
                break;
            case EItemColor.White:
            case EItemColor.Green:        //{0,0}
                {
                    for (int i = 0; i < m_CurEquipGems.Length; i++)
                    {
                        m_CurEquipGems[i].SlotOnLock();
                    }
                }
                break;
        }

    }
    public void UpdateCruEquipGem(int iEquipIndex)
    {
        WarriorBagData theEquipData = Singleton<Warrior>.Inst.GetWarriorBag((ushort)m_RoleIndex, iEquipIndex);
    }

    /// <summary>
    /// Shows the equipment icon and name and stores its color in Singleton&lt;EquipGem&gt;.Inst.
    /// The color then sets the hint text and the slot layout.
    /// </summary>
    void ShowEquipData(int iEquipIndex)
    {
        if (iEquipIndex > 6)
        {
            D.LogWarning("裝備Index超出陣列");
            return;
        }
        WarriorBagData EquipData = Singleton<Warrior>.Inst.GetWarriorBag(m_RoleIndex, iEquipIndex);

       
        m_CurItmeFrame.SetEquipItem((ushort)EquipData.Id);
        ItemUtil.SetItemLabelName(m_LabEQuipName, (ushort)EquipData.Id);

        ItemData itemdata;

        Singleton<Data>.Inst.itemData.TryGetValue((ushort)EquipData.Id, out itemdata);
        Singleton<EquipGem>.Inst.m_CurClickEquipColor = itemdata.color;
        SetInfoWord(itemdata.color);
        UpdateCruEquipGem(itemdata.color, EquipData.GemID);  //判定目前裝備孔狀態
    }

    void SetInfoWord(EItemColor iItemColor)
    {
        // The label is shown first and hidden again for colors that have no hint text.
        m_LabInfoWord.SetActive(true);
        // Blue, Purple, and Gold/GoldOne each pick a hint text; every other color hides the label.
        switch (iItemColor)
        {
            case EItemColor.Blue:           //第一格藍字
                m_LabInfoWord.text = Text.Get(700186);
                break;
            case EItemColor.Purple:
                m_LabInfoWord.text = Text.Get(700187);
                break;
            case EItemColor.Gold:
            case EItemColor.GoldOne:   //兩格藍字
                m_LabInfoWord.text = Text.Get(700188);
                break;
            default:
                m_LabInfoWord.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// A negative index returns early and keeps the previous highlight; an index past the slots
    /// leaves all of them unlit.
    /// </summary>
    void SetTargetGemIcon(int iSlotIndex)
    {
        if (iSlotIndex < 0)
        {
            return;
        }
        for (int i = 0; i < m_CurEquipGems.Length; i++)
        {
            if (i == iSlotIndex)
            {
                m_CurEquipGems[i].m_ItemFrame.SetSelect(true, true);
            }
            else
            {
                m_CurEquipGems[i].m_ItemFrame.SetSelect(false);
            }
        }
    }

    /// <summary>
    /// Clears the slot-side selection and every slot highlight, but leaves m_CurSlotIndex
    /// untouched.
    /// </summary>
    void CloseTargetGemIcon()
    {
        m_CurEquipGemIndex = -1;
        m_CurTargetEquipGemId = 0;
        for (int i = 0; i < m_CurEquipGems.Length; i++)
        {
            m_CurEquipGems[i].m_ItemFrame.SetSelect(false);
        }

    }
    /// <summary>
    /// Clears highlights on the pooled rows only. OnSetData recomputes them from
    /// m_CurTargetGemListId whenever rows rebind.
    /// </summary>
    void CloseTargetGemLisIcon()
    {
        for (int i = 0; i < m_Gem_List.Count; i++)
        {
            m_Gem_List[i].m_ItemFrame.SetSelect(false);
        }

    }

    /// <summary>
    /// The tab index must be stored before SelectSlot, because SetClickEquipGemDataVer2 reads
    /// m_CurEquipIndex to look up the slot's gem.
    /// </summary>
    public void ShowCurEquipData(int iEquipIndex, ESelectSlotMod iSelecMod)
    {
        m_CurEquipIndex = iEquipIndex;
        Singleton<EquipGem>.Inst.m_CurEquipIndex = iEquipIndex;
        CloseTargetGemIcon();
        SetTabState(iEquipIndex);
        ShowEquipData(iEquipIndex);
        SelectSlot(iEquipIndex, iSelecMod);

        UpdateGemList((EEquipType)iEquipIndex);
    }

    /// <summary>
    /// AutoSelect takes the first empty open slot. If there is none and the color's byte value is
    /// above Blue's, slot 0 is chosen; otherwise nothing is selected. Any other mode reuses
    /// m_CurSlotIndex. For example, Purple with GemID[0] == 0 selects and highlights slot 0.
    /// </summary>
    public void SelectSlot(int iEquipIndex, ESelectSlotMod iSelecMod)    //选格子
    {
        WarriorBagData EquipData = Singleton<Warrior>.Inst.GetWarriorBag(m_RoleIndex, iEquipIndex);
        CloseTargetGemIcon();
        ItemData nowEquipdata = new ItemData();
        int SelectSlotIndex = -1;
        if (iSelecMod == ESelectSlotMod.AutoSelect)
        {
            SelectSlotIndex = GetEquipEmptyIndex(EquipData);
            if (SelectSlotIndex >=0)
            {
                SetTargetGemIcon(SelectSlotIndex);
            }
            else
            {
                if (Singleton<Data>.Inst.itemData.TryGetValue((ushort)EquipData.Id, out nowEquipdata))
                {
                    if ((byte)nowEquipdata.color > (byte)EItemColor.Blue)
                    {
                        SelectSlotIndex = 0;
                        SetTargetGemIcon(SelectSlotIndex);         //从格子1开始选
                    }
                }
            }

        }
        else
        {
            SelectSlotIndex = m_CurSlotIndex;
            SetTargetGemIcon(SelectSlotIndex);
        }

        // With no slot chosen, the selection fields keep their earlier values; OnClick_Equip
        // resets them to -1 beforehand.
        if (SelectSlotIndex < 0)
        {
            return;
        }
        MGem theGemData = m_CurEquipGems[SelectSlotIndex];
        SetClickEquipGemDataVer2(theGemData);




    }

    bool IsEquipHaveEmptySlot(WarriorBagData iEquipData)
    {
        bool result = false;
        ItemData nowEquipdata;
        if (Singleton<Data>.Inst.itemData.TryGetValue((ushort)iEquipData.Id, out nowEquipdata))
        {
            switch (nowEquipdata.color)
            {
                case EItemColor.Gold:
                    for (int i = 0; i < iEquipData.GemID.Length - 1; i++)
                    {
                        if (iEquipData.GemID[i] == 0)
                        {
                            result = true;
                            break;
                        }
                    }
                    break;
                case EItemColor.Purple:
                    if (iEquipData.GemID[0] == 0)
                    {
                        result = true;
                    }
                    break;
                default:
                    break;
            }
        }
        return result;
    }
    /// <summary>
    /// For Purple, Gold and GoldOne, returns the first zero GemID entry before the last one; for
    /// Blue, returns slot 0 only if it is empty. Otherwise, or when the item is not found, it
    /// returns -1.
    /// </summary>
    int GetEquipEmptyIndex(WarriorBagData iEquipData)
    {
        int result = -1;
        ItemData nowEquipdata;
        if (Singleton<Data>.Inst.itemData.TryGetValue((ushort)iEquipData.Id, out nowEquipdata))
        {
            switch (nowEquipdata.color)
            {
                case EItemColor.Purple:
                case EItemColor.Gold:
                case EItemColor.GoldOne:
                    for (int i = 0; i < iEquipData.GemID.Length - 1; i++)
                    {
                        if (iEquipData.GemID[i] == 0)
                        {
                            result = i;
                            break;
                        }
                    }
                    break;
                case EItemColor.Blue:
                    if (iEquipData.GemID[0] == 0)
                    {
                        result = 0;
                    }
                    break;
                default:
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the merge entry's compositeMoney, or 1 when iequipMergeId has no entry.
    /// </summary>
    public uint GetGemMergeMoney(ushort iequipMergeId)
    {
        uint result = 1;
        MergeData thedata;
        if (Singleton<Data>.Inst.mergeData.TryGetValue(iequipMergeId, out thedata))
        {
            result = thedata.compositeMoney;
        }
        return result;
    }

    /// <summary>
    /// Unlike GetEquipEmptyIndex, ignores the item color and keeps the last zero entry before the
    /// final one, or -1 if there is none.
    /// </summary>
    public int GetEquipEmptySlot(int iEquipIndex)
    {
        int result = -1;
        WarriorBagData EquipData = Singleton<Warrior>.Inst.GetWarriorBag(m_RoleIndex, iEquipIndex);
        for (int i = 0; i < EquipData.GemID.Length - 1; i++)
        {
            if (EquipData.GemID[i] == 0)
            {
                result = i;
            }
        }
        return result;
    }


    public void OnClicl_Close()
    {
        UIs.CloseUI<UIEquipGem>();
    }

    /// <summary>
    /// Clears the slot selection in both places so AutoSelect chooses afresh for the clicked tab.
    /// </summary>
    public void OnClick_Equip(GameObject iObj)
    {
        MEquipGem theMEquipGem = iObj.GetComponent<MEquipGem>();
        m_CurSlotIndex = -1;
        Singleton<EquipGem>.Inst.m_CurClickSlotIndex = -1;
        ShowCurEquipData(theMEquipGem.m_EquipIndex, ESelectSlotMod.AutoSelect);

    }

    public void SetCurEquipGemData(int iEquipIndex)
    {

    }
    public void OnClick_EquipGem(GameObject iObj)
    {
        MGem theGemData = iObj.GetComponent<MGem>();
        SetClickEquipGemData(theGemData);


    }

    /// <summary>
    /// Records the clicked slot in this class and in the singleton, reads that slot's gem id from
    /// the warrior bag, and highlights Empty and ImIn slots. Lock is recorded but not highlighted.
    /// The bag gem list is refreshed last.
    /// </summary>
    public void SetClickEquipGemData(MGem _GemData)
    {
        m_CurClickEquipGemData = _GemData;
        m_CurClickSlotState = _GemData.m_eSlotState;
        m_CurSlotIndex = _GemData.m_SlotIndex;
        Singleton<EquipGem>.Inst.m_CurClickSlotIndex = m_CurSlotIndex;
        Singleton<EquipGem>.Inst.m_eCurClickSlotState = m_CurClickSlotState;
        m_CurTargetEquipGemId = Singleton<Warrior>.Inst.GetWarriorGemID((ushort)m_RoleIndex, (byte)m_CurEquipIndex, m_CurSlotIndex);
        Singleton<EquipGem>.Inst.m_CurClickInEquipGemId = m_CurTargetEquipGemId;
        switch (_GemData.m_eSlotState)
        {
            case ESlotState.Empty:
                SetTargetGemIcon(_GemData.m_SlotIndex);
                break;
            case ESlotState.ImIn:
                SetTargetGemIcon(_GemData.m_SlotIndex);
                break;
            case ESlotState.Lock:
                break;
        }
        UpdateGemList();
    }

    /// <summary>
    /// Same state updates as SetClickEquipGemData, without the highlight or list refresh;
    /// SelectSlot already highlights before calling it.
    /// </summary>
    public void SetClickEquipGemDataVer2(MGem _GemData)
    {
        m_CurClickEquipGemData = _GemData;
        m_CurClickSlotState = _GemData.m_eSlotState;
        m_CurSlotIndex = _GemData.m_SlotIndex;
        Singleton<EquipGem>.Inst.m_eCurClickSlotState = _GemData.m_eSlotState;
        Singleton<EquipGem>.Inst.m_CurClickSlotIndex = _GemData.m_SlotIndex;
        m_CurTargetEquipGemId = Singleton<Warrior>.Inst.GetWarriorGemID((ushort)m_RoleIndex, (byte)m_CurEquipIndex, m_CurSlotIndex);
        Singleton<EquipGem>.Inst.m_CurClickInEquipGemId = m_CurTargetEquipGemId;
    }

    public void OnClick_ListGem(GameObject iObj)
    {
    }

    /// <summary>
    /// Sends the socketing packet only on True; the dialog is closed for every result.
    /// </summary>
    void CheckEquipCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                Send_006_022_EquipGem();
                break;
            case UICheckBox.ECheckResult.False:
            default:
                break;
        }

        UIs.CloseUI<UICheckBox>();
    }
    public bool IsInserGemLegal(ushort iInserGemId)
    {
        bool result = true;
        if (Singleton<Warrior>.Inst.IsGemSameType(iInserGemId, m_CurTargetEquipGemId))
        {

        }
        return result;
    }

    public void ParticleTest()
    {
        for (int i = 0; i < m_CurEquipGems.Length; i++)
        {
            Effect.Play(5018,
                        false,
                        5,
                       m_CurEquipGems[i].m_ItemFrame.transform,
                        1f,
                        0);
        }

    }
    /// <summary>
    /// The sound plays before the slot check, so it plays even when no effect follows. The effect
    /// is attached under the selected slot's particle parent.
    /// </summary>
    public void SetParticle(EParticleType iPartiType)
    {
        Audio.PlaySound(30006);
        if (m_CurSlotIndex > m_CurEquipGems.Length - 1)
        {
            return;
        }
        switch (iPartiType)
        {
            case EParticleType.Instal:         //蓋印 
                Effect.Play(5118,
                        false,
                        5,
                        m_PaticleParenrAry[m_CurSlotIndex].transform,
                        Vector3.zero,
                         0,
                        true);
                break;
            case EParticleType.Upgrad:
                Effect.Play(5014,
                        false,
                        5,
                        m_PaticleParenrAry[m_CurSlotIndex].transform,
                        Vector3.zero,
                        0,
                        true);         //升級
                break;
        }
    }
}
