/*
 * Shows a contract text once the background animation's "Color" clip has finished, and tracks
 * whether the player has agreed. Agreement is held in m_IsAgree. Check_OnClick toggles it, and
 * GetScrollViewPos sets it when the scroll view has been dragged far enough. Yes_OnClick reads
 * that flag and either shows a message or records acceptance and starts the login flow.
 * ScrollView_OnRelease schedules the position check through OnCheckPos, and m_IsRun keeps at most
 * one check pending at a time.
 */
using UnityEngine;

public class UIContract : UIController
{
    public UIButton m_Btn_Yes;
    public UnityEngine.Animation m_Animation_BG;
    public SpringPanel springPanel;
    public UIScrollView m_ScrollView;
    public UILabel m_Lab_ScrollView;
    public float m_LabHeight;
    public float m_Plane_Y;
    public UILabel m_Lab_Check;
    public UIButton m_Btn_Check;
    /// <summary>
    /// Shared agreement flag, written by Check_OnClick and GetScrollViewPos and read by
    /// Yes_OnClick.
    /// </summary>
    private bool m_IsAgree;
    /// <summary>
    /// True while an OnCheckPos coroutine is waiting; GetScrollViewPos clears it so the next
    /// release can schedule another check.
    /// </summary>
    private bool m_IsRun;

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        m_Plane_Y = m_ScrollView.GetComponent<UIPanel>().height;
        // The text is filled only after the clip's full length has elapsed, so it appears once the
        // background animation ends.
        StartCoroutine(WaitForAnimation(m_Animation_BG.GetClip("Color").length));
        m_Lab_Check.text = Text.Get(407);
    }

    System.Collections.IEnumerator WaitForAnimation(float iTime)
    {
        yield return new WaitForSeconds(iTime);
        ShowWord();
    }
    
    public void ShowWord()
    {
        // Only the first entry of FTP_Word is shown.
        m_Lab_ScrollView.text = Data.Inst.FTP_Word[0];
    }

    /// <summary>
    /// 確定
    /// </summary>
    public void Yes_OnClick()
    {
        
        // Without agreement nothing is saved. Past the 7000 local-y threshold the player sees
        // message 414 and stays on the screen; otherwise message 2212 is shown. Only the agreed
        // branch proceeds.
        if (!m_IsAgree)
        {
            if (m_ScrollView.transform.localPosition.y > 7000.0f)
            {
                UIs.AddCenterMessage(Text.Get(414));
            }
            else
            {
                UIs.AddCenterMessage(Text.Get(2212));
                return;
            }
        }
        else
        {
            // Acceptance is stored before the login coroutine starts.
            Setting.Inst.acceptedContract = true;
            CoroutineMgr.StartCoroutineEx(Main.ToLogin());
        }
    }

    /// <summary>
    /// 已詳閱並同意
    /// </summary>
    public void Check_OnClick()
    {
        // Toggles agreement and switches the check button's three sprites and the Yes button's
        // normal sprite together, so the visuals match m_IsAgree.
        if (!m_IsAgree)
        {
            m_Btn_Check.normalSprite = "button_015";
            m_Btn_Check.hoverSprite = "button_015";
            m_Btn_Check.pressedSprite = "button_015";
            m_IsAgree = true;
            m_Btn_Yes.normalSprite = "button_004_N";
        }
        else
        {
            m_Btn_Check.normalSprite = "button_048";
            m_Btn_Check.hoverSprite = "button_048";
            m_Btn_Check.pressedSprite = "button_048";
            m_IsAgree = false;
            m_Btn_Yes.normalSprite =  "button_4or5_D";

        }
    }

    /// <summary>
    /// 當Scrool View停止觸碰
    /// </summary>
    public void ScrollView_OnRelease()
    {
        // Repeated releases within the one-second wait are ignored, so at most one position check
        // runs at a time.
        if (!m_IsRun)
        {
            StartCoroutine(OnCheckPos(1f));
            m_IsRun = true;
        }
    }

    /// <summary>
    /// 更新Scrool View的目前位子
    /// </summary>
    /// <returns>Coroutine</returns>
    System.Collections.IEnumerator OnCheckPos(float iTime)
    {
        yield return new WaitForSeconds(iTime);
        GetScrollViewPos();
    }

    /// <summary>
    /// 取得Scrool View目前位子是否要檢查是否同意
    /// </summary>
    void GetScrollViewPos()
    {
        // Scrolling past 7000 local y counts as agreement and sets the check button as if it had
        // been clicked. Below that, the Yes sprite is only re-synced to the current flag, so
        // agreement given earlier is never revoked here.
        if (m_ScrollView.transform.localPosition.y > 7000.0f)
        {
            m_Btn_Yes.GetComponent<UIButton>().normalSprite = "button_004_N";
            m_Btn_Check.normalSprite = "button_015";
            m_Btn_Check.hoverSprite = "button_015";
            m_Btn_Check.pressedSprite = "button_015";
            m_IsAgree = true;
        }
        else if (!m_IsAgree)
        {
            m_Btn_Yes.GetComponent<UIButton>().normalSprite = "button_4or5_D";
        }
        else
        {
            m_Btn_Yes.GetComponent<UIButton>().normalSprite = "button_004_N";
        }
        m_IsRun = false;
    }
}
