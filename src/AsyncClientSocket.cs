/*
 * Wraps a TCP client socket whose asynchronous connect, send, receive and disconnect callbacks do
 * the socket work and record their outcome in currentStatus and errorCode, leaving event raising
 * to the caller's regular Update call. Update copies currentStatus into lastStatus, whose setter
 * starts the receive loop and raises OnConnected, OnDisconnected or OnError. It then hands the
 * bytes gathered since the last call to OnReceived and runs CommandHandler. Outgoing bytes queue
 * in sendPacket and are drained by a chain of BeginSend calls, while incoming bytes go from
 * receiveBuffer into receivePacket. Connect works only from the None state, which Init restores.
 */
#define	DEBUG_LEVEL_ERROR
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class AsyncClientSocket
{
	/// <summary>
	/// Sizes both the OS receive buffer and receiveBuffer, so one BeginReceive can take up to 512
	/// KB; SendBufferSize sets only the OS send buffer.
	/// </summary>
	private const int ReceiveBufferSize = 512 * 1024;
	private const int SendBufferSize = 128 * 1024;

	private Socket					socket = null;

	private byte[]					receiveBuffer = new byte[ReceiveBufferSize];
	/// <summary>
	/// Collects received bytes across callbacks until Update hands them to OnReceived and clears
	/// them; guarded by receiveBufferLock.
	/// </summary>
	private Packet					receivePacket = new Packet();
	private object					receiveBufferLock = new object();

	/// <summary>
	/// Bytes not yet accepted by the socket: Send appends, SendCallback removes what was sent.
	/// Guarded by sendBufferLock, which is re-entered when Send() runs inside it.
	/// </summary>
	private Packet					sendPacket = new Packet();
	private object					sendBufferLock = new object();

	public event AsyncSocketNotify				OnConnected;
	public event AsyncSocketNotify				OnDisconnected;
	public event AsyncSocketReadHandler			OnReceived;
	public event AsyncSocketErrorHandler		OnError;
	/// <summary>
	/// A plain delegate field rather than an event, invoked once per Update after received data is
	/// delivered.
	/// </summary>
	public AsyncSocketCommandHandler			CommandHandler = null;

	private ENetStatus	mLastStatus 		= ENetStatus.None;
	private object 		lastStatusLock = new object();
	/// <summary>
	/// Status as seen by Update's caller. Setting it to Connected, Disconnected or Error runs the
	/// matching side effect on the setting thread, and the early return for an unchanged value
	/// makes each fire once per transition.
	/// </summary>
	public ENetStatus lastStatus
	{
		get
		{
			lock(lastStatusLock){ return mLastStatus; }
		}
		private set
		{
			lock(lastStatusLock)
			{
				if(mLastStatus == value) return;
				D.LogWarning("Last Status " + mLastStatus + " -> " + value);
				mLastStatus = value;
				switch(value)
				{
				case ENetStatus.Connected:
					// The receive loop begins here, so no data is read until Update has observed
					// Connected.
					Receive();
					if(OnConnected != null) OnConnected(this);
					break;
				case ENetStatus.Disconnected:
					if(OnDisconnected != null) OnDisconnected(this);
					break;
				case ENetStatus.Error:
					if(OnError != null) OnError(this, errorCode);
					break;
				}
			}
		}
	}

	private ENetStatus	mCurrentStatus	 	= ENetStatus.None;
	private object currentStatusLock = new object();
	/// <summary>
	/// Status written by socket callbacks on pool threads; Update copies it into lastStatus.
	/// </summary>
	public ENetStatus currentStatus
	{
		get
		{
			lock(currentStatusLock) { return mCurrentStatus; }
		}
		private set
		{
			lock(currentStatusLock)
			{
				if(mCurrentStatus == value) return;
				// A failure while idle is dropped, so Error is recorded only after Connect or
				// Disconnect has left None.
				if(mCurrentStatus == ENetStatus.None && value == ENetStatus.Error) return;

				D.LogWarning("Current Status " + mCurrentStatus + " -> " + value + (errorCode != SocketError.SocketError ? " Error Code = " + errorCode.ToString() : string.Empty));
				mCurrentStatus = value;
			}
		}
	}

	/// <summary>
	/// SocketError.SocketError serves as the no-specific-code value: it is restored at the start of
	/// each operation and left out of the status log, and OnError receives whatever value is held
	/// here.
	/// </summary>
	private SocketError	errorCode	= SocketError.SocketError;

	public AsyncClientSocket()
	{
		D.LogWarning("AsyncClientSocket"); 
		// With no socket yet this only runs Init, putting both statuses at None.
		Disconnect();
	}

	/// <summary>
	/// Returns the object to None and drops the socket; Shutdown and Close failures are only
	/// logged, so the reset always finishes.
	/// </summary>
	private void Init()
	{
		D.LogWarning("Init");

		errorCode 		= SocketError.SocketError;

		currentStatus 	= ENetStatus.None;
		lastStatus 		= ENetStatus.None;

		if(socket != null)
		{
			try
			{
				if(socket.Connected) socket.Shutdown(SocketShutdown.Both);
			}
			catch(Exception e)
			{ 
				D.LogWarning("Shutdown Exception : " + e.Message);
			}

			try
			{
				socket.Close();
			}
			catch(Exception e)
			{
				D.LogWarning("Close Exception : " + e.Message);
			}

			socket = null;
		}
	}

	public void Disconnect()
	{
		try
		{
			// A repeat call while a disconnect is pending is ignored.
			if(currentStatus == ENetStatus.Disconnecting) return;

			if(socket != null && socket.Connected)
			{
				errorCode 		= SocketError.SocketError;
				currentStatus	= ENetStatus.Disconnecting;
				lastStatus		= ENetStatus.Disconnecting;

				socket.Shutdown(SocketShutdown.Both);
				// Returns without Init; DisconnectCallback runs Init once the disconnect
				// completes.
				socket.BeginDisconnect(true, new AsyncCallback(DisconnectCallback), socket);
				return;
			}
		}	
		catch(SocketException e)
		{
			if(e.SocketErrorCode != SocketError.Success) 
			{
				errorCode = e.SocketErrorCode;

				D.LogWarning("Disconnect SocketException");
				currentStatus = ENetStatus.Error;
			}
		}
		catch(Exception e)
		{
			errorCode = SocketError.SocketError;

			D.LogWarning("Disconnect Exception : " + e.Message);
			currentStatus = ENetStatus.Error;
		}

		// Reached when no connected socket exists or a step failed. The reset happens at once and
		// also clears an Error state, so Connect can run again.
		Init();
	}
	private void DisconnectCallback(IAsyncResult ar)
	{
		D.Log("DisconnectCallback Start");

		try
		{
			socket = (Socket)ar.AsyncState;
			socket.EndDisconnect(ar);
		}
		catch(SocketException e)
		{
			if(e.SocketErrorCode != SocketError.Success) 
			{
				errorCode = e.SocketErrorCode;

				D.LogWarning("DisconnectCallback SocketException");
				currentStatus = ENetStatus.Error;
			}
		}
		catch(Exception e)
		{
			errorCode = SocketError.SocketError;

			D.LogWarning("DisconnectCallback Exception : " + e.Message);
			currentStatus = ENetStatus.Error;
		}

		errorCode 		= SocketError.SocketError;
		currentStatus 	= ENetStatus.Disconnected;

		Init();
	}

	public void Connect(string ip, int port)
	{
		D.LogWarning("Connect");

		try
		{
			// Only an idle object connects; after an Error, Disconnect must run first to get back
			// to None.
			if(currentStatus != ENetStatus.None) return;

			errorCode		= SocketError.SocketError;
			currentStatus	= ENetStatus.Connecting;
			lastStatus		= ENetStatus.Connecting;

			IPAddress[] addresses = Dns.GetHostAddresses(ip);

			// Only the first resolved address is tried; an empty result throws here and ends in
			// Error.
			IPEndPoint remoteEP = new IPEndPoint(addresses[0], port);
			
			socket = new Socket(remoteEP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			socket.ReceiveBufferSize = ReceiveBufferSize;
			socket.SendBufferSize = SendBufferSize;

			socket.BeginConnect(addresses[0], port, new AsyncCallback(ConnectCallback), socket);
		}
		catch(SocketException e)
		{
			if(e.SocketErrorCode != SocketError.Success)
			{
				errorCode = e.SocketErrorCode;

				D.LogWarning("Connect SocketException");
				currentStatus = ENetStatus.Error;
			}
		}
		catch(Exception e)
		{
			errorCode = SocketError.SocketError;

			D.LogWarning("Connect Exception : " + e.Message);
			currentStatus = ENetStatus.Error;
		}
	}

	private void ConnectCallback(IAsyncResult ar)
	{
		D.Log("ConnectCallback Start");
		try
		{
			socket = (Socket)ar.AsyncState;
			socket.EndConnect(ar);

			// Bytes queued before the connection existed are discarded.
			lock(sendBufferLock)
				sendPacket.Clear();

			errorCode		= SocketError.SocketError;
			// The events for this are raised by the next Update, not here.
			currentStatus 	= ENetStatus.Connected;
		}
		catch(SocketException e)
		{
			if(e.SocketErrorCode != SocketError.Success) 
			{
				errorCode = e.SocketErrorCode;

				D.LogWarning("ConnectCallback SocketException");
				currentStatus = ENetStatus.Error;
			}
		}
		catch(Exception e)
		{
			errorCode = SocketError.SocketError;

			D.LogWarning("ConnectCallback Exception : " + e.Message);
			currentStatus = ENetStatus.Error;
		}
	}

	public void Send(byte[] data, int index, int count)
	{
		lock(sendBufferLock)
		{
			sendPacket.Add(data, index, count);
			// Length equal to count means the queue held nothing before this add, so no send is in
			// flight and one must be started; otherwise SendCallback picks up the new bytes. For
			// example, adding 10 bytes to an empty queue gives 10 and starts a send, while adding
			// 10 to 5 pending bytes gives 15 and waits.
			if(sendPacket.Length == count)
				Send();
		}
	}

	private void Send()
	{
		try
		{
			lock(sendBufferLock)
			{
				if(sendPacket.Length > 0)
				{
					// Sends everything pending from ReadIndex in one call; the socket may accept
					// less, which SendCallback handles.
					socket.BeginSend(sendPacket.GetData(), sendPacket.ReadIndex, sendPacket.Length, SocketFlags.None, new AsyncCallback(SendCallback), socket);
				}
			}
		}
		catch(SocketException se)
		{
			if(se.SocketErrorCode != SocketError.Success) 
			{
				errorCode = se.SocketErrorCode;

				D.LogWarning("Send SocketException");
				currentStatus = ENetStatus.Error;
			}
		}
		catch(Exception e)
		{
			errorCode = SocketError.SocketError;

			D.LogWarning("Send Exception : " + e.Message);
			currentStatus = ENetStatus.Error;
		}
	}
	private void SendCallback(IAsyncResult ar)
	{
		try
		{
			socket = (Socket)ar.AsyncState;
			int sentSize = socket.EndSend(ar);
			// A zero-byte result ends the send chain without touching the queue.
			if(sentSize > 0)
			{
				lock(sendBufferLock)
				{
					// Drops the sentSize accepted bytes; any remainder, such as 4 of 10 after a
					// 6-byte partial send, is sent next, until the queue is empty.
					sendPacket.MoveDataToHead(sentSize);
					if(sendPacket.Length > 0)
					{
						Send();
					}
				}
			}
		}
		catch(SocketException e)
		{
			if(e.SocketErrorCode != SocketError.Success) 
			{
				errorCode = e.SocketErrorCode;

				D.LogWarning("SendCallback SocketException");
				currentStatus = ENetStatus.Error;
			}
		}
		catch(Exception e)
		{
			errorCode = SocketError.SocketError;

			D.LogWarning("SendCallback Exception : " + e.Message);
			currentStatus = ENetStatus.Error;
		}
	}

	private void Receive()
	{
		try
		{
			socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), socket);
		}
		catch(SocketException se)
		{
			if(se.SocketErrorCode != SocketError.Success) 
			{
				errorCode = se.SocketErrorCode;

				D.LogWarning("Receive SocketException");
				currentStatus = ENetStatus.Error;
			}
		}
		catch(Exception e)
		{
			errorCode = SocketError.SocketError;

			D.LogWarning("Receive Exception : " + e.Message);
			currentStatus = ENetStatus.Error;
		}
	}

	private void ReceiveCallback(IAsyncResult ar)
	{
		// A read of a socket that a later Connect has replaced no longer concerns the connection.
		// Its end sets the status only under the status lock while the socket is still the
		// connection's, so a read that Init's close aborts cannot fail the next connection.
		if (ar.AsyncState != socket)
			return;
		try
		{
			int receieveSize = socket.EndReceive(ar);

			// A zero-byte read means the server closed the connection: no new receive is posted.
			if(receieveSize > 0)
			{
				lock(receiveBufferLock)
				{
                    // Bytes are copied out before the BeginReceive below reuses receiveBuffer, so
                    // this order must stay.
                    receivePacket.Add(receiveBuffer, 0, receieveSize);
                }
			}
			else
			{
				lock(currentStatusLock) if(ar.AsyncState == socket) currentStatus = ENetStatus.Disconnected;
				return;
			}

			socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), socket);
		}
		catch(SocketException se)
		{
			if(se.SocketErrorCode != SocketError.Success) 
			{
				errorCode = se.SocketErrorCode;

				D.LogWarning("ReceiveCallback SocketException : " + errorCode);
				lock(currentStatusLock) if(ar.AsyncState == socket) currentStatus = ENetStatus.Error;
			}
		}
		catch(Exception e)
		{
			errorCode = SocketError.SocketError;

			D.LogWarning("ReceiveCallback Exception : " + e.Message);
			lock(currentStatusLock) if(ar.AsyncState == socket) currentStatus = ENetStatus.Error;
		}
	}

	public void Update()
	{
		// Copying the status here fires any pending connect, disconnect or error events on the
		// caller's thread.
		lastStatus = currentStatus;
		{
			lock(receiveBufferLock)
			{
				if(receivePacket.Length > 0)
				{
					// The handler runs while receiveBufferLock is held, so ReceiveCallback waits
					// to append, and the data is cleared on return; a handler must copy whatever
					// it keeps.
					if(OnReceived != null) OnReceived(this, receivePacket.GetData(), receivePacket.Length);
					receivePacket.Clear();
				}
			}
		}

		if(CommandHandler != null)
		{
			CommandHandler(this);
		}
	}
}
