/*
 * On Android, registers the device with GCM and stores the registration id that comes back through
 * DcGCMManager events. SendDeviceTokenToServer then sends that id to the server once, in a packet.
 * GetDeviceToken must be called, and the registration event received, before
 * SendDeviceTokenToServer has anything to send.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System;

public class WLDcGCM : MonoSingleton<WLDcGCM> {
	
	public const int IOS_CHECK_TOKEN_TIME = 30;
	
	
	public bool m_IsSendToken;
	
	private float m_CountTime;
	
	private string m_Id = "YOUR_GCM_SENDER_ID";
	private string m_DeviceToken = string.Empty;
	
	public void GetDeviceToken()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			DcGCM.Init(m_Id);

			DcGCM.RegistrationId();
		}
	}
	
	void Update () {
	}
	
	void OnEnable()
	{
		// The handlers are attached on enable and detached on disable, so ids that arrive while
		// the component is disabled are not stored.
		DcGCMManager.onGetRegIdEvent += onGetRegId;
		DcGCMManager.onUnRegIdEvent += onUnRegId;
		DcGCMManager.onErrorEvent += onError;
		DcGCMManager.onRecoverableErrorEvent += onRecoverableError;
	}
	
	void OnDisable()
	{
		DcGCMManager.onGetRegIdEvent -= onGetRegId;
		DcGCMManager.onUnRegIdEvent -= onUnRegId;
		DcGCMManager.onErrorEvent -= onError;
		DcGCMManager.onRecoverableErrorEvent -= onRecoverableError;
	}
	
	void onGetRegId( string rId )
	{
		m_DeviceToken = rId;
	}
	
	void onUnRegId( string rId )
	{
	}
	
	void onError( string errorId )
	{
	}
	
	void onRecoverableError( string errorId )
	{
	}
	
	public void SendDeviceTokenToServer()
	{	
		//send to server
		if ( m_DeviceToken.Equals(string.Empty) ) 
		{
			return;
		}
		
		// m_IsSendToken is set after the first send, so later calls do nothing.
		if ( !m_IsSendToken )
		{
			byte bPT = 0;
			byte bPackID = 1;
			
			bPT = 1;
			
			if (bPT != 0)
			{
				Packet packet = new Packet();
				packet.Add((object)bPT);
				packet.Add((object)m_DeviceToken);
				
				packet.Add((object)bPackID);
				ClientSocket.Send(2, 100, packet);
			}

			m_IsSendToken = true;
		}
	}
}
