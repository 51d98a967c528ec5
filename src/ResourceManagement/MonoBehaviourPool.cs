/*
 * Holds inactive T components under one parent. The constructor fills it with initNum copies,
 * GetObject pops one or makes a new one, and PoolObject clears an object and pushes it back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ResourceManagement
{
	/// <summary>
	/// Copies of a prefab kept inactive under one parent; GetObject hands one out active.
	/// </summary>
	public class MonoBehaviourPool<T> where T : MonoBehaviour, IRecycled
	{
		private Transform m_Parent;
		private GameObject m_Prefab;
		private Vector3 m_Position;
		private Quaternion m_Rotation;
		private Stack<T> m_Objects = new Stack<T>();

		public MonoBehaviourPool(Transform parent, int initNum, GameObject prefab, Vector3 position, Quaternion rotation)
		{
			m_Parent = parent;
			m_Prefab = prefab;
			m_Position = position;
			m_Rotation = rotation;
			for (int i = 0; i < initNum; i++)
			{
				T obj = NewObject();
				obj.gameObject.SetActive(false);
				m_Objects.Push(obj);
			}
		}

		public T GetObject()
		{
			T obj = m_Objects.Count > 0 ? m_Objects.Pop() : NewObject();
			// The object is made active before DoReset, so the reset runs on an active object.
			obj.gameObject.SetActive(true);
			obj.DoReset();
			return obj;
		}

		public void PoolObject(T obj)
		{
			obj.DoClear();
			obj.gameObject.SetActive(false);
			// Reparenting brings a returned object back under the pool's parent, wherever it was
			// moved while in use.
			obj.transform.parent = m_Parent;
			m_Objects.Push(obj);
		}

		private T NewObject()
		{
			GameObject copy = Object.Instantiate(m_Prefab, m_Position, m_Rotation) as GameObject;
			copy.transform.parent = m_Parent;
			// Returns null if the prefab has no T component.
			return copy.GetComponent<T>();
		}
	}
}
