/*
 * Drives a helper-selection list. Each MHelpPlayerData component fills one row, and UIF_TEAM
 * builds the rows from F_TEAMData's m_HelpData. OnOpenUI checks the callback parameter, the role
 * level and the helper data, then runs IntoUISet, DataintoObj and ShowHelperDataV2 in that order
 * while the object is hidden. Clicking a row stores the choice in F_TEAMData (m_MarkPlayerData,
 * m_SelectIndex, m_SaveSelect) through BackPanel. ClickEnter reads the choice back, decides
 * whether a non-friend can be added, and passes the result to the HelpFriendCallback given as the
 * first open parameter.
 */
using System;
using UnityEngine;

public class MHelpPlayerData : MonoBehaviour
{
    public UISprite m_FriendICON;
    public UILabel m_PlayerName;
    public UILabel m_PlayerType;
    public UILabel m_HelpTimes;                           //己方從幾次戰鬥中取消曝光
    public GameObject m_AddFriendBtn;               //請求按鈕
    public UISprite m_MaxBoxObj;
    public UISprite m_PlayerHead;
    public UISprite m_HeadBox;

    public FriendSaveData m_PlayerData;
    private GameObject m_HeadObj;
    private GameObject m_SelectBox;

    /// <summary>
    /// Gets a hero frame from UIFrame on first use and reuses it afterwards. The frame is placed
    /// under the placeholder head sprite's parent at its position and filled from m_PlayerData.
    /// LeaderHero must have an entry at iIndex.
    /// </summary>
    public void SetHaedPic(int iIndex = 0)
    {
        ushort iLv = 0;
        iLv = m_PlayerData.LeaderHero[iIndex].HeroLv;

        byte iHeroId = 0;
        iHeroId = m_PlayerData.LeaderHero[iIndex].HeroID;


        if (m_HeadObj == null)
        {
            m_HeadObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
        }

        m_HeadObj.transform.parent = m_PlayerHead.transform.parent;
        m_HeadObj.transform.localScale = Vector3.one;
        m_HeadObj.transform.localPosition = m_PlayerHead.transform.localPosition;

        m_HeadObj.SetActive(true);
        m_HeadObj.GetComponent<UIHeroFrame>().SetRandomEventStageHelper(m_PlayerData);
    }

    /// <summary>
    /// Like SetHaedPic, but takes an item frame placed at m_MaxBoxObj and marks it selected.
    /// </summary>
    public void SetSelectBox()
    {
        if (m_SelectBox == null)
        {
            m_SelectBox = UIs.GetUI<UIFrame>().GetItemFrameObj();
        }

        m_SelectBox.transform.parent = m_MaxBoxObj.transform.parent;
        m_SelectBox.transform.localScale = Vector3.one;
        m_SelectBox.transform.localPosition = m_MaxBoxObj.transform.localPosition;
        m_SelectBox.SetActive(true);
        m_SelectBox.GetComponent<UIItemFrame>().SetSelect(true);
    }

    /// <summary>
    /// Passing true hides the apply button; the default false shows it.
    /// </summary>
    public void ApplyShowHide(bool iIsSW = false)
    {
        m_AddFriendBtn.SetActive(!iIsSW);
    }

    public void ClickApply()
    {
        // IsCanAdd is true when the current friend count has reached the maximum. The request on
        // the next line is sent in both cases. Only when the list is not full does the row hide
        // its button and record the request through FriendApply.
        bool IsCanAdd = Singleton<Friends>.Inst.GetMaxFriendCount() <= Singleton<Friends>.Inst.GetCurFriendCount();
        Singleton<Friends>.Inst.SendApplyFriend(m_PlayerData.roleId);

        if (IsCanAdd)
        {
            return;
        }

        ApplyShowHide(true);

        UIs.GetUI<UIF_TEAM>().FriendApply(gameObject);
    }

    /// <summary>
    /// Stores this row's data as the marked helper, then lets BackPanel highlight this row and
    /// record its slot.
    /// </summary>
    public void ClickChoose()
    {
        Singleton<F_TEAMData>.Inst.m_MarkPlayerData = m_PlayerData;
        UIs.GetUI<UIF_TEAM>().BackPanel(gameObject);
    }
}

public class UIF_TEAM : UIController
{
    private const byte m_SlideCount = 5;

    public GameObject m_Panel;
    public GameObject m_SampleObj;

    private HelpFriendCallback CallBack;

