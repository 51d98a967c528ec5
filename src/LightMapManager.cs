/*
 * Loads a baked lightmap snapshot for a scene ID and applies it to Unity's global
 * LightmapSettings, along with a matching scene light setup. ShowTimeLightMapHolder picks a
 * variant from the server hour and waits on ShowLightMapHolder. ShowLightMapHolder loads the
 * holder through Load, tunes Stage's scene light, then calls LightMapUpdate. m_IsLightMap is set
 * by SwitchLightMap from the quality level, and LightMapUpdate applies the holder's textures only
 * while it is true, clearing them otherwise. Each coroutine step runs through CoroutineMgr and
 * waits for the previous one to finish.
 */
using System;
using System.Collections;
using UnityEngine;

public class LightMapManager : MonoBehaviour
{
    private static LightMapManager _Self;
    /// <summary>
    /// Lazily creates a GameObject carrying this component on first access, or again after the
    /// instance was destroyed, since Unity's == null is true for destroyed objects; the new
    /// transform is reset to identity.
    /// </summary>
    public static LightMapManager m_Self
    {
        get
        {
            if (_Self == null)
            {
                _Self = new GameObject("LightMapManager").AddComponent<LightMapManager>();
                _Self.transform.localScale = Vector3.one;
                _Self.transform.localPosition = Vector3.zero;
                _Self.transform.localEulerAngles = Vector3.zero;
            }
            return _Self;
        }
    }
    public eWeatherType Type;
    /// <summary>
    /// Instantiated copy produced by Load; it becomes null after a failed load.
    /// </summary>
    public LightmapSettingsHolder m_Holder;
    public bool m_IsLightMap;
    /// <summary>
    /// Low quality turns lightmaps off by clearing the global lightmaps; any other quality
    /// reapplies m_Holder through LightMapUpdate.
    /// </summary>
    public void SwitchLightMap(EQuality iQuality)
    {
        if (iQuality == EQuality.Low)
        {
            m_IsLightMap = false;
        }
        else
        {
            m_IsLightMap = true;
        }
        if (m_IsLightMap)
        {
            LightMapUpdate(m_Holder);
        }
        else
        {
            LightmapSettings.lightmaps = null;
            D.Log("----------材質:Null---------");
            if(Stage.Inst.m_LightScene!=null)
                D.Log("----------場景燈光:" + Stage.Inst.m_LightScene.enabled + "---------");

        }
        // Runs after LightMapUpdate so the scene light ends up matching m_IsLightMap, even when
        // LightMapUpdate disabled it because the holder was null.
        if (Stage.Inst.m_LightScene != null)
        {
            if (m_IsLightMap)
            {
                Stage.Inst.m_LightScene.enabled = true;
            }
            else
            {
                Stage.Inst.m_LightScene.enabled = false;
            }
        }
    }
    /// <summary>
    /// Server hours 7 through 17 use variant 1 (A); any other hour, such as 18:00 or 06:59, uses
    /// variant 3 (C).
    /// </summary>
    public IEnumerator ShowTimeLightMapHolder(ushort iID)
    {
        DateTime _DataTime = Role.Inst.serverDateTime;
        if (_DataTime.Hour >= 7 && _DataTime.Hour < 18)
        {
            yield return CoroutineMgr.StartCoroutineEx(ShowLightMapHolder(iID)).coroutine;
        }
        else
        {
            yield return CoroutineMgr.StartCoroutineEx(ShowLightMapHolder(iID,3)).coroutine;
        }
        yield return null;
    }
    public IEnumerator ShowLightMapHolder(ushort iID,int iTeamType = 1)
    {
        // The resource name is the ID padded to five digits plus a variant suffix; for example, ID
        // 42 with variant 2 gives "00042LightMap-B", and a variant outside 1-3 adds no suffix.
        string _StringTmp = iID.ToString("00000");
        switch (iTeamType)
        {
            case 1:
                _StringTmp += "LightMap-A";
                break;
            case 2:
                _StringTmp += "LightMap-B";
                break;
            case 3:
                _StringTmp += "LightMap-C";
                break;
        }
        // Loads only when no holder is held or the held one's name differs; an unknown variant
        // loads nothing and keeps the current holder.
        if (m_Holder == null || m_Holder.name != _StringTmp)
        {
            switch (iTeamType)
            {
                case 1:
                    yield return CoroutineMgr.StartCoroutineEx(m_Self.Load(0, _StringTmp)).coroutine;
                    break;
                case 2:
                    yield return CoroutineMgr.StartCoroutineEx(m_Self.Load(1, _StringTmp)).coroutine;
                    break;
                case 3:
                    yield return CoroutineMgr.StartCoroutineEx(m_Self.Load(2, _StringTmp)).coroutine;
                    break;
            }
        }
        yield return null;


        // Per-variant color, intensity and shadow strength are set on the scene light before the
        // lightmaps are applied; unknown variants leave the light unchanged.
        if(Stage.Inst.m_LightScene != null)
        {
            Light _Light = Stage.Inst.m_LightScene;
            switch (iTeamType)
            {
                case 1:
                    _Light.color = new Color32(255,237,159,255);
                    _Light.intensity = 0.4f;
                    _Light.shadowStrength = 0.75f;
                    break;
                case 2:
                    _Light.color = new Color32(251, 220, 89, 255);
                    _Light.intensity = 0.5f;
                    _Light.shadowStrength = 0.9f;
                    break;
                case 3:
                    _Light.color = new Color32(131, 174, 178, 255);
                    _Light.intensity = 0.3f;
                    _Light.shadowStrength = 1;
                    break;
            }
        }

        // The variant number is cast to eWeatherType by its numeric value.
        Type = (eWeatherType)iTeamType;
        LightMapUpdate(m_Holder);

        // In the ToGame and Game states the battle render settings are applied after the lightmap
        // change.
        switch(Main.state)
        {
            case EScene.ToGame:
            case EScene.Game:
                RenderSettingsController.SetRender(ERenderKind.Battle, EQuality.None, eWeatherType.None);
                break;
        }
    }
    /// <summary>
    /// A null holder clears the lightmaps and disables the scene light. Otherwise color space, mode
    /// and probes are always copied, but textures only while m_IsLightMap is true.
    /// </summary>
    public void LightMapUpdate(LightmapSettingsHolder iHolder)
    {
        if(iHolder == null)
        {
            D.Log("----------無LightMap資源檔---------");
            LightmapSettings.lightmaps = null;
            if (Stage.Inst.m_LightScene != null)
            {
                Stage.Inst.m_LightScene.enabled = false;
            }
            return;
        }
        for (int i = 0; i < iHolder.lightmaps.Length; i++)
        {
            if(iHolder.lightmaps[i].lightmapFar != null)
                D.Log("----------材質" + (i + 1) + ":" + iHolder.lightmaps[i].lightmapFar.ToString() + "---------");
        }
        LightmapSettings.bakedColorSpace = iHolder.bakedColorSpace;
        LightmapSettings.lightmapsMode = iHolder.lightmapsMode;
        LightmapSettings.lightProbes = iHolder.lightProbes;

        LightmapData[] lightmaps;

        if (m_IsLightMap)
        {
            // A new array with one entry per stored lightmap keeps the positions that renderers'
            // lightmap indices refer to; a missing far or near texture stays null in its entry.
            lightmaps = new LightmapData[iHolder.lightmaps.Length];

            for (int i = 0; i < iHolder.lightmaps.Length; i++)
            {
                lightmaps[i] = new LightmapData();

                if (iHolder.lightmaps[i].lightmapFar != null)
                {
                    lightmaps[i].lightmapFar = iHolder.lightmaps[i].lightmapFar;
                }
                if (iHolder.lightmaps[i].lightmapNear != null)
                {
                    lightmaps[i].lightmapNear = iHolder.lightmaps[i].lightmapNear;
                }
            }
        }
        else
        {
            lightmaps = null;
        }

        if (Stage.Inst.m_LightScene != null)
        {
            if (m_IsLightMap)
            {
                Stage.Inst.m_LightScene.enabled = true;
            }
            else
            {
                Stage.Inst.m_LightScene.enabled = false;
            }
        }
        if (Stage.Inst.m_LightScene != null)
        {
            D.Log("----------場景燈光:" + Stage.Inst.m_LightScene.enabled + "---------");
        }

        // A null value here removes all baked lightmaps from the scene.
        LightmapSettings.lightmaps = lightmaps;
    }
    /// <summary>
    /// Waits for RMS.LoadLightMapResource to fill _Obj, then keeps an instantiated copy; if the
    /// data is not a LightmapSettingsHolder, the as cast leaves m_Holder null.
    /// </summary>
    public IEnumerator Load(int iInt,string iName)
    {
        RMSUnityObject _Obj = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadLightMapResource(iName, _Obj, this), null, this).coroutine;
        if (_Obj.data != null)
        {
            var _Gbj = Instantiate(_Obj.data) as LightmapSettingsHolder;
            m_Holder = _Gbj;
        }
        else
        {
            // With no holder, a later LightMapUpdate clears the lightmaps and disables the scene
            // light.
            m_Holder = null;
            D.LogError("RMS資源找不到" + iName);
        }
    }
}

/// <summary>
/// ScriptableObject snapshot of the global lightmap settings, which LightMapUpdate copies back into
/// LightmapSettings.
/// </summary>
public class LightmapSettingsHolder : ScriptableObject
{
    public ColorSpace bakedColorSpace;
    public LightmapDataHolder[] lightmaps;
    public LightmapsMode lightmapsMode;
    public LightProbes lightProbes;
}
/// <summary>
/// Holds the far and near textures for one lightmap index as serializable fields, mirroring
/// LightmapData's two textures.
/// </summary>
[Serializable]
public class LightmapDataHolder
{
    public Texture2D lightmapFar;
    public Texture2D lightmapNear;
}
