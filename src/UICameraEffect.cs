/*
 * Covers the screen with one colour for flashes and colour changes. Show sets the sprite's colour
 * first and its alpha second, so the alpha passed in replaces the colour's own alpha. The two
 * Start methods then tween that alpha with HOTween.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// 蓋住整個畫面的一片顏色, 用來閃光或變色.
/// </summary>
public class UICameraEffect : UIController
{
    public UISprite m_ScreenSprite;

    private void Show(Color iColor, float iAlpha)
    {
        m_ScreenSprite.color = iColor;
        m_ScreenSprite.alpha = iAlpha;
    }

    /// <summary>顏色由透明亮起再淡去, 前後各佔 iDuration 的一半.</summary>
    public void StartEmitColor(Color iColor, float iDuration, EaseType iFrontEase = EaseType.Linear, EaseType iBackEase = EaseType.Linear)
    {
        Show(iColor, 0f);
        // The fade-out tween is only created in the fade-in's OnComplete, so the two halves run
        // one after the other. For example, an iDuration of 1 gives 0.5 s rising to full alpha,
        // then 0.5 s falling back to zero.
        HOTween.To(m_ScreenSprite, iDuration * 0.5f, new TweenParms().Prop("alpha", 1f).Ease(iFrontEase).OnComplete(() =>
            HOTween.To(m_ScreenSprite, iDuration * 0.5f, new TweenParms().Prop("alpha", 0f).Ease(iBackEase))));
    }

    /// <summary>顏色立刻蓋滿畫面, 在 iDuration 內淡去; 出現是瞬間的, 所以 iFrontEase 不影響.</summary>
    public void StartColor(Color iColor, float iDuration, EaseType iFrontEase = EaseType.Linear, EaseType iBackEase = EaseType.Linear)
    {
        Show(iColor, 1f);
        HOTween.To(m_ScreenSprite, iDuration, new TweenParms().Prop("alpha", 0f).Ease(iBackEase));
    }
}
