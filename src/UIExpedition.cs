/*
 * Shows the expedition screen in one of two modes: a difficulty-selection panel or a checkpoint
 * panel. The mode depends on the difficulty and the reset flag held in the MExpedition_Manager
 * singleton. OnLoadComplete sends every button to one click dispatcher and gives each checkpoint
 * widget its index, three background texture names and its award flags. On each open,
 * SetUIinformation picks the panel, and SetData refreshes the checkpoints, the all-pass label and
 * the reset button. The Back button steps back one view at a time: from the reward view to the
 * checkpoints, from the selection panel to the checkpoints, and finally it closes the UI.
 */
using UnityEngine;

public class UIExpedition : UIController {

    private const byte DataLength = 8;

	// 關卡
	public MExpedition_Checpoint[] m_Checpoint;

	// 通關獎勵
	public MExpedition_Information m_Information;
	
	// 背景圖片
	public UITexture m_Backplane;

	public GameObject m_Button_Back;
	public GameObject m_Button_Exchange;
	public GameObject m_Button_Reset;	// 重置關卡
	public GameObject m_Button_Easy;
	public GameObject m_Button_Difficult;

	// 選擇界面
	public GameObject m_Select;
	// 遠征界面
	public GameObject m_Cherpoint;

	// 剩餘重置次數
	public UILabel m_SurpluCont;

    public UILabel m_Allpass; //完成遠征的標籤

	/// <summary>
	/// Allocated fresh for every checkpoint, so a checkpoint that keeps the array is not changed
	/// when the next checkpoint's names are built.
	/// </summary>
	private string[] m_Texturename;
    private string   m_Texturename_Head = "BG_";
    private string[] m_Texturename_Tail = new string[]{"_N","_D","_C"};

    /// <summary>
    /// Base number for background names. Checkpoint i uses this value plus i, so checkpoint 2 gets
    /// BG_1107_N, BG_1107_D and BG_1107_C.
    /// </summary>
    private ushort m_Texturename_Number = 1105;

	protected override void OnLoadComplete()
	{
		UIEventListener.Get(this.m_Button_Back).onClick = OnClickButton;
		UIEventListener.Get(this.m_Button_Exchange).onClick = OnClickButton;
		UIEventListener.Get(this.m_Button_Reset).onClick = OnClickButton;
		UIEventListener.Get (m_Button_Easy).onClick = OnClickButton;
		UIEventListener.Get (m_Button_Difficult).onClick = OnClickButton;

		// 關卡　確認
		this.m_Cherpoint.SetActive(false);

		// Consts.Expedition_AwardFlagsAy is indexed in step with m_Checpoint, so it needs at least
		// as many entries as there are checkpoints.
		for(byte i = 0; i < this.m_Checpoint.Length; i++)
		{
			this.m_Texturename = new string[this.m_Texturename_Tail.Length];

            for(byte t = 0; t < this.m_Texturename_Tail.Length; t++)
            {
                // The parentheses make the addition numeric before string concatenation; without
                // them 1105 and i would be appended as separate text.
                this.m_Texturename[t] = this.m_Texturename_Head + (this.m_Texturename_Number + i) + this.m_Texturename_Tail[t];
            }

			this.m_Checpoint[i].OnLoadComplete( i, this.m_Texturename, Consts.Expedition_AwardFlagsAy[i] );
		}

		this.m_Information.OnLoadComplete();
	}

