/*
 * Drives one numbered grid piece: setting m_Number updates its label and colours, and Update walks
 * the piece along a list of waypoints. Callers fill m_PathList and then call StartMove. Each frame
 * the piece steps toward the first waypoint, drops that waypoint once it is within 0.1, and clears
 * the move flag when the list is empty.
 */
using System.Collections.Generic;

using UnityEngine;

public class UIUnit: MonoBehaviour
{
    #region 常數
    private const byte CYCLE_NUM = 5;
    #endregion

    #region 參數
    /// <summary>
    /// 直的(視覺)
    /// </summary>
    public int m_IndexColumn;
    /// <summary>
    /// 橫的(視覺)
    /// </summary>
    public int m_IndexRow;
    /// <summary>
    /// 編號
    /// </summary>
    private int Number;

    /// 是否為旗幟
    public bool m_IsFlag;

    /// 數字顯示
    public UILabel m_NumberLabel;
    public UISprite m_IconSprite;

    /// 移動中
    private bool IsMove;

    /// 路徑清單
    public List<Vector3> m_PathList = new List<Vector3>();

    #endregion
    #region 成員方法
    #region 私用  
    #endregion
    #region 公開
    public int m_Number
    {
        get { return Number; }
        set
        {
            Number = value;
            // The label shows any value, but only 1 to 15 have colour cases.
            m_NumberLabel.text = Number.ToString();
            // Each number from 1 to 15 sets both the icon colour and the label effect colour. Any
            // other value leaves whatever colours were set before.
            switch (Number)
            {
                case 1:
                    m_IconSprite.color = new Color32(209, 172, 21, 255);
                    m_NumberLabel.effectColor = new Color32(197, 139, 33, 255);
                    break;
                case 2:
                    m_IconSprite.color = new Color32(0, 150, 60, 255);
                    m_NumberLabel.effectColor = new Color32(25, 115, 60, 255);
                    break;
                case 3:
                    m_IconSprite.color = new Color32(255, 95, 159, 255);
                    m_NumberLabel.effectColor = new Color32(182, 25, 65, 255);
                    break;
                case 4:
                    m_IconSprite.color = new Color32(0, 150, 255, 255);
                    m_NumberLabel.effectColor = new Color32(14, 100, 186, 255);
                    break;
                case 5:
                    m_IconSprite.color = new Color32(110, 50, 200, 255);
                    m_NumberLabel.effectColor = new Color32(142, 53, 186, 255);
                    break;
                case 6:
                    m_IconSprite.color = new Color32(231, 225, 44, 255);
                    m_NumberLabel.effectColor = new Color32(219, 139, 33, 255);
                    break;
                case 7:
                    m_IconSprite.color = new Color32(36, 188, 137, 255);
                    m_NumberLabel.effectColor = new Color32(56, 114, 78, 255);
                    break;
                case 8:
                    m_IconSprite.color = new Color32(255, 60, 80, 255);
                    m_NumberLabel.effectColor = new Color32(160, 30, 30, 255);
                    break;
                case 9:
                    m_IconSprite.color = new Color32(110, 200, 255, 255);
                    m_NumberLabel.effectColor = new Color32(60, 120, 190, 255);
                    break;
                case 10:
                    m_IconSprite.color = new Color32(163, 88, 202, 255);
                    m_NumberLabel.effectColor = new Color32(157, 28, 159, 255);
                    break;
                case 11:
                    m_IconSprite.color = new Color32(255, 200, 100, 255);
                    m_NumberLabel.effectColor = new Color32(220, 164, 83, 255);
                    break;
                case 12:
                    m_IconSprite.color = new Color32(164, 214, 116, 255);
                    m_NumberLabel.effectColor = new Color32(88, 146, 96, 255);
                    break;
                case 13:
                    m_IconSprite.color = new Color32(186, 0, 65, 255);
                    m_NumberLabel.effectColor = new Color32(189, 0, 4, 255);
                    break;
                case 14:
                    m_IconSprite.color = new Color32(50, 45, 193, 255);
                    m_NumberLabel.effectColor = new Color32(53, 16, 146, 255);
                    break;
                case 15:
                    m_IconSprite.color = new Color32(150, 115, 193, 255);
                    m_NumberLabel.effectColor = new Color32(109, 20, 148, 255);
                    break;
            }
        }
    }

    /// <summary>
    /// A plain wrapper over IsMove. Update clears it when the path runs out, and StartMove sets it.
    /// </summary>
    public bool m_IsMove
    {
        get { return IsMove; }
        set { IsMove = value; }
    }
    #endregion
    #endregion
    #region 事件
    #region Mono
    private void Update()
    {
        if (m_IsMove)
        {
            // Waypoints are consumed from the front, so m_PathList is followed in insertion order.
            if (m_PathList.Count > 0)
            {
                // Reaching a waypoint costs one frame of its own. From x 0 to a waypoint at x 100,
                // the piece reaches 30, 60, 90 and 100 in four frames, and the fifth frame removes
                // the waypoint.
                if (Vector3.Distance(transform.localPosition, m_PathList[0]) < 0.1f)
                {
                    m_PathList.RemoveAt(0);
                }
                else
                {
                    // The step is a fixed 30 local units per frame, not scaled by frame time, and
                    // MoveTowards never overshoots the target.
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_PathList[0], 30.0f);
                }
            }
            else
            {
                // Calling StartMove with an empty list clears the flag on the next Update.
                m_IsMove = false;
            }
        }
    }
    #endregion
    #region ButtonOnClick
    #endregion
    public void StartMove()
    {
        m_IsMove = true;
    }
    #region TimerEvent

    #endregion
    #endregion
}
