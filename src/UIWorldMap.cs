/*
 * Shows the world map and tells the map manager when it is ready. Opening the screen only asks
 * WorldMapMgr to show it, and the manager later calls OpenUI, which runs DisplayWorldMap as a
 * coroutine. On the first display, each stage's model is loaded in turn, placed under m_MapRoot
 * and made clickable. Each display then disables the input blocker and reports DoneDisplayUI to
 * the manager. Other screens call MoveCameraTo, and clicks on a model go to the stage HUD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 世界地圖: WorldMapMgr 依序開啟的第一個畫面. 第一次顯示時載入每個關卡的地圖模型並建立 MWorldMapObj, 其他世界地圖畫面再依這些物件放 HUD 與移動鏡頭.
/// </summary>
public class UIWorldMap : UIController, IWorldMapUI
{
    public Transform m_MapRoot;                 // 地圖物件的父物件
    public GameObject m_CameraTargetObj;        // 世界地圖鏡頭看著的點
    public BoxCollider m_InputBlocker;          // 鏡頭移動時擋住點擊
    public Vector3 MapObj_Collider_CenterPos;   // 地圖模型的點擊範圍
    public Vector3 MapObj_Collider_Size;

    public List<MWorldMapObj> m_WorldMapObjList = new List<MWorldMapObj>();

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        // 由 WorldMapMgr 決定何時顯示, 它會用同樣的參數呼叫 OpenUI.
        Singleton<WorldMapMgr>.Inst.SendMessage(EWorldMapMgrMsgType.RequestOpenUI, this.GetType(), paramList);
    }

    public void OpenUI(params object[] iParamList)
    {
        CoroutineMgr.StartCoroutineEx(DisplayWorldMap());
    }

    public void DoneDisplayUI()
    {
        Singleton<WorldMapMgr>.Inst.SendMessage(EWorldMapMgrMsgType.DoneDisplayUI, this.GetType());
    }

    /// <summary>鏡頭移到地圖資料所在的位置(與 MWorldMapObj 擺放模型的方式相同).</summary>
    public void MoveCameraTo(WorldData iData)
    {
        // Stage coordinates are divided by the map scale and offset by -300 on x and z. For
        // example, with a ratio of 2, coordinates (600, 0, 600) give the local point (0, 0, 0).
        Vector3 localPos = new Vector3(-300f, 0f, -300f) + new Vector3(iData.Coord_X, iData.Coord_Y, iData.Coord_Z) / MWorldMapObj.Map_ScaleRatio;
        // TransformPoint applies the map root's position, rotation and scale, so the camera target
        // follows the map wherever its root is placed.
        m_CameraTargetObj.transform.position = m_MapRoot.TransformPoint(localPos) + Singleton<WorldMap>.Inst.StageCanera_CenterPosAdjust;
        CameraController.Inst.CameraWanPath(ECameraStatus.WordMap, m_CameraTargetObj.transform, WorldMap.StageCamera_Rotation, WorldMap.StageCamera_Angle, WorldMap.StageCamera_Current, WorldMap.StageCamera_CameraView, false, 1.0f);
    }

    /// <summary>點到地圖模型: 交給關卡 HUD, 由它決定前往哪個章節.</summary>
    private void OnClick_MapObj(GameObject iObj)
    {
        UIWorldStageHUD hud = UIs.GetUI<UIWorldStageHUD>();
        if (hud != null && hud.isVisible)
        {
            // The clicked object is passed directly, so an empty RaycastHit is enough. While the
            // HUD is hidden or missing, the click is dropped.
            hud.Receive_RayCast(new RaycastHit(), iObj.GetComponent<MWorldMapObj>());
        }
    }

    private IEnumerator DisplayWorldMap()
    {
        // Models load only while the list is empty, so later displays reuse the objects. If every
        // model fails to load, the list stays empty and the next display tries again.
        if (m_WorldMapObjList.Count == 0)
        {
            List<WorldData> stageList = Singleton<WorldMap>.Inst.StageList;
            for (int i = 0; i < stageList.Count; i++)
            {
                // Waits for the load coroutine to finish before querying the resource, so
                // Query_Resource sees the loaded model.
                yield return CoroutineMgr.StartCoroutineEx(Singleton<WorldMapFunction>.Inst.Get_WorldMapModel(stageList[i].ModelName)).coroutine;
                GameObject model = Singleton<WorldMapFunction>.Inst.Query_Resource(stageList[i].ModelName);
                // A stage whose model is missing gets no map object and no click handler.
                if (model == null)
                {
                    continue;
                }
                model.transform.parent = m_MapRoot;
                // Reset after reparenting so the model keeps its own size instead of inheriting
                // any leftover scale.
                model.transform.localScale = Vector3.one;
                MWorldMapObj mapObj = model.AddComponent<MWorldMapObj>();
                mapObj.Init(stageList[i].ID, EWorldMapObjType.Stage);
                UIEventListener.Get(model).onClick = OnClick_MapObj;
                m_WorldMapObjList.Add(mapObj);
            }
        }
        // Clicks stay blocked until loading is done, and then the manager is told.
        m_InputBlocker.enabled = false;
        DoneDisplayUI();
    }
}
