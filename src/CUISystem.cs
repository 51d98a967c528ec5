using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The forms' shared system: the user data they keep between forms, the scene camera control and
/// the camera state saved before a form moves the camera.
/// </summary>
public class CUISystem
{
	/// <summary>
	/// Values kept by key; a hash data key holds an array of values by index.
	/// </summary>
	public class CUserData
	{
		Dictionary<string, object> m_Data = new Dictionary<string, object>();

		public bool HaveValue(string key)
		{
			return m_Data.ContainsKey(key);
		}

		/// <summary>
		/// A missing key or index gives the default value of T.
		/// </summary>
		public T GetHashDataKeyArray<T>(string key, uint index)
		{
			object value;
			if (!m_Data.TryGetValue(key, out value))
				return default(T);
			T[] array = value as T[];
			if (array == null || index >= array.Length)
				return default(T);
			return array[index];
		}
	}

	/// <summary>
	/// Keeps the player object that the scene camera is set on.
	/// </summary>
	public class CUISceneControl
	{
		public CObjectPlayer m_CameraObject;

		/// <summary>
		/// A player that no longer has a game object is not taken.
		/// </summary>
		public void CheckCameraObject(CObjectPlayer player)
		{
			if (player == null)
				return;
			m_CameraObject = player;
		}
	}

	public CUserData m_UserData = new CUserData();
	public CUISceneControl m_UISceneControl = new CUISceneControl();

	public Vector3 m_SavedCameraPosition;
	public Quaternion m_SavedCameraRotation;
	public float m_SavedCameraFieldOfView;

	public static CUISystem GetInst()
	{
		return Singleton<CUISystem>.Inst;
	}

	/// <summary>
	/// Without a main camera the last saved state stays.
	/// </summary>
	public void SaveCurrentCameraInfo()
	{
		Camera camera = Camera.main;
		if (camera == null)
			return;
		m_SavedCameraPosition = camera.transform.position;
		m_SavedCameraRotation = camera.transform.rotation;
		m_SavedCameraFieldOfView = camera.fieldOfView;
	}
}
