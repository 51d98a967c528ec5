/*
 * Drives one equipment row of the gem panel. Init builds the row's item frame once, and SetData
 * then fills it from an equipment's table data and bag record. The equipment color decides how
 * many gem grids are visible. The bag record's GemID array feeds the gem icons and, through
 * EquipGem.IsThisGemCanUpgrad, the plus markers.
 */
using UnityEngine;


public class MEquipGem : MonoBehaviour
{
    //裝備索引值
    public int m_EquipIndex;

    /// <summary>
    /// Uniform scale for the created frame, also passed to its particle setup.
    /// </summary>
    public float m_FrameScale = 0.7f;

    public UIItemFrame m_ItemFrame;
    public UILabel m_LabEquipTitle;
    public UILabel m_LabEquipName;

    public GameObject[] m_GemGrids;
    public UISprite[] m_GemIcons;

    //裝備動畫跑位用
    public GameObject m_Animation;

    //加號
    public GameObject[] m_PlusAry;


    public EEquipType m_eEquipType;

    public ItemData m_ItemData;
    public WarriorBagData m_WarriorBagData;
    
    public GameObject m_BlackObj;

    #region Init And Set

    //初始化裝備小框框並設定事件
    //設定顯示__________________________________________
    
    public void Init()
    {
        CreatEquipIcon();
    }


    //動態產生裝備框
    public void CreatEquipIcon()
    {

        // The frame is parented under m_Animation so it moves with that object, scaled by
        // m_FrameScale and placed at local x -86. Init must run before SetData, which writes
        // through m_ItemFrame.
        GameObject EquipCreat = UIs.GetUI<UIFrame>().GetItemFrameObj(false, false, false, false, false, true, true);
        EquipCreat.transform.parent = m_Animation.transform;
        EquipCreat.transform.localScale = new Vector3(m_FrameScale, m_FrameScale, m_FrameScale);
        EquipCreat.transform.localPosition = new Vector3(-86, 0, 0);
        EquipCreat.SetActive(true);
        m_ItemFrame = EquipCreat.GetComponent<UIItemFrame>();
        m_ItemFrame.InitEquipParticleObj(m_FrameScale);
    }

    public void SetData(EEquipType ieEquipGear, ItemData iItemData, WarriorBagData iBagData)
    {
        // Grids are set first from the color; the icons and plus markers below are written by gem
        // index whichever grids are shown.
        SetGemSlotSlot(iItemData.color);


        m_eEquipType = ieEquipGear;

        m_LabEquipTitle.text = Warrior.Inst.GetEqupiTitle(iItemData.kind);
        ItemUtil.SetItemLabelName(m_LabEquipName, (ushort)iBagData.Id);

        m_ItemFrame.SetEquipItem((ushort)iBagData.Id);

        // The black overlay shows when the color's numeric value is 2 or less and hides otherwise.
        if ((byte)iItemData.color <= 2)
        {
            m_BlackObj.SetActive(true);
        }
        else
        {
            m_BlackObj.SetActive(false);
        }

        Warrior.Inst.SetGemIcon(iBagData.GemID, m_GemIcons);

        SetGemPlus(iBagData.GemID, iItemData.color);
    }



