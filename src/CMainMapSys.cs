using UnityEngine;

/// <summary>
/// The loaded main map's system object; a map's controller (such as the arena's) sits on the same
/// object.
/// </summary>
public class CMainMapSys : MonoBehaviour
{
	static CMainMapSys s_Inst;

	/// <summary>
	/// Logs an error when no main map is loaded.
	/// </summary>
	public static CMainMapSys GetInst()
	{
		if (s_Inst == null)
			Debug.LogError("CMainMapSys: no main map is loaded");
		return s_Inst;
	}

	public static CMainMapSys TryGetInst()
	{
		return s_Inst;
	}

	void Awake()
	{
		s_Inst = this;
	}

	void OnDestroy()
	{
		if (s_Inst == this)
			s_Inst = null;
	}
}
