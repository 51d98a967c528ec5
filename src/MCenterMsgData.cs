/*
 * Drives one centre popup: Show writes the text, stacks the label and its background by the call
 * index, sizes the background to the text and restarts all five tweens from their start, while End
 * hides the label, background and object again. UIMessage keeps six of these in rotation.
 */
using UnityEngine;


// 中间弹窗ui
public class MCenterMsgData : MonoBehaviour 
{
    // ----------------------------------------- Data -------------------------------------------

    // 界面
    [SerializeField]
    private UILabel m_Label;
    [SerializeField]
    private UISprite m_Sprite;
    [SerializeField]
    private TweenAlpha m_TweenAlpha;
    [SerializeField]
    private TweenScale m_TweenScale;
    [SerializeField]
    private TweenPosition m_TweenPosition;
    [SerializeField]
    private TweenAlpha m_BGTweenAlpha;
    [SerializeField]
    private TweenPosition m_BGTweenPosition;

    // 数据
    byte BaseDepth = 12;
    
    
    // ----------------------------------- Outer Interface --------------------------------------------

    public  void Show(string iStr, int iIndex)
    {
        // 界面
        gameObject.SetActive(true);
        
        m_Label.text = iStr;
        m_Label.gameObject.SetActive(true);
        // Each index step adds two to the depth, so a later popup's pair draws above the earlier
        // one: index 2 gives label 16 and background 15.
        m_Label.depth = BaseDepth+ iIndex*2;

        if (m_Sprite == null)
        {
            // The background is looked up among the label's children only when none was assigned,
            // and the result is kept for later calls.
            m_Sprite = m_Label.GetComponentInChildren<UISprite>();
        }
        m_Sprite.SetActive(true);

        // The background is 30 wider than the rendered text, leaving 15 on each side.
        m_Sprite.width = m_Label.width + 30;
        m_Sprite.depth = m_Label.depth-1;

        // Every tween is reset before playing, so a reused popup always starts its animation from
        // the beginning.
        m_TweenAlpha.ResetToBeginning();
        m_TweenAlpha.PlayForward();

        m_TweenScale.ResetToBeginning();
        m_TweenScale.PlayForward();

        m_TweenPosition.ResetToBeginning();
        m_TweenPosition.PlayForward();

        m_BGTweenAlpha.ResetToBeginning();
        m_BGTweenAlpha.PlayForward();

        m_BGTweenPosition.ResetToBeginning();
        m_BGTweenPosition.PlayForward();
    }

    public void End()
    {
        // 界面
        m_Label.gameObject.SetActive(false);
        m_Sprite.SetActive(false);

        gameObject.SetActive(false);

    }

    /// <summary>
    /// Returns how long the text fade lasts, in the tween's own time units.
    /// </summary>
    public float GetAlpahTime()
    {
        return m_TweenAlpha.duration;
    }
}
