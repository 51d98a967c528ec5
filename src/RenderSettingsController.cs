/*
 * Sets Unity's global fog and ambient light for the scene kind being shown. SetRender stores the
 * kind and picks a time of day: from the server clock for Main and City, or from LightMapManager
 * for Battle. It then applies fixed linear fog and flare values, followed by a per-kind fog range,
 * fog color and ambient color. Ambient colors go through SetAmbientLight, which replaces them with
 * white at Low quality, and UI3DNearly makes the same choice inline before calling
 * SetRenderDetails. Kinds without a case, and weather values outside the three handled ones, keep
 * whatever fog distances and ambient light were set earlier.
 */
using UnityEngine;
using System;

public class RenderSettingsController 
{
    /// <summary>
    /// Holds the kind from the latest SetRender call, including None and UI3D.
    /// </summary>
    public static ERenderKind m_RenderKind = ERenderKind.None; //Singleton原點 static後只有一次
    /// <summary>
    /// Unlike m_RenderKind, this skips None and UI3D, so it keeps the last scene-level kind.
    /// </summary>
    static ERenderKind CurrentRender;
    /// <summary>
    ///  設定環境的光源.
    /// </summary>
    /// <param name="iRenderKind"></param>
    /// <param name="iQuality"></param>
    /// <param name="iWeather"></param>
    public static void SetRender(ERenderKind iRenderKind = default(ERenderKind), EQuality iQuality = default(EQuality), eWeatherType iWeather = default(eWeatherType))
    {
        m_RenderKind = iRenderKind;

        // Quality is read here only for the UI3DNearly color choice; the other kinds check it
        // inside SetAmbientLight.
        EQuality setQuality = Singleton<Setting>.Inst.quality;

        // This default is replaced below for Main, City and Battle, and only those three kinds
        // read the weather.
        eWeatherType setWeather = LightMapManager.m_Self.Type;    //The Weathere of BattleMapStage

        DateTime SysTime = Singleton<Role>.Inst.serverDateTime;

        if (iRenderKind == ERenderKind.Main || iRenderKind == ERenderKind.City)
        {
            // Hours 7 to 14 give Morning, 15 to 17 Afternoon, and 18 through 6 Night, e.g. 16:30
            // server time is Afternoon and 06:59 is Night.
            if (SysTime.Hour < 15 && SysTime.Hour >= 7)
            {
                setWeather = eWeatherType.Morning;
            }
            else if (SysTime.Hour < 18 && SysTime.Hour >= 15)
            {
                setWeather = eWeatherType.Afternoon;
            }
            else
            {
                setWeather = eWeatherType.Night;
            }
        }
        else if (iRenderKind == ERenderKind.Battle)
        {
            setWeather = LightMapManager.m_Self.Type;
        }

        //Fog設定
        RenderSettings.fog = true;
        // These fog and flare values are applied on every call, before any per-kind setting.
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogDensity = 0.05f;

        //Flare
        RenderSettings.haloStrength = 0.5f;
        RenderSettings.flareStrength = 1f;
        RenderSettings.flareFadeSpeed = 3f;
        

        //紀錄渲染點
        if (iRenderKind != ERenderKind.None && iRenderKind != ERenderKind.UI3D)
        {
            CurrentRender = iRenderKind;
        }

        switch (iRenderKind)
        {
            // With linear fog starting at -100 and ending at 1800, an object at distance 0 is
            // already about 5 percent fogged, since 1800/1900 is about 0.95 visible.
            case ERenderKind.Login://Login(-100 to 1800)
                {
                    RenderSettings.fogStartDistance = -100;    //Fog Start
                    RenderSettings.fogEndDistance = 1800;      //Fog End
                    RenderSettings.fogColor = new Color32(141, 255, 241, 255); //Fog Color

                    SetAmbientLight(new Color32(170, 149, 191, 255));
                    break;
                }
            // Treasure falls through and shares the CreateRole settings.
            case ERenderKind.Treasure:
            case ERenderKind.CreateRole://CreateRole(10 to 50)
                {
                    RenderSettings.fogStartDistance = 10f;
                    RenderSettings.fogEndDistance = 50f;
                    RenderSettings.fogColor = new Color32(35, 31, 45, 255);

                    SetAmbientLight(new Color32(204, 168, 219, 255));
                    break;
                }
            case ERenderKind.ModelShow://ModelShow(10 to 50)
                {
                    RenderSettings.fogStartDistance = 10f;
                    RenderSettings.fogEndDistance = 50f;
                    RenderSettings.fogColor = new Color32(35, 31, 45, 255);

                    SetAmbientLight(new Color32(157, 160, 176, 255));
                    break;
                }
            case ERenderKind.WorldMap: //WorldMap(70 to 200) morning
                {
                    RenderSettings.fogStartDistance = 70f;
                    RenderSettings.fogEndDistance = 200f;
                    RenderSettings.fogColor = new Color32(142, 255, 232, 255);

                    SetAmbientLight(new Color32(144, 176, 166, 255));
                    break;
                }
            case ERenderKind.Battle://Battle(20 to 100)
                {
                    // A weather other than Morning, Afternoon or Night leaves fog distances, fog
                    // color and ambient light unchanged.
                    if (setWeather == eWeatherType.Morning)
                    {
                        RenderSettings.fogStartDistance = 20f;
                        RenderSettings.fogEndDistance = 100f;
                        RenderSettings.fogColor = new Color32(105, 207, 207, 255); //(6BCFCF)

                        SetAmbientLight(new Color32(124, 166, 191, 255));
                    }
                    else if (setWeather == eWeatherType.Afternoon)
                    {
                        RenderSettings.fogStartDistance = 20f;
                        RenderSettings.fogEndDistance = 80f;
                        RenderSettings.fogColor = new Color32(87, 57, 92, 255); //(57395C)

                        SetAmbientLight(new Color32(193, 141, 161, 255));
                    }
                    else if (setWeather == eWeatherType.Night)
                    {
                        RenderSettings.fogStartDistance = 20f;
                        RenderSettings.fogEndDistance = 60f;
                        RenderSettings.fogColor = new Color32(23, 26, 51, 255);

                        SetAmbientLight(new Color32(132, 144, 178, 255));
                    }
                    break;
                }
            // Main shares the night fog and ambient colors with City, but its fog ends further
            // away: 500, 400 and 300 for morning, afternoon and night.
            case ERenderKind.Main: //Main(20 to 400)
                {
                    if (setWeather == eWeatherType.Morning)
                    {
                        RenderSettings.fogStartDistance = 20f;
                        RenderSettings.fogEndDistance = 500f;
                        RenderSettings.fogColor = new Color32(122, 207, 234, 255);

                        SetAmbientLight(new Color32(182, 166, 188, 255));
                    }
                    else if (setWeather == eWeatherType.Afternoon)
                    {
                        RenderSettings.fogStartDistance = 20f;
                        RenderSettings.fogEndDistance = 400f;
                        RenderSettings.fogColor = new Color32(107, 50, 73, 255);

                        SetAmbientLight(new Color32(193, 141, 161, 255));
                    }
                    else if (setWeather == eWeatherType.Night)
                    {
                        RenderSettings.fogStartDistance = 20f;
                        RenderSettings.fogEndDistance = 300f;
                        RenderSettings.fogColor = new Color32(23, 26, 51, 255);

                        SetAmbientLight(new Color32(132, 144, 178, 255));
                    }
                    break;
                }
            // City uses exactly the Battle values for each time of day.
            case ERenderKind.City: //City(20 to 100)
                {
                    if (setWeather == eWeatherType.Morning)
                    {
                        RenderSettings.fogStartDistance = 20f;
                        RenderSettings.fogEndDistance = 100f;
                        RenderSettings.fogColor = new Color32(105, 207, 207, 255); //(6BCFCF);

                        SetAmbientLight(new Color32(124, 166, 191, 255));
                    }
                    else if (setWeather == eWeatherType.Afternoon)
                    {
                        RenderSettings.fogStartDistance = 20f;
                        RenderSettings.fogEndDistance = 80f;
                        RenderSettings.fogColor = new Color32(87, 57, 92, 255); //(57395C)

                        SetAmbientLight(new Color32(193, 141, 161, 255));
                    }
                    else if (setWeather == eWeatherType.Night)
                    {
                        RenderSettings.fogStartDistance = 20f;
                        RenderSettings.fogEndDistance = 60f;
                        RenderSettings.fogColor = new Color32(23, 26, 51, 255);

                        SetAmbientLight(new Color32(132, 144, 178, 255));
                    }
                    break;
                }

            // UI3D changes only the ambient light, keeping the previous fog range and color, and
            // is not recorded in CurrentRender.
            case ERenderKind.UI3D: //琵琶女3D顯示
                {
                    SetAmbientLight(new Color32(195, 162, 192, 255));
                    break;
                }

            case ERenderKind.UI3DNearly:
                {
                    // Fog from 20 to 400 with the UI3D ambient color, or white at Low quality, the
                    // same rule SetAmbientLight applies.
                    SetRenderDetails(20f, 400f, (setQuality != EQuality.Low) ? new Color32(195, 162, 192, 255) : new Color32(255, 255, 255, 255));
                    break;
                }
        }
    }



    //環境光設定
    static void SetAmbientLight(Color32 iAmbientColor)
    {
        // At Low quality every kind gets white ambient light, whatever color was requested.
        if (Singleton<Setting>.Inst.quality != EQuality.Low)
        {
            RenderSettings.ambientLight = iAmbientColor;
        }
        else
        {
            RenderSettings.ambientLight = new Color32(255, 255, 255, 255);
        }
    }

    //依照顯示品質選擇(Fog設定 + 環境光設定)
    static void SetRenderDetails(float iFogSD, float iFogED, Color32 iAmblientColor)
    {
        // Unlike SetAmbientLight, this applies the color exactly as given, so the caller makes the
        // quality choice.
        RenderSettings.fogStartDistance = iFogSD;
        RenderSettings.fogEndDistance = iFogED;
        RenderSettings.ambientLight = iAmblientColor;
    }
}
