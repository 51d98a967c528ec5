/*
 * Shows the world boss marker on the world map. OnOpenUI only sends RequestOpenUI to WorldMapMgr.
 * The labels are filled in OpenUI, which reads the display settings, shows the boss name and level
 * limit, can move the map camera, and always ends by sending DoneDisplayUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 世界地圖的世界首領(血戰八方): 今天的首領位置與等級限制; 點擊進入 UIBloody_Octagon.
/// </summary>
public class UIWorldBossHUD : UIController, IWorldMapUI
{
    public UILabel m_Label_BossName;
    public UILabel m_Label_LevelLimit;

    private WorldStageData m_DisplaySettingData;

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        Singleton<WorldMapMgr>.Inst.SendMessage(EWorldMapMgrMsgType.RequestOpenUI, this.GetType(), paramList);
    }

    public void OpenUI(params object[] iParamList)
    {
        // Set_DisplaySetting takes the parameters by ref and fills m_DisplaySettingData, which
        // decides the camera move below.
        Singleton<WorldMapFunction>.Inst.Set_DisplaySetting(ref iParamList, out m_DisplaySettingData);
        WorldData bossData = Singleton<WorldMap>.Inst.Query_BossUsedWorldData();
        // With no boss data the labels keep their old text, but DoneDisplayUI is still sent.
        if (bossData != null)
        {
            m_Label_BossName.text = Text.Get(bossData.AreaName);
            m_Label_LevelLimit.text = bossData.LevelLimit.ToString();
            // The camera moves to the boss only when the display settings target the world boss.
            if (m_DisplaySettingData.CameraTargetType == EWorldMapObjType.WorldBoss)
            {
                UIs.GetUI<UIWorldMap>().MoveCameraTo(bossData);
            }
        }
        DoneDisplayUI();
    }

    public void DoneDisplayUI()
    {
        Singleton<WorldMapMgr>.Inst.SendMessage(EWorldMapMgrMsgType.DoneDisplayUI, this.GetType());
    }

    public void OnClick_Boss()
    {
        // Clicks are ignored while the world camera is moving.
        if (Singleton<WorldMap>.Inst.m_IsWorldCameraMoving)
        {
            return;
        }
        // Checks run in order: an inactive event shows text 5166, a failed entry check shows text
        // 2432 formatted with the level limit, and only otherwise does the fight screen open.
        if (!Singleton<BloodyOctagonSetting>.Inst.IsEventActivated)
        {
            UIs.AddCenterMessage(Text.Get(5166), false);
        }
        else if (!Singleton<WorldMap>.Inst.Query_CanEnterWorldBossFight())
        {
            UIs.AddCenterMessage(string.Format(Text.Get(2432), Singleton<WorldMap>.Inst.Query_BossUsedWorldData().LevelLimit), false);
        }
        else
        {
            UIs.OpenUI<UIBloody_Octagon>();
        }
    }
}
