/*
 * Sets up one day entry of a welfare list from a zero-based index: it stores the one-based day,
 * sets the label text, shows or hides a red-dot marker, and styles the sprite and button using
 * colors and state from the shared Welfare singleton.
 */
using UnityEngine;


public class MWelfare_Data : MonoBehaviour
{
    public UILabel m_Lab_Day;
    public UISprite m_Spr_Day;
    public UIButton m_Btn_Day;
    public GameObject m_RedTipObj;
    public byte		m_Days;

    public UIWelfare m_UIWelfare;

    bool m_IsInit = false;
    public void Init()
    {

    }
    public void SetData(byte iID)
    {
		// Index 0 becomes day 1; this one-based value is what IsSetRedDot, IsInTime and the
		// m_CurrentDays check use.
		m_Days = (byte)(iID+1);
		// The text id is offset by the index, so index 2 reads id 611030.
		m_Lab_Day.text = Text.Get(611028u + iID);
		if (Singleton<Welfare>.Inst.IsSetRedDot((byte)(iID + 1)))
		{
			m_RedTipObj.SetActive(true);
		}
		else 
		{
			m_RedTipObj.SetActive(false);
		}

        if (Singleton<Welfare>.Inst.IsInTime(m_Days))
		{
            m_Spr_Day.color		 = m_Btn_Day.defaultColor = m_Btn_Day.hover = m_Btn_Day.pressed = m_Btn_Day.disabledColor = Singleton<Welfare>.Inst.m_BtnColor_TimeIsUP;
            m_Lab_Day.color		 = Singleton<Welfare>.Inst.m_LabColor_TimeIsUP;
            m_Spr_Day.spriteName = m_Btn_Day.normalSprite = m_Btn_Day.hoverSprite = m_Btn_Day.disabledSprite = "button_001_N";
            m_Btn_Day.pressedSprite = "button_001_D";
		}
		else
		{
            m_Spr_Day.spriteName = m_Btn_Day.normalSprite = m_Btn_Day.hoverSprite = m_Btn_Day.pressedSprite = "button_001_H";
            m_Btn_Day.disabledSprite = "button_001_N";

            m_Spr_Day.color		 = Singleton<Welfare>.Inst.m_BtnColor_TimeIsYet;
            m_Lab_Day.color		 = Singleton<Welfare>.Inst.m_LabColor_TimeIsYet;
            m_Btn_Day.defaultColor = m_Btn_Day.hover = m_Btn_Day.pressed = m_Btn_Day.disabledColor = Singleton<Welfare>.Inst.m_LabColor_TimeIsYet;

		}

		// This runs after either branch above, so the current day's normal and hover sprites
		// override what that branch set.
		if (Singleton<Welfare>.Inst.m_CurrentDays == iID+1)
		{
            m_Btn_Day.normalSprite = m_Btn_Day.hoverSprite = "button_001_D";
		}
    }

}
