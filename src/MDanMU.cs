/*
 * One scrolling comment line: Init parents it to the comment group, and PlayDanMu shows the text
 * on a horizontal lane and restarts its position tween with the given duration.
 */
using UnityEngine;

public class MDanMU : MonoBehaviour
{
    #region Date
    public UILabel m_Lab;
    public TweenPosition m_Tween;
    #endregion


    #region Interface
    /// <summary>
    /// From and to share one y, so the tween only moves the line sideways along that lane.
    /// </summary>
    public void SetTweenPosY( float iY )
    {
        m_Tween.from.y = iY;
        m_Tween.to.y = iY;
    }

    public void Init( float iPosX, Transform iparent )
    {
        iparent.AddChild( transform );
        this.LocalScale( Vector3.one );
        this.LocalPostion( new Vector3( iPosX, 0 ) );
    }

    public void PlayDanMu( string iString, float iPosy, float iduration )
    {
        gameObject.SetActive( true );
        m_Lab.text = iString;
        SetTweenPosY( iPosy );
        m_Tween.duration = iduration;
        m_Tween.enabled = true;
        m_Tween.ResetToBeginning();
        m_Tween.PlayForward();
    }
    #endregion

}
