/*
 * Caches audio clips by numeric id on top of the shared AssetManager. Each clip loads from
 * Resources at "Audio/" plus the id zero-padded to five digits. Every clip counts as cost 1, so
 * the cap set in Awake is a plain clip count chosen by device memory level. GetClip returns only
 * clips already allocated and never starts a load.
 */
using UnityEngine;
using System.Collections;
using ResourceManagement;

public class AudioClipManager : AssetManager<ushort, AudioClip>
{
    private const int AUDIO_CLIP_CACHED_L = 48;
    private const int AUDIO_CLIP_CACHED_M = 40;
    private const int AUDIO_CLIP_CACHED_S = 32;
    

    /// <summary>
    /// Loads asynchronously. isOK is true only when the request finished with a real AudioClip;
    /// otherwise asset is null.
    /// </summary>
    private IEnumerator LoadAudioClip(ushort audioId, AssetLoadResult ldres)
    {
        ResourceRequest req = Resources.LoadAsync<AudioClip>(
               "Audio/" + audioId.ToString("00000"));
        yield return req;
        ldres.alloctype = ResAllocType.Resource;
        if (req.isDone)
        {
            ldres.asset = req.asset as AudioClip;
            if (ldres.asset)
            {
                ldres.isOK = true;
            }
            else
            {
                ldres.isOK = false;
            }
        }
        else
        {
            ldres.asset = null;
            ldres.isOK = false;
        }
    }

    protected override IEnumerator GetAssetLoader(ushort audioId, AssetLoadResult ldres, object parameter)
    {
        return LoadAudioClip(audioId, ldres);
    }

    protected override int EstimateAssetCost(ushort key, AudioClip asset)
    {
        return 1;
    }

    void Awake()
    {
        // Cap by memory level: 48 clips on high, 40 on middle, and 32 on low or unknown.
        base.maxAssetCost = GetClipCached();
    }

    private int GetClipCached()
    {
        switch (Singleton<DeviceInfo>.Inst.GetSystemMemoryLv())
        {
            case DeviceInfo.Level.HIGH:
                return AUDIO_CLIP_CACHED_L;

            case DeviceInfo.Level.MIDDLE:
                return AUDIO_CLIP_CACHED_M;

            case DeviceInfo.Level.LOW:
                return AUDIO_CLIP_CACHED_S;

            default:
                return AUDIO_CLIP_CACHED_S;
        }
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }

    public AudioClip GetClip(ushort audioId)
    {
        AssetResource res;
        if (allocAssets.TryGetValue(audioId, out res))
            return res.asset;
        return null;
    }
}
