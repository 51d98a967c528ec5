/*
 * Runs the win or lose banner that comes before the stage award panels, then calls back. OnOpenUI
 * reads the result and the callback. Each m_State assignment schedules the next step with Invoke:
 * Wait lasts 2 s, EffectFadeIn shows one of the two effects for 3.5 s while the background tween
 * runs, and End calls the callback.
 */
using UnityEngine;

public class UIStageAwardAct : UIController
{
    public delegate void EndCallBack();

    private enum EState
    {
        None,

        Wait,

        EffectFadeIn,

        End,
    };

    private const float ShowEffTime = 3.5f;

    [SerializeField]
    private TweenAlpha m_TweenA_EffBG;
    [SerializeField]
    private GameObject[] m_EffectsAy = new GameObject[2];

    private bool m_IsWin;
    /// <summary>
    /// Set from the second open parameter and called when End is entered.
    /// </summary>
    private EndCallBack m_EndCallBack = null;
    private byte m_DelayCount = 0;

    private EState State;
    private EState m_State
    {
        get { return State; }
        set
        {
            State = value;
            switch (State)
            {
                case EState.Wait:
                    Invoke("Wait", 2.0f);
                    break;

                case EState.EffectFadeIn:
                    Invoke("EffectEnd", ShowEffTime);
                    // Index 1 is the win effect and index 0 the lose effect; the win path also
                    // plays sound 3005 one second after 3006, through DelayAudio.
                    if (m_IsWin)
                    {
                        m_EffectsAy[0].SetActive(false);
                        m_EffectsAy[1].SetActive(true);
                        Audio.PlaySound(3006);
                        m_DelayCount = 0;
                        Invoke("DelayAudio", 1.0f);
                    }
                    else 
                    {
                        m_EffectsAy[0].SetActive(true);
                        m_EffectsAy[1].SetActive(false);                      
                        Audio.PlaySound(3037);
                    }
                    // The tween is stretched to ShowEffTime and restarted, so the background fade
                    // lasts exactly as long as the effect.
                    m_TweenA_EffBG.duration = ShowEffTime;
                    m_TweenA_EffBG.ResetToBeginning();
                    m_TweenA_EffBG.Play();
                    break;

                case EState.End:
                    m_EndCallBack();
                    break;
            }
        }
    }

    protected override void OnOpenUI(bool iCallByPrevius, object[] iParamList)
    {
        // Without parameters nothing starts and the base open is not called.
        if (iParamList.Length > 0)
        {
            m_IsWin = (bool)iParamList[0];

            if (iParamList.Length > 1)
            {
                m_EndCallBack = (EndCallBack)iParamList[1];
            }

            m_State = EState.Wait;
            m_EffectsAy[0].SetActive(false);
            m_EffectsAy[1].SetActive(false);
            base.OnOpenUI(iCallByPrevius, iParamList);
        }
    }

    protected override bool OnCloseUI( object[] iParamList)
    {
        m_EffectsAy[0].SetActive(false);
        m_EffectsAy[1].SetActive(false);

        return base.OnCloseUI(iParamList);
    }

    void Wait()
    {
        CancelInvoke("Wait");
        m_State = EState.EffectFadeIn;
    }

    void EffectEnd()
    {
        CancelInvoke("EffectEnd");
        m_State = EState.End;
    }

    void DelayAudio()
    {
        Audio.PlaySound(3005);
        ++m_DelayCount;
        // DelayAudio is scheduled with a single Invoke and m_DelayCount restarts at 0, so this
        // cancel is reached on the first call.
        if( m_DelayCount >= 1 )
        {
            CancelInvoke("DelayAudio");
        }
    }
}
