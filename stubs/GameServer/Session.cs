// Stand-in for the game server: one client's connection. Reads the client's frames (7B 7D, u16
// length = 6 + content, main, sub, content; every byte XOR A8) and writes replies the same way.
using System;
using System.Net.Sockets;
using System.Threading;

public class Session
{
	private const byte XorByte = 0xA8;
	private const int HeaderLength = 6;
	private static int s_Count;

	public readonly int No = Interlocked.Increment(ref s_Count);
	public AccountState Account;
	public RoleState Role;

	private readonly Server m_Server;
	private readonly TcpClient m_Client;
	private readonly NetworkStream m_Stream;
	private readonly object m_SendLock = new object();

	public Session(Server server, TcpClient client)
	{
		m_Server = server;
		m_Client = client;
		m_Client.NoDelay = true;
		m_Stream = client.GetStream();
	}

	public void Start()
	{
		Thread reader = new Thread(Read);
		reader.IsBackground = true;
		reader.Start();
		// A new connection is greeted with 1/0: the client may log in.
		Send(1, 0, (byte)1);
	}

	public bool Connected
	{
		get { return m_Client.Connected; }
	}

	/// <summary>
	/// Sends main/sub with the values written one after another as Packet writes them.
	/// </summary>
	public void Send(byte main, byte sub, params object[] values)
	{
		Packet packet = new Packet();
		foreach (object value in values)
			packet.Add(value);
		Send(main, sub, packet);
	}

	public void Send(byte main, byte sub, Packet content)
	{
		int length = content != null ? content.Length : 0;
		byte[] frame = new byte[HeaderLength + length];
		frame[0] = 0x7B;
		frame[1] = 0x7D;
		frame[2] = (byte)(frame.Length & 0xFF);
		frame[3] = (byte)(frame.Length >> 8);
		frame[4] = main;
		frame[5] = sub;
		if (length > 0)
			Buffer.BlockCopy(content.GetData(), content.ReadIndex, frame, HeaderLength, length);
		for (int i = 0; i < frame.Length; i++)
			frame[i] ^= XorByte;
		Server.Log(this, "S>C " + main + "/" + sub + " (" + length + " bytes)");
		lock (m_SendLock)
		{
			try
			{
				m_Stream.Write(frame, 0, frame.Length);
			}
			catch (Exception)
			{
				// The client is gone; its reader thread closes the session.
			}
		}
	}

	public void Close()
	{
		m_Client.Close();
	}

	private void Read()
	{
		byte[] header = new byte[HeaderLength];
		try
		{
			while (true)
			{
				if (!ReadFully(header, HeaderLength))
					break;
				for (int i = 0; i < HeaderLength; i++)
					header[i] ^= XorByte;
				if (header[0] != 0x7B || header[1] != 0x7D)
					break;
				int length = header[2] | header[3] << 8;
				byte[] content = new byte[Math.Max(0, length - HeaderLength)];
				if (!ReadFully(content, content.Length))
					break;
				for (int i = 0; i < content.Length; i++)
					content[i] ^= XorByte;
				Packet packet = new Packet();
				packet.Add(content, 0, content.Length);
				m_Server.Dispatch(this, header[4], header[5], packet);
			}
		}
		catch (Exception)
		{
		}
		m_Client.Close();
		m_Server.Closed(this);
		Server.Log(this, "disconnected");
	}

	private bool ReadFully(byte[] buffer, int count)
	{
		int read = 0;
		while (read < count)
		{
			int n = m_Stream.Read(buffer, read, count - read);
			if (n <= 0)
				return false;
			read += n;
		}
		return true;
	}
}
