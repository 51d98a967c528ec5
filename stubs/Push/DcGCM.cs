// Stands in for the DcGCM push plug-in (Google Cloud Messaging for Android): it takes the calls
// and does nothing, so no registration id or error ever arrives.
using System;

public static class DcGCM
{
	public static void Init(string senderId)
	{
	}

	public static void RegistrationId()
	{
	}
}

public static class DcGCMManager
{
	public static event Action<string> onGetRegIdEvent;
	public static event Action<string> onUnRegIdEvent;
	public static event Action<string> onErrorEvent;
	public static event Action<string> onRecoverableErrorEvent;
}
