/*
 * Runs the equipment refining screen for one hero. It builds six slot frames and one large frame
 * for the selected piece, then shows each refinable attribute with stars and its gain or loss
 * against a saved snapshot. OnOpenUI and SwitchingItem choose a 1-based slot in m_EquipmentIndex
 * and take a snapshot of effect indices in m_EffectIdx. UpdateBase compares the bag's current
 * indices with that snapshot. SwitchingBtn and SophisticatedBtn set the payment mode and count
 * before SendProtocol_6_63 charges through the mall, and ParticleShow plays a burst, then
 * schedules ParticleShowUpdate to resync the snapshot and redraw.
 */
using UnityEngine;
using System;

// 裝備洗練介面
public class UISophisticated : UIController
{
    // Attribute
    public Transform m_HeroItemFrame;					// 俠客頭像框
    public Transform[] m_Equipment;						// 裝備按鈕
    public Transform[] m_BtnLock;						// 裝備按鈕未開箱
    public Transform m_CurrentlyEquipment;				// 裝備穿戴中
    /// <summary>
    /// Passed through GetWarriorIndex to find the hero's bag and cast to byte when sent.
    /// OnClickCancel and the snapshot reset in SendProtocol_6_63 pass it to GetWarriorBag directly.
    /// </summary>
    public ushort m_RoleID;								// 紀錄當前的俠客索引值
    /// <summary>
    /// 1-based slot number: every bag lookup subtracts one, and ReturnUI sets it to 0 when the
    /// screen closes.
    /// </summary>
    public int m_EquipmentIndex;						// 按下的裝備索引
    // 通用
    public Transform[] m_CurrentlyBase;					// 裝備現在的屬性
    public Transform[] m_DetailedBase;					// 裝備要升級到的屬性
    public ItemData m_ItemData;							// 裝備資料
    // 洗練
    public Transform[] m_BtnSophisticated;				// 洗練按鈕管理
    public Transform[] m_SophisticatedSpend;			// 洗練金額/靈石管理
    /// <summary>
    /// Payment mode. UpdateSpend fills a different panel for 0, 1 and 2, and SendProtocol_6_63
    /// compares it with ESophisticated.iItem to choose money or cash.
    /// </summary>
    public byte m_Consume;								// 洗練類型
    /// <summary>
    /// Set to 1 or 10 by the buttons and to 0 on reset. Every cost formula multiplies by 10
    /// whenever this is not 1.
    /// </summary>
    public byte m_SophisticatedNumber;					// 洗練次數
    /// <summary>
    /// Sent as-is by OnClickCancel, after the hero and the item kind.
    /// </summary>
    public ushort m_ScratchNo;							// 資料刮開編號
    /// <summary>
    /// UpdateBase subtracts the value these indices point to from the bag's current value. While
    /// this holds the bag's own EffectIdx, every difference is zero.
    /// </summary>
    public ushort[] m_EffectIdx = new ushort[5];		// 洗鍊前的成長量
    public Transform m_BtnCancel;						// 取消按鈕
    public bool m_IsAgain;								// 重置
    public bool m_IsFirstOpening = true;				// 是否第一次進入
    /// <summary>
    /// Keeps m_Consume in [0] and m_SophisticatedNumber in [1] from OnClickAgain until the next
    /// UpdateSpend call.
    /// </summary>
    private byte[] m_AgainData = new byte[2] { 0, 0 };	// 暫存重置數據

    /// <summary>
    /// Stops a pending ParticleShowUpdate and destroys the Effects holders under the first five
    /// detail rows, so the next ParticleShow creates new ones.
    /// </summary>
    public void InitSet()
    {
        // 初始化
        this.CancelInvoke("ParticleShowUpdate");
        for (int i = 0; i < 5; ++i)
        {
            Transform temp = m_DetailedBase[i].FindChild("Effects");
            if (temp != null)
            {
                GameObject.Destroy(temp.gameObject);
            }
        }
    }

