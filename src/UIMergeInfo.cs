/*
 * Drives a merge and upgrade panel. Init builds the product frame, the three material slots, the
 * selection trail stack and the where-to-get list, and wires the buttons, so it must run before
 * SetMergeInfo, which uses the stack. SetMergeInfo loads the chosen item's recipe and clears the
 * trail; clicking a material or a trail entry calls SetMaterialInfo, which shows either that
 * material's own recipe or, when it has none, the places it can be obtained. Each selection is
 * pushed onto a stack of MaterialData, or pops the stack back to it if it is already there, and
 * SetDragMaterialDetail lays the stack out as a horizontal trail. The merge button checks bag
 * space, money and material counts before sending a merge or upgrade request, and the Rec methods
 * are the refresh or close hooks for success.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIMergeInfo : MonoBehaviour {
    // 合成產出道具的參數 //
    private const int PRODUCT_POS_X = -143;
    private const int PRODUCT_POS_Y = 163;

    // 合成素材的參數 //
    private const byte MATERIAL_NUM = 3;
    /// <summary>
    /// Slot i sits at y = 30 - 77 * i, so the three slots land at 30, -47 and -124, all at x =
    /// -150.
    /// </summary>
    private const int MATERIAL_START_POS_X = -150;
    private const int MATERIAL_START_POS_Y = 30;
    private const int MATERIAL_GAP_Y = 77;
    private const float MATERIAL_SCALE = 0.8f;

    // 合成素材的參數 //
    private const int DRAG_SCROLLVIEW_ENABLE_NUM = 4;
    /// <summary>
    /// Trail entry j sits at x = -90 + 90 * j, so the first four land at -90, 0, 90 and 180; from
    /// DRAG_SCROLLVIEW_ENABLE_NUM entries up, the trail scrolls.
    /// </summary>
    private const int DRAG_MATERIAL_POS_X = -90;
    private const int DRAG_MATERIAL_POS_Y = 0;
    private const int DRAG_MATERIAL_POS_GAP = 90;
    
    // 合成需求清單的參數 //
    private const int DETAIL_ITEM_GAP_X = 0;
    /// <summary>
    /// Detail rows are spaced 70 apart vertically with no horizontal offset; these are passed to
    /// the scroll view in InitDetailScrollView.
    /// </summary>
    private const int DETAIL_ITEM_GAP_Y = 70;

    // SpringPanel的參數 //
    private const int SPRINGPANEL_START_POS_X = 10;

    // 特殊關卡ID的範圍 //
    private const int SPECIAL_STAGE_ID_MIN = 200;
    /// <summary>
    /// Stage IDs strictly between the two bounds, 201 to 299, are treated as special jump targets;
    /// 200 and 300 themselves take the normal stage path.
    /// </summary>
    private const int SPECIAL_STAGE_ID_MAX = 300;

    // 產出道具 //
    private UIItemFrame m_ProductScript;
    public UILabel m_productNumLabel;
    /// <summary>
    /// Required count copied from the last clicked material; shown as the needed half of the
    /// owned/needed figure for merge recipes.
    /// </summary>
    private int m_ProductNum;

    public GameObject m_MaterialBakObj;
    public UIMaterialItem[] m_MaterialScriptAy;
    // 拖動式背包的素材道具(Backup) //
    public UIDragMaterialItem m_DragMaterialBak;
    // 拖動式背包的ScrollView //
    public UIScrollView m_DragParentScript;
    // 選過的素材堆疊 //
    private Stack<MaterialData> m_DragMaterialDataStack;
    // 拖動式背包的素材清單 //
    private List<UIDragMaterialItem> m_DragMaterialList;    

    // 哪裡獲得ScrollView //
    public UIScrollViewEx m_DetailScrollEx;
    // 哪裡獲得道具(Backup) //
    public GameObject m_DetailObjBak;
    // 哪裡獲得清單 //
    public List<UIMergeDetailItem> m_DetailItemScriptList;
    /// <summary>
    /// Backing data for the detail scroll view; SetItemDetail swaps in a new list, and
    /// OnSetDetailData reads this field on each call, so rows fill from the latest list.
    /// </summary>
    public List<DetailItemData> m_DetailDataList;

    // 合成或產出道具的名稱 //
    public UILabel m_ItemNameLabel;
    // 合成費用的Label //
    public UILabel m_MergePriceLabel;
    // 合成按鈕的Label //
    public UILabel m_MergeBtnNamelabel;
    public UILabel m_SpendTitleLabel;
    // 合成按鈕的物件 //
    public GameObject m_MergeBtnObj;
    // 退回按鈕的物件 //
    public GameObject m_BackBtnObj;

    // ScrollView //
    public UIScrollView m_ScrollView;
    
    // ScrollView內的 //
    public GameObject m_EachMergeItemBak;
    public GameObject m_MergeObj;
    public GameObject m_WhereGetObj;

    // 玩家所選擇的道具資料 //
    private ItemData m_OriItemData;
    /// <summary>
    /// Item currently shown and its recipe, both replaced by the lookups in SetMergeInfo and
    /// SetMaterialInfo; m_OriItemData above is the recipe's base material, read by the upgrade
    /// checks.
    /// </summary>
    private ItemData m_ItemData;
    private MergeData m_MergeData;
    
    public UIPropsWarrioHintSet m_HintScript;
    /// <summary>
    /// Latest selection; CheckDragMaterialList pushes it onto the trail or pops the trail back to
    /// it, and it is set even when a click is then ignored.
    /// </summary>
    public MaterialData m_NowMaterialData;

    // 哪裡沒有Label //
    public GameObject m_NoDetailLabelObj;

    // 滿等級圖 //
    public GameObject m_MaxIconObj;
    public GameObject m_InfoObj;

    // 初始化物品框、與事件 //
    public void Init() {
        // Every step here must run before SetMergeInfo: the trail stack, material slots and
        // product frame are created here and used directly there.
        InitProductItem();
        InitMaterialItem();
        InitDragMaterialItem();
        InitDetailScrollView();
        InitBtnEvent();
    }

    // 初始化合成物品 //
    private void InitProductItem() {
        // Borrows an item frame object from the UIFrame UI and reparents it under the merge panel
        // as the product display.
        UIFrame UIScript = UIs.GetUI<UIFrame>();
        GameObject go = UIScript.GetItemFrameObj();
        go.transform.parent = m_MergeObj.transform;
        go.transform.localPosition = new Vector3(PRODUCT_POS_X, PRODUCT_POS_Y, 0);
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        m_ProductScript = go.GetComponent<UIItemFrame>();
    }

    // 初始化合成素材 //
    private void InitMaterialItem() {
        m_MaterialScriptAy = new UIMaterialItem[MATERIAL_NUM];
        for (int i = 0; i < MATERIAL_NUM; i++) {
            // Clones the material template once per slot; each clone's "Material" child routes
            // clicks to OnMaterialClicked.
            GameObject go = Instantiate(m_MaterialBakObj, Vector3.zero, Quaternion.identity) as GameObject;
            go.name = "Material_" + (i+1);
            go.transform.parent = m_MergeObj.transform;
            go.transform.localPosition = new Vector3(MATERIAL_START_POS_X, MATERIAL_START_POS_Y - MATERIAL_GAP_Y * i, 0);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            UIMaterialItem Script = go.GetComponent<UIMaterialItem>();
            Script.Init();
            UIEventListener.Get(Script.FindChild("Material").gameObject).onClick = OnMaterialClicked;
            m_MaterialScriptAy[i] = Script;
        }
    }

    // 初始化合成拖曳背包 //
    private void InitDragMaterialItem() {
        // The stack holds the selection trail with the newest entry on top; the list holds the
        // trail's view objects, which are only ever added to and reused.
        m_DragMaterialDataStack = new Stack<MaterialData>();
        m_DragMaterialList = new List<UIDragMaterialItem>();
        m_DragMaterialBak.Init();
    }

    // 初始化哪裡獲得 //
    private void InitDetailScrollView() {
        m_DetailItemScriptList = new List<UIMergeDetailItem>();
        m_DetailDataList = new List<DetailItemData>();
        // Starts with an empty data list (count 0); SetItemDetail later supplies data and calls
        // RsInit with the real count, and OnSetDetailData fills each visible row.
        m_DetailScrollEx.InitGetComponent<UIMergeDetailItem>(1, 9, new Vector2(DETAIL_ITEM_GAP_X, DETAIL_ITEM_GAP_Y), m_DetailObjBak.transform.localPosition, m_DetailDataList.Count, m_DetailObjBak.transform, OnSetDetailData, ref m_DetailItemScriptList, OnDetailItemClicked);
    }

    // 初始化合成按鈕與退回按鈕的事件 //
    private void InitBtnEvent() {
        UIEventListener.Get(m_MergeBtnObj).onClick = OnMergeBtnClicked;
        UIEventListener.Get(m_BackBtnObj).onClick = OnBackBtnClicked;
    }

    // 初始化拖曳式背包的物件 //
    private void InstDragMaterialObj() {
        // Clones the trail template under the scroll view; it stays at zero until
        // SetDragMaterialDetail positions and shows it.
        GameObject go = Instantiate(m_DragMaterialBak.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
        go.transform.parent = m_DragParentScript.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        UIEventListener.Get(go.FindChild("DragMaterial").gameObject).onClick = OnDragMaterialClicked;
        m_DragMaterialList.Add(go.GetComponent<UIDragMaterialItem>());
    }

    // 當合成素材被點擊時 //
    public void OnMaterialClicked(GameObject iObj) {
        // Clicks on the recipe's first material or on the item currently shown are ignored after
        // m_NowMaterialData is updated; any other material becomes the new selection and its
        // required count becomes m_ProductNum.
        MaterialData temp = iObj.gameObject.GetComponent<UIItemFrame>().m_MaterialData;
        // 等於UI背包中被點選的道具資料 //
        m_NowMaterialData = temp;
        
        // 如果不是最低等級且不是找回按鈕 //
        if (temp.materialID != m_MergeData.materialData[0].materialID && temp.materialID != m_ItemData.Id) {
            // 把素材需要的量傳給合成產出道具 //
            m_ProductNum = temp.num;

            // UI背包做的事件 //
            SetMaterialInfo(temp.materialID);
        }
    }

    // 當拖曳式合成素材被點擊時 //
    public void OnDragMaterialClicked(GameObject iObj) {
        // Same as OnMaterialClicked except only the item currently shown is ignored, so trail
        // entries can be reselected; CheckDragMaterialList then pops the trail back to that entry.
        MaterialData temp = iObj.gameObject.GetComponent<UIItemFrame>().m_MaterialData;
        // 等於UI背包中被點選的道具資料 //
        m_NowMaterialData = temp;

        // 如果不是找回按鈕 //
        if (temp.materialID != m_ItemData.Id) {
            // 把素材需要的量傳給合成產出道具 //
            m_ProductNum = temp.num;

            // UI背包做的事件 //
            SetMaterialInfo(temp.materialID);
        }    
    }

    // 當哪裡獲得物品道具被點擊時 //
    public void OnDetailItemClicked(GameObject iObj) {
        // Routes by source: non-mall entries go by stage ID, mall entries by mall type, with the
        // general mall as the fallback.
        UIMergeDetailItem tempScript = iObj.GetComponent<UIMergeDetailItem>();
        DetailItemData tempData = tempScript.m_DetailItemData;
        // 如果不是在商城的物品 //
        if (!tempData.m_IsFromMall) {
            // Normal stages open stage info only if CheckStageSign passes; otherwise the click
            // does nothing.
            ushort tempStageID = tempData.m_StageData.m_ID;
            // 如果是特殊關卡的ID //
            if (tempStageID > SPECIAL_STAGE_ID_MIN && tempStageID < SPECIAL_STAGE_ID_MAX) {
                // IDs in the special range that match no case below do nothing.
                switch ((ESpecialStageID)tempStageID) {
                    case ESpecialStageID.BraveAndWise: // 如果是僧徒試煉 //
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.PSStart, false, EWhereToGuild.Main);
                        break;
                    case ESpecialStageID.FifteenGift:
                        // While IsIn22DaysTime is true the jump is refused and only a message is
                        // shown.
                        if (Singleton<Welfare>.Inst.IsIn22DaysTime()) {
                            UIs.AddCenterMessage(Text.Get(ETextID.Revise), false);
                            return;
                        }else{
                            Singleton<UILink>.Inst.OpenUI(EJumpInterface.Love15Gift, false, EWhereToGuild.Main);
                        }
                        break;
                    case ESpecialStageID.GameZone: // 如果是英雄微章 //
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.HeroDvasp, false, EWhereToGuild.Main);
                        break;
                    case ESpecialStageID.SurpriseGift:
                    case ESpecialStageID.FirstDeposit:
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.Deposit, false, EWhereToGuild.Main);
                        break;
                    case ESpecialStageID.DailyMission: // 如果是每日任務 //
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.DailyQuests, false, EWhereToGuild.Main);
                        break;
                    case ESpecialStageID.VIPBag:
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.VipStart, false, EWhereToGuild.Main);
                        break;
                    case ESpecialStageID.LegendBag:
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.LegedStart, false, EWhereToGuild.Main);
                        break;
                    case ESpecialStageID.EntertainCode:
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.Card, false, EWhereToGuild.Main);
                        break;
                    case ESpecialStageID.Achievement:
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.Achievement, false, EWhereToGuild.Main);
                        break;
                    case ESpecialStageID.SnatchScrap:
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.Pick, false, EWhereToGuild.Main);
                        break;
                    case ESpecialStageID.DailyLogin:
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.DailyEvent, false, EWhereToGuild.Main);
                        break;
                    case ESpecialStageID.Crusade:
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.Crusade, false, EWhereToGuild.Main);
                        break;
                    case ESpecialStageID.Trial:
                        Singleton<UILink>.Inst.OpenUI(EJumpInterface.Trial, false, EWhereToGuild.Main);
                        break;
                }
            }
            // 如果是一般的關卡ID //
            else if (Singleton<Role>.Inst.CheckStageSign(tempStageID)) {
                // 開啟單一關卡資訊 //
                UIs.OpenUI<UIStageInfo>(EStageInfoType.MergeInfo, tempStageID);
            }
        }
        // 如果是公會商城道具 //
        else if (tempData.m_MallType == EMallType.Society) {
            // The guild store opens only for players in a guild; others get a message.
            if (Singleton<Society>.Inst.m_IsHaveGuild) {
                UIs.OpenUI<UISociety>(EGuildChildUIType.Store, EWhereToGuild.RoleMoreInfo);
            }else{
                UIs.AddCenterMessage(Text.Get(ETextID.NotJoin), false);
            }
        }
        // 如果是競技場商城道具 //
        else if(tempData.m_MallType == EMallType.PVP) {
            Singleton<UILink>.Inst.OpenUI(EJumpInterface.PVP_Start, false, EWhereToGuild.Main);
        }
        // 如果是戰功 //
        else if(tempData.m_MallType == EMallType.BattleAchievement) {
            Singleton<UILink>.Inst.OpenUI(EJumpInterface.BattleAchievement, false, EWhereToGuild.Main);
        }
        // 如果是遠征 //
        else if(tempData.m_MallType == EMallType.Expedition) {
            Singleton<UILink>.Inst.OpenUI(EJumpInterface.Expedition, false, EWhereToGuild.Main);
        }
        // 非上述條件 //
        else{
            // 開啟商城 //
            UIs.OpenUI<UIMall>((byte)tempData.m_MallType);
        }
    }

    // 當設定各個物品的資料 //
    public void OnSetDetailData(int iDataIndex, int iObjIndex) {
        // 如果Index比數量小 //
        if (iDataIndex < m_DetailDataList.Count) {
            // 取得目前的物件，呼叫設定資訊的功能 //
            m_DetailItemScriptList[iObjIndex].SetDetailInfo(m_DetailDataList[iDataIndex]);
            // 開啟該物件 //
            m_DetailItemScriptList[iObjIndex].SetActive(true);
        }
        // 關閉物品道具 //
        else {
            // Rows whose data index runs past the list, e.g. index 5 with 4 entries, are hidden so
            // reused rows don't show old data.
            m_DetailItemScriptList[iObjIndex].SetActive(false);
        }
    }

    // 當開始合成按鈕或升級按鈕被按下時 //
    public void OnMergeBtnClicked( GameObject iObj ) {
        // isCheck and otherText record the first failure, so one message is shown per click.
        bool isCheck = true;
        string otherText = string.Empty;

        // 為升級裝備時點擊 //
        if (m_MergeData.btnShowType == (byte)EMergeBtnstatus.UPGRADE) {
            // 檢查是否可以花費金錢升級 //
            if (!ItemUtil.CheckItemUpgradeMoney(m_OriItemData)) {
                // Money is checked against the base material item, not the shown item; lacking
                // money also opens the silver purchase UI alongside the message.
                isCheck = false;
                otherText = Text.Get(ETextID.MoneyNotEnough);
                UIs.OpenUI<UIBuy_interface>(EUISell.BuySilver);
            }
            // 檢查裝備是否可以升級 //
            else if(!ItemUtil.IsItemCanUpgrade(m_OriItemData)) {
                isCheck = false;
                otherText = Text.Get(ETextID.UpgradeUnable);
            }
            // 如果可以 //
            if (isCheck) {
                // The upgrade request carries the hint panel's warrior ID and the shown item's
                // kind.
                Singleton<Bag>.Inst.SendUpgradeEquip(m_HintScript.m_WarriorID, (byte)m_ItemData.kind);
            }else{
                // 廣播文字 //
                UIs.AddCenterMessage(otherText, false);
            }
        }else{
            // 如果道具欄滿了且不是找回的道具 //
            if (Singleton<Bag>.Inst.IsBagFull() && !Singleton<Bag>.Inst.IsBagHasItem(m_MergeData.itemId)) {
                // A full bag blocks merging only when the bag holds none of the product yet; then
                // only the expand prompt shows and nothing is sent.
                Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByBag);
            }else{
                // 如果錢不夠 //
                if (Singleton<Role>.Inst.roleData.money < m_MergeData.compositeMoney) {
                    isCheck = false;
                    otherText = Text.Get(ETextID.MoneyNotEnough);
                    UIs.OpenUI<UIBuy_interface>(EUISell.BuySilver);
                }else {
                    // 閒置素材檢察，因為基本素材外還需要其他素材 //
                    for (int i = 1; i < m_MergeData.materialData.Length; i++) {
                        // 如果背包中素材的數量小於需要的數量 //
                        if (Singleton<Bag>.Inst.GetItemCount(m_MergeData.materialData[i].materialID) < m_MergeData.materialData[i].num) {                            
                            // The loop starts at index 1, so the base material at index 0 is not
                            // counted here; the first short material stops the loop.
                            isCheck = false;
                            otherText = Text.Get(ETextID.UpgradeUnable);
                            break;
                        }
                    }
                }
    
                // 如果可以合成 //
                if (isCheck) {
                    // Requests one merge of the product; RecMergeMaterialAction is the refresh
                    // hook for success.
                    Singleton<Bag>.Inst.SendMergeScrap(m_MergeData.itemId, 1);
                }else{
                    // 廣播文字 //
                    UIs.AddCenterMessage(otherText, false);
                }
            }
        }
    }

    // 當退回按鈕被點擊時 //
    // 退回按鈕的功能只是單純讓上一個道具像是被按下一樣 //
    public void OnBackBtnClicked( GameObject iObj ) {
        // Re-selects the entry just below the top of the trail, so the Back button acts as if that
        // earlier material were clicked. It needs at least two entries in the trail; with one or
        // none there is no earlier entry and nothing happens.
        if (m_DragMaterialDataStack.Count < 2) {
            return;
        }
        // Index Count - 2 is the view object for the entry just below the top, since
        // SetDragMaterialDetail puts the stack top at index Count - 1; e.g. with 3 entries this
        // clicks index 1 and the trail shrinks to 2.
        OnDragMaterialClicked(m_DragMaterialList[m_DragMaterialDataStack.Count - 1 - 1].FindChild("DragMaterial").gameObject);
    }

    // 點背景讓自己消失 //
    public void OnBGClicked(GameObject iObj) {
        // 結束合成 //
        m_HintScript.FoundryBack();
        // Ends the merge on the hint panel, then hides this panel; RecUpgradeEquipAction reuses
        // this with a null object.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the max-level icon in place of the info area; SetMergeInfo undoes this.
    /// </summary>
    public void SetMaxIcon() {
        m_MaxIconObj.SetActive(true);
        m_InfoObj.SetActive(false);
    }

    // 設定合成出口道具的資訊(只有第一次開啟時呼叫) //
    public void SetMergeInfo(ushort iItemID) {
        m_MaxIconObj.SetActive(false);
        m_InfoObj.SetActive(true);
        
        // 如果物品ID存在 //
        if (Singleton<Data>.Inst.itemData.TryGetValue(iItemID, out m_ItemData)) {
            // 如果物品的合成ID存在 //
            if (Singleton<Data>.Inst.mergeData.TryGetValue(m_ItemData.equipMergeID, out m_MergeData)) {
                // 如果合成需要的道具ID存在 //
                if (Singleton<Data>.Inst.itemData.ContainsKey(m_MergeData.materialData[0].materialID)) {
                    // m_OriItemData is replaced only when the base material exists in item data;
                    // otherwise the previous value remains and is what the upgrade checks read.
                    m_OriItemData = Singleton<Data>.Inst.itemData[m_MergeData.materialData[0].materialID];
                }
                // 清除堆疊 //
                m_DragMaterialDataStack.Clear();
                
                // 設定目前道具 //
                m_NowMaterialData = new MaterialData();
                // Seeds the trail: with the stack just cleared, CheckDragMaterialList pushes this
                // entry as the only one.
                m_NowMaterialData.materialID = iItemID;
                m_NowMaterialData.num = 1;
                
                // 設置哪裡獲得的合成道具 //
                SetMergeDetail();

                // 確保只有【DRAG_SCROLLVIEW_ENABLE_NUM】個物件數 //
                CheckDragMaterialList();

                // 設定拖動式背包幾個物品的資訊(主要是#2的資訊) //
                SetDragMaterialDetail();

                // 開啟UI介面 //
                m_MergeObj.SetActive(true);
                m_WhereGetObj.SetActive(false);
                gameObject.SetActive(true);
            }else{
                // On a failed lookup the panel is not opened and only a debug log is written.
                D.Log("No mergeData No = " + m_ItemData.equipMergeID + " Data");
            }
        }else{
            D.Log("No Material Item No = " + iItemID + " Data");
        }
    }

    // 設定合成道具的資訊 //
    private void SetMaterialInfo(ushort iItemID) {
        // 如果道具ID找得到 //
        if (Singleton<Data>.Inst.itemData.TryGetValue(iItemID, out m_ItemData)) {
            // 如果道具的合成ID找得到 //
            if (Singleton<Data>.Inst.mergeData.TryGetValue(m_ItemData.equipMergeID, out m_MergeData)) {
                // 設置哪裡獲得的合成道具 //
                SetMergeDetail();
                
                // 開啟UI介面 //
                m_MergeObj.SetActive(true);
                // Materials with a recipe show the merge view; others fall to the where-to-get
                // view. If the item ID itself is unknown, neither the views nor the trail change.
                m_WhereGetObj.SetActive(false);
            }else{
                // 設置哪裡獲得的道具 //
                SetItemDetail();
                
                // 開啟UI介面 //
                m_MergeObj.SetActive(false);
                m_WhereGetObj.SetActive(true);
            }

            // 確保只有【DRAG_SCROLLVIEW_ENABLE_NUM】個物件數 //
            CheckDragMaterialList();

            // 設定拖動式背包幾個物品的資訊(主要是#2的資訊) //
            SetDragMaterialDetail();
        }
    }

    // 設定拖動式背包幾個物品的資訊(主要是#2的資訊) //
    private void SetDragMaterialDetail() {        
        // 把所有物件先全部關掉 //
        for (int i = 0; i < m_DragMaterialList.Count; i++) {
            // Every view object is hidden and deselected first, so objects beyond the current
            // trail length stay hidden.
            m_DragMaterialList[i].SetSelect(false);
            m_DragMaterialList[i].SetActive(false);
        }

        // 記錄還有幾個實體數的物件沒有製作 //
        int tempCreateObjNum = 0;
        // View objects are only added, e.g. 2 existing and 5 entries creates 3 more; a shorter
        // trail reuses the first ones.
        if (m_DragMaterialList.Count < m_DragMaterialDataStack.Count) {
            tempCreateObjNum = m_DragMaterialDataStack.Count - m_DragMaterialList.Count;
        }

        // 增加數量 //
        if(tempCreateObjNum != 0) {
            for (int i = 0; i < tempCreateObjNum; i++) {
                InstDragMaterialObj();
            }
        }

        // Stack enumeration runs from top to bottom, so j counts down from Count - 1: the newest
        // entry lands at the highest index and rightmost x, the oldest at index 0, the only one
        // given true. With 3 entries, x is -90, 0 and 90 for indices 0, 1 and 2.
        int j = m_DragMaterialDataStack.Count - 1;
        foreach (MaterialData tempData in m_DragMaterialDataStack) {
            if(j == 0) {  
                m_DragMaterialList[j].SetDragMaterialInfo(tempData, true);
            }else {
                m_DragMaterialList[j].SetDragMaterialInfo(tempData, false);
            }
            // 設定位置 //
            m_DragMaterialList[j].transform.localPosition = new Vector3(DRAG_MATERIAL_POS_X + j * DRAG_MATERIAL_POS_GAP, DRAG_MATERIAL_POS_Y, 0);
            m_DragMaterialList[j].SetActive(true);
            j--;
        }

        // 設定最後才放進去的一個是選中的 //
        if (m_DragMaterialDataStack.Count != 0) {
            // The newest entry, at index Count - 1, is the highlighted one.
            m_DragMaterialList[m_DragMaterialDataStack.Count - 1].SetSelect(true);
        }

        // 檢察拖曳式背包是否要用ScrollView形式 //
        CheckDragScrollView();
    }
    
    // 設置合成道具的細節 //
    private void SetMergeDetail() {
        // count is the next free material slot, kept apart from i because empty recipe entries are
        // skipped.
        int count = 0;
        string tempBtnString = string.Empty;
        string otherString = string.Empty;
        
        // 目前有兩個功能，升級與合成 //
        switch (m_MergeData.btnShowType) {
            // 升級 //
            case (byte)EMergeBtnstatus.UPGRADE:
                // Upgrade hides the product count; merge shows owned/needed. Any other button type
                // leaves both labels empty and the count label as it was.
                tempBtnString = Text.Get(ETextID.Upgrade);
                otherString = Text.Get(ETextID.UpgradeNeed);
                SetProductNumLabel(false);
                break;
            // 合成 //
            case (byte)EMergeBtnstatus.MERGE:
                tempBtnString = Text.Get(ETextID.UI_JuanZhou_0019);
                otherString = Text.Get(ETextID.SpendResources);
                SetProductNumLabel(true);
                break;
        }
        m_MergeBtnNamelabel.text = tempBtnString;
        m_SpendTitleLabel.text = otherString;

        // 設置產出道具的資訊 //
        m_ProductScript.SetCommonInfoItem(m_ItemData.Id, false, 1u);
        // 設置名子 //
        ItemUtil.SetItemLabelName(m_ItemNameLabel, m_ItemData);
        ItemUtil.SetItemLabelColor(m_ItemNameLabel, m_ItemData, true);
        // 設置合成需求金額 //
        m_MergePriceLabel.text = m_MergeData.compositeMoney.ToString();
        
        // 如果沒錢 //
        if (Singleton<Role>.Inst.roleData.money < m_MergeData.compositeMoney) {
            // The price turns red when the player's money is below the cost, e.g. 900 against
            // 1000.
            m_MergePriceLabel.color = Color.red;
        }else{
            m_MergePriceLabel.color = Color.white;
        }

        // 關閉升階素材的視窗物件 //
        for (int i = 0; i < m_MaterialScriptAy.Length; i++) {
            // All slots are hidden first so slots beyond this recipe's materials stay hidden.
            m_MaterialScriptAy[i].SetActive(false);
        }

        // 設定升階素材狀態 //
        for (int i = 0; i < m_MergeData.materialData.Length; i++) {
            // ID為0即是沒東西了 //
            if (m_MergeData.materialData[i].materialID == 0) {
                // An ID of 0 marks an empty entry; non-empty entries pack into slots in order, so
                // [A, 0, B] fills slots 0 and 1, and only the entry from index 0 is flagged true.
                continue;
            }
            if (i == 0) {
                m_MaterialScriptAy[count].SetMaterialInfo(m_MergeData.materialData[i], true);
            }else{
                m_MaterialScriptAy[count].SetMaterialInfo(m_MergeData.materialData[i], false);
            }
            count++;
        }
    }

    // 設定產出物數量要求 //
    private void SetProductNumLabel(bool iIsLabelEnable) {
        // 如果數量Label啟動 //
        if (iIsLabelEnable) {
            // 格式為  數量/需要數量 //
            string tempNumString = string.Empty;
            
            // The bag count is compared with m_ProductNum, the count taken from the last clicked
            // material; e.g. 3 owned of 5 shows "3/5" in red, 5 or more shows black.
            tempNumString = Singleton<Bag>.Inst.GetItemCount(m_MergeData.itemId) + "/" + m_ProductNum;
            if (Singleton<Bag>.Inst.GetItemCount(m_MergeData.itemId) < m_ProductNum) {
                m_productNumLabel.color = Color.red;
            } else {
                m_productNumLabel.color = Color.black;
            }
            m_productNumLabel.text = tempNumString;
        }
        // Visibility is set in both cases; the text and colour are set only when shown.
        m_productNumLabel.SetActive(iIsLabelEnable);
    }

    // 確保只有【DRAG_SCROLLVIEW_ENABLE_NUM】個物件數 //
    private void CheckDragMaterialList() {
        // 如果可能會有重複 //
        if (m_DragMaterialDataStack.Contains(m_NowMaterialData)) {
            // 相等的才不Pop //
            while(((MaterialData)m_DragMaterialDataStack.Peek()).materialID != m_NowMaterialData.materialID) {
                // Pops until the top's materialID matches the selection, so reselecting an earlier
                // entry drops everything after it: trail A, B, C with B selected becomes A, B.
                m_DragMaterialDataStack.Pop();
            }
        }else{
            // 設定拖曳式背包的道具資訊 //
            m_DragMaterialDataStack.Push(m_NowMaterialData);
        }
    }

    // 檢察拖曳式背包是否要用ScrollView //
    private void CheckDragScrollView() {
        // 如果比要開啟ScrollView的數量大於等於 //
        m_DragParentScript.enabled = (m_DragMaterialDataStack.Count >= DRAG_SCROLLVIEW_ENABLE_NUM);

        // From four entries the view scrolls and springs left by 10 plus 90 per entry past four: 4
        // entries target x = -10, 6 entries x = -190; fewer than four spring back to zero. The
        // returned spring's strength is then set to 5.
        if (m_DragMaterialDataStack.Count >= DRAG_SCROLLVIEW_ENABLE_NUM) {
            SpringPanel.Begin(m_DragParentScript.gameObject, new Vector3(-(SPRINGPANEL_START_POS_X + (m_DragMaterialDataStack.Count - DRAG_SCROLLVIEW_ENABLE_NUM) * DRAG_MATERIAL_POS_GAP), DRAG_MATERIAL_POS_Y, 0), 13f).strength = 5;
        }else{
            SpringPanel.Begin(m_DragParentScript.gameObject, Vector3.zero, 13f).strength = 5;
        }
    }

    // 獲得物品是在哪裡的 //
    private void SetItemDetail() {
        // Replaces m_DetailDataList with the sources for the shown item; the scroll view is hidden
        // first and shown again only when there are entries, otherwise the no-data label appears.
        m_DetailDataList = Singleton<Bag>.Inst.GetItemWhereGet(m_ItemData.Id);

        // 當素材清單關閉 //
        m_DetailScrollEx.SetActive(false);
        m_NoDetailLabelObj.SetActive(false);

        if (m_DetailDataList.Count == 0) {
            m_NoDetailLabelObj.SetActive(true);
        }else{
            // 開啟素材清單 //
            m_DetailScrollEx.SetActive(true);
            // 刷新 //
            m_DetailScrollEx.RsInit(m_DetailDataList.Count);
        }

        ItemUtil.SetItemLabelName(m_ItemNameLabel, m_ItemData);
        // 設置顏色 //
        ItemUtil.SetItemLabelColor(m_ItemNameLabel, m_ItemData, true);
    }

    // 當合成道具成功時 //
    public void RecMergeMaterialAction() {
        // 刷新合成需要道具的表格,主要是刷新數量導致能否合成的判定 //
        SetMergeDetail();
        // Plays an effect on the dialog layer at the product frame after the refresh.
        Effect.Play((ushort)5018, false, EffectLayer.Dialog, m_ProductScript.transform, Vector3.zero, 0, true, 60);
    }

    // 當強化裝備成功 //
    public void RecUpgradeEquipAction() {
        // A successful upgrade closes the panel the same way as a background click.
        OnBGClicked(null);
    }
}
