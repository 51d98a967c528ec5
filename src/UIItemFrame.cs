/*
 * A Unity component that draws one item slot and handles its clicks. Public Set* methods pick what
 * the slot shows, and most of them go through SetCommonInfoItem. That method first loads the
 * item's record from Singleton<Data> into m_ItemData, then runs helpers that read m_ItemData to
 * set the icon, the quality frame colour, the scrap marker and the count label. A click opens a
 * hint window chosen by the item's props type. When m_SelectContinuous is assigned, holding the
 * slot or its select button steps a selected count (m_Select_Nun), capped by the number shown in
 * m_ItemNumLabel, and each change is reported through the callback stored by SetFashion.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;

// 應用於需要使用UIEventListener來增加事件偵測的物件
// UIEventListener.Get(item).onClick += OnItemClicked

public class UIItemFrame : MonoBehaviour
{
    /// <summary>
    /// Receives the frame that changed. The callback is invoked after every selected-count change
    /// and after a warrior-equipment click.
    /// </summary>
    public delegate void CheckCallback(UIItemFrame iUIItemFrame);

    /// <summary>
    /// Width of the level background for levels with one or two digits; SetLevel switches to the
    /// three-digit width above that.
    /// </summary>
    private const int LV_BG_TWODIGITS_WIDTH = 29;
    private const int LV_BG_THREEDIGITS_WIDTH = 37;
    /// <summary>
    /// SetLevel shows any higher level as this value, so the level label never needs more than
    /// three digits.
    /// </summary>
    private const int LV_MAX = 999;
    /// <summary>
    /// Null until SetFashion assigns it; every caller checks for null before invoking.
    /// </summary>
    CheckCallback m_Callback;

    // 共用的物件
    public UISprite m_FrameColorSprite;
    /// <summary>
    /// Icon used for ordinary items. Hero kinds use m_HeroIconSprite and blueprints use
    /// m_BluePrintObj, and SetItemIcon shows exactly one of the three.
    /// </summary>
    public UISprite m_ItemIconSprite;
    public UISprite m_HeroIconSprite;
    /// <summary>
    /// Parent of the quality and upgrade particle objects, which are found by child name. Equipment
    /// methods return early when this is unassigned.
    /// </summary>
    public Transform m_EquipmentIconSprite;
    public UnityEngine.Animation m_SealAni;
    public UILabel m_ItemNumLabel;
    public GameObject m_EquipLV;
    public UILabel m_EquipStar;
    public UISprite m_BrokenSprite;
    public GameObject m_MaskObj;
    public GameObject m_VIPObj;
    public UILabel m_VIPLabel;
    public UIDragScrollView m_DragScrollView;
    public GameObject m_SelectObj;
    public GameObject m_BluePrintObj;
    public UISprite m_BluePrintIconScpite;
    /// <summary>
    /// Written by SetWarriorEquipInfo together with m_Index; m_Index is stored as 0 whenever the
    /// warrior ID is 0.
    /// </summary>
    public ushort m_WarriorID;
    public int m_Index;
    public UISprite m_IndianaMask;

    public GameObject m_LVObj;
    public UILabel m_LVLabel;
    public UISprite m_LVBGSprite;

    /// <summary>
    /// Quality of the last item drawn by SetFrameColor. SetWarriorEquipInfo resets it to White
    /// before drawing.
    /// </summary>
    public  EItemColor m_Color;

    //连选部分
    public EOnClickState m_OnClickState = EOnClickState.Addition;
    /// <summary>
    /// Screen position where the current press started, or zero when no press is being tracked. A
    /// press only advances the count while the pointer stays within 10 pixels of it on each axis.
    /// </summary>
    public Vector3 m_MousPos = Vector3.zero;
    /// <summary>
    /// When assigned, it switches the slot into continuous-select mode: it is shown instead of the
    /// count label whenever m_Select_Nun is above 0.
    /// </summary>
    public GameObject m_SelectContinuous;
    public UILabel m_Select_NunLabel;
    public UIButton m_Select_Button;
    /// <summary>
    /// Selected amount, kept between 0 and the integer in m_ItemNumLabel.
    /// </summary>
    public int m_Select_Nun = 0;
    /// <summary>
    /// True from a press until its release or until a bound is reached. The repeating step only
    /// acts while it is set.
    /// </summary>
    private bool Is_Select_Bool = false;
    /// <summary>
    /// Set on release after a hold that repeated. OnItemClicked consumes it once so the hold does
    /// not also open a hint.
    /// </summary>
    private bool Is_Select_OneBool = false;
    /// <summary>
    /// True once the repeating step has fired during the current press. While it is set, each step
    /// raises m_Select_Add and so the step size grows.
    /// </summary>
    private bool Is_Select_OnBool = false;
    //所有物品的连选速度
    private int m_Select_Add = 0;

    /// <summary>
    /// 0 means no valid item. SetItemID stores 0 when the lookup fails, and both click handlers
    /// ignore clicks while it is 0.
    /// </summary>
    private ushort m_ItemID = 0;
    public ushort ItemID { get { return m_ItemID; } }

    /// <summary>
    /// Filled by SetItemID's TryGetValue. Most helpers and the click handler read it without
    /// checking it again.
    /// </summary>
    private ItemData m_ItemData;
    /// <summary>
    /// Set only by SetHintLuckBagIcon. When set, a lucky-bag click opens the plain item hint, and
    /// equip or item clicks leave the lucky-bag window open.
    /// </summary>
    private bool m_IsFromFudai = false;
    /// <summary>
    /// Set by SetBagItem. It is passed to the lucky-bag hint and enables the merge-screen path for
    /// items.
    /// </summary>
    private bool m_IsBagItem = false;
    /// <summary>
    /// Passed with m_HintPos to the hint windows; each coordinate is truncated to int first.
    /// </summary>
    public bool m_IsSetHintPos = false;
    [SerializeField]
    private UILabel m_Label_ID;
    public Vector3 m_HintPos = Vector3.zero;

    public Vector2 BackgroundSize
    {
        get
        {
            // The child is searched by name on every read rather than cached.
            Vector2 retSize = Extension.FindChild(this, "Sprite_BG").GetComponent<UISprite>().localSize;
            return retSize;
        }
    }


    #region Function
    /// <summary>
    /// Hides every part a Set* call may have shown, so the next call starts blank. Parts that every
    /// prefab must have are hidden directly; optional ones are tested with ReferenceEquals, which
    /// only skips fields left unassigned.
    /// </summary>
    private void ResetAllInfo()
    {
        m_FrameColorSprite.gameObject.SetActive(false);
        m_ItemIconSprite.gameObject.SetActive(false);
        m_HeroIconSprite.gameObject.SetActive(false);
        m_BrokenSprite.SetActive(false);
        m_BluePrintObj.SetActive(false);
        m_IndianaMask.SetActive(false);

        m_LVObj.SetActive(false);

        if (!ReferenceEquals(m_ItemNumLabel, null))
            m_ItemNumLabel.SetActive(false);

        if (!ReferenceEquals(m_EquipmentIconSprite, null))
            m_EquipmentIconSprite.gameObject.SetActive(false);

        if (!ReferenceEquals(m_SealAni, null))
        {
            m_SealAni.gameObject.SetActive(false);
            // The Animation is disabled as well as hidden; PlaySealAni enables it again before
            // showing it.
            m_SealAni.enabled = false;
        }

        if (!ReferenceEquals(m_EquipLV, null))
            m_EquipLV.SetActive(false);

        if (!ReferenceEquals(m_MaskObj, null))
            m_MaskObj.SetActive(false);

        if (!ReferenceEquals(m_VIPObj, null))
            m_VIPObj.SetActive(false);

        if (!ReferenceEquals(m_SelectObj, null))
            m_SelectObj.SetActive(false);
    }


    //for equip Frame Particle Control
    GameObject[] m_ParticleAry;
    GameObject m_GoleParticle;
    GameObject m_PurpleParticle;
    GameObject m_RedParticle;
    GameObject m_PluseParticle;
    GameObject m_UpgradParticle;

    /// <summary>
    /// Caches the three quality particle objects under the equipment icon and scales their particle
    /// start size. EquipFrameParticleControl uses the cached fields without checking them, so this
    /// must run first. Scaling multiplies the current size: calling it twice with 0.5 leaves a
    /// quarter of the prefab size.
    /// </summary>
    public void InitEquipParticleObj(float iScail = 1.0f)
    {
        if (ReferenceEquals(m_EquipmentIconSprite, null))
            return;

        m_ParticleAry = new GameObject[m_EquipmentIconSprite.transform.childCount];

        m_RedParticle = m_EquipmentIconSprite.FindChild("PARTICLE_05035b").gameObject;
        m_GoleParticle = m_EquipmentIconSprite.FindChild("PARTICLE_05035").gameObject;
        m_PurpleParticle = m_EquipmentIconSprite.FindChild("PARTICLE_05034").gameObject;

        SetParticleSize(m_RedParticle, iScail);
        SetParticleSize(m_GoleParticle, iScail);
        SetParticleSize(m_PurpleParticle, iScail);
    }

    /// <summary>
    /// Only direct children are scaled, and each one is expected to carry a ParticleSystem.
    /// </summary>
    private void SetParticleSize(GameObject iParticleObj, float iScail)
    {
        ParticleSystem Particle_System;
        GameObject ChildObj;
        for (int i = 0; i < iParticleObj.transform.childCount; i++)
        {
            ChildObj = iParticleObj.transform.GetChild(i).gameObject;
            Particle_System = ChildObj.GetComponent<ParticleSystem>();
            Particle_System.startSize = Particle_System.startSize * iScail;
        }
    }

    /// <summary>
    /// Turns off all three quality effects, then turns on at most one, chosen by the item's colour.
    /// Other colours show none, and an unknown ID hides the whole equipment icon.
    /// </summary>
    public void EquipFrameParticleControl(ushort iItemId)
    {
        if (ReferenceEquals(m_EquipmentIconSprite, null))
            return;

        m_RedParticle.SetActive(false);
        m_GoleParticle.SetActive(false);
        m_PurpleParticle.SetActive(false);

        if (Singleton<Data>.Inst.itemData.ContainsKey(iItemId))
        {
            m_EquipmentIconSprite.SetActive(true);

            switch (Singleton<Data>.Inst.itemData[iItemId].color)
            {
                case EItemColor.Purple:
                    m_PurpleParticle.SetActive(true);
                    break;

                case EItemColor.Gold:
                    m_GoleParticle.SetActive(true);
                    break;

                case EItemColor.GoldOne:
                    m_RedParticle.SetActive(true);
                    break;
            }
        }
        else
        {
            m_EquipmentIconSprite.SetActive(false);
        }
    }

    /// <summary>
    /// Adds the hint handler only when onClick is empty, so repeated Set* calls do not stack it. It
    /// also means that if another handler such as OnWarriorItemClicked got there first, this one is
    /// never added.
    /// </summary>
    private void SetClickEvent()
    {
        if (UIEventListener.Get(this.gameObject).onClick == null)
            UIEventListener.Get(this.gameObject).onClick += OnItemClicked;
    }

    #region -- 连选Frame设定Ex --
    /// <summary>
    /// Both objects get the same press handler. OnClick_Press treats a press on the frame as adding
    /// and a press on m_Select_Button as subtracting, so m_Select_Button must be assigned in
    /// continuous mode.
    /// </summary>
    private void SetContinuousClickEvent()
    {
        if (UIEventListener.Get(gameObject).onPress == null)
            UIEventListener.Get(gameObject).onPress += OnClick_Press;

        if (UIEventListener.Get(m_Select_Button.gameObject).onPress == null)
            UIEventListener.Get(m_Select_Button.gameObject).onPress += OnClick_Press;
    }

    private void OnItemClicked(GameObject iObj)
    {
        // not show items hint, if not show item id
        if (m_ItemID == 0)
            return;

        // The release of a repeating hold set this flag; clearing it here lets the next ordinary
        // click open the hint again.
        if (Is_Select_OneBool)
        {
            Is_Select_OneBool = false;
            return;
        }

        // Types not listed here open no window, but the UIObtain update below still runs.
        switch (ItemUtil.GetPropsType(m_ItemData))
        {
            case EPropsHintType.LuckyBag:
                // A lucky bag shown inside the lucky-bag hint opens the plain item hint instead of
                // a second lucky-bag window.
                if (m_IsFromFudai)
                {
                    UIs.CloseUI<UIPropsItem>();
                    UIs.OpenUI<UIPropsItem>(iObj, (int)m_ItemID);
                }
                else
                {
                    UIs.CloseUI<UIPropsEquip>();
                    UIs.CloseUI<UIPropsItem>();
                    UIs.CloseUI<UIPropsFudai>();
                    UIs.OpenUI<UIPropsFudai>(m_IsBagItem, iObj, (int)m_ItemID,
                        m_IsSetHintPos, (int)m_HintPos.x, (int)m_HintPos.y, (int)m_HintPos.z);
                }
                break;

            case EPropsHintType.Equip:
                // Outside the lucky-bag hint, any open lucky-bag window is closed. Inside it, the
                // equip hint opens on top of it.
                if (!m_IsFromFudai)
                {
                    UIs.CloseUI<UIPropsFudai>();
                }
                UIs.CloseUI<UIPropsEquip>();
                UIs.OpenUI<UIPropsEquip>(iObj, (int)m_ItemID,
                    m_IsSetHintPos, (int)m_HintPos.x, (int)m_HintPos.y, (int)m_HintPos.z);
                break;

            case EPropsHintType.Item:
                if (!m_IsFromFudai)
                {
                    UIs.CloseUI<UIPropsFudai>();
                }
                UIs.CloseUI<UIPropsItem>();
                // A bag item that merges into the next one opens the merge screen.
                ItemData next;
                // All three lookups must succeed, and the next-level item's merge ID must exist in
                // mergeData; otherwise the plain item hint opens.
                if (m_IsBagItem && Singleton<Data>.Inst.itemData.TryGetValue(m_ItemData.equipNextLevelItem, out next) && Singleton<Data>.Inst.mergeData.ContainsKey(next.equipMergeID))
                    UIs.OpenUI<UIBagMergeInfo>(m_ItemID);
                else
                    UIs.OpenUI<UIPropsItem>(iObj, (int)m_ItemID,
                        m_IsSetHintPos, (int)m_HintPos.x, (int)m_HintPos.y, (int)m_HintPos.z);
                break;
        }

        // Runs after the hint has opened, so UIObtain learns which frame was clicked in any of the
        // cases above.
        if (UIs.Visible<UIObtain>())
        {
            UIs.GetUI<UIObtain>().m_SelectItem = this;
            UIs.GetUI<UIObtain>().SelectFrameController(this);
        }
    }

    /// <summary>
    /// Applies one step of continuous selection in the direction given by m_OnClickState (the
    /// parameter itself is not read). The cap is parsed from the count label's text, so the label
    /// must hold a plain integer; an "X5" style text from SetItemNumWithX would make int.Parse
    /// throw.
    /// </summary>
    public void OnClick_ContinuousItemClicked(EOnClickState iEOnClickState)
    {
        int m_ItemNum = int.Parse(m_ItemNumLabel.text);
        bool IsCanClick = false;
        int MathNum = 0;

        // Example: with the press at (100,200), a pointer at (108,195) passes, while (111,200)
        // fails and the step is ignored.
        if (Input.mousePosition.x >= m_MousPos.x - 10 + 0)
        {
            if (Input.mousePosition.x <= m_MousPos.x + 10 + 0)
            {
                if (Input.mousePosition.y >= m_MousPos.y - 10 + 0)
                {
                    if (Input.mousePosition.y <= m_MousPos.y + 10 + 0)
                    {
                        IsCanClick = true;
                    }
                }
            }
        }

        if (!IsCanClick)
            return;

        // Adding when the cap is already reached returns early, so no display change or callback
        // happens.
        if ((m_Select_Nun == m_ItemNum && m_OnClickState == EOnClickState.Addition) == true)
            return;

        //连选加速
        if (Is_Select_OnBool)
        {
            m_Select_Add += 1;
        }

        // Step size grows with the number of accelerated steps: 1 up to 10 steps, then 2 up to 15,
        // then 5 up to 20, then 10.
        if (m_Select_Add > 20)
        {
            MathNum = 10;
        }
        else if (m_Select_Add > 15)
        {
            MathNum = 5;
        }
        else if (m_Select_Add > 10)
        {
            MathNum = 2;
        }
        else
        {
            MathNum = 1;
        }

        switch (m_OnClickState)
        {
            case EOnClickState.Addition:
                // The step can overshoot the cap; the clamp below trims it. Example: cap 50,
                // selected 45, step 10 gives 55, which is clamped to 50.
                m_Select_Nun = ((m_Select_Nun >= m_ItemNum) ? m_ItemNum : m_Select_Nun + MathNum);
                break;
            case EOnClickState.Subtraction:
                // Subtracting can go negative, as in 3 − 5 = −2, and the clamp below raises it to
                // 0.
                m_Select_Nun = ((m_Select_Nun <= 0) ? 0 : m_Select_Nun - MathNum);
                break;
        }

        if (m_Select_Nun < 0)
            m_Select_Nun = 0;
        else if (m_Select_Nun > m_ItemNum)
            m_Select_Nun = m_ItemNum;

        //仅上升或者下降时，需要关闭循环方法
        if (m_Select_Nun == 0 || m_Select_Nun == m_ItemNum)
        {
            // Reaching either bound ends the hold: the repeat is cancelled and the press position
            // is cleared.
            Is_Select_Bool = false;
            CancelInvoke("InvokeRepeatingOnClick");
            m_MousPos = Vector3.zero;
        }

        // A positive selection replaces the count label with the selection overlay. At 0 the
        // overlay hides and the count reappears only when it is above 1.
        if (m_Select_Nun > 0 && m_Select_Nun <= m_ItemNum)
        {
            m_ItemNumLabel.SetActive(false);
            m_SelectContinuous.SetActive(true);
        }
        else
        {
            m_SelectContinuous.SetActive(false);
            //如果大于一个，则有显示
            if (m_ItemNum > 1)
                m_ItemNumLabel.SetActive(true);
        }

        // Adds a line break after the slash when both numbers together have 7 or more digits. For
        // example, 120 and 5000 give "120/\n5000", while 12 and 500 give "12/500".
        string lStr = m_Select_Nun.ToString() + m_ItemNumLabel.text;
        m_Select_NunLabel.text = m_Select_Nun + "/" + ((lStr.Length >= 7) ? "\n" : "") + m_ItemNumLabel.text;

        if (null != m_Callback)
        {
            m_Callback(GetComponent<UIItemFrame>());
        }
    }

    /// <summary>
    /// 設定數量
    /// </summary>
    /// <param name="iNewSelectNum"></param>
    public void SetSelectNum(int iNewSelectNum)
    {
        // Sets the selection directly with the same clamping and display rules as a press step. An
        // unchanged value returns at once without invoking the callback, and a running repeat is
        // not cancelled.
        if (iNewSelectNum == m_Select_Nun)
            return;

        int m_ItemNum = int.Parse(m_ItemNumLabel.text);

        if (iNewSelectNum < 0)
            iNewSelectNum = 0;
        else if (iNewSelectNum > m_ItemNum)
            iNewSelectNum = m_ItemNum;

        m_Select_Nun = iNewSelectNum;

        if (m_Select_Nun > 0 && m_Select_Nun <= m_ItemNum)
        {
            m_ItemNumLabel.SetActive(false);
            m_SelectContinuous.SetActive(true);
        }
        else
        {
            m_SelectContinuous.SetActive(false);
            //如果大于一个，则有显示
            if (m_ItemNum > 1)
                m_ItemNumLabel.SetActive(true);
        }

        string lStr = m_Select_Nun.ToString() + m_ItemNumLabel.text;
        m_Select_NunLabel.text = m_Select_Nun + "/" + ((lStr.Length >= 7) ? "\n" : "") + m_ItemNumLabel.text;

        if (null != m_Callback)
        {
            m_Callback(this);
        }
    }
    #endregion

    /// <summary>
    /// 把所有UI都清空，不要显示icon和frame
    /// </summary>
    public void SetEmpty()
    {
        // Hides every direct child and then shows only the child named Sprite_BG. Setting the ID
        // to 0 makes both click handlers ignore clicks.
        int lChildCount = transform.childCount;

        Transform lParentObj = transform;

        int i = 0;
        for (; i < lChildCount; i++)
        {
            lParentObj.GetChild(i).gameObject.SetActive(false);
        }

        m_ItemID = 0;

        lParentObj.Find("Sprite_BG").SetActive(true);
    }

    /// <summary>
    /// 設定等級
    /// </summary>
    /// <param name="iLV"></param>
    private void SetLevel(ushort iLV)
    {
        // Examples: level 7 uses the narrow background, level 120 the wide one, and 1500 is shown
        // as 999 on the wide one.
        if (iLV > LV_MAX)
            iLV = LV_MAX;

        if (iLV.ToString().Length > 2)
            m_LVBGSprite.width = LV_BG_THREEDIGITS_WIDTH;
        else
            m_LVBGSprite.width = LV_BG_TWODIGITS_WIDTH;

        m_LVLabel.text = iLV.ToString();

        m_LVObj.SetActive(true);
    }

    /// <summary>
    /// Registered by SetWarriorEquipInfo. It shows this frame's select marker and notifies the
    /// callback; it does not clear the marker on other frames.
    /// </summary>
    private void OnWarriorItemClicked(GameObject iObj)
    {
        // not show items hint, if not show item id
        if (m_ItemID == 0)
            return;

        SetSelect(true);

        if (m_Callback != null)
            m_Callback(GetComponent<UIItemFrame>());
    }

    /// <summary>
    /// The out parameter writes m_ItemData whether or not the lookup succeeds.
    /// </summary>
    private void SetItemID(ushort iItemID)
    {

        if (Singleton<Data>.Inst.itemData.TryGetValue(iItemID, out m_ItemData))
        {
            m_ItemID = iItemID;
        }
        else
        {
            m_ItemID = 0;
        }
    }

    /// <summary>
    /// set 品質底框
    /// </summary>
    private void SetFrameColor()
    {
        // White uses Color.white; every other quality indexes Consts.Unity_Rare_ColorAy by the
        // enum's byte value.
        m_FrameColorSprite.gameObject.SetActive(true);

        if (m_ItemData.color == EItemColor.White)
        {
            m_FrameColorSprite.color = Color.white;
        }
        else
        {
            m_FrameColorSprite.color = Consts.Unity_Rare_ColorAy[(byte)m_ItemData.color];
        }

        m_Color = m_ItemData.color;
    }

    /// <summary>
    /// 設定icon
    /// </summary>
    private void SetItemIcon()
    {
        // 應該只需要關掉,根據決定類型來開啟
        m_ItemIconSprite.gameObject.SetActive(false);
        // Hero kinds show the hero sprite, blueprints show the blueprint sprite, and everything
        // else shows the item sprite. Exactly one of the three ends up visible.
        m_HeroIconSprite.gameObject.SetActive(false);
        m_BluePrintObj.SetActive(false);

        if (m_ItemData.kind == EItem.HeroOrderScrap ||
            m_ItemData.kind == EItem.HeroOrder ||
            m_ItemData.kind == EItem.Hero)
        {
            m_HeroIconSprite.spriteName = m_ItemData.icon.ToString();
            m_HeroIconSprite.gameObject.SetActive(true);
        }
        else if (ItemUtil.IsBluePrint(m_ItemData))
        {
            m_BluePrintIconScpite.spriteName = string.Format("{0:00000}", m_ItemData.icon.ToString());
            m_BluePrintObj.SetActive(true);
        }
        else
        {
            m_ItemIconSprite.spriteName = string.Format("{0:00000}", m_ItemData.icon.ToString());
            m_ItemIconSprite.gameObject.SetActive(true);
        }
    }
    //通用屏蔽请愿书，因为资源替换，直接替换成箭头
    private void SetLetterBagItemIcon()
    {
        // Sets no frame colour; SetSpecialLetterBag relies on ResetAllInfo having hidden the
        // frame.
        m_ItemIconSprite.spriteName = string.Format("{0:00000}", "3063");
        m_ItemIconSprite.gameObject.SetActive(true);
    }

    private void SetSeal(bool iIsShow)
    {
        if (ReferenceEquals(m_SealAni, null))
            return;
        // Only shows or hides the seal; the Animation stays in whatever enabled state it had.
        m_SealAni.gameObject.SetActive(iIsShow);
    }

    public void PlaySealAni()
    {
        if (ReferenceEquals(m_SealAni, null))
            return;

        // Deactivating and then reactivating with playAutomatically set makes the seal animation
        // play again on each call. The mask is shown along with it.
        m_SealAni.gameObject.SetActive(false);

        m_SealAni.playAutomatically = true;
        m_SealAni.enabled = true;

        m_SealAni.gameObject.SetActive(true);

        SetMask(true);
    }

    private void SetItemNum(uint iNum)
    {
        if (ReferenceEquals(m_ItemNumLabel, null))
            return;
        // Shows the label even for 0 or 1. Callers that call this after SetCommonInfoItem
        // therefore always display the count, even though SetCommonInfoItem hides counts of 1 or
        // less.
        m_ItemNumLabel.gameObject.SetActive(true);
        m_ItemNumLabel.text = iNum.ToString();
    }

    /// <summary>
    /// 设置数量颜色
    /// </summary>
    /// <param name="iColor"></param>
    private void ChangeNumColor(Color iColor)
    {
        if (ReferenceEquals(m_ItemNumLabel, null))
            return;

        m_ItemNumLabel.color = iColor;
    }

    /// <summary>
    /// 碎片合成列表专用显示数量，"X"*100
    /// </summary>
    /// <param name="iNum">number of items you own </param>
    private void SetItemNumWithX(int iNum)
    {
        if (ReferenceEquals(m_ItemNumLabel, null))
            return;
        // Shows the owned count in the form "X5".
        m_ItemNumLabel.gameObject.SetActive(true);
        m_ItemNumLabel.text = string.Format("X{0}", iNum);
    }

    /// <summary>
    /// 設定裝備洗練數值和(武將)強化等級
    /// </summary>
    /// <param name="iLV"></param>
    /// <param name="iEnchanting"></param>
    private void SetEquipInfo(int iLV, int iEnchanting)
    {
        // A value of 0 hides that part. A non-zero level goes through SetLevel's 999 cap, and a
        // non-zero enchant level is shown as the star text.
        if (!ReferenceEquals(m_LVObj, null))
        {
            if (iLV == 0)
                m_LVObj.SetActive(false);
            else
                SetLevel((ushort)iLV);
        }
        if (!ReferenceEquals(m_EquipLV, null))
        {
            if (iEnchanting == 0)
                m_EquipLV.SetActive(false);
            else
            {
                m_EquipLV.SetActive(true);
                m_EquipStar.text = iEnchanting.ToString();
            }
        }
    }

    /// <summary>
    /// 報廢物品
    /// </summary>
    private void SetBrokenItem()
    {
        // The marker is visible only for scrap kinds, but its colour is updated either way.
        m_BrokenSprite.SetActive(ItemUtil.IsScrap(m_ItemData.kind));
        if (m_ItemData.color == EItemColor.White)
        {
            m_BrokenSprite.color = Color.white;
        }
        else
        {
            m_BrokenSprite.color = Consts.Unity_Rare_ColorAy[(byte)m_ItemData.color];
        }
    }

    private void SetMask(bool iIsMask)
    {
        if (ReferenceEquals(m_MaskObj, null))
            return;
        m_MaskObj.SetActive(iIsMask);
    }

    private void SetVIP(byte iVIP)
    {
        if (ReferenceEquals(m_VIPObj, null))
            return;
        // m_VIPLabel is used without a check, so it must be assigned whenever m_VIPObj is.
        m_VIPLabel.text = string.Format(Text.Get(146), iVIP);
        m_VIPObj.SetActive(true);
    }

    /// <summary>
    /// 設定dragScrollView
    /// </summary>
    /// <param name="iScrollView"></param>
    private void SetDragScrollView(UIScrollView iScrollView)
    {
        // Only an empty slot is filled, so the first scroll view passed in stays for the frame's
        // lifetime. m_DragScrollView itself must be assigned.
        if (ReferenceEquals(m_DragScrollView.scrollView, null))
        {
            m_DragScrollView.scrollView = iScrollView;
        }
    }

    private void SetIndianaMask(bool iIsMask)
    {
        m_IndianaMask.SetActive(iIsMask);
        if (iIsMask)
        {
            // rareWord values 21 to 25 each pick one mask sprite. Any other value leaves the
            // previous sprite name on the visible mask.
            switch (m_ItemData.rareWord)
            {
                case 21: m_IndianaMask.spriteName = "3130"; break;
                case 22: m_IndianaMask.spriteName = "3131"; break;
                case 23: m_IndianaMask.spriteName = "3132"; break;
                case 24: m_IndianaMask.spriteName = "3133"; break;
                case 25: m_IndianaMask.spriteName = "3134"; break;
            }
        }
    }

    public void SetSelect(bool iIsSelect)
    {
        if (ReferenceEquals(m_SelectObj, null))
            return;
        m_SelectObj.SetActive(iIsSelect);
    }

    /// <summary>
    /// With both flags set, the marker's Animation is told to play automatically, so it plays as
    /// the marker activates. The flag is never set back to false here.
    /// </summary>
    public void SetSelect(bool iIsSelect, bool iIsPlayAni)
    {
        if (ReferenceEquals(m_SelectObj, null))
            return;

        if (iIsSelect && iIsPlayAni)
        {
            m_SelectObj.GetComponent<UnityEngine.Animation>().playAutomatically = true;
        }
        m_SelectObj.SetActive(iIsSelect);
    }

    /// <summary>
    /// 一般物品
    /// </summary>
    /// <param name="iItemID"></param>
    /// <param name="iIsShowHint"></param>
    public void SetCommonInfoItem(ushort iItemID, bool iIsShowHint = false, uint iItemNum = 1)
    {
        // ID 0 clears the frame. SetItemID still runs first so that m_ItemID becomes 0 and clicks
        // are ignored.
        if (iItemID == 0)
        {
            SetItemID(iItemID);
            ResetAllInfo();
            return;
        }
        // SetItemID must come before the helpers that read m_ItemData.
        SetItemID(iItemID);
        SetItemIcon();
        SetBrokenItem();
        SetFrameColor();

        if (iIsShowHint)
            SetClickEvent();

        // A count of 1 or less hides the label. In continuous mode the real count is written to
        // the label anyway, because the selection code parses its text as the cap.
        if (iItemNum <= 1)
        {
            if (!ReferenceEquals(m_ItemNumLabel, null))
            {
                m_ItemNumLabel.SetActive(false);
                if (!ReferenceEquals(m_SelectContinuous, null))
                {
                    m_ItemNumLabel.text = iItemNum.ToString();
                }
                else
                {
                    m_ItemNumLabel.text = "0";
                }
            }
        }
        else
            SetItemNum(iItemNum);

        //連選設置
        if (!ReferenceEquals(m_SelectContinuous, null))
        {
            // In continuous mode: with one item or fewer and nothing selected, both label and
            // overlay are hidden. With nothing selected, the count is shown; with a selection, the
            // overlay replaces the count.
            if (int.Parse(m_ItemNumLabel.text) <= 1
                && m_Select_Nun == 0)
            {
                m_ItemNumLabel.SetActive(false);
                m_SelectContinuous.SetActive(false);
            }
            else
                if (m_Select_Nun == 0)
                {
                    m_ItemNumLabel.SetActive(true);
                    m_SelectContinuous.SetActive(false);
                }
                else
                {
                    m_ItemNumLabel.SetActive(false);
                    m_SelectContinuous.SetActive(true);
                }
            SetContinuousClickEvent();
        }

        // Capture-scrap items get the rarity mask; any other item hides it.
        bool lIsShowHintMask = Query_IsIndianaShardItem(iItemID);
        SetIndianaMask(lIsShowHintMask);
    }

    /// <summary>
    /// 星石
    /// </summary>
    /// <param name="iItemID"></param>
    /// <param name="iIsShowHint"></param>
    public void SetNeedGem(ushort iItemID, bool iIsShowHint = false, uint iItemNum = 1, bool iIsCanUpgrad = false)
    {
        // Draws the item like SetCommonInfoItem but without continuous-select setup. The count is
        // coloured green when an upgrade is possible and red otherwise.
        if (iItemID == 0)
        {
            SetItemID(iItemID);
            ResetAllInfo();
            return;
        }
        SetItemID(iItemID);
        SetItemIcon();
        SetBrokenItem();
        SetFrameColor();

        if (iIsShowHint)
            SetClickEvent();

        if (iItemNum <= 1)
        {
            if (!ReferenceEquals(m_ItemNumLabel, null))
            {
                m_ItemNumLabel.SetActive(false);
            }
        }
        else
            SetItemNum(iItemNum);

        if (iIsCanUpgrad)
            ChangeNumColor(Color.green);
        else
            ChangeNumColor(Color.red);
    }

    /// <summary>
    /// 装备物品
    /// </summary>
    /// <param name="iItemID"></param>
    public void SetEquipItem(ushort iItemID)
    {
        ItemData tempData;

        // Items that are unknown or not equipment leave the frame as it was. The particle step
        // needs InitEquipParticleObj to have run first.
        if (Singleton<Data>.Inst.itemData.ContainsKey(iItemID))
        {
            tempData = Singleton<Data>.Inst.itemData[iItemID];

            if (ItemUtil.IsEquip(tempData))
            {
                SetCommonInfoItem(iItemID, false);

                EquipFrameParticleControl(iItemID);
            }
        }
    }

    /// <summary>
    /// 登陆礼包
    /// </summary>
    /// <param name="iLoginAwardID"></param>
    /// <param name="iIsSeal"></param>
    /// <param name="iScrollView"></param>
    public void SetLoginAwardInfo(ushort iLoginAwardID, bool iIsSeal, UIScrollView iScrollView)
    {
        // Resetting first means an unknown award ID leaves the frame blank.
        ResetAllInfo();
        LoginRewareData lReware;
        if (Singleton<Data>.Inst.loginRewareData.TryGetValue(iLoginAwardID, out lReware))
        {
            SetCommonInfoItem(lReware.rewardData.itemId, true);
            // Seal and mask both follow iIsSeal, so a sealed reward is shown covered.
            SetSeal(iIsSeal);
            SetMask(iIsSeal);
            SetItemNum(lReware.rewardData.stackCount);
            if (lReware.vipLevel != 0)
                SetVIP(lReware.vipLevel);
            SetDragScrollView(iScrollView);
        }
    }

    /// <summary>
    /// Clears the frame, then shows the count label with "0".
    /// </summary>
    public void ResetLeetterItem()
    {
        SetCommonInfoItem(0, false);
        SetItemNum(0);
    }

    /// <summary>
    /// 請願書傳入資料
    /// </summary>
    /// <param name="iMailItem"></param>
    public void SetLetterItemInfo(RewardData iMailItem)
    {
        ushort id = 0;
        id = iMailItem.itemId;
        SetCommonInfoItem(id, true);
        SetItemNum(iMailItem.stackCount);

        // SetItemNum has just shown the label; a zero count hides it again.
        if (iMailItem.stackCount == 0)
        {
            ColseShowNum();
        }
    }

    /// <summary>
    /// 關卡上的寶箱icon
    /// </summary>
    /// <param name="iTresure"></param>
    public void SetStageInfoItem(StageTresure iTresure)
    {
        // The ID is cast to ushort. A zero ID hides the whole GameObject after the frame has been
        // cleared.
        SetCommonInfoItem((ushort)iTresure.m_ID, true);
        base.gameObject.SetActive(iTresure.m_ID != 0);
    }

    public void SetAwardItem(RewardData iData)
    {
        base.gameObject.SetActive(true);
        SetCommonInfoItem(iData.itemId, true);

        // The count comes from parameters[1], not from stackCount.
        SetItemNum(iData.parameters[1]);
    }

    /// <summary>
    /// 显示背包物品的icon
    /// </summary>
    /// <param name="iBagItem"></param>
    /// <param name="iScrollView"></param>
    public void SetBagItem(MyBagItem iBagItem, UIScrollView iScrollView)
    {
        // The flag must be set before any click, because OnItemClicked reads it when deciding
        // which window to open.
        m_IsBagItem = true;
        SetCommonInfoItem(iBagItem.item.itemId, true);

        SetItemNum(iBagItem.item.stackCount);
        SetDragScrollView(iScrollView);
    }

    /// <summary>
    /// 幸运袋
    /// </summary>
    /// <param name="iData"></param>
    /// <param name="iScrollView"></param>
    public void SetHintLuckBagIcon(RewardData iData, UIScrollView iScrollView)
    {
        SetDragScrollView(iScrollView);
        // False keeps SetCommonInfoItem from registering the click handler. It is added below
        // after m_IsFromFudai is set, and the flag is read at click time.
        SetCommonInfoItem(iData.itemId, false);
        SetItemNum(iData.stackCount);
        m_IsFromFudai = true;
        SetClickEvent();
    }

    /// <summary>
    /// 道具商店item表格
    /// </summary>
    public void SetMallItemIcon(MallData iMallData)
    {
        SetCommonInfoItem((ushort)iMallData.itemId, true);
        SetItemNum(iMallData.itemNum);
    }

    /// <summary>
    /// 武將身上裝備
    /// </summary>
    /// <param name="iWarriorID"></param>
    /// <param name="iItemID"></param>
    /// <param name="iIndex"></param>
    /// <param name="iProposal"> 显示提醒图标 </param>
    public void SetWarriorEquipInfo(ushort iWarriorID = 0, ushort iItemID = 0, int iIndex = 0, bool iProposal = false,
        bool iClickEvent = true, byte ClassEffects = 0)
    {
        // Draws a warrior's equipment slot. iIndex is 1-based and is passed to GetWarriorBag as
        // iIndex − 1. When iItemID is 0, the item in that bag slot is drawn instead. With
        // iProposal the two upgrade-hint effects are chosen; otherwise the slot's enhance and
        // enchant levels are shown.
        if (ReferenceEquals(m_EquipmentIconSprite, null))
            return;

        if (!ReferenceEquals(m_LVObj, null))
            m_LVObj.SetActive(false);
        if (!ReferenceEquals(m_EquipLV, null))
            m_EquipLV.SetActive(false);

        m_Color = EItemColor.White;

        ItemData tmpItemData;

        // A warrior index of 0 or a slot index of 0 counts as no slot, and the else branch below
        // hides the icon, frame and item sprite.
        if ((0 != Singleton<Warrior>.Inst.GetWarriorIndex(iWarriorID)) && (0 != iIndex))
        {
            WarriorBagData lBagData = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(iWarriorID), iIndex - 1);
            if (iItemID != 0)
            {
                SetCommonInfoItem(iItemID);
            }
            else
            {
                SetCommonInfoItem((ushort)lBagData.Id);
                iItemID = (ushort)lBagData.Id;
            }
            m_EquipmentIconSprite.gameObject.SetActive(true);
            if (iProposal)
            {
                if (Singleton<Data>.Inst.itemData.ContainsKey((ushort)lBagData.Id))
                {
                    tmpItemData = Singleton<Data>.Inst.itemData[(ushort)lBagData.Id];

                    WarriorSaveData _WarriorSaveData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(iWarriorID));

                    // Both hint effects start hidden and have their sort order fixed with
                    // ClassEffects before one of them may be shown.
                    m_EquipmentIconSprite.FindChild("PARTICLE_05126").SetActive(false);
                    m_EquipmentIconSprite.FindChild("PARTICLE_05127").SetActive(false);

                    //调用获取底装装备升级，再配置
                    m_EquipmentIconSprite.FindChild("PARTICLE_05126/ICON_079").GetComponent<ParticleFix>().FixSortOrder(ClassEffects);
                    m_EquipmentIconSprite.FindChild("PARTICLE_05127/ICON_078").GetComponent<ParticleFix>().FixSortOrder(ClassEffects);

                    // PARTICLE_05126 is shown when the equipped item can be upgraded now.
                    // Otherwise PARTICLE_05127 is shown when a next-level item exists and its
                    // modelType is at most the warrior's level. Example: warrior level 30 against
                    // modelType 25 shows it.
                    if (ItemUtil.IsItemCanUpgrade(tmpItemData))
                    {
                        m_EquipmentIconSprite.FindChild("PARTICLE_05126").SetActive(true);
                        m_EquipmentIconSprite.FindChild("PARTICLE_05127").SetActive(false);
                    }
                    else if (tmpItemData.equipNextLevelItem != 0)
                    {
                        ItemData nextItemData = Singleton<Data>.Inst.itemData[tmpItemData.equipNextLevelItem];

                        if (_WarriorSaveData.level >= nextItemData.modelType)
                        {
                            m_EquipmentIconSprite.FindChild("PARTICLE_05126").SetActive(false);
                            m_EquipmentIconSprite.FindChild("PARTICLE_05127").SetActive(true);
                        }
                    }
                }
            }
            else
            {
                SetEquipInfo(lBagData.IntensifyVal1, lBagData.EnchantLv);
            }
        }
        else
        {
            m_EquipmentIconSprite.gameObject.SetActive(false);
            m_FrameColorSprite.SetActive(false);
            m_ItemIconSprite.SetActive(false);
        }

        // Uses iItemID, which by now holds the bag slot's item when none was passed. If no slot
        // was found, the passed ID can still light a quality effect.
        if (Singleton<Data>.Inst.itemData.ContainsKey(iItemID))
        {
            tmpItemData = Singleton<Data>.Inst.itemData[iItemID];

            // The three quality effects are looked up here rather than taken from
            // InitEquipParticleObj, so this method does not depend on that call.
            m_RedParticle = m_EquipmentIconSprite.FindChild("PARTICLE_05035b").gameObject;
            m_GoleParticle = m_EquipmentIconSprite.FindChild("PARTICLE_05035").gameObject;
            m_PurpleParticle = m_EquipmentIconSprite.FindChild("PARTICLE_05034").gameObject;
            m_PurpleParticle.SetActive(false);
            m_GoleParticle.SetActive(false);
            m_RedParticle.SetActive(false);

            m_PurpleParticle.GetComponent<ParticleFix>().FixSortOrder(ClassEffects);
            m_GoleParticle.GetComponent<ParticleFix>().FixSortOrder(ClassEffects);
            m_RedParticle.GetComponent<ParticleFix>().FixSortOrder(ClassEffects);

            switch (tmpItemData.color)
            {
                case EItemColor.Purple:
                    m_PurpleParticle.SetActive(true);
                    break;

                case EItemColor.Gold:
                    m_GoleParticle.SetActive(true);
                    break;

                case EItemColor.GoldOne:
                    m_RedParticle.SetActive(true);
                    break;
            }
        }

        m_WarriorID = iWarriorID;
        // The slot index is kept only when a warrior is given.
        m_Index = (iWarriorID == 0) ? 0 : iIndex;

        // Like SetClickEvent, this only registers when onClick is empty, so the first handler
        // added to the frame stays the only one.
        if (iClickEvent && UIEventListener.Get(this.gameObject).onClick == null)
            UIEventListener.Get(this.gameObject).onClick += OnWarriorItemClicked;
    }

    /// <summary>
    /// 碎片合成列表使用
    /// </summary>
    /// <param name="iItemID"></param>
    public void SetIndianaMergeListItem(ushort iItemID)
    {
        SetCommonInfoItem(iItemID);
        // The owned count comes from the bag and is shown as "X" plus the number.
        SetItemNumWithX(Singleton<Bag>.Inst.GetItemCount(iItemID));
    }

    /// <summary>
    /// 碎片合成详细panel下方的碎片
    /// </summary>
    /// <param name="iRequireMaterialID"></param>
    /// <param name="iRequireNum"></param>
    public void SetIndianaShards(ushort iRequireMaterialID, byte iRequireNum)
    {
        int ownCount = 0;
        bool isSetSuccess = false;

        SetCommonInfoItem(iRequireMaterialID);

        ownCount = Singleton<Bag>.Inst.GetIndianaShardCount(iRequireMaterialID);
        SetItemNumWithX(ownCount);

        //检查数量是否够
        if (ownCount >= iRequireNum)
            isSetSuccess = true;

        // Example: owning 3 of 5 required shards shows the mask; owning 5 or more hides it.
        SetMask(!isSetSuccess);
    }

    /// <summary>
    /// 夺宝，捕获武将
    /// </summary>
    /// <param name="iItemID"></param>
    public void SetIndianaMergeItem(ushort iItemID)
    {
        SetCommonInfoItem(iItemID, false);
        // The hint handler is added even though SetCommonInfoItem was told not to add it.
        SetClickEvent();
    }

    /// <summary>
    /// 搜寻武将界面
    /// </summary>
    /// <param name="iItemID"></param>
    public void SetIndianaFindItem(ushort iItemID)
    {
        SetCommonInfoItem(iItemID);
    }
    /// <summary>
    /// 夺宝详细中的物品
    /// </summary>
    /// <param name="iItemID"></param>
    /// <param name="iItemCount"></param>
    public void SetIndianaRewardItem(ushort iItemID, ushort iItemCount)
    {
        D.Log("SetIndianaRewardItem - ItemID ID : " + iItemID);
        SetCommonInfoItem(iItemID, false);
        SetItemNum(iItemCount);
        SetClickEvent();
    }

    /// <summary>
    /// 該物品是否為重要物品
    /// </summary>
    /// <param name="iItemID"></param>
    /// <returns></returns>
    private bool Query_IsIndianaShardItem(ushort iItemID)
    {
        ItemData itemData;
        if (Singleton<Data>.Inst.itemData.TryGetValue(iItemID, out itemData))
        {
            // Unknown IDs and every kind other than CaptureScrap return false.
            return (itemData.kind == EItem.CaptureScrap);
        }
        return false;
    }

    #region 幸运袋
    /// <summary>
    /// 需要身上各种，姓名、武将图标、武将名字、等级、兵书同样需要获得故暂时只做图标
    /// </summary>
    /// <param name="iIconID"></param>
    /// <param name="iRare"></param>
    public void SetVirtualLuckyBag(ushort iIconID, byte iRare)
    {
        // Draws from a raw icon ID and rarity without an item lookup. m_ItemID and m_ItemData are
        // not touched.
        ResetAllInfo();

         SetItemNum(1);
        m_ItemIconSprite.gameObject.SetActive(true);
        m_ItemIconSprite.spriteName = iIconID.ToString();
        m_FrameColorSprite.gameObject.SetActive(true);
        // The colour comes from iRare, read with the same values as the item colour.
        if ((EItemColor)iRare == EItemColor.White)
        {
            m_FrameColorSprite.color = Color.white;
        }
        else
        {
            // iRare indexes the colour table directly, as SetFrameColor does with the item
            // colour's byte value.
            m_FrameColorSprite.color = Consts.Unity_Rare_ColorAy[iRare];
        }
    }
    #endregion

    public void SetSpecialLetterBag()
    {
        // Shows a count of 1 with the fixed letter-bag icon and no quality frame.
        ResetAllInfo();

        SetItemNum(1);
        SetLetterBagItemIcon();
    }

    /// <summary>
    /// 关闭显示个数
    /// </summary>
    public void ColseShowNum()
    {
        if (ReferenceEquals(m_ItemNumLabel, null))
            return;
        m_ItemNumLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 惊喜
    /// </summary>
    /// <param name="iData"></param>
    public void SetSurprise_FisrtPay(RewardData iData)
    {
        SetCommonInfoItem(iData.itemId, true);
        SetItemNum(iData.stackCount);
        // This enables the UILabel component, which is separate from the label's GameObject being
        // active.
        m_ItemNumLabel.enabled = true;
    }

    /// <summary>
    /// 福利
    /// </summary>
    /// <param name="iItemID"></param>
    /// <param name="iNum"></param>
    public void SetWelfare(ushort iItemID, ushort iNum)
    {
        SetCommonInfoItem(iItemID, true);
        SetItemNum(iNum);

        // SetItemNum has already activated the label's GameObject; a zero count disables only the
        // label component.
        if (iNum > 0)
            m_ItemNumLabel.enabled = true;
        else
            m_ItemNumLabel.enabled = false;

    }

    //一键制作界面的材料
    public MaterialData m_MaterialData { get; set; }
    /// <summary>
    /// 材料物品
    /// </summary>
    /// <param name="iMaterialData"></param>
    public void SetMaterialItem(MaterialData iMaterialData)
    {
        m_MaterialData = iMaterialData;
        SetCommonInfoItem(iMaterialData.materialID, true);
    }

    public void SetGrowing_Fund(ushort iItemID)
    {
        SetCommonInfoItem(iItemID, true);
    }

    /// <summary>
    /// Direction comes from which object was pressed: this frame adds and any other object
    /// subtracts. A press resets acceleration, records the pointer and starts repeating steps after
    /// 1 second, every 0.25 seconds. A release cancels the repeat and applies one more step, so a
    /// quick tap changes the count by 1.
    /// </summary>
    public void OnClick_Press(GameObject iObj, bool iBool)
    {
        if (m_SelectContinuous == null)
            return;

        if (iObj == gameObject)
        {
            m_OnClickState = EOnClickState.Addition;
        }
        else
            m_OnClickState = EOnClickState.Subtraction;

        //点击UI时触发
        if (iBool == true)
        {
            D.Log("--------按下----------");

            Is_Select_OnBool = false;
            m_Select_Add = 0;

            Is_Select_Bool = true;
            m_MousPos = Input.mousePosition;
            // The repeat is bound by method name, so renaming InvokeRepeatingOnClick silently
            // stops it.
            InvokeRepeating("InvokeRepeatingOnClick", 1f, 0.25f);
        }
        else
        {
            D.Log("--------放開----------");

            CancelInvoke("InvokeRepeatingOnClick");
            OnClick_ContinuousItemClicked(m_OnClickState);

            Is_Select_Bool = false;
            //说明是连选过了的，无需触发一次加号操作
            if (Is_Select_OnBool)
            {
                Is_Select_OneBool = true;
            }
            m_MousPos = Vector3.zero;

        }

    }
    /// <summary>
    /// Each tick steps the count while the press is held and the pointer is within 10 pixels of
    /// where it started. Leaving that box, or releasing, cancels the repeat for the rest of the
    /// press.
    /// </summary>
    public void InvokeRepeatingOnClick()
    {
        if (m_SelectContinuous == null)
        {
            CancelInvoke("InvokeRepeatingOnClick");
            m_MousPos = Vector3.zero;
            return;
        }

        if (Is_Select_Bool)
        {

            if (Input.mousePosition.x >= m_MousPos.x - 10 + 0)
            {
                if (Input.mousePosition.x <= m_MousPos.x + 10 + 0)
                {
                    if (Input.mousePosition.y >= m_MousPos.y - 10 + 0)
                    {
                        if (Input.mousePosition.y <= m_MousPos.y + 10 + 0)
                        {
                            Is_Select_OnBool = true;
                            OnClick_ContinuousItemClicked(m_OnClickState);
                            return;
                        }
                    }
                }
            }
        }
        CancelInvoke("InvokeRepeatingOnClick");
        m_MousPos = Vector3.zero;
    }
    #endregion

    public void SetMailHeroIcon(uint iHeroId)
    {
        ushort id;
        // Hero IDs map into item IDs by offset, then are cast to ushort. Example: hero 15 becomes
        // item 43015.
        id = (ushort)(43000 + iHeroId);
        SetCommonInfoItem(id, true);
    }

    /// <summary>縮放到和 iTarget 一樣大, 放在它的位置.</summary>
    public void AdjustToSize(UISprite iTarget)
    {
        transform.position = iTarget.transform.position;
        // The scale is the target width divided by this frame's quality sprite width. Example: a
        // target 120 wide over a frame 80 wide gives scale 1.5.
        transform.localScale = Vector3.one * ((float)iTarget.width / m_FrameColorSprite.width);
    }

    public void SetFashion(CheckCallback iFashion)
    {
        // Replaces any earlier callback; passing null stops notifications.
        m_Callback = iFashion;
    }

    /// <summary>
    /// 提供给UIHinitShow用
    /// </summary>
    /// <returns></returns>
    public bool IsItemCanUpgrade()
    {
        // Reads the item data stored by the last SetItemID call.
        return ItemUtil.IsItemCanUpgrade(m_ItemData);
    }
}
