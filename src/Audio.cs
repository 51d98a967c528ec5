/*
 * Plays three kinds of audio through Unity AudioSources: a pool of at most 20 short sounds, one
 * looping music track and one dialog track, each held by an Audio component on its own GameObject.
 * Public static calls start coroutines through CoroutineMgr. Each coroutine first asks clipManager
 * for the clip and, failing that, loads it by asset name through RMS into the static
 * AudioResources cache. The pool lives in the first m_AudioCount slots of playingAudios. GetAudio
 * hands slots out, isTaken reserves a slot while its clip loads, and OnDestroy compacts the array.
 * Music and dialog fade in and out by frame time.
 */
#define DEBUG_LEVEL_ERROR
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Audio : MonoBehaviourEx
{
    public delegate void LoadAudioClipCallback(AudioClip iAudioClip);

    /// <summary>
    /// Upper bound on pooled normal sounds. GetAudio creates new objects until this many exist,
    /// then recycles existing ones.
    /// </summary>
    private const int MAX_AUDIO_PLAY = 20;

    /// <summary>
    /// Key of the clip this Audio holds from clipManager. The value 0 means none, which is why
    /// callers test audioId &gt; 0 before releasing.
    /// </summary>
    public ushort audioId;
    public AudioSource audioSource;
    /// <summary>
    /// Time.time of the last assignment. When no slot is free, GetAudio recycles the slot with the
    /// smallest value.
    /// </summary>
    private float lastUsedTime;
    /// <summary>
    /// Set while a slot is reserved for a sound that is still loading, so GetAudio's idle search
    /// skips it. It is cleared when the sound starts, when the load fails, or by Update once the
    /// source plays.
    /// </summary>
    private bool isTaken;

    /// <summary>
    /// Only indices below m_AudioCount are filled, and OnDestroy keeps them contiguous.
    /// </summary>
    private static Audio[] playingAudios = new Audio[MAX_AUDIO_PLAY];
    private static int m_AudioCount = 0;
    private static Audio currentMusic;
    static Audio m_DialogSound;
    private ResourceManagement.AssetManager<ushort, AudioClip>.OnAssetResign _onClipResign;
    /// <summary>
    /// Handler given to clipManager on allocation and release. When the asset under this Audio's
    /// key is resigned, the source is stopped and its clip cleared, so it never holds a dropped
    /// clip.
    /// </summary>
    private void OnClipResign(ResourceManagement.AssetManager<ushort, AudioClip>.AssetResource asset)
    {
        if (asset.key == this.audioId)
        {
            this.audioId = 0;
            this.audioSource.Stop();
            this.audioSource.clip = null;
        }
    }

    static GameObject instance;
    /// <summary>
    /// Lazily created GameObject that hosts the clip manager and parents the music, dialog and idle
    /// sound objects. DontDestroyOnLoad keeps it across scene loads. The !instance test uses
    /// Unity's destroyed-object check, so a destroyed holder is recreated.
    /// </summary>
    private static GameObject m_AudioCache
    {
        get
        {
            if (!instance)
            {
                instance = new GameObject("AudioCache");
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    static AudioClipManager clipMgr;
    /// <summary>
    /// Created on first access as a component on the cache object.
    /// </summary>
    public static AudioClipManager clipManager
    {
        get
        {
            if (clipMgr == null)
            {
                clipMgr = m_AudioCache.AddComponent<AudioClipManager>();
            }
            return clipMgr;
        }
    }

    /// <summary>
    /// Clips loaded through RMS, keyed by asset name. This code only adds entries and never removes
    /// them.
    /// </summary>
    static Dictionary<string, UnityEngine.Object> AudioResources = new Dictionary<string, UnityEngine.Object>();

    void Awake()
    {
        // Stored once so the same delegate reference is passed to both AllocAsset and
        // ReleaseAsset.
        _onClipResign = OnClipResign;
    }

    void Update()
    {
        // A source that has started playing no longer needs its reservation.
        if (audioSource.isPlaying && isTaken)
        {
            isTaken = false;
        }
    }

    bool quitting = false;
    void OnApplicationQuit()
    {
        // Lets OnDestroy skip clip releases and pool bookkeeping while the application shuts down.
        quitting = true;
    }

    void OnDestroy()
    {
        if (quitting)
            return;
        if (audioId > 0)
        {
            // The music clip is not released here; PlayBGM releases it when it switches tracks.
            if (this != currentMusic)
                clipManager.ReleaseAsset(audioId, _onClipResign);
        }
        if (m_AudioCount <= 0)
            return;

        // Swap-remove: the last filled slot moves into the freed one. Example: with 5 entries and
        // this Audio at index 1, the entry at index 4 moves to 1, index 4 becomes null and the
        // count drops to 4.
        int iIndex = -1;
        for (int i = 0; i < m_AudioCount; i++)
        {
            if (playingAudios[i].Equals(this))
            {
                iIndex = i;
                break;
            }
        }
        if (iIndex == -1)
            return;
        Audio tempAudio = playingAudios[m_AudioCount - 1];
        playingAudios[m_AudioCount - 1] = null;
        playingAudios[iIndex] = tempAudio;
        m_AudioCount--;
    }

    #region - Public Functions -

    /// <summary>
    /// Destroys every pooled sound object that is not playing. Unity delays Destroy until after the
    /// current frame's update, so OnDestroy does not compact the array while this loop runs.
    /// </summary>
    public static void DestroySound()
    {
        for (int i = 0; i < playingAudios.Length; i++)
        {
            if (playingAudios[i] != null && !playingAudios[i].audioSource.isPlaying)
            {
                GameObject.Destroy(playingAudios[i].gameObject);
            }
        }
    }

    // Dialog
    public static void PlayDialogSound(ushort iSoundID)
    {
        // An id of 0 fades out and stops the current dialog instead of playing anything.
        CoroutineMgr.StartCoroutineEx(DialogSound(iSoundID));
    }
    public static void StopDialogSound()
    {
        if (m_DialogSound != null && m_DialogSound.audioSource.isPlaying)
            m_DialogSound.audioSource.Stop();
    }
    public static void StopDialogSound(ushort iSoundID)
    {
        if (m_DialogSound != null && m_DialogSound.audioId == iSoundID && m_DialogSound.audioSource.isPlaying)
            m_DialogSound.audioSource.Stop();
    }
    public static bool PlayingDialogSound()
    {
        if (m_DialogSound != null && m_DialogSound.audioSource.isPlaying)
            return m_DialogSound.audioSource.isPlaying;
        return false;
    }
    public static bool PlayingDialogSound(ushort iSoundID)
    {
        if (m_DialogSound != null && m_DialogSound.audioId == iSoundID && m_DialogSound.audioSource.isPlaying)
            return m_DialogSound.audioSource.isPlaying;
        return false;
    }

    // Music
    public static void PlayMusic(ushort iMusicID, float iStartTime = 0)
    {
        // With iMusicID 0, a start time of -1 fades out and stops the music, and a start time of 0
        // does nothing.
        CoroutineMgr.StartCoroutineEx(PlayBGM(iMusicID, iStartTime));
    }

    public static void StopMusic(ushort iMusicID)
    {
        if (currentMusic != null && currentMusic.audioId == iMusicID)
            currentMusic.audioSource.Stop();
    }

    // Normal Sound
    public static void PlaySound(ushort iSoundID, Transform iBeloneTransform = null, float iStartDelay = 0)
    {
        // Normal sounds always start at time 0 and never loop.
        CoroutineMgr.StartCoroutineEx(PlayAudio(iSoundID, 0, iStartDelay, false, iBeloneTransform));
    }
    public static void StopSound(ushort iSoundID)
    {
        // Scans all 20 slots; the null slots beyond m_AudioCount are skipped.
        for (int i = 0; i < playingAudios.Length; i++)
        {
            if (playingAudios[i] != null && playingAudios[i].audioId == iSoundID && playingAudios[i].audioSource.isPlaying)
                playingAudios[i].audioSource.Stop();
        }
    }
    public static bool PlayingNormalSound(ushort iSoundID)
    {
        for (int i = 0; i < playingAudios.Length; i++)
        {
            if (playingAudios[i] != null && playingAudios[i].audioId == iSoundID && playingAudios[i].audioSource.isPlaying)
                return playingAudios[i].audioSource.isPlaying;
        }
        return false;
    }

    /// <summary>
    /// Fills iTempObject.data either from the name cache or by loading through RMS. If the load
    /// fails, data stays null and nothing is cached.
    /// </summary>
    private static IEnumerator GetAudioAsset(RMSUnityObject iTempObject, string iAssetName)
    {
        if (AudioResources.ContainsKey(iAssetName))
        {
            iTempObject.data = AudioResources[iAssetName];
        }
        else
        {
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<AudioClip>(iAssetName, iTempObject)).coroutine;
            if (iTempObject.data == null)
                yield break;
            // Checked again because another coroutine may have cached the same name while this one
            // waited. Dictionary.Add throws on a duplicate key.
            if (!AudioResources.ContainsKey(iAssetName))
                AudioResources.Add(iAssetName, iTempObject.data);
        }
    }

    /// <summary>
    /// Synchronous lookup. It returns the clip clipManager already holds, or else loads it straight
    /// from Resources; for example, id 42 gives the path "Audio/00042". The Resources path does not
    /// allocate the clip in clipManager.
    /// </summary>
    public static AudioClip GetClip(ushort iAudioID)
    {
        var r = clipManager.GetClip(iAudioID);
        if (r == null)
            r = Resources.Load<AudioClip>("Audio/" + iAudioID.ToString("00000"));
        return r;
    }

    /// <summary>
    /// Asynchronous form. The callback, if given, runs with null when the asset is not found.
    /// </summary>
    public static IEnumerator GetClip(ushort audioId, LoadAudioClipCallback iCallback)
    {
        RMSUnityObject _RMSObject = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(GetAudioAsset(_RMSObject, Function.GetAudioAssetName(audioId))).coroutine;

        if (iCallback != null)
            iCallback(_RMSObject.data as AudioClip);
    }

    /// <summary>
    /// Returns a pool slot. Below the cap it creates and appends a new source, returned without
    /// isTaken set. Otherwise it takes the first slot that is neither reserved nor playing. As a
    /// last resort it takes the slot with the oldest lastUsedTime, even if that slot is playing or
    /// reserved. Example: a full pool, all playing, with lastUsedTime 3.0, 1.5 and 2.2 picks the
    /// 1.5 slot.
    /// </summary>
    static Audio GetAudio()
    {
        if (m_AudioCount < playingAudios.Length)
        {
            GameObject _Audio = new GameObject();
            AudioSource _AudioSource = _Audio.AddComponent<AudioSource>();
            // Created muted; PlayAudio sets mute from the sound setting just before playing.
            _AudioSource.mute = true;
            _AudioSource.loop = false;
            _AudioSource.time = 0;
            _AudioSource.playOnAwake = false;
            Audio ret = _Audio.AddComponent<Audio>();
            ret.audioSource = _AudioSource;
            playingAudios[m_AudioCount++] = ret;
            return ret;
        }
        else
        {
            for (int i = 0; i < m_AudioCount; i++)
            {
                Audio audio = playingAudios[i];
                if (audio.isTaken)
                {
                    continue;
                }
                if (!audio.audioSource.isPlaying)
                {
                    audio.isTaken = true;
                    return audio;
                }
            }
            // Reached only when every slot is reserved or playing.
            Audio ret = playingAudios[0];
            float min = ret.lastUsedTime;
            for (int i = 1; i < m_AudioCount; i++)
            {
                Audio audio = playingAudios[i];
                if (audio.lastUsedTime < min)
                {
                    min = audio.lastUsedTime;
                    ret = audio;
                }
            }
            ret.isTaken = true;
            ret.lastUsedTime = Time.time;
            return ret;
        }
    }

    static IEnumerator PlayBGM(ushort iAudio_Id, float startTime)
    {
        // Id 0 is a control value rather than a clip.
        if (iAudio_Id == 0 && startTime == 0)
            yield break;
        else if (iAudio_Id == 0 && startTime == -1)
        {
            if (currentMusic != null && currentMusic.audioSource.isPlaying)
            {
                yield return CoroutineMgr.StartCoroutineEx(FadeOut(currentMusic.audioSource)).coroutine;
                currentMusic.audioSource.Stop();
            }
            yield break;
        }

        // If the same track is already playing, the call is skipped and startTime is ignored.
        if (currentMusic && currentMusic.audioId == iAudio_Id && currentMusic.audioSource.isPlaying)
            yield break;
        ResourceManagement.AssetManager<ushort, AudioClip>.AllocAssetResult res = new ResourceManagement.AssetManager<ushort, AudioClip>.AllocAssetResult();
        // OnDemand allocation with no resign handler. If clipManager yields no asset, the clip is
        // loaded by name through GetAudioAsset.
        yield return clipManager.AllocAsset(iAudio_Id, ResourceManagement.ResAllocKind.OnDemand, res);
        AudioClip _AudioClip = null;
        if (res.result.asset == null)
        {
            RMSUnityObject _Object = new RMSUnityObject();
            yield return CoroutineMgr.StartCoroutineEx(GetAudioAsset(_Object, Function.GetAudioAssetName(iAudio_Id))).coroutine;
            _AudioClip = _Object.data as AudioClip;
            if (_AudioClip == null)
            {
                D.LogWarning(" *** Can't Find AudioID: " + iAudio_Id);
                yield break;
            }
        }
        else
        {
            _AudioClip = res.result.asset;
        }

        AudioSource _AudioSource;
        // The single music object is reused. The old track fades out before the new clip starts,
        // and its clip is released.
        if (currentMusic != null)
        {
            _AudioSource = currentMusic.audioSource;

            if (_AudioSource.isPlaying)
            {
                yield return CoroutineMgr.StartCoroutineEx(FadeOut(_AudioSource)).coroutine;
                _AudioSource.Stop();
            }
            if (currentMusic.audioId > 0)
            {
                clipManager.ReleaseAsset(currentMusic.audioId);
            }
        }
        else
        {
            // The first call creates the music object with a looping source.
            GameObject _BGMusic = new GameObject("BGMusic_" + iAudio_Id.ToString("00000"));
            _AudioSource = _BGMusic.AddComponent<AudioSource>();
            _AudioSource.loop = true;
            _AudioSource.playOnAwake = false;
            _AudioSource.volume = Setting.Inst.musicVolume;
            currentMusic = _BGMusic.AddComponent<Audio>();
            currentMusic.audioSource = _AudioSource;
        }
        currentMusic.audioId = iAudio_Id;
        Transform tm = currentMusic.transform;
        // Parented under the persistent cache, so the music survives scene loads.
        tm.parent = m_AudioCache.transform;
        tm.name = "BGMusic_" + currentMusic.audioId.ToString("00000");
        tm.localPosition = Vector3.zero;
        tm.localScale = Vector3.one;
        tm.localRotation = Quaternion.identity;
        _AudioSource.mute = !Setting.Inst.musicEnable;
        _AudioSource.time = startTime;
        // Starts silent and fades in. FadeIn ramps toward the sound volume, so the music volume is
        // applied afterwards.
        _AudioSource.volume = 0;
        _AudioSource.clip = _AudioClip;
        _AudioSource.Play();
        yield return CoroutineMgr.StartCoroutineEx(FadeIn(_AudioSource)).coroutine;
        // Another PlayBGM may have switched tracks during the fade. Only a call whose id still
        // matches sets the final volume.
        if (currentMusic.audioId == iAudio_Id)
        {
            _AudioSource.volume = Setting.Inst.musicVolume;
        }
    }

    static IEnumerator PlayAudio(ushort iAudioID, float startTime, float iStartDelay, bool iLoop, Transform beloneTransform)
    {
        if (iAudioID == 0)
            yield break;
        Audio audio = GetAudio();
        if (audio == null)
        {
            D.LogWarning(" Can't Get Audio. ");
            yield break;
        }
        AudioSource audioSource = audio.audioSource;
        // GetAudio may return a slot that is still playing another sound. That sound is stopped
        // and its clip released before the new one loads.
        if (audio.audioId > 0)
        {
            audio.isTaken = true;
            audioSource.Stop();
            clipManager.ReleaseAsset(audio.audioId, audio._onClipResign);
            audio.audioId = 0;
        }

        ResourceManagement.AssetManager<ushort, AudioClip>.AllocAssetResult res = new ResourceManagement.AssetManager<ushort, AudioClip>.AllocAssetResult();
        // Disposable allocation with the slot's resign handler, so if the manager drops this clip,
        // the slot is stopped and cleared.
        yield return clipManager.AllocAsset(iAudioID, ResourceManagement.ResAllocKind.Disposable, res, audio._onClipResign);
        AudioClip _AudioClip = null;
        if (res.result.asset == null)
        {
            RMSUnityObject _Object = new RMSUnityObject();
            yield return CoroutineMgr.StartCoroutineEx(GetAudioAsset(_Object, Function.GetAudioAssetName(iAudioID))).coroutine;
            _AudioClip = _Object.data as AudioClip;
            if (_AudioClip == null)
            {
                audio.isTaken = false;
                D.LogWarning(" *** Can't Find AudioID: " + iAudioID);
                yield break;
            }
        }
        else
        {
            _AudioClip = res.result.asset;
        }

        // Unity's destroyed-object check. The slot's object can be destroyed while it loads, for
        // example by DestroySound, since a loading slot is not playing.
        if (!audio)
        {
            D.LogError("audio destroy");
            yield break;
        }

        if (iStartDelay > 0)
            yield return new WaitForSeconds(iStartDelay);
        audio.isTaken = false;
        audio.gameObject.name = "Audio_" + iAudioID.ToString("00000");
        audio.audioId = iAudioID;
        audio.lastUsedTime = Time.time;
        Transform _AudioTransform = audio.transform;
        // Parenting to an active owner makes the sound follow it; an inactive or missing owner
        // falls back to the cache.
        if (beloneTransform && beloneTransform.gameObject.activeInHierarchy)
        {
            _AudioTransform.parent = beloneTransform;
        }
        else
        {
            _AudioTransform.parent = m_AudioCache.transform;
        }
        _AudioTransform.localPosition = Vector3.zero;
        _AudioTransform.localRotation = Quaternion.identity;
        _AudioTransform.localScale = Vector3.one;
        audioSource.mute = !Setting.Inst.soundEnable;
        audioSource.time = startTime;
        audioSource.volume = Setting.Inst.soundVolume;
        audioSource.clip = _AudioClip;
        audioSource.loop = iLoop;
        audioSource.Play();
        // After a one-shot clip ends, the object moves back under the cache so it no longer sits
        // in the owner's hierarchy. This is skipped if the slot was meanwhile reused for another
        // id.
        if (!iLoop)
        {
            yield return new WaitForSeconds(_AudioClip.length);
            if (_AudioTransform != null && audio.audioId == iAudioID)
                _AudioTransform.parent = m_AudioCache.transform;
        }
    }

    static IEnumerator DialogSound(ushort iSoundID)
    {
        if (iSoundID == 0)
        {
            if (m_DialogSound != null && m_DialogSound.audioSource.isPlaying)
            {
                yield return CoroutineMgr.StartCoroutineEx(FadeOut(m_DialogSound.audioSource)).coroutine;
                m_DialogSound.audioSource.Stop();
            }
            yield break;
        }
        ResourceManagement.AssetManager<ushort, AudioClip>.AllocAssetResult res = new ResourceManagement.AssetManager<ushort, AudioClip>.AllocAssetResult();
        yield return clipManager.AllocAsset(iSoundID, ResourceManagement.ResAllocKind.OnDemand, res);
        AudioClip _AudioClip = null;
        if (res.result.asset == null)
        {
            RMSUnityObject _Object = new RMSUnityObject();
            yield return CoroutineMgr.StartCoroutineEx(GetAudioAsset(_Object, Function.GetAudioAssetName(iSoundID))).coroutine;
            _AudioClip = _Object.data as AudioClip;
            if (_AudioClip == null)
                yield break;
        }
        else
        {
            _AudioClip = res.result.asset;
        }

        AudioSource _AudioSource;
        if (m_DialogSound != null)
        {
            _AudioSource = m_DialogSound.audioSource;
            if (_AudioSource.isPlaying)
            {
                yield return CoroutineMgr.StartCoroutineEx(FadeOut(_AudioSource)).coroutine;
                _AudioSource.Stop();
            }
            // The previous dialog clip is released only when the new clip came from clipManager; a
            // clip from the name cache skips the release.
            if (m_DialogSound.audioId > 0 && res.result.asset != null)
            {
                clipManager.ReleaseAsset(m_DialogSound.audioId);
            }
        }
        else
        {
            // The first call creates the dialog object with a non-looping source.
            GameObject _DialogSound = new GameObject("DialogSound_" + iSoundID.ToString("00000"));
            _AudioSource = _DialogSound.AddComponent<AudioSource>();
            _AudioSource.loop = false;
            _AudioSource.playOnAwake = false;
            _AudioSource.volume = 1f;
            m_DialogSound = _DialogSound.AddComponent<Audio>();
            m_DialogSound.audioSource = _AudioSource;
        }
        m_DialogSound.audioId = iSoundID;
        Transform tm = m_DialogSound.transform;
        tm.parent = m_AudioCache.transform;
        tm.name = "DialogSound_" + m_DialogSound.audioId.ToString("00000");
        tm.localPosition = Vector3.zero;
        tm.localRotation = Quaternion.identity;
        tm.localScale = Vector3.one;
        _AudioSource.mute = !Setting.Inst.soundEnable;
        _AudioSource.time = 0;
        // Starts silent; FadeIn ramps it up to the sound volume.
        _AudioSource.volume = 0;
        _AudioSource.clip = _AudioClip;
        _AudioSource.Play();
        yield return CoroutineMgr.StartCoroutineEx(FadeIn(_AudioSource)).coroutine;
        // A newer dialog call may have replaced the clip during the fade. Only a call whose id
        // still matches sets the final volume.
        if (m_DialogSound.audioId == iSoundID)
        {
            _AudioSource.volume = Setting.Inst.soundVolume;
        }
    }

    /// <summary>
    /// Raises the volume by frame time, so going from 0 to 1 takes about one second. The last step
    /// can pass the target: at 0.49 with a target of 0.5 and a 0.016 s frame, it ends at 0.506. It
    /// stops early if the source is destroyed.
    /// </summary>
    static IEnumerator FadeIn(AudioSource iAudioSource)
    {
        float _AudioVolume = iAudioSource.volume;
        while (iAudioSource != null && _AudioVolume < Setting.Inst.soundVolume)
        {
            _AudioVolume += Time.deltaTime;
            iAudioSource.volume = _AudioVolume;
            yield return null;
        }
    }

    /// <summary>
    /// Lowers the volume by frame time until it reaches 0 or below; from a volume of 1 this takes
    /// about a second.
    /// </summary>
    static IEnumerator FadeOut(AudioSource iAudioSource)
    {
        float _AudioVolume = iAudioSource.volume;
        while (iAudioSource != null && _AudioVolume > 0)
        {
            _AudioVolume -= Time.deltaTime;
            iAudioSource.volume = _AudioVolume;
            yield return null;
        }
    }

    /// <summary>
    /// SetMusic
    /// </summary>
    /// <param name="iVolume">Volume 音乐音量.</param>
    /// <param name="iMusicEnable">Music enable.</param>
    public static void SetMusic(float iVolume, bool iMusicEnable = true)
    {
        // Changes only the live music source. Setting is not written, so the next PlayBGM reads
        // its volume and enable flags from Setting again.
        if (currentMusic != null)
        {
            currentMusic.audioSource.mute = !iMusicEnable;
            currentMusic.audioSource.volume = iVolume;
        }
    }

    /// <summary>
    /// SetSound
    /// </summary>
    /// <param name="iVolume">Volume 音效音量.</param>
    /// <param name="iSoundEnable">Sound enable.</param>
    public static void SetSound(float iVolume, bool iSoundEnable = true)
    {
        // Applies to pooled sounds and to NGUI's sound volume, which becomes 0 when sound is
        // disabled. The dialog source is not touched.
        int tempLength = m_AudioCount;
        for (int i = 0; i < tempLength; i++)
        {
            Audio _Audio = playingAudios[i];
            _Audio.audioSource.mute = !iSoundEnable;
            _Audio.audioSource.volume = iVolume;
        }
        NGUITools.soundVolume = iSoundEnable ? iVolume : 0;
    }
    #endregion - Public Functions -
}
