/*
 * Holds the world map's shared state as a singleton: world data split into stages and
 * weekday/weekend boss entries, three random event records filled from a server packet, and flags
 * read by the HUD UIs. Query methods decide which random event is open, which boss data applies on
 * the server's day of week, and whether the boss fight can be entered. TestTweenCam moves the drag
 * panel and blocks input while m_IsWorldCameraMoving is set. ReturnToPreviousTown leaves for lobby
 * or city and runs a callback after the load. ContinueWorldEvent picks which HUD to open when the
 * map is shown again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class WorldMap :Singleton<WorldMap>
{
	/// <summary>
	/// Coroutine run after a scene change away from the world map.
	/// </summary>
	public delegate IEnumerator AfterLoadFunction();

	#region Const Value
	/// <summary>
	/// Added to a stage's position to place the camera target; TestTweenCam applies it with y and z
	/// swapped.
	/// </summary>
	public readonly Vector3 StageCanera_CenterPosAdjust = new Vector3(0f, 0f, 10.5f);
	public const Single StageCamera_Rotation = 0f;
	public const Single StageCamera_Angle = 30f;	
	public const Single StageCamera_Current = 50f;
	public const Single StageCamera_CameraView = 35f;
	/// <summary>
	/// Seconds for the camera tween; TestTweenCam waits this long before clearing the moving flag.
	/// </summary>
	private const float CameMoveTime = 0.75f;
	public readonly Color EventButtonColor_Open = new Color32(255, 255 ,255, 255);
	public readonly Color EventButtonColor_Close = new Color32(150, 150 ,150, 255);
	public readonly Vector3 HUD_ArrowRotateSetting = new Vector3(0f, 0f, 180f);
	#endregion

	#region Variables
	// 入場地點
	public EStaticScene m_EnterFromScene;
	public int m_LastEnterEventID = -1;

	public List<WorldData> StageList;
	public WorldData WorldBossWeekdayData;
	public WorldData WorldBossWeekendData;

	public WorldRandomEventData DailyLimitedEventData;
	public WorldRandomEventData ChanceTriggerEventData;
	public WorldRandomEventData TimeTriggerEventData;

	/// <summary>
	/// Cached ERandomEventType values, walked by the event queries in Enum.GetValues order, which
	/// is by underlying value.
	/// </summary>
	private ERandomEventType[] m_RandomEventTypeArray;

	// WorldMap Function Control
	public Boolean m_IsWorldCameraMoving = false;
	/// <summary>
	/// Set while WorldMap_ToCity waits for the city load and cleared in CityChangeSceneCallBack.
	/// </summary>
	public Boolean m_HasCallChangeScene = false;

	// 從城市要返回大地圖時，要載入後要做動作
	private AfterLoadFunction m_AfterLoad = null;

	/// <summary>
	/// Pending camera target for ContinueWorldEvent; CameraTargetType Default with TargetStageID -1
	/// means nothing is pending.
	/// </summary>
	public WorldStageData m_StoreWorldMapData = new WorldStageData();
	#endregion

	#region Public function

	protected override void Init()
	{
		this.InitWorldDataList();
		m_RandomEventTypeArray = (ERandomEventType[])Enum.GetValues(typeof(ERandomEventType));

		// Starts with nothing pending, so the first ContinueWorldEvent goes straight to the event
		// search.
		m_StoreWorldMapData = new WorldStageData();
		m_StoreWorldMapData.CameraTargetType = EWorldMapObjType.Default;
		m_StoreWorldMapData.TargetStageID = -1;
	}

	private void InitWorldDataList()
	{
		D.LogWarning("InitWorldDataList.");

		List<WorldData> _WorldDataList = new List<WorldData>(Data.Inst.WorldDataDic.Values);
		// StageList holds every entry of type Stage; each boss field takes the first entry of its
		// type, or null when there is none.
		StageList = new List<WorldData>(_WorldDataList.FindAll(x => x.Type == (byte)EWorldStageType.Stage));
		WorldBossWeekdayData = _WorldDataList.Find(x => x.Type == (byte)EWorldStageType.WorldBossWeekday);
		WorldBossWeekendData = _WorldDataList.Find(x => x.Type == (byte)EWorldStageType.WorldBossWeekend);
	}
	#endregion

	#region logic Function
	/// <summary>
	/// 查詢當前活動是否結束
	/// </summary>
	/// <param name="iEventData"></param>
	/// <returns></returns>
	public Boolean Query_IsRandomEventOpen(WorldRandomEventData iEventData)
	{
		// EventID 0 means no event; otherwise the event counts as open while the server time is
		// before EventEndTime.
		if (iEventData.EventID == 0)
		{
			return false;
		}

		return (Role.Inst.serverDateTime < iEventData.EventEndTime);
	}

	/// <summary>
	/// 查詢當前活動是否結束
	/// </summary>
	/// <param name="iEventType"></param>
	/// <returns></returns>
	public Boolean Query_IsRandomEventOpen(ERandomEventType iEventType)
	{
		// Types not mapped by Query_RandomEventData give null, which is logged here and treated as
		// closed.
		WorldRandomEventData _Data = Query_RandomEventData(iEventType);
		if (_Data == null)
		{
			D.LogError("Event Data Error.");
			return false;
		}

		return Query_IsRandomEventOpen(_Data);
	}

	public WorldRandomEventData Query_RandomEventData(ERandomEventType iEventType)
	{
		switch (iEventType)
		{
			case ERandomEventType.DailyLimited:

				return DailyLimitedEventData;

			case ERandomEventType.ChanceTrigger:

				return ChanceTriggerEventData;

			case ERandomEventType.TimeTrigger:

				return TimeTriggerEventData;

			default:

				break;
		}

		D.LogError("Type Case Error.");
		return null;
	}

	public Boolean Query_HasAnyOpenEvent( out WorldRandomEventData iEventData)
	{
		// Returns the first open event in enum order, so when several are open the earliest type
		// wins.
		for (Int32 i = 0; i < m_RandomEventTypeArray.Length; ++i)
		{
			ERandomEventType _Type = m_RandomEventTypeArray[i];
			if (Query_IsRandomEventOpen(_Type))
			{
				iEventData = Query_RandomEventData(_Type);
				return true;
			}
		}

		iEventData = null;
		return false;
	}

	/// <summary>
	/// 查詢是否有未顯示過的隨機事件
	/// 
	/// [TAG_Creepy] [TAG_Mark]
	/// </summary>
	/// <param name="iEventID"></param>
	/// <returns></returns>
	public Boolean Query_HasUnshowedEvent(out UInt16 iEventID)
	{
		Boolean _Result = false;
		iEventID = 0;

		// Every unshown event is marked shown in this one call, and iEventID ends as the ID of the
		// last unshown one found in enum order.
		for (Int32 i = 0; i < m_RandomEventTypeArray.Length; ++i)
		{
			ERandomEventType _Type = m_RandomEventTypeArray[i];
			WorldRandomEventData _Data = Query_RandomEventData(_Type);

			if (!_Data.IsEventShowed)
			{
				_Data.IsEventShowed = true;
				iEventID = _Data.EventID;
				_Result = true;
			}
		}

		return _Result;
	}

	public WorldData Query_BossUsedWorldData()
	{
		EWorldBossOccurrenceType _Type = Query_BossOccurrenceType();
		// BossInWeekend and any other value fall through to the weekend data.
		switch (_Type)
		{
			case EWorldBossOccurrenceType.BossInWeekday:

				return WorldMap.Inst.WorldBossWeekdayData;

			case EWorldBossOccurrenceType.BossInWeekend:

			default:

				return WorldMap.Inst.WorldBossWeekendData;
		}
	}


	public EWorldBossOccurrenceType Query_BossOccurrenceType()
	{	
		// Saturday and Sunday of the server date count as weekend; every other day counts as
		// weekday.
		if (GUtil.In(Singleton<Role>.Inst.serverDateTime.DayOfWeek, DayOfWeek.Saturday, DayOfWeek.Sunday))
		{
			return EWorldBossOccurrenceType.BossInWeekend;
		}

		return EWorldBossOccurrenceType.BossInWeekday;
	}

	public Boolean Query_CanEnterWorldBossFight()
	{
		// Entry needs both the role's boss flag and a role level at least the LevelLimit of
		// today's boss data.
		Boolean _IsBossOpen = Function.GetFlag(Role.Inst.m_RDBFlagS.m_FlagsByteArray, 40);
		Boolean _CanEnterLevel = Singleton<Role>.Inst.roleData.level >= Singleton<WorldMap>.Inst.Query_BossUsedWorldData().LevelLimit;

		return _IsBossOpen && _CanEnterLevel;
	}
	#endregion

	#region Receive Protocol Process
	public void ReceiveProtocol_RandomEventInfo(Packet iPacket)
	{
		D.LogWarning("ReceiveProtocol_RandomEventInfo.");

		// The three records are read from the same packet in this fixed order, daily, chance,
		// time; each is created on first use and later updated in place.
		if (DailyLimitedEventData == null)
		{
			DailyLimitedEventData = new WorldRandomEventData();
		}
		DailyLimitedEventData.UpdateEventData(ref iPacket);

		if (ChanceTriggerEventData == null)
		{
			ChanceTriggerEventData = new WorldRandomEventData();
		}
		ChanceTriggerEventData.UpdateEventData(ref iPacket);

		if (TimeTriggerEventData == null)
		{
			TimeTriggerEventData = new WorldRandomEventData();
		}
		TimeTriggerEventData.UpdateEventData(ref iPacket);

		D.LogWarning(string.Format("DailyLimitedEvent [{0}] , Time : {1}", DailyLimitedEventData.EventID, DailyLimitedEventData.EventEndTime));
		D.LogWarning(string.Format("ChanceTriggerEventData [{0}] , Time : {1}", ChanceTriggerEventData.EventID, ChanceTriggerEventData.EventEndTime));
		D.LogWarning(string.Format("TimeTriggerEventData [{0}] , Time : {1}", TimeTriggerEventData.EventID, TimeTriggerEventData.EventEndTime));
	}
	#endregion

	#region CameraTweenProcess
	/// <summary>
	/// Camera Tween
	/// </summary>
	/// <param name="iTargetPosition"></param>
	/// <returns></returns>
	public IEnumerator TestTweenCam(Vector3 iTargetPosition)
	{
		// Without a UIJoystick the tween is skipped and the moving flag is not set.
		if (UIs.GetUI<UIJoystick>() == null)
		{
			D.LogError("UIJoystick Error.");
			yield break;
		}

		UIPanel _WorldCamPanel = UIs.GetUI<UIJoystick>().m_3DDrag;
		BoxCollider _InputBlocker = UIs.GetUI<UIWorldMap>().m_InputBlocker;
		// The drag panel works in its x-y plane, so the world target's y and z swap: target (4, 0,
		// 7) becomes (4, 7, 0) plus (0, 10.5, 0), giving (4, 17.5, 0).
		Vector3 _AdjustTargetPosiion = new Vector3(iTargetPosition.x, iTargetPosition.z, iTargetPosition.y) + new Vector3(StageCanera_CenterPosAdjust.x, StageCanera_CenterPosAdjust.z, StageCanera_CenterPosAdjust.y);
		
		// While set, the previous/next buttons ignore clicks, and the collider blocks other input
		// until the tween ends.
		m_IsWorldCameraMoving = true;
		_InputBlocker.enabled = true;

		TweenPosition.Begin(_WorldCamPanel.gameObject, CameMoveTime, _AdjustTargetPosiion);

		yield return new WaitForSeconds(CameMoveTime);

		// After the move, the clip offset is the negated panel position, for example (-4, -17.5)
		// for the position above.
		_WorldCamPanel.clipOffset = new Vector2(_WorldCamPanel.transform.localPosition.x * -1f , _WorldCamPanel.transform.localPosition.y * -1f);

		m_IsWorldCameraMoving = false;
		_InputBlocker.enabled = false;
	}

	#endregion

	#region World Map BackTo Previous Town

	public void ReturnToPreviousTown( AfterLoadFunction iAfterChangeScene = null)
	{
		// Only Lobby and City entry scenes are handled; for any other scene no coroutine starts
		// and the callback never runs.
		if (WorldMap.Inst.m_EnterFromScene == EStaticScene.Lobby)

			CoroutineMgr.StartCoroutineEx(WorldMap.Inst.WorldMap_ToLobby(iAfterChangeScene));

		if (WorldMap.Inst.m_EnterFromScene == EStaticScene.City)

			CoroutineMgr.StartCoroutineEx(WorldMap.Inst.WorldMap_ToCity(Singleton<Stage>.Inst.zoneId, iAfterChangeScene));
	}

	public IEnumerator WorldMap_ToLobby(AfterLoadFunction iAfterChangeScene = null)
	{
		//載入大廳
		yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeScene(EStaticScene.Lobby, 1, 0, 0)).coroutine;
		// Once the lobby scene has loaded, zone 0 is sent, render settings are reset, chat opens,
		// and the callback starts without being awaited.
		Role.Inst.SendToEnterCity(0);

		RenderSettingsController.SetRender(ERenderKind.Main, EQuality.None, eWeatherType.None);

		ChangeSceneSTD();

		if (iAfterChangeScene != null)
		{
			CoroutineMgr.StartCoroutineEx(iAfterChangeScene.Invoke());
		}
	}

	public IEnumerator WorldMap_ToCity(Int32 iTargetZoneID = -1 , AfterLoadFunction iAfterChangeScene = null)
	{
		// 因為早期的版本不保留城市關卡，所以編號設定為
		UInt16 _ZoneID = (iTargetZoneID !=-1) ? (UInt16)iTargetZoneID : (UInt16)0;

		Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.World, false, false);
		m_HasCallChangeScene = true;

		// Registered as Main's end call so that CityChangeSceneCallBack finishes this switch and
		// runs the stored callback.
		Main.m_ToMultiplayerEndCall = CityChangeSceneCallBack;

		if (iAfterChangeScene != null)
		{
			// A null argument keeps any callback stored earlier.
			m_AfterLoad = iAfterChangeScene;
		}

		Role.Inst.SendToEnterCity(_ZoneID);

		D.LogWarning("目前 State 狀態 : " + Main.state);
		D.LogWarning("目前 _ZoneID : " + _ZoneID);

		// The coroutine ends right after sending the request and does not wait for the city to
		// load.
		yield return true;
	}


	public void CityChangeSceneCallBack()
	{
		m_HasCallChangeScene = false;
		ChangeSceneSTD();

		if (m_AfterLoad != null) 
		{
			// The stored callback runs once and is cleared, so a later city load does not repeat
			// it.
			CoroutineMgr.StartCoroutineEx(m_AfterLoad());
			m_AfterLoad = null;
		}
	}

	public void ChangeSceneSTD()
	{
		D.LogWarning("ChangeSceneSTD.");

		UIs.OpenUI<UIChat>();
	}
	#endregion

	#region Continue Event Funciton		
	public void ContinueWorldEvent()
	{
		// Pending data is consumed once. A WorldBoss target opens the boss HUD and stops. Stage
		// and RandomEvent targets fall through to the event search, which overwrites the target.
		WorldStageData _ContinueData = new WorldStageData();

		if (m_StoreWorldMapData.CameraTargetType != EWorldMapObjType.Default)
		{
			// 續辦
			_ContinueData = m_StoreWorldMapData;
			
			// 使用完緩存資料
			m_StoreWorldMapData.CameraTargetType = EWorldMapObjType.Default;
			// WorldStageData is a struct, since Set_DisplaySetting assigns fields of an unassigned
			// out parameter, so clearing the stored data leaves _ContinueData's copy unchanged.
			m_StoreWorldMapData.TargetStageID = -1;

			switch (_ContinueData.CameraTargetType)
			{
				case EWorldMapObjType.Stage:
				case EWorldMapObjType.RandomEvent:
					
					break;

				case EWorldMapObjType.WorldBoss:

					UIs.OpenUI(typeof(UIWorldBossHUD), _ContinueData);
					return;

				default:
					D.LogError("[System] TargetType Error");
					break;
			}
		}

		// 搜尋是否有隨機事件
		WorldRandomEventData _EventData;
		// An open random event takes priority; otherwise the stage HUD opens centred on the role's
		// current stage.
		Boolean _HasEvent = Query_HasAnyOpenEvent(out _EventData);
		if (_HasEvent)
		{
			_ContinueData.CameraTargetType = EWorldMapObjType.RandomEvent;
			_ContinueData.TargetStageID = _EventData.EventID;

			UIs.OpenUI<UIWorldRandomEventHUD>(_ContinueData);
		}

		if (!_HasEvent)
		{
			_ContinueData.CameraTargetType = EWorldMapObjType.Stage;
			_ContinueData.TargetStageID = Singleton<Role>.Inst.m_CurStageID;
			UIs.OpenUI<UIWorldStageHUD>(_ContinueData);
		}
	}
	#endregion

	public void Reset()
	{
		// Replaces all three event records with new instances, dropping the data from the last
		// RandomEventInfo packet.
		DailyLimitedEventData = new WorldRandomEventData();
		ChanceTriggerEventData = new WorldRandomEventData();
		TimeTriggerEventData = new WorldRandomEventData();
	}
}
