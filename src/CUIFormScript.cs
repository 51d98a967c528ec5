using System;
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
}
