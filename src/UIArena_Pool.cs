/*
 * Shows the arena pool screen: a scrolling list of tabs, one per entry in m_eArenaKindArray, plus
 * up to three hero models for the chosen arena's opponents. On the first open, and the first open
 * after Click_Back sets the mode to 0, it rebuilds the tabs through SlideGUI and clears the
 * models. It then clicks the first tab or the tab for the activity kind given in paramList. A tab
 * click or Click_KindBtn sends request 31/6, and ProtocolBack_31_006 reads the reply into
 * ShowModel. m_SaveArenaMode is the shared selection, read by the tabs through m_SetPage and by
 * Click_Reward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIArena_Pool : UIController
{
    const byte m_ShowRewardCount = 3;   //顯示獎勵數
    const byte m_ModeCount = 3;         //模式數

	public GameObject m_InstObj;		//實際上的物件
	public Transform m_Panel;			//容器atm
	
	SlideGUI m_NewObj;					//產生格
	List<GameObject> m_ObjList;			//抓取物件
	
	int m_DataIndex = 0;				//在哪個資料數
	int m_SaveLastNum = 0;				//操作滑動
	
	Vector2 m_Position;					//做位移滑動回位用
	Vector2 m_Offset;					//做回位滑動用

    int m_LoadCount = 3;				//格位上下加載數
    int m_ObjInstCount = 3 * 4;			//產生的格位數
    /// <summary>
    /// InstPageObj overwrites this with the number of arena kinds, so 251 is only a starting value.
    /// </summary>
    byte m_DataCount = 251;				//最大資料量
    
    //預覽類 模型等相關
    public List<GameObject> m_BtnList;					//類型列表：3 6 9
    public Transform[] m_HeroModelArray;				//模型陣列
    public UILabel[] m_PlayerName;						//玩家姓名陣列
    public UILabel[] m_PlayerLv;						//玩家等級陣列

    int m_SaveArenaMode = 0;							//目前在的模式
    
    /// <summary>
    /// OnLoadComplete fills this with the x-scale of the first three models. ShowModel always
    /// scales from these saved values, so repeated shows do not compound the scale.
    /// </summary>
    float[] m_SaveModelSize;				//紀錄原始大小
    
    ModelController[] m_ModelController = new ModelController[3];		//模型控制

    /// <summary>
    /// Alias for m_SaveArenaMode; 0 means nothing is selected and makes the next OnOpenUI rebuild
    /// the tabs.
    /// </summary>
    public int m_SetPage						//當前頁籤設定
    {
        get
        {
            return m_SaveArenaMode;
        }
        set
        {
            m_SaveArenaMode = value;
        }
    }

    /// <summary>
    /// Returns 2 when the mode is 5 or 6, else 0. It is added to the tab page to form the arena
    /// index sent in 31/6, and to the mode passed to UIArena_Reward: mode 5 gives 7.
    /// </summary>
    public int m_SkipIndex						//跳耗價了0
    {
        get
        {
            int mSkipIndex = 0;
            if(m_SaveArenaMode >= 5 && m_SaveArenaMode <= 6)
            {
                mSkipIndex = 2;
            }
            return mSkipIndex;
        }
    }

    private ActivityData m_Data;                     //活動資料

    /// <summary>
    /// Tab i shows kind m_eArenaKindArray[i] and name m_PageName[i], so both arrays must keep the
    /// same length and order; IntoParam also looks kinds up here.
    /// </summary>
    private EActivityType[] m_eArenaKindArray = new EActivityType[]{EActivityType.Arena3,EActivityType.Arena6,EActivityType.Arena9,EActivityType.TimePvP};              //活動類型陣列
    string[] m_PageName = new string[] { Text.Get(80015), Text.Get(80016), Text.Get(80017), Text.Get(21128) };          //頁籤顯示名稱

    private C_PoolPlayerData[] m_PlayerDataArray;       //玩家資料

	protected override void OnLoadComplete()
	{
		base.OnLoadComplete();
        // The array must exist before SaveModelSize writes into it; its three slots match
        // m_ModelController.
        m_SaveModelSize = new float[3];
       

        SaveModelSize();
    }
	//開啟時==
	protected override void OnOpenUI(bool callByPrevius, object[] paramList)
	{
        UIs.current.m_UILightController.SetUILight(this.transform, 0.75f, 0, 200, 0.5f, Consts.UILightColor_Yellow);
        transform.localPosition = new Vector3(0,0,0);

        // Only mode 0 rebuilds; reopening while a tab is still selected keeps its tabs, models and
        // scroll position.
        if (m_SaveArenaMode == 0)
        {
            IntoUISet();			//設定採用的位置以便歸位
            InstPageObj();          //實列化物件到頁籤上
            // Every slot starts empty, since hero ID 0 hides the model, name and level, until a
            // 31/6 reply arrives.
            for (byte i = 0; i < m_HeroModelArray.Length; i++)
            {
                //每次初始顯示空模型
                ShowModel(0, 0, i, string.Empty, 0);
            }
            // With no parameters the first tab is clicked; otherwise IntoParam clicks the tab for
            // the passed kind.
            if (paramList.Length == 0)
            {
                m_ObjList[0].GetComponent<MArena_Pool_Btn>().Clicl_Btn();
            }
            IntoParam(paramList);
        }

        RenderSettingsController.SetRender(ERenderKind.UI3D,EQuality.None,eWeatherType.None);

        UIs.GetUI<UIMain_interface>().TopStatus(4, EMain_InterfaceStatusType.None);
        
		base.OnOpenUI(callByPrevius, paramList);                                       
	}

    //實例化物件到頁籤上
    void InstPageObj()
    {
        //產生格式陣列
        if (m_NewObj == null)
        {
            // The SlideGUI is made once and kept across opens; each cell is sized from the
            // template's BoxCollider.
            m_NewObj = new SlideGUI(null, m_InstObj);
            BoxCollider mSourceInstBox = m_InstObj.GetComponent<BoxCollider>();

            m_NewObj.SetSlideXY(UIGrid.Arrangement.Vertical,
                                mSourceInstBox.size.x,
                                mSourceInstBox.size.y);

        }
        m_DataCount = (byte)m_eArenaKindArray.Length;
        m_NewObj.InPutObjData(m_Panel, m_LoadCount, m_ObjInstCount, m_DataCount);
        // Stores the current change count as a baseline, so Update only refreshes cells for
        // changes after this point.
        m_SaveLastNum = m_NewObj.m_SendChangeTimes();
        m_ObjList = m_NewObj.m_SendObjData();

        // m_DataIndex is 1-based because ObjUpData reads entry m_DataIndex - 1; with four kinds
        // and twelve cells, only cells 0 to 3 are filled.
        for (int i = 0; (i < m_ObjInstCount) && (i < m_DataCount); i++)
        {
            m_DataIndex = i + 1;
            ObjUpData(i);
        }
        SlideGridState();
    }

    //設定滑動
    public void SlideGridState(bool iIsSlideSW = true)
    {
        // Scrolling is allowed only above six entries, so the four tabs leave it off whatever
        // iIsSlideSW says.
        if (m_DataCount > 6)
        {
            m_Panel.GetComponent<UIScrollView>().enabled = iIsSlideSW;
        }
        else
        {
            m_Panel.GetComponent<UIScrollView>().enabled = false;
        }
    }
    //設定此UI採用的資料位置
	void IntoUISet()
	{
		// The first open finds no SpringPanel and records the panel's position and clip offset.
		// Once a SpringPanel exists, later opens put those values back and leave it disabled so it
		// does not pull the panel elsewhere.
		if (m_Panel.GetComponent<SpringPanel>() != null)
		{
            //先重新置靜再歷位
            m_Panel.GetComponent<SpringPanel>().enabled = true;
			m_Panel.transform.localPosition = m_Position;
			m_Panel.GetComponent<UIPanel>().clipOffset = m_Offset;
			m_Panel.GetComponent<SpringPanel>().enabled = false;
        }
		else if (m_Panel.GetComponent<SpringPanel>() == null)
		{
            //只取位置
            m_Position = m_Panel.transform.localPosition;
			m_Offset = m_Panel.GetComponent<UIPanel>().clipOffset;
		}
	}
    //參數目錄
    void IntoParam(object[] _ParamList)
    {
        if (_ParamList.Length > 0)
        {
            if (_ParamList.Length > 0)
            {

                // The first parameter must be a boxed byte, since unboxing to byte throws on any
                // other type; a kind not in m_eArenaKindArray clicks nothing.
                EActivityType mKind = (EActivityType)(byte)_ParamList[0];
                int mIndex = Array.IndexOf(m_eArenaKindArray, mKind);
                if (mIndex >= 0)
                {
                    m_ObjList[mIndex].GetComponent<MArena_Pool_Btn>().Clicl_Btn();
                }
            }
        }
    }
	//重置功能
	void ReSetUI()
	{
		if(m_NewObj != null)
		{
			m_NewObj.ResetData();
			m_NewObj.ResetUI();
		}
    }
    //頁籤物件資料更新
    void ObjUpData(int iIndex)
    {
        GameObject mObj = m_ObjList[iIndex];						//拿到物件
        mObj.FindChild("Animation").gameObject.SetActive(true);
        MArena_Pool_Btn mPageBtn = mObj.GetComponent<MArena_Pool_Btn>();
        D.LogWarning(m_eArenaKindArray[iIndex].ToString()+m_PageName[iIndex]);
        // Data is taken by m_DataIndex, not iIndex, because Update reuses cell iIndex for
        // whichever entry SlideGUI reports while scrolling.
        mPageBtn.ReceiveData(m_eArenaKindArray[m_DataIndex - 1],m_PageName[m_DataIndex - 1] ,m_DataIndex);    //設定狀態
        mPageBtn.SetBtnColor();
    }
    //設置Btn和3D模式功能 和按窟變化
    public void SetBtnAnd3DSW(GameObject iObj)
    {
        // Hides every model before the new request and highlights only iObj. The stored mode, tab
        // position plus one, is overwritten with the tab's page by GetServerData right after.
        for(byte i = 0;i < m_HeroModelArray.Length; i++)
        {
            m_HeroModelArray[i].SetActive(false);
        }
        for(byte i = 0; i < m_ObjList.Count; i++)
        {
            if (iObj == m_ObjList[i])
            {
                m_SaveArenaMode = (1 * (i + 1));
                D.Log(3 * (i + 1));
                iObj.GetComponent<UIButton>().normalSprite = "button_001_D";
            }
            else
            {
                m_ObjList[i].GetComponent<UIButton>().normalSprite = "button_001_N";
            }
        }
    }
    //儲存模型原始大小
    void SaveModelSize()
    {
        // Loops over the three saved slots, so m_HeroModelArray needs at least three entries; a
        // null slot keeps 0.
        for(byte i = 0;i < m_SaveModelSize.Length;i++)
        {
            if (m_HeroModelArray[i] != null)
            {
                m_SaveModelSize[i] = m_HeroModelArray[i].localScale.x;
            }
        }
    }
    //展示模型
    void ShowModel(ushort iHeorID,byte iHeroStar, int iIndex, string iPlayerName = "", ushort iPlayerLV = 0)
    {
        // Hero ID 0 marks an empty slot: the model is hidden and nothing is loaded. The name shows
        // only when non-empty, and the level only above 0.
        m_HeroModelArray[iIndex].SetActive(iHeorID != 0);

        m_PlayerName[iIndex].text = iPlayerName;
        m_PlayerName[iIndex].SetActive(iPlayerName != string.Empty);

        m_PlayerLv[iIndex].text = "LV." + iPlayerLV;
        m_PlayerLv[iIndex].SetActive(iPlayerLV > 0);

        if (iHeorID == 0)
        {
            return;
        }
       

        Appearance mAppearance = new Appearance(0, EModelKind.Hero, iHeorID);
        mAppearance.star = iHeroStar;
        CombineModelParas mCombineModelParas = mAppearance.m_CombineModelParas;
        float mRate = 0;
        // Scale is the saved original divided by 1.05 for Man and 1.2 for Big skeletons: an
        // original of 1.2 gives 1.0 for Big and about 1.14 for Man.
        switch (mCombineModelParas.m_Skeleton)  //骨架種類設定
        {
            case ESkeleton.Man:
                mRate = (m_SaveModelSize[iIndex] / 1.05f);
                break;
            case ESkeleton.Big:
                mRate = (m_SaveModelSize[iIndex] / 1.2f);
                break;
            default:
                mRate = (m_SaveModelSize[iIndex]);
                break;
        }
        m_HeroModelArray[iIndex].localScale = new Vector3(mRate, mRate, mRate);

        // One ModelController per slot is added on first use and then reused; its previous model
        // is hidden before UpdateBody loads the new one.
        if (m_ModelController[iIndex] == null)
        {
            m_ModelController[iIndex] = m_HeroModelArray[iIndex].AddComponent<ModelController>();
        }
        if (m_ModelController[iIndex] != null && m_ModelController[iIndex].m_Model != null)
        {
            m_ModelController[iIndex].m_Model.SetActive(false);
        }

        CoroutineMgr.StartCoroutineEx(m_ModelController[iIndex].UpdateBody(m_HeroModelArray[iIndex], mAppearance, EModelUseKind.User2D, EModelMotionKind.Idle, 1f));
    }

    //返回
    public void Click_Back()
	{
        UIs.GetUI<UIMain_interface>().TopStatus(3, EMain_InterfaceStatusType.None);
		UIs.CloseUI<UIArena_Pool>();
        // Setting the mode back to 0 makes the next OnOpenUI rebuild the tabs and clear the
        // models.
        m_SaveArenaMode = 0;
        ReSetUI();
		D.Log("關起來");
    }
    //類別按鈕
    public void Click_KindBtn(GameObject iObj)
    {
        //先確認服務器是否開啟活動 若沒開啟則中斷指令
        for(byte i = 0;i < m_BtnList.Count;i++)
        {
            // Button i stands for m_eArenaKindArray[i]; if that activity is not available, a
            // message shows and nothing else changes.
            if (iObj == m_BtnList[i])
            {
                m_Data = Singleton<Data>.Inst.m_DactivityData[(byte)m_eArenaKindArray[i]];
                if (m_Data.available == 0)
                {
                    UIs.AddCenterMessage(Text.Get(80053), false);           //離訊息提示 補充
                    return;
                }
            }
        }
        for (byte i = 0; i < m_BtnList.Count ; i++)
        {
            m_HeroModelArray[i].SetActive(false);
            if (iObj == m_BtnList[i])
            {
                // Buttons 0 to 2 give mode 3, 6 or 9, and the request index is i + 1.
                // m_HeroModelArray is indexed by button position, so it needs as many entries as
                // m_BtnList.
                m_SaveArenaMode = (3 * (i + 1));
                D.Log(3 * (i + 1));
                iObj.GetComponent<UIButton>().normalSprite = "button_001_D";
                SendProtocol_31_006((byte)(i + 1));
            }
            else
            {
                m_BtnList[i].GetComponent<UIButton>().normalSprite = "button_001_N";
            }
        }
        if (iObj == m_BtnList[0])
        {
            D.Log("三人");
        }
        else if (iObj == m_BtnList[1])
        {
            D.Log("六人");
        }
        else if (iObj == m_BtnList[2])
        {
            D.Log("九人");
        }
    }
    //獎勵按鈕
    public void Click_Reward()
    {
        // The reward UI gets the mode plus the skip: mode 6 opens with 8, and mode 3 with 3.
        UIs.OpenUI<UIArena_Reward>(m_SaveArenaMode + m_SkipIndex);
    }
    //發送(31_006)競技場-取得資訊
    void SendProtocol_31_006(byte iArenaIndex,byte iInfoKind = 1)
    {
        Packet pck = new Packet();
        pck.Add(iArenaIndex);
        pck.Add(iInfoKind);
        ClientSocket.Send(31, 6, pck);

        D.Log("C:31_6 <競技場-取得資訊> +競技索引:" + iArenaIndex + " +kind:" + iInfoKind);
    }
    //收到(31_006)競技場-取得資訊
    public void ProtocolBack_31_006(Packet iPacket = null)
    {
        //Info_1 ~ Info3
        m_PlayerDataArray = new C_PoolPlayerData[3];
        // Reply layout: a count byte, then for each entry a kind byte, hero ID ushort and star
        // byte, then an NPC ID ushort for kind 0 or a name string otherwise, then a level ushort.
        // The array holds three, so a count above 3 throws IndexOutOfRangeException.
        byte mMyKind = iPacket.Get<byte>();
        for (int i = 0; i < mMyKind; i++)
        {
            m_PlayerDataArray[i] = new C_PoolPlayerData();
            m_PlayerDataArray[i].m_Kind     =     iPacket.Get<byte>();                                       // 0:NPC, 1:玩家        
            m_PlayerDataArray[i].m_HeroID   =     iPacket.Get<ushort>();                                     // 英雄ID           
            m_PlayerDataArray[i].m_HeroStar = iPacket.Get<byte>();
            if (m_PlayerDataArray[i].m_Kind == 0)
            {
                m_PlayerDataArray[i].m_NPCID    =     iPacket.Get<ushort>();
                if (m_PlayerDataArray[i].m_NPCID != 0)
                {
                    // NPC names come from Function.GetArenaName with the 1-based slot; an NPC ID
                    // of 0 leaves the name null.
                    m_PlayerDataArray[i].m_PlayerName = Function.GetArenaName((ushort)(i + 1));
                }
            }
            else
            {
                m_PlayerDataArray[i].m_NPCID = 0;
                m_PlayerDataArray[i].m_PlayerName = iPacket.Get<string>();
            }
            m_PlayerDataArray[i].m_PlayerLV =     iPacket.Get<ushort>();                                       // 玩家等級   
            
            // Slots beyond the count are not touched here; the tab handlers already hid every
            // model before sending the request.
            ShowModel(m_PlayerDataArray[i].m_HeroID, m_PlayerDataArray[i].m_HeroStar, i, m_PlayerDataArray[i].m_PlayerName, m_PlayerDataArray[i].m_PlayerLV);
        }
    }

    #region 玩家資料
    private class C_PoolPlayerData
    {
        public byte m_Kind;                     //類別 0-NPC 1-玩家
        public ushort m_HeroID;                 //英雄ID
        public byte m_HeroStar;                 //英雄星等
        public String m_PlayerName;             //玩家名稱
        public ushort m_NPCID;                  //NPCID
        public ushort m_PlayerLV;               //玩家等級
    }
    #endregion

	//計時器器
	void Update()
	{
		if(m_NewObj != null)
		{
			m_NewObj.ReData();
			// SlideGUI updates its state each frame. When its change count rises, cell (count - 1)
			// % 12 is refreshed; when it falls, cell count % 12. A rise from 12 to 13 and a fall
			// from 13 to 12 both refresh cell 0.
			m_DataIndex = m_NewObj.m_SendIndex();
			if(m_NewObj.m_SendChangeTimes() > m_SaveLastNum)
			{
               
				ObjUpData((m_NewObj.m_SendChangeTimes()-1) % m_ObjInstCount);
				m_SaveLastNum = m_NewObj.m_SendChangeTimes();
			}
			else if(m_NewObj.m_SendChangeTimes() < m_SaveLastNum)
			{
				ObjUpData((m_NewObj.m_SendChangeTimes()) % m_ObjInstCount);
				m_SaveLastNum = m_NewObj.m_SendChangeTimes();
			}
		}
	}
}
