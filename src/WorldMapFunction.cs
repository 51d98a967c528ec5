/*
 * Helper methods for the world map UIs. They show a message for a newly unshown random event and
 * clone the HUD and progress-arrow samples held by UIWorldStageHUD. They also load map models
 * asynchronously into a name-keyed table and set up the stage HUD's root transform and open
 * parameters. Get_WorldMapModel registers a pending entry and polls it; the load callback fills it
 * in, and Query_Resource hands the object out once and removes the entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class WorldMapFunction :Singleton<WorldMapFunction>
{
	#region Classes
	/// <summary>
	/// Load state of one map model: marked ready by the callback with the instantiated object, or
	/// with none after a failed load.
	/// </summary>
	public class WorldResourcePack
	{
		public Boolean IsModelReady = false;
		public GameObject LoadedObj = null;
	}
	#endregion

	#region Variables
	private Dictionary<String,WorldResourcePack> m_ResourceStatDic = null;
	#endregion

	#region Function
	public void Show_NewRandomEventMessage()
	{
		UInt16 _EventID;
		Boolean _Result = Singleton<WorldMap>.Inst.Query_HasUnshowedEvent(out _EventID);

		WorldData _WorldData;
		// Shows the event's area name followed by text 310501, only when an unshown event exists
		// and its ID is a WorldDataDic key.
		if (_Result && Data.Inst.WorldDataDic.TryGetValue(_EventID , out _WorldData))
		{
			String _Text = string.Format("{0}{1}", Text.Get(_WorldData.AreaName), Text.Get(310501));
			UIs.AddCenterMessage(_Text);
		}
	}

	public GameObject Get_HUDSampleObj()
	{
		if (UIs.GetUI<UIWorldStageHUD>().m_HUDSampleObj == null)
		{
			return null;
		}

		GameObject _HUDObj = GameObject.Instantiate(UIs.GetUI<UIWorldStageHUD>().m_HUDSampleObj, Vector3.zero, Quaternion.identity) as GameObject;
		_HUDObj.transform.localPosition = Vector3.zero;
		// Same 0.034 scale as the stage HUD clones; the clone is left without a parent.
		_HUDObj.transform.localScale = Vector3.one * UIWorldStageHUD.HUD_ScaleRatio * UIWorldStageHUD.UI_ScaleRatio;
		_HUDObj.name = "HUD";
		return _HUDObj;
	}

	public GameObject Get_ProgressArrorSampleObj()
	{
		if (UIs.GetUI<UIWorldStageHUD>().m_ProgressArrowSampleObj == null)
		{
			return null;
		}

		GameObject _HUDArrowObj = GameObject.Instantiate(UIs.GetUI<UIWorldStageHUD>().m_ProgressArrowSampleObj, Vector3.zero, Quaternion.identity) as GameObject;
		_HUDArrowObj.transform.localPosition = Vector3.zero;
		_HUDArrowObj.transform.localRotation = Quaternion.Euler(Singleton<WorldMap>.Inst.HUD_ArrowRotateSetting);
		_HUDArrowObj.transform.localScale = Vector3.one * UIWorldStageHUD.HUD_ScaleRatio * UIWorldStageHUD.UI_ScaleRatio;
		_HUDArrowObj.name = "Arrow";
		return _HUDArrowObj;
	}

	public GameObject Query_Resource(String iResourceName)
	{
		// Each loaded object can be taken once: the entry is removed, so a second call for the
		// same name logs an error and returns null.
		if (!m_ResourceStatDic.ContainsKey(iResourceName))
		{
			D.LogError("Resource Error.");
			return null;
		}

		GameObject _LoadedObj = m_ResourceStatDic[iResourceName].LoadedObj;
		m_ResourceStatDic.Remove(iResourceName);

		return _LoadedObj;
	}

	public IEnumerator Get_WorldMapModel(String iResourceName)
	{
		WorldResourcePack _Resource = new WorldResourcePack();
		_Resource.IsModelReady = false;
		_Resource.LoadedObj = null;

		if (m_ResourceStatDic == null)
		{
			m_ResourceStatDic = new Dictionary<string , WorldResourcePack>();
		}

		// Dictionary.Add throws if this name is still in the table, so a name can be pending only
		// once until Query_Resource takes it.
		m_ResourceStatDic.Add(iResourceName, _Resource);

		RMS.LoadEx<GameObject>(
			iResourceName,
			_LoadedObj =>
			{
				if (_LoadedObj == null)
				{
					// A failed load removes the entry and marks the pack ready so the polling loop
					// ends.
					m_ResourceStatDic.Remove(iResourceName);
					_Resource.IsModelReady = true;
				}
				Get_WorldMapModelCallback(_LoadedObj);
			}
		);

		Boolean _IsModelReady = _Resource.IsModelReady;
		// Checks the pack every 0.2 seconds until the callback marks it ready.
		while (!_IsModelReady)
		{
			yield return new WaitForSeconds(0.2f);
			_IsModelReady = _Resource.IsModelReady;
		}
	}

	private void Get_WorldMapModelCallback(UnityEngine.Object iLoadedObj)
	{
		// Logged and skipped; nothing is instantiated for a missing resource.
		if (iLoadedObj == null)
		{
			D.LogError("Resources Error.");
			return;
		}

		GameObject _RuntimeObj = (GameObject)GameObject.Instantiate(iLoadedObj);
		_RuntimeObj.name = _RuntimeObj.name.Replace("(Clone)", string.Empty);

		BoxCollider _Collider = _RuntimeObj.AddComponent<BoxCollider>();
		_Collider.center = UIs.GetUI<UIWorldMap>().MapObj_Collider_CenterPos;
		_Collider.size = UIs.GetUI<UIWorldMap>().MapObj_Collider_Size;

		// The entry is looked up by the clone's name without "(Clone)", so it is found only when
		// the loaded object's name equals the name passed to Get_WorldMapModel.
		WorldResourcePack _StoreData = m_ResourceStatDic[_RuntimeObj.name];
		_StoreData.LoadedObj = _RuntimeObj;
		_StoreData.IsModelReady = true;
	}

	public void Set_HUDTrans(MStageHUDComponent iHUDObj, MWorldMapObj iMapObj)
	{
		iHUDObj.transform.position = iMapObj.m_HUDBenchObj.transform.position;
		iHUDObj.transform.localRotation = iMapObj.m_HUDBenchObj.transform.localRotation;
	}

	public void Set_HUDRootTrans(GameObject iRootObj)
	{
		// Undoes the UIRoot scale and offset: a root scale of 0.0025 gives a ratio of 400, so the
		// HUD root is scaled by 400 and placed at the negated UIRoot position times 400.
		Single _HUDScaleFixRatio = (1f / UIRoot.list[0].transform.localScale.x);
		Vector3 _HUDPositionFix = GameObject.Find("UIRoot").gameObject.transform.localPosition;

		iRootObj.transform.localScale = Vector3.one * _HUDScaleFixRatio;
		iRootObj.transform.localPosition = (_HUDPositionFix * -1f) * _HUDScaleFixRatio;
		D.LogWarning("InitHUD.");
	}

	public void Set_DisplaySetting(ref object[] iParamList , out WorldStageData iSetData)
	{
		// The first parameter is cast to WorldStageData; an empty list gives a Default target with
		// stage ID -1.
		if (iParamList.Length > 0)
		{
			iSetData = (WorldStageData)iParamList[0];
		}
		else
		{
			iSetData.CameraTargetType = EWorldMapObjType.Default;
			iSetData.TargetStageID = -1;
		}
	}
	#endregion
}