    private FriendSaveData m_TEAMPlayerData;            //前5位好友助戰資料

    /// <summary>
    /// Copied from F_TEAMData in IntoUISet. On the first open it sizes m_SelectObj and, when still
    /// null, F_TEAMData's m_HelpIndex.
    /// </summary>
    private byte           m_MostHelpMan;               //好友數量限制值，要為5

    private GameObject[] m_SelectObj;                   //選擇對象

    private byte      m_SaveSelect;
    /// <summary>
    /// Read from the Role singleton once, when the component is created.
    /// </summary>
    public DateTime m_ServerTime = Singleton<Role>.Inst.serverDateTime;

    /// <summary>
    /// Scroll position and clip offset saved by BackPanel. IntoUISet restores them when the saved
    /// slot is not 0.
    /// </summary>
    private Vector2 m_ObjPosition = new Vector2(0, 0);
    private Vector2 m_ClipPosition = new Vector2(0, 0);

    public delegate void HelpFriendCallback(FriendSaveData Friend, byte Index = 0, bool IsJoinFriend = false);

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        // The UI closes at once unless the first parameter is a HelpFriendCallback.
        if (paramList.Length == 0 || !(paramList[0] is HelpFriendCallback))
        {
            UIs.CloseUI<UIF_TEAM>();
            return;
        }

        //等級不足
        if (Singleton<Role>.Inst.roleData.level < Consts.USE_HELPPLAYER_REQUIRE_LEVEL)
        {
            UIs.AddCenterMessage(string.Format(Text.Get(2073), Consts.USE_HELPPLAYER_REQUIRE_LEVEL));
            UIs.CloseUI<UIF_TEAM>();
            return;
        }
        //没有助戰資料
        if (Singleton<F_TEAMData>.Inst.m_GetPlayerDataV2() == null)
        {
            //在戰鬥準備UI上時
            UIStageInfo StageInfoUI = UIs.GetUI<UIStageInfo>();

            if (StageInfoUI != null && StageInfoUI.isVisible)
            {
                StageInfoUI.m_3DRoot.SetActive(true);
            }

            UIs.AddCenterMessage(Text.Get(2295));
            UIs.CloseUI<UIF_TEAM>();
            return;
        }

        CallBack = (HelpFriendCallback)paramList[0];

        // Kept inactive while the rows are built and filled, then shown again at the end.
        gameObject.SetActive(false);

        IntoUISet();

        DataintoObj();

        ShowHelperDataV2();


