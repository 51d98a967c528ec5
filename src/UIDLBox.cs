/*
 * Asks the player to choose a download type and auto-confirms after a countdown. OnLoadComplete
 * fills the labels, and OnOpenUI resets the counter and starts a once-a-second repeating call.
 * OnClickToggle highlights one of three options and stores it in m_DLType, and OnClickOK writes
 * that choice into Setting and closes the box.
 */
using UnityEngine;

public class UIDLBox : UIController
{
    const int InverseTime = 30;
    [SerializeField]
    UILabel m_Label_Title;
    [SerializeField]
    UILabel m_Label_Sample;
    [SerializeField]
    UILabel m_Label_Normal;
    [SerializeField]
    UILabel m_Label_Full;
    [SerializeField]
    UILabel m_Label_Time;
    [SerializeField]
    UILabel m_Label_CD;
    [SerializeField]
    UILabel m_Label_OK;
    [SerializeField]
    UILabel[] m_LabelCheckAy = new UILabel[3];
    [SerializeField]
    UISprite[] m_SpriteCheckAy = new UISprite[3];

    Color32 SelectColor = new Color32(255, 142, 0, 255);
    Color32 NormalColor = new Color32(224, 222, 186, 255);
    EBundleDLType m_DLType;
    int m_CurTime = InverseTime;
    protected override void OnLoadComplete()
    {
        m_Label_Title.text = Text.DLBox_Title;
        m_Label_Sample.text = Text.DLBox_Sample;
        m_Label_Normal.text = Text.DLBox_Normal;
        m_Label_Full.text = Text.DLBox_Full;
        m_Label_CD.text = Text.DLBox_AUTO;
        m_Label_OK.text = Text.Determine;
        base.OnLoadComplete();
    }
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        m_CurTime = InverseTime;
        m_Label_Time.text = m_CurTime.ToString();
        InvokeRepeating("Invoke_InverseTime", 1, 1);
    }
    /// <summary>
    /// The first tick comes one second after opening. After 30 ticks the label shows 0, and on the
    /// 31st tick the counter reaches -1, which stops the repeat and confirms the current choice.
    /// </summary>
    void Invoke_InverseTime()
    {
        m_CurTime--;
        if (m_CurTime < 0)
        {
            CancelInvoke("Invoke_InverseTime");
            OnClickOK();
        }
        m_Label_Time.text = m_CurTime.ToString();
    }
    public void OnClickToggle(GameObject iObj)
    {
        // The index is the third underscore-separated part of the clicked object's name, so a name
        // like A_B_1 gives 1. It must be 0 to 2 to fit the arrays and the enum cast.
        int _TmpIndex = StringUtil.ToInt(iObj.name.Split('_')[2]);

        for (int i = 0; i < 3; i++)
        {
            m_SpriteCheckAy[i].SetActive(i == _TmpIndex);
            m_LabelCheckAy[i].fontSize = i == _TmpIndex ? 22 : 18;
            m_LabelCheckAy[i].color = i == _TmpIndex ? SelectColor : NormalColor;
        }
        m_DLType = (EBundleDLType)(byte)_TmpIndex;
    }
    public void OnClickOK()
    {
        // A Max choice is saved as Sample.
        if (m_DLType == EBundleDLType.Max)
        {
            Setting.Inst.SelectDLType = EBundleDLType.Sample;
        }
        else
        {
            Setting.Inst.SelectDLType = m_DLType;
            if (m_DLType == EBundleDLType.Full)
            {
                // Choosing Full also switches the sound language.
                Setting.Inst.SoundLanguage = ELanguage.Minnan;
            }
        }
        UIs.CloseUI<UIDLBox>();
    }
}
