/*
 * Lays out a bar of function buttons in ten slots, seven under the first parent and three under
 * the second, from two byte arrays of function IDs passed when the UI opens. UpdateBtn compares
 * shown and new IDs slot by slot, destroying, reusing or cloning button objects named after their
 * ID. ConfirmationMessage then resets each button's red dot and effect and records which slots
 * need periodic refresh. While a layout runs m_IsSetBtn is true and the one-second refresh in
 * Update is skipped. Clicks parse the object name back into an ID to open the matching interface.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;

public class UIFunctionColumns : UIController, IRedDotObserver {

    // 功能列表物件
    public Transform[] m_BtnParent;

    // 功能列表物件
    public Transform m_Table;
    
    // 横排資訊
    public byte[] m_Horizontal;
    // 橫排數量
    private int m_HorizontalQuantity = 7;
    // 直排資訊
    public byte[] m_Vertical;
    // 直排行數
    private int m_VerticalQuantity = 3;

    // 是否有佈完Btn
    private bool m_IsSetBtn;

    // 需要更新Vertical與Horizontal 已確認訊息
    private bool[] m_UpdateProtocolMessage = new bool[(int)Consts.FunctionColumns_Length];

    // 紀錄功能列表使用了哪些 圖片
    // 如果需要更新btn中的訊息 以這個去更新
    private byte[] m_UpdateMessage = new byte[(int)Consts.FunctionColumns_Length];

    // 取得特效物件
    private Transform[] m_UpdateMessageTraf = new Transform[(int)Consts.FunctionColumns_Length];

    // 更新秒數
    private GetEndTime m_EndTimeUpdateMessage = new GetEndTime(1000d);

    #region IRedDotObserver
    // 更新紅點訊息
    void IRedDotObserver.UpdateData(int iObserveKind)
    {
        // 取得btn
        UIButton[] iBtns = m_BtnParent[0].GetComponentsInChildren<UIButton>(true);

        // 只處理寶箱紅點
        if (iObserveKind != (int)ERedDotInfo.MysteryScrollPoint)
        {
            return;
        }

        // 寶箱位置
        int iIndex = (int)EFunctionColumns.MysteryScroll;
        // 寶箱位置
        Transform iTraf = null;

        // Only the first parent's row is searched, and a button is matched by its object name,
        // which UpdateBtn sets to the numeric ID; e.g. the chest button is the one named with the
        // string form of (int)EFunctionColumns.MysteryScroll.
        for (int i = 0; i < iBtns.Length; i++)
        {
            if (iBtns[i].gameObject.name == iIndex.ToString())
            {
                iTraf = iBtns[i].transform;
                break;
            }
        }

        // If the chest button is not in the first row, no red dot is set.
        if (iTraf != null)
        {
            // The red dot goes on the Animation/Background/Sprite_ChatTip child that GetTransform
            // finds under the button.
            Singleton<RedDotMessage>.Inst.SetRedDot(GetTransform(iTraf), ERedDotInfo.MysteryScrollPoint);
        }
    }
    #endregion

    #region Start & 更新紅點訊息
    // Start , Use this for initialization
    void Start()
    {
        // 更新紅點訊息秒數 設定
        m_EndTimeUpdateMessage.m_Func = () =>
        {
            // 更新紅點訊息
            for (int i = 0; i < m_UpdateMessage.Length; i++)
            {
                // Slots are filled by UpdateConfirmationMessage during ConfirmationMessage and
                // reset to 0 by UpdateBtn for changed or emptied slots, so each tick refreshes
                // only buttons of the four kinds handled below.
                if (m_UpdateMessage[i] != 0 && m_UpdateMessageTraf[i] != null)
                {
                    switch ((EFunctionColumns)m_UpdateMessage[i])
                    {
                        // 秘聞
                        case EFunctionColumns.Answers:
                            // 特殊活動介面確認
                            Singleton<RedDotMessage>.Inst.SetRedDot(GetTransform(m_UpdateMessageTraf[i]), ERedDotInfo.ActivityInterface);
                            break;
                        // 結社
                        case EFunctionColumns.SecretSociety:
                            Singleton<RedDotMessage>.Inst.SetRedDot(GetTransform(m_UpdateMessageTraf[i]), ERedDotInfo.Guild);
                            break;
                        // 江湖路
                        case EFunctionColumns.RiversAndLakesRoad:
                            // The road effect is shown only while the parent UIWidget's alpha is
                            // exactly 1 and hidden otherwise; a button without an Effects child is
                            // left as it is.
                            Transform iEffectsTraf = m_UpdateMessageTraf[i].FindChild("Effects");
                            if (iEffectsTraf != null)
                            {
                                // 是否有作用中
                                if (m_UpdateMessageTraf[i].parent.GetComponent<UIWidget>().alpha == 1f)
                                {
                                    iEffectsTraf.SetActive(true);
                                }
                                else
                                {
                                    iEffectsTraf.SetActive(false);
                                }
                            }
                            break;
                        // 地圖
                        case EFunctionColumns.MAP:
                            Singleton<RedDotMessage>.Inst.SetRedDot(GetTransform(m_UpdateMessageTraf[i]), ERedDotInfo.MAP);
                            break;
                    }
                }
            }
        };
    }

    // Update is called once per frame
    void Update()
    {
        // 佈Btn中 不更新訊息
        if (m_IsSetBtn)
        {
            return;
        }

        // This ticks the timer that holds the callback set in Start; ticking stops while UpdateBtn
        // lays out buttons and resumes once ConfirmationMessage clears m_IsSetBtn.
        m_EndTimeUpdateMessage.TimeisUP();
    }
    #endregion

    #region On開啟與載入
    // 當載入完畢時
    protected override void OnLoadComplete()
    {
        // 註冊成為紅點監視者
        Singleton<RedDotController>.Inst.AddObserver(this, ERedDotInfo.MysteryScrollPoint);

        // 基底
        base.OnLoadComplete();
    }

    // 當有開啟時
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // 橫排方向
        byte[] iHorizontal = null;
        // 直排方向
        byte[] iVertical = null;
        Vector3 iPos = Vector3.zero;

        // 橫排方向
        if (paramList.Length > 0)
        {
            // paramList is positional: index 0 holds the first-row IDs, 1 the second-row IDs and 2
            // the local position. A missing entry leaves a null array, which UpdateBtn reads as
            // all-empty slots, or a zero position.
            iHorizontal = (byte[])paramList[0];
        }
        // 直排方向
        if (paramList.Length > 1)
        {
            iVertical = (byte[])paramList[1];
        }

        // 物件座標位置
        if (paramList.Length > 2)
        {
            iPos = (Vector3)paramList[2];
        }

        // 更新Btn
        UpdateBtn(iHorizontal, iVertical, iPos);

        // 基底
        base.OnOpenUI(callByPrevius, paramList);
    }
    #endregion

    #region UpdateBtn
    // 更新Btn
    public void UpdateBtn(byte[] iHorizontal = null, byte[] iVertical = null, Vector3 iPos = default(Vector3))
    {
        // 位置
        transform.localPosition = iPos;

        // 佈Btn中 避免即時更新訊息干擾
        m_IsSetBtn = true;

        // 總欄數
        int iTotal = m_HorizontalQuantity + m_VerticalQuantity;

        // 現在顯示的按鈕
        byte[] iOldBtn = new byte[iTotal];
        // 接下來的按鈕
        byte[] iNewBtn = new byte[iTotal];

        // 若顯示按鈕為空 設為null
        if (m_Horizontal == null || m_Horizontal.Length == 0)
        {
            // Empty arrays become null so the slot-reading loop below needs only a null check; a
            // null array reads as ID 0, an empty slot, at every position.
            m_Horizontal = null;
        }
        // 若顯示按鈕為空 設為null
        if (m_Vertical == null || m_Vertical.Length == 0)
        {
            m_Vertical = null;
        }
        // 若新按鈕為空 設為null
        if (iHorizontal != null && iHorizontal.Length == 0)
        {
            iHorizontal = null;
        }
        // 若新按鈕為空 設為null
        if (iVertical != null && iVertical.Length == 0)
        {
            // After these checks a non-null array is read at every slot index, so a first-row
            // array needs at least seven entries and a second-row array at least three.
            iVertical = null;
        }

        // 轉換值
        for (byte i = 0; i < iTotal; i++)
        {
            // 正在顯示中用 橫排記錄值 或直排記錄值
            iOldBtn[i] = i <= m_HorizontalQuantity - 1 ? (m_Horizontal != null ? m_Horizontal[i] : (byte)0) : (m_Vertical != null ? m_Vertical[i - m_HorizontalQuantity] : (byte)0);
            // 需要更新的按鈕
            iNewBtn[i] = i <= m_HorizontalQuantity - 1 ? (iHorizontal != null ? iHorizontal[i] : (byte)0) : (iVertical != null ? iVertical[i - m_HorizontalQuantity] : (byte)0);

            // 關閉更新已確認訊息
            m_UpdateProtocolMessage[i] = false;
        }

        // 更新資料
        for (int i = 0; i < iTotal; i++)
        {
            // 起始按鈕燈籠位置
            Transform iParent = i <= m_HorizontalQuantity - 1 ? m_BtnParent[0] : m_BtnParent[1];

            // 如果要顯示的按鈕是空的
            if (iOldBtn[i] != 0 && iNewBtn[i] == 0)
            {
                // 銷毀
                if (iParent.FindChild("Btn_" + (i + 1).ToString() + "/" + iOldBtn[i].ToString()) != null)
                {
                    // Slot paths are 1-based across both rows. Indexes 0 to 6 map to Btn_1 to
                    // Btn_7 under the first parent, and 7 to 9 map to Btn_8 to Btn_10 under the
                    // second. The button itself is named by its ID; e.g. index 8 showing ID 4 is
                    // found at Btn_9/4.
                    Object.Destroy(iParent.FindChild("Btn_" + (i + 1).ToString() + "/" + iOldBtn[i].ToString()).gameObject);
                }
                // 清空UpdateMessage的值
                m_UpdateMessage[i] = 0;
                // 清空UpdateMessage的指標
                m_UpdateMessageTraf[i] = null;
                // 跳下個迴圈
                continue;
            }

            // 當新舊兩個陣列只要相同就略過,繼續執行迴圈
            if (iOldBtn[i] == iNewBtn[i])
            {
                // Unchanged slots, including slots empty both before and after, keep their object
                // and their recorded refresh kind.
                continue;
            }

            // 燈籠物件
            GameObject iObg = null;

            // 如果原本以顯示,此按鈕不為空
            if (iParent.FindChild("Btn_" + (i + 1).ToString() + "/" + iOldBtn[i].ToString()) != null)
            {
                // 沿用原本顯示物件
                iObg = iParent.FindChild("Btn_" + (i + 1).ToString() + "/" + iOldBtn[i]).gameObject;
            }
            // 如果原先沒有顯示
            else
            {
                // 複製相同物件 建立在該按鈕
                iObg = Object.Instantiate(m_Table.gameObject) as GameObject;
            }

            // 上層
            iObg.transform.parent = i <= m_HorizontalQuantity - 1 ? m_BtnParent[0].FindChild("Btn_" + (i + 1).ToString()).transform : m_BtnParent[1].FindChild("Btn_" + (i + 1).ToString()).transform;

            // 遮罩動畫顯示
            iObg.FindChild("Animation").SetActive(true);

            // 座標位置
            iObg.transform.localScale = Vector3.one;
            // A reused object keeps its click listener and is only repainted and renamed; a fresh
            // clone of m_Table is reparented under the slot. Both are reset to the slot's origin
            // at unit scale.
            iObg.transform.localPosition = Vector3.zero;

            // 外觀
            BtnExterior(iObg, iNewBtn[i]);

            // 相同物件名稱
            iObg.name = iNewBtn[i].ToString();

            // 清除更新記錄
            m_UpdateMessage[i] = 0;

            // 尚未註冊點擊
            if (iObg.GetComponent<UIEventListener>() == null)
            {
                // 添加點擊功能
                UIEventListener.Get(iObg).onClick = OnClickBtn;
            }

            // 開啟
            iObg.SetActive(true);
        }

        // 複製
        m_Horizontal = iHorizontal;
        // The stored arrays are replaced only after the loop, because the loop needs the old IDs
        // to find existing objects; ConfirmationMessage then reads the new layout and clears
        // m_IsSetBtn.
        m_Vertical = iVertical;

        // 已確認項目
        ConfirmationMessage();
    }
    #endregion

    #region 等級要求
    // 等級要求
    public byte[] BtnLV(byte[] iByte)
    {
        // 等級判斷陣列
        byte[] iOldByte = new byte[iByte.Length];

        // 複製數值
        for (int i = 0; i < iByte.Length; i++)
        {
            // Works on a copy so the caller's array is not changed.
            iOldByte[i] = iByte[i];
        }

        //全部重物件重算
        for (int i = 0; i < iByte.Length; i++)
        {
            // 是否把btn抽換為空白
            bool iIsSetNull = false;

            // 功能
            switch (iOldByte[i])
            {
                // 寶箱
                case 5:
                    // 尚未開啟此功能
                    if (Singleton<Role>.Inst.roleData.level < 1)
                    {
                        // Level 1 is the lowest gate here, so ID 5 is dropped only below level 1.
                        iIsSetNull = true;
                    }
                    break;
                // 任務
                case 1:
                    // 尚未開啟此功能
                    if (Singleton<Role>.Inst.roleData.level < 9)
                    {
                        iIsSetNull = true;
                    }
                    break;
                // 結社
                case 2:
                    // 尚未開啟此功能
                    if (Singleton<Role>.Inst.roleData.level < 9)
                    {
                        iIsSetNull = true;
                    }
                    break;
                // 排行榜
                case 7:
                    // 尚未開啟此功能
                    if (Singleton<Role>.Inst.roleData.level < 13)
                    {
                        // A locked ID is removed by shifting the rest left and putting 0 at the
                        // end. The index then steps back so the shifted-in ID is checked too. E.g.
                        // at level 10, [5, 1, 7] keeps 5 and 1, drops 7 and returns [5, 1, 0]; at
                        // level 5 it returns [5, 0, 0].
                        iIsSetNull = true;
                    }
                    break;
            }

            // 需要替換為空白
            if (iIsSetNull)
            {
                // 陣列替換移動資料向前
                for (int k = i; k < iOldByte.Length; k++)
                {
                    // 向下不為最末位
                    if (k + 1 < iOldByte.Length)
                    {
                        // 覆蓋數值
                        iOldByte[k] = iOldByte[k + 1];
                    }
                    else
                    {
                        // 空白
                        iOldByte[k] = 0;
                    }
                }

                // 數值歸零 重新判斷
                i -= 1;
            }
        }

        // 更新數值
        return iOldByte;
    }
    #endregion

    #region BtnExterior
    // 設定外觀
    public void BtnExterior(GameObject iObg, byte iIndex)
    {
        // 按鈕功能
        int iFunctionPictureNum = 0;

        // 物件名稱
        switch (iIndex)
        {
            // 1.任務
            case 1:
                // The picture number becomes a three-digit sprite suffix. ID 1 gives 41, so
                // normal, hover and disabled use button_041_N and pressed uses button_041_D. An ID
                // not listed here keeps 0 and yields button_000_N.
                iFunctionPictureNum = 41;
                break;
            // 2.結社
            case 2:
                iFunctionPictureNum = 59;
                break;
            // 3.活動系統(avg)
            case 3:
                iFunctionPictureNum = 40;
                break;
            // 4.背包
            case 4:
                iFunctionPictureNum = 60;
                break;
            // 5.寶箱
            case 5:
                iFunctionPictureNum = 52;
                break;
            // 6.武將
            case 6:
                iFunctionPictureNum = 56;
                break;
            // 7.排行榜
            case 7:

                iFunctionPictureNum = 42;
                break;
            // 8.教學
            case 8:
                iFunctionPictureNum = 39;
                break;
            // 9.拼圖
            case 9:
                iFunctionPictureNum = 43;
                break;
            // 10.城鎮
            case 10:
                iFunctionPictureNum = 44;
                break;
            // 11.我的武將
            case 11:
                iFunctionPictureNum = 38;
                break;
            // 12.儲值
            case 12:
                iFunctionPictureNum = 45;
                break;
            // 13.百貨獎勵廣告
            case 13:
                iFunctionPictureNum = 53;
                break;
            // 14.福利
            case 14:
                iFunctionPictureNum = 62;
                break;
            // 15.扭蛋
            case 15:
                iFunctionPictureNum = 80;
                break;
            // 16.商店
            case 16:
                // Shares picture 38 with ID 11, so these two buttons look the same.
                iFunctionPictureNum = 38;
                break;
            // 17.成就
            case 17:
                iFunctionPictureNum = 75;
                break;
            // 18.編隊
            case 18:
                iFunctionPictureNum = 58;
                break;
            // 19.地圖
            case 19:
                iFunctionPictureNum = 81;
                break;
            // 20.槍
            case 20:
                iFunctionPictureNum = 77;
                break;
            // 21.天殺
            case 21:
                iFunctionPictureNum = 73;
                break;
            // 22.推廣
            case 22:
                iFunctionPictureNum = 72;
                break;
            // 23.競技
            case 23:
                iFunctionPictureNum = 79;
                break;
            // 24.每日登入獎勵
            case 24:
                iFunctionPictureNum = 55;
                break;
        }

        // 更新圖片
        iObg.GetComponent<UIButton>().normalSprite = "button_" + iFunctionPictureNum.ToString("000") + "_N";
        // 更新圖片
        iObg.GetComponent<UIButton>().hoverSprite = "button_" + iFunctionPictureNum.ToString("000") + "_N";
        // 更新圖片
        iObg.GetComponent<UIButton>().pressedSprite = "button_" + iFunctionPictureNum.ToString("000") + "_D";
        // 更新圖片
        iObg.GetComponent<UIButton>().disabledSprite = "button_" + iFunctionPictureNum.ToString("000") + "_N";

        // 冷卻時間
        if (iObg.GetComponent<MBtnColdDown>() == null)
        {
            // 設定冷卻2秒
            iObg.GetComponent<UIButton>().InitColdDown(2f);
        }
    }
    #endregion

    #region 按下Btn
    // 按下Btn
    public void OnClickBtn(GameObject iObg)
    {
        // main介面無開啟中
        if (UIs.GetUI<UIMain>() == null)
        {
            // Clicks are ignored while no UIMain exists, since every case below goes through it.
            return;
        }

        // 按下功能列 執行完畢再次啟用
        iObg.GetComponent<UIButton>().ColdDown();

        D.Log("按下" + iObg.name);

        // 按下功能列
        switch (byte.Parse(iObg.name))
        {
            // 任務
            case (byte)EFunctionColumns.Mission:
                // The case is chosen by parsing the object name, which UpdateBtn sets to the
                // button's ID, so button objects must keep that numeric name for this dispatch to
                // work.
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMission);
                break;
            // 結社
            case (byte)EFunctionColumns.Society:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UISociety);
                break;
            // 活動系統
            case (byte)EFunctionColumns.ActivitySystem:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIActivity_Game);
                break;
            // 背包
            case (byte)EFunctionColumns.Backpack:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIBag);
                break;
            // 寶箱
            case (byte)EFunctionColumns.MysteryScroll:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMysteryScroll);
                break;
            // 武將
            case (byte)EFunctionColumns.Generals:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMyRoles_List);
                break;
            // 排行榜
            case (byte)EFunctionColumns.Ranking:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UILeaderboard);
                break;
            // 教學
            case (byte)EFunctionColumns.Tutorial:
                // The tutorial button opens the same mission interface as the mission button.
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMission);
                break;
            // 拼圖
            case (byte)EFunctionColumns.Puzzle:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIPuzzle);
                break;
            // 城鎮
            case (byte)EFunctionColumns.City:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.Town);
                break;
            // 我的武將
            case (byte)EFunctionColumns.MyGenerals:
                // MyGenerals opens nothing; the button only goes through the cooldown started
                // above.
                break;
            // 充值
            case (byte)EFunctionColumns.ToUp:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIDeposit);
                break;
            // 百貨
            case (byte)EFunctionColumns.DepartmentStore:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIWelfare_Surprise);
                break;
            // 福利
            case (byte)EFunctionColumns.Welfare:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIWelfare);
                break;
            // 扭蛋
            case (byte)EFunctionColumns.Gashapon:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIGashapon);
                break;
            // 商店
            case (byte)EFunctionColumns.Shop:
				UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMall);
                break;
            // 成就
            case (byte)EFunctionColumns.Achievement:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIFeats);
                break;
            // 編隊(武將詳細)
            case (byte)EFunctionColumns.Formation:
                // Formation calls a dedicated UIMain method instead of OnClickOpenUI.
                UIs.GetUI<UIMain>().OnClickTeamHeroInfo();
                break;
            // 地圖
            case (byte)EFunctionColumns.MAP:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                break;
            // 特賣
            case (byte)EFunctionColumns.PET:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UISale);
                break;
            // 天殺
            case (byte)EFunctionColumns.WISH:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UITenshaDan);
                break;
            // 推廣
            case (byte)EFunctionColumns.Spread:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UISpread);
                break;
            // 競技
            case (byte)EFunctionColumns.PVP:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIGuildChallengeSchedule);
                break;
            // 每日登入獎勵
            case (byte)EFunctionColumns.DailyLogIn:
                UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UILoginAward);
                break;
        }
    }

    // 取得紅色訊息提示物件
    private Transform GetTransform(Transform iTransform)
    {
        // 紅點物件
        return iTransform.FindChild("Animation/Background/Sprite_ChatTip").transform;
    }
    #endregion

    #region 確認使否有新增或調整
    // 確認
    public void ConfirmationMessage()
    {
        // 橫排直排
        for (int i = 0; i < 2; i++)
        {
            // 總欄數量 橫排七
            int iQuantity = i == 0 ? m_HorizontalQuantity : m_VerticalQuantity;

            // 是否為空
            if ((i == 0 && m_Horizontal == null) || (i == 0 && m_Horizontal.Length == 0))
            {
                // A null or empty row skips its loop entirely. The null test comes first in each
                // pair, so Length is never read on null.
                iQuantity = 0;
            }
            // 是否為空
            if ((i == 1 && m_Vertical == null) || (i == 1 && m_Vertical.Length == 0))
            {
                iQuantity = 0;
            }

            // 確認訊息
            for (int k = 0; k < iQuantity; k++)
            {
                // 更新訊息索引
                int iUpdateMessageIndex = i == 0 ? k : k + m_HorizontalQuantity;
                // 取得功能列 
                Transform iTraf = m_BtnParent[i].FindChild("Btn_" + (i == 0 ? (k + 1).ToString() + "/" + m_Horizontal[k].ToString() : (k + m_HorizontalQuantity + 1).ToString() + "/" + m_Vertical[k].ToString()));
                // 不存在功能列
                if (iTraf == null)
                {
                    // A slot whose object is missing is skipped, and its refresh record stays as
                    // UpdateBtn left it.
                    continue;
                }

                // 紅點暫時關閉
                GetTransform(iTraf).SetActive(false);

                // 尋找功能列特效
                Transform iTrafEffect = iTraf.FindChild("Effects");

                // 江湖路 特效
                if ((i == 0 ? m_Horizontal[k] : m_Vertical[k]) == (byte)EFunctionColumns.RiversAndLakesRoad)
                {
                    // The road button gets an Effects child holding the effect only when none
                    // exists. If that child exists but has no children, the effect is played on
                    // the button itself instead.
                    if (iTrafEffect == null)
                    {
                        // 建立特效物件
                        GameObject iEffectObg = new GameObject();
                        iEffectObg.transform.parent = iTraf;
                        // The child is named Effects so the FindChild lookups here and in the tick
                        // set up in Start find it later.
                        iEffectObg.transform.localPosition = new Vector3(8.4f, -7.8f, 0f);
                        iEffectObg.transform.localScale = Vector3.one;
                        iEffectObg.name = "Effects";
                        Effect.Play((ushort)5043, iEffectObg.transform, Vector3.zero, Vector3.zero, 1f, (byte)1);
                    }
                    else if (iTrafEffect.childCount == 0)
                    {
                        Effect.Play((ushort)5043, iTraf, Vector3.zero, Vector3.zero, 1f, (byte)1);
                    }
                }
                else if (iTrafEffect != null)
                {
                    // 移除特效
                    Object.Destroy(iTrafEffect.gameObject);
                }

                // 橫排直排
                switch (i == 0 ? m_Horizontal[k] : m_Vertical[k])
                {
                    // 武將 主角頭像
                    case (int)EFunctionColumns.Generals:
                        // Each pass first hides the red dot, and only the kinds below turn it back
                        // on. Some set it once directly; others are recorded with
                        // UpdateConfirmationMessage so the one-second tick in Start keeps
                        // refreshing them.
                        Singleton<RedDotMessage>.Inst.SetRedDot(GetTransform(iTraf), ERedDotInfo.MainUIWarrior);
                        break;
                    // 背包
                    case (int)EFunctionColumns.Backpack:
                        Singleton<RedDotMessage>.Inst.SetRedDot(GetTransform(iTraf), ERedDotInfo.Bag);
                        break;
                    // 活動系統
                    case (int)EFunctionColumns.Answers:
                        UpdateConfirmationMessage(iTraf, iUpdateMessageIndex, (byte)EFunctionColumns.Answers);
                        break;
                    // 结社
                    case (int)EFunctionColumns.SecretSociety:
                        {
                            // While the player has no guild, society slots are neither recorded
                            // nor given a red dot, so the periodic Guild refresh runs only for
                            // members. The extra red dot is set when GetShowRedDotCount is above
                            // zero.
                            if(!Singleton<Society>.Inst.m_IsHaveGuild)
                            {
                                break;
                            }
                            UpdateConfirmationMessage(iTraf, iUpdateMessageIndex, (byte)EFunctionColumns.SecretSociety);
                            // 会长/副会长审批
                            if (Singleton<Society>.Inst.GetShowRedDotCount() > 0)
                            {
                                Singleton<RedDotMessage>.Inst.SetRedDot(GetTransform(iTraf), ERedDotInfo.Guild);
                            }
                            break;
                        }
                    // 任務
                    case (int)EFunctionColumns.Mission:
                        Singleton<RedDotMessage>.Inst.SetRedDot(GetTransform(iTraf), ERedDotInfo.Mission);
                        break;
                    // 江湖路
                    case (int)EFunctionColumns.RiversAndLakesRoad:
                        // 有發送更新到訊息
                        UpdateConfirmationMessage(iTraf, iUpdateMessageIndex, (byte)EFunctionColumns.RiversAndLakesRoad);
                        break;
                    // 教學
                    case (int)EFunctionColumns.Tutorial:
                        // These kinds keep the hidden red dot and are not refreshed.
                        break;
                    // 排行榜
                    case (int)EFunctionColumns.Ranking:
                        break;
                    // 城鎮
                    case (int)EFunctionColumns.City:
                        break;
                    // 我的武將
                    case (int)EFunctionColumns.MyGenerals:
                        break;
                    // 成就
                    case (int)EFunctionColumns.Achievement:
                        Singleton<RedDotMessage>.Inst.SetRedDot(GetTransform(iTraf), ERedDotInfo.AchievementData);
                        break;
                    // 編隊(武將詳細)
                    case (int)EFunctionColumns.Formation:
                        break;
                    // 地圖
                    case (int)EFunctionColumns.MAP:
                        // 有發送更新到訊息
                        UpdateConfirmationMessage(iTraf, iUpdateMessageIndex, (byte)EFunctionColumns.MAP);
                        break;
                }
            }
        }

        // 強制解除判斷
        m_IsSetBtn = false;

        // 直接發放寶箱紅點
        Singleton<RedDotController>.Inst.SendMessage(ERedDotInfo.MysteryScrollPoint);
    }

    // 更新訊息提示
    public void UpdateConfirmationMessage(Transform iTraf, int iIndex, byte iBtnIndex)
    {
        // 紀錄所需更新的訊息內容
        m_UpdateMessage[iIndex] = iBtnIndex;
        // 更新指標紀錄訊息
        m_UpdateMessageTraf[iIndex] = iTraf;
    }
    #endregion

    #region 確認功能開啟
    // 查詢功能列是否存在
    public bool InquireBtn(EFunctionColumns iEFunctionColumns)
    {
        // 總欄數
        int iTotal = m_HorizontalQuantity + m_VerticalQuantity;

        // 現在顯示的
        byte[] iOldBtn = new byte[iTotal];

        // 轉換值
        for (int i = 0; i < iTotal; i++)
        {
            // 正在顯示中用 橫排記錄值 或直排記錄值
            iOldBtn[i] = i <= m_HorizontalQuantity - 1 ? (m_Horizontal != null ? m_Horizontal[i] : (byte)0) : (m_Vertical != null ? m_Vertical[i - m_HorizontalQuantity] : (byte)0);

            // 物件存在 回傳true
            if (iOldBtn[i] == (byte)iEFunctionColumns)
            {
                // Reads the stored arrays the same way UpdateBtn does, so the result reflects the
                // last completed layout; a query that casts to 0 matches any empty slot.
                return true;
            }
        }

        // 物件不存在回傳false
        return false;
    }

    // 更新Vertical或Horizontal已確認註記
    public void UpdateProtocolMessage(EFunctionColumns iEFunctionColumns)
    {
        // 總欄數
        int iTotal = m_HorizontalQuantity + m_VerticalQuantity;

        // 檢查結果
        for (int i = 0; i < iTotal; i++)
        {
            // Marks every slot whose recorded refresh kind matches, so a kind placed in two slots
            // sets both flags; UpdateBtn resets all flags before each layout.
            if (m_UpdateMessage[i] == (byte)iEFunctionColumns)
            {
                // 已經確認過對應數字 更改
                m_UpdateProtocolMessage[i] = true;
            }
        }
    }
    #endregion
}