    // 載入完成
    protected override void OnLoadComplete()
    {
        GameObject itemObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
        itemObj.transform.parent = m_HeroItemFrame;
        itemObj.transform.localScale = Vector3.one;
        itemObj.transform.localPosition = Vector3.zero;
        // UpdateBase finds this frame again by the name HeroFrameObj.
        itemObj.name = "HeroFrameObj";
        itemObj.SetActive(true);
        // Makes seven frames: indices 0 to 5 go into the six slot buttons, and index 6 goes into
        // the large frame of the selected piece.
        for (int i = 0; i < 7; ++i)
        { // 載入物件框
            itemObj = UIs.GetUI<UIFrame>().GetItemFrameObj(false, false, false, false, false, true, true, false);    // 物品物件框
            if (i < 6)
                itemObj.transform.parent = m_Equipment[i].FindChild("Animation/ICON").transform;
            else
                itemObj.transform.parent = m_CurrentlyEquipment.FindChild("ICON").transform;
            itemObj.transform.localScale = Vector3.one;
            itemObj.transform.localPosition = Vector3.zero;
            // Later lookups use the paths Animation/ICON/ItemFrameObj and ICON/ItemFrameObj, so
            // this name must match.
            itemObj.name = "ItemFrameObj";
            itemObj.SetActive(true);
            // Every frame sizes its particles by the large frame's ICON scale, including the six
            // small ones.
            itemObj.GetComponent<UIItemFrame>().InitEquipParticleObj(m_CurrentlyEquipment.FindChild("ICON").transform.localScale.x);
        }
    }

