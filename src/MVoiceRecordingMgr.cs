/*
 * Records microphone voice for up to ten seconds and plays back stored voice packets, muting
 * background music while either runs. Speak stamps the start time and starts the recorder.
 * FixedUpdate then drains the time bar and calls Stop once the limit passes, and Stop hands the
 * finished recording to TVoiceRecordingData. Play fetches a stored packet list by index and arms
 * FixedUpdate, which feeds one packet per fixed step until the list runs out. During recording or
 * playback the fixed time step drops to 0.02 and is set back to 0.033 afterwards, and the Chat
 * voice-playing flag follows playback.
 */
using UnityEngine;
using System.Collections.Generic;
using DaikonForge.VoIP;

public class MVoiceRecordingMgr : MonoBehaviour
{
    private const float MAX_RECORDING_TIME = 10f;

    public static MVoiceRecordingMgr Self;

    List<VoicePacketWrapper> m_CurData;
    VoiceRecording m_VoiceRecording;
    MicrophoneInputDevice m_MID;
    float m_StartRecordingTime;
    ushort m_PlayIndex;

    public GameObject m_RecordingObj;
    public UISprite m_RecordingTimeBar;
    public UILabel m_RecordingContent;

    public AudioSource m_NewRecord;
    public AudioSource m_OldRecord;
    public uint m_OldRecordID = 0;

    bool m_NewRecordPlaying = false;

    /// <summary>
    /// Gives seconds elapsed since Speak set m_StartRecordingTime, not seconds left. For example, a
    /// start at 5.0 read at 8.0 gives 3.
    /// </summary>
    public float m_RemainTime { get { return Time.time - m_StartRecordingTime; } }

    void Awake()
    {
        Self = this;
        // The recorder component is added here at runtime, while the microphone device must
        // already sit on the same object.
        m_VoiceRecording = gameObject.AddComponent<VoiceRecording>();
        m_MID = gameObject.GetComponent<MicrophoneInputDevice>();
        // Self is assigned before the object is deactivated, so callers can reach this manager
        // while FixedUpdate stays off until something activates it.
        gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        if (m_VoiceRecording.Speaking)
        {
            Audio.SetMusic(0, true);
            //加快FixedUpdate
            Time.fixedDeltaTime = 0.02f;
            // The bar drains from full to empty over the limit. At 3 seconds elapsed it shows (10
            // - 3) / 10 = 0.7, after Speak set it to 1.
            m_RecordingTimeBar.fillAmount = (MAX_RECORDING_TIME - m_RemainTime) / MAX_RECORDING_TIME;
            // Only passing the limit ends recording here, and it restores music volume and the
            // normal fixed step before stopping.
            if (m_RemainTime > MAX_RECORDING_TIME)
            {
                Audio.SetMusic(Singleton<Setting>.Inst.musicVolume, true);
                //回復FixedUpdate
                Time.fixedDeltaTime = 0.033f;
                Stop();
            }
        }
        else if (m_NewRecordPlaying)
        {
            Audio.SetMusic(0, true);
            Singleton<Chat>.Inst.m_IsVoicePlaying = true;
            Time.fixedDeltaTime = 0.02f;
            // One packet plays per fixed step, so at a 0.02 step fifty packets play each second.
            m_VoiceRecording.Play(m_CurData[m_PlayIndex]);
            m_PlayIndex++;
            // After the last packet, music, the Chat flag and the fixed step are restored, and
            // this branch stops running.
            if (m_PlayIndex >= m_CurData.Count)
            {
                Audio.SetMusic(Singleton<Setting>.Inst.musicVolume, true);
                Singleton<Chat>.Inst.m_IsVoicePlaying = false;
                //回復FixedUpdate
                Time.fixedDeltaTime = 0.033f;
                m_NewRecordPlaying = false;
            }
        }
        else if (m_OldRecord.isPlaying)
        {
            Audio.SetMusic(0, true);
            Singleton<Chat>.Inst.m_IsVoicePlaying = true;
        }
        else
        {
            // When idle, music volume is restored only if music is enabled in settings.
            if (Singleton<Setting>.Inst.musicEnable) Audio.SetMusic(Singleton<Setting>.Inst.musicVolume, true);
            Singleton<Chat>.Inst.m_IsVoicePlaying = false;
        }
    }

    public void Stop()
    {
        m_RecordingObj.SetActive(false);
        // Whatever the recorder returns on stopping is passed to TVoiceRecordingData for storage.
        Singleton<TVoiceRecordingData>.Inst.Hold(m_VoiceRecording.Stop());
    }

    public void Speak()
    {
        // The prompt text is filled in only when the label is empty, so a caller's text is kept.
        if (m_RecordingContent.text == string.Empty) m_RecordingContent.text = Text.Get(2235);
        m_RecordingTimeBar.fillAmount = 1;
        m_RecordingObj.SetActive(true);
        m_StartRecordingTime = Time.time;
        m_VoiceRecording.ResetMicrophone();
        m_VoiceRecording.Speak();
    }

    public bool Play(uint iIndex)
    {
        // A null or empty packet list returns false and also cancels any playback in progress.
        m_CurData = Singleton<TVoiceRecordingData>.Inst.GetVoiceData(iIndex);

        if (m_CurData != null && m_CurData.Count > 0)
        {
            // The player is reset and the index rewound before FixedUpdate starts feeding packets.
            // m_OldRecordID remembers which index is playing.
            m_VoiceRecording.ResetAudioPlayer();
            m_PlayIndex = 0;
            m_NewRecordPlaying = true;
            m_OldRecordID = iIndex;
            return true;
        }
        else
        {
            m_NewRecordPlaying = false;
            return false;
        }
    }
}
