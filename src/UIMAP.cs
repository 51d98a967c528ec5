/*
 * Slide-in map panel that lists the scene NPCs whose models are active, in Consts.MAP_Index order,
 * in a recycling scroll list. OnLoadComplete creates the scroll view. OnOpenUI starts the slide
 * and rebuilds the NPC list along with each kind's row index, and the scroll view calls
 * OnDownDragUI to fill each row object. GoToPos triggers the chosen NPC's click and closes the
 * panel. Update toggles the scroll hint effects and starts the guide check once the slide ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Row component holding the interface kind that GoToPos reads; None marks an empty row.
/// </summary>
public class eMAPMobileData : MonoBehaviour
{
    public EInterFaceKind m_Kind;
}

public class UIMAP : UIController
{
    private List<eMAPMobileData> m_DragUIData = new List<eMAPMobileData>();

    private int m_ShowNumber = 8;

    public Transform m_UI;

    public Transform m_Drag;

    public UIScrollViewEx m_ScrollView;

    private int m_Number;

    public Transform m_EffectsUP;
    public Transform m_EffectsDown;
    private bool m_IsTweenEnd = false;

    #region

    /// <summary>
    /// Npc資料
    /// </summary>
    private List<UIMain.SceneNpcData> m_SceneNpcData = new List<UIMain.SceneNpcData>();

    /// <summary>
    /// 特別刷新位置資料
    /// </summary>
    private Dictionary<EInterFaceKind, int> m_SpecifyUpdatePos = new Dictionary<EInterFaceKind, int>();

    #endregion

    #region

    /// <summary>
    /// Slide-in end position; Update compares against it to detect that the tween has finished.
    /// </summary>
    private Vector3 m_TweenEndPos = new Vector3(-512.1f, 0, 0);

    #endregion

    void Update()
    {
        // With nine or fewer NPCs the lower threshold (count - 9) * 55 - 5 is -5 or less, so the
        // branches below never turn an effect back on.
        if (m_SceneNpcData.Count <= 9)
        {
            Extension.SetActive(m_EffectsUP, false);
            Extension.SetActive(m_EffectsDown, false);
        }

        // Rows are 55 units tall and nine fit; for example 12 NPCs hide the lower effect once y
        // reaches 3 * 55 - 5 = 160.
        if (m_Drag.localPosition.y <= 5)
        {
            Extension.SetActive(m_EffectsUP, false);
        }
        else if (m_Drag.localPosition.y >= (m_SceneNpcData.Count - 9) * 55f - 5)
        {
            Extension.SetActive(m_EffectsDown, false);
        }
        else
        {
            Extension.SetActive(m_EffectsUP, true);
            Extension.SetActive(m_EffectsDown, true);
        }

        // Unity's Vector3 equality allows a tiny tolerance; m_IsTweenEnd makes the guide check run
        // once per opening.
        if (!m_IsTweenEnd && m_UI.transform.localPosition == m_TweenEndPos)
        {
            Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, (int)EFuncOpenType.FOT_Map);
            m_IsTweenEnd = true;
        }

    }

    public void InitSet()
    {



    }

    protected override void OnLoadComplete()
    {
        Transform mTable = m_Drag.gameObject.FindChild("Table").transform;
        m_ScrollView = m_Drag.AddComponent<UIScrollViewEx>();
        // Ten row objects (m_ShowNumber + 2), 55 units apart, are bound to OnDownDragUI; RsInit in
        // OnOpenUI later passes the real count.
        m_ScrollView.Init<eMAPMobileData>(1, m_ShowNumber + 2, new Vector2(0.0f, 55.0f), mTable.localPosition, m_Number, mTable, OnDownDragUI, ref m_DragUIData, UIScrollViewEx.eScrollType.Forward);
    }


    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // The panel slides from x = -708 to m_TweenEndPos over half a second; OnClose puts it back
        // at -708.
        TweenPosition _TP = TweenPosition.Begin(m_UI.gameObject, 0.5f, new Vector3(-708.0f, 0, 0));
        _TP.from = new Vector3(-708.0f, 0, 0);
        _TP.to = m_TweenEndPos;
        _TP.enabled = true;

        m_UI.gameObject.SetActive(true);
        m_IsTweenEnd = false;
        #region

        // Npc資料
        m_SceneNpcData = new List<UIMain.SceneNpcData>();
        m_SpecifyUpdatePos = new Dictionary<EInterFaceKind, int>();
        for (int i = 0; i < Consts.MAP_Index.Length; i++)
        {
            // Only kinds present in UIMain's NPC table with an active model are listed;
            // Dictionary.Add throws if a kind appears twice in MAP_Index.
            if (UIMain.m_SecneNpcList.ContainsKey((EInterFaceKind)Consts.MAP_Index[i]) &&  
                UIMain.m_SecneNpcList[(EInterFaceKind)Consts.MAP_Index[i]].m_ModelController.gameObject.activeSelf == true)
            {
                m_SceneNpcData.Add(UIMain.m_SecneNpcList[(EInterFaceKind)Consts.MAP_Index[i]]);
                m_SpecifyUpdatePos.Add((EInterFaceKind)Consts.MAP_Index[i], m_SceneNpcData.Count - 1);
            }
        }
        m_Number = m_SceneNpcData.Count;

        m_ScrollView.RsInit(m_Number);

        #endregion

        

        base.OnOpenUI(callByPrevius, paramList);

        Singleton<RookieMissionMgr>.Inst.SetMissionVisible(false);

    }

    protected override bool OnCloseUI(object[] paramList)
    {
        m_UI.gameObject.SetActive(false);
        Singleton<RookieMissionMgr>.Inst.SetMissionVisible(true);

        return base.OnCloseUI(paramList);
    }

    public void OnClose()
    {
        m_UI.transform.localPosition = new Vector3(-708f, 0, 0);
        UIs.CloseUI<UIMAP>();
    }

    public void GoToPos(GameObject Obj, EInterFaceKind iEFunctionColumns = EInterFaceKind.None)
    {
        EInterFaceKind mEFunctionColumns = iEFunctionColumns != EInterFaceKind.None ?
            iEFunctionColumns : Obj.GetComponent<eMAPMobileData>().m_Kind;

        if (mEFunctionColumns != EInterFaceKind.None)
        {
            // The scene NPC table is indexed directly, so the kind must still be in it; None skips
            // the click, but the panel still closes.
            UIMain.m_SecneNpcList[mEFunctionColumns].m_ModelController.m_RoleController.OnClick();
        }
        OnClose();
    }

    public void OnDownDragUI(int iDataIndex, int iObjIndex)
    {

        // Row objects past the data count get kind None and are hidden, so GoToPos skips them.
        if (iDataIndex < m_Number)
        {
            #region

            m_DragUIData[iObjIndex].GetComponent<eMAPMobileData>().m_Kind = m_SceneNpcData[iDataIndex].m_Kind;

            m_DragUIData[iObjIndex].GetComponent<UILabel>("Animation/Label").text = m_SceneNpcData[iDataIndex].m_HUDController.Label_TitleName.text;

            // The TenShaDan row mirrors the tip dot on the main UI's feature button; other rows
            // mirror their NPC's red dot.
            if (m_SceneNpcData[iDataIndex].m_Kind == EInterFaceKind.TenShaDanRoleAtk && 
                UIs.GetUI<UIMain>().m_FeaturesBtn[EFunctionColumns.Function_TenShaDan] != null)
            {
                m_DragUIData[iObjIndex].FindChild("Animation/Sprite_ChatTip").SetActive(UIs.GetUI<UIMain>().m_FeaturesBtn[EFunctionColumns.Function_TenShaDan].FindChild("Animation/Background/Sprite_ChatTip").gameObject.activeSelf);
            }
            else
            {
                m_DragUIData[iObjIndex].FindChild("Animation/Sprite_ChatTip").SetActive(m_SceneNpcData[iDataIndex].m_HUDController.Sprite_RedDot.gameObject.activeSelf);
            }
            


            m_DragUIData[iObjIndex].gameObject.SetActive(true);

            #endregion
		}
        else
        {
            m_DragUIData[iObjIndex].GetComponent<eMAPMobileData>().m_Kind = EInterFaceKind.None;
            m_DragUIData[iObjIndex].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 特別刷新
    /// </summary>
    public void SpecifyUpdatePos(EInterFaceKind iEFunctionColumns)
    {
        // Rebinds all rows and scrolls to the row index recorded for this kind in OnOpenUI; kinds
        // not listed are ignored.
        if (m_SpecifyUpdatePos.ContainsKey(iEFunctionColumns))
        {
            m_ScrollView.RsInit(m_Number);
            m_ScrollView.JumpData(m_SpecifyUpdatePos[iEFunctionColumns]);
        }

    }
}
