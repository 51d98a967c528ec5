// Stand-in for NGUI's EventDelegate: a callback, or a target and the name of its method, that the
// widgets' event lists (UIButton.onClick, UITweener.onFinished, UIInput.onChange...) call.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// Set from a view: the component and the name of its method, and the objects handed to its
	// parameters (none for a method without parameters).
	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;
	public bool oneShot;

	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
	}

	Callback m_Callback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		m_Callback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool isValid
	{
		get { return m_Callback != null || (target != null && !string.IsNullOrEmpty(methodName)); }
	}

	public bool Execute()
	{
		if (m_Callback != null)
		{
			m_Callback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName))
			return false;
		object[] args = parameters != null ? Array.ConvertAll(parameters, p => (object)p.obj) : new object[0];
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			// Parameters past the given ones must be optional; they take their defaults.
			MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
				mi => mi.Name == methodName && Array.TrueForAll(mi.GetParameters(), pi => pi.Position < args.Length || pi.IsOptional)
					&& mi.GetParameters().Length >= args.Length);
			if (m != null)
			{
				object[] all = new object[m.GetParameters().Length];
				for (int i = 0; i < all.Length; i++)
					all[i] = i < args.Length ? args[i] : Type.Missing;
				m.Invoke(target, all);
				return true;
			}
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
			return !isValid;
		Callback call = obj as Callback;
		if (call != null)
			return m_Callback != null && m_Callback.Equals(call);
		EventDelegate del = obj as EventDelegate;
		if (del == null)
			return false;
		if (m_Callback != null || del.m_Callback != null)
			return Equals(m_Callback, del.m_Callback);
		return (object)target == (object)del.target && methodName == del.methodName;
	}

	public override int GetHashCode()
	{
		return m_Callback != null ? m_Callback.GetHashCode() : (methodName ?? "").GetHashCode();
	}

	// Calls each valid delegate of the list in order; one-shot ones leave the list once called.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null)
			{
				list.RemoveAt(i);
				continue;
			}
			del.Execute();
			if (i >= list.Count)
				break;
			if (list[i] != del)
				continue;
			if (del.oneShot)
			{
				list.RemoveAt(i);
				continue;
			}
			i++;
		}
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return;
		list.Clear();
		if (callback != null)
			list.Add(new EventDelegate(callback));
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	// A callback already in the list is not added twice.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
			return null;
		foreach (EventDelegate existing in list)
			if (existing != null && existing.Equals(callback))
				return existing;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return false;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i].Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
