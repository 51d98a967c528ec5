#if DEBUG_LEVEL_LOG
    #define DEBUG_LOG
#endif
#if DEBUG_LEVEL_ERROR
    #define DEBUG_ERROR
#endif

using UnityEngine;


public class UIBagMergeInfo : UIController
{
    UIItemFrame  	        m_MaterialItemScript = null;    // ͼ
    UIItemFrame  	        m_ProductItemScript = null;     // ͼ
    
    public  UILabel	        m_ItemNameLabel = null;         //Ʒ
    public  UILabel	        m_MergeDetailLabel = null;      // ʯϳ
    public  UILabel	        m_ProductNameLabel = null;      // Ʒ
    public  UILabel	        m_TotalMoneyLabel = null;
    public  UILabel	        m_UITitleLabel = null;          //̸Ʒ
    public  UILabel	        m_CostTitleLabel = null;        //ܻȡ
    public  UILabel	        m_BtnLabel = null;              //ť

    public  GameObject	    m_MaterialParentObj = null;     //ԭͼ
    public  GameObject	    m_ProductParentObj = null;      //Ƶõͼ
    public  GameObject	    m_CancelBtnObj = null;          //ȡť  
    public  GameObject      m_BGObj = null;                 //ⱳ
    public  GameObject      m_AddBtnObj = null;             // +1ť
    public  GameObject      m_MinusBtnObj = null;           // -1ť
    public  GameObject      m_MaxBtnObj = null;             //  Max ť
    public  GameObject      m_ConfirmBtnObj = null;         // ʯϳȷ ť  
    public  GameObject      m_NotEnoughLabelObj = null;     //ʯϳ
    public  GameObject      m_TypeNumObj = null;            //ʾϳɴ
    public  UIInput         MergeNumInput = null;           // ʯϳ ť

    private ItemData        m_ItemData;                     //Ʒݣԭ
    private ItemData        m_ItemData2 = new ItemData();                    //Ʒݣ
    private bool            m_IsExchange;                   // Ƿ  
    private MergeData       m_MergeData;                    //ϳݣʯ
    private int             m_MergeNum = 0;                 //ϳɵ
    private int             m_EachMergeNum = 0;             //ÿκϳɵ
    private int             m_MaxMergeNum = 0;              //ϳɴ
    private bool            m_IsCanMerge = false;           //ǷԺϳ
    public GameObject m_SpendObj;

    private int             m_CallBackParam = 0;            // ص  
    private CheckCallback   m_Callback = null;              // ص

