/*
 * Shows obtained heroes one at a time, taking records from the queue it shares with GetHero.
 * Opening the window or pressing close calls DoCheck, which dequeues the next record, loads the
 * hero's 3D model, fills the intact or scrap panel and starts JudgmentTime. Once the queue is
 * empty, DoCheck restores the gashapon effect object and closes the window. JudgmentTime hides the
 * close button while the relation list is rebuilt and animated. The scroll view calls OnDownDragUI
 * to fill each pooled relation frame from m_IsHeroRelation.
 */
#define DEBUG_LEVEL_LOG
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class UIGetHero : UIController
{
    /// <summary>
    /// Each value below Max names a window whose effect object this window toggles;
    /// CloseOtherUIModule handles only UIGashapon.
    /// </summary>
    public enum CloseUIType : byte
    {
        UIGashapon,
        Max
    }

    private const ushort OBTIAN_OPENSOUND = 3043;

    [SerializeField]
    private UIPanel m_UIGetHeroPanel;

    [SerializeField]
    private UILabel m_Title;

    [SerializeField]
    private UILabel m_Prompt;

    [SerializeField]
    private GameObject m_IntactPanel;

    [SerializeField]
    private GameObject m_ScrapPanel;

    [SerializeField]
    private UILabel m_IntactText;

    [SerializeField]
    private UILabel m_ScrapText;

    [SerializeField]
    private GameObject m_ScrapReward;

    [SerializeField]
    private UILabel m_ScrapRewardText;

    [SerializeField]
    private GameObject m_ObtianHeroInviteObj;

    [SerializeField]
    private MNewRoleManager m_ObtianHeroModel;

    [SerializeField]
    private GameObject m_CloseUI;

    [SerializeField]
    private UILabel m_OnLabel;

    [SerializeField]
    private UILabel m_NullLabel;

    [SerializeField]
    private Transform m_DragUI;

    [SerializeField]
    private UIScrollViewEx m_ScrollView;

    /// <summary>
    /// Animator settings built once in OnLoadComplete and passed to every model load.
    /// </summary>
    private c_AnimatorData m_AnimatorData;

    /// <summary>
    /// Voice clip started by the last hero click; zero means there is no clip to stop.
    /// </summary>
    private ushort m_LastAudioID;

    public GetHeros m_Hero;

    public HeroData m_HeroData;

    /// <summary>
    /// Item frame taken from UIFrame and placed where m_ScrapReward sits, used to show the scrap
    /// reward item.
    /// </summary>
    private GameObject m_ItemFrame;

    private byte m_SortOrder;

    /// <summary>
    /// One flag per CloseUIType holding the active state the gashapon effect object is set to next;
    /// it starts false, so the first toggle hides it.
    /// </summary>
    private bool[] m_CloseUIs = new bool[1];

    /// <summary>
    /// Visible rows in the relation list; the scroll view gets two extra pooled frames, 3 + 2 = 5.
    /// </summary>
    private int m_ShowNumber = 3;

    private int m_Depth;

    /// <summary>
    /// Relation count for the current hero; it is zero at load and set in JudgmentTime.
    /// </summary>
    private int m_DataNumber;

    [SerializeField]
    private List<MHeroRelationFrame> m_DragUIData = new List<MHeroRelationFrame>();

    /// <summary>
    /// Same queue object as GetHero's, so the records AddHero enqueues are the ones DoCheck
    /// dequeues.
    /// </summary>
    public Queue<GetHeros> m_Heros = Singleton<GetHero>.Inst.m_Heros;

    /// <summary>
    /// Relations listed for the current hero; UIControl replaces it for each record.
    /// </summary>
    public List<HeroRelationID> m_IsHeroRelation = new List<HeroRelationID>();

    protected override void OnLoadComplete()
    {
        // Saved so OnOpenUI can restore this depth after raising the panel above a login window.
        this.m_Depth = this.m_UIGetHeroPanel.depth;
        GameObject itemFrameObj = UIs.GetUI<UIFrame>().GetItemFrameObj(true, false, false, false, false, false, false, false);
        itemFrameObj.transform.parent = this.m_ScrapReward.transform.parent;
        itemFrameObj.transform.localPosition = this.m_ScrapReward.transform.localPosition;
        itemFrameObj.transform.localScale = new Vector3(1f, 1f, 1f);
        this.m_ItemFrame = itemFrameObj;
        this.m_ItemFrame.SetActive(true);
        this.m_ScrapReward.SetActive(false);
        this.m_ObtianHeroModel.m_RoleSize = 0.95f;
        this.m_ObtianHeroModel.m_RolePos = new Vector3(50f, -140f, -500f);
        this.m_ObtianHeroModel.m_RoleRot = new Vector3(0f, 170f, 0f);
        this.m_AnimatorData = new c_AnimatorData();
        this.m_AnimatorData.m_IdleType = 2f;
        this.m_AnimatorData.m_Click = Consts.MecanimT_Attack;
        // Each effect under the invite object gets the panel's sorting order, truncated to a byte.
        this.m_SortOrder = (byte)this.m_UIGetHeroPanel.sortingOrder;
        this.m_ObtianHeroInviteObj.FindChild("PARTICLE_05102/Particle System01").GetComponent<ParticleFix>().FixSortOrder(this.m_SortOrder);
        this.m_ObtianHeroInviteObj.FindChild("PARTICLE_05102/Particle System02").GetComponent<ParticleFix>().FixSortOrder(this.m_SortOrder);
        this.m_ObtianHeroInviteObj.FindChild("PARTICLE_05142/Light01").GetComponent<ParticleFix>().FixSortOrder(this.m_SortOrder);
        this.m_ObtianHeroInviteObj.FindChild("PARTICLE_05142/Light02").GetComponent<ParticleFix>().FixSortOrder(this.m_SortOrder);
        this.m_ObtianHeroInviteObj.FindChild("PARTICLE_05142/Light03").GetComponent<ParticleFix>().FixSortOrder(this.m_SortOrder);
        this.m_ObtianHeroInviteObj.FindChild("PARTICLE_05142/Light04").GetComponent<ParticleFix>().FixSortOrder(this.m_SortOrder);
        this.m_ObtianHeroInviteObj.FindChild("PARTICLE_05142/Light05").GetComponent<ParticleFix>().FixSortOrder(this.m_SortOrder);
        this.m_ObtianHeroInviteObj.FindChild("PARTICLE_05142/Light06").GetComponent<ParticleFix>().FixSortOrder(this.m_SortOrder);
        this.m_ObtianHeroInviteObj.FindChild("PARTICLE_05142/Light07").GetComponent<ParticleFix>().FixSortOrder(this.m_SortOrder);
        // The close button runs DoCheck again, showing the next queued hero or closing the window.
        UIEventListener.Get(this.m_CloseUI).onClick = new UIEventListener.VoidDelegate(this.OnClick_CloseUI);
        Transform table = this.m_DragUI.gameObject.FindChild("Table").transform;
        this.m_ScrollView = this.m_DragUI.gameObject.AddComponent<UIScrollViewEx>();
        // One column of m_ShowNumber + 2 = 5 frames, 230 by 145 apart, starting at the table's
        // position. The count passed here is still zero; JudgmentTime gives the real one through
        // RsInit. m_DragUIData is passed by ref and indexed by OnDownDragUI's object index.
        this.m_ScrollView.InitGetComponent<MHeroRelationFrame>(1, this.m_ShowNumber + 2, new Vector2(230f, 145f), table.localPosition, this.m_DataNumber, table, new UIScrollViewEx.onSetData(this.OnDownDragUI), ref this.m_DragUIData, null);
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        if (paramList.Length == 3)
        {
            ushort iID = (ushort)paramList[0];
            ushort iAmount = (ushort)paramList[1];
            EGetHero iType = (EGetHero)((byte)paramList[2]);
        }
        // Over a visible login award or login AD window, this panel goes 5 above it (depth 20
        // gives 25) and the drag list one higher (26). Otherwise the loaded depth is restored.
        if (UIs.GetUI<UILoginAward>() != null && UIs.Visible<UILoginAward>())
        {
            this.m_UIGetHeroPanel.depth = UIs.GetUI<UILoginAward>().GetComponent<UIPanel>().depth + 5;
            this.m_DragUI.GetComponent<UIPanel>().depth = this.m_UIGetHeroPanel.depth + 1;
        }
        else if (UIs.GetUI<UILoginAD>() != null && UIs.Visible<UILoginAD>())
        {
            this.m_UIGetHeroPanel.depth = UIs.GetUI<UILoginAD>().GetComponent<UIPanel>().depth + 5;
            this.m_DragUI.GetComponent<UIPanel>().depth = this.m_UIGetHeroPanel.depth + 1;
        }
        else
        {
            this.m_UIGetHeroPanel.depth = this.m_Depth;
            this.m_DragUI.GetComponent<UIPanel>().depth = this.m_UIGetHeroPanel.depth + 1;
        }
        // The first hero is dequeued and shown before the gashapon effect object is toggled.
        this.DoCheck();
        this.CloseOtherUIModule();
    }

    public IEnumerator JudgmentTime()
    {
        // With the close button hidden, the player cannot advance to the next hero until the list
        // animation and the guide check finish.
        this.m_CloseUI.SetActive(false);
        this.m_DataNumber = this.m_IsHeroRelation.Count;
        // Resets the list to this hero's relation count.
        this.m_ScrollView.RsInit(this.m_DataNumber);
        yield return new WaitForSeconds(0.5f);
        // The label is active only when relations exist; it slides from x 500 to x 175 over half a
        // second.
        if (this.m_OnLabel.gameObject.activeSelf)
        {
            TweenPosition tweenPosition = TweenPosition.Begin(this.m_OnLabel.gameObject, 0.5f, new Vector3(500f, 0f, 0f));
            tweenPosition.from = new Vector3(500f, 0f, 0f);
            tweenPosition.to = new Vector3(175f, 0f, 0f);
            tweenPosition.enabled = true;
        }
        yield return new WaitForSeconds(0.2f);
        // With no relations there is nothing to reveal; otherwise the coroutine waits one frame at
        // a time until the scroll view's reveal effect ends.
        if (this.m_DataNumber != 0)
        {
            this.m_ScrollView.StartShowReward(UIScrollViewEx.EDataGrowthDirectionType.Top_To_Bottom);
            while (this.m_ScrollView.m_IsEffects)
            {
                yield return 0;
            }
        }
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 5, 0);
        this.m_CloseUI.SetActive(true);
        yield break;
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        // If the gashapon window's effect object is showing, the UI light is aimed back at it with
        // the same settings UIControl uses for this window's model.
        if (UIs.GetUI<UIGashapon>() != null && UIs.Visible<UIGashapon>())
        {
            UIGashapon uI = UIs.GetUI<UIGashapon>();
            if (uI.m_GetObtianHeroInviteObj.activeSelf)
            {
                UIs.current.m_UILightController.SetUILight(UIs.GetUI<UIGashapon>().m_GetObtianHeroInviteObj.transform, 0.5f, 0f, 200f, 0.5f, Consts.UILightColor_Model);
            }
        }
        D.Log("關閉獲得俠客介面", new object[0]);
        return base.OnCloseUI(paramList);
    }

    private void CloseOtherUIModule()
    {
        // Walks each CloseUIType below Max, which here is only UIGashapon.
        for (byte b = 0; b < 1; b += 1)
        {
            this.CloseOtherUIModule((UIGetHero.CloseUIType)b);
        }
    }

    /// <summary>
    /// Acts only when the effect object's active state differs from the stored flag, then flips the
    /// flag. On open the flag is false and the object active, so it is hidden; on the empty-queue
    /// path the flag is true and the object inactive, so it is shown again. A missing or hidden
    /// gashapon window changes nothing.
    /// </summary>
    public void CloseOtherUIModule(UIGetHero.CloseUIType iType)
    {
        UIGetHero.CloseUIType closeUIType = iType;
        if (closeUIType != UIGetHero.CloseUIType.UIGashapon)
        {
        }
        else
        {
            UIGashapon uI = UIs.GetUI<UIGashapon>();
            if (uI != null && UIs.Visible<UIGashapon>() && this.m_CloseUIs[0] != uI.m_GetObtianHeroInviteObj.activeSelf)
            {
                uI.m_GetObtianHeroInviteObj.SetActive(this.m_CloseUIs[0]);
                this.m_CloseUIs[0] = !this.m_CloseUIs[0];
                return;
            }
        }
    }

    private void DoCheck()
    {
        // Each call consumes one record. An ID missing from the hero table closes the window, and
        // later records stay in the queue.
        if (this.m_Heros.Count != 0)
        {
            this.m_Hero = this.m_Heros.Dequeue();
            if (Singleton<Data>.Inst.m_HeroData.TryGetValue(this.m_Hero.HeroID, out this.m_HeroData))
            {
                // Star level 0 is passed for the shown model.
                this.Load3DModel(0);
                this.UIControl();
                Audio.PlaySound(3043, null, 0f);
            }
            else
            {
                D.Log(string.Format("俠客ID:{0}，俠客串表沒此資料!!", new object[] { this.m_Hero.HeroID }), new object[0]);
                UIs.CloseUI<UIGetHero>(new object[0]);
            }
        }
        else
        {
            this.CloseOtherUIModule();
            UIs.CloseUI<UIGetHero>(new object[0]);
        }
    }

    private void UIControl()
    {
        // Intact heroes list the relations gained through Warrior; the null label shows when that
        // list is empty. The on label is parked at x 500, ready for the slide in JudgmentTime.
        // Scrap records get an empty list and hide both labels.
        if (this.m_Hero.type == EGetHero.Intact)
        {
            this.m_IntactPanel.SetActive(true);
            this.m_ScrapPanel.SetActive(false);
            this.UIIntact();
            this.m_IsHeroRelation = Singleton<Warrior>.Inst.GetAddHeroRelation(this.m_Hero.HeroID, true);
            this.m_NullLabel.SetActive((this.m_IsHeroRelation.Count == 0) ? true : false);
            this.m_OnLabel.transform.localPosition = new Vector3(500f, 0f, 0f);
            this.m_OnLabel.SetActive((this.m_IsHeroRelation.Count == 0) ? false : true);
        }
        else if (this.m_Hero.type == EGetHero.Scrap)
        {
            this.m_IntactPanel.SetActive(false);
            this.m_ScrapPanel.SetActive(true);
            this.UIScrap();
            this.m_IsHeroRelation = new List<HeroRelationID>();
            this.m_NullLabel.SetActive(false);
            this.m_OnLabel.SetActive(false);
        }
        else
        {
            D.Log("資料不符!!", new object[0]);
            UIs.CloseUI<UIGetHero>(new object[0]);
        }
        // Aims the UI light at this window's model, then starts the timed list reveal.
        UIs.current.m_UILightController.SetUILight(this.m_ObtianHeroInviteObj.transform, 0.5f, 0f, 200f, 0.5f, Consts.UILightColor_Model);
        CoroutineMgr.StartCoroutineEx(this.JudgmentTime());
    }

    private void UIIntact()
    {
        this.m_Title.text = Text.Get(21051u);
        // The hero's item name, wrapped in its tier colour, is placed into the localized sentence.
        this.m_IntactText.text = string.Format(Text.Get(620035u), this.InsertColorcode(this.m_Hero.ItemData));
    }

    private void UIScrap()
    {
        this.m_Title.text = Text.Get(21052u);
        this.m_ScrapText.text = string.Format(Text.Get(620033u), this.InsertColorcode(this.m_Hero.ItemData));
        this.m_ItemFrame.GetComponent<UIItemFrame>().SetCommonInfoItem(this.m_Hero.ObjID, true, 1u);
        // An ObjNum of 5 gives "X5".
        this.m_ScrapRewardText.text = "X" + this.m_Hero.ObjNum;
    }

    private string InsertColorcode(ItemData iItemData)
    {
        return this.InsertColorcode(Text.Get(iItemData.name), iItemData.color);
    }

    /// <summary>
    /// Picks the colour code by the EItemColor value and closes it with NGUI's "[-]" tag, so only
    /// the name is coloured.
    /// </summary>
    private string InsertColorcode(string istring, EItemColor iEItemColor)
    {
        return string.Format("{0}{1}{2}", Consts.Hero_Tier_ColorCode[(int)iEItemColor], istring, "[-]");
    }

    public void Load3DModel(byte iRoleStar)
    {
        this.m_ObtianHeroModel.Init((int)this.m_Hero.HeroID, EModelKind.Hero, this.m_ObtianHeroModel.transform, 5, this.m_AnimatorData, iRoleStar, false);
    }

    public void OnPressHero(GameObject iObj)
    {
        this.m_ObtianHeroModel.OnPressNPC(iObj);
    }

    public void HeorRotation(GameObject iObj)
    {
        this.m_ObtianHeroModel.NPCRotation(iObj);
    }

    public void OnClickHero(GameObject iObj)
    {
        HeroData heroData;
        if (!Singleton<Data>.Inst.m_HeroData.TryGetValue(this.m_Hero.HeroID, out heroData))
        {
            return;
        }
        // The previous voice is stopped so two clips never overlap.
        if (this.m_LastAudioID != 0)
        {
            Audio.StopSound(this.m_LastAudioID);
            this.m_LastAudioID = 0;
        }
        // Range with integer bounds excludes 2, so the clip is the hero's first or second voice
        // entry.
        this.m_LastAudioID = heroData.Voice[UnityEngine.Random.Range(0, 2)];
        Audio.PlaySound(this.m_LastAudioID, null, 0f);
        this.m_ObtianHeroModel.GetComponent<MNewRoleManager>().OnClickNPC(iObj);
    }

    private void OnClick_CloseUI(GameObject iObj)
    {
        this.DoCheck();
    }

    /// <summary>
    /// The rookie guide takes the same path as pressing close.
    /// </summary>
    public void RookieGuide_CloseUI()
    {
        this.OnClick_CloseUI(this.m_CloseUI);
    }

    public void OnDownDragUI(int iDataIndex, int iObjIndex)
    {
        // Frames past the data count are hidden. The others are filled from the relation entry,
        // which needs at least two IDs. During the reveal effect a frame sits at x 0, otherwise at
        // x -850, and its y is kept.
        if (iDataIndex < this.m_DataNumber)
        {
            if (iDataIndex < this.m_IsHeroRelation.Count)
            {
                this.m_DragUIData[iObjIndex].SetHeroRelationDisplay(this.m_IsHeroRelation[iDataIndex].m_HeroRelation, this.m_IsHeroRelation[iDataIndex].m_ID[0], this.m_IsHeroRelation[iDataIndex].m_ID[1], false);
            }
            if (this.m_ScrollView.m_IsEffects)
            {
                this.m_DragUIData[iObjIndex].transform.localPosition = new Vector3(0f, this.m_DragUIData[iObjIndex].transform.localPosition.y, 0f);
            }
            else
            {
                this.m_DragUIData[iObjIndex].transform.localPosition = new Vector3(-850f, this.m_DragUIData[iObjIndex].transform.localPosition.y, 0f);
            }
            this.m_DragUIData[iObjIndex].gameObject.SetActive(true);
        }
        else
        {
            this.m_DragUIData[iObjIndex].gameObject.SetActive(false);
        }
    }
}
