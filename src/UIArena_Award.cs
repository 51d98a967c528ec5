/*
 * Shows the reward screen after an arena match. On load it clones the first box into a row of
 * three. Each time it opens, it reads the reward record for the 1-based arena index it was given,
 * shows the rank, and sets the button states. The End and Enter objects stay hidden until
 * UIStageAwardAct calls back or a timer runs out. OpenElseBox reveals the picked box with the
 * first reward item and, after a one-second pause, fills the other boxes with the remaining items.
 * Click_OK restores the boxes, saves the player's arena message and starts the stage show that
 * returns to the hall.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIArena_Award : UIController
{
    #region 宣告參數
    const byte m_AwardBoxXDistance = 241;
    /// <summary>
    /// OpenElseBox reads reward entries 0 to 2, so m_RewardData needs at least this many items.
    /// </summary>
    const byte m_AwardBoxCount = 3;
    const float m_OpenNextDelayTime = 1f;
    public GameObject m_AwardBoxObj;            //第一個箱子
    GameObject[] m_AwardBoxArray;             //箱子陣列
    public UIInput m_InputMsg;                 //訊息欄
    public GameObject m_MsgObj;                 //訊息物件---當有獲獎物件時關閉
    public UILabel m_RankLabel;                //名次
    public GameObject m_End;
    public GameObject m_Enter;
    public Transform m_Light;                                    //打開特效
    public GameObject m_ClickOKObj;                 //按鍵
    public GameObject m_ClickViewObj;
    byte m_ArenaIndex;
    public CArenaReward m_ShowReward;
    //是否已經開起一個箱子
    [HideInInspector]
    public bool m_IsOpenBox;
    enum EBtnKind : byte
    {
        non = 0,
        Click_OK = 1,
        CliCk_View = 2,
    }
    //獲取索引
    public byte m_GetArenaIndex { get { return m_ArenaIndex; } }
    bool m_IsOpenUI;

    string m_SettingStr { get { return Singleton<CArenaData>.Inst.m_StrArenaMsg(true); } }
    #endregion

    protected override void OnLoadComplete()
    {
        m_InputMsg.keyboardType = UIInput.KeyboardType.Default;
        BoxObjIns(m_AwardBoxObj, m_AwardBoxCount, m_AwardBoxXDistance);
        SetDataBaseSelect();
        base.OnLoadComplete();
    }

    /// <summary>
    /// paramList[0] must be a boxed byte holding the 1-based arena index; with no parameter the
    /// screen closes itself.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        if (paramList.Length > 0)
            m_ArenaIndex = (byte)paramList[0];
        else
        {
            D.LogWarning("沒有索引");
            UIs.CloseUI<UIArena_Award>();
            return;
        }

        UIs.current.m_UILightController.SetUILight(m_Light.transform, 0.5f, 0f, 200f, 0.5f, Consts.UILightColor_Model);

        // Arena index 1 reads entry 0 of CArenaData's reward list.
        m_ShowReward = Singleton<CArenaData>.Inst.m_ShowReward[m_ArenaIndex - 1];
        m_RankLabel.text = RankSet(m_ShowReward.m_NowRank);
        m_IsOpenBox = false;
        BtnChange(m_ClickOKObj, EBtnKind.Click_OK);
        // The view button is enabled only when the reward names a nonzero player role id;
        // BtnChange also shows or hides the message object with it.
        BtnChange(m_ClickViewObj, EBtnKind.CliCk_View, m_ShowReward.m_PlayerRoleID != 0);

        SetDataBaseCollider(true);
        m_InputMsg.value = Singleton<CArenaData>.Inst.m_StrArenaMsg(true);
        base.OnOpenUI(callByPrevius, paramList);
        SetBoxSize();
        SetDataBaseSelect();
        // With the flag false, UIOpen hides End and Enter and sets the flag to true. The next
        // UIOpen call, from the UIStageAwardAct callback or the timer, then shows them.
        m_IsOpenUI = false;
        UIOpen();
        Audio.PlayMusic(7039);
        StartCoroutine(CheckUIOpen(5.6f));
        UIs.OpenUI<UIStageAwardAct>(true,new UIStageAwardAct.EndCallBack(UIOpen));
    }

    void UIOpen()
    {
        m_End.SetActive(m_IsOpenUI);
        m_Enter.SetActive(m_IsOpenUI);
        D.Log("callback");
        m_IsOpenUI = true;
    }

    /// <summary>
    /// After the delay, if End or Enter is still hidden, this calls UIOpen and checks again after
    /// 0.1 seconds. It stops once both are active.
    /// </summary>
    IEnumerator CheckUIOpen(float iTimes)
    {
        yield return new WaitForSeconds(iTimes);
        if (!m_End.activeSelf || !m_Enter.activeSelf)
        {
            UIOpen();
            D.Log("NOcallback");
            StartCoroutine(CheckUIOpen(0.1f));
            yield break;
        }
    }

    #region 添加箱子
    /// <summary>
    /// The first slot reuses the template itself. The others are NGUI children of the same parent,
    /// placed iXDistance times their index to the right: with 241, box 2 sits 482 units right of
    /// the template. The array is created only once.
    /// </summary>
    void BoxObjIns(GameObject iObj, byte iCount, byte iXDistance)
    {
        if (m_AwardBoxArray == null)
            m_AwardBoxArray = new GameObject[iCount];

        for (byte i = 0; i < iCount; i++)
        {
            if (i == 0)
            {
                m_AwardBoxArray[i] = iObj;
                m_AwardBoxArray[i].SetActive(true);
                continue;
            }

            m_AwardBoxArray[i] = NGUITools.AddChild(iObj.transform.parent.gameObject, iObj);
            m_AwardBoxArray[i].transform.localPosition = new Vector2(iObj.transform.localPosition.x + iXDistance * i, iObj.transform.localPosition.y);
            m_AwardBoxArray[i].SetActive(true);
        }
    }

    #endregion

    #region 按鍵設定
    /// <summary>
    /// A disabled button always gets the disabled sprite and hides the message object, whatever its
    /// kind. An enabled View button also shows the message object.
    /// </summary>
    void BtnChange(GameObject iObjBtn, EBtnKind ieKind = EBtnKind.non, bool iIsClick = false)
    {
        iObjBtn.GetComponent<BoxCollider>().enabled = iIsClick;
        UIButton _Btn = iObjBtn.GetComponent<UIButton>();
        if (iIsClick)
        {
            switch (ieKind)
            {
                case EBtnKind.Click_OK:
                    _Btn.normalSprite = "button_004_N";
                    break;
                case EBtnKind.CliCk_View:
                    _Btn.normalSprite = "button_005_N";
                    m_MsgObj.SetActive(true);
                    break;
                default:
                    break;
            }
        }
        else
        {
            _Btn.normalSprite = "button_4or5_D";
            m_MsgObj.SetActive(false);
        }
    }
    #endregion

    #region 名次大於10000就輸出10000+
    /// <summary>
    /// For example, 12000 returns "10000+"; 800 is formatted into localised string 80027.
    /// </summary>
    string RankSet(ushort iRank = 0)
    {
        if (iRank > 10000)
            return "10000+";

        string _Temp = string.Format(Text.Get(80027), iRank);
        return _Temp;
    }
    #endregion

    #region 打開箱子
    /// <summary>
    /// 打開獎勵箱
    /// </summary>
    public IEnumerator OpenElseBox(GameObject iObj)
    {
        // Disables every box collider so no second box can be picked, and enables the OK button.
        m_IsOpenBox = true;
        SetDataBaseCollider(false);
        BtnChange(m_ClickOKObj, EBtnKind.Click_OK, m_IsOpenBox);
        MArena_Award _Temp = iObj.GetComponent<MArena_Award>();
        _Temp.SetItemPic(m_ShowReward.m_RewardData[0].m_ItemID, m_ShowReward.m_RewardData[0].m_ItemCount);
        _Temp.SelectBox(true);
        Audio.PlaySound(3037);
        yield return new WaitForSeconds(m_OpenNextDelayTime);
        // x starts at 1 and advances only for unpicked boxes, so they receive reward entries 1 and
        // 2 in array order. ClickBoxBtn is called on each unpicked box before its item picture is
        // set.
        for (byte i = 0,x = 1; i < m_AwardBoxArray.Length; i++)
        {
            _Temp = m_AwardBoxArray[i].GetComponent<MArena_Award>();
            if (m_AwardBoxArray[i] == iObj)
                continue;

            _Temp.ClickBoxBtn();
            _Temp.SetItemPic(m_ShowReward.m_RewardData[x].m_ItemID, m_ShowReward.m_RewardData[x].m_ItemCount);
            x++;
        }
    }

    /// <summary>
    /// Turns the click collider on each box's button on or off.
    /// </summary>
    void SetDataBaseCollider(bool iIsSw = false)
    {
        for (byte i = 0,x = 1; i < m_AwardBoxArray.Length; i++)
        {
            GameObject _Obj = m_AwardBoxArray[i].GetComponent<MArena_Award>().m_BoxBtn;
            _Obj.GetComponent<BoxCollider>().enabled = iIsSw;
        }
    }

    /// <summary>
    /// The default of false deselects every box.
    /// </summary>
    void SetDataBaseSelect(bool iIsSw = false)
    {
        for (byte i = 0, x = 1; i < m_AwardBoxArray.Length; i++)
        {
            m_AwardBoxArray[i].GetComponent<MArena_Award>().SelectBox(iIsSw);
        }
    }

    void SetBoxSize()
    {
        for (byte i = 0; i < m_AwardBoxArray.Length; i++)
        {
            m_AwardBoxArray[i].GetComponent<MArena_Award>().BoxSize();
        }
    }
    #endregion

    public void LoadMapFinish()
    {
        UIs.CloseUI<UIStageAwardAct>();
        UIs.CloseUI<UIArena_Award>();
    }

    #region 按下退出
    public void Click_OK()
    {
        m_IsOpenUI = false;
        // Because the flag is set to false first, UIOpen hides End and Enter here.
        UIOpen();
        SetDataBaseSelect();
        SetDataBaseCollider(true);
        SaveArenaMsg();
        //回到大廳後要把競技場鎖回來
        Singleton<Stage>.Inst.PlayStageShow(EStageShow.ActivityEnd, EActivityType.Arena3);
    }
    #endregion

    #region 按下查看
    public void Click_View()
    {
        if (m_ShowReward.m_PlayerRoleID <= 0)
        {
            D.Log("RoleId耐洗0");
            return;
        }

        Singleton<Friends>.Inst.SendGetDetailInfo(m_ShowReward.m_PlayerRoleID, EOpeningUI.DaDoo, ETeamKind.Non);
    }
    #endregion

    /// <summary>
    /// Saves only a message that is not empty and differs from the text CArenaData supplies. It
    /// writes the message to the last account in the settings list, saves the settings and sends
    /// the message to the server.
    /// </summary>
    void SaveArenaMsg()
    {
        if (m_InputMsg.value != string.Empty && m_InputMsg.value != m_SettingStr)
        {
            Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count - 1].m_ArenaMsg = m_InputMsg.value;
            Singleton<Setting>.Inst.Save();
            Packet _Pkt = new Packet();
            _Pkt.Add(m_InputMsg.value);
            ClientSocket.Send((byte)NetCmd.RankMatch, (byte)NetCmdRankMatch.Message, _Pkt);
            D.Log("C:31_9 <競技場-送戰報留言> 留言(?)");
        }
    }
}
