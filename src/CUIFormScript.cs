using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of a form's script. Init and LateInit build the form in two steps, UnInit and UnLateInit
/// take it down; an override calls the base first.
/// </summary>
public class CUIFormScript : MonoBehaviour
{
	protected long m_lMyTeamCount;
	protected long m_lTargetTeamCount;

	protected CArenaController m_ArenaController;
	protected GameObject m_GC_C;
	protected GameObject m_GC_Monpan;

	protected CMissionInfo m_MissionInfo = new CMissionInfo();

	/// <summary>
	/// Whether the form owns the stage it shows.
	/// </summary>
	protected bool m_IsOwnedStage = true;

	/// <summary>
	/// Handlers by event name; raising one calls the method that endEvent named on its target.
	/// </summary>
	protected Dictionary<string, Action> m_EndEvents = new Dictionary<string, Action>();

	public virtual bool Init()
	{
		return true;
	}

	public virtual void UnInit()
	{
		m_EndEvents.Clear();
	}

	public virtual bool LateInit()
	{
		return true;
	}

	public virtual void UnLateInit()
	{
	}

	public void SetIsOwnedStage(bool isOwned)
	{
		m_IsOwnedStage = isOwned;
	}

	/// <summary>
	/// A later registration under the same event name replaces the earlier one.
	/// </summary>
	public void endEvent<T>(string eventName, T target, string methodName) where T : Component
	{
		m_EndEvents[eventName] = delegate() { target.SendMessage(methodName); };
	}

	/// <summary>
	/// 攝影機在 iMoveTime 秒內移到 iRootName 底下 iSettingName 的位置與角度, 再等 iWaitTime 秒後觸發 iEventName
	/// </summary>
	protected IEnumerator PkCameraMove(string iRootName, string iSettingName, float iMoveTime, float iWaitTime, string iEventName)
	{
		Camera camera = Camera.main;
		GameObject root = GameObject.Find(iRootName);
		Transform setting = root != null ? root.transform.Find(iSettingName) : null;
		if (camera != null && setting != null)
		{
			Vector3 startPos = camera.transform.position;
			Quaternion startRot = camera.transform.rotation;
			for (float t = 0f; t < iMoveTime; t += Time.deltaTime)
			{
				camera.transform.position = Vector3.Lerp(startPos, setting.position, t / iMoveTime);
				camera.transform.rotation = Quaternion.Lerp(startRot, setting.rotation, t / iMoveTime);
				yield return null;
			}
			camera.transform.position = setting.position;
			camera.transform.rotation = setting.rotation;
		}

		yield return new WaitForSeconds(iWaitTime);

		Action handler;
		if (m_EndEvents.TryGetValue(iEventName, out handler))
		{
			handler();
		}
	}
}