	protected override void OnOpenUI( bool callByPrevius, object[] paramList )
	{
		base.OnOpenUI(callByPrevius, paramList );

        UIs.GetUI<UIMain_interface>().TopStatus( 7, EMain_InterfaceStatusType.HideTaiChi );	// 开起頂部介面 登入遊戲後的頂部介面 隱藏太極

        SetUIinformation();	// data.schedule
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 22, 0);
	}
	
	protected override bool OnCloseUI( object[] paramList )
	{
		return base.OnCloseUI(paramList);
	}

	/// <summary>設置現在進度UI</summary>
	public void SetUIinformation()
	{
        // A stored difficulty alone is not enough to show the checkpoints. While m_PushReset is
        // set by the Reset button, the selection panel is shown instead.
        if (Singleton<MExpedition_Manager>.Inst.m_Schedule.Difficultylndex != MExpedition_Manager.EDifficultylndex.None && !Singleton<MExpedition_Manager>.Inst.m_PushReset)
		{
			//點選難度不為零時
			this.SetData();								// data
			this.m_Select.SetActive(false);
			this.m_Cherpoint.SetActive(true);
			m_Button_Reset.SetActive(!m_Information.UIOjb);    // 不是獎勵介面才開啟介面
			m_Button_Exchange.SetActive(!m_Information.UIOjb); // 不是獎勵介面才開啟介面

            Extension.SetActive(m_SurpluCont, !m_Information.UIOjb);
            // Example: with five checkpoints, a PassNumber of 5 shows the label and 4 hides it.
            Extension.SetActive(m_Allpass, Singleton<MExpedition_Manager>.Inst.PassNumber >= this.m_Checpoint.Length); 
		}
        else {
            //第一次打開遠征時
            m_Select.SetActive(true);
            m_Cherpoint.SetActive(false);
            m_Button_Reset.SetActive(false);
            m_Button_Exchange.SetActive(false);
            Extension.SetActive(m_SurpluCont, false);
            Extension.SetActive(m_Allpass, false);

            // The hard-mode button is usable only when the role flag checked here is set. The
            // collider, the UIButton and the sprite are switched together, so the button neither
            // takes clicks nor looks active.
            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 749) == true)
            {
                //開啟困難難度
                m_Button_Difficult.GetComponent<BoxCollider>().enabled = true;                  //開啟Collider
                m_Button_Difficult.GetComponent<UIButton>().enabled = true;	                    // 開啟按鈕
                m_Button_Difficult.GetComponent<UIButton>().normalSprite = "button_005_N";      //開啟圖片
            }
            else
            {
                //關閉困難難度
                m_Button_Difficult.GetComponent<BoxCollider>().enabled = false;                 //關閉Collider
                m_Button_Difficult.GetComponent<UIButton>().enabled = false;                    //關閉按鈕
                m_Button_Difficult.GetComponent<UIButton>().normalSprite = "button_4or5_D";     //關閉圖片
            }
        }
	}

    //重置關卡更新UI (關鍵字 UpDataManager)
    private void SetData()
    {
        Singleton<MExpedition_Manager>.Inst.PassNumber = 0;
        for (byte i = 0; i < this.m_Checpoint.Length; i++)
        {
            this.m_Checpoint[i].Updates();
        }

        Extension.SetActive(m_Allpass,
        Singleton<MExpedition_Manager>.Inst.PassNumber >= this.m_Checpoint.Length);

        // With ResetCount at 0 the reset button is disabled and greyed. Its click branch also
        // checks the count before doing anything.
        if (Singleton<MExpedition_Manager>.Inst.m_Schedule.ResetCount > 0)
        {
            m_Button_Reset.GetComponent<BoxCollider>().enabled = true;                      //開啟Collider
            m_Button_Reset.GetComponent<UIButton>().enabled = true;	                        // 開啟按鈕
            m_Button_Reset.GetComponent<UIButton>().normalSprite = "button_005_N";          //開啟圖片
        }
        else
        {
            m_Button_Reset.GetComponent<BoxCollider>().enabled = false;                     //關閉Collider
            m_Button_Reset.GetComponent<UIButton>().enabled = false;                        //關閉按鈕
            m_Button_Reset.GetComponent<UIButton>().normalSprite = "button_4or5_D";         //關閉圖片
        }

        // Text entry 2452 is a format string that receives the remaining reset count.
        m_SurpluCont.text = string.Format(Text.Get(2452), Singleton<MExpedition_Manager>.Inst.m_Schedule.ResetCount);
    }


	/// <summary>
	/// Finds the clicked button by comparing the sender with each stored button reference.
	/// </summary>
	private void OnClickButton( GameObject iObj )
	{
		if ( iObj == this.m_Button_Back )
		{
            // Back first closes the reward view: it clears UIOjb and restores the buttons and
            // label that were hidden while the view was open.
            if (m_Information.UIOjb == true)
            {
                m_Information.UIOjb = false;

                m_Button_Exchange.SetActive(true);
                m_Button_Reset.SetActive(true);
                Extension.SetActive(m_SurpluCont, true);
            }
            else if (m_Select.activeSelf && Singleton<MExpedition_Manager>.Inst.m_Schedule.Difficultylndex != MExpedition_Manager.EDifficultylndex.None)
            {
                //難度選擇中時 (關鍵字 UpDataManager)
                SetData();
                m_Select.SetActive(false);
                m_Cherpoint.SetActive(true);

                m_Button_Reset.SetActive(true);
                m_Button_Exchange.SetActive(true);
                Extension.SetActive(m_SurpluCont, true);
                Extension.SetActive(m_Allpass, Singleton<MExpedition_Manager>.Inst.PassNumber >= this.m_Checpoint.Length);
            }
            else
            {
                //選擇難度時
                if (UIs.GetUI<UIMain_interface>().GetOutType != EMain_InterfaceStatusType.None)
                    UIs.GetUI<UIMain_interface>().TopStatus((byte)UIs.GetUI<UIMain_interface>().GetOutType, EMain_InterfaceStatusType.None);
                Singleton<MExpedition_Manager>.Inst.m_PushReset = false;
                UIs.CloseUI<UIExpedition>();
            }
		}
		else if ( iObj == this.m_Button_Exchange )
		{
            UIs.OpenUI<UIMall>( (byte)EmallEntrance.RandomEvent );
		}
        else if (iObj == this.m_Button_Reset)
        {
            //判定次數是否大於0
            if(Singleton<MExpedition_Manager>.Inst.m_Schedule.ResetCount> 0){
                //為直接跳轉到選擇難度界面時
                Singleton<MExpedition_Manager>.Inst.m_PushReset = true; 

                SetUIinformation();
            }
        }
        else if (iObj == m_Button_Easy)
        {
            //選擇簡易難度
            Singleton<MExpedition_Manager>.Inst.SendClientSocket(CommandID.CLIENT_SEARCH_EXPLORATION, (byte)ExplorationOperateENUM.RAID, (int)MExpedition_Manager.EDifficultylndex.Easy);
        }
        else if (iObj == m_Button_Difficult)
        {
            //選擇困難難度
            Singleton<MExpedition_Manager>.Inst.SendClientSocket(CommandID.CLIENT_SEARCH_EXPLORATION, (byte)ExplorationOperateENUM.RAID, (int)MExpedition_Manager.EDifficultylndex.Difficult);
        }
	}


    /// <summary>
    /// Entry point for the rookie guide; it behaves exactly like clicking the easy button.
    /// </summary>
    public void RookieGuide_ClickEayModd()
    {
        OnClickButton(m_Button_Easy);
    }
}
