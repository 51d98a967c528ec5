/*
 * Tracks the drag layers of the town and world map. Each frame, Update sets the static dragStart
 * flag from the scroll views on the two panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 城鎮與世界地圖的拖曳層: m_2DDrag 拖動城鎮畫面, m_3DDrag 是世界地圖鏡頭的面板.
/// </summary>
public class UIJoystick : UIController
{
    public UIPanel m_2DDrag;
    public UIPanel m_3DDrag;

    /// <summary>手指正在拖曳畫面; 這時 AI 不接管主角.</summary>
    public static bool dragStart = false;

    void Update()
    {
        dragStart = IsDragging(m_2DDrag) || IsDragging(m_3DDrag);
    }

    private static bool IsDragging(UIPanel iPanel)
    {
        // A panel without a UIScrollView, or with a disabled one, counts as not dragging.
        UIScrollView scrollView = iPanel.GetComponent<UIScrollView>();
        return scrollView != null && scrollView.enabled && scrollView.isDragging;
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        // A hidden screen gets no Update calls, so the flag is cleared here or it would stay set.
        dragStart = false;
        return base.OnCloseUI(paramList);
    }
}
