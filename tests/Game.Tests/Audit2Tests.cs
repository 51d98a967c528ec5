using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Audit of added classes: the guild challenge start time, the town bypass panel and the money tree.
/// </summary>
public class Audit2Tests : IDisposable
{
	public Audit2Tests()
	{
		Reset();
	}

	public void Dispose()
	{
		Reset();
	}

	private static void Reset()
	{
		EngineLoop.Reset();
		Singleton<Data>.DestroyInst();
		Singleton<Role>.DestroyInst();
		Singleton<Stage>.DestroyInst();
		Singleton<GuildChallengeSingleton>.DestroyInst();
		Singleton<Welfare_Surprise>.DestroyInst();
		Screens().Remove(typeof(UIMessage).ToString());
		Screens().Remove(typeof(UIMain).ToString());
		Screens().Remove(typeof(UIWelfare_Surprise).ToString());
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

	private static Packet P(params object[] iValues)
	{
		Packet packet = new Packet();
		foreach (object value in iValues)
			packet.Add(value);
		return packet;
	}

	[Fact]
	public void GuildChallengeSchedule_WithNoStartTimeSet_SaysSo()
	{
		UIMessage message = new GameObject("UIMessage").AddComponent<UIMessage>();
		Screens()[typeof(UIMessage).ToString()] = message;
		Queue<string> messages = (Queue<string>)typeof(UIMessage).GetField("m_CenterMsgQueue_Other", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(message);
		Singleton<Data>.Inst.textDictionary[518169] = "not scheduled";
		Singleton<Data>.Inst.textDictionary[518157] = "no bracket yet";
		Singleton<GuildChallengeSingleton>.Inst.m_IsActivityActive_GCPro = true;

		// The server has no special period yet: every date byte is 0.
		new ProtocolController()[200, 108](P((byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (ushort)3));

		UIGuildChallengeSchedule ui = new GameObject("UIGuildChallengeSchedule").AddComponent<UIGuildChallengeSchedule>();
		Assert.False(ui.CanOpenUI());
		Assert.Equal(new[] { "not scheduled" }, messages.ToArray());
		Assert.Equal(string.Empty, Singleton<GuildChallengeSingleton>.Inst.GetStartTime());
	}

	[Fact]
	public void Bypass_OpensAgainAfterTheCityHidIt_AndStaysUpWhileTheZoneIsChanged()
	{
		UIMain main = new GameObject("UIMain").AddComponent<UIMain>();
		Screens()[typeof(UIMain).ToString()] = main;
		main.m_MBypass = new GameObject("Bypass").AddComponent<MBypass>();
		main.m_MBypass.m_Grid = new GameObject("Grid").AddComponent<UIGrid>();
		main.m_MBypass.m_RowSample = new GameObject("Row");
		main.m_MBypass.m_RowSample.AddComponent<BypassData>().m_UILabel = main.m_MBypass.m_RowSample.AddComponent<UILabel>();
		main.m_MBypass.m_RowSample.GetComponent<BypassData>().m_UISprite = main.m_MBypass.m_RowSample.AddComponent<UISprite>();
		// Entering a city hides the panel (Main.ToMultiplayer).
		main.m_MBypass.SetActive(false);

		main.OnClickBypass();
		Assert.True(main.m_MBypass.gameObject.activeSelf);
		Assert.Equal(new byte[] { 4, 9 }, new[] { LastSent().mainKind, LastSent().subKind });

		new ProtocolController()[4, 9](P((ushort)1, (ushort)2, (byte)1, (byte)1));
		Transform zone2 = main.m_MBypass.m_Grid.transform.Find("2");
		UIEventListener.Get(zone2.gameObject).onClick(zone2.gameObject);
		// Still up when the enter reply comes, so the reply tells the player the zone changed.
		Assert.True(main.m_MBypass.gameObject.activeSelf);
	}

	[Fact]
	public void MoneyTree_AfterAStageMismatch_ShakesAgainWithTheServersStage()
	{
		UIWelfare_Surprise ui = new GameObject("UIWelfare_Surprise").AddComponent<UIWelfare_Surprise>();
		Screens()[typeof(UIWelfare_Surprise).ToString()] = ui;
		ui.m_MoneyTreeObj = new GameObject("MoneyTree");
		MMoneyTree tree = ui.m_MoneyTreeObj.AddComponent<MMoneyTree>();
		Singleton<Welfare_Surprise>.Inst.m_IsMoneyTreeOpen = true;

		tree.OnClick_Shake();
		Assert.Equal(new byte[] { 22, 21, 0 }, new[] { LastSent().mainKind, LastSent().subKind, LastSent().packet.Get<byte>() });

		// The server is at stage 3.
		new ProtocolController()[22, 21](P((byte)2, (byte)3));
		tree.OnClick_Shake();
		Assert.Equal(new byte[] { 22, 21, 3 }, new[] { LastSent().mainKind, LastSent().subKind, LastSent().packet.Get<byte>() });
	}
}