    // 介面開啟時
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // The first parameter must be a boxed ushort. A boxed value of any other type fails this
        // unboxing cast.
        m_RoleID = (ushort)paramList[0];
        // The 1-based slot of the hero's first equipment becomes the initial selection.
        m_EquipmentIndex = Function.FirstEquipment(m_RoleID, 0, true);
        m_Consume = 0;
        m_SophisticatedNumber = 0;
        UISophisticated UIS = this;
        WarriorBagData WBD = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), m_EquipmentIndex - 1);
        // The snapshot starts as the bag's own indices, so the first UpdateBase shows no gains.
        UIS.m_EffectIdx = WBD.EffectIdx;
        m_IsFirstOpening = true;
        // 取得武將資訊
        for (int i = 0; i < 6; ++i)
        {
            UIItemFrame UIEquipmentItem = this.m_Equipment[i].GetComponent<UIItemFrame>("Animation/ICON/ItemFrameObj"); // 裝備框
            UIEquipmentItem.SetWarriorEquipInfo(m_RoleID, 0, i + 1, false);
            WarriorBagData BagData = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), i);
            ItemUtil.SetItemLabelName(this.m_Equipment[i].GetComponent<UILabel>("Animation/Label2"), (ushort)BagData.Id);
            ItemData IData;
            Singleton<Data>.Inst.itemData.TryGetValue((ushort)BagData.Id, out IData);
            uint number = 0;
            // Chooses the slot-type caption by item kind. A kind not listed here leaves the text
            // ID at 0.
            switch (IData.kind)
            {
                case EItem.SpecialWeapon: // 特殊兵器
                    number = 700072;
                    break;
                case EItem.HeavyWeapon: // 上乘兵器
                    number = 700074;
                    break;
                case EItem.Necklace: // 項鍊
                    number = 700077;
                    break;
                case EItem.Accessory: // 飾品
                    number = 700073;
                    break;
                case EItem.Clothes: // 法寶
                    number = 700076;
                    break;
                case EItem.Ring: // 戒指
                    number = 700075;
                    break;
            }
            this.m_Equipment[i].GetComponent<UILabel>("Animation/Label1").text = Text.Get(number);
            this.m_BtnLock[i].GetComponent<UISprite>();

            // The lock overlay is shown when FirstEquipment reports 0 for this slot.
            if (Function.FirstEquipment(m_RoleID, i + 1, false) == 0)
                this.m_BtnLock[i].SetActive(true);
            else
                this.m_BtnLock[i].SetActive(false);
        }
        this.UpdateTabBanner(this.m_Equipment[m_EquipmentIndex - 1]);
        // Passes the large-frame index stored on the selected slot's frame rather than
        // m_EquipmentIndex itself.
        this.UpdateBase(this.m_Equipment[m_EquipmentIndex - 1].GetComponent<UIItemFrame>("Animation/ICON/ItemFrameObj").m_Index);
        UpdateSpend();
        m_BtnSophisticated[0].SetActive(true);
        m_BtnSophisticated[1].SetActive(false);
        m_BtnCancel.SetActive(false);

        base.OnOpenUI(callByPrevius, paramList);
        // 搜尋教學觸發點
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, (int)UIType.Sophisticated, 0);
    }

    // 介面關閉時
    protected override bool OnCloseUI(params object[] paramList)
    {
        // Without this, a scheduled ParticleShowUpdate could still redraw after the screen has
        // closed.
        this.CancelInvoke("ParticleShowUpdate");
        return base.OnCloseUI(paramList);
    }

    // 更新裝備解說
    public void UpdateBase(int iInt)
    {
        // Cancels any pending refresh, because this call already redraws. Effects holders are only
        // hidden here, so that ParticleShow can reactivate them.
        this.CancelInvoke("ParticleShowUpdate");
        for (int i = 0; i < 5; ++i)
        {
            if (m_DetailedBase[i].FindChild("Effects") != null)
                m_DetailedBase[i].FindChild("Effects").SetActive(false);
        }
        m_EquipmentIndex = iInt;
        UIItemFrame currentlyEquipmentItem = this.m_CurrentlyEquipment.GetComponent<UIItemFrame>("ICON/ItemFrameObj");   // 要穿戴的裝備
        currentlyEquipmentItem.SetWarriorEquipInfo(m_RoleID, 0, iInt, false);

        WarriorBagData BagData = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), iInt - 1);
        WarriorSaveData WarriorData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID));

        int spend = 0;
        int max = 0;
        bool isPlay_EffectDamage = false;
        Singleton<Data>.Inst.itemData.TryGetValue((ushort)BagData.Id, out this.m_ItemData);
        this.m_HeroItemFrame.GetComponent<UIHeroFrame>("HeroFrameObj").SetRelationHeroPic((byte)m_RoleID, true, false);
        this.m_CurrentlyEquipment.GetComponent<UILabel>("Label2").text = WarriorUtil.NpcName(WarriorData);
        ItemUtil.SetItemLabelName(this.m_CurrentlyEquipment.GetComponent<UILabel>("Label3"), (ushort)BagData.Id);
        // Walks every effect entry of the bag item. A row counts toward max when it has no refine
        // ID or has reached its cap.
        for (int i = 0; i < BagData.EffectIdx.Length; ++i)
        {
            if (m_ItemData.effects[i].refinedID != 0)
            {
                m_CurrentlyBase[i].SetActive(true);
                m_DetailedBase[i].SetActive(true);
                // The last three entries are computed but hidden; with five entries, only rows 0
                // and 1 stay visible.
                if (i >= BagData.EffectIdx.Length - 3)
                {
                    m_CurrentlyBase[i].SetActive(false);
                    m_DetailedBase[i].SetActive(false);
                }
                if (Singleton<Data>.Inst.m_PurifyValue.ContainsKey(m_ItemData.effects[i].refinedID))
                {
                    PurifyValue PV = Singleton<Data>.Inst.m_PurifyValue[m_ItemData.effects[i].refinedID];
                    // Values are relative to the basis. For example, basis 100, bag value 130 and
                    // snapshot value 120 give newValue 30 and spend 30 - 20 = 10, so the current
                    // row shows 20 and the detail shows (+10).
                    float newValue = PV.Value[BagData.EffectIdx[i]] - PV.Value[PV.BasisValue];
                    ushort maxValue = PV.Group[PV.MaxValue - 1];
                    maxValue -= PV.Value[PV.BasisValue];
                    spend = (ushort)newValue - (PV.Value[this.m_EffectIdx[i]] - PV.Value[PV.BasisValue]);
                    int needStarValue = 0;
                    for (int lv = 0; lv < PV.Weights.Length; lv++)
                    {
                        if (PV.Weights[lv] != 0)
                        {
                            // Star lv+1 lights when the bag's value reaches the Group entry named
                            // by Weights[lv], measured from the basis. A zero weight leaves that
                            // star untouched.
                            if (newValue >= PV.Group[PV.Weights[lv] - 1] - PV.Value[PV.BasisValue])
                            {
                                this.m_CurrentlyBase[i].GetComponent<UISprite>("Star" + (lv + 1).ToString()).SetActive(true);
                                ++needStarValue;
                            }
                            else
                            {
                                this.m_CurrentlyBase[i].GetComponent<UISprite>("Star" + (lv + 1).ToString()).SetActive(false);
                            }
                        }
                    }
                    UILabel lable = this.m_CurrentlyBase[i].GetComponent<UILabel>("Label1");
                    lable.text = string.Empty;
                    switch (needStarValue)
                    {
                        case 0:
                            lable.text = "[fcfad2]";
                            lable.color = Color.white;
                            break;
                        default:
                            // The colour array is offset by two stars, so two lit stars use entry
                            // 4.
                            lable.color = Consts.Unity_Rare_ColorAy[needStarValue + 2];
                            break;
                    }
                    if (needStarValue == 0)
                        this.m_CurrentlyBase[i].GetComponent<UILabel>("Star1/Label").text = string.Empty;
                    else
                        this.m_CurrentlyBase[i].GetComponent<UILabel>("Star1/Label").text = needStarValue.ToString();
                    // Rate attributes are stored in hundredths: 1250 displays as 12.5%.
                    if (Extension.IsShowRate((EAttributeEffect)m_ItemData.effects[i].kind))
                        lable.text += Text.Get(5000u + m_ItemData.effects[i].kind) + ((newValue - spend) * 0.01).ToString() + "%";
                    else
                        lable.text += Text.Get(5000u + m_ItemData.effects[i].kind) + (newValue - spend).ToString();

                    // The neutral colour appears only when nothing changed and no payment mode is
                    // set. Otherwise gains are green with a plus sign and losses are red, for
                    // example -5 becomes [ff5555](-5).
                    if (Extension.IsShowRate((EAttributeEffect)m_ItemData.effects[i].kind))
                        this.m_DetailedBase[i].GetComponent<UILabel>("Label2").text = (spend == 0 && m_Consume == 0 ? "[fcfad2](" : (spend >= 0 ? "[6cff00]" + "(+" : "[ff5555]" + "(")) + (spend * 0.01).ToString() + "%)";
                    else
                        this.m_DetailedBase[i].GetComponent<UILabel>("Label2").text = (spend == 0 && m_Consume == 0 ? "[fcfad2](" : (spend >= 0 ? "[6cff00]" + "(+" : "[ff5555]" + "(")) + spend.ToString() + ")";

                    if (Extension.IsShowRate((EAttributeEffect)m_ItemData.effects[i].kind))
                        this.m_DetailedBase[i].GetComponent<UILabel>("Label3").text = "[ff9600](MAX+" + (((float)maxValue) * 0.01).ToString() + "%)";
                    else
                        this.m_DetailedBase[i].GetComponent<UILabel>("Label3").text = "[ff9600](MAX+" + maxValue.ToString() + ")";
                    // Any row that changed plays a hit effect, and the flag lets the sound below
                    // play once for all rows.
                    if (spend != 0)
                    {
                        isPlay_EffectDamage = true;
                        Effect.Play((ushort)5133, false, (int)ESceneEffect.UI, this.m_DetailedBase[i].GetComponent<UILabel>("Label2").transform, new Vector3(-30f, 0f, 0f), Vector3.zero, 1f, 1f, 0f, 0f, null, 5135u, false, (byte)0);
                    }
                    // The cap text replaces the MAX label once the bag's value reaches the cap.
                    if (newValue >= maxValue)
                    {
                        this.m_DetailedBase[i].GetComponent<UILabel>("Label3").text = "[6cff00]" + Text.Get(700177);
                        max++;
                    }
                }
            }
            else
            {
                // Rows without a refine ID are hidden and counted as already maxed.
                this.m_CurrentlyBase[i].SetActive(false);
                this.m_DetailedBase[i].SetActive(false);
                max++;
            }
        }
        if (isPlay_EffectDamage)
            Audio.PlaySound((int)ESceneEffect.UI);

        // When every entry is maxed or unrefinable, both refine buttons lose their collider and
        // turn grey.
        if (max >= m_ItemData.effects.Length)
        {
            BtnReset(m_BtnSophisticated[0].FindChild("Btn_YES1").gameObject, false, 5);
            BtnReset(m_BtnSophisticated[0].FindChild("Btn_YES2").gameObject, false, 5);
        }
        else
        {
            BtnReset(m_BtnSophisticated[0].FindChild("Btn_YES1").gameObject, true, 5);
            BtnReset(m_BtnSophisticated[0].FindChild("Btn_YES2").gameObject, true, 5);
        }
    }

    // 放棄刮刮卡所顯示的數值
    public void OnClickCancel()
    {
        // Returns the snapshot to the bag's indices before asking the server to discard the shown
        // result.
        this.m_EffectIdx = Singleton<Warrior>.Inst.GetWarriorBag(m_RoleID, m_EquipmentIndex - 1).EffectIdx;
        D.Log("-------送6_65取消裝備洗練--------");
        Packet SendPacket = new Packet();
        byte send = (byte)m_RoleID;
        SendPacket.Add(send);
        send = (byte)m_ItemData.kind;
        SendPacket.Add(send);
        SendPacket.Add(m_ScratchNo);
        // Packet order: hero ID byte, item kind byte, then m_ScratchNo.
        ClientSocket.Send((byte)CSCmd.CAsk, (byte)CSAsk.SophisticatedSucces, SendPacket);
    }

    // 重置數值
    public void OnClickAgain()
    {
        // Stores the current mode and count before cancelling, so that the next UpdateSpend
        // restores them and sends the same refine again.
        this.m_IsAgain = true;
        this.m_AgainData[0] = this.m_Consume;
        this.m_AgainData[1] = this.m_SophisticatedNumber;
        OnClickCancel();
    }

    // 切換裝備
    public void SwitchingItem(Transform iTraf)
    {
        // Clicks on a slot with no equipment are ignored.
        if (Function.FirstEquipment(m_RoleID, iTraf.GetComponent<UIItemFrame>("ItemFrameObj").m_Index, true) == 0)
            return;
        this.UpdateTabBanner(this.m_Equipment[iTraf.GetComponent<UIItemFrame>("ItemFrameObj").m_Index - 1]);
        m_IsFirstOpening = true;
        m_BtnCancel.SetActive(false);
        this.m_Consume = 0;
        this.m_SophisticatedNumber = 0;
        // The new slot's own indices become the snapshot, so no stale gains carry over.
        this.m_EffectIdx = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), iTraf.GetComponent<UIItemFrame>("ItemFrameObj").m_Index - 1).EffectIdx;
        this.UpdateBase(iTraf.GetComponent<UIItemFrame>("ItemFrameObj").m_Index);
        UpdateSpend();
        m_BtnSophisticated[0].SetActive(true);
        m_BtnSophisticated[1].SetActive(false);
    }

    // 回上一層
    public void ReturnUI(Transform iTraf)
    {
        if (iTraf.name == "Btn_Previous")
        {
            // The back button first leaves the result panel and closes the screen only when the
            // first button group is showing.
            if (m_BtnSophisticated[0].gameObject.activeSelf)
            {
                UIs.CloseUI<UISophisticated>();
                m_EquipmentIndex = 0;
            }
            else
            {
                m_BtnSophisticated[0].SetActive(true);
                m_BtnSophisticated[1].SetActive(false);
                m_BtnCancel.SetActive(false);
                m_IsFirstOpening = true;
                this.m_EffectIdx = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), m_EquipmentIndex - 1).EffectIdx;
                UpdateBase(this.m_EquipmentIndex);
                UpdateSpend();
            }
        }
        // Runs for any button name. UpdateSpend above still sees the previous mode, because the
        // reset happens after it.
        this.m_Consume = 0;
        this.m_SophisticatedNumber = 0;
    }

    // 更新花費
    public void UpdateSpend()
    {
        // Cost is taken from formulas keyed by the item's colour, and item count 33015 is shown
        // against the required amount.
        switch (this.m_Consume)
        {
            case 0:
                m_BtnSophisticated[0].GetComponent<UILabel>("Label1_2").text = Singleton<Bag>.Inst.GetItemCount(33015).ToString() + "/" + Function.GetFormulaResult((ushort)FormulaSet.ItemID_Item, (byte)m_ItemData.color).ToString();
                m_BtnSophisticated[0].GetComponent<UILabel>("Label1_3").text = Function.GetFormulaResult((ushort)FormulaSet.Money_Item, (byte)m_ItemData.color).ToString();
                m_BtnSophisticated[0].GetComponent<UILabel>("Label2_2").text = Function.GetFormulaResult((ushort)FormulaSet.Cash_Item, (byte)m_ItemData.color).ToString();
                break;
            case 1:
                for (int i = 0; i < 2; ++i)
                {
                    // Row 1 shows one refine and row 2 shows ten. For example, a requirement of 2
                    // displays as owned/2 and owned/20.
                    this.m_SophisticatedSpend[0].GetComponent<UILabel>("Label" + (i + 1) + "_2").text = Singleton<Bag>.Inst.GetItemCount(33015).ToString() + "/" + (Function.GetFormulaResult((ushort)FormulaSet.ItemID_Item, (byte)m_ItemData.color) * (i == 0 ? 1 : 10));
                    this.m_SophisticatedSpend[0].GetComponent<UILabel>("Label" + (i + 1) + "_3").text = (uint)(Function.GetFormulaResult((ushort)(m_Consume == (int)ESophisticated.iItem ? (int)FormulaSet.Money_Item : (int)FormulaSet.Cash_Item), (byte)m_ItemData.color) * (i == 0 ? 1 : 10)) + "";
                }
                break;
            case 2:
                for (int i = 0; i < 2; ++i)
                {
                    this.m_SophisticatedSpend[1].GetComponent<UILabel>("Label" + (i + 1) + "_2").text = (Function.GetFormulaResult((ushort)FormulaSet.Cash_Item, (byte)m_ItemData.color) * (i == 0 ? 1 : 10)).ToString();
                }
                break;
        }
        // This is where OnClickAgain's stored choice is restored and sent, and the flag is cleared
        // so that it happens once.
        if (m_IsAgain)
        {
            this.m_Consume = m_AgainData[0];
            this.m_SophisticatedNumber = m_AgainData[1];
            SendProtocol_6_63();
            m_IsAgain = false;
        }
    }

    // 設定介面內容與裝備表一致(與SetEContentToShowValue不同原因為值)
    public void SetEAttributeEffect(WarriorBagData iBagData, IntensifyData iIntensifyData, UILabel iText, UILabel iValue, int iLV = 0)
    {
        // Shows the value at level IntensifyVal1 + iLV, so iLV 1 shows the next level. Rate
        // attributes are shown in hundredths, for example 350 as 3.5%.
        EAttributeEffect EAE = (EAttributeEffect)iIntensifyData.valueType;
        iText.text = Extension.GetAttributeText(EAE) + ":";
        if (Extension.IsShowRate((EAttributeEffect)EAE))
            iValue.text = (((float)iIntensifyData.eachLvValue[iBagData.IntensifyVal1 + iLV]) * 0.01).ToString() + "%";
        else
            iValue.text = iIntensifyData.eachLvValue[iBagData.IntensifyVal1 + iLV].ToString();
    }

    // 切換洗練按鈕
    public void SwitchingBtn(Transform iTraf)
    {
        // Btn_YES1 pays with items and Btn_YES2 with cash. Both perform one refine right away.
        if (iTraf.name == "Btn_YES1")
            m_Consume = (int)ESophisticated.iItem;
        else if (iTraf.name == "Btn_YES2")
            m_Consume = (int)ESophisticated.iCash;
        else
        {
            // Any other button switches to the base mode, returns to the first panel and plays the
            // burst without sending a request.
            m_Consume = (int)ESophisticated.iGen;
            m_SophisticatedNumber = 0;
            m_BtnSophisticated[0].SetActive(true);
            m_BtnSophisticated[1].SetActive(false);
            m_BtnCancel.SetActive(false);
            m_IsFirstOpening = true;
            ParticleShow();
            return;
        }
        m_SophisticatedNumber = 1;
        SendProtocol_6_63();
    }

    // 切換洗練次數
    public void SophisticatedBtn(Transform iTraf)
    {
        // Btn_YES1 refines once. Any other button refines ten times.
        if (iTraf.name == "Btn_YES1")
            m_SophisticatedNumber = 1;
        else
            m_SophisticatedNumber = 10;
        SendProtocol_6_63();
    }

    /// <summary>
    /// Checks the currency, then the item stock on the item path, keeps or resets the snapshot, and
    /// sends one mall consume request.
    /// </summary>
    public void SendProtocol_6_63()
    {
        // Cost is the color formula for money on the item path and for cash on the cash path, times
        // 10 for ten refines, so a base of 500 gives 5000. This same expression is repeated in
        // the send and log lines below, so change them together.
        if (!Singleton<Role>.Inst.CheckPrice(m_Consume == (int)ESophisticated.iItem ? ECurrency.Money : ECurrency.Cash, (uint)(Function.GetFormulaResult((ushort)(m_Consume == (int)ESophisticated.iItem ? (int)FormulaSet.Money_Item : (int)FormulaSet.Cash_Item), (byte)m_ItemData.color) * (m_SophisticatedNumber == 1 ? 1 : 10))))
            return;
        // The stock check compares with the requirement for a single refine, even when ten are
        // chosen. A shortfall opens a dialog whose confirm button leads to the mall.
        if (m_Consume == (byte)ESophisticated.iItem && Singleton<Bag>.Inst.GetItemCount(33015) < Function.GetFormulaResult((ushort)FormulaSet.ItemID_Item, (byte)m_ItemData.color))
        {
            UIs.OpenUI<UICheckBox>(Text.Get(700123), Text.Get(700183), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(MallCheckCallback));
            return;
        }
        WarriorBagData WBD = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), m_Equipment[m_EquipmentIndex - 1].GetComponent<UIItemFrame>("Animation/ICON/ItemFrameObj").m_Index - 1);
        int spend = 0;
        // Counts lit stars, four per row, over the same rows that UpdateBase leaves visible.
        for (int i = 0; i < WBD.EffectIdx.Length - 3; ++i)  // 計算星星
        {
            for (int j = 0; j < 4; ++j)
            {
                if (this.m_CurrentlyBase[i].GetComponent<UISprite>("Star" + (j + 1).ToString()).gameObject.activeSelf)
                    spend += 1;
            }
        }
        // The snapshot is kept only when the total of lit stars reaches twice the colour value.
        // With colour 3, five stars reset it to the bag and six keep it.
        if (spend < (byte)m_ItemData.color * 2)
        {
            m_EffectIdx = Singleton<Warrior>.Inst.GetWarriorBag(m_RoleID, m_EquipmentIndex - 1).EffectIdx;
        }
        D.Log("-------送介面消費裝備洗練--------");
        // Send_UIConsume writes one pair of parameters for each time.
        UIConsumerParams[] consumerParams = new UIConsumerParams[m_SophisticatedNumber];
        for (int i = 0; i < consumerParams.Length; ++i)
            consumerParams[i] = new UIConsumerParams((byte)m_RoleID, (byte)m_ItemData.kind);
        Singleton<Mall>.Inst.Send_UIConsume(m_Consume == (int)ESophisticated.iItem ? EUISell.SophisticatedItem : EUISell.SophisticatedCash, m_SophisticatedNumber, (uint)(Function.GetFormulaResult((ushort)(m_Consume == (int)ESophisticated.iItem ? (int)FormulaSet.Money_Item : (int)FormulaSet.Cash_Item), (byte)m_ItemData.color) * (m_SophisticatedNumber == 1 ? 1 : 10)), consumerParams);
        D.Log("俠客ID: " + m_RoleID + " ; 裝備種類: " + m_ItemData.kind + " ; 介消編號: " + (byte)(m_Consume == (int)ESophisticated.iItem ? EUISell.SophisticatedItem : EUISell.SophisticatedCash)
            + " ; 消費次數: " + m_SophisticatedNumber + " ; 消費金額: " + (uint)(Function.GetFormulaResult((ushort)(m_Consume == (int)ESophisticated.iItem ? (int)FormulaSet.Money_Item : (int)FormulaSet.Cash_Item), (byte)m_ItemData.color) * (m_SophisticatedNumber == 1 ? 1 : 10)));
    }

    // 更新獲得標籤
    private void UpdateTabBanner(Transform iTraf)
    {
        // Instance IDs identify the selected slot. It gets the D sprites and every other slot gets
        // the N sprites.
        for (int i = 0; i < m_Equipment.Length; ++i)
        {
            UIButton button = this.m_Equipment[i].GetComponent<UIButton>();
            if (m_Equipment[i].GetInstanceID() == iTraf.GetInstanceID())
            {
                iTraf.GetComponent<UIButton>().normalSprite = "button_001_D";
                iTraf.GetComponent<UIButton>().hoverSprite = "button_001_D";
            }
            else
            {
                button.normalSprite = "button_001_N";
                button.hoverSprite = "button_001_N";
            }
        }
    }

    // 顏色重置
    public void BtnReset(GameObject iObg, bool iBool, int iID)
    {
        // An enabled button uses sprites built from iID: 5 gives button_005_N. A disabled button
        // loses its collider and uses the grey sprite.
        UIButton button = iObg.GetComponent<UIButton>();
        if (iBool)
        {
            iObg.GetComponent<BoxCollider>().enabled = true;
            button.normalSprite = "button_" + iID.ToString("000") + "_N";
            button.hoverSprite = "button_" + iID.ToString("000") + "_N";
            button.disabledSprite = "button_" + iID.ToString("000") + "_N";
        }
        else
        {
            iObg.GetComponent<BoxCollider>().enabled = false;
            button.normalSprite = "button_4or5_D";
            button.hoverSprite = "button_4or5_D";
            button.disabledSprite = "button_4or5_D";
        }
    }

    // 按下問號按鈕
    public void OnClick_QuestionMark()
    {
        UIs.OpenUI<UITutorial>((byte)Tutorial.DRExplain);
    }

    // 顯示裝備粉碎旳特效
    public void ParticleShow()
    {
        // Clears any earlier scheduled refresh so that only the newest burst triggers a redraw.
        this.CancelInvoke("ParticleShowUpdate");
        WarriorBagData WBD = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), m_EquipmentIndex - 1);
        for (int i = 0; i < WBD.EffectIdx.Length; ++i)
        {
            Transform temp = m_DetailedBase[i].FindChild("Effects");
            if (temp == null)
            {
                // Creates a holder named Effects under the row so that later calls can find it and
                // reuse it.
                GameObject create = new GameObject();
                create.transform.parent = m_DetailedBase[i];
                create.transform.localPosition = Vector3.zero;
                create.transform.localScale = Vector3.one;
                create.name = "Effects";
                Effect.Play((ushort)5144, false, (int)ESceneEffect.UI, create.transform, new Vector3(-320f, 10f, 0f), Vector3.zero, 1f, 1f, 0f, 0f, null, 5144u, true, (byte)1);
            }
            else if (temp.childCount == 0)
            {
                m_DetailedBase[i].FindChild("Effects").SetActive(true);
                Effect.Play((ushort)5144, false, (int)ESceneEffect.UI, temp, new Vector3(-320f, 10f, 0f), Vector3.zero, 1f, 1f, 0f, 0f, null, 5144u, true, (byte)1);
            }
            else
            {
                // A holder that already has children is only shown again, and its effect is not
                // replayed.
                m_DetailedBase[i].FindChild("Effects").SetActive(true);
            }
        }
        Audio.PlaySound((int)ESceneEffect.UI);
        // ParticleShowUpdate cancels itself on its first run, so the redraw happens once, four
        // seconds later.
        this.InvokeRepeating("ParticleShowUpdate", 4f, 1f);
        UpdateSpend();
    }
    public void ParticleShowUpdate()
    {
        // Stops the one-second repeat, then resyncs the snapshot so the redraw shows no change.
        this.CancelInvoke("ParticleShowUpdate");
        this.m_EffectIdx = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), m_EquipmentIndex - 1).EffectIdx;
        UpdateBase(this.m_EquipmentIndex);
    }
    public void MallCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Closes the dialog first. Only a confirm opens the mall.
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.OpenUI<UIMall>();
                break;
            case UICheckBox.ECheckResult.False:
                break;
        }
    }
}
