using System;
using Xunit;

// The ranking (UILeaderboard, the function column's Ranking): its tabs ask for their arena's
// ranking (19/3 kinds 1-3), which the stand-in answers from the ranks the roles hold there, the
// arena's NPCs holding the first ten that no role has.
public class UILeaderboardTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();
	const string Grid = "UILeaderboard/ScrollView/Grid/";

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void EachTab_ListsItsOwnArenasRanks()
	{
		m_Game.EnterLobby("ranker", "secret1", role =>
		{
			role.Data.level = 12;
			role.Arena(1).NowRank = 3;
			RoleState other = Login.NewRole("other", "Other", 1);
			other.Data.level = 20;
			other.Arena(2).NowRank = 1;
			// Rank 11 left empty (its holder climbed): the role below it is numbered 12.
			other.Arena(3).NowRank = 12;
		});
		UITeamTests.Click(m_Game, "UIFunctionColumns/Vertical/Btn_9/" + (byte)EFunctionColumns.Ranking);
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Grid + "Row#3/Label_Name") == "ranker"));
		Assert.Equal("3", m_Game.Label("UILeaderboard/Lab_MyRank"));
		Assert.Equal("12", m_Game.Label(Grid + "Row#3/Label_Level"));

		UITeamTests.Click(m_Game, "UILeaderboard/Tabs/2");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Grid + "Row/Label_Name") == "Other"));
		Assert.Equal("20", m_Game.Label(Grid + "Row/Label_Level"));
		Assert.NotEqual("ranker", m_Game.Label(Grid + "Row#3/Label_Name"));
		Assert.Equal("0", m_Game.Label("UILeaderboard/Lab_MyRank"));

		UITeamTests.Click(m_Game, "UILeaderboard/Tabs/3");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Grid + "Row#12/Label_Name") == "Other"));
		Assert.Equal("12", m_Game.Label(Grid + "Row#12/Label_Rank"));
		Assert.Equal("", m_Game.Label(Grid + "Row#11/Label_Name"));
	}
}
