// Stands in for Prime31's Etcetera plug-in for Android (EtceteraAndroid): local notifications are
// taken and cancelled, each in the engine's log, and none is ever shown.
public static class EtceteraAndroid
{
	private static int m_LastRequestCode;

	/// <summary>
	/// Returns the request code that cancels the notification; each one gets its own.
	/// </summary>
	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
	{
		UnityEngine.Debug.Log("notification " + (m_LastRequestCode + 1) + " in " + secondsFromNow + " s: " + title + " / " + subtitle);
		return ++m_LastRequestCode;
	}

	public static void cancelNotification(int requestCode)
	{
		UnityEngine.Debug.Log("notification " + requestCode + " cancelled");
	}
}
