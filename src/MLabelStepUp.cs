/*
 * Animates a label that counts up from zero to a target and shows it as "+N". Init stores the
 * target, resets the count, looks up the UILabel on the same GameObject on first use and draws at
 * once. While shown, Update adds a frame-time-scaled step each frame and stops at the target.
 */
using UnityEngine;

/// <summary>
/// 數字階段提升 Label
/// </summary>
public class MLabelStepUp : MonoBehaviour
{
	private UILabel  m_Label;
    //數字
    private float m_Num_Cur;
    private float m_Num_End;

    private bool m_IsShow;
    private float m_TurnPercent;
    private float m_Add;

	// Update is called once per frame
	void Update () {
        if (m_IsShow)
        {
            // Each step is End × deltaTime / 1.8, so the climb takes about 1.8 seconds at any
            // frame rate; for example, a target of 900 at 60 fps adds 8.33 per frame.
            m_TurnPercent = Time.deltaTime / 1.8f;

            m_Add = m_Num_End * m_TurnPercent;

            m_Num_Cur += m_Add;

            if (m_Num_Cur >= m_Num_End)
            {
                m_Num_Cur = m_Num_End;
                m_IsShow = false;
            }

            SetLabel();
        }
	}

    public void Init(uint iEnd, bool iIsSHow = false)
    {
        //值
        m_Num_Cur = 0;

        m_Num_End = iEnd;

        //開關
        m_IsShow = iIsSHow;

        //Lable
        if (m_Label == null)
        {
            m_Label = gameObject.GetComponent<UILabel>();
        }

        SetLabel();
    }

    //開關
    public void Show(bool iActive)
    {
        m_IsShow = iActive;
    }

    //Set Label
    void SetLabel()
    {
        // A target of zero blanks the label instead of showing "+0".
        if (m_Num_End != 0)
        {
            m_Label.text = "+" + m_Num_Cur.ToString("F0");
        }
        else
        {
            m_Label.text = string.Empty;
        }
    }
}
