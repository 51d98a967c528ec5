/*
 * Implements a page button in the material activity list. SetData stores one page record and shows
 * its localized name. SetRedDot shows the dot only when the linked activity is open, has times
 * left, and the role meets its level. Click_Page switches the activity view to this page and marks
 * it selected.
 */
#region

using UnityEngine;

#endregion

public class MMatreialBtn : MonoBehaviour
{
    #region Public Fields

    public UILabel m_PageName;
    public GameObject m_RedDot;

    #endregion Public Fields

    #region Private Fields

    private SActivityMAterial m_ActivityPageKind;

    #endregion Private Fields

    #region Public Properties

    public ushort m_GetPage
    {
        get { return m_ActivityPageKind.m_Page; }
    }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Must run before m_GetPage, SetRedDot or Click_Page, which all read the stored record.
    /// </summary>
    public void SetData(SActivityMAterial iActivityPageKind)
    {
        m_ActivityPageKind = iActivityPageKind;

        m_PageName.text = Text.Get(m_ActivityPageKind.m_StrID);
    }


    public void SetRedDot()
    {
        // An activity ID of zero means no activity is linked, so the dot is hidden without a data
        // lookup.
        if (m_ActivityPageKind.m_ActivityID == 0)
        {
            m_RedDot.SetActive(false);
            return;
        }

        ActivityData data = Data.Inst.m_DactivityData[m_ActivityPageKind.m_ActivityID];
        if (ActivityRedDot.Inst.IsActivityOpen(data))
        {
            m_RedDot.SetActive(m_ActivityPageKind.m_LastTimes > 0 && !( Role.Inst.roleData.level < data.requireLv ));
        }
        else
        {
            m_RedDot.SetActive(false);
        }
    }

    public void Click_Page()
    {
        // Clicking the page already selected does nothing, so the view is not reloaded.
        if (UIs.GetUI<UIActivity_Matreial>().m_SetPage == m_GetPage)
        {
            return;
        }

        UIs.GetUI<UIActivity>().LoadDataOpen(EActivityTag.MAterial, m_ActivityPageKind.m_Page);

        UIs.GetUI<UIActivity_Matreial>().m_SetPage = m_GetPage;
        UIs.GetUI<UIActivity_Matreial>().SetBtnColor(gameObject);
        D.Log("Page 按鈕" + m_ActivityPageKind.m_Page + " " + m_ActivityPageKind.m_StrID);
    }

    #endregion Public Methods
}
