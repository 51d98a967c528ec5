/*
 * Lazily creates one component of type T, and because static fields are separate for each closed
 * generic type, every T gets its own instance. Inst looks for a GameObject named after T, creating
 * a persistent one if none exists. It then reuses or attaches the T component and calls Init once.
 * DestroyInst tears the instance down and clears the cache, so the next Inst access rebuilds it.
 */
using System;
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T mInst;

	private static GameObject _GameObject = null;

	protected virtual void Init()
	{
	}

	protected virtual void OnDestroyInst()
	{
	}

	public static T Inst
	{
		get
		{
			if (MonoSingleton<T>.mInst != null)
			{
				return MonoSingleton<T>.mInst;
			}
			// typeof(T).ToString() gives the full type name, so a scene object with exactly that
			// name is reused instead of creating a new one.
			GameObject gameObject = MonoSingleton<T>.Get_GameObject(typeof(T).ToString());
			MonoSingleton<T>.mInst = MonoSingleton<T>.Get_Component(gameObject);
			MonoSingleton<T>.mInst.Init();
			return MonoSingleton<T>.mInst;
		}
	}

	private static T Get_Component(GameObject obj)
	{
		if (MonoSingleton<T>.mInst == null)
		{
			MonoSingleton<T>.mInst = obj.GetComponent<T>();
			if (MonoSingleton<T>.mInst == null)
			{
				MonoSingleton<T>.mInst = obj.AddComponent<T>();
			}
		}
		return MonoSingleton<T>.mInst;
	}

	private static GameObject Get_GameObject(string objName)
	{
		if (MonoSingleton<T>._GameObject == null)
		{
			MonoSingleton<T>._GameObject = GameObject.Find(objName);
			if (MonoSingleton<T>._GameObject == null)
			{
				MonoSingleton<T>._GameObject = new GameObject(objName);
				UnityEngine.Object.DontDestroyOnLoad(MonoSingleton<T>._GameObject);
			}
		}
		return MonoSingleton<T>._GameObject;
	}

	public static bool IsExist
	{
		get
		{
			return MonoSingleton<T>.mInst != null;
		}
	}

	public static void DestroyInst()
	{
		if (MonoSingleton<T>.mInst == null)
		{
			return;
		}
		// Unity destroys objects at the end of the frame, so OnDestroyInst still runs against a
		// live component.
		UnityEngine.Object.Destroy(MonoSingleton<T>.mInst.gameObject);
		MonoSingleton<T>.mInst.OnDestroyInst();
		MonoSingleton<T>.mInst = (T)((object)null);
	}
}
