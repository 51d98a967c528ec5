/*
 * Plays a sound clip, looked up by numeric id, on an AudioSource this event adds to itself at
 * runtime. Awake may remap the id and then starts an asynchronous load. LoadAudioCallback
 * completes the load, and until it does, Update keeps stopping the sequence. Fire, Stop, Pause and
 * Resume drive the source directly.
 */
using System;
using UnityEngine;

namespace WellFired
{
    [USequencerEventHideDuration]
    [USequencerFriendlyName( "Event_PlayAudio" )]
    [USequencerEvent( "Custom/Audio/Event_PlayAudio" )]
    public class Event_PlayAudio : USEventBase
    {
        public int id;
        public bool loop;
        AudioSource m_AudioSource;
        public float time = 1.0f;

        void Awake()
        {
            // Outside play mode no source is created and nothing is loaded, so the other methods
            // do nothing.
            if ( !Application.isPlaying )
            {
                return;
            }
            if ( m_AudioSource == null )
            {
                m_AudioSource = this.AddComponent<AudioSource>();
            }

            // Ids from 8101 to 8500 are shifted by 400 when the player's gender byte is 0, so 8200
            // becomes 8600.
            if ( id > 8100 && id < 8501 && ( byte )( Singleton<Role>.Inst.appearanceData.gender ) == 0 )
            {
                id = id + 400;
            }
            CoroutineMgr.StartCoroutineEx( Audio.GetClip( ( System.UInt16 )id, LoadAudioCallback ) );
            // The count goes up once for each pending load and comes back down in
            // LoadAudioCallback.
            m_LoadingCount++;
        }

        public void Update()
        {
            if ( !Application.isPlaying )
            {
                return;
            }

            if ( m_LoadingCount != 0 )
            {
                // The sequence is held stopped for as long as a load is still pending, which keeps
                // it from running before the clip is ready.
                Sequence.Stop();
            }
        }

        void LoadAudioCallback( AudioClip iAudioClip )
        {
            m_LoadingCount--;
            m_AudioSource.clip = iAudioClip;
            m_AudioSource.playOnAwake = false;
        }

        public override void FireEvent()
        {
            if ( !m_AudioSource )
            {
                return;
            }
            // Each fire rewinds to the start and applies the current sound settings, mute and
            // volume.
            m_AudioSource.time = 0;
            m_AudioSource.loop = loop;
            m_AudioSource.mute = !Singleton<Setting>.Inst.soundEnable;
            m_AudioSource.volume = Singleton<Setting>.Inst.soundVolume;
            //動畫播放時，在暫停狀態下不播放實際聲音
            if ( !Sequence.IsPlaying )
            {
                return;
            }
            m_AudioSource.Play();
        }

        public override void ProcessEvent( float deltaTime )
        {
        }

        public override void StopEvent()
        {
            if ( m_AudioSource )
            {
                m_AudioSource.Stop();
            }
        }

        public override void PauseEvent()
        {
            if ( m_AudioSource )
            {
                m_AudioSource.Pause();
            }
        }

        public override void ResumeEvent()
        {
            if ( m_AudioSource )
            {
                m_AudioSource.UnPause();
            }
        }
    }
}
