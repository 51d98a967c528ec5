using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Chat (UIChat) against the server's stand-in: world messages (9/10, 9/11) and the cooldown, voice
// messages recorded, sent for a horn (bought through 5/90 when the bag has none) and played back (9/14), the whisper list (9/13) and its
// history (9/12) with dirty words masked.
public class UIChatTests : IDisposable
{
	const string Tabs = "UIChat/BackplaneObject1/Slide/Object01/GUI/";
	const string Row0 = "UIChat/ChatObj/DragChat/ChatScroll/Chat0/Animation/Background1/";
	const ushort Horn = 33001;
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	void OpenChat(string tab)
	{
		m_Game.Click("UIChat/ChatInMain/Btn_Chat");
		m_Game.Click(Tabs + tab);
	}

	void Send(string text)
	{
		m_Game.Type("UIChat/ChatObj/Inp_Message", text);
		m_Game.Click("UIChat/ChatObj/Btn_Send");
	}

	// A recording on the world tab, confirmed, and confirmed again for a horn.
	void VoiceToTheWorld()
	{
		OpenChat("Btn_Tab2");
		GameObject voice = m_Game.Find("UIChat/ChatObj/Btn_Voice").gameObject;
		UICamera.Notify(voice, "OnPress", true);
		m_Game.Run(45);
		UICamera.Notify(voice, "OnPress", false);
		m_Game.Click("UICheckBox/Btn_Yes");      // send the recording
		m_Game.Click("UICheckBox/Btn_Yes");      // on the world channel, for a horn
	}

	[Fact]
	public void WorldMessage_ComesBackToItsSender_AndOneTooSoonAfterIsRefused()
	{
		m_Game.EnterLobby("chatter", "secret1");
		OpenChat("Btn_Tab2");
		Send("hello all");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Row0 + "Lab_Title2") == "hello all"));
		Assert.Equal("chatter", m_Game.Label(Row0 + "Lab_Title1"));

		Send("again");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(197))));
		Assert.Single(m_Game.Server.State.Chat);
	}

	[Fact]
	public void WorldMessages_ACooldownApart_AreAllSent()
	{
		m_Game.EnterLobby("chatter", "secret1");
		OpenChat("Btn_Tab2");
		Send("first");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Row0 + "Lab_Title2") == "first"));
		m_Game.Run(100);                          // past the 3-s cooldown
		Send("second");                           // back within the next cooldown
		Assert.True(m_Game.RunUntil(() => m_Game.Server.State.Chat.Count == 2));
		m_Game.Run(100);
		Send("third");
		Assert.True(m_Game.RunUntil(() => m_Game.Server.State.Chat.Count == 3));
	}

	[Fact]
	public void VoiceMessage_OnTheWorldChannel_TakesAHorn_AndPlaysBack()
	{
		RoleState me = m_Game.EnterLobby("speaker", "secret1", r => r.Bag.Add(new BagItem { Item = new ItemSaveData(Horn, 2) }));
		VoiceToTheWorld();
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(Row0 + "Lab_VoiceSec")));
		Assert.Equal(1, me.Bag[0].Item.stackCount);
		Assert.Equal(1, Bag.Inst.GetItemCount(Horn));

		m_Game.Run(100);                          // the playing cooldown of the send
		m_Game.Click("UIChat/ChatObj/DragChat/ChatScroll/Chat0");
		Assert.True(m_Game.RunUntil(() => Chat.Inst.m_IsVoicePlaying));
	}

	[Fact]
	public void VoiceMessage_OnTheWorldChannel_WithoutAHorn_BuysHorns_ThenSends()
	{
		RoleState me = m_Game.EnterLobby("buyer", "secret1", r => r.Data.DepositCash = 150);
		VoiceToTheWorld();
		m_Game.Click("UICheckBox/Btn_Yes");      // none in the bag: buy (UISellData 13, ten at 10 gold leaf)
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(Row0 + "Lab_VoiceSec")));
		Assert.Equal(9, Bag.Inst.GetItemCount(Horn));
		Assert.Equal(50u, me.Data.DepositCash);
	}

	[Fact]
	public void WhisperList_OpensAPeersHistory_WithDirtyWordsMasked()
	{
		RoleState me = m_Game.EnterLobby("listener", "secret1");
		lock (m_Game.Server.Sync)
		{
			// A new role has its gender's default head icon, which the list's row needs to open.
			RoleState peer = Login.NewRole("talker", "talker", 1);
			m_Game.Server.State.Chat.Add(new ChatEntry { Id = 1, Channel = EChannel.Whisper, Time = DateTime.Now, From = peer.Id, To = me.Id, Type = 1, Text = "damn cold here" });
		}
		OpenChat("Btn_Tab1");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIChat/Contents2/Drag/0/Animation/Lab_Name") == "talker"));
		m_Game.Click("UIChat/Contents2/Drag/0");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Row0 + "Lab_Title2") == "**** cold here"));
	}
}

// Chat built in code: a voice message to the world and its confirmations.
public class UIChatUnitTests : ScreenFixture
{
	public UIChatUnitTests() : base(true)
	{
	}

	[Fact]
	public void Chat_VoiceToTheWorldIsConfirmedThenTheMissingHornIsBought()
	{
		Directory.CreateDirectory(Path.Combine(m_Root, "LocalUI"));
		File.WriteAllText(Path.Combine(m_Root, "LocalUI", "UI_CheckBox.json"), UiFrameworkTests.CheckBoxView);
		new GameObject("UI Root").AddComponent<UIRoot>();
		UIs.LoadLocalUI();
		UICheckBox box = UIs.GetUI<UICheckBox>();
		Singleton<Data>.Inst.uiSellData = new Dictionary<EUISell, UISellData>();
		Singleton<Data>.Inst.uiSellData[EUISell.WolrdChat] = new UISellData { Id = (ushort)EUISell.WolrdChat, currency = ECurrency.Money, price = 10 };
		Singleton<Setting>.Inst.worldChennelCheck = true;
		MVoiceRecordingMgr voice = new GameObject("Voice").AddComponent<MVoiceRecordingMgr>();
		voice.m_RecordingObj = new GameObject("Recording");
		UIChat chat = new GameObject("UI_Chat").AddComponent<UIChat>();
		chat.m_ChannelType = EChannel.World;
		Set(chat, "m_IsRecording", true);

		chat.Voice_OnRelease();          // "send this recording?"
		box.Yes_OnClick();
		Assert.Equal(EChatTypr.VoiceType, chat.m_ChatType);
		Assert.True(UIs.Visible<UICheckBox>());   // the first voice message to the world asks once more

		box.Yes_OnClick();
		Assert.False(Singleton<Setting>.Inst.worldChennelCheck);
		Assert.True(UIs.Visible<UICheckBox>());   // no horn in the bag: buy one?

		box.Yes_OnClick();
		Command sent = LastSent();
		Assert.Equal((byte)90, sent.subKind);
		Assert.Equal((byte)EUISell.WolrdChat, sent.packet.Get<byte>());
	}
}
