using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// The game as a player runs it, against the game server's stand-in in the same process: a new
// server data folder, a new client data folder (or the ones given, for a second start) and the first
// scene that player/Program.cs builds. The client reaches the server through the ServerData row,
// pointed at this server's port once the tables load.
public sealed class GameHarness : IDisposable
{
	public readonly string ServerData;
	public readonly string ClientData;
	public Server Server;
	public Transform Ui;

	readonly string m_OldData = Application.persistentDataPath;
	readonly bool m_OwnFolders;

	public GameHarness(string serverData = null, string clientData = null)
	{
		m_OwnFolders = serverData == null;
		string root = Path.Combine(Path.GetTempPath(), "GameHarness-" + Guid.NewGuid().ToString("N"));
		ServerData = serverData ?? Path.Combine(root, "server");
		ClientData = clientData ?? Path.Combine(root, "client");
		StartServer();
		StartClient();
	}

	public void StartServer()
	{
		Server = new Server(ServerData);
		Server.Start(0);
		PointAtServer();
	}

	public void StopServer()
	{
		Server.Stop();
	}

	// A new start of the client on the same data folder.
	public void StartClient()
	{
		ResetGame();
		Application.persistentDataPath = ClientData;
		Ui = Program.BuildScene();
	}

	public void Dispose()
	{
		Server.Stop();
		ResetGame();
		Application.absoluteURL = "";
		Application.persistentDataPath = m_OldData;
		if (m_OwnFolders && Directory.Exists(Path.GetDirectoryName(ServerData)))
			Directory.Delete(Path.GetDirectoryName(ServerData), true);
	}

	static List<KeyValuePair<FieldInfo, object>> s_Statics;