    private void SetGemPlus(ushort[] iEquipGems, EItemColor iItemColor)
    {
        // As in GetEquipEmptyIndex, the last GemID entry is skipped, so m_PlusAry needs at least
        // GemID.Length - 1 entries. Each marker shows only when that slot's gem passes
        // IsThisGemCanUpgrad, so empty slots with id 0 stay hidden.
        for (int i = 0; i < iEquipGems.Length - 1; i++)
        {
            if (EquipGem.Inst.IsThisGemCanUpgrad(iEquipGems[i], iItemColor))
            {
                m_PlusAry[i].SetActive(true);
            }
            else
            {
                m_PlusAry[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 根據裝備的顏色設定顯示寶石框
    /// </summary>
    /// <param name="iItemColor"></param>
    private void SetGemSlotSlot(EItemColor iItemColor)
    {
        // Every grid is hidden first, so a row reused for another color keeps no stale grids. Blue
        // then shows one grid, Purple, Gold and GoldOne show two, and other colors show none.
        for (int i = 0; i < m_GemGrids.Length; i++)
        {
            m_GemGrids[i].SetActive(false);
        }

        switch (iItemColor)
        {
            case EItemColor.Blue:
                //藍色裝備 0號寶石格顯示
                m_GemGrids[0].SetActive(true);
                break;
            case EItemColor.Purple:
            case EItemColor.Gold:
			case EItemColor.GoldOne:
                //紫，金裝
                m_GemGrids[0].SetActive(true);
                m_GemGrids[1].SetActive(true);
                break;
            default:
                break;
        }
    }




    //設定鑲嵌寶石的顯示狀態
    private void SetGems(ushort[] iGemIDs)
    {
        // Only the icon at the last gem index is hidden; the other icons are left unchanged.
        for (int i = 0; i < iGemIDs.Length; i++)
        {
            if (i == iGemIDs.Length - 1)
            {
                m_GemIcons[i].SetActive(false);
                continue;
            }
        }
    }


    private void SetGems(ushort[] iGemIDs, UISprite[] iGemIcons)
    {
        // Expects three icons and logs a warning otherwise, but still proceeds; iGemIDs must be at
        // least as long as iGemIcons. Each icon is shown and tinted by GetGemColor when its gem id
        // is nonzero, and the parent of the third icon is hidden afterwards.
        if (iGemIcons.Length != 3)
        {
            D.LogWarning("傳入的寶石UISprite數量異常 = " + iGemIcons.Length);
        }

        for (int i = 0; i < iGemIcons.Length; i++)
        {
            if (iGemIDs[i] != 0)
            {
                iGemIcons[i].SetActive(true);
                iGemIcons[i].color = GetGemColor(iGemIDs[i]);
            }
            else
            {
                iGemIcons[i].SetActive(false);
            }
        }


        if (iGemIcons.Length > 2)
        {
            iGemIcons[2].parent.SetActive(false);
        }
    }

    private Color GetGemColor(ushort iItemId)
    {
        // Black is the result for any gem kind not listed below; each color is written as 0-255
        // components divided by 255.
        Color _TmpColor = Color.black;
        ItemData _GemData;
        Singleton<Data>.Inst.itemData.TryGetValue(iItemId, out _GemData);
        EGemType iEffectKind = (EGemType)_GemData.effects[0].kind;

        switch (iEffectKind)
        {
            //裝攻
            case EGemType.Power:
                _TmpColor = new Color(255f / 255f, 190f / 255f, 0f / 255f, 255f / 255f);//FFBE00
                break;
            //裝敏
            case EGemType.Agi:
                _TmpColor = new Color(19f / 255f, 0f / 255f, 250f / 255f, 255f / 255f); //1300FA
                break;
            //裝力
            case EGemType.Str:
                _TmpColor = new Color(249f / 255f, 192f / 255f, 137f / 255f, 255f / 255f);  //F9C089
                break;
            //装体
            case EGemType.Qimai:
                _TmpColor = new Color(253f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);   //FDFFFF
                break;
            //装潜
            case EGemType.Potential:
                _TmpColor = new Color(209f / 255f, 30f / 255f, 238f / 255f, 255f / 255f);  //D11EEE
                break;
            //装操
            case EGemType.Dex:
                _TmpColor = new Color(238f / 255f, 30f / 255f, 69f / 255f, 255f / 255f);  //EE1E45
                break;
            //装闪
            case EGemType.Dodge:
                _TmpColor = new Color(30f / 255f, 238f / 255f, 195f / 255f, 255f / 255f); //1EEEC3
                break;
            //装暴
            case EGemType.Cri:
                _TmpColor = new Color(30f / 255f, 238f / 255f, 195f / 255f, 255f / 255f); //1EEEC3
                break;
            //装反暴
            case EGemType.DefCri:
                _TmpColor = new Color(182f / 255f, 182f / 255f, 182f / 255f, 255f / 255f);  //B6B6B6
                break;
            //装速
            case EGemType.Speed:
                _TmpColor = new Color(9f / 255f, 112f / 255f, 238f / 255f, 255f / 255f);  //0970EE
                break;
        }
        return _TmpColor;
    }




   
    #endregion

    private void Update()
    {

    }
}
