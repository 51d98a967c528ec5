/*
 * Keeps parallel lists of button GameObjects and their UIButton components for a group of NGUI
 * buttons, and tracks whether the group is set up and which index is current. Either list can be
 * supplied through a constructor or Renew_DataList, and the other list is derived from it index by
 * index. SelectButton runs a caller-supplied action for a chosen index. UIIndiana_LightType
 * restyles the buttons: on its first pass it makes every button transparent, and afterwards it
 * dims the current button and highlights the new one through their MTreasureTypeComponent.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIButtonGroupController : MonoBehaviour {

    public readonly Color White_Transparent_0 = new Color(1f, 1f, 1f, 0f);
    public readonly Color White_None_Transparent = new Color(1f, 1f, 1f, 1f);
    private List<GameObject> m_UIButtonObjs;
    private List<UIButton> m_UIButtonScripts;
    private bool m_IsInit = false;
    private int m_CurrentID = -1;

    public NGUIButtonGroupController()
    {
        D.LogError("Warring : 沒有指派初始變數.");
        throw new System.NullReferenceException();
    }

    public NGUIButtonGroupController(List<GameObject> iUiButtonObjs)
    {
        Gene_List(iUiButtonObjs);
    }

    public NGUIButtonGroupController(List<UIButton> iUiButtonScripts)
    {
        Gene_List(iUiButtonScripts);
    }

    /// <summary>
    /// The given list is kept by reference, not copied, and a GameObject without a UIButton leaves
    /// null at the same index in m_UIButtonScripts.
    /// </summary>
    private void Gene_List(List<GameObject> iUiButtonObjs)
    {
        m_UIButtonObjs = iUiButtonObjs;
        m_UIButtonScripts = new List<UIButton>();
        for (int i = 0; i < m_UIButtonObjs.Count; i++)
        {
            m_UIButtonScripts.Add(m_UIButtonObjs[i].GetComponent<UIButton>());
        }
        D.Log("Gene_List GameObject - Construct Finished.");
    }

    private void Gene_List(List<UIButton> iUiButtonScripts)
    {
        m_UIButtonObjs = new List<GameObject>();
        m_UIButtonScripts = iUiButtonScripts;
        for (int i = 0; i < m_UIButtonScripts.Count; i++)
        {
            m_UIButtonObjs.Add(m_UIButtonScripts[i].gameObject);
        }
        D.Log("Gene_List UIButton - Construct Finished.");
    }

    /// <summary>
    /// Replacing the lists also clears m_IsInit and m_CurrentID, so the next SelectButton call and
    /// UIIndiana_LightType behave as they do on first use.
    /// </summary>
    public void Renew_DataList(List<GameObject> iUiButtonObjs)
    {
        Gene_List(iUiButtonObjs);
        ResetFlags();
    }

    public void Renew_DataList(List<UIButton> iUiButtonScripts)
    {
        Gene_List(iUiButtonScripts);
        ResetFlags();
    }

    private void ResetFlags()
    {
        m_IsInit = false;
        m_CurrentID = -1;
    }

    /// <summary>
    /// Until m_IsInit is set, the action is invoked once before the normal call, so on the first
    /// selection iControl runs twice with the same arguments. m_CurrentID is recorded only after
    /// the action returns.
    /// </summary>
    public void SelectButton(int iButtonIndex, System.Action<int, object[]> iControl, params object[] iParamsList)
    {
        var _Action = iControl;
        if (!m_IsInit)
        {
            _Action(iButtonIndex, iParamsList);
            m_IsInit = true;
        }

        _Action(iButtonIndex, iParamsList);
        m_CurrentID = iButtonIndex;
    }

    public void UIIndiana_LightType(int iNewButtonIndex, params object[] iParamsList)
    {
        if (!m_IsInit)
        {
            for (int i = 0; i < m_UIButtonScripts.Count; i++)
            {
                m_UIButtonScripts[i].defaultColor = White_Transparent_0;
                m_UIButtonScripts[i].hover = White_Transparent_0;
            }
            m_CurrentID = iNewButtonIndex;
            D.Log("初始化 Successed.");
        }
        else
        {
            // Needs m_CurrentID to be a valid index. m_IsInit is set only by SelectButton, so that
            // call normally comes before this branch.
            MTreasureTypeComponent _CurrentType = m_UIButtonScripts[m_CurrentID].GetComponent<MTreasureTypeComponent>();
            _CurrentType.m_UIButton.defaultColor = White_Transparent_0;
            _CurrentType.m_Label.color = Consts.IndianaType_Deselected_LabelColor;

            MTreasureTypeComponent _NewType = m_UIButtonScripts[iNewButtonIndex].GetComponent<MTreasureTypeComponent>();
            _NewType.m_UIButton.defaultColor = White_None_Transparent;
            _NewType.m_UIButton.hover = White_None_Transparent;
            _NewType.m_Label.color = Consts.IndianaType_Selected_LabelColor;
        }
    } 
}
