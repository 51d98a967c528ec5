/*
 * Builds one team's row of small head slots. The template head becomes the first slot, and copies
 * are added beside it under the same parent. Each slot is labelled with its overall play order.
 * The array is built once and cached, so later calls return it unchanged.
 */
using UnityEngine;

public class MHeadTeam : MonoBehaviour
{
    /// <summary>
    /// Horizontal gap in local units between neighbouring heads, so the third head sits 110 to the
    /// right of the template.
    /// </summary>
    private const ushort m_SmallHeadXDistance = 55;
    public GameObject m_SmallTeamObj;
    public GameObject m_SmallHeadObj;
    public GameObject m_SelectParticle;
    GameObject[] m_SaveInstObj;
    /// <summary>
    /// Each label reads i + 1 + iOrderIndex * iCount, so iCount 3 with iOrderIndex 2 gives 7, 8, 9.
    /// After the first call, both arguments are ignored.
    /// </summary>
    public GameObject[] m_InstObj(byte iCount, byte iOrderIndex)
    {
        if (m_SaveInstObj != null)
        {
            return m_SaveInstObj;
        }
        m_SaveInstObj = new GameObject[iCount];
        for (byte i = 0; i < iCount; i++)
        {
            if (i == 0)
            {
                m_SmallHeadObj.name = (i + 1).ToString();
                m_SaveInstObj[i] = m_SmallHeadObj;

                MHeadTeamOrder item = m_SmallHeadObj.GetComponent<MHeadTeamOrder>();
                item.m_PlayOrderLab.text = (i + 1 + (iOrderIndex * iCount)).ToString();
            }
            else
            {
                GameObject obj = NGUITools.AddChild(m_SmallHeadObj.transform.parent.gameObject, m_SmallHeadObj);
                MHeadTeamOrder item = obj.GetComponent<MHeadTeamOrder>();
                obj.name = (i + 1).ToString();
                m_SaveInstObj[i] = obj;

                //設置位置
                obj.transform.localPosition = new Vector2(m_SmallHeadObj.transform.localPosition.x + m_SmallHeadXDistance * i, m_SmallHeadObj.transform.localPosition.y);

                item.m_PlayOrderLab.text = (i + 1 + (iOrderIndex * iCount)).ToString();
            }
        }

        return m_SaveInstObj;
    }
}
