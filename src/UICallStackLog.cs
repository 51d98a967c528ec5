/*
 * Shows the current call stack in a label, optionally after a message and a separator line, then
 * resizes the label's BoxCollider to the label's width and height.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using System.Reflection;

public class UICallStackLog : UIController
{
    public UILabel m_LogLabel;

    public void ShowLogDetial(string iLog = "")
    {
        this.SetActive(true);
        m_LogLabel.text = string.Empty;
        if (iLog != string.Empty)
        {
            m_LogLabel.text = string.Format("{0}\n\n{1}\n\n", iLog, "===================================");
        }
        m_LogLabel.text += "Call Stack：\n";
        StackTrace _StackTrace = new StackTrace();
        StackFrame[] _StackFrameAy = _StackTrace.GetFrames();
        int _Num = _StackFrameAy.Length;
        // Frames are numbered down from the frame count, so the first one listed, ShowLogDetial
        // itself, gets the highest number and the outermost caller gets 1.
        foreach (StackFrame _Item in _StackFrameAy)
        {
            m_LogLabel.text += string.Format("【{0}】{1}\n", _Num--, _Item.GetMethod().Name);
        }

        m_LogLabel.GetComponent<BoxCollider>().size = new Vector3(m_LogLabel.width, m_LogLabel.height, 0);
    }
}
