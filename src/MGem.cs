/*
 * Drives one gem slot or gem list entry. The SetGemData overloads and the SlotOn methods set its
 * labels, icon frame and m_eSlotState, and its two buttons forward m_ItemId to EquipGem. m_ItemId
 * is set only by the bag-item and ItemData overloads of SetGemData, so one of those must run
 * before a click sends a real id. CreatGemIcon creates m_ItemFrame and must come before any call
 * that writes through it.
 */
using UnityEngine;

/// <summary>
/// 裝備的寶石控制Part
/// </summary>
public class MGem : MonoBehaviour
{
    //寶石鑲嵌狀態
    public ESlotState m_eSlotState;
    public EGemUseState m_eGemUseState;
    public int m_SlotIndex;
    public int m_DataIndex;
    public ushort m_ItemId;

    //實際(已鑲嵌)動畫跑位
    public GameObject m_Animation;



    #region Init css  設定顯示

    public UISprite m_LockIcon;
    public UISprite m_GemIcon;
    public UISprite m_TargetIcon;
    public UILabel m_LabGemName;
    public UILabel m_LabEffectInfo;
    public UILabel m_LabCenterInfo;



    //鑲嵌珍寶道具欄  
    public UIItemFrame m_ItemFrame;
    public UILabel m_LabBtnWord;
    public UISprite m_SpriteBtnBk;
    public UIButton m_BtnInser;

    public GameObject m_PlusObj;
    public GameObject m_BtnObj;
    #endregion

    private bool m_IsCanClick;




    #region 設定顯示內容
    //設置寶石資料
    public void SetGemData(ItemSaveData iItemSaveData)
    {
        
            ItemData data;
            // Only the name and description labels change; the icon frame, m_ItemId and slot state
            // keep their values.
            Singleton<Data>.Inst.itemData.TryGetValue(iItemSaveData.itemId, out data);

            m_LabGemName.text = Text.Get(data.name);
            m_LabEffectInfo.text = Text.Get(data.description);
        
    }


    public void SetGemData(MyBagItem iBagItem,UIScrollView ScrollParent)
    {
        ItemData data;
        Singleton<Data>.Inst.itemData.TryGetValue(iBagItem.item.itemId, out data);

        m_LabGemName.text = Text.Get(data.name);
        // The effect text is built by Function.GetAttributeText from the first effect's kind and
        // value, using the given color tags.
        m_LabEffectInfo.text = Function.GetAttributeText((EAttributeEffect)(byte)data.effects[0].kind, "[FCFAD2]", "[53FF53]", "[53FF53]", data.effects[0].value);

		//添加UIScrollview参数
		m_ItemFrame.SetBagItem(iBagItem,ScrollParent);

        m_ItemId = iBagItem.item.itemId;


    }

    #endregion

    //快捷鑲嵌按鈕事件
    public void OnClick_Btn()
    {
        // Uses the InserEvenVer2 insert path with the gem this entry was filled with.
        Singleton<EquipGem>.Inst.InserEvenVer2(m_ItemId);
    }

    //升級按鈕事件 
    public void OnClick_Upgrad()
    {
        // The panel is told which slot was clicked before UpgradEven opens the upgrade panel.
        UIs.GetUI<UIEquipGem>().SetClickEquipGemData(this);
        Singleton<EquipGem>.Inst.UpgradEven(m_ItemId);
    }

    #region 動態創造
    public void CreatGemIcon(Vector3 iPos, float iScale)
    {
        GameObject GemIconCreat = UIs.GetUI<UIFrame>().GetItemFrameObj(true, false, true, false, false, false, false);
        GemIconCreat.transform.parent = m_Animation.transform;
        GemIconCreat.transform.localScale = new Vector3(iScale, iScale, iScale);
        GemIconCreat.transform.localPosition = iPos;
        GemIconCreat.SetActive(true);
        m_ItemFrame = GemIconCreat.GetComponent<UIItemFrame>();
        // With the BoxCollider disabled, the created frame takes no clicks.
        m_ItemFrame.GetComponent<BoxCollider>().enabled = false;
    }
    #endregion


    //快速鑲嵌寶石過場用設置
    public void SetGemData(ushort iIcon,uint iNameId,uint iInfoId)
    {
        m_ItemFrame.SetCommonInfoItem(iIcon,false,1);
        m_LabGemName.text = Text.Get(iNameId);
        m_LabEffectInfo.text = Text.Get(iInfoId);
    }

    //裝備寶石設定
    public void SetGemDataVer3(EItemColor iEquipColor , ItemData iGemData)
    {
        
        // Hides both labels and clears all three texts.
        m_LabGemName.SetActive(false);
        m_LabEffectInfo.SetActive(false);

        m_LabGemName.text = string.Empty;
        m_LabEffectInfo.text = string.Empty;
        m_LabCenterInfo.text = string.Empty;




        switch (iEquipColor)
	    {
            case EItemColor.White:
            case EItemColor.Green:
            case EItemColor.Blue:
		        break;
            case EItemColor.Purple:
                if (m_SlotIndex == 0)
                {
                }
                break;
            case EItemColor.Gold:
                 
                    
            break;
	        
	    }
    }


    //設置寶石資料
    public void SetGemData(ItemData iGemData)
    {
        // Marks the slot as holding this gem and records its id, so a later upgrade click sends
        // it. The lock icon and center text are hidden, and the name and effect labels are shown.
        m_eSlotState = ESlotState.ImIn;
        m_ItemId = iGemData.Id;


        m_LockIcon.SetActive(false);

        m_LabCenterInfo.SetActive(false);


        m_LabGemName.SetActive(true);
        m_LabEffectInfo.SetActive(true);

        m_LabGemName.text = Text.Get(iGemData.name);
        m_LabEffectInfo.text = Function.GetAttributeText((EAttributeEffect)(byte)iGemData.effects[0].kind, "[FCFAD2]", "[53FF53]", "[53FF53]", iGemData.effects[0].value);


        m_ItemFrame.SetCommonInfoItem(iGemData.Id,false,1);
    }



    //設定裝備區開孔狀態-上鎖狀態
    public void SlotOnLock()
    {
        // Also hides the plus object and empties the frame. Slot 0 gets a different center text
        // from every other slot.
        m_eSlotState = ESlotState.Lock;

        m_LockIcon.SetActive(true);

        m_LabGemName.SetActive(false);
        m_LabEffectInfo.SetActive(false);

        m_LabCenterInfo.SetActive(true);

        m_PlusObj.SetActive(false);

        m_ItemFrame.SetEmpty();
        if (m_SlotIndex == 0)
        {
            m_LabCenterInfo.text = Text.Get(700130);
        }
        else
        {
            m_LabCenterInfo.text = Text.Get(700131);
        }
    }


    //設定裝備區開孔狀態-開啟但尚未鑲嵌
    public void SlotOnEmpty()
    {
        // Same layout as the locked state, except the lock icon is hidden and every slot gets the
        // same center text.
        m_eSlotState = ESlotState.Empty;
        
        m_LockIcon.SetActive(false);

        m_LabGemName.SetActive(false);
        m_LabEffectInfo.SetActive(false);

        m_LabCenterInfo.SetActive(true);


        m_PlusObj.SetActive(false);

        m_ItemFrame.SetEmpty();


        m_LabCenterInfo.text = Text.Get(700129);
    }
}