        gameObject.SetActive(true);
    }



    #region 畫面整理
    private void IntoUISet()
    {
        //紀錄移動狀態
        m_SaveSelect = Singleton<F_TEAMData>.Inst.m_SaveSelect;

        //建立助戰人員暫存資料
        if (m_TEAMPlayerData == null)
        {
            m_TEAMPlayerData = new FriendSaveData();
        }

        //限制數量可玩弄
        m_MostHelpMan = Singleton<F_TEAMData>.Inst.m_MostHelpMan;

        // Rows are cloned only on the first open; later opens reuse them. If m_PlayerData is empty
        // at that time, ShowSelect leaves every slot null.
        if (m_SelectObj == null)
        {
            m_SelectObj = new GameObject[m_MostHelpMan];
            ShowSelect();
        }

        if (Singleton<F_TEAMData>.Inst.m_HelpIndex == null)
        {
            Singleton<F_TEAMData>.Inst.m_HelpIndex = new byte[m_MostHelpMan];
        }

        //還原移動 or 關閉滾動
        if (m_Panel.GetComponent<SpringPanel>() != null)
        {
            m_Panel.GetComponent<SpringPanel>().enabled = true;

            #region 檢查過去位置，設置移動
            // Slot 0 scrolls back to the top. Any other slot restores the position saved when that
            // row was selected.
            if (m_SaveSelect == 0)
            {
                m_Panel.transform.localPosition = new Vector2(0, 0);
                m_Panel.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
            }
            else
            {
                m_Panel.transform.localPosition = m_ObjPosition;
                m_Panel.GetComponent<UIPanel>().clipOffset = m_ClipPosition;
            }
            #endregion

            m_Panel.GetComponent<SpringPanel>().enabled = false;
        }
    }



    /// <summary>
    /// Adds 20 made-up helpers named 0 to 19, each with help times equal to its index, and sets the
    /// counts to 5 friends and 15 non-friends.
    /// </summary>
    public void test()
    {
        for (int i = 0; i < 20; i++)
        {
            FriendSaveData Pox = new FriendSaveData();
            Pox.name = i.ToString();
            Pox.level = (ushort)i;
            Singleton<F_TEAMData>.Inst.m_PlayerData.Add(Pox);
            Singleton<F_TEAMData>.Inst.m_FriendHelpTimes.Add((byte)i);
        }

        Singleton<F_TEAMData>.Inst.m_Friend = 5;
        Singleton<F_TEAMData>.Inst.m_NotFriend = 15;
    }


    /// <summary>
    /// 處理物件位置
    /// </summary>
    private void ShowSelect()
    {
        //資料內無資料就取消執行
        if (Singleton<F_TEAMData>.Inst.m_PlayerData.Count == 0)
        {
            return;
        }

        //複製物件 and 位置
        for (byte i = 0; i < m_MostHelpMan; i++)
        {
            // The first row reuses the sample object itself. Each clone sits one collider height
            // below the row before it: with the sample at y 0 and a height of 100, rows land at 0,
            // -100, -200 and so on.
            if (i == 0)
            {
                m_SelectObj[i] = m_SampleObj;
                m_SelectObj[i].SetActive(true);
            }
            else
            {
                m_SelectObj[i] = NGUITools.AddChild(m_SampleObj.transform.parent.gameObject, m_SampleObj);
                m_SelectObj[i].transform.localPosition = new Vector2(m_SelectObj[i].transform.localPosition.x, m_SelectObj[i - 1].transform.localPosition.y - m_SelectObj[i].GetComponent<BoxCollider>().size.y);
                m_SelectObj[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// 塞入相關物件資料
    /// </summary>
    private void DataintoObj()
    {
        //檢查有無複製選項
        if (m_SelectObj[0] == null || Singleton<F_TEAMData>.Inst.m_PlayerData.Count == 0)
        {
            return;
        }

        // Scrolling is enabled only when m_HelpData has an entry at index 5, that is a sixth
        // helper, so m_HelpData needs at least six slots.
        m_Panel.GetComponent<UIScrollView>().enabled = (Singleton<F_TEAMData>.Inst.m_HelpData[5] == null) ? false : true;


    }
    #endregion

    public void ClickEnter()
    {
        // The UI is closed first; the callback arguments are built afterwards from the selection
        // stored in F_TEAMData.
        UIs.CloseUI<UIF_TEAM>();

        if (CallBack != null)
        {
            FriendSaveData Player = Singleton<F_TEAMData>.Inst.m_MarkPlayerData;
            bool IsJoin = false;
            byte iIndex = Singleton<F_TEAMData>.Inst.m_SelectIndex;
            
            // IsJoin becomes true only for a marked player who is not yet a friend while the
            // friend list still has room.
            if (Player != null && !Singleton<Friends>.Inst.IsFriend(Player.roleId))
            {
                if (Singleton<Friends>.Inst.GetCurFriendCount() < Singleton<Friends>.Inst.GetMaxFriendCount())
                {
                    IsJoin = true;
                }

                D.Log("玩家 : " + Player.name + " 助拳索引 : " + iIndex + " 是否加好友 : " + IsJoin.ToString());
            }

            if (Player != null)
            {
                Singleton<F_TEAMData>.Inst.m_SelectPlayerName = Player.name;
                // m_SelectIndex holds the help index plus one, so 0 means none. Example: help
                // index 2 gives a select index of 3, which reads m_HelpData[2] here.
                if (iIndex > 0)
                    Singleton<F_TEAMData>.Inst.m_IsSelectPlayerFriedn = Singleton<F_TEAMData>.Inst.m_HelpData[iIndex - 1].m_IsFriend;
                CallBack(Player, iIndex, IsJoin);
            }
        }

        // With null, every row gets the normal sprite again.
        BackPanel(null);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// 當按下RadioButton時修改 按鈕再按下一次可關閉
    /// </summary>
    /// <param name="iObj">按下的對象</param>
    public void BackPanel(GameObject iObj = null)
    {
        // The row matching iObj gets the pressed sprite. Its help index plus one becomes
        // m_SelectIndex, its slot becomes m_SaveSelect, and the current scroll is saved. Every
        // other row gets the normal sprite.
        UIButton RadioButton;
        //其他物件回入
        for (byte i = 0; i < m_SelectObj.Length; i++)
        {
            RadioButton = m_SelectObj[i].GetComponent<UIButton>();

            if (iObj != null && m_SelectObj[i].GetInstanceID() == iObj.GetInstanceID())
            {
                //有沒有相同位置
                iObj.GetComponent<UIButton>().normalSprite = "button_007_D";
                Singleton<F_TEAMData>.Inst.m_SelectIndex = (byte)(Singleton<F_TEAMData>.Inst.m_HelpData[i].m_HelpIndex + 1);
                Singleton<F_TEAMData>.Inst.m_SaveSelect = i;

                // A panel scrolled to a negative y is saved as the top position rather than as its
                // actual offset.
                if (m_Panel.transform.localPosition.y < 0)
                {
                    m_ObjPosition = new Vector3(0, 0);
                    m_ClipPosition = new Vector3(0, 0);
                }
                else
                {
                    m_ObjPosition = m_Panel.transform.localPosition;
                    m_ClipPosition = m_Panel.GetComponent<UIPanel>().clipOffset;
                }
            }
            else
            {
                RadioButton.normalSprite = "button_007_N";
            }
        }

        return;
    }


    /// <summary>
    /// Marks the slot of the row that sent an application, so the next ShowHelperDataV2 keeps its
    /// apply button hidden.
    /// </summary>
    public void FriendApply(GameObject iObj)
    {
        for (byte i = 0; i < m_SelectObj.Length; i++)
        {
            if (iObj == m_SelectObj[i])
            {
                Singleton<F_TEAMData>.Inst.m_HelpData[i].m_IsApplyBtn = true;
                break;
            }
        }
    }


    //讀取助戰資料
    private void ShowHelperDataV2()
    {
        // Expects m_HelpData to have at least as many entries as there are rows. A null entry
        // hides its row.
        for (byte i = 0; i < m_SelectObj.Length; i++)
        {
            if (Singleton<F_TEAMData>.Inst.m_HelpData[i] == null)
            {
                //沒有助戰資料
                m_SelectObj[i].SetActive(false);
            }
            else
            {
                //有助戰資料
                m_SelectObj[i].SetActive(true);

                MHelpPlayerData playerData = m_SelectObj[i].GetComponent<MHelpPlayerData>();
                playerData.m_PlayerName.text = Singleton<F_TEAMData>.Inst.m_HelpData[i].m_SelectPlayerData.name;
                playerData.m_PlayerData = Singleton<F_TEAMData>.Inst.m_HelpData[i].m_SelectPlayerData;              // 全部資訊

                playerData.SetHaedPic(0);   // 隊長
                //===判斷有無在選位置===
                if (i == m_SaveSelect) // 在先前的索引號等於此次對象時
                {
                    Singleton<F_TEAMData>.Inst.m_MarkPlayerData = Singleton<F_TEAMData>.Inst.m_HelpData[i].m_SelectPlayerData;
                    BackPanel(m_SelectObj[i]);

                    Singleton<F_TEAMData>.Inst.m_SelectIndex = (byte)(
                    Singleton<F_TEAMData>.Inst.m_HelpData[i].m_HelpIndex + 1);
                }
                //====

                //===判斷是否為好友 並判斷已請求助戰===
                //好友
                if (Singleton<F_TEAMData>.Inst.m_HelpData[i].m_HelpTimesData > 0) 
                {
                    playerData.m_AddFriendBtn.SetActive(false);
                    Extension.SetActive(playerData.m_FriendICON, true);
                    playerData.m_HelpTimes.text = string.Format(Text.Get(2118), Singleton<F_TEAMData>.Inst.m_HelpData[i].m_HelpTimesData.ToString());
                    playerData.m_HelpTimes.gameObject.SetActive(true);
                }
                else
                {
                    //取消已申請判斷
                    Extension.SetActive(playerData.m_FriendICON, false);
                    // For other rows, the apply button stays hidden once m_IsApplyBtn was set by
                    // FriendApply.
                    playerData.ApplyShowHide(Singleton<F_TEAMData>.Inst.m_HelpData[i].m_IsApplyBtn);
                    playerData.m_HelpTimes.gameObject.SetActive(false);

                }
                //====

                //顯示類別文字
                playerData.m_PlayerType.text = "【" + Text.Get(Singleton<Data>.Inst.m_HeroData[Singleton<F_TEAMData>.Inst.m_HelpData[i].m_SelectPlayerData.LeaderHero[0].HeroID].KindStrIndex) + "】";
                
            }
        }
    }
    


}
