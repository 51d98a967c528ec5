/*
 * Shows one player entry in a real-time PVP list: a name label, a tinted background and up to
 * three role head buttons that can be checked or hidden together.
 */
using UnityEngine;
public class MUIRealPVPItem : MonoBehaviour {
    [SerializeField]private UILabel m_PlayerName;
	[SerializeField]private UISprite m_BG;

	[SerializeField]
	public MBtnRole[] m_RoleHead = new MBtnRole[3];
    public bool m_Show
    {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            this.SetActive(value);
        }
    }
    public void SetName(string i_Value)
    {
        // A null name keeps the previous label text.
        if (null != i_Value)
        {
            m_PlayerName.text = i_Value;
        }
    }
	public void InitCheckHead()
	{
		for(int i=0;i<m_RoleHead.Length;i++)
		{
			m_RoleHead[i].CheckR_PVP();
		}
	}
	public void InitCloseHead()
	{
		for(int i=0;i<m_RoleHead.Length;i++)
		{
			m_RoleHead[i].gameObject.SetActive(false);
		}		
	}
	public void SetBG(Color i_color)
	{
		m_BG.color = i_color;
	}

}
