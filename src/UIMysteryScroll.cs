/*
 * Drives a talent-scroll screen with six skill series of four levels each, three equip slots and a
 * collection-bonus page. OnLoadComplete builds each series' four-level skill chain once and clones
 * one collection row per goal. Each open, and each page switch, calls ResetAllPageData, which
 * redraws every widget from the Role singleton's level, point and active-slot arrays and reselects
 * the current series. Clicks either preview a series, step through its levels, or, after an equip
 * slot is picked, send the new slot layout (protocol 8/8). Other clicks send upgrade (8/7) or
 * reset requests; the redraw after a server reply is done by callers of ResetAllPageData.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class UIMysteryScroll : UIController
{
    
    /// <summary>
    /// Which page is showing; OnClickBackButton only reacts to Talent_Attack (closes the UI) and
    /// HeroBox (returns to talents).
    /// </summary>
    public enum EActivePage
    {
        Talent_Attack = 0,
        Talent_Defense,
        Talent_Support,
        HeroBox,
    }

    EActivePage m_ActivePage;
    public Transform m_Page_Talent;
    public Transform m_Page_HeroBox;
    public Transform m_Page_Reset;
    public Transform m_Button_Upgrade;
    /// <summary>
    /// One-based equip slot currently picked for assignment (1 to 3); 0 means no slot is picked,
    /// and OnClickChooseSkill then only previews.
    /// </summary>
    byte m_LastSelectActiveIndex;
    /// <summary>
    /// One-based series index (1 to 6); 0 only before the first ResetAllPageData, which treats it
    /// as series 1.
    /// </summary>
    byte m_NowSelectSkillIndex;//當前階段能力欄
    /// <summary>
    /// Kept within 1 to 4 by the arrow buttons, which SetArrow hides at either end.
    /// </summary>
    byte m_NowSelectSkillLevel;//預看技能資料階數
    public Transform m_Button_ArrowLeft;
    public Transform m_Button_ArrowRight;

    public UISprite m_Sprite_SkillSelect;
    public UILabel m_Label_Collect;
    public UILabel m_Label_TalentPointRemain;
    public UILabel m_Label_SkillName;
    public UILabel m_Label_SkillDescription_1;
    public UILabel m_Label_SkillDescription_2;
    public UILabel m_Label_ResetDescription;
    public UILabel m_Label_ResetCost;

    public GameObject m_CollectBaseObject;
    public UIScrollView m_CollectScrollView;
    public Transform[] m_Button_ActiveSkill = new Transform[3];
    public Transform[] m_Select_ActiveSkill = new Transform[3];
    public Transform[] m_Lock_ActiveSkill = new Transform[3];
    public UISprite[] m_Plus_ActiveSkill = new UISprite[3];
    public UISprite[] m_Sprite_ActiveSkill = new UISprite[3];

    public Transform[] m_Button_ChooseSkill = new Transform[6];
    public Transform[] m_Select_ChooseSkill = new Transform[6];
    public Transform[] m_Plus_ChooseSkill = new Transform[6];
    public Transform[] m_Equip_ChooseSkill = new Transform[6];
    public UISprite[] m_Sprite_ChooseSkill = new UISprite[6];
    public UILabel[] m_Label_ChooseSkillMask = new UILabel[6];
    /// <summary>
    /// One entry per series (six after OnLoadComplete), each holding four SkillData ordered from
    /// first level (index 0) to final level (index 3).
    /// </summary>
    public List<SkillData[]> m_SkillData_AllSeries = new List<SkillData[]>();
    public UITexture m_Texture_InfoBase;

    /// <summary>
    /// Parallel to m_Label_CollectList and to Consts.MysteryScroll_CollectGoal: row i of each list
    /// belongs to goal i.
    /// </summary>
    private List<UISprite> m_Sprite_CollectList = new List<UISprite>();
    private List<UILabel> m_Label_CollectList = new List<UILabel>();
    public UITexture[] m_Texture_TypeIcon = new UITexture[3];

    /// <summary>
    /// Loaded into m_Texture_TypeIcon in the same order, index for index.
    /// </summary>
    private string[] TextureName_TypeIcon = { "dense_b", "dense_c", "dense_a" };
    private string TextureName_InfoBase = "dense_d";

    override protected void OnLoadComplete()
    {
        // Skill chains are resolved once per load, so SkillData lookups later are plain array
        // indexing.
        for (int iSeriesIndex = 0; iSeriesIndex < 6; iSeriesIndex++)
        {
            m_SkillData_AllSeries.Add(GetAllSkillDataBySeriesIndex((byte)iSeriesIndex));
        }
        for (int i = 0; i < Consts.MysteryScroll_CollectGoal.Length; i++)
        {
            GameObject CollectObj = Instantiate(m_CollectBaseObject) as GameObject;
            CollectObj.transform.parent = m_CollectBaseObject.transform.parent;
            CollectObj.transform.localScale = Vector3.one;
            // Each clone sits 60 units below the previous, starting at the template's own height;
            // the template itself is then hidden.
            CollectObj.transform.localPosition = new Vector3(0, m_CollectBaseObject.transform.localPosition.y - 60 * i, 0);
            MMysteryScrollCollect mec = CollectObj.GetComponent<MMysteryScrollCollect>();
            mec.m_Label_Effect.text = Text.Get(Consts.MysteryScroll_CollectEffect[i]);
            m_Sprite_CollectList.Add(mec.m_Sprite_Collect);
            m_Label_CollectList.Add(mec.m_Label_Collect);
        }
        m_CollectBaseObject.SetActive(false);
        // Scrolling is only turned on when the rows exceed five, which is how many the view shows
        // without it.
        m_CollectScrollView.enabled = (Consts.MysteryScroll_CollectGoal.Length > 5);

        base.OnLoadComplete();
    }
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        // Load Texture
        for (int i = 0; i < 3; i++)
        {
            // Textures are loaded only while empty, so reopening the UI reuses what is already
            // assigned.
            if (m_Texture_TypeIcon[i].mainTexture == null)
            {
                TextureManager.Load(TextureName_TypeIcon[i], m_Texture_TypeIcon[i]);
            }
        }
        if (m_Texture_InfoBase.mainTexture == null)
        {
            TextureManager.Load(TextureName_InfoBase, m_Texture_InfoBase);
        }
        OpenTalentPage();
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 13, 0);
    }
    public override bool CanOpenUI(object[] paramList)
    {
        if (Singleton<Role>.Inst.roleData.level < 1)
        {
            UIs.AddCenterMessage(string.Format(Text.Get(2073), 1), false);
        }
        // Opening is refused below role level 1; the message shown uses the same threshold.
        return Singleton<Role>.Inst.roleData.level >= 1;
    }
    void OpenTalentPage()
    {
        m_ActivePage = EActivePage.Talent_Attack;
        m_Page_Talent.gameObject.SetActive(true);
        m_Page_HeroBox.gameObject.SetActive(false);
        ResetAllPageData();
    }
    void SetTelentData()
    {
        // m_MysteryScrollPoint[1] is the spendable point count here; it also gates the plus
        // markers and IsAllowToUpgrade.
        m_Label_TalentPointRemain.text = string.Format(Text.Get(20948), Singleton<Role>.Inst.m_MysteryScrollPoint[1]);

        for (int SeriesIndex = 0; SeriesIndex < 6; SeriesIndex++)
        {
            byte NowSkillLevel = Singleton<Role>.Inst.m_MysteryScrollLevel[SeriesIndex];
            // Level 0 means the series is not learned; otherwise level N maps to array index N-1.
            SkillData skillData_Now = NowSkillLevel == 0 ? null : m_SkillData_AllSeries[SeriesIndex][NowSkillLevel - 1];
            if (skillData_Now == null)
            {
                // An unlearned series still shows its first-level icon, tinted dark gray.
                m_Sprite_ChooseSkill[SeriesIndex].spriteName = m_SkillData_AllSeries[SeriesIndex][0].icon.ToString();
                m_Sprite_ChooseSkill[SeriesIndex].color = Consts.MysteryScroll_DarkGray;
            }
            else
            {
                m_Sprite_ChooseSkill[SeriesIndex].spriteName = m_SkillData_AllSeries[SeriesIndex][NowSkillLevel - 1].icon.ToString();
                m_Sprite_ChooseSkill[SeriesIndex].color = Color.white;
            }
            m_Label_ChooseSkillMask[SeriesIndex].gameObject.SetActive(false);
            Extension.SetActive(m_Equip_ChooseSkill[SeriesIndex], false);
            m_Plus_ChooseSkill[SeriesIndex].gameObject.SetActive(false);

            // Level 4 is the final entry, so only below it is there a next entry at index
            // NowSkillLevel to check.
            if (NowSkillLevel < 4)//未通關
            {
                SkillData skillData_Next = m_SkillData_AllSeries[SeriesIndex][NowSkillLevel];
                // Same three conditions as IsAllowToUpgrade: not maxed, a point left, role level
                // reaching the next level's learnLv.
                if (Singleton<Role>.Inst.roleData.level >= skillData_Next.learnLv && Singleton<Role>.Inst.m_MysteryScrollPoint[1] > 0)
                {
                    m_Plus_ChooseSkill[SeriesIndex].gameObject.SetActive(true);
                }
            }
        }
    }
    void SetActiveSkill()
    {
        for (int i = 0; i < 3; i++)
        {
            // m_MysteryScrollActive holds one-based series numbers, 0 for an empty slot; the
            // helper returns null for empty or unlearned series.
            SkillData NowSkillData = GetCurrentSkillDataBySeriesIndex(Singleton<Role>.Inst.m_MysteryScrollActive[i]);
            m_Sprite_ActiveSkill[i].spriteName = NowSkillData == null ? string.Empty : NowSkillData.icon.ToString();
            m_Sprite_ActiveSkill[i].SetActive(NowSkillData != null);

            // Slot i needs role level i*10: slot 0 is never locked, slot 1 needs 10, slot 2 needs
            // 20.
            m_Lock_ActiveSkill[i].SetActive(Singleton<Role>.Inst.roleData.level < i * 10);
            // The plus frame shows only on an empty slot that is unlocked.
            m_Plus_ActiveSkill[i].transform.parent.SetActive(NowSkillData == null && !(Singleton<Role>.Inst.roleData.level < i * 10));

            m_Plus_ActiveSkill[i].spriteName = Consts.MysteryScroll_GrayPlus;
            // The plus turns green on every slot as soon as any series has been learned, since
            // only then is there something to equip.
            foreach (byte SkillLevel in Singleton<Role>.Inst.m_MysteryScrollLevel)
            {
                if (SkillLevel > 0)
                {
                    m_Plus_ActiveSkill[i].spriteName = Consts.MysteryScroll_GreenPlus;
                    break;
                }
            }
        }
    }
    void SetArrow()
    {
        m_Button_ArrowLeft.gameObject.SetActive(m_NowSelectSkillLevel > 1);
        m_Button_ArrowRight.gameObject.SetActive(m_NowSelectSkillLevel < 4);
    }
    public void OnClickArrow(GameObject iObj)
    {
        switch (iObj.name)
        {
            case "Arrow_Left":
                // Byte arithmetic: stepping below 0 wraps to 255, which the range check below
                // still rejects.
                m_NowSelectSkillLevel--;
                break;
            case "Arrow_Right":
                m_NowSelectSkillLevel++;
                break;
        }

        // Out-of-range levels return before indexing the four-entry array.
        if (m_NowSelectSkillLevel < 1 || m_NowSelectSkillLevel > 4)
        {
            return;
        }
        // Previews another level of the selected series without changing what the role owns.
        SkillData SelectSkillData = m_SkillData_AllSeries[m_NowSelectSkillIndex - 1][m_NowSelectSkillLevel - 1];
        SetSkillDescription(SelectSkillData);
    }
    void SetSkillDescription(SkillData iSkillData)
    {
        if (iSkillData == null)
        {
            m_Sprite_SkillSelect.spriteName = string.Empty;
            m_Label_SkillName.text = string.Empty;
            m_Label_SkillDescription_1.text = string.Empty;
            m_Label_SkillDescription_2.text = string.Empty;
        }
        else
        {
            m_Sprite_SkillSelect.spriteName = iSkillData.icon.ToString();
            m_Label_SkillName.text = Text.Get(iSkillData.name);
            m_Label_SkillDescription_1.text = Text.Get(iSkillData.description);
            // The second line states the learn level only when the role is still below it, drawn
            // in red.
            if (Singleton<Role>.Inst.roleData.level < iSkillData.learnLv)
            {
                m_Label_SkillDescription_2.text = string.Format(Text.Get(21047), iSkillData.learnLv);
                m_Label_SkillDescription_2.color = Singleton<Role>.Inst.roleData.level >= iSkillData.learnLv ? Color.white : Consts.MysteryScroll_Red;
            }
            else
            {
                m_Label_SkillDescription_2.text = string.Empty;
            }
        }

        // Upgrade and arrows are refreshed after every description change, so both follow the
        // selected series and previewed level.
        m_Button_Upgrade.gameObject.SetActive(IsAllowToUpgrade());
        SetArrow();
    }
    bool IsAllowToUpgrade()
    {
        // Judged on the series' owned level, not the previewed level; e.g. owned level 2 checks
        // entry 2, the third level's learnLv.
        int NowSkill_Lvl = (int)Singleton<Role>.Inst.m_MysteryScrollLevel[m_NowSelectSkillIndex - 1];
        if (NowSkill_Lvl < 4 && Singleton<Role>.Inst.m_MysteryScrollPoint[1] > 0 && Singleton<Role>.Inst.roleData.level >= m_SkillData_AllSeries[m_NowSelectSkillIndex - 1][NowSkill_Lvl].learnLv)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public void OnClickActiveSkill(GameObject iObj)
    {
        for (int i = 0; i < 3; i++)
        {
            if (iObj == m_Button_ActiveSkill[i].gameObject)
            {
                // The lock marker set by SetActiveSkill is the source of truth for whether the
                // slot is usable.
                if (m_Lock_ActiveSkill[i].gameObject.activeSelf)//未解鎖
                {
                    UIs.AddCenterMessage(String.Format(Text.Get(2073), i * 10), false);
                    return;
                }
                // Clicking the already-picked slot again cancels the pick; any other unlocked slot
                // becomes the pick.
                if (m_LastSelectActiveIndex == (i + 1))
                {
                    CancalSelect();
                }
                else
                {
                    ConfirmSelect(i);
                }
            }
        }
    }
    public void OnClickChooseSkill(GameObject iObj)
    {
        // With a slot picked, the click edits the slot layout and then still falls through to
        // preview the clicked series.
        if (m_LastSelectActiveIndex != 0)//已選擇動作格
        {
            for (int i = 0; i < 6; i++)
            {
                if (iObj == m_Button_ChooseSkill[i].gameObject)
                {
                    // Unlearned series cannot be equipped.
                    if (Singleton<Role>.Inst.m_MysteryScrollLevel[i] == 0)
                    {
                        UIs.AddCenterMessage(Text.Get(2069), false);
                        return;
                    }
                    // Clicking the series already in the picked slot cancels the pick without
                    // sending anything.
                    if (Singleton<Role>.Inst.m_MysteryScrollActive[m_LastSelectActiveIndex - 1] == (i + 1))
                    {
                        CancalSelect();
                    }
                    else if (Singleton<Role>.Inst.m_MysteryScrollActive.Contains((byte)(i + 1)))
                    {
                        // Swap case: e.g. slots {2,0,5} with slot 3 picked and series 2 clicked
                        // gives OldIndex 0, and the two entries trade places to {5,0,2}.
                        byte OldIndex = (byte)Array.IndexOf(Singleton<Role>.Inst.m_MysteryScrollActive, (byte)(i + 1));
                        // The role's own array is written before sending, so the local layout
                        // already shows the change.
                        byte[] active = Singleton<Role>.Inst.m_MysteryScrollActive;
                        byte temp = active[OldIndex]; active[OldIndex] = active[m_LastSelectActiveIndex - 1]; active[m_LastSelectActiveIndex - 1] = temp;
                        SendProtocol_8_8(active);
                    }
                    else
                    {
                        byte[] active = Singleton<Role>.Inst.m_MysteryScrollActive;
                        active[m_LastSelectActiveIndex - 1] = (byte)(i + 1);
                        SendProtocol_8_8(active);
                    }
                }
            }
        }
        for (int i = 0; i < 6; i++)
        {
            if (iObj == m_Button_ChooseSkill[i].gameObject)
            {
                m_NowSelectSkillIndex = (byte)(i + 1);
                // Preview starts at the owned level, or at level 1 for an unlearned series.
                m_NowSelectSkillLevel = Singleton<Role>.Inst.m_MysteryScrollLevel[i] == 0 ? (byte)1 : Singleton<Role>.Inst.m_MysteryScrollLevel[i];
                SkillData SelectSkillData = m_SkillData_AllSeries[i][m_NowSelectSkillLevel - 1];
                SetSkillDescription(SelectSkillData);
            }
        }
        // Highlights the clicked series; this also clears the equip-slot highlight even while
        // m_LastSelectActiveIndex stays set.
        SetAllSelect(iObj);
    }
    void ConfirmSelect(int iIndex)
    {
        SetAllSelect(m_Button_ActiveSkill[iIndex].gameObject);
        // Stored one-based so that 0 can mean nothing picked.
        m_LastSelectActiveIndex = (byte)(iIndex + 1);
        SetEquipEffect(true);
    }
    public void CancalSelect()
    {
        // Does nothing when no slot is picked, so ResetAllPageData can call it unconditionally.
        if (m_LastSelectActiveIndex > 0)
        {
            SetAllSelect(null);
            m_LastSelectActiveIndex = 0;
            SetEquipEffect(false);
        }
    }
    void SetEquipEffect(bool iBool)
    {
        for (int i = 0; i < 6; i++)
        {
            if (iBool)
            {
                // While a slot is picked, equip markers appear only on learned series, the ones
                // OnClickChooseSkill accepts.
                m_Equip_ChooseSkill[i].SetActive(Singleton<Role>.Inst.m_MysteryScrollLevel[i] > 0);
            }
            else
            {
                m_Equip_ChooseSkill[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Passing null, or an object matching no button, clears every highlight.
    /// </summary>
    void SetAllSelect(GameObject iObj)
    {
        for (int i = 0; i < 3; i++)
        {
            m_Select_ActiveSkill[i].SetActive(iObj == m_Button_ActiveSkill[i].gameObject);
        }
        for (int i = 0; i < 6; i++)
        {
            m_Select_ChooseSkill[i].SetActive(iObj == m_Button_ChooseSkill[i].gameObject);
        }
    }

    public void OnClickUpgradeButton()
    {
        // Sends the one-based series index; the state is not changed locally.
        SendProtocol_8_7(m_NowSelectSkillIndex);
    }
    void OnClickCheckBoxButton(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (iResult == UICheckBox.ECheckResult.YES)
        {
            // iParam must hold a boxed byte series index, or the cast throws.
            byte UpgradeSeriesIndex = (byte)iParam;
            SendProtocol_8_7(UpgradeSeriesIndex);
        }
    }

    public void OnClickHeroBoxButton()
    {
        m_ActivePage = EActivePage.HeroBox;
        m_Page_Talent.gameObject.SetActive(false);
        m_Page_HeroBox.gameObject.SetActive(true);
        ResetAllPageData();
    }
    void SetHeroBoxData()
    {
        int count = Singleton<Warrior>.Inst.warriors.Count;
        // Starts at -1 and gains one per goal met, so with ascending goals it ends on the highest
        // tier reached; e.g. goals 10, 20, 30 and 25 heroes give 1.
        int NowCollectNum = -1;
        for (int i = 0; i < Consts.MysteryScroll_CollectGoal.Length; i++)
        {
            m_Sprite_CollectList[i].gameObject.SetActive(count >= Consts.MysteryScroll_CollectGoal[i]);
            m_Label_CollectList[i].gameObject.SetActive(count >= Consts.MysteryScroll_CollectGoal[i]);
            m_Sprite_CollectList[i].color = new Color32(54, 190, 192, 255);
            m_Label_CollectList[i].text = Text.Get(20949);
            NowCollectNum += count >= Consts.MysteryScroll_CollectGoal[i] ? 1 : 0;
        }
        if (NowCollectNum >= 0)
        {
            // The reached tier is recolored red and relabeled; all other rows keep the default
            // color set in the loop.
            m_Sprite_CollectList[NowCollectNum].color = new Color32(255, 40, 39, 255);
            m_Label_CollectList[NowCollectNum].text = Text.Get(20950);
            m_Label_Collect.text = string.Format(Text.Get(21054), Consts.MysteryScroll_CollectGoal[NowCollectNum], Consts.MysteryScroll_CollectEffectSecond[NowCollectNum]);
            m_Label_Collect.color = new Color32(108, 255, 0, 255);
        }
        else
        {
            // When no goal is met, the first goal is shown in gray as the next target.
            m_Label_Collect.text = string.Format(Text.Get(21054), Consts.MysteryScroll_CollectGoal[0], Consts.MysteryScroll_CollectEffectSecond[0]);
            m_Label_Collect.color = Color.gray;
        }
    }
    public void OnClickResetButton()
    {
        // A zero count in m_MysteryScrollPoint[0] means there is nothing to reset, so the
        // confirmation panel never opens.
        if (Singleton<Role>.Inst.m_MysteryScrollPoint[0] == 0)
        {
            UIs.AddCenterMessage(Text.Get(21045), false);
            return;
        }
        m_Page_Reset.SetActive(true);

        // From role level 45 the reset costs cash at 100 per point, e.g. 7 points cost 700; below
        // that the panel shows a different text and no cost.
        if (Singleton<Role>.Inst.roleData.level >= 45)
        {
            m_Label_ResetDescription.text = string.Format(Text.Get(20951), Singleton<Role>.Inst.m_MysteryScrollPoint[0]);
            m_Label_ResetCost.text = string.Format(Text.Get(20952), Singleton<Role>.Inst.m_MysteryScrollPoint[0] * 100);
            m_Label_ResetCost.SetActive(true);
        }
        else
        {
            m_Label_ResetDescription.text = Text.Get(9065);
            m_Label_ResetCost.SetActive(false);
        }
    }
    public void OnClickConfirmButton()
    {
        if (Singleton<Role>.Inst.roleData.level >= 45)
        {
            // Must match the cost shown in OnClickResetButton.
            uint cost = Singleton<Role>.Inst.m_MysteryScrollPoint[0] * 100u;
            if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, cost, true, null))
            {
                // A failed price check returns early, leaving the confirmation panel open.
                return;
            }
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.ResetMysteryScroll, 1, cost);
        }
        else
        {
            // Below level 45 the reset is requested directly with no payload.
            ClientSocket.Send((byte)8, (byte)6);
        }

        m_Page_Reset.SetActive(false);
    }
    public void OnClickCancelButton()
    {
        m_Page_Reset.SetActive(false);
    }
    public void ResetAllPageData()
    {
        // The pick is cleared first so that the closing OnClickChooseSkill call only previews and
        // cannot send a slot change.
        CancalSelect();
        SetTelentData();
        SetActiveSkill();
        SetHeroBoxData();
        // Reselects the last viewed series, or series 1 on first open, which also fills the
        // description and the upgrade button.
        OnClickChooseSkill(m_Button_ChooseSkill[m_NowSelectSkillIndex == 0 ? 0 : m_NowSelectSkillIndex - 1].gameObject);
    }

    public void OnClickBackButton()
    {
        switch (m_ActivePage)
        {
            case EActivePage.Talent_Attack:
                UIs.CloseUI<UIMysteryScroll>();
                break;
            case EActivePage.HeroBox:
                OpenTalentPage();
                break;

        }
    }
    #region Common Data Tool

    /// <summary>
    /// Walks the upgrade chain backward from the series' final skill: slot 3 gets the final skill,
    /// and each earlier slot gets the PreSkillID of the one after it.
    /// </summary>
    SkillData[] GetAllSkillDataBySeriesIndex(byte iSeriesIndex)
    {
        SkillData[] AllSkillData = new SkillData[4];
        ushort NextSkillIndex = Consts.MysteryScroll_Series_Final[iSeriesIndex];
        for (int i = AllSkillData.Length - 1; i >= 0; i--)
        {
            AllSkillData[i] = GetSkillDataBySkillID(NextSkillIndex);
            // When PreSkillID is 0 the ID is kept, so any earlier slots repeat the same skill.
            if (AllSkillData[i].UpgradeCond.PreSkillID != 0)
            {
                NextSkillIndex = AllSkillData[i].UpgradeCond.PreSkillID;
            }
        }
        return AllSkillData;
    }
    /// <summary>
    /// Takes a one-based series number as stored in m_MysteryScrollActive; returns null for 0 or
    /// for a series at level 0.
    /// </summary>
    SkillData GetCurrentSkillDataBySeriesIndex(byte iSeriesIndex)
    {
        byte SkillLevel = iSeriesIndex == 0 ? (byte)0 : Singleton<Role>.Inst.m_MysteryScrollLevel[iSeriesIndex - 1];
        SkillData mSkillData = null;
        if (iSeriesIndex > 0 && SkillLevel > 0)
        {
            mSkillData = m_SkillData_AllSeries[iSeriesIndex - 1][SkillLevel - 1];
        }
        return mSkillData;
    }

    /// <summary>
    /// Unlike GetCurrentSkillDataBySeriesIndex, returns a fresh empty SkillData rather than null
    /// when either argument is 0.
    /// </summary>
    SkillData GetSelectSkillData(byte iSeriesIndex, byte iSkillLevel)
    {
        SkillData mSkillData = new SkillData();
        if (iSeriesIndex > 0 && iSkillLevel > 0)
        {
            mSkillData = m_SkillData_AllSeries[iSeriesIndex - 1][iSkillLevel - 1];
        }
        return mSkillData;
    }
    /// <summary>
    /// Returns a zero-based series index; if several series contain the skill the last one wins,
    /// and 0 is also returned when none does.
    /// </summary>
    public byte GetSeriesIndexBySkillData(SkillData iSkillData)
    {
        byte SeriesIndex = 0;
        for (int SeriesIndex_cake = 0; SeriesIndex_cake < m_SkillData_AllSeries.Count; SeriesIndex_cake++)
        {
            if (m_SkillData_AllSeries[SeriesIndex_cake].Contains(iSkillData))
            {
                SeriesIndex = (byte)SeriesIndex_cake;
            }
        }
        return SeriesIndex;
    }

    public SkillData GetSkillDataBySkillID(ushort iSkillID)
    {
        // ID 0 is the chain's no-skill marker and short-circuits to null.
        if (iSkillID == 0)
        {
            return null;
        }
        SkillData skillData;
        // A missing ID leaves skillData at its default, so the result is null.
        Singleton<Data>.Inst.m_SkillData.TryGetValue(iSkillID, out skillData);
        return skillData;
    }
    /// <summary>
    /// Payload is the one-based series index to raise by one level.
    /// </summary>
    private void SendProtocol_8_7(byte iUpgradeSeriesIndex)
    {
        Packet SendPacket = new Packet();
        SendPacket.Add(iUpgradeSeriesIndex);
        ClientSocket.Send(8, 7, SendPacket);
    }
    /// <summary>
    /// Always sends exactly three bytes, one per equip slot, each a one-based series number or 0.
    /// </summary>
    private void SendProtocol_8_8(byte[] iNewActiveSkill)
    {
        Packet SendPacket = new Packet();
        for (int i = 0; i < 3; i++)
        {
            SendPacket.Add(iNewActiveSkill[i]);
        }
        ClientSocket.Send(8, 8, SendPacket);
    }
    #endregion
}
