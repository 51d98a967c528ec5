/*
 * Popup for the promotional activity. It shows the first Flags entry built by MSpreadData and
 * sends a claim request. Opening clears MSpreadData's auto-open, refreshes the condition flags and
 * redraws. UpDataUI picks the entry, registers the mask and button handlers, fills the texts and
 * enables the claim button only when the condition is met.
 */
using UnityEngine;

public class UISpread : UIController
{
    [SerializeField]
    private UITexture    m_Texture;
    [SerializeField]
    private UITexture m_peopleTexture;
    [SerializeField]
    private GameObject   m_Mask;

    [SerializeField]
    private GameObject   m_GetRewardButton;
    [SerializeField]
    private UISprite     m_ButtonSprite;
    [SerializeField]
    private UILabel      m_ButtonLabel;

    [SerializeField]
    private UILabel      m_Title;
    [SerializeField]
    private UILabel      m_Timelimit;
    [SerializeField]
    private UILabel      m_ArticleText;
    [SerializeField]
    private UILabel      m_RewardText;

    /// <summary>
    /// Index 0 is the claimable button sprite, and index 1 is the unclaimable one.
    /// </summary>
    private string[] SprName = { "button_005_N", "button_4or5_D" };

    /// <summary>
    /// Reading either property flips a flag on the shared UIInfo, the same object held in
    /// MSpreadData's array, then redraws and returns the new value.
    /// </summary>
    public bool UIinfo_setReward    { get { m_UIinfo.Reward     =!m_UIinfo.Reward;    UpDataUI(); return m_UIinfo.Reward;    } }
    public bool UIinfo_setRewardGet { get { m_UIinfo.RewardGet  =!m_UIinfo.RewardGet; UpDataUI(); return m_UIinfo.RewardGet; } }

    private MSpreadData.UIInfo m_UIinfo;

    protected override void OnLoadComplete()
    {
        UpDataUI();
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        Singleton<MSpreadData>.Inst.m_Auto = false;

        D.Log("開啟推廣活動");

        Singleton<MSpreadData>.Inst.UpInfoData();

        UpDataUI();
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        D.Log("關閉每日任務物務");

        return base.OnCloseUI(paramList);
    }

//-----------------------------------------------------
    public void UpDataUI()
    {
        //===========================
        //[版面即時刷新] Data Set
        //---------------------------
        for (byte i = 0; i < Singleton<MSpreadData>.Inst.m_UIinfoAy.Length; ++i)
        {
            // Stops at the first Flags entry; if there is none, the last entry is used.
            // MSpreadData.SetData must have filled the array first.
            m_UIinfo = Singleton<MSpreadData>.Inst.m_UIinfoAy[i];

            if (m_UIinfo.Kind == MSpreadData.Kind.Flags) break;
        }

        //================
        //[事件] Reg
        //----------------
        UIEventListener.Get(m_Mask      ).onClick = OnClick_CloseUI;
        UIEventListener.Get(m_GetRewardButton).onClick = OnClick_GetReward;
        
        //==================
        //[狀態] Bind

        //標題
        m_Title.text        = Text.Get(562001);

        //時間限制
        m_Timelimit.text    = string.Format("{0} ~ {1} {2}", m_UIinfo.BeginTimeStr, m_UIinfo.EndTimeStr, Text.Get(562002));
                            
        //描述
        m_ArticleText.text  = m_UIinfo.MainStr;

        //獎勵
        m_RewardText.text   = m_UIinfo.RewardStr;

        //領取按鈕是否領取
        m_ButtonLabel.text  = m_UIinfo.RewardGet? Text.Get(114): Text.Get(113);

        //領取按鈕顏色
        m_ButtonSprite.spriteName = m_UIinfo.Reward? SprName[0]: SprName[1];
        // Disabling the collider keeps an unmet entry's button from being clicked.
        m_GetRewardButton.GetComponent<BoxCollider>().enabled = m_UIinfo.Reward? true: false;
    }


// Button ---------------------------
    private void OnClick_CloseUI(GameObject igo)
    {
        UIs.CloseUI<UISpread>();
    }
    //獎勵按鈕
    private void OnClick_GetReward(GameObject igo)
    {
        // Sends the entry's Dataindex. The flags are not changed here; they update on the next
        // UpInfoData.
        if (m_UIinfo.Reward)
        {
            Packet sendPacket = new Packet();

            sendPacket.Add(m_UIinfo.Dataindex);

            //推廣活動領取
            ClientSocket.Send((byte)34, (byte)2, sendPacket, true, true);
        }
    }
}
