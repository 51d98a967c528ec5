// Stand-in for the game server: the listener, the sessions and the dispatch of each request to the
// handler that its area's file registers with [Request(main, sub)].
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

/// <summary>
/// Marks a static handler void X(Session, Packet) for the request main/sub.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class RequestAttribute : Attribute
{
	public readonly byte Main;
	public readonly byte Sub;

	public RequestAttribute(byte main, byte sub)
	{
		Main = main;
		Sub = sub;
	}
}

/// <summary>
/// Marks a static void X(Session) that sends its area's blocks of the 2/3 push when a role enters
/// the game, before the closing sub 0; lower orders first.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class LoginBlocksAttribute : Attribute
{
	public readonly int Order;

	public LoginBlocksAttribute(int order)
	{
		Order = order;
	}
}

public class Server
{
	public static Server Inst;

	/// <summary>
	/// Every handler runs under this lock: the state is one object shared by all sessions.
	/// </summary>
	public readonly object Sync = new object();
	public readonly string DataPath;
	public ServerState State;
	public int Port;
	/// <summary>
	/// This server's id: the ServerData row whose port is the one listened on (else the first row).
	/// </summary>
	public ushort ServerId = 1;
	public readonly List<Session> Sessions = new List<Session>();

	private readonly Dictionary<int, Action<Session, Packet>> m_Handlers = new Dictionary<int, Action<Session, Packet>>();
	private readonly List<KeyValuePair<int, Action<Session>>> m_LoginBlocks = new List<KeyValuePair<int, Action<Session>>>();
	private TcpListener m_Listener;
	private Thread m_AcceptThread;
	private volatile bool m_Stopping;

	public Server(string dataPath)
	{
		Inst = this;
		DataPath = dataPath;
		Directory.CreateDirectory(dataPath);
		State = ServerState.Load(Path.Combine(dataPath, "server.json"));
		foreach (Type type in typeof(Server).Assembly.GetTypes())
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				RequestAttribute request = method.GetCustomAttribute<RequestAttribute>();
				if (request != null)
				{
					if (m_Handlers.ContainsKey(request.Main << 8 | request.Sub))
						throw new InvalidOperationException("two handlers for " + request.Main + "/" + request.Sub);
					m_Handlers[request.Main << 8 | request.Sub] = (Action<Session, Packet>)method.CreateDelegate(typeof(Action<Session, Packet>));
				}
				LoginBlocksAttribute blocks = method.GetCustomAttribute<LoginBlocksAttribute>();
				if (blocks != null)
					m_LoginBlocks.Add(new KeyValuePair<int, Action<Session>>(blocks.Order, (Action<Session>)method.CreateDelegate(typeof(Action<Session>))));
			}
		}
		m_LoginBlocks.Sort((a, b) => a.Key.CompareTo(b.Key));
	}

	public void Start(int port)
	{
		m_Listener = new TcpListener(IPAddress.Loopback, port);
		m_Listener.Start();
		Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
		ServerData[] servers = Tables.Rows<ServerData>("ServerData");
		foreach (ServerData row in servers)
		{
			if (row.port == Port)
				ServerId = row.Id;
		}
		if (servers.Length > 0 && Array.TrueForAll(servers, r => r.port != Port))
			ServerId = servers[0].Id;
		m_AcceptThread = new Thread(Accept);
		m_AcceptThread.IsBackground = true;
		m_AcceptThread.Start();
	}

	public void Stop()
	{
		m_Stopping = true;
		m_Listener.Stop();
		lock (Sync)
		{
			foreach (Session session in Sessions.ToArray())
				session.Close();
			State.Save();
		}
	}

	private void Accept()
	{
		while (!m_Stopping)
		{
			TcpClient client;
			try
			{
				client = m_Listener.AcceptTcpClient();
			}
			catch (Exception)
			{
				return;
			}
			Session session = new Session(this, client);
			lock (Sync)
				Sessions.Add(session);
			session.Start();
		}
	}

	internal void Dispatch(Session session, byte main, byte sub, Packet packet)
	{
		lock (Sync)
		{
			Action<Session, Packet> handler;
			if (!m_Handlers.TryGetValue(main << 8 | sub, out handler))
			{
				Log(session, "unhandled " + main + "/" + sub + " (" + packet.Length + " bytes)");
				return;
			}
			Log(session, "C>S " + main + "/" + sub + " (" + packet.Length + " bytes)");
			City.Asked(session, main, sub);
			try
			{
				handler(session, packet);
			}
			catch (Exception e)
			{
				Log(session, main + "/" + sub + " failed: " + e);
			}
			State.Save();
		}
	}

	internal void Closed(Session session)
	{
		lock (Sync)
		{
			Sessions.Remove(session);
			City.Quit(session);
		}
	}

	/// <summary>
	/// Sends every area's 2/3 blocks for the session's role, then the closing sub 0.
	/// </summary>
	public void SendLoginBlocks(Session session)
	{
		foreach (KeyValuePair<int, Action<Session>> blocks in m_LoginBlocks)
			blocks.Value(session);
		session.Send(2, 3, (byte)0);
	}

	/// <summary>
	/// The session of an online role, or null.
	/// </summary>
	public Session Online(uint roleId)
	{
		foreach (Session session in Sessions)
		{
			if (session.Role != null && session.Role.Id == roleId)
				return session;
		}
		return null;
	}

	public static void Log(Session session, string text)
	{
		Console.WriteLine("[" + (session != null && session.Role != null ? session.Role.Name : session != null ? "#" + session.No : "-") + "] " + text);
	}
}
