/*
 * Drives the friend screens through the game harness, with extra server-side roles created before
 * entering the lobby, and checks each step both on screen and in the server's role state. A
 * separate check looks at what an accept request carries when the role's level is above every row
 * of the level table.
 */
using System;
using System.Collections.Generic;
using Xunit;

// Friends (UIFriends, UIPaging) against the server's stand-in: the recommendations (15/9), search by name (15/7), applying
// (15/2), accepting an apply (15/3 and the pushes 15/21, 15/22 to both players), a player's card
// (15/33) and the black list from it (15/16, 15/23), which ends the friendship (15/21 closes the card).
public class UIFriendsTests : IDisposable
{
	const string Row = "UIFriends/List/Grid/Row/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void SearchAndApply_ThenAcceptAnApply_MakesBothFriends()
	{
		RoleState bob = null, carl = null;
		RoleState me = m_Game.EnterLobby("friendly", "secret1", r =>
		{
			bob = Login.NewRole("bobby", "bobby", 1);
			carl = Login.NewRole("carly", "carly", 1);
			r.FriendApplies.Add(carl.Id);
		});
		m_Game.Click("UIMain/UI/Btn_Friend");
		// Waiting for the count label also makes sure the screen has its list before the search.
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIFriends/Lab_FriendCount") == "0/20"));

		m_Game.Type("UIFriends/Inp_Search", "nobody");
		m_Game.Click("UIFriends/Btn_Search");
		// After 10 ticks, an unknown name leaves the list empty.
		m_Game.Run(10);
		Assert.False(m_Game.Visible(Row + "Lab_Name"));
		// Tab 1 lists recommendations, which hold one entry: bobby.
		m_Game.Click("UIFriends/Tabs/1");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Row + "Lab_Name") == "bobby"));
		Assert.Single(Friends.Inst.m_RecommendList);
		m_Game.Type("UIFriends/Inp_Search", "bobby");
		m_Game.Click("UIFriends/Btn_Search");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Row + "Lab_Name") == "bobby"));
		m_Game.Click(Row + "Btn_Apply");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(400001))));
		// The apply lands in bob's server-side applies as the sender's id alone.
		Assert.Equal(new[] { me.Id }, bob.FriendApplies);

		// Tab 2 lists the applies made to this role, here carly's from the setup.
		m_Game.Click("UIFriends/Tabs/2");
		Assert.Equal("carly", m_Game.Label(Row + "Lab_Name"));
		m_Game.Click(Row + "Btn_Accept");
		// Accepting adds each role to the other's friend slots on the server and clears the apply.
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIFriends/Lab_FriendCount") == "1/20"));
		Assert.Empty(me.FriendApplies);
		Assert.Contains(carl.Id, me.FriendSlots);
		Assert.Contains(me.Id, carl.FriendSlots);
		// Tab 0, the friend list, now holds carly.
		m_Game.Click("UIFriends/Tabs/0");
		Assert.Equal("carly", m_Game.Label(Row + "Lab_Name"));
	}

	[Fact]
	public void AFriendsCard_BlackListsThem_EndingTheFriendship()
	{
		RoleState bob = null;
		RoleState me = m_Game.EnterLobby("carder", "secret1", r =>
		{
			bob = Login.NewRole("bobby", "bobby", 1);
			r.FriendSlots.Add(bob.Id);
			bob.FriendSlots.Add(r.Id);
		});
		m_Game.Click("UIMain/UI/Btn_Friend");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Row + "Lab_Name") == "bobby"));
		// Clicking the name opens the player card (UIPaging), whose friend button already shows
		// Text 180 for a current friend.
		m_Game.Click(Row + "Lab_Name");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIPaging/Main/Content/Lab_Name") == "bobby"));
		Assert.Equal(Text.Get(180), m_Game.Label("UIPaging/Main/Buttons/Btn_Friend/Label"));

		m_Game.Click("UIPaging/Main/Buttons/Btn_Black");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(440002))));
		// Black-listing removes the friendship on both sides and empties the client's friend list.
		Assert.Equal(new[] { bob.Id }, me.BlackList);
		Assert.DoesNotContain(bob.Id, me.FriendSlots);
		Assert.DoesNotContain(me.Id, bob.FriendSlots);
		Assert.Empty(Friends.Inst.m_FriendList);
	}
}

// Accepting an apply built in code.
public class UIFriendsUnitTests : ScreenFixture
{
	[Fact]
	public void AcceptingAnApply_AboveTheLevelTable_GoesOutUnderTheTopLevelsCap()
	{
		// The table stops at level 2, so the role's level 3 has no row of its own.
		Singleton<Data>.Inst.lvData = new Dictionary<ushort, LVData>
		{
			{ 1, new LVData { m_Level = 1, m_FriendsMAX = 5 } },
			{ 2, new LVData { m_Level = 2, m_FriendsMAX = 10 } },
		};
		Singleton<Role>.Inst.roleData.level = 3;

		// A request still goes out, with 501 as the uint after a byte of 1.
		Singleton<Friends>.Inst.SendAccept(0, 501);

		Command sent = LastSent();
		Assert.Equal((byte)EPacketProtocolIndex.Friend_Accept, sent.subKind);
		Assert.Equal((byte)1, sent.packet.Get<byte>());
		Assert.Equal(501u, sent.packet.Get<uint>());
	}
}
