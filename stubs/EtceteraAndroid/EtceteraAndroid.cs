// Stands in for Prime31's Etcetera plug-in for Android (EtceteraAndroid): local notifications are
// taken and cancelled, and none is ever shown.
public static class EtceteraAndroid
{
	private static int m_LastRequestCode;

	/// <summary>
	/// Returns the request code that cancels the notification; each one gets its own.
	/// </summary>
	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
	{
		return ++m_LastRequestCode;
	}

	public static void cancelNotification(int requestCode)
	{
	}
}
