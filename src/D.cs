/*
 * Logging facade whose log and warning methods have empty bodies and carry Conditional attributes.
 * Their calls are dropped at compile time unless one of the listed symbols is defined, and they do
 * nothing even when kept. Only assert does work: under UNITY_EDITOR or DEBUG_LEVEL_LOG, a false
 * condition logs an error and, when pauseOnFail is set, pauses the editor with Debug.Break.
 */
using System.Diagnostics;
using UnityEngine;


public class D
{
	[Conditional("DEBUG_LEVEL_LOG")]
	[Conditional("DEBUG_LEVEL_WARN")]
	[Conditional("DEBUG_LEVEL_ERROR")]
	public static void Log(object format, params object[] paramList)
	{
	}

	[Conditional("DEBUG_LEVEL_WARN")]
	[Conditional("DEBUG_LEVEL_LOG")]
	[Conditional("DEBUG_LEVEL_ERROR")]
	public static void Log(object iFormat, EUnityDefaultColor iColor, params object[] iParamList)
	{
	}

	[Conditional("DEBUG_LEVEL_ERROR")]
	[Conditional("DEBUG_LEVEL_WARN")]
	public static void LogWarning(object format, params object[] paramList)
	{
	}

	[Conditional("DEBUG_LEVEL_WARN")]
	[Conditional("DEBUG_LEVEL_ERROR")]
	public static void LogWarning(object iFormat, EUnityDefaultColor iColor, params object[] iParamList)
	{
	}

	[Conditional("DEBUG_LEVEL_ERROR")]
	public static void LogError(object format, params object[] paramList)
	{
	}

	[Conditional("DEBUG_LEVEL_LOG")]
	public static void LogVerse(Color iColor, object format, params object[] paramList)
	{
	}


	[Conditional("DEBUG_LEVEL_LOG"),
		Conditional("UNITY_EDITOR")]
	public static void assert(bool condition)
	{
		// The message-less form pauses on failure, while the form taking assertString does not.
		assert(condition, string.Empty, true);
	}


	[Conditional("UNITY_EDITOR"),
		Conditional("DEBUG_LEVEL_LOG")]
	public static void assert(bool condition, string assertString)
	{
		assert(condition, assertString, false);
	}


	[Conditional("UNITY_EDITOR"),
	Conditional("DEBUG_LEVEL_LOG")]
	public static void assert(bool condition, string assertString, bool pauseOnFail)
	{
		if (!condition)
		{
			UnityEngine.Debug.LogError("assert failed! " + assertString);

			if (pauseOnFail)
				UnityEngine.Debug.Break();
		}
	}
}
