using System;

public class Singleton<T> where T : class, new()
{
	private static T mInst;

	protected virtual void Init()
	{
	}

	public static T Inst
	{
		get
		{
			if (Singleton<T>.mInst == null)
			{
				Singleton<T>.mInst = new T();
				// Init runs once for each new instance, before the first caller gets it.
				Singleton<T> singleton = Singleton<T>.mInst as Singleton<T>;
				if (singleton != null)
				{
					singleton.Init();
				}
			}
			return Singleton<T>.mInst;
		}
	}

	public static void DestroyInst()
	{
		Singleton<T>.mInst = null;
	}
}
