/*
 * Lays out and animates one page of reward slots inside the UIObtain window. Init stores the
 * rewards and applies one of two layouts. In the multi-reward layout, exp, warrior exp and money
 * are summed into three labels and only the other rewards get slots. BuildObject clones plates of
 * ten slots, which SetDataIntoUI fills from an offset so short lists sit centred. A coroutine then
 * reveals the slots one by one, sliding the plate grid by a panel width at each new plate and
 * lighting the matching page spot. Most methods read m_ObtainMain, which only Init sets.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System;

public class UIOneSingleObtain : MonoBehaviour
{
    /// <summary>
    /// Sound id played for each slot revealed while the intent is not UseItem.
    /// </summary>
    private const ushort c_ObtainSound = 3035;

    [SerializeField]
    public UISprite[] m_Sprite_BasicReward = new UISprite[3];

    [SerializeField]
    public UILabel[] m_Label_BasicReward = new UILabel[3];

    /// <summary>
    /// Only the instance with index 0 starts its reveal from SetDataIntoUI; the value is also
    /// passed to UIObtain.ShowObtainDynamically when the reveal ends.
    /// </summary>
    public int m_Index;
    /// <summary>
    /// Reward count rounded up to a multiple of 5 (one row); each plate holds 10 slots in two rows.
    /// </summary>
    public int m_RequireSlotCount;
    public int m_RequirePlateCount;

    [SerializeField]
    public UILabel m_Content_1;
    [SerializeField]
    public UILabel m_Content_2;
    [SerializeField]
    public UILabel m_Content_3;

    [SerializeField]
    public GameObject m_GameObject_ItemNameBase;
    [SerializeField]
    public GameObject m_GameObject_SlotBase;
    [SerializeField]
    public GameObject m_GameObject_PlateBase;
    [SerializeField]
    public GameObject m_GameObject_PageSpotBase;

    [SerializeField]
    public UIPanel m_Panel_PlateScrollView;
    [SerializeField]
    public UIScrollView m_PlateScrollView;
    [SerializeField]
    public UIGrid m_Grid_PlateController;

    [SerializeField]
    public BoxCollider m_DragControlZone;
    [SerializeField]
    public UICenterOnChild m_CenterOnChild_PlateCenter;
    [SerializeField]
    public GameObject m_LastCenterObject;

    [HideInInspector]
    public List<UIItemFrame> m_ItemFrame_DataList = new List<UIItemFrame>();
    [HideInInspector]
    public List<UISprite> m_Sprite_PageSpotList = new List<UISprite>();

    /// <summary>
    /// The slot, item-frame and name-label lists are parallel by index and only grow, so clones are
    /// reused across calls.
    /// </summary>
    private List<GameObject> m_GameObject_SlotList = new List<GameObject>();
    private List<GameObject> m_GameObject_PlateList = new List<GameObject>();
    private List<GameObject> m_GameObject_PageSpotList = new List<GameObject>();
    private List<UILabel> m_Label_ItemNameList = new List<UILabel>();

    private string m_PageSpotLight = "ICON_040";
    private string m_PageSpotDark = "ICON_041";

    /// <summary>
    /// Plate index the grid has been slid to by the automatic reveal; ResetObtainUI sets it back to
    /// 0.
    /// </summary>
    public int m_PlateYouAreLookingAt;

    /// <summary>
    /// Slots m_StartFrom up to but not including m_EndTo hold the rewards shown.
    /// </summary>
    public int m_StartFrom;
    public int m_EndTo;

    public IEnumerator m_Coroutine_Controller;
    public TweenPosition m_TweenPosition_Controller;

    private UIObtain m_ObtainMain;
    private RewardData[] m_ThisRewardData;

    /// <summary>
    /// SetStyle runs before SetData because, in multi-reward intent, it swaps m_ThisRewardData for
    /// the non-basic rewards, and only those get slots.
    /// </summary>
    public void Init(RewardData[] iRewardData, string iContent)
    {
        m_ObtainMain = UIs.GetUI<UIObtain>();

        m_ThisRewardData = iRewardData;

        m_Content_1.text = iContent;
        m_Content_2.text = iContent;

        SetStyle(m_ObtainMain.m_Intent);
        SetData(m_ThisRewardData);

        // Keeps the page spots in step when the player drags the plates by hand.
        m_PlateScrollView.onMomentumMove += CheckPageSpotWhileManual;
    }

    private void SetStyle(UIObtain.EIntent iIntent)
    {
        // Style 2 is the multi-reward layout with the basic-reward row; every other intent uses
        // style 1.
        int _Style = (iIntent == UIObtain.EIntent.MultiReward) ? 2 : 1;

        m_Content_1.gameObject.SetActive((_Style == 1));
        m_Content_2.gameObject.SetActive((_Style == 2));

        for (int i = 0; i < 3; i ++)
        {
            m_Sprite_BasicReward[i].gameObject.SetActive((_Style == 2));
            m_Label_BasicReward[i].gameObject.SetActive((_Style == 2));
        }

        // Style 2 makes the drag zone 100 units taller, moves the panel down 60 and moves the page
        // spots down a further 50.
        m_DragControlZone.size = (_Style == 1) ? new Vector3(850, 294, 0) : new Vector3(850, 394, 0);

        if (_Style == 2)
        {
            m_ThisRewardData = GetBasicReward();
        }

        // The scroll view is enabled so ResetPosition can act; BuildObject disables it again when
        // only one plate is needed.
        m_PlateScrollView.enabled = true;
        m_PlateScrollView.ResetPosition();

        m_Panel_PlateScrollView.transform.localPosition = (_Style == 1) ? new Vector3(0, 0, 0) : new Vector3(0, -60, 0);
        m_Panel_PlateScrollView.clipOffset = Vector2.zero;

        m_GameObject_PageSpotBase.transform.parent.localPosition = (_Style == 1) ? new Vector3(0, -150, 0) : new Vector3(0, -200, 0);
    }

    /// <summary>
    /// Sums parameters[1] per basic kind and keeps all other rewards in order, e.g. Exp 50, Item,
    /// Exp 30 gives an exp label of 80 and returns just the Item.
    /// </summary>
    private RewardData[] GetBasicReward()
    {
        uint _TotalExp = 0, _TotalWarriorExp = 0, _TotalMoney = 0;
        List<RewardData> _ReturnRewardList = new List<RewardData>();

        for (int i = 0; i < m_ThisRewardData.Length; i ++)
        {
            if (m_ThisRewardData[i].kind == EReward.Exp)
            {
                _TotalExp += m_ThisRewardData[i].parameters[1];
            }
            else if (m_ThisRewardData[i].kind == EReward.WarriorExp)
            {
                _TotalWarriorExp += m_ThisRewardData[i].parameters[1];
            }
            else if (m_ThisRewardData[i].kind == EReward.Money)
            {
                _TotalMoney += m_ThisRewardData[i].parameters[1];
            }
            else
            {
                _ReturnRewardList.Add(m_ThisRewardData[i]);
            }
        }

        // NGUI colour tags; bonus kind 0 uses one colour and any other kind uses the second.
        string _Format = ((int)m_ObtainMain.m_BonusKind == 0) ? "[FBB694]{0}[-]" : "[8AE48D]{0}[-]";

        m_Label_BasicReward[0].text = string.Format(_Format, _TotalExp);
        m_Label_BasicReward[1].text = string.Format(_Format, _TotalWarriorExp);
        m_Label_BasicReward[2].text = string.Format(_Format, _TotalMoney);

        return _ReturnRewardList.ToArray();
    }

    private void SetData(RewardData[] iRewardData)
    {
        int _Count = iRewardData.Length;

        // BuildObject must run first because SetDataIntoUI indexes into the slot lists it fills.
        BuildObject(_Count);
        SetDataIntoUI(iRewardData);
    }

    public void SetDataIntoUI(RewardData[] iRewardData)
    {
        // Centres short lists in the five-slot top row: 1 reward uses slot 2, 2 rewards use 1–2, 3
        // rewards use 1–3, and 4 or more start at slot 0.
        switch (iRewardData.Length)
        {
            case 1: m_StartFrom = 2; break;
            case 2:
            case 3: m_StartFrom = 1; break;
            default: m_StartFrom = 0; break;
        }

        m_EndTo = m_StartFrom + iRewardData.Length;

        // The extra content label appears only when a multi-reward page has no non-basic rewards
        // left to show.
        m_Content_3.gameObject.SetActive((iRewardData.Length == 0 && m_ObtainMain.m_Intent == UIObtain.EIntent.MultiReward));

        for (int i = 0; i < iRewardData.Length; i++)
        {
            m_ItemFrame_DataList[i + m_StartFrom].SetAwardItem(iRewardData[i]);
            // A frame is masked when its amount (parameters[1]) is zero.
            m_ItemFrame_DataList[i + m_StartFrom].m_MaskObj.SetActive((iRewardData[i].parameters[1] == 0));
            // The slot stays hidden until the reveal coroutine activates it.
            m_ItemFrame_DataList[i + m_StartFrom].gameObject.SetActive(false);

            ItemData _ItemData;
            string _Str, _EditName;
            
            Singleton<Data>.Inst.itemData.TryGetValue(iRewardData[i].itemId, out _ItemData);

            _Str = Text.Get(_ItemData.name);

            char[] _CharAy = _Str.ToCharArray();

            // Names longer than four characters are cut to their first four plus "...", so a
            // six-character name shows four characters and the dots.
            if (_CharAy.Length > 4)
            {
                _EditName = string.Format("{0}{1}{2}{3}...", _CharAy[0], _CharAy[1], _CharAy[2], _CharAy[3]);
            }
            else
            {
                _EditName = _Str;
            }

            // The label text and its outline take the rarity colour indexed by the item's colour.
            m_Label_ItemNameList[i + m_StartFrom].color = Consts.Unity_Rare_ColorAy[(int)_ItemData.color];
            m_Label_ItemNameList[i + m_StartFrom].effectColor = Consts.Unity_Rare_ColorAy[(int)_ItemData.color];
            m_Label_ItemNameList[i + m_StartFrom].text = _EditName;

            // If nothing is selected yet, the first unmasked frame becomes the selection.
            if (m_ObtainMain.m_SelectItem == null && !m_ItemFrame_DataList[i + m_StartFrom].m_MaskObj.activeSelf)
            {
                m_ObtainMain.m_SelectItem = m_ItemFrame_DataList[i + m_StartFrom];
                SelectFrameController(m_ObtainMain.m_SelectItem);
            }
        }

        // The coroutine is kept so ResetObtainUI can stop it.
        m_Coroutine_Controller = ShowObtainDynamically(m_StartFrom, m_EndTo);

        if (m_Index == 0)
        {
            StartCoroutine(m_Coroutine_Controller);
        }
    }

    /// <summary>
    /// In any intent other than UseItem, every frame is deselected and the argument is ignored; in
    /// UseItem, only the given frame is highlighted.
    /// </summary>
    public void SelectFrameController(UIItemFrame iItemFrame)
    {
        if (m_ObtainMain.m_Intent != UIObtain.EIntent.UseItem)
        {
            for (int i = 0; i < m_ItemFrame_DataList.Count; i ++)
            {
                m_ItemFrame_DataList[i].SetSelect(false);
            }
        }
        else if (m_ItemFrame_DataList != null)
        {
            for (int i = 0; i < m_ItemFrame_DataList.Count; i++)
            {
                m_ItemFrame_DataList[i].SetSelect(m_ItemFrame_DataList[i] == iItemFrame);
            }
        }
    }

    /// <summary>
    /// Refreshes amounts from the bag into the same slots, reusing m_StartFrom from the last
    /// SetDataIntoUI. If the current selection is missing or now masked, the selection moves to the
    /// first unmasked frame.
    /// </summary>
    public void UpdateDataIntoUI()
    {
        m_ThisRewardData = UpdateUseModeData(m_ThisRewardData);

        for (int i = 0; i < m_ThisRewardData.Length; i++)
        {
            m_ItemFrame_DataList[i + m_StartFrom].SetAwardItem(m_ThisRewardData[i]);
            m_ItemFrame_DataList[i + m_StartFrom].m_MaskObj.SetActive((m_ThisRewardData[i].parameters[1] == 0));

            if (m_ObtainMain.m_SelectItem == null || m_ObtainMain.m_SelectItem.m_MaskObj.activeSelf)
            {
                if (!m_ItemFrame_DataList[i + m_StartFrom].m_MaskObj.activeSelf)
                {
                    m_ObtainMain.m_SelectItem = m_ItemFrame_DataList[i + m_StartFrom];
                    SelectFrameController(m_ObtainMain.m_SelectItem);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds each entry as an Item reward with the id from parameters[0] and the current bag
    /// count as amount, so a count of 0 leads to a masked frame. The id is cast to ushort, so
    /// values above 65535 are truncated.
    /// </summary>
    public RewardData[] UpdateUseModeData(RewardData[] iUseModeData)
    {
        RewardData[] _Return = new RewardData[iUseModeData.Length];

        EReward _Reward = EReward.Item;

        for (int i = 0; i < iUseModeData.Length; i ++)
        {
            ushort _Id = (ushort)iUseModeData[i].parameters[0];
            int _ItemCount = Singleton<Bag>.Inst.GetItemCount(_Id);

            _Return[i] = new RewardData(_Reward, (uint)_Id, (uint)_ItemCount);
        }
        return _Return;
    }

    /// <summary>
    /// Returns early while the centred plate is unchanged; otherwise lights the spot whose index
    /// matches the centred plate and dims the rest.
    /// </summary>
    private void CheckPageSpotWhileManual()
    {
        if (m_CenterOnChild_PlateCenter.centeredObject == m_LastCenterObject)
            return;

        for (int i = 0; i < m_GameObject_PlateList.Count; i ++)
        {
            if (m_CenterOnChild_PlateCenter.centeredObject == m_GameObject_PlateList[i])
            {
                m_Sprite_PageSpotList[i].spriteName = m_PageSpotLight;
                m_LastCenterObject = m_CenterOnChild_PlateCenter.centeredObject;
            }
            else
            {
                m_Sprite_PageSpotList[i].spriteName = m_PageSpotDark;
            }
        }
    }

    /// <summary>
    /// Same lighting as the manual check, but driven by the plate index the reveal coroutine has
    /// reached.
    /// </summary>
    private void CheckPageSpotWhileAuto(int iNowPlateIndex)
    {
        for (int i = 0; i < m_GameObject_PlateList.Count; i ++)
        {
            if (i == iNowPlateIndex)
            {
                m_Sprite_PageSpotList[i].spriteName = m_PageSpotLight;
            }
            else
            {
                m_Sprite_PageSpotList[i].spriteName = m_PageSpotDark;
            }
        }
    }

    /// <summary>
    /// Stops the reveal and any plate slide, snaps the grid back to the first plate and hides every
    /// slot and name label; plates and page spots remain.
    /// </summary>
    public void ResetObtainUI()
    {
        if (m_Coroutine_Controller != null)
        {
            StopCoroutine(m_Coroutine_Controller);
            m_Coroutine_Controller = null;
        }
        if (m_TweenPosition_Controller != null)
        {
            m_TweenPosition_Controller.enabled = false;
            m_TweenPosition_Controller = null;
        }

        m_Grid_PlateController.transform.localPosition = Vector3.zero;

        m_PlateYouAreLookingAt = 0;

        for (int i = 0; i < m_GameObject_SlotList.Count; i++)
        {
            m_GameObject_SlotList[i].SetActive(false);
            m_Label_ItemNameList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rounding example: 7 rewards become 10 slots and 1 plate, and 12 become 15 slots and 2
    /// plates. With 0 rewards the slot count stays 0, but (0-1)/10 truncates to 0, so one plate is
    /// still required.
    /// </summary>
    private void BuildObject(int iSlotCount)
    {
        m_RequireSlotCount = iSlotCount;
        m_RequireSlotCount += (m_RequireSlotCount % 5 == 0) ? 0 : 5 - m_RequireSlotCount % 5;
        m_RequirePlateCount = (m_RequireSlotCount - 1) / 10 + 1;

        // Scrolling and page spots are only used when there is more than one plate.
        m_PlateScrollView.enabled = (m_RequirePlateCount > 1);
        m_GameObject_PageSpotBase.transform.parent.gameObject.SetActive((m_RequirePlateCount > 1));

        int _AlreadySlotCount = m_GameObject_SlotList.Count;
        int _AlreadyPlateCount = m_GameObject_PlateList.Count;

        // Without an assigned slot template, one is fetched from UIFrame and parented under the
        // plate template.
        if (m_GameObject_SlotBase == null)
        {
            m_GameObject_SlotBase = UIs.GetUI<UIFrame>().GetItemFrameObj(true, true, true, false, false, false, false, false);
            m_GameObject_SlotBase.transform.parent = m_GameObject_PlateBase.transform;
        }

        for (int i = _AlreadyPlateCount; i < m_RequirePlateCount; i++)
        {
            m_GameObject_PlateList.Add(ReturnCloneObject(m_Grid_PlateController.transform, m_GameObject_PlateBase));
            // Plate i sits at x = panel width × i, which is why each step of the reveal slides the
            // grid by one panel width.
            m_GameObject_PlateList[i].transform.localPosition = new Vector3(m_Panel_PlateScrollView.width * i, 0, 0);
            m_GameObject_PlateList[i].SetActive(true);
        }

        int _PlateIndex, _SlotIndex;
        GameObject _CloneObject, _CloneItemName;
        
        for (int i = _AlreadySlotCount; i < m_RequireSlotCount; i++)
        {
            _PlateIndex = i / 10;
            _CloneObject = ReturnCloneObject(m_GameObject_PlateList[_PlateIndex].transform, m_GameObject_SlotBase);

            m_GameObject_SlotList.Add(_CloneObject);
            m_ItemFrame_DataList.Add(m_GameObject_SlotList[i].GetComponent<UIItemFrame>());

            _CloneItemName = ReturnCloneObject(_CloneObject.transform, m_GameObject_ItemNameBase);
            m_Label_ItemNameList.Add(_CloneItemName.GetComponent<UILabel>());

            _SlotIndex = i % 10;

            // Slots 0–4 form the top row at y 60 with x from -200 to 200; slots 5–9 form the
            // bottom row at y -60, where -700+100×5 = -200 lines up with the top row.
            if (_SlotIndex < 5)
            {
                m_GameObject_SlotList[i].transform.localPosition = new Vector3(-200 + 100 * _SlotIndex, 60, 0);
            }
            else
            {
                m_GameObject_SlotList[i].transform.localPosition = new Vector3(-700 + 100 * _SlotIndex, -60, 0);
            }

            m_Label_ItemNameList[i].transform.localPosition = new Vector3(0, -55, 0);
        }

        // Every slot starts hidden, including ones left visible from an earlier page; the reveal
        // turns them back on.
        for (int i = 0; i < m_GameObject_SlotList.Count; i++)
        {
            m_GameObject_SlotList[i].SetActive(false);
            m_Label_ItemNameList[i].gameObject.SetActive(false);
        }

        // Spots are spaced 30 apart, and the row is shifted by -15 × (plates - 1) to centre it,
        // e.g. 3 plates put the spots at -30, 0 and 30.
        m_GameObject_PageSpotBase.transform.parent.localPosition = new Vector3((-15) * (m_RequirePlateCount - 1), m_GameObject_PageSpotBase.transform.parent.localPosition.y, 0);

        for (int i = 0; i < m_RequirePlateCount; i ++)
        {
            if (i >= m_GameObject_PageSpotList.Count)
            {
                m_GameObject_PageSpotList.Add(ReturnCloneObject(m_GameObject_PageSpotBase.transform.parent, m_GameObject_PageSpotBase));
                m_Sprite_PageSpotList.Add(m_GameObject_PageSpotList[i].GetComponent<UISprite>());

                m_GameObject_PageSpotList[i].transform.localPosition = new Vector3((30) * i, 0, 0);
            }

            m_GameObject_PageSpotList[i].SetActive(true);
        }

        // Hides spots left over from earlier builds that needed more plates.
        for (int i = m_RequirePlateCount; i < _AlreadyPlateCount; i ++)
        {
            m_GameObject_PageSpotList[i].SetActive(false);
        }

        // Templates are hidden so only their clones appear.
        m_GameObject_SlotBase.SetActive(false);
        m_GameObject_PlateBase.SetActive(false);
        m_GameObject_PageSpotBase.SetActive(false);
    }

    #region Show Obtain

    /// <summary>
    /// Shows every slot and name label in the range at once, with no sound, tween or delay.
    /// </summary>
    private void ShowObtainImmediately(int iStartFrom, int iEndTo)
    {
        for (int i = iStartFrom; i < iEndTo; i ++)
        {
            m_GameObject_SlotList[i].SetActive(true);
            m_Label_ItemNameList[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Blocks the owner's mask, stage scrolling and arrow buttons during the reveal. They are not
    /// turned back on here; control passes to the owner's coroutine at the end.
    /// </summary>
    public IEnumerator ShowObtainDynamically(int iStartFrom, int iEndTo)
    {
        m_ObtainMain.m_Collider_Mask.gameObject.SetActive(true);
        m_ObtainMain.m_StageScrollView.enabled = false;
        m_ObtainMain.m_Button_LeftArrow.enabled = false;
        m_ObtainMain.m_Button_RightArrow.enabled = false;

        yield return new WaitForSeconds(0.25f);

        int _TotalSlotCount = iEndTo - iStartFrom;
        // Ceiling division: 14 slots span 2 plates.
        int _TotalPlateCount = (_TotalSlotCount % 10 == 0) ? (_TotalSlotCount / 10) : ((_TotalSlotCount / 10) + 1);

        float _BaseDuration = 0.5f;

        CheckPageSpotWhileAuto(0);

        for (int i = iStartFrom; i < iEndTo; i ++)
        {
            int _ThisObjectBelongTo = i / 10;

            // When slot i belongs to a new plate, the grid tweens left by one panel width over 0.5
            // s before continuing, e.g. slot 10 triggers the first slide.
            if (_ThisObjectBelongTo != m_PlateYouAreLookingAt)
            {
                Vector3 _NowPlatePosition = m_Grid_PlateController.transform.localPosition;

                Vector3 _NewPlatePosition = new Vector3(_NowPlatePosition.x - m_Panel_PlateScrollView.width, _NowPlatePosition.y, _NowPlatePosition.z);

                m_TweenPosition_Controller = TweenPosition.Begin(m_Grid_PlateController.gameObject, 0.5f, _NewPlatePosition);

                m_PlateYouAreLookingAt = _ThisObjectBelongTo;

                CheckPageSpotWhileAuto(_ThisObjectBelongTo);

                yield return new WaitForSeconds(0.5f);
            }
            
            if (m_ObtainMain.m_Intent != UIObtain.EIntent.UseItem)
            {
                Audio.PlaySound(c_ObtainSound, null, 0f);
                float _Duration;

                // Each full plate spreads 0.5 s across 10 slots (0.05 s each); the last plate
                // spreads it over its remainder, so 14 slots give the final 4 slots 0.125 s each.
                if (_ThisObjectBelongTo + 1 < _TotalPlateCount)
                {
                    _Duration = _BaseDuration / 10f;
                }
                else
                {
                    _Duration = _BaseDuration / ((_TotalSlotCount % 10 == 0) ? 10 : (_TotalSlotCount % 10));
                }
                
                // Each slot pops from 0.9 scale to full size over its share of the time.
                m_GameObject_SlotList[i].transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                m_GameObject_SlotList[i].gameObject.SetActive(true);
                m_Label_ItemNameList[i].gameObject.SetActive(true);

                TweenScale.Begin(m_GameObject_SlotList[i].gameObject, _Duration, Vector3.one);

                yield return new WaitForSeconds(_Duration);
            }
            else
            {
                // UseItem intent shows slots instantly, with no sound or delay.
                m_GameObject_SlotList[i].gameObject.SetActive(true);
                m_Label_ItemNameList[i].gameObject.SetActive(true);
            }
        }

        // Hands the sequence back to UIObtain with this page's index.
        StartCoroutine(m_ObtainMain.ShowObtainDynamically(m_Index));
    }

    #endregion

    /// <summary>
    /// Clones under the given parent with unit scale at the origin; callers set the final position
    /// afterwards.
    /// </summary>
    private GameObject ReturnCloneObject(Transform iParent, GameObject iBaseObject)
    {
        GameObject _Obj = Instantiate(iBaseObject) as GameObject;
        _Obj.transform.parent = iParent;
        _Obj.transform.localScale = Vector3.one;
        _Obj.transform.localPosition = Vector3.zero;

        return _Obj;
    }
}
