/*
 * Shows one player's level, name and up to m_HeroAy.Length hero icons from a fight result entry.
 * OnLoadComplete must run first to put hero frames into the slots.
 */
using UnityEngine;

public class MRealTimePVPTeamComponent : MonoBehaviour
{
    #region 介面參數

    [SerializeField]
    private UILabel m_Level;

    [SerializeField]
    private UILabel m_Name;

    [SerializeField]
    private GameObject[] m_HeroAy;

    #endregion

    #region 製作入口

    public void OnLoadComplete()
    {
        // Each placeholder is replaced in the array by a frame parented under it, so a second call
        // would parent new frames under the earlier ones.
        for (byte i = 0; i < m_HeroAy.Length; i++)
        {
            GameObject _Temp = UIs.GetUI<UIFrame>().GetHeroFrameObj();
            _Temp.transform.parent = m_HeroAy[i].transform;
            _Temp.transform.localPosition = Vector3.zero;
            _Temp.transform.localScale = Vector3.one;

            m_HeroAy[i] = _Temp;
        }
    }

    public void SetHeroInfo(sPlayerInjuryData iTeamData)
    {
        
        for (byte i = 0; i < m_HeroAy.Length; i++)
        {
            {
            UIHeroFrame _Ref = m_HeroAy[i].GetComponent<UIHeroFrame>();
                // A slot is shown only when the data has an entry at that index with a nonzero
                // heroID. Example: three slots and two entries hide the third slot.
                if (i < iTeamData.HeroInjuryDataAy.Length && iTeamData.HeroInjuryDataAy[i].heroID != 0)
                {
                    _Ref.SetHeroIcon(iTeamData.HeroInjuryDataAy[i].Level, (byte)iTeamData.HeroInjuryDataAy[i].heroID, iTeamData.HeroInjuryDataAy[i].Class);
                    _Ref.gameObject.SetActive(true);
                }
                else
                {
                    _Ref.gameObject.SetActive(false);
                }
            }
        }
        m_Level.text = iTeamData.Level.ToString();
        m_Name.text = iTeamData.Name;
    }
    #endregion
}