    /// <summary>
    /// Ϸص
    /// </summary>
    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        Init();
    }

    /// <summary>
    /// OnOpenUIд OnInitUI㣬ݴصĲĬ2ʼ
    /// </summary>
    /// <param name="iCallbyPrevious"></param>
    /// <param name="paramList"></param>
    protected override void OnOpenUI(bool iCallbyPrevious, params object[] paramList)
    {
        ushort itemID = 0, itemID2 = 0;
        int itemNum = 1, itemNum2 = 1;
        m_ItemData2 = new ItemData();

        //ݲͬ Ǻϳɻ
        if(paramList.Length > 0)
        {
            itemID = (ushort)paramList[0];                                                     // item ID
            itemID2 = (paramList.Length >= 2) ? (ushort)paramList[1] : (ushort)0;           // item exchange ID
            itemNum = (paramList.Length >= 3) ? (int)paramList[2] : 1;                      // Ĳ  
            itemNum2 = (paramList.Length >= 4) ? (int)paramList[3] : 1;                     // Ʒ  

            m_Callback = (paramList.Length >= 5) ? (CheckCallback)paramList[4] : null;      // callback Function
            m_CallBackParam = (paramList.Length >= 6) ? (int)paramList[5] : 0;              // callback   
        }
        else
        {
            return;
        }

        if (itemID2 == 0)
        {
            m_IsExchange = false;
            SetMergeInfo(itemID);
        }
        else
        {
            m_IsExchange = true;
            SetItemExchangeInfo(itemID, itemID2, itemNum, itemNum2);
        }
        base.OnOpenUI(iCallbyPrevious, paramList);

    }

    /// <summary>
    /// ʼ鲼
    /// </summary>
    public void Init()
    {
        InitItem();
        InitEvent();
    }

    /// <summary>
    /// ʼitem
    /// </summary>
    private void InitItem()
    {
        UIFrame frame = UIs.GetUI<UIFrame>();
        GameObject obj = frame.GetItemFrameObj();
        obj.transform.parent = m_MaterialParentObj.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        obj.SetActive(true);
        m_MaterialItemScript = obj.GetComponent<UIItemFrame>();

        obj = frame.GetItemFrameObj();
        obj.transform.parent = m_ProductParentObj.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        obj.SetActive(true);
        m_ProductItemScript = obj.GetComponent<UIItemFrame>();

    }

    /// <summary>
    /// ʼ¼
    /// </summary>
    private void InitEvent()
    {
        UIEventListener.Get(m_CancelBtnObj).onClick = OnCancelBtnClicked;
        UIEventListener.Get(m_BGObj).onClick = OnCancelBtnClicked;
        UIEventListener.Get(m_AddBtnObj).onClick = OnAddBtnClicked;
        UIEventListener.Get(m_MinusBtnObj).onClick = OnMinusBtnClicked;
        UIEventListener.Get(m_MaxBtnObj).onClick = OnMaxBtnClicked;
        UIEventListener.Get(m_ConfirmBtnObj).onClick = OnConfirmBtnClicked;
        EventDelegate.Add(MergeNumInput.onChange, OnInputChange);
    }

    /// <summary>
    /// ȡťClicked¼
    /// </summary>
    /// <param name="iObj"></param>
    public void OnCancelBtnClicked(GameObject iObj)
    {
        UIs.CloseUI<UIBagMergeInfo>();
    }


    /// <summary>
    /// İťClicked¼
    /// </summary>
    public void OnAddBtnClicked(GameObject iObj)
    {
        if (m_MergeNum >= m_MaxMergeNum)
        {
            m_MergeNum = m_MaxMergeNum;
        }
        else
        {
            m_MergeNum++;
        }
        SetInputNum();
        SetTotalPriceLabel();
    }

    /// <summary>
    /// ťClicked¼
    /// </summary>
    public void OnMinusBtnClicked(GameObject iObj)
    {
        if (m_MergeNum <= 1)
        {
            m_MergeNum = 1;
        }
        else
        {
            m_MergeNum--;
        }
        SetInputNum();
        SetTotalPriceLabel();
    }

    /// <summary>
    /// Maxťclicked ¼
    /// </summary>
    public void OnMaxBtnClicked(GameObject iObj)
    {
        m_MergeNum = m_MaxMergeNum;
        SetInputNum();
        SetTotalPriceLabel();
    }


    /// <summary>
    /// ϳɡȷ ťClicked ¼
    /// </summary>
    public void OnConfirmBtnClicked(GameObject iObj)
    {
        if (m_ItemData2.Id == 0 && CheckCanMerge())
        {
            Singleton<Bag>.Inst.SendMergeScrap(m_ItemData.equipNextLevelItem, m_MergeNum);
        }
        else if (m_Callback != null)
        {
            m_CallBackParam = m_MergeNum;
            m_Callback(m_CallBackParam);
        }
    }

    /// <summary>
    /// MergeNumInput仯 ¼
    /// </summary>
    public void OnInputChange()
    {
        int value = 1;
        if (int.TryParse(MergeNumInput.value, out value))
        {
            if (value > m_MaxMergeNum)
            {
                value = m_MaxMergeNum;
            }
            else if (value < 1)
            {
                value = 1;
            }
        }
        else
        {
            value = 1;
        }
        m_MergeNum = value;
        SetInputNum();
        SetTotalPriceLabel();
    }

    /// <summary>
    /// һ
    /// </summary>
    public void SetItemExchangeInfo(ushort iItemID, ushort iItemID2, int iNum, int iNum2)
    {
        if(!Singleton<Data>.Inst.itemData.TryGetValue(iItemID, out m_ItemData))
        {
            return;
        }

        if (!Singleton<Data>.Inst.itemData.TryGetValue(iItemID2, out m_ItemData2))
        {
            return;
        }

        m_MergeNum = 1; 

        ItemUtil.SetItemLabelName(m_ItemNameLabel, m_ItemData);
        ItemUtil.SetItemLabelColor(m_ItemNameLabel, m_ItemData, true);
        m_MaterialItemScript.SetCommonInfoItem(iItemID);

        ItemUtil.SetItemLabelName(m_ProductNameLabel, m_ItemData2);
        ItemUtil.SetItemLabelColor(m_ProductNameLabel, m_ItemData2, true);
        m_ProductItemScript.SetCommonInfoItem(m_ItemData2.Id);

        SetLabel();
        SetMaxMergeNum(iNum, iNum2);
        SetDetailLabel(iNum, iNum2);
        SetInputNum();
        CheckScrapEnough();
    }

    /// <summary>
    /// ʯϳʾ
    /// </summary>
    public void SetMergeInfo(ushort iItemID)
    {
        if(Singleton<Data>.Inst.itemData.TryGetValue(iItemID, out m_ItemData))
        {
            m_MergeNum = 1;     //ʼΪ1

            ItemUtil.SetItemLabelName(m_ItemNameLabel, m_ItemData);
            ItemUtil.SetItemLabelColor(m_ItemNameLabel, m_ItemData, true);
            m_MaterialItemScript.SetCommonInfoItem(iItemID);

            if (Singleton<Data>.Inst.itemData.ContainsKey(m_ItemData.equipNextLevelItem))
            {
                m_ProductItemScript.SetCommonInfoItem(m_ItemData.equipNextLevelItem);
                ItemUtil.SetItemLabelName(m_ProductNameLabel, Singleton<Data>.Inst.itemData[m_ItemData.equipNextLevelItem]);
                ItemUtil.SetItemLabelColor(m_ProductNameLabel, Singleton<Data>.Inst.itemData[m_ItemData.equipNextLevelItem], true);
            }

            SetLabel();
            SetMaxMergeNum();
            SetDetailLabel();
            SetInputNum();
            SetTotalPriceLabel();
            CheckScrapEnough();
        }

    }

    /// <summary>
    /// ϳɡļ
    /// </summary>
    private void SetLabel()
    {
        if (m_IsExchange)
        {
            m_UITitleLabel.text = Text.Get(598);
            m_SpendObj.SetActive(false);
            m_BtnLabel.text = Text.Get(111);//ȷϡ
        }
        else
        {
            if (ItemUtil.IsGem(m_ItemData.kind))
            {
                m_UITitleLabel.text = Text.Get(700136);
                m_CostTitleLabel.text = Text.Get(700137);
                m_BtnLabel.text = Text.Get(700135);
            }
            else
            {
                m_UITitleLabel.text = Text.Get(200);
                m_CostTitleLabel.text = Text.Get(217);
                m_BtnLabel.text = Text.Get(200);
            }
            m_SpendObj.SetActive(true);
        }


    }

    /// <summary>
    /// ϳɵ
    /// </summary>
    private void SetMaxMergeNum(int iNum = 1, int iNum2 = 1)
    {
        if (!m_IsExchange)
        {
            if (!Singleton<Data>.Inst.itemData.ContainsKey(m_ItemData.equipNextLevelItem))
            {
                return;
            }
        }
        else
        {
            if (m_ItemData2.Id == 0)
            {
                return;
            }
        }

        if (!m_IsExchange)
        {
            if (Singleton<Data>.Inst.mergeData.TryGetValue(Singleton<Data>.Inst.itemData[m_ItemData.equipNextLevelItem].equipMergeID, out m_MergeData))
            {
                m_EachMergeNum = (int)m_MergeData.materialData[1].num;
                m_MaxMergeNum = Singleton<Bag>.Inst.GetItemCount(m_ItemData.Id) / m_EachMergeNum;
            }
        }
        else
        {
            m_EachMergeNum = iNum2;
            m_MaxMergeNum = Singleton<Bag>.Inst.GetItemCount(m_ItemData.Id) / iNum * iNum2;
        }

    }

    /// <summary>
    /// ³ԭͼ
    /// </summary>
    private void SetDetailLabel(int iNum=1, int iNum2=1)
    {
        if (!m_IsExchange)
        {
            m_MergeDetailLabel.text = Singleton<Bag>.Inst.GetItemCount(m_ItemData.Id) + "/" + m_EachMergeNum;
        }
        else
        {
            m_MergeDetailLabel.text = Singleton<Bag>.Inst.GetItemCount(m_ItemData.Id) / iNum + "/" + iNum2;
        }
        
        //  0 Ļɫ
        if ((!m_IsExchange && Singleton<Bag>.Inst.GetItemCount(m_ItemData.Id) < m_EachMergeNum) || (m_IsExchange && (Singleton<Bag>.Inst.GetItemCount(m_ItemData.Id)/iNum < iNum2)))
        {
            m_MergeDetailLabel.color = Color.red;
        }
        else
        {
            m_MergeDetailLabel.color = Color.white;
        }
    }

    /// <summary>
    /// ۼ
    /// </summary>
    private void SetTotalPriceLabel()
    {
        if (m_MergeData == null)
        {
            return;
        }
        int num = 1;
        if(m_MergeNum != 0)
        {
            num = m_MergeNum;
        }
        m_TotalMoneyLabel.text = (num * m_MergeData.compositeMoney).ToString();
    }

    /// <summary>
    /// ýϳɴ
    /// </summary>
    private void SetInputNum()
    {
        MergeNumInput.value = m_MergeNum.ToString();
    }

    /// <summary>
    /// ʯϳɼ
    /// </summary>
    private void CheckScrapEnough()
    {
        m_TypeNumObj.SetActive(m_MaxMergeNum != 0);
        m_NotEnoughLabelObj.SetActive(m_MaxMergeNum == 0);
        if (ItemUtil.IsGem(m_ItemData.kind))
        {
            m_NotEnoughLabelObj.GetComponent<UILabel>().text = Text.Get(700145);
        }
        else
        {
            m_NotEnoughLabelObj.GetComponent<UILabel>().text = Text.Get(700146);
        }
        m_IsCanMerge = m_MaxMergeNum != 0;
    }

    /// <summary>
    /// жǷɺϳ
    /// </summary>
    private bool CheckCanMerge()
    {
        bool isCan = true;
        string str = string.Empty;
        if(m_MaxMergeNum == 0)
        {
            str = Text.Get(700027); 
            isCan = false;
        }
        else
        {   //Ҳ
            if(Singleton<Role>.Inst.roleData.money < m_MergeNum*m_MergeData.compositeMoney)
            {
                UIs.OpenUI<UIBuy_interface>(EUISell.BuySilver);
                str = Text.Get(700032);
                isCan = false;
            }
        }
        if (!isCan)
        {
            UIs.AddCenterMessage(str);
        }
        return isCan;
    }

    /// <summary>
    /// ϳɳҺˢ
    /// </summary>
    public void RecActionUpdate()
    {
        m_MergeNum = 1;
        SetMaxMergeNum();
        CheckScrapEnough();
        SetDetailLabel();
        SetInputNum();
        SetTotalPriceLabel();
        Effect.Play((ushort)5018, false, 5, m_ProductParentObj.transform, Vector3.zero, 0U, true);
    }

    /// <summary>
    /// ص
    /// </summary>
    /// <param name="param"></param>
    public delegate void CheckCallback(int param);
}
