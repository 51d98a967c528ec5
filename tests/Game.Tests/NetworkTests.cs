/*
 * Tests drive ClientSocket two ways: a real loopback TcpListener plays the server, and bytes are
 * handed straight to its private receive method. After either, the engine loop is stepped so
 * queued events and handlers run. Wire builds frames in the server's format, and the assertions
 * compare either the exact bytes the client writes back or the state the handlers leave in the
 * Role, Social and Setting singletons. The constructor points persistent data at a fresh temp
 * folder and drops Role and Social. Dispose resets the socket, closes both ends of the connection,
 * destroys the singletons, restores the static settings the login path touches and deletes the
 * folder, so each test starts from the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

// The network core: ClientSocket's framing over a loopback connection, the decoding of the byte
// stream, the handler table, the login and connection handlers and the recorder.
public class NetworkTests : IDisposable
{
	/// <summary>
	/// Temp folder used as persistentDataPath for this test; the GUID keeps it apart from every
	/// other run, and Dispose deletes it with everything written into it.
	/// </summary>
	private readonly string m_Dir;
	/// <summary>
	/// The path in force before the constructor, put back in Dispose.
	/// </summary>
	private readonly string m_OldDataPath;
	/// <summary>
	/// Set only by Listen, so it stays null in tests that hand bytes over directly; Dispose checks
	/// for that.
	/// </summary>
	private TcpListener m_Listener;
	/// <summary>
	/// Server end of the accepted connection; tests that reconnect overwrite it with the new
	/// accepted client.
	/// </summary>
	private TcpClient m_Server;

	public NetworkTests()
	{
		// Clears steps queued by an earlier test so none of them run during this one.
		EngineLoop.Reset();
		m_OldDataPath = Application.persistentDataPath;
		// Format "N" gives the GUID as plain hex digits, with no braces or dashes in the folder
		// name.
		m_Dir = Path.Combine(Path.GetTempPath(), "net-tests-" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = m_Dir;
		// Fresh Role and Social instances, so counters such as sendGiftCount start at zero and the
		// first assertion only sees what this test's frames set.
		Singleton<Role>.DestroyInst();
		Singleton<Social>.DestroyInst();
	}

	public void Dispose()
	{
		// Only a socket some test brought up is reset and destroyed; Reset runs while the instance
		// still exists.
		if (MonoSingleton<ClientSocket>.IsExist)
		{
			MonoSingleton<ClientSocket>.Inst.Reset();
			MonoSingleton<ClientSocket>.DestroyInst();
		}
		// Null when the test never accepted a connection.
		if (m_Server != null)
			m_Server.Close();
		if (m_Listener != null)
			m_Listener.Stop();
		// A second reset drops whatever the test left queued in the loop.
		EngineLoop.Reset();
		// Waiting screens whose load has not ended stay listed as loading.
		((List<string>)typeof(UIs).GetField("onLoadingUIList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		// Every singleton a handler in these tests can fill is destroyed, so later tests rebuild
		// them from scratch.
		Singleton<Role>.DestroyInst();
		Singleton<Social>.DestroyInst();
		Singleton<Setting>.DestroyInst();
		Singleton<WorldMap>.DestroyInst();
		Singleton<RookieGuideMgr>.DestroyInst();
		Singleton<RookieMissionMgr>.DestroyInst();
		Singleton<Data>.DestroyInst();
		// Static values set by the login test go back to their defaults so a later test does not
		// inherit its URL, version state or version path.
		Application.absoluteURL = "";
		RMS.VersionState = EVersionState.Normal;
		RMS.DataVersion = string.Empty;
		RMSGlobal.RESOURCES_VERSION_PATH = string.Empty;
		Application.persistentDataPath = m_OldDataPath;
		// Recursive delete also removes the Resources tree and the version file that single tests
		// write.
		Directory.Delete(m_Dir, true);
	}

	private static Packet Content(params object[] fields)
	{
		// Fields go in in argument order, each as the boxed type it was passed, so the casts at
		// the call sites choose each field's width.
		Packet content = new Packet();
		foreach (object field in fields)
			content.Add(field);
		return content;
	}

	// A frame as the server sends it: 0x7B 0x7D, ushort length (header included), main, sub,
	// content, every byte XORed with 0xA8.
	private static byte[] Wire(byte main, byte sub, params object[] fields)
	{
		Packet content = Content(fields);
		// Six header bytes precede the content; for Wire(2, 6, (byte)5) the frame is 7 bytes and
		// the length field holds 7.
		byte[] frame = new byte[6 + content.Length];
		frame[0] = 0x7B;
		frame[1] = 0x7D;
		// BitConverter writes in the machine's byte order.
		BitConverter.GetBytes((ushort)frame.Length).CopyTo(frame, 2);
		frame[4] = main;
		frame[5] = sub;
		Buffer.BlockCopy(content.GetData(), content.ReadIndex, frame, 6, content.Length);
		// The mask covers the markers and length too, so a test that flips a byte afterwards
		// damages the masked marker, as the bad-header test does.
		for (int i = 0; i < frame.Length; i++)
			frame[i] ^= 0xA8;
		return frame;
	}

	private static byte[] Join(params byte[][] parts)
	{
		// Lets one arrival carry several frames, or a frame cut part way through.
		MemoryStream joined = new MemoryStream();
		foreach (byte[] part in parts)
			joined.Write(part, 0, part.Length);
		return joined.ToArray();
	}

	// What the socket hands to ClientSocket when bytes arrive.
	private static void Arrive(ClientSocket socket, byte[] bytes)
	{
		// Calls the private receive method by reflection with a null first argument, the buffer
		// and its length, so the test decides exactly where frame boundaries fall without TCP
		// splitting them.
		typeof(ClientSocket).GetMethod("OnSocketRecieve", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(socket, new object[] { null, bytes, bytes.Length });
	}

	private static void StepUntil(Func<bool> done)
	{
		// Gives up after 20 seconds, so a condition that never comes true fails the final
		// assertion instead of hanging the run.
		DateTime end = DateTime.Now.AddSeconds(20);
		while (!done() && DateTime.Now < end)
		{
			// Each step advances the engine by 0.02 s so socket events and coroutines are
			// processed; the short sleep gives the real socket time to move bytes.
			EngineLoop.Step(0.02f);
			System.Threading.Thread.Sleep(5);
		}
		// Checked once more after the loop so a timeout fails here.
		Assert.True(done());
	}

	// A loopback listener as the only server of the list.
	private ClientSocket Listen()
	{
		// Port 0 lets the operating system pick a free port, which is read back from
		// LocalEndpoint.
		m_Listener = new TcpListener(IPAddress.Loopback, 0);
		m_Listener.Start();
		ClientSocket socket = MonoSingleton<ClientSocket>.Inst;
		socket.serverList.Add(new ServerData { address = IPAddress.Loopback.ToString(), port = ((IPEndPoint)m_Listener.LocalEndpoint).Port });
		return socket;
	}

	private ClientSocket ConnectToLoopback()
	{
		ClientSocket socket = Listen();
		// Connect comes before AcceptTcpClient, which blocks until the client's connection is
		// pending; the other order would block forever.
		socket.Connect();
		m_Server = m_Listener.AcceptTcpClient();
		// The status only changes while the engine is stepped.
		StepUntil(() => socket.status == ENetStatus.Connected);
		return socket;
	}

	private void ServerWrite(byte[] bytes)
	{
		m_Server.GetStream().Write(bytes, 0, bytes.Length);
	}

	private byte[] ServerRead(int count)
	{
		// Waits until all the bytes are available so the blocking Read cannot stall, then loops
		// because one Read may return fewer bytes than asked.
		StepUntil(() => m_Server.Available >= count);
		byte[] bytes = new byte[count];
		int read = 0;
		while (read < count)
			read += m_Server.GetStream().Read(bytes, read, count - read);
		return bytes;
	}

	[Fact]
	public void Ping_IsAnsweredWithTheSameFramedXoredPacket()
	{
		ConnectToLoopback();

		// The client answers 1-9 by echoing the frame, so the expected bytes are the sent ones,
		// header and mask included.
		byte[] ping = Wire(1, 9, 123456u, (ushort)7);
		ServerWrite(ping);

		Assert.Equal(ping, ServerRead(ping.Length));
	}

	[Fact]
	public void Receive_JoinedAndSplitFramesEachReachTheirHandler()
	{
		ClientSocket socket = MonoSingleton<ClientSocket>.Inst;
		EngineLoop.Step(0.02f);
		// Server time one hour ahead as an OLE Automation date; the handler keeps the offset from
		// the local clock, hence the 59 to 61 minute range.
		byte[] time = Wire(1, 2, DateTime.Now.AddHours(1).ToOADate());
		byte[] gifts = Wire(2, 6, (byte)5);

		// One arrival holds a whole gifts frame, a whole time frame and the first 4 of another
		// gifts frame's 7 bytes; the partial frame must stay buffered.
		Arrive(socket, Join(gifts, time, gifts.AsSpan(0, 4).ToArray()));
		EngineLoop.Step(0.02f);
		Assert.InRange(Singleton<Role>.Inst.serverTimeSpan.TotalMinutes, 59.0, 61.0);
		Assert.Equal(5, Singleton<Social>.Inst.sendGiftCount);

		// Cleared so the next assertion passes only if the buffered 4 bytes plus the remaining 3
		// complete the second gifts frame.
		Singleton<Social>.Inst.sendGiftCount = 0;
		Arrive(socket, gifts.AsSpan(4).ToArray());
		EngineLoop.Step(0.02f);
		Assert.Equal(5, Singleton<Social>.Inst.sendGiftCount);
	}

	[Fact]
	public void Receive_ABadHeaderDropsWhatIsBufferedAndAnUnhandledPairIsSkipped()
	{
		ClientSocket socket = MonoSingleton<ClientSocket>.Inst;
		EngineLoop.Step(0.02f);
		byte[] gifts = Wire(2, 6, (byte)5);
		byte[] bad = Wire(2, 6, (byte)7);
		// Breaks the first frame's marker; the good gifts frame behind it in the same arrival is
		// dropped as well, so the count stays zero.
		bad[0] ^= 0xFF;

		Arrive(socket, Join(bad, gifts));
		EngineLoop.Step(0.02f);
		Assert.Equal(0, Singleton<Social>.Inst.sendGiftCount);

		// 1-3 has no handler; the frame after it is still handled.
		Arrive(socket, Join(Wire(1, 3, 99u), gifts));
		EngineLoop.Step(0.02f);
		Assert.Equal(5, Singleton<Social>.Inst.sendGiftCount);
	}

	[Fact]
	public void Login_AccountIsSentOnCanLoginAndTheReplyStoresTheSessionAndResendsTheSavedPacket()
	{
		// Role is filled as the login screen would leave it before the connection opens.
		Role role = Singleton<Role>.Inst;
		// As UILogin sets it for an account typed in with its password.
		role.accountKind = EAccount.CALDERA;
		role.loginKind = ELogin.Login;
		role.loginAccount = "player1";
		role.loginPassword = "secret1";
		// The version file that SendLogin checks first, and a table the reply's role reset reads.
		File.WriteAllText(Path.Combine(m_Dir, "VersionData.txt"), "[{\"Platform\":\"Android\",\"Version\":\"1.0.2\"}]");
		// absoluteURL points into the temp folder, where the version file was written.
		Application.absoluteURL = new Uri(Path.Combine(m_Dir, "index.html")).AbsoluteUri;
		Singleton<Data>.Inst.WorldDataDic = new Dictionary<ushort, WorldData>();
		ClientSocket socket = Listen();

		// Sent while disconnected: kept, and the connection is opened.
		ClientSocket.Send(2, 45, Content((byte)45));
		// The kept send opened the connection, so the listener has a client to accept.
		m_Server = m_Listener.AcceptTcpClient();
		StepUntil(() => socket.status == ENetStatus.Connected);

		// 1-0 with value 1 moves the client to CanLogin and makes it send its login.
		ServerWrite(Wire(1, 0, (byte)1));
		// The expected login frame: 10102, 1, 0, the login kind, EAccount.Normal, then account and
		// password as strings.
		byte[] login = Wire(1, 1, 10102u, (byte)1, 0u, (byte)ELogin.Login, (byte)EAccount.Normal, "player1", "secret1");
		Assert.Equal(login, ServerRead(login.Length));
		Assert.Equal(ENetStatus.CanLogin, socket.status);

		DateTime start = new DateTime(2020, 1, 2, 3, 4, 5);
		// Reply fields in order: result, role id 77, two ushorts, server id 9, check code 4242,
		// account, password, four switch bytes, a server time ten minutes ahead and the server
		// start time.
		ServerWrite(Wire(1, 1, (byte)1, 77u, (ushort)3, (ushort)2, (ushort)9, 4242u, "player1", "secret1",
			new byte[] { 1, 0, 1, 0 }, DateTime.Now.AddMinutes(10).ToOADate(), start.ToOADate()));
		// Once the login succeeds, the packet kept from Send(2, 45) goes out as the next frame.
		byte[] resent = Wire(2, 45, (byte)45);
		Assert.Equal(resent, ServerRead(resent.Length));

		Assert.Equal(77u, role.roleId);
		// After the reply, loginKind reads Reconnect, with the stored server id and check code.
		Assert.Equal(ELogin.Reconnect, role.loginKind);
		Assert.Equal((ushort)9, role.loginServerId);
		Assert.Equal(4242u, role.loginCheckCode);
		Assert.Equal(new byte[] { 1, 0, 1, 0 }, role.appAuthenticateSwitch);
		Assert.InRange(role.serverTimeSpan.TotalMinutes, 9.9, 10.1);
		Assert.Equal(start, role.serverStartTime);
		// The password is written to the Setting account list under the account name.
		Assert.Equal("secret1", Singleton<Setting>.Inst.accounts.Find(a => a.account == "player1").password);
	}

	[Fact]
	public void LoginFlags_BuildTheEventTableAndASingleChangeGoesToBitsUpTo3000()
	{
		// Empty guide and mission tables, so flag processing finds tables to look in.
		Singleton<Data>.Inst.m_RookieGuideData = new Dictionary<ushort, RookieGuideDataType>();
		Singleton<Data>.Inst.m_RookieMissionData = new Dictionary<ushort, RookieMissionDataType>();
		RDBFlagS flags = new RDBFlagS();
		// Byte 0 = 0x02 is the bit the test later reads as flag 2.
		flags.m_FlagsByteArray[0] = 0x02;
		// Event records at array positions 0 and 349 become the two entries of m_DicActionFlag,
		// keyed by event id.
		flags.m_FlagRDBFlagTmpTypeArray[0] = new RDBFlagTmpType { m_EventID = 3001, m_EventStatus = 2 };
		flags.m_FlagRDBFlagTmpTypeArray[349] = new RDBFlagTmpType { m_EventID = 3005, m_EventStatus = 1 };
		ProtocolController controller = new ProtocolController();
		Role role = Singleton<Role>.Inst;

		// First byte 50 carries the whole flag set.
		controller.Protocol_002_003(Content((byte)50, flags));
		Assert.True(role.m_RDBFlagS.m_FlagsByteArray.GetFlag(2));
		Assert.Equal(2, role.m_DicActionFlag.Count);
		Assert.Equal(1u, role.m_DicActionFlag[3005]);

		// With first byte 51, a single change follows: id 3000 sets a bit and adds no event entry,
		// while 3001 replaces its event value 2 with 7.
		controller.Protocol_002_003(Content((byte)51, (ushort)3000, 1u));
		controller.Protocol_002_003(Content((byte)51, (ushort)3001, 7u));
		Assert.True(role.m_RDBFlagS.m_FlagsByteArray.GetFlag(3000));
		Assert.Equal(7u, role.m_DicActionFlag[3001]);
		Assert.False(role.m_DicActionFlag.ContainsKey(3000));
	}

	[Theory]
	[InlineData(0x03, "Disconnected", "Logged in elsewhere", false)]
	[InlineData(0x22, "Notice", "Play time is over", true)]
	public void DisconnectNotice_ShowsTheCauseAndItsAnswer(byte cause, string title, string content, bool quits)
	{
		// Builds Resources/LocalUI holding the check box view, so LoadLocalUI can create
		// UICheckBox from the temp folder.
		string root = Path.Combine(m_Dir, "Resources");
		Directory.CreateDirectory(Path.Combine(root, "LocalUI"));
		File.WriteAllText(Path.Combine(root, "LocalUI", "UI_CheckBox.json"), UiFrameworkTests.CheckBoxView);
		string oldRoot = Resources.RootPath;
		Resources.RootPath = root;
		new GameObject("UI Root").AddComponent<UIRoot>();
		UIs.LoadLocalUI();
		// The handler looks its texts up by id; only these titles, contents and the OK label are
		// filled.
		Dictionary<uint, string> texts = Singleton<Data>.Inst.textDictionary;
		texts[2048] = "Disconnected";
		texts[2052] = "Logged in elsewhere";
		texts[2064] = "Notice";
		texts[2060] = "Play time is over";
		texts[111] = "OK";
		try
		{
			new ProtocolController().Protocol_001_010(Content(cause));
			UICheckBox box = UIs.GetUI<UICheckBox>();

			Assert.True(UIs.Visible<UICheckBox>());
			Assert.Equal(title, box.m_Lab_Title.text);
			Assert.Equal(content, box.m_Lab_Content.text);
			if (quits)
			{
				// For a cause that quits, pressing yes sets EngineLoop.QuitRequested.
				box.Yes_OnClick();
				Assert.True(EngineLoop.QuitRequested);
			}
		}
		finally
		{
			// Runs even when an assertion fails, so the box and RootPath never leak into other
			// tests.
			UIs.FreeUI<UICheckBox>();
			UIs.ClearUIStack();
			Resources.RootPath = oldRoot;
		}
	}

	[Fact]
	public void ServerClose_MarksTheSocketDisconnectedAndTheNextSendReconnects()
	{
		ClientSocket socket = ConnectToLoopback();

		// Closing the server end is what the client must notice while being stepped.
		m_Server.Close();
		StepUntil(() => socket.status == ENetStatus.Disconnected);

		// A send while disconnected reconnects to the same listener, which is accepted as the new
		// server end.
		ClientSocket.Send(2, 6, false);
		m_Server = m_Listener.AcceptTcpClient();
		StepUntil(() => socket.status == ENetStatus.Connected);
	}

	[Fact]
	public void ConnectAfterSocketReset_ConnectsAnIdleSocket()
	{
		ClientSocket socket = Listen();

		// As UILogin does after choosing a server.
		CoroutineMgr.StartCoroutineEx(socket.ConnectAfterSocketReset(true));

		StepUntil(() => socket.status == ENetStatus.Connected);
	}

	[Fact]
	public void Redirect_ConnectsToTheNewServerOnly()
	{
		ClientSocket socket = ConnectToLoopback();
		TcpListener other = new TcpListener(IPAddress.Loopback, 0);
		other.Start();
		try
		{
			int port = ((IPEndPoint)other.LocalEndpoint).Port;
			ServerWrite(Wire(1, 18, IPAddress.Loopback.ToString(), port));

			// Pending turns true once the client has tried to connect to the second listener.
			StepUntil(() => other.Pending());
			// The list is replaced, not extended: its single entry has the new port.
			Assert.Equal(port, Assert.Single(socket.serverList).port);
			Assert.Equal(ELogin.Login, Singleton<Role>.Inst.loginKind);
		}
		finally
		{
			other.Stop();
		}
	}

	[Fact]
	public void Recorder_SavesOnlyThePlayEffectSamplesAsOneJsonString()
	{
		ProtocolRecorder recorder = MonoSingleton<ProtocolRecorder>.Inst;
		// Samples take a name and up to four numbers; the last one passes only two, and its
		// missing fields print as 0.
		recorder.Record("PlayEffect", 2, 11, 2, 3);
		recorder.Record("Login", 9, 1);
		recorder.Record("PlayEffect", 5, 12);

		recorder.Save();

		// The file is written under Application.dataPath, outside the temp folder, so it is
		// deleted here.
		string path = Application.dataPath + "/ProtocolRecInfo.txt";
		// The file holds one JSON string, so it is decoded to a string before being split into
		// lines.
		string text = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(File.ReadAllText(path));
		File.Delete(path);
		// Destroyed so another test gets a recorder with no samples.
		MonoSingleton<ProtocolRecorder>.DestroyInst();
		Assert.Equal(new[] { "PlayEffect 時間: 2 編號: 11 次數: 2 項次: 3", "PlayEffect 時間: 5 編號: 12 次數: 0 項次: 0" },
			text.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
	}
}
