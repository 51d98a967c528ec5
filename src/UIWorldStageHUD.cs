/*
 * Shows the world map's stage HUDs: one label panel per world map object, marked locked or
 * unlocked by the role's highest stage, with star progress on unlocked ones, plus the total star
 * count and the camera target. Opening goes through WorldMapMgr with a RequestOpenUI message.
 * OpenUI then reads the display setting and starts DisplayWorldStage. That coroutine builds the
 * HUDs once per load, then updates labels, HUDs, map object layers and camera in that order, and
 * reports DoneDisplayUI. Clicks arrive as raycasts on map objects or as previous/next buttons,
 * which step the role's current stage and tween the camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIWorldStageHUD : UIController , IWorldMapUI
{
	#region Const Value

	/// <summary>
	/// Multiplied by UI_ScaleRatio to give each HUD clone a uniform local scale of 0.034;
	/// WorldMapFunction uses the same product for its clones.
	/// </summary>
	public const Single HUD_ScaleRatio = 0.017f;
	public const Single UI_ScaleRatio = 2.0f;
	/// <summary>
	/// Gap in local units between the right end of the progress label and the star icon placed
	/// after it.
	/// </summary>
	private const Single HUD_ProgressIconSpace = 5.0f;
	/// <summary>
	/// Lowest stage ID the previous-stage button may step down to.
	/// </summary>
	private const UInt16 MinimumStageID = 1;
	#endregion

	#region Variables
	public UILabel m_Label_AllStar;
	public GameObject m_BackgroundObj;
	public GameObject m_SceneUIRoot;
	public GameObject m_HUDSampleObj;
	public GameObject m_ProgressArrowSampleObj;
	public GameObject m_HUD_StoreParent;
	public UIButton m_PreStage;
	public UIButton m_NextStage;

	// 是否已經初始化過
	private Boolean m_IsInit = false;

	// WorldStageHUD
	private List<MStageHUDComponent> m_WorldHUDComponentList = null;

	private Shader m_WorldMapObj_NormalShader;
	private Shader m_WorldMapObj_GreyShader;

	/// <summary>
	/// Camera target read from the open parameters; only a Stage target moves the camera target
	/// object in UpdateCamera.
	/// </summary>
	private WorldStageData m_DisplaySettingData = new WorldStageData();
	public readonly Vector3 HUD_AdjustRot = new Vector3(-90f, -180f, 0);
	#endregion


	#region Control Field
	/// <summary>
	/// Chapter ID from the last raycast, kept after Receive_RayCast returns.
	/// </summary>
	private UInt16 m_ClickedChapter;
	#endregion

	#region override
	//Loading
	protected override void OnLoadComplete()
	{
		// Clearing m_IsInit after every load makes the next DisplayWorldStage rebuild the HUD
		// clones instead of reusing ones from the previous scene.
		base.OnLoadComplete();

		// [Notice] 這個是因為從 WorldMap 切到 City，並載入場景與 UI 則此 UI 會崩壞
		m_IsInit = false;
	}

	protected override void OnOpenUI(Boolean callByPrevius, object[] paramList)
	{
		base.OnOpenUI(callByPrevius, paramList);

		// Nothing is displayed here; the UI forwards its type and parameters to WorldMapMgr.
		Singleton<WorldMapMgr>.Inst.SendMessage(EWorldMapMgrMsgType.RequestOpenUI, this.GetType(), paramList);
	}
	#endregion

	#region Public Function
	/// <summary>
	/// UI Process
	/// </summary>
	/// <param name="iParamList"></param>
	public void OpenUI(object[] iParamList)
	{
		// 取的設定值
		Singleton<WorldMapFunction>.Inst.Set_DisplaySetting(ref iParamList, out m_DisplaySettingData);

		// 開啟 UI
		CoroutineMgr.StartCoroutineEx(DisplayWorldStage());
	}

	/// <summary>
	/// UI Process
	/// </summary>
	public void DoneDisplayUI()
	{
		// Tells WorldMapMgr this UI has finished displaying; it is the last step of
		// DisplayWorldStage.
		Singleton<WorldMapMgr>.Inst.SendMessage(EWorldMapMgrMsgType.DoneDisplayUI, this.GetType());
	}
	#endregion

	#region Main Function
	/// <summary>
	/// 初始化此 UI
	/// </summary>
	/// <returns></returns>
	private IEnumerator Init()
	{
		//     Step1. UI Position setting.
		Singleton<WorldMapFunction>.Inst.Set_HUDRootTrans(m_SceneUIRoot);

		//     Step2. Get HUD Obj.     
		InitHUDObj();

		yield return null;

		m_IsInit = true;
	}

	/// <summary>
	/// 初始化 HUD 物件
	/// </summary>
	/// <returns></returns>
	private void InitHUDObj()
	{
		// HUD i is paired with map object i in the second loop, so this list must keep its order
		// and length between the two loops.
		List<MWorldMapObj> _WorldMapObjList = UIs.GetUI<UIWorldMap>().m_WorldMapObjList;
		m_WorldHUDComponentList = new List<MStageHUDComponent>();

		//     Step1. 根據   MWorldMapObj  的態數量創建 WorldHUDComponent
		for (Int32 i = 0; i < _WorldMapObjList.Count; ++i)
		{
			// Clones are made while the sample is still active, so they start active; the sample
			// itself is hidden only after all clones exist.
			GameObject _HUDObj = Instantiate(m_HUDSampleObj, Vector3.zero, Quaternion.identity) as GameObject;

			// Layout Parent
			_HUDObj.transform.parent = m_HUD_StoreParent.transform;
			_HUDObj.transform.localPosition = Vector3.zero;

			// Scale			
			_HUDObj.transform.localScale = Vector3.one * HUD_ScaleRatio * UI_ScaleRatio;

			m_WorldHUDComponentList.Add(_HUDObj.GetComponent<MStageHUDComponent>());
		}

		m_HUDSampleObj.SetActive(false);

		for (Int32 i = 0; i < m_WorldHUDComponentList.Count; ++i)
		{
			MStageHUDComponent _HUDObj = m_WorldHUDComponentList[i];
			MWorldMapObj _MapObj = _WorldMapObjList[i];

			//     Step2. Setting HUD Positions.     
			_HUDObj.transform.position = _MapObj.m_HUDBenchObj.transform.position;
			_HUDObj.transform.localRotation = _MapObj.m_HUDBenchObj.transform.localRotation;

			//     Step3. Setting HUD Data            
			_HUDObj.m_ID = _MapObj.m_ID;
			// The map object's ID must be a key in WorldDataDic; its chapter text and area name
			// fill the HUD labels.
			WorldData _Data = Singleton<Data>.Inst.WorldDataDic[(UInt16)_HUDObj.m_ID];
			_HUDObj.m_LabelChapters.text = Text.Get(_Data.ChaptersStr);
			_HUDObj.m_LabelChapterName.text = Text.Get(_Data.AreaName);
		}
	}

	private IEnumerator DisplayWorldStage()
	{
		// Init runs once per load; later openings reuse the HUD clones and only refresh their
		// state.
		if (!m_IsInit)
		{
			// 這個是因為從 WorldMap 切到 City，並載入場景與 UI 則此 UI 會崩壞
			yield return CoroutineMgr.StartCoroutineEx(Init()).coroutine;
		}

		// These role calls run before the updates below, which read m_AllStarCount and
		// m_HighestStageID.
		Singleton<Role>.Inst.GetPuzzleStarCount();
		Singleton<Role>.Inst.GetHighestStage();

		UpdateUI();
		UpdateHUD();
		UpdateMapObjs();
		UpdateCamera();
		DoneDisplayUI();
	}

	private void UpdateUI()
	{
		m_Label_AllStar.text = string.Format("x{0}", Singleton<Role>.Inst.m_AllStarCount);
	}

	private void UpdateHUD()
	{
		// A stage is unlocked when its ID is at most this value: with 3 here, IDs 1 to 3 get
		// SetWorldStageHUD and 4 upward get SetStageLocked.
		UInt16 _LevelSectionMaximumStageID = Singleton<Role>.Inst.m_HighestStageID[0];

		//     Step1. 依照開啟進度，管理開啟與鎖定狀態。
		for (Int32 i = 0; i < m_WorldHUDComponentList.Count; ++i)
		{
			MStageHUDComponent _HUDObj = m_WorldHUDComponentList[i];
			Int32 _WolrdID = _HUDObj.m_ID;
			Boolean _Enable = (_WolrdID <= _LevelSectionMaximumStageID);
			if (!_Enable)
			{
				// 鎖定關卡
				_HUDObj.SetStageLocked();
			}
			else
			{
				// 開啟關卡HUD
				_HUDObj.SetWorldStageHUD();
			}

			// Every HUD, locked or not, is renamed to its ID before locked ones skip the progress
			// step.
			_HUDObj.gameObject.name = _WolrdID.ToString();
			if (!_Enable)
			{
				continue;
			}

			//     Step2. 關於星數的代表物要跟著數字進行連動移動。
			const Int32 Type = 2;
			Int32 _StarCurrentCount = Singleton<Role>.Inst.Query_StageStarNum(_WolrdID);
			// The limit is the condition of reward entry 2 in the stage's puzzle reward data,
			// shown as current/limit, for example 7/15.
			Int32 _StarCountLimit = Singleton<Data>.Inst.townPuzzleRewardData[_WolrdID].reward[Type].condition;

			_HUDObj.m_LabelProgress.text = string.Format("{0}/{1}", _StarCurrentCount, _StarCountLimit);
			// Places the star icon right after the label: a label at x 10 with width 40 puts the
			// icon at x 55, keeping the icon's own y and z.
			Vector3 _NewSpriteIconPosition = new Vector3(_HUDObj.m_LabelProgress.transform.localPosition.x + _HUDObj.m_LabelProgress.localSize.x + HUD_ProgressIconSpace, _HUDObj.m_SpriteIcon.transform.localPosition.y, _HUDObj.m_SpriteIcon.transform.localPosition.z);
			_HUDObj.m_SpriteIcon.transform.localPosition = _NewSpriteIconPosition;
		}
	}

	private void UpdateMapObjs()
	{
		List<MWorldMapObj> _WorldMapObjList = UIs.GetUI<UIWorldMap>().m_WorldMapObjList;
		UInt16 _LevelSectionMaximumStageID = Singleton<Role>.Inst.m_HighestStageID[0];

		// Step1. 遊戲開頭需要把所有世界物件更換為亮色
		for (Int32 i = 0; i < _WorldMapObjList.Count; ++i)
		{
			MWorldMapObj _MapObj = _WorldMapObjList[i];
			// Unlocked map objects go to layer 11 and locked ones to layer 0, using the same
			// threshold as UpdateHUD.
			if (_MapObj.m_ID <= _LevelSectionMaximumStageID)
			{
				_MapObj.gameObject.layer = 11;
			}

			if (_MapObj.m_ID > _LevelSectionMaximumStageID)
			{
				_MapObj.gameObject.layer = 0;
			}
		}
	}

	private void UpdateCamera()
	{
		GameObject _WorldCamTaregt = UIs.GetUI<UIWorldMap>().m_CameraTargetObj;

		if (m_DisplaySettingData.CameraTargetType == EWorldMapObjType.Stage)
		{
			Int32 _FindID = m_DisplaySettingData.TargetStageID;
			// Takes the first map object whose ID equals TargetStageID and offsets its position by
			// WorldMap's StageCanera_CenterPosAdjust, (0, 0, 10.5).
			Vector3 _TargetPosition = UIs.GetUI<UIWorldMap>().m_WorldMapObjList.Find(x => x.m_ID == _FindID).transform.position;
			_WorldCamTaregt.transform.position = _TargetPosition + Singleton<WorldMap>.Inst.StageCanera_CenterPosAdjust;
		}

		// The literals 0, 30, 50 and 35 match WorldMap's StageCamera_Rotation, StageCamera_Angle,
		// StageCamera_Current and StageCamera_CameraView.
		CameraController.Inst.CameraWanPath(ECameraStatus.WordMap, _WorldCamTaregt.transform, 0.0f, 30.0f, 50.0f, 35.0f, false, 1.0f);
	}

	/// <summary>
	/// World Map Logic Funcion
	/// </summary>
	/// <param name="iTargetChapter">Chapters.</param>
	/// <returns></returns>
	private Boolean Query_CanEnterStage(UInt16 iTargetChapter)
	{
		Singleton<Role>.Inst.GetPuzzleStarCount();
		Singleton<Role>.Inst.GetHighestStage();

		// Entry is allowed when the target chapter is at most the role's highest stage, the same
		// rule that unlocks HUDs.
		UInt16 _PassableMaximumChapters = Singleton<Role>.Inst.m_HighestStageID[0];

		return (_PassableMaximumChapters >= iTargetChapter);
	}

	/// <summary>
	/// 事件判斷
	/// </summary>
	/// <param name="iChapters"></param>
	private void OnClick_WorldStage(UInt16 iChapters)
	{
		Boolean _CanEnterStage = Query_CanEnterStage(iChapters);
		if (!_CanEnterStage)
		{
			// A locked chapter shows text 2123 formatted with the chapter's LevelLimit, and the
			// click ends here.
			Int32 _Level = Singleton<Data>.Inst.WorldDataDic[iChapters].LevelLimit;

			String _Message = string.Format(Text.Get(2123), _Level);
			UIs.AddCenterMessage(_Message);
			return;
		}

		// 轉向指定區域
		if (UIs.GetUI<UIPuzzle>() != null)
		{
			// The chapter is handed to UIPuzzle before leaving, and only when that UI exists.
			UIs.GetUI<UIPuzzle>().Set_EnterChapter(iChapters);
		}

		// 離開世界地圖
		Singleton<WorldMap>.Inst.ReturnToPreviousTown(ExitToPuzzle);
	}

	/// <summary>
	/// Passed to ReturnToPreviousTown, so it runs after the scene change back to lobby or city; it
	/// removes the world map from the UI stack and closes the world map UI.
	/// </summary>
	private IEnumerator ExitToPuzzle()
	{
		// 把 世界地圖從 UI Stack 移除
		UIs.ClearUIStack(typeof(UIWorldMap));
		Singleton<WorldMapMgr>.Inst.CloseWorldMapUI();

		yield return null;
	}
	#endregion

	#region Click Event
	public void OnClick_PreStage()
	{
		// 鏡頭移動中不被允許點連結
		if (Singleton<WorldMap>.Inst.m_IsWorldCameraMoving) { return; }

		// Clicks are ignored while TestTweenCam is moving the camera; at stage 1 or below, text
		// 310005 is shown instead of stepping.
		if (Singleton<Role>.Inst.m_CurStageID <= MinimumStageID)
		{
			// 前面沒關卡了
			UIs.AddCenterMessage(Text.Get(310005));
			return;
		}

		// The role's current stage ID is changed in place, so OnClick_StageChange and later
		// ContinueWorldEvent read the new value.
		--Singleton<Role>.Inst.m_CurStageID;

		OnClick_StageChange();
	}

	public void OnClick_NextStage()
	{
		// 鏡頭移動中不被允許點連結
		if (Singleton<WorldMap>.Inst.m_IsWorldCameraMoving) { return; }

		// The upper bound is the data's world stage count; at that count, text 310006 is shown
		// instead of stepping.
		if (Singleton<Role>.Inst.m_CurStageID >= Singleton<Data>.Inst.m_WorldStageCount)
		{
			// 後面沒關卡了
			UIs.AddCenterMessage(Text.Get(310006));
			return;
		}

		++Singleton<Role>.Inst.m_CurStageID;

		OnClick_StageChange();
	}

	private void OnClick_StageChange()
	{
		List<MWorldMapObj> _WorldMapObjList = UIs.GetUI<UIWorldMap>().m_WorldMapObjList;
		// Finds the map object whose ID, cast to UInt16, matches the role's current stage.
		MWorldMapObj _MapObj = _WorldMapObjList.Find(x => (UInt16)x.m_ID == Singleton<Role>.Inst.m_CurStageID);

		// An ID of 0 ends here without moving the camera.
		if (_MapObj.m_ID == 0)
		{
			return;
		}

		D.LogWarning("OnClick_MoveToStage : " + _MapObj.m_ID);
		// Tweens the camera drag panel toward the map object's local position; TestTweenCam swaps
		// its y and z.
		CoroutineMgr.StartCoroutineEx(Singleton<WorldMap>.Inst.TestTweenCam(_MapObj.transform.localPosition));
	}
	#endregion

	#region IWorldMapUI
	public void Receive_RayCast(RaycastHit iHitInfo, MWorldMapObj iMapObj)
	{
		D.LogWarning("UI WorldStage HUD - Target : " + iHitInfo.collider.name);

		// The hit map object's ID is cast to UInt16 and handled only when WorldDataDic has it.
		m_ClickedChapter = (UInt16)iMapObj.m_ID;
		if (Singleton<Data>.Inst.WorldDataDic.ContainsKey(m_ClickedChapter))
		{
			OnClick_WorldStage(m_ClickedChapter);
		}
		else
		{
			D.LogError("DataError.");
		}
	}

	public void Receive_MoveToStage()
	{
		// Recentres the camera on the role's current stage, as the previous and next buttons do.
		OnClick_StageChange();
	}
	#endregion
}
