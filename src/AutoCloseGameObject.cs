/*
 * Hides every renderer handed to Init when BeTrigger runs, then shows them all again and removes
 * this component once about one second of frame time has passed since the last trigger. Init must
 * come first, because Update does nothing until it has run.
 */
using UnityEngine;

public class AutoCloseGameObject : ClearSightEvent
{
    const float m_DisapearTime = 1.0f;
    Renderer[] mRenders;
    float m_DisapearCount = 0;
    bool isInit;

    public override void Init( Renderer[] renderers )
    {
        mRenders = renderers;
        isInit = true;
    }

    public override void BeTrigger()
    {
        for ( int i = 0; i < mRenders.Length; ++i )
        {
            mRenders[i].enabled = false;
        }
        // Each new trigger restarts the one-second countdown, so repeated triggers keep the
        // renderers hidden.
        m_DisapearCount = 0;
    }

    void Update()
    {
        if ( !isInit )
        {
            return;
        }

        if ( m_DisapearTime > m_DisapearCount )
        {
            m_DisapearCount += Time.deltaTime;
        }
        else
        {
            for ( int i = 0; i < mRenders.Length; ++i )
            {
                mRenders[i].enabled = true;
            }
            Destroy( this );
        }
    }
}
