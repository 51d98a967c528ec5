using System.Collections.Generic;
using UnityEngine;

namespace ResourceManagement
{
	/// <summary>
	/// Copies of a prefab made beside it; Store keeps a copy inactive for New to hand out again.
	/// </summary>
	public class GameObjectPool
	{
		private GameObject m_Prefab;
		private Vector3 m_Position;
		private Quaternion m_Rotation;
		private Stack<GameObject> m_Objects = new Stack<GameObject>();

		public GameObjectPool(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			m_Prefab = prefab;
			m_Position = position;
			m_Rotation = rotation;
		}

		public GameObject New()
		{
			if (m_Objects.Count > 0)
			{
				return m_Objects.Pop();
			}
			GameObject copy = Object.Instantiate(m_Prefab, m_Position, m_Rotation) as GameObject;
			copy.transform.parent = m_Prefab.transform.parent;
			copy.transform.localScale = m_Prefab.transform.localScale;
			return copy;
		}

		public void Store(GameObject obj)
		{
			obj.SetActive(false);
			m_Objects.Push(obj);
		}
	}
}
