/*
 * Drives an equipment enchanting screen: the player picks one of their heroes, then one of that
 * hero's six equipped slots, then material items from the equipment bag tab. The screen previews
 * the experience, the level gain, the attribute change and the costs, and finally sends an enchant
 * request with silver and materials or with gold alone. OnLoadComplete builds the frames once, and
 * UpdateData rebuilds the lists on each open. The three click callbacks (hero, slot, material)
 * share m_RoleID, m_EquipmentIndex and m_ItemExp, and each ends by calling UpdateShowData, which
 * runs Article to recompute the experience bar and m_EnchantingLvAdd.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEnchanting : UIController
{
    /// <summary>
    /// Hero ID currently shown; 0 means no hero is chosen, which hides the material panel and shows
    /// the "+" button.
    /// </summary>
    public ushort m_RoleID;
    /// <summary>
    /// Selected equipment slot, 1-based (1..6); 0 means none, which is why every lookup uses
    /// m_EquipmentIndex - 1.
    /// </summary>
    public int m_EquipmentIndex;
    public Transform m_Exp;
    /// <summary>
    /// Experience that the currently selected materials would add, summed from each item's per-unit
    /// value times its selected count.
    /// </summary>
    int m_ItemExp = 0;
    public UILabel m_LabelEnchantingLv;
    /// <summary>
    /// Preview of how many enchant levels m_ItemExp would add, written by Article and read by the
    /// attribute preview and by ItemCheckCallback.
    /// </summary>
    public int m_EnchantingLvAdd = 0;
    public UILabel m_LabelEnchantingLvAdd;
    public Transform m_DragUI;
    public Transform m_RoleDragUI;
    public Transform m_HeroItemFrame;
    public Transform[] m_Equipment;
    public WarriorSaveData m_WarriorData;
    public Transform m_RoleName;
    public UILabel m_LabelType;
    public UILabel m_LabelName;
    public UILabel m_LabelLV;
    public UILabel m_LabelAtk1;
    public UILabel m_LabelAtk2;
    public UILabel m_LabelAurea;
    public UILabel m_LabelSilver;
    public UIScrollViewEx m_ScrollView;
    int m_Number = 0;
    public UIScrollViewEx m_RoleScrollView;
    int m_RoleNumber;
    List<MyBagItem> m_ListBagTabItem = new List<MyBagItem>();
    /// <summary>
    /// Per-bag-item cache of selected count and experience, indexed like m_ListBagTabItem, so that
    /// recycled scroll frames can restore their selection in OnDownDragUI.
    /// </summary>
    c_ItemFrameData[] m_ItemFrameData;
    List<c_ItemFrameData> m_DragUIData = new List<c_ItemFrameData>();
    int m_ShowNumberX = 5;
    int m_ShowNumberY = 2;
    List<c_ItemFrameData> m_RoleDragUIData = new List<c_ItemFrameData>();
    int m_RoleShowNumberX = 3;
    int m_RoleShowNumberY = 4;
    /// <summary>
    /// Materials chosen for sending, parallel to m_ListBagTabItem; a null entry means the item is
    /// not selected, and only non-null entries are sent.
    /// </summary>
    c_EnchantingData[] m_EnchantingData;
    /// <summary>
    /// While true, UpdateData clears the hero and slot selection, and UpdateShowData skips the
    /// upgrade effects and sound.
    /// </summary>
    public bool m_IsInitSet = true;

    public void InitSet()
    {
    }

    /// <summary>
    /// Runs once to build the reusable frames; the list data built here is rebuilt again in
    /// UpdateData on every open.
    /// </summary>
    protected override void OnLoadComplete()
    {
        GameObject _obj = null;

        Singleton<Warrior>.Inst.UpdateMyHeroIDAy(EMyRolesState.MyRoles);
        m_RoleNumber = Singleton<Warrior>.Inst.warriors.Count;

        m_ListBagTabItem = Singleton<Bag>.Inst.GetBagTabItem(EBagTab.Equip);
        m_ItemFrameData = new c_ItemFrameData[m_ListBagTabItem.Count];
        for (int i = 0; i < m_ItemFrameData.Length; i++) m_ItemFrameData[i] = new c_ItemFrameData();

        m_EnchantingData = new c_EnchantingData[m_ListBagTabItem.Count];

        // Six equipment slot frames, one per entry of m_Equipment; clicking one goes to
        // CheckCallback.
        for (int i = 0; i < 6; ++i)
        {
            _obj = UIs.GetUI<UIFrame>().GetItemFrameObj(false, true, true, false, false, true, true, false);
            _obj.transform.parent = m_Equipment[i];
            _obj.transform.localScale = Vector3.one;
            _obj.transform.localPosition = Vector3.zero;
            _obj.name = "ItemFrameObj";
            _obj.GetComponent<UIItemFrame>().SetFashion(CheckCallback);
            _obj.AddComponent<UIPlaySound>().pitch = 2f;
            _obj.SetActive(true);
            _obj.GetComponent<UIItemFrame>().InitEquipParticleObj(m_Equipment[i].localScale.x);
        }

        Transform _DragUI_table = m_DragUI.gameObject.FindChild("Table").transform;
        // A single material frame placed in the material table, handed to the scroll view together
        // with that table.
        _obj = UIs.GetUI<UIFrame>().GetItemFrameObj(true, false, true, false, false, false, false, true);
        _obj.transform.parent = _DragUI_table;
        _obj.transform.localScale = Vector3.one;
        _obj.transform.localPosition = Vector3.zero;
        _obj.name = "ItemFrameObj";
        _obj.AddComponent<UIPlaySound>().pitch = 2f;
        _obj.SetActive(true);

        m_ScrollView = m_DragUI.gameObject.AddComponent<UIScrollViewEx>();
        // Starts with m_Number still 0; UpdateData later calls RsInit with the real bag count, and
        // OnDownDragUI fills each visible frame.
        m_ScrollView.Init<c_ItemFrameData>(m_ShowNumberX, m_ShowNumberY + 2, new Vector2(90f, 90f), _DragUI_table.localPosition, m_Number, _DragUI_table, OnDownDragUI, ref m_DragUIData, UIScrollViewEx.eScrollType.Forward);

        _DragUI_table = m_RoleDragUI.gameObject.FindChild("DragUI/Table").transform;
        // Hero frame 0 is the large portrait of the chosen hero, and frame 1 goes into the hero
        // picker table; only the picker one gets a click sound.
        for (int i = 0; i < 2; ++i)
        {
            _obj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
            if (i == 0)
            {
                _obj.transform.parent = m_HeroItemFrame;
            }
            else
            {
                _obj.transform.parent = _DragUI_table;
                _obj.AddComponent<UIPlaySound>().pitch = 2f;
            }
            _obj.transform.localScale = Vector3.one;
            _obj.transform.localPosition = Vector3.zero;
            _obj.name = "HeroFrameObj";
            _obj.SetActive(true);
        }
        m_RoleScrollView = m_RoleDragUI.gameObject.AddComponent<UIScrollViewEx>("DragUI");
        m_RoleScrollView.Init<c_ItemFrameData>(m_RoleShowNumberX, m_RoleShowNumberY + 2, new Vector2(90f, 90), _DragUI_table.localPosition, m_RoleNumber, _DragUI_table, OnDownRoleDragUI, ref m_RoleDragUIData, UIScrollViewEx.eScrollType.Forward);
    }

    public override bool CanOpenUI(params object[] paramList)
    {
        // The screen only opens at role level 30 or higher; otherwise a centred message formatted
        // with 30 is shown and opening is refused.
        if (Singleton<Role>.Inst.roleData.level < 30)
        {
            UIs.AddCenterMessage(string.Format(Text.Get(2073), (ushort)30), false);
            return false;
        }
        return true;
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        UIs.CloseUI<UIChat>();
        // UpdateData runs before the base open so the labels and lists are current when the panel
        // appears; the tutorial trigger is checked last.
        UpdateData();
        base.OnOpenUI(callByPrevius, paramList);

        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 21, 0);
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        UIs.OpenUI<UIChat>();
        m_IsInitSet = true;
        return base.OnCloseUI(paramList);
    }

    public void SetTopLabelData()
    {
        // TypString fills four entries for this hero: entry 0 is the text shown in Label_3,
        // entries 1 and 2 form the type line, and entry 3 is the icon sprite suffix.
        uint[] _string = new uint[4];
        Function.TypString((byte)m_RoleID, ref _string);
        m_RoleName.GetComponent<UILabel>("Label_1").text = Function.GetHeroName(m_RoleID, true, true) + "[-]";
        // The level line and the type line are only filled for IDs present in the hero data table;
        // otherwise they are blank, as with m_RoleID 0.
        m_RoleName.GetComponent<UILabel>("Label_2").text = Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)m_RoleID) ? ("[fcfad2]" + Text.Get(500039) + ": [fbef66]" + m_WarriorData.level.ToString()) : string.Empty;
        m_RoleName.GetComponent<UILabel>("Label_3").text = Text.Get(_string[0]);
        m_LabelType.text = Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)m_RoleID) ? Text.Get(_string[1]) + "－" + Text.Get(_string[2]) + "  【" + Text.Get(Singleton<Data>.Inst.m_HeroData[(byte)m_RoleID].KindStrIndex) + "】" : string.Empty;
        m_RoleName.GetComponent<UISprite>("Sprite").spriteName = "ICON_0" + _string[3];
        m_RoleName.GetComponent<UISprite>("Sprite").MakePixelPerfect();
    }

    public void UpdateData()
    {
        // A fresh open drops the previous hero and deselects the previous slot frame before its
        // index is cleared.
        if (m_IsInitSet)
        {
            m_RoleID = 0;
            if (m_EquipmentIndex != 0)
            {
                m_Equipment[m_EquipmentIndex - 1].GetComponent<UIItemFrame>("ItemFrameObj").SetSelect(false);
                m_EquipmentIndex = 0;
            }
        }
        // Hides the effect object that RoleParticleShow may have created under the name label.
        if (null != m_LabelName.FindChild("Effects"))
        {
            m_LabelName.FindChild("Effects").SetActive(false);
        }
        m_ItemExp = 0;
        m_EnchantingLvAdd = 0;

        Singleton<Warrior>.Inst.UpdateMyHeroIDAy(EMyRolesState.MyRoles);
        m_RoleNumber = Singleton<Warrior>.Inst.warriors.Count;

        m_ListBagTabItem = Singleton<Bag>.Inst.GetBagTabItem(EBagTab.Equip);
        m_ItemFrameData = new c_ItemFrameData[m_ListBagTabItem.Count];
        for (int i = 0; i < m_ItemFrameData.Length; i++) m_ItemFrameData[i] = new c_ItemFrameData();

        m_EnchantingData = new c_EnchantingData[m_ListBagTabItem.Count];

        // m_Number bounds the material callback, so it must match the list just rebuilt before
        // RsInit asks for frames.
        m_Number = m_ListBagTabItem.Count;
        m_ScrollView.RsInit(m_Number);
        m_RoleScrollView.RsInit(m_RoleNumber);

        // Sends both scroll panels springing back to their start position.
        if (m_DragUI.GetComponent<SpringPanel>() != null)
        {
            m_DragUI.GetComponent<SpringPanel>().target = Vector3.zero;
            m_DragUI.GetComponent<SpringPanel>().enabled = true;
        }
        if (m_RoleDragUI.GetComponent<SpringPanel>("DragUI") != null)
        {
            m_RoleDragUI.GetComponent<SpringPanel>("DragUI").target = Vector3.zero;
            m_RoleDragUI.GetComponent<SpringPanel>("DragUI").enabled = true;
        }
        // Order matters: UpdateShowRoleData may auto-select a slot and loads m_WarriorData, both
        // of which UpdateShowData and the top labels depend on.
        UpdateShowRoleData();
        UpdateShowData(0);

        m_IsInitSet = true;
    }

    /// <summary>
    /// Refreshes the portrait and the six slots for m_RoleID. Slots whose item colour is below Blue
    /// are masked and made unclickable. With a hero chosen and no slot selected, the first
    /// Blue-or-better slot is selected automatically.
    /// </summary>
    public void UpdateShowRoleData()
    {
        UIHeroFrame _UIHeroFrame = m_HeroItemFrame.GetComponent<UIHeroFrame>("HeroFrameObj");
        _UIHeroFrame.SetRelationHeroPic((byte)m_RoleID, true);
        UIItemFrame _UIItemFrame;
        for (int i = 0; i < 6; ++i)
        {
            _UIItemFrame = m_Equipment[i].GetComponent<UIItemFrame>("ItemFrameObj");
            _UIItemFrame.SetWarriorEquipInfo(m_RoleID, 0, (byte)(i + 1), false, true, 0);
            if (_UIItemFrame.m_Color >= EItemColor.Blue)
            {
                _UIItemFrame.m_MaskObj.SetActive(false);
                _UIItemFrame.GetComponent<BoxCollider>().enabled = true;
                if (m_RoleID != 0 && m_EquipmentIndex == 0) m_EquipmentIndex = i + 1;
            }
            else
            {
                _UIItemFrame.m_MaskObj.SetActive(true);
                _UIItemFrame.GetComponent<BoxCollider>().enabled = false;
            }
        }

        if (m_EquipmentIndex != 0)
        {
            m_Equipment[m_EquipmentIndex - 1].GetComponent<UIItemFrame>("ItemFrameObj").SetSelect(true);
        }

        UIPanel _Drag_UI_Panel = m_DragUI.GetComponent<UIPanel>();
        // The material panel is hidden by alpha rather than being deactivated while no hero is
        // chosen.
        _Drag_UI_Panel.alpha = (m_RoleID != 0) ? 1 : 0;
        m_HeroItemFrame.FindChild("Btn_+").SetActive(m_RoleID != 0 ? false : true);

        m_WarriorData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID));
        SetTopLabelData();
    }

    /// <summary>
    /// Fills the item name, the level and the two attribute lines for the selected slot, or blanks
    /// them when no slot is selected.
    /// </summary>
    public void UpdateShowData(int iExpMax = 0)
    {
        bool _IsPercent = true;
        if (m_EquipmentIndex != 0)
        {
            Article(m_Exp, iExpMax);

            WarriorBagData _WarriorBagData = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), m_EquipmentIndex - 1);
            ItemData _ItemData;
            Singleton<Data>.Inst.itemData.TryGetValue((ushort)_WarriorBagData.Id, out _ItemData);
            // The item's enchantValueID selects its enchant table. Groups[n] holds the values for
            // level n+1; Effect[0] and Effect[2] are attribute IDs, and Effect[1] and Effect[3]
            // are the matching amounts.
            EnchantingData _EnchantingData = Singleton<Data>.Inst.m_EnchantingData[_ItemData.enchantValueID];

            ItemUtil.SetItemLabelName(m_LabelName, (ushort)_WarriorBagData.Id);
            m_LabelLV.text = Text.Get(700201) + _WarriorBagData.EnchantLv;

            // A zero attribute ID in the first group means the item has no first enchant
            // attribute, so both of its labels are cleared.
            if (_EnchantingData.Groups[0].Effect[0] != 0)
            {
                // When IsShowRate is true for the attribute, the stored amount is scaled by 0.01
                // and shown with "%"; for example, a stored 350 shows as 3.5%.
                _IsPercent = !Extension.IsShowRate((EAttributeEffect)_EnchantingData.Groups[0].Effect[0]);
                // The current value is 0 at level 0, otherwise Groups[EnchantLv - 1]. The
                // attribute name text ID is 5000 plus the attribute ID.
                m_LabelAtk1.text = "[fcfad2]" + Text.Get(5000u + _EnchantingData.Groups[0].Effect[0]) + "[-]" + ((_WarriorBagData.EnchantLv == 0 ? 0 : _EnchantingData.Groups[_WarriorBagData.EnchantLv - 1].Effect[1]) * (_IsPercent ? 1d : 0.01)) + (_IsPercent ? string.Empty : "%");
                // Preview gain is the value at the previewed level minus the current value; for
                // example, at level 2 with +1 previewed it is Groups[2].Effect[1] -
                // Groups[1].Effect[1].
                m_LabelAtk1.GetComponent<UILabel>("Label").text = "(+" + (m_EnchantingLvAdd == 0 ? "0" : (((_EnchantingData.Groups[_WarriorBagData.EnchantLv + m_EnchantingLvAdd - 1].Effect[1]) - (_WarriorBagData.EnchantLv == 0 ? 0 : _EnchantingData.Groups[_WarriorBagData.EnchantLv - 1].Effect[1])) * (_IsPercent ? 1d : 0.01)).ToString()) + (_IsPercent ? string.Empty : "%") + ")";
            }
            else
            {
                m_LabelAtk1.text = string.Empty;
                m_LabelAtk1.GetComponent<UILabel>("Label").text = string.Empty;
            }

            _IsPercent = true;
            if (_EnchantingData.Groups[0].Effect[2] != 0)
            {
                _IsPercent = !Extension.IsShowRate((EAttributeEffect)_EnchantingData.Groups[0].Effect[2]);
                m_LabelAtk2.text = "[fcfad2]" + Text.Get(5000u + _EnchantingData.Groups[0].Effect[2]) + "[-]" + ((_WarriorBagData.EnchantLv == 0 ? 0 : _EnchantingData.Groups[_WarriorBagData.EnchantLv - 1].Effect[3]) * (_IsPercent ? 1d : 0.01)) + (_IsPercent ? string.Empty : "%");
                m_LabelAtk2.GetComponent<UILabel>("Label").text = "(+" + (m_EnchantingLvAdd == 0 ? "0" : ((_EnchantingData.Groups[_WarriorBagData.EnchantLv + m_EnchantingLvAdd - 1].Effect[3] - (_WarriorBagData.EnchantLv == 0 ? 0 : _EnchantingData.Groups[_WarriorBagData.EnchantLv - 1].Effect[3])) * (_IsPercent ? 1d : 0.01)).ToString()) + (_IsPercent ? string.Empty : "%") + ")";
            }
            else
            {
                m_LabelAtk2.text = string.Empty;
                m_LabelAtk2.GetComponent<UILabel>("Label").text = string.Empty;
            }

            // Plays the effect beside each non-empty attribute line, plus a sound, but only when
            // the call is not part of a fresh open.
            if (!m_IsInitSet)
            {
                for (int i = 0; i < 2; i++)
                {
                    UILabel _UILabel;
                    if (i == 0)
                        _UILabel = m_LabelAtk1;
                    else
                        _UILabel = m_LabelAtk2;

                    if (_UILabel.text != string.Empty)
                    {
                        Effect.Play(5133, false, 5, _UILabel.transform, new Vector3(-120, 0, 0));
                    }
                }
                Audio.PlaySound(5);
            }
        }
        else
        {
            Article(m_Exp, 0);
            m_LabelName.text = string.Empty;
            m_LabelLV.text = Text.Get(700201) + "0";
            m_LabelAtk1.text = string.Empty;
            m_LabelAtk1.GetComponent<UILabel>("Label").text = string.Empty;
            m_LabelAtk2.text = string.Empty;
            m_LabelAtk2.GetComponent<UILabel>("Label").text = string.Empty;
        }
    }

    /// <summary>
    /// Computes the experience bar, the level labels, m_EnchantingLvAdd, the gold cost label and
    /// the silver cost label for the selected slot and the chosen materials.
    /// </summary>
    void Article(Transform iTransform, int iExp)
    {
        int _iEXPMax = 0;
        if (m_EquipmentIndex != 0)
        {
            ItemData _ItemData;
            WarriorBagData _WarriorBagData = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), m_EquipmentIndex - 1);
            Singleton<Data>.Inst.itemData.TryGetValue((ushort)_WarriorBagData.Id, out _ItemData);
            EnchantingData _EnchantingData = Singleton<Data>.Inst.m_EnchantingData[_ItemData.enchantValueID];
            UISprite _UIForeground = iTransform.GetComponent<UISprite>("Progress Bar/Foreground");

            // At or above the colour's cap, the bar is shown full (1/1) with a blinking sprite,
            // and no further levels can be added.
            if (_WarriorBagData.EnchantLv >= ItemColorMAX_LV(_ItemData.color))
            {
                m_LabelEnchantingLv.text = Text.Get(700201) + _WarriorBagData.EnchantLv;
                m_EnchantingLvAdd = 0;
                m_LabelEnchantingLvAdd.text = "[ff9600]MAX";
                m_Exp.GetComponent<UILabel>("Label1").SetActive(false);
                _UIForeground.spriteName = "Bar_00C";
                _UIForeground.GetComponent<TweenAlpha>().enabled = true;
                iExp = 1;
                _iEXPMax = 1;
            }
            else
            {
                m_Exp.GetComponent<UILabel>("Label1").SetActive(true);
                _UIForeground.spriteName = "Bar_00A";
                _UIForeground.GetComponent<TweenAlpha>().enabled = false;
                _UIForeground.color = new Color32(255, 255, 255, 255);
                int _Over = 0;
                // Walks the levels from the current one, adding each level's Exp requirement to
                // _Over. The first level whose running total exceeds EnchantExp + m_ItemExp is the
                // level the preview stops in, and the bar shows the remainder within it. Example:
                // level 1, cap 3, Groups[1].Exp 100, Groups[2].Exp 200, total 180. At i=1 the
                // total is 100, not exceeded. At i=2 the total is 300, exceeded, so the bar shows
                // 80/200 and the label shows "+1".
                for (int i = _WarriorBagData.EnchantLv; i < ItemColorMAX_LV(_ItemData.color); i++)
                {
                    _Over += _EnchantingData.Groups[i].Exp;
                    if (_WarriorBagData.EnchantExp + m_ItemExp < _Over)
                    {
                        // The experience already consumed by the earlier levels in this walk is
                        // _Over minus the current level's Exp.
                        iExp = _WarriorBagData.EnchantExp + m_ItemExp - (_Over - _EnchantingData.Groups[i].Exp);
                        _iEXPMax = _EnchantingData.Groups[i].Exp;
                        m_LabelEnchantingLv.text = Text.Get(700201) + _WarriorBagData.EnchantLv;
                        m_EnchantingLvAdd = i - _WarriorBagData.EnchantLv;
                        m_LabelEnchantingLvAdd.text = "+" + (i - _WarriorBagData.EnchantLv).ToString();
                        // Setting i to the cap ends the loop after the first matching level.
                        i = ItemColorMAX_LV(_ItemData.color);
                    }
                    else if (i == (ItemColorMAX_LV(_ItemData.color) - 1))
                    {
                        iExp = _WarriorBagData.EnchantExp + m_ItemExp - (_Over - _EnchantingData.Groups[i].Exp);
                        _iEXPMax = _EnchantingData.Groups[i].Exp;
                        m_LabelEnchantingLv.text = Text.Get(700201) + _WarriorBagData.EnchantLv;
                        m_EnchantingLvAdd = (i + 1) - _WarriorBagData.EnchantLv;
                        if (m_EnchantingLvAdd != 0 && _WarriorBagData.EnchantLv < ItemColorMAX_LV(_ItemData.color))
                        {
                            m_LabelEnchantingLvAdd.text = "+" + ((ItemColorMAX_LV(_ItemData.color)) - _WarriorBagData.EnchantLv).ToString();
                        }
                        else
                        {
                            m_LabelEnchantingLvAdd.text = "[ff5555]MAX";
                        }
                        i = ItemColorMAX_LV(_ItemData.color);
                    }
                }
            }
            // Gold cost uses formula 299 on the next level's Exp requirement divided by 180 with
            // integer division, or 0 at the cap; OnClick_OneEnchanting checks the same amount.
            m_LabelAurea.text = Function.GetFormulaResult(299, new int[] { (_WarriorBagData.EnchantLv == ItemColorMAX_LV(_ItemData.color) ? 0 : _EnchantingData.Groups[_WarriorBagData.EnchantLv].Exp) / 180 }).ToString();
        }
        else
        {
            // With no slot selected, the labels reset and the bar shows the raw material
            // experience over 0.
            m_LabelEnchantingLv.text = Text.Get(700201);
            m_LabelEnchantingLvAdd.text = "+0";
            m_LabelAurea.text = "0";
            m_EnchantingLvAdd = 0;
            iExp = m_ItemExp;
        }
        if ((iExp == 0 && m_EquipmentIndex == 0) || (iExp != 0 || m_EquipmentIndex != 0 || m_RoleID == 0))
        {
            iTransform.GetComponent<UISlider>("Progress Bar").value = (float)iExp / (float)_iEXPMax;
            iTransform.GetComponent<UILabel>("Label1").text = iExp.ToString() + "/" + _iEXPMax.ToString();
        }
        // Silver cost is formula 298 applied to the material experience; OnClick_Enchanting
        // compares the role's money with this same amount.
        m_LabelSilver.text = Function.GetFormulaResult(298, new int[] { m_ItemExp }).ToString();
    }

    /// <summary>
    /// Scroll view callback that fills the recycled frame iObjIndex with bag entry iDataIndex, or
    /// hides the frame past the end of the list.
    /// </summary>
    public void OnDownDragUI(int iDataIndex, int iObjIndex)
    {
        if (iDataIndex < m_Number)
        {
            c_ItemFrameData _c_ItemFrameData = m_DragUIData[iObjIndex].GetComponent<c_ItemFrameData>();
            UIItemFrame _UIItemFrame = _c_ItemFrameData.GetComponent<UIItemFrame>("ItemFrameObj");
            _UIItemFrame.SetFashion(ItemCheckCallback);
            // Restores the selected count from the cache, so a frame scrolled back into view shows
            // what was picked before.
            _UIItemFrame.m_Select_Nun = m_ItemFrameData[iDataIndex].m_Number;
            _c_ItemFrameData.m_Number = m_ItemFrameData[iDataIndex].m_Number;
            _c_ItemFrameData.m_Exp = m_ItemFrameData[iDataIndex].m_Exp;
            _UIItemFrame.SetCommonInfoItem(m_ListBagTabItem[iDataIndex].item.itemId, false, (ushort)Singleton<Bag>.Inst.GetItemCount(m_ListBagTabItem[iDataIndex].item.itemId));
            // m_Index ties the frame back to its bag entry; ItemCheckCallback uses it to index
            // both m_ItemFrameData and m_EnchantingData.
            _UIItemFrame.m_Index = iDataIndex;
            m_DragUIData[iObjIndex].SetActive(true);
        }
        else
        {
            m_DragUIData[iObjIndex].SetActive(false);
        }
    }

    /// <summary>
    /// Fills a hero picker frame from m_MyHeroIDAy, which is refreshed in UpdateData, and rows past
    /// m_RoleNumber are hidden.
    /// </summary>
    public void OnDownRoleDragUI(int iDataIndex, int iObjIndex)
    {
        if (iDataIndex < m_RoleNumber)
        {
            c_ItemFrameData _c_ItemFrameData = m_RoleDragUIData[iObjIndex].GetComponent<c_ItemFrameData>();
            UIHeroFrame _UIHeroFrame = _c_ItemFrameData.GetComponent<UIHeroFrame>("HeroFrameObj");
            _UIHeroFrame.SetFashion(RoleCheckCallback);
            _UIHeroFrame.SetRelationHeroPic((byte)Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex], true, true);

            // Counts the equipped slots whose item colour is below Blue; a hero with all six below
            // Blue has nothing enchantable, so the frame is masked and unclickable.
            int _Number = 0;
            for (int i = 0; i < 6; i++)
            {
                ItemData _ItemData;
                WarriorBagData _WarriorBagData = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex]), i);
                Singleton<Data>.Inst.itemData.TryGetValue((ushort)_WarriorBagData.Id, out _ItemData);
                if (_ItemData.color < EItemColor.Blue) _Number++;
            }
            if (_Number == 6)
            {
                _UIHeroFrame.m_MaskObj.SetActive(true);
                _UIHeroFrame.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                _UIHeroFrame.m_MaskObj.SetActive(false);
                _UIHeroFrame.GetComponent<BoxCollider>().enabled = true;
            }
            m_RoleDragUIData[iObjIndex].SetActive(true);
        }
        else
        {
            m_RoleDragUIData[iObjIndex].SetActive(false);
        }
    }

    public void ReturnUI()
    {
        UIs.CloseUI<UIEnchanting>();
    }

    /// <summary>
    /// "Btn" and "Btn_+" open the hero picker by dropping the material panel below this panel and
    /// showing a reset hero list. Any other name, such as the picked hero frame passed from
    /// RoleCheckCallback, raises the material panel and hides the picker.
    /// </summary>
    public void OnClick_SelectRole(GameObject iObg)
    {
        if (iObg.name == "Btn" || iObg.name == "Btn_+")
        {
            m_DragUI.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth - 1;
            m_RoleScrollView.RsInit(m_RoleNumber);
            if (m_RoleDragUI.GetComponent<SpringPanel>("DragUI") != null)
            {
                m_RoleDragUI.GetComponent<SpringPanel>("DragUI").target = Vector3.zero;
                m_RoleDragUI.GetComponent<SpringPanel>("DragUI").enabled = true;
            }
            m_RoleDragUI.GetComponent<UIPanel>().alpha = 1;
        }
        else
        {
            m_DragUI.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
            m_RoleDragUI.GetComponent<UIPanel>().alpha = 0;
        }
    }

    /// <summary>
    /// Picking a hero clears the slot selection first, so UpdateShowRoleData can auto-select that
    /// hero's first enchantable slot.
    /// </summary>
    public void RoleCheckCallback(UIHeroFrame iUIHeroFrame)
    {
        if (m_EquipmentIndex != 0)
        {
            m_Equipment[m_EquipmentIndex - 1].GetComponent<UIItemFrame>("ItemFrameObj").SetSelect(false);
        }
        m_EquipmentIndex = 0;

        m_RoleID = iUIHeroFrame.m_HeroID;
        iUIHeroFrame.SetSelect(false);
        OnClick_SelectRole(iUIHeroFrame.gameObject);
        UpdateShowRoleData();

        UpdateShowData(0);
    }

    public void CheckCallback(UIItemFrame iUIItemFrame)
    {
        // An empty slot (ItemID 0) cannot be selected.
        if (iUIItemFrame.ItemID == 0) return;
        if (m_EquipmentIndex != 0)
        {
            m_Equipment[m_EquipmentIndex - 1].GetComponent<UIItemFrame>("ItemFrameObj").SetSelect(false);
        }
        iUIItemFrame.SetSelect(true);
        // The frame's m_Index becomes the slot index; the rest of the class reads m_EquipmentIndex
        // as 1-based.
        m_EquipmentIndex = iUIItemFrame.m_Index;
        UpdateShowData(0);
    }

    /// <summary>
    /// Handles a change of a material's selected count. The change is applied to m_ItemExp as a
    /// delta against the cached count. The method then either refreshes the preview or undoes an
    /// addition that goes past the level cap.
    /// </summary>
    public void ItemCheckCallback(UIItemFrame iUIItemFrame)
    {
        ItemData _ItemData;
        Singleton<Data>.Inst.itemData.TryGetValue(iUIItemFrame.ItemID, out _ItemData);
        int _iExpChange = 0;
        c_ItemFrameData _c_ItemFrameDataBuf = m_ItemFrameData[iUIItemFrame.m_Index]; // 預覽使用緩存
        c_ItemFrameData _c_ItemFrameData = iUIItemFrame.transform.parent.GetComponent<c_ItemFrameData>();

        _c_ItemFrameDataBuf.m_Exp = iUIItemFrame.m_Select_Nun * Function.GetFormulaResult(300, new int[] { (byte)_ItemData.color - 1 });
        // Per-unit experience comes from formula 300 on the colour value minus one.
        _iExpChange = Function.GetFormulaResult(300, new int[] { (byte)_ItemData.color - 1 });
        // Only the difference from the cached count is applied; for example, with 50 per unit and
        // a count going from 2 to 3, m_ItemExp rises by 50, and from 3 to 1 it falls by 100.
        m_ItemExp += _iExpChange * (iUIItemFrame.m_Select_Nun - _c_ItemFrameDataBuf.m_Number);
        _c_ItemFrameDataBuf.m_Number = iUIItemFrame.m_Select_Nun;
        _c_ItemFrameDataBuf.m_ItemID = iUIItemFrame.ItemID;

        if (m_ItemExp <= 0) m_ItemExp = 0;
        // Copies the cached values onto the visible frame's own data component, so both stay the
        // same.
        _c_ItemFrameData.m_ItemID = _c_ItemFrameDataBuf.m_ItemID;
        _c_ItemFrameData.m_Number = _c_ItemFrameDataBuf.m_Number;
        _c_ItemFrameData.m_Exp = _c_ItemFrameDataBuf.m_Exp;
        if (iUIItemFrame.m_Select_Nun != 0)
        {
            m_EnchantingData[iUIItemFrame.m_Index] = new c_EnchantingData();
            m_EnchantingData[iUIItemFrame.m_Index].m_ItemID = iUIItemFrame.ItemID;
            m_EnchantingData[iUIItemFrame.m_Index].m_Number = iUIItemFrame.m_Select_Nun;
        }
        else
        {
            m_EnchantingData[iUIItemFrame.m_Index] = null;
        }

        if (m_EquipmentIndex != 0)
        {
            WarriorBagData _WarriorBagData = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), m_EquipmentIndex - 1);
            Singleton<Data>.Inst.itemData.TryGetValue((ushort)_WarriorBagData.Id, out _ItemData);
            EnchantingData _EnchantingData = Singleton<Data>.Inst.m_EnchantingData[_ItemData.enchantValueID];

            // m_EnchantingLvAdd still holds the value from the previous preview. If that preview
            // already reached the cap and this click added an item, the addition is undone instead
            // of the view being refreshed.
            if (_WarriorBagData.EnchantLv + m_EnchantingLvAdd >= ItemColorMAX_LV(_ItemData.color) && iUIItemFrame.m_OnClickState == EOnClickState.Addition)
            {
                CutItemUsed(iUIItemFrame);
                // The centred message is shown only when the preview sits exactly at the cap.
                if (_WarriorBagData.EnchantLv + m_EnchantingLvAdd == ItemColorMAX_LV(_ItemData.color))
                {
                    UIs.AddCenterMessage(Text.Get(700173) , false);
                }
            }
            else
            {
                UpdateShowData(m_ItemExp);
            }
        }
        else
        {
            UpdateShowData(m_ItemExp);
        }
    }

    /// <summary>
    /// Switches the frame to subtraction and lowers its count one at a time, stopping at zero or
    /// once the current level plus m_EnchantingLvAdd falls below the cap.
    /// </summary>
    void CutItemUsed(UIItemFrame iUIItemFrame)
    {
        WarriorBagData _WarriorBagData = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_RoleID), m_EquipmentIndex - 1);
        ItemData _ItemData = Singleton<Data>.Inst.itemData[(ushort)_WarriorBagData.Id];
        EnchantingData _EnchantingData = Singleton<Data>.Inst.m_EnchantingData[_ItemData.enchantValueID];

        iUIItemFrame.m_OnClickState = EOnClickState.Subtraction;
        do
        {
            iUIItemFrame.SetSelectNum(iUIItemFrame.m_Select_Nun - 1);
            if (iUIItemFrame.m_Select_Nun == 0) break;
        } while (_WarriorBagData.EnchantLv + m_EnchantingLvAdd >= ItemColorMAX_LV(_ItemData.color));

        if (_WarriorBagData.EnchantLv + m_EnchantingLvAdd < ItemColorMAX_LV(_ItemData.color))
        {
            // When the loop ended below the cap, the count is raised by two, and a press and a
            // release are sent to the frame's select button while it is in the subtraction state
            // set above.
            iUIItemFrame.SetSelectNum(iUIItemFrame.m_Select_Nun + 2);
            iUIItemFrame.OnClick_Press(iUIItemFrame.m_Select_Button.gameObject, true);
            iUIItemFrame.OnClick_Press(iUIItemFrame.m_Select_Button.gameObject, false);
        }
    }

    /// <summary>
    /// Packet layout: a currency byte (the log names 1 as silver and 2 as gold), the hero ID as a
    /// byte, the 1-based slot index as a byte, a ushort material count, then each material's item
    /// ID and a ushort quantity.
    /// </summary>
    public void SendProtocol_6_70(int iCount, ushort iRoleID, int iIndex, List<c_EnchantingData> iEnchantingData)
    {
        D.Log("------------送6_70協定--------------");
        Packet _packet = new Packet();
        _packet.Add((byte)iCount);
        _packet.Add((byte)iRoleID);
        _packet.Add((byte)iIndex);
        _packet.Add((ushort)iEnchantingData.Count);
        for (int i = 0; i < iEnchantingData.Count; i++)
        {
            _packet.Add(iEnchantingData[i].m_ItemID);
            _packet.Add((ushort)iEnchantingData[i].m_Number);
        }
        D.Log("花費:" + ((iCount == 1) ? "銀兩(1)" : "金葉(2)") + " ; 俠客ID:" + m_RoleID + " ; 物品位置:" + iIndex);
        for (int i = 0; i < iEnchantingData.Count; i++)
        {
            D.Log("選取材料 ; 物品ID:" + iEnchantingData[i].m_ItemID + " ; 數量:" + iEnchantingData[i].m_Number);
        }
        ClientSocket.Send((byte)CommandID.POWER_MSG, (byte)PowerMessageID.ITEM_ENCHANTING, _packet);
    }

    public void OnClick_Enchanting()
    {
        // A hero and a slot must be chosen before anything is checked or sent.
        if (m_RoleID == 0 || m_EquipmentIndex == 0)
        {
            UIs.AddCenterMessage(Text.Get(700203), false);
            return;
        }
        ItemData _ItemData;
        WarriorBagData _WarriorBagData = Singleton<Warrior>.Inst.GetWarriorBag(m_RoleID, m_EquipmentIndex - 1);
        Singleton<Data>.Inst.itemData.TryGetValue((ushort)_WarriorBagData.Id, out _ItemData);
        EnchantingData _EnchantingData = Singleton<Data>.Inst.m_EnchantingData[_ItemData.enchantValueID];

        if (_WarriorBagData.EnchantLv >= ItemColorMAX_LV(_ItemData.color))
        {
            UIs.AddCenterMessage(Text.Get(700204), false);
            return;
        }
        
        // Only the non-null entries of m_EnchantingData are sent; sending with no materials is
        // refused.
        List<c_EnchantingData> _c_EnchantingData = new List<c_EnchantingData>();
        for (int i = 0; i < m_EnchantingData.Length; i++)
        {
            if (m_EnchantingData[i] != null) _c_EnchantingData.Add(m_EnchantingData[i]);
        }
        if (_c_EnchantingData.Count == 0)
        {
            UIs.AddCenterMessage(Text.Get(700205), false);
            return;
        }

        // Too little silver shows a message and opens the silver purchase screen instead of
        // sending.
        if (Singleton<Role>.Inst.roleData.money < Function.GetFormulaResult(298, new int[] { m_ItemExp }))
        {
            UIs.AddCenterMessage(Text.Get(700032), false);
            UIs.OpenUI<UIBuy_interface>(EUISell.BuySilver);
            return;
        }

        SendProtocol_6_70(1, m_RoleID, m_EquipmentIndex, _c_EnchantingData);
    }

    /// <summary>
    /// Enchants by paying gold and sending an empty material list, after the same hero, slot and
    /// cap checks as OnClick_Enchanting.
    /// </summary>
    public void OnClick_OneEnchanting()
    {
        if (m_RoleID == 0 || m_EquipmentIndex == 0)
        {
            UIs.AddCenterMessage(Text.Get(700203), false);
            return;
        }
        ItemData _ItemData;
        WarriorBagData _WarriorBagData = Singleton<Warrior>.Inst.GetWarriorBag(m_RoleID, m_EquipmentIndex - 1);
        Singleton<Data>.Inst.itemData.TryGetValue((ushort)_WarriorBagData.Id, out _ItemData);
        EnchantingData _EnchantingData = Singleton<Data>.Inst.m_EnchantingData[_ItemData.enchantValueID];

        if (_WarriorBagData.EnchantLv >= ItemColorMAX_LV(_ItemData.color))
        {
            UIs.AddCenterMessage(Text.Get(700204), false);
            return;
        }

        Role _Role = Singleton<Role>.Inst;
        // CheckPrice decides whether the gold cost shown in m_LabelAurea can be paid; when it
        // returns false, nothing is sent.
        if (!_Role.CheckPrice(ECurrency.Gold, (uint)Function.GetFormulaResult(299, new int[] { (_WarriorBagData.EnchantLv == ItemColorMAX_LV(_ItemData.color) ? 0 : _EnchantingData.Groups[_WarriorBagData.EnchantLv].Exp) / 180 })))
        {
            return;
        }

        List<c_EnchantingData> _c_EnchantingData = new List<c_EnchantingData>();
        SendProtocol_6_70(2, m_RoleID, m_EquipmentIndex, _c_EnchantingData);
    }

    /// <summary>
    /// Creates the "Effects" child under the name label on first use, with effect 5152, and
    /// afterwards only reactivates it. It also plays an effect on the selected slot, which needs
    /// m_EquipmentIndex to be non-zero.
    /// </summary>
    public void RoleParticleShow()
    {
        Transform EffectsObj = m_LabelName.FindChild("Effects");
        if (EffectsObj == null)
        {
            var _Obj = new GameObject();
            _Obj.transform.parent = m_LabelName.transform;
            _Obj.transform.localPosition = Vector3.zero;
            _Obj.transform.eulerAngles = new Vector3(0, 0, 0f);
            _Obj.transform.localScale = Vector3.one;
            _Obj.name = "Effects";
            Effect.Play(5152, _Obj.transform, new Vector3(381f, -185f, 0f));
        }
        else
        {
            EffectsObj.SetActive(true);
        }
        Effect.Play(5014, false, 5, m_Equipment[m_EquipmentIndex - 1]);
        Audio.PlaySound(30006);
    }

    public void OnClick_QuestionMark()
    {
        UIs.OpenUI<UITutorial>((byte)62);
    }

    /// <summary>
    /// Maps Blue, Purple, Gold and GoldOne to entries 0 to 3 of Consts.ITENCOLOR_MAX_LV; any other
    /// colour gets the last entry.
    /// </summary>
    public int ItemColorMAX_LV(EItemColor iEItemColor)
    {
        switch (iEItemColor)
        {
            case EItemColor.Blue:
                return Consts.ITENCOLOR_MAX_LV[0];
            case EItemColor.Purple:
                return Consts.ITENCOLOR_MAX_LV[1];
            case EItemColor.Gold:
                return Consts.ITENCOLOR_MAX_LV[2];
            case EItemColor.GoldOne:
                return Consts.ITENCOLOR_MAX_LV[3];
            default:
                return Consts.ITENCOLOR_MAX_LV[Consts.ITENCOLOR_MAX_LV.Length - 1];
        }
    }
}
