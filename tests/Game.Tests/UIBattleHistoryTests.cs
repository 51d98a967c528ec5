/*
 * Seeds a role's arena history on the server, then walks the hall, the arena, the history list and
 * one battle's statistics, checking each row's text against the text table and the server's unread
 * flag. Fire builds one battle record dated today with one unit per side, and Press taps a widget
 * by sending UICamera its press, release and click in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The arena's battle history (31/7, 31/8): UIArena's history button opens UIBattle_History, whose
// rows open UIInjury_Statistics. The hall is opened as the lobby scene's NPC opens it.
public class UIBattleHistoryTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	static ArenaFire Fire(byte result, string rival, ushort change, string message, uint mine, uint theirs)
	{
		ArenaFire fire = new ArenaFire();
		fire.Data.m_ArenaKind = 1;
		fire.Data.m_CompetitorName = rival;
		fire.Data.m_CompetitorLv = 9;
		fire.Data.m_FireResult = result;
		fire.Data.m_VaryRank = change;
		fire.Data.m_LeaveMsg = message;
		// The year is stored as years past 2000, which fits in a byte.
		fire.Data.m_FireChallengeYear = (byte)(DateTime.Now.Year - 2000);
		fire.Data.m_FireChallengeMonth = (byte)DateTime.Now.Month;
		fire.Data.m_FireChallengeDay = (byte)DateTime.Now.Day;
		// Mine's damage is what the statistics' Mine/Hurt label shows; theirs goes to Theirs/Hurt.
		fire.Mine.Add(new UnitRecord { DataID = 1, Rank = 1, Level = 5, Damage = mine, NowHP = 40, MaxHP = 100 });
		fire.Theirs.Add(new UnitRecord { DataID = 2, Rank = 1, Level = 6, Damage = theirs, NowHP = 0, MaxHP = 100 });
		return fire;
	}

	[Fact]
	public void TheHistoryListsEachBattle_NewestFirst_AndARowShowsBothSidesDamage()
	{
		m_Game.EnterLobby("abcd", "secret1", role =>
		{
			role.Data.level = 10;
			for (ushort id = 1; id <= 3; id++)
				role.Heroes.Add(new HeroState { Data = new WarriorSaveData { npcId = id, level = 5, star = 1 } });
			// Rival is added first and Other second; the history puts Other at child 1, above
			// Rival at child 2, so the newest battle is listed first.
			role.ArenaHistory.Add(Fire(1, "Rival", 2, "Well fought", 1234, 567));
			role.ArenaHistory.Add(Fire(2, "Other", 1, "Too slow", 80, 900));
			role.ArenaHistoryUnread = true;
		});
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIArena_Hall);
		Transform entries = null;
		// Waits until the entries' second child exists and is active, since Press notifies that
		// object directly.
		Assert.True(m_Game.RunUntil(() => (entries = m_Game.Find("UIArena_Hall/Entries")) != null && entries.childCount > 1 && entries.GetChild(1).gameObject.activeSelf, 200));
		Press(entries.GetChild(1).gameObject);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIArena>(), 200));

		m_Game.Click("UIArena/Btn_History");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBattle_History>(), 200));
		Transform rows = m_Game.Find("UIBattle_History/Rows");
		// Result 2 picks text 80093 and result 1 text 80082, each filled with the rival's name and
		// rank change.
		Assert.Equal(string.Format(Text.Get(80093), "Other", 1), rows.GetChild(1).Find("Recount").GetComponent<UILabel>().text);
		Assert.Equal(string.Format(Text.Get(80082), "Rival", 2), rows.GetChild(2).Find("Recount").GetComponent<UILabel>().text);
		Assert.Equal(string.Format(Text.Get(80094), "Rival", "Well fought"), rows.GetChild(2).Find("Msg").GetComponent<UILabel>().text);
		lock (m_Game.Server.Sync)
			Assert.False(m_Game.Server.State.FindRoleByName("abcd").ArenaHistoryUnread);

		Press(rows.GetChild(2).gameObject);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIInjury_Statistics>(), 200));
		Transform row = m_Game.Find("UIInjury_Statistics/Rows").GetChild(1);
		Assert.Equal("1234", row.Find("Mine/Hurt").GetComponent<UILabel>().text);
		Assert.Equal("567", row.Find("Theirs/Hurt").GetComponent<UILabel>().text);
	}

	static void Press(GameObject button)
	{
		UICamera.Notify(button, "OnPress", true);
		UICamera.Notify(button, "OnPress", false);
		UICamera.Notify(button, "OnClick", null);
	}
}