	// The game's static fields as the process starts, taken when the test assembly loads.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void TakeStatics()
	{
		s_Statics = new List<KeyValuePair<FieldInfo, object>>();
		foreach (System.Type type in typeof(Main).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters)
				continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (field.IsLiteral || field.IsInitOnly)
					continue;
				try
				{
					s_Statics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
				}
				catch (Exception)
				{
					// A type whose static constructor needs the running game is left alone.
				}
			}
		}
		EngineLoop.Reset();
	}

	// What a new process would start without: the objects, the screens UIs knows, every singleton
	// of the game and the game's static fields as they were when the process started (what a start
	// put into their collections and objects goes too).
	public static void ResetGame()
	{
		EngineLoop.Reset();
		foreach (KeyValuePair<FieldInfo, object> entry in s_Statics)
			entry.Key.SetValue(null, Copy(entry.Value));
		foreach (FieldInfo field in typeof(UIs).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			if (field.GetValue(null) is IEnumerable && !(field.GetValue(null) is string))
				field.FieldType.GetMethod("Clear").Invoke(field.GetValue(null), null);
		foreach (System.Type type in typeof(Main).Assembly.GetTypes())
		{
			if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters || type.GetConstructor(System.Type.EmptyTypes) == null)
				continue;
			typeof(Singleton<>).MakeGenericType(type).GetMethod("DestroyInst").Invoke(null, null);
		}
	}

	// A fresh copy of a static's first value: arrays and collections copied, the game's own objects
	// made new (their initialisers are plain constructions).
	static object Copy(object value)
	{
		if (value == null || value is string || value is Delegate || value is UnityEngine.Object || value.GetType().IsValueType)
			return value;
		if (value is Array array)
			return array.Clone();
		if (value is IEnumerable && value.GetType().IsGenericType)
		{
			ConstructorInfo copy = value.GetType().GetConstructor(new[] { value.GetType() });
			if (copy == null)
				foreach (System.Type face in value.GetType().GetInterfaces())
					if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(IEnumerable<>) && (copy = value.GetType().GetConstructor(new[] { face })) != null)
						break;
			if (copy != null)
				return copy.Invoke(new[] { value });
		}
		if (value.GetType().Assembly == typeof(Main).Assembly && value.GetType().GetConstructor(System.Type.EmptyTypes) != null)
			return Activator.CreateInstance(value.GetType());
		return value;
	}

	// Steps the frame loop until done; points the client at this server as soon as the tables are in.
	public bool RunUntil(Func<bool> done, int frames = 3000)
	{
		// The sockets and downloads answer on other threads, in real time: on a busy machine the
		// frames go on past their count, slower, until 30 s have passed.
		DateTime deadline = DateTime.UtcNow.AddSeconds(30);
		for (int i = 0; !done() && (i < frames || DateTime.UtcNow < deadline); i++)
		{
			PointAtServer();
			EngineLoop.Step(1f / 30f);
			System.Threading.Thread.Sleep(i < frames ? 1 : 10);
		}
		return done();
	}

	public void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			PointAtServer();
			EngineLoop.Step(1f / 30f);
			System.Threading.Thread.Sleep(1);
		}
	}

	void PointAtServer()
	{
		if (Data.Inst.serverData == null)
			return;
		foreach (ServerData row in Data.Inst.serverData.Values)
			row.port = Server.Port;
	}

	// A player with a role in the lobby. The account and its role (named after the account) go into
	// the server's state through Login's own new-role code, setup adding what a test needs (heroes,
	// items, money); then the player goes the way a player goes: the terms, "Log in with an
	// account", the account and password, the server, until the lobby (UIMain) is up and the
	// waiting screen closed.
	public RoleState EnterLobby(string account, string password, Action<RoleState> setup = null)
	{
		RoleState role;
		lock (Server.Sync)
		{
			if (Server.State.FindAccount(account) == null)
				Server.State.Accounts.Add(new AccountState { Account = account, Password = password });
			role = Server.State.FindRole(account, Server.ServerId) ?? Login.NewRole(account, account, 1);
			if (setup != null)
				setup(role);
			Server.State.Save();
		}
		LogIn(account, password);
		// The list of the account's servers (the row with its role), unless the account is saved.
		const string server = "UILogin/ServerList/ScrollView_Server/Grid/Item/";
		if (!RunUntil(() => Label(server + "Label_RoleName") == role.Name || UIs.Visible<UIMain>(), 600))
			throw new InvalidOperationException("no server list after logging in as " + account);
		if (!UIs.Visible<UIMain>())
			Click(server + "Sprite_BG");
		if (!RunUntil(() => UIs.Visible<UIMain>() && !UIs.Visible<UIWaiting>()))
			throw new InvalidOperationException("the lobby did not open for " + account);
		return role;
	}

	// Through the terms to the login screen, then "Log in with an account" (when the device has no
	// saved one), the account and password, and "Log in".
	public void LogIn(string account, string password)
	{
		const string login = "UILogin/Login/";
		ToLogin();
		if (Visible(login + "Login1"))
			Click(login + "Login1/Btn_ChangeAccount");
		Type(login + "Login2/Inp_Account", account);
		Type(login + "Login2/Inp_Password", password);
		Click(login + "Login2/Btn_Login");
	}

	// Through the terms (if they show) to the login screen, until the login scene is in (Main's
	// state Login).
	public void ToLogin()
	{
		RunUntil(() => Visible("UIContract/Btn_Yes") || Main.state == EScene.Login);
		if (Visible("UIContract/Btn_Yes"))
		{
			Click("UIContract/Btn_Check");
			Click("UIContract/Btn_Yes");
		}
		if (!RunUntil(() => Main.state == EScene.Login && UIs.Visible<UILogin>()))
			throw new InvalidOperationException("the login screen did not open");
	}

	// Whether a shown label reads that text (a centre message is shown in one of several slots).
	public bool Shows(string text)
	{
		foreach (UILabel label in Ui.GetComponentsInChildren<UILabel>(false))
			if (label.text == text)
				return true;
		return false;
	}

	public bool Visible(string path)
	{
		Transform t = Find(path);
		return t != null && t.gameObject.activeInHierarchy;
	}

	// The object at a path as the player finds it ("Row#2" for the second active copy of a row).
	public Transform Find(string path)
	{
		return Program.Find(Ui, path);
	}

	public string Label(string path)
	{
		Transform t = Find(path);
		return t != null ? t.GetComponent<UILabel>().text : null;
	}

	// A touch on the object at that path, or the first of its parents with a collider, as the
	// player's click command does it.
	public void Click(string path)
	{
		Transform target = Find(path);
		if (target == null)
			throw new ArgumentException("no object at " + path);
		Click(target);
	}

	public void Click(Transform target)
	{
		Transform start = target;
		while (target != null && target.GetComponent<Collider>() == null)
			target = target.parent;
		GameObject button = (target ?? start).gameObject;
		UICamera.Notify(button, "OnPress", true);
		UICamera.Notify(button, "OnPress", false);
		UICamera.Notify(button, "OnClick", null);
	}

	public void Type(string path, string text)
	{
		Find(path).GetComponent<UIInput>().value = text;
	}
}
