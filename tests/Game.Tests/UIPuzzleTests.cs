/*
 * Drives UIPuzzle's chapter button and Role's stage check directly, with no game running: each
 * test registers the texts it expects, sets the Data and Role singletons, calls one method and
 * then checks both the center message collected by MessageFixture and that the state stayed put.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The puzzle chapters (UIPuzzle): a harder level's next chapter.
public class UIPuzzleTests : MessageFixture
{
	[Theory]
	[InlineData(EPuzzleLevel.Hard, "clear the chapter on normal first")]
	[InlineData(EPuzzleLevel.Hero, "clear the chapter on hard first")]
	public void Puzzle_NextChapterOnAHarderLevel_NeedsTheChapterClearedOnTheLevelBelow(EPuzzleLevel iLevel, string iMessage)
	{
		Queue<string> messages = CenterMessages();
		Text(2111, "clear the chapter on normal first");
		Text(2112, "clear the chapter on hard first");
		// The world table is left empty, and for each level the message expected is the one naming
		// the level just below it.
		Singleton<Data>.Inst.WorldDataDic = new Dictionary<ushort, WorldData>();
		Singleton<Role>.Inst.m_CurStageID = 1;
		UIPuzzle ui = new GameObject("UIPuzzle").AddComponent<UIPuzzle>();
		Set(ui, "PuzzleLevel", iLevel);

		ui.OnClick_ChangeStage(new GameObject("Btn_NextStage"));

		Assert.Equal(new[] { iMessage }, messages.ToArray());
		// The refusal leaves the current stage at 1, where it was set.
		Assert.Equal(1, Singleton<Role>.Inst.m_CurStageID);
	}

	// A stage needing stages 2 and 3 passed, with only stage 2 passed, stays closed.
	[Fact]
	public void Puzzle_AStageWhoseSecondEarlierStageIsNotPassed_IsRefused()
	{
		Queue<string> messages = CenterMessages();
		Text(700063, "locked");
		Singleton<Data>.Inst.stageData = new Dictionary<ushort, StageData> { { 1031, new StageData { m_ID = 1031, m_PreposStageSignOne = 2, m_PreposStageSignTwo = 3 } } };
		// Only stage 2's flag is set; stage 3, the second earlier stage, is left unset.
		Singleton<Role>.Inst.SetRDBFlag(2, true);

		Assert.False(Singleton<Role>.Inst.CheckStageSign(1031));
		Assert.Equal(new[] { "locked" }, messages.ToArray());
	}
}
