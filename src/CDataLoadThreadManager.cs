using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs loads in order on one loader thread. A load calls its method there and then its complete
/// method, if named, on the main thread; a main load calls its method on the main thread, in
/// Update. Each method is found by name on its target, public or not, and gets the parameter list
/// as its one argument.
/// </summary>
public class CDataLoadThreadManager : MonoBehaviour
{
	class SLoad
	{
		public object m_Target;
		public string m_Method;
		public object[] m_ParamList;
		public string m_CompleteMethod;
	}

	static CDataLoadThreadManager s_Inst;

	Queue<SLoad> m_Loads = new Queue<SLoad>();
	Queue<SLoad> m_MainLoads = new Queue<SLoad>();
	Thread m_LoadThread;

	public static CDataLoadThreadManager GetInstance()
	{
		if (s_Inst == null)
		{
			GameObject manager = new GameObject("CDataLoadThreadManager");
			DontDestroyOnLoad(manager);
			s_Inst = manager.AddComponent<CDataLoadThreadManager>();
		}
		return s_Inst;
	}

	public void AddLoad(object target, string method, object[] paramList, string completeMethod)
	{
		lock (m_Loads)
		{
			m_Loads.Enqueue(new SLoad { m_Target = target, m_Method = method, m_ParamList = paramList, m_CompleteMethod = completeMethod });
			if (m_LoadThread == null)
			{
				m_LoadThread = new Thread(LoadThread);
				m_LoadThread.IsBackground = true;
				m_LoadThread.Start();
			}
			Monitor.Pulse(m_Loads);
		}
	}

	public void AddMainLoad(object target, string method, object[] paramList)
	{
		lock (m_MainLoads)
		{
			m_MainLoads.Enqueue(new SLoad { m_Target = target, m_Method = method, m_ParamList = paramList });
		}
	}

	void LoadThread()
	{
		while (true)
		{
			SLoad load;
			lock (m_Loads)
			{
				while (m_Loads.Count == 0)
					Monitor.Wait(m_Loads);
				load = m_Loads.Dequeue();
			}
			Call(load);
			if (load.m_CompleteMethod != null)
				AddMainLoad(load.m_Target, load.m_CompleteMethod, load.m_ParamList);
		}
	}

	void Update()
	{
		while (true)
		{
			SLoad load;
			lock (m_MainLoads)
			{
				if (m_MainLoads.Count == 0)
					return;
				load = m_MainLoads.Dequeue();
			}
			Call(load);
		}
	}

	/// <summary>
	/// A failed load is logged and the next one goes on.
	/// </summary>
	static void Call(SLoad load)
	{
		MethodInfo method = load.m_Target == null ? null
			: load.m_Target.GetType().GetMethod(load.m_Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (method == null)
		{
			Debug.LogError("CDataLoadThreadManager: no method " + load.m_Method + " on " + load.m_Target);
			return;
		}
		try
		{
			method.Invoke(load.m_Target, new object[] { load.m_ParamList });
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}
}
