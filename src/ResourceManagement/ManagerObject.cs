using UnityEngine;

namespace ResourceManagement
{
	/// <summary>
	/// One object kept across scenes that carries every manager component.
	/// </summary>
	public static class ManagerObject
	{
		private static GameObject s_Object;

		public static T AddManager<T>() where T : Component
		{
			if (s_Object == null)
			{
				s_Object = new GameObject("ManagerObject");
				Object.DontDestroyOnLoad(s_Object);
			}
			T manager = s_Object.GetComponent<T>();
			if (manager == null)
			{
				manager = s_Object.AddComponent<T>();
			}
			return manager;
		}
	}
}
