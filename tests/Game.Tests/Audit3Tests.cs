using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Classes written since the first commit, checked against what their first-commit callers pin
/// down: the drinking game's home page request.
/// </summary>
public class Audit3Tests : IDisposable
{
	public Audit3Tests()
	{
		Reset();
	}

	public void Dispose()
	{
		Screens().Remove(typeof(UIActivity_Pinjiu).ToString());
		UIs.ClearUIStack();
		Reset();
	}

	private static void Reset()
	{
		EngineLoop.Reset();
		typeof(ClientSocket).GetField("tmpPacket", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(MonoSingleton<ClientSocket>.Inst, null);
		// A screen opened with nothing loaded stays listed as loading; later opens of it would be dropped.
		((List<string>)typeof(UIs).GetField("onLoadingUIList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	private static Dictionary<string, UIController> Screens()
	{
		return (Dictionary<string, UIController>)typeof(UIs).GetField("uiDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	/// <summary>The request the client last tried to send while not connected (kept for the reconnect).</summary>
	private static Command LastSent()
	{
		return (Command)typeof(ClientSocket).GetField("tmpPacket", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MonoSingleton<ClientSocket>.Inst);
	}

	private static UILabel Label(GameObject iParent, string iName)
	{
		GameObject go = new GameObject(iName);
		go.transform.parent = iParent.transform;
		return go.AddComponent<UILabel>();
	}

	[Fact]
	public void Pinjiu_TheOpenedGameAsksForItsHomePageWithKindOne()
	{
		// 22-15's reply 254 is "kind is not 1 or 2": the request carries the kind.
		GameObject go = new GameObject(typeof(UIActivity_Pinjiu).ToString());
		UIActivity_Pinjiu ui = go.AddComponent<UIActivity_Pinjiu>();
		ui.m_LabScore = Label(go, "Score");
		ui.m_LabCombo = Label(go, "Combo");
		ui.m_LabTime = Label(go, "Time");
		ui.m_LabHighScore = Label(go, "High");
		ui.CompleteLoad(false);
		Screens()[typeof(UIActivity_Pinjiu).ToString()] = ui;
		Packet allowed = new Packet();
		allowed.Add((byte)1);

		new ProtocolController()[22, 17](allowed);   // the server lets the player play: the game opens

		Assert.True(ui.isVisible);
		Command sent = LastSent();
		Assert.Equal(new byte[] { 22, 15 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)1, sent.packet.Get<byte>());
	}
}
