/*
 * Switches background music while the event runs. FireEvent starts m_BGMusic_ID, PauseEvent stops
 * it and ResumeEvent starts it again. EndEvent hands over to m_ContinueBGMusic_ID, unless that id
 * is 0, in which case nothing new is started.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEvent("Custom/Audio/Event_PlayBGM")]
    [USequencerFriendlyName("Event_PlayBGM")]
    public class Event_PlayBGM : USEventBase
    {
        public int m_BGMusic_ID;
        public int m_ContinueBGMusic_ID;

        void Start()
        {
            // A negative Duration is turned into 1 second so that the event has an end, which
            // EndEvent needs in order to run.
            if ( Duration < 0 )
            {
                Duration = 1;
            }
        }

        public override void FireEvent()
        {
            m_ContinueBGMusic_ID = m_ContinueBGMusic_ID != 0 ? m_ContinueBGMusic_ID : 0;
            Audio.PlayMusic( ( System.UInt16 )m_BGMusic_ID, 0f );
        }

        public override void ProcessEvent( float deltaTime )
        {
        }

        public override void ResumeEvent()
        {
            Audio.PlayMusic( ( System.UInt16 )m_BGMusic_ID, 0f );
        }

        public override void PauseEvent()
        {
            Audio.StopMusic( ( System.UInt16 )m_BGMusic_ID );
        }

        public override void EndEvent()
        {
            if ( m_ContinueBGMusic_ID == 0 )
            {
                return;
            }
            Audio.PlayMusic( ( System.UInt16 )m_ContinueBGMusic_ID, 0f );
        }
    }
}
