using System;
using System.Collections.Generic;

namespace ResourceManagement
{
	/// <summary>
	/// Keeps up to maxCached stored objects for New to hand out again. onStore runs on each object
	/// kept, onNew on each object handed out.
	/// </summary>
	public class ObjectPool<T> where T : class, new()
	{
		private Stack<T> m_Objects;
		private int m_MaxCached;
		private Action<T> m_OnStore;
		private Action<T> m_OnNew;

		public ObjectPool(int initCapacity, int maxCached, Action<T> onStore, Action<T> onNew)
		{
			m_Objects = new Stack<T>(initCapacity);
			m_MaxCached = maxCached;
			m_OnStore = onStore;
			m_OnNew = onNew;
		}

		public T New()
		{
			T obj = m_Objects.Count > 0 ? m_Objects.Pop() : new T();
			if (m_OnNew != null)
			{
				m_OnNew(obj);
			}
			return obj;
		}

		public void Store(T obj)
		{
			if (obj == null || m_Objects.Count >= m_MaxCached)
			{
				return;
			}
			if (m_OnStore != null)
			{
				m_OnStore(obj);
			}
			m_Objects.Push(obj);
		}
	}
}
