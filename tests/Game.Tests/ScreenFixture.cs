using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The set-up of the tests that build a screen or its part in code, with only the fields the tested
/// handler reads, and call the handler: the game as a new process starts it (a Wednesday's server
/// time, empty activity, item, mall and hero tables), no server, and helpers to build objects, set
/// private fields and read the request the handler sent.
/// </summary>
public abstract class ScreenFixture : IDisposable
{
	protected readonly string m_Root;
	readonly string m_OldRoot;

	/// <param name="iViews">Views are read from a folder of the test's own (m_Root) instead of the shipped ones.</param>
	protected ScreenFixture(bool iViews = false)
	{
		Reset();
		if (iViews)
		{
			m_OldRoot = Resources.RootPath;
			m_Root = Path.Combine(Path.GetTempPath(), "views-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(m_Root);
			Resources.RootPath = m_Root;
		}
		Singleton<Data>.Inst.m_DactivityData = new Dictionary<byte, ActivityData>();
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		Singleton<Data>.Inst.mallData = new Dictionary<ushort, MallData>();
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>();
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 8, 11, 0, 0); // a Wednesday
	}

	public void Dispose()
	{
		Reset();
		if (m_Root != null)
		{
			Resources.RootPath = m_OldRoot;
			Directory.Delete(m_Root, true);
		}
	}

	private static void Reset()
	{
		PlayerPrefs.DeleteAll();
		if (MonoSingleton<ClientSocket>.IsExist)
		{
			MonoSingleton<ClientSocket>.Inst.Reset();
			MonoSingleton<ClientSocket>.DestroyInst();
		}
		// Objects, singletons, the screens UIs knows and the game's statics as a start finds them.
		GameHarness.ResetGame();
	}

	protected static T Add<T>(string iName = null) where T : Component
	{
		return new GameObject(iName ?? typeof(T).Name).AddComponent<T>();
	}

	protected static T Widget<T>(string iName) where T : Component
	{
		return new GameObject(iName).AddComponent<T>();
	}

	protected static T Make<T>(string iName, Transform iParent = null) where T : Component
	{
		GameObject obj = new GameObject(iName);
		if (iParent != null)
			obj.transform.parent = iParent;
		return obj.AddComponent<T>();
	}

	protected static GameObject Child(GameObject iParent, string iName)
	{
		GameObject child = new GameObject(iName);
		child.transform.parent = iParent.transform;
		return child;
	}

	protected static T Child<T>(GameObject iParent, string iName) where T : Component
	{
		return Child(iParent, iName).AddComponent<T>();
	}

	protected static void Set(object iTarget, string iField, object iValue)
	{
		iTarget.GetType().GetField(iField, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(iTarget, iValue);
	}

	protected static object Call(object iTarget, string iName, params object[] iArgs)
	{
		return iTarget.GetType().GetMethod(iName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(iTarget, iArgs);
	}

	protected static Packet P(params object[] iValues)
	{
		Packet packet = new Packet();
		foreach (object value in iValues)
			packet.Add(value);
		return packet;
	}

	/// <summary>The screens UIs knows, by type name.</summary>
	protected static Dictionary<string, UIController> Screens()
	{
		return (Dictionary<string, UIController>)typeof(UIs).GetField("uiDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	/// <summary>Screens asked for but not loaded (there is no view in a test): the ones a handler opened.</summary>
	protected static List<string> Loading()
	{
		return (List<string>)typeof(UIs).GetField("onLoadingUIList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	private static FieldInfo TmpPacket
	{
		get { return typeof(ClientSocket).GetField("tmpPacket", BindingFlags.NonPublic | BindingFlags.Instance); }
	}

	/// <summary>The request the client last tried to send while not connected (kept for the reconnect).</summary>
	protected static Command LastSent()
	{
		return (Command)TmpPacket.GetValue(MonoSingleton<ClientSocket>.Inst);
	}

	protected static void ClearSent()
	{
		TmpPacket.SetValue(MonoSingleton<ClientSocket>.Inst, null);
	}
}

/// <summary>
/// ScreenFixture for handlers that answer with a centre message: the texts they show and the
/// messages shown (apart, as the Text type's name is taken here).
/// </summary>
public abstract class MessageFixture : ScreenFixture
{
	/// <summary>An open message screen, so the centre messages can be read back.</summary>
	protected static Queue<string> CenterMessages()
	{
		UIMessage ui = new GameObject("UIMessage").AddComponent<UIMessage>();
		Screens()[typeof(UIMessage).ToString()] = ui;
		return (Queue<string>)typeof(UIMessage).GetField("m_CenterMsgQueue_Other", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
	}

	protected static void Text(uint iId, string iText)
	{
		Singleton<Data>.Inst.textDictionary[iId] = iText;
	}
}
