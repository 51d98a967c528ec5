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
		// With an empty WorldDataDic no chapter counts as cleared on any level.
		Singleton<Data>.Inst.WorldDataDic = new Dictionary<ushort, WorldData>();
		Singleton<Role>.Inst.m_CurStageID = 1;
		UIPuzzle ui = new GameObject("UIPuzzle").AddComponent<UIPuzzle>();
		Set(ui, "PuzzleLevel", iLevel);

		ui.OnClick_ChangeStage(new GameObject("Btn_NextStage"));

		Assert.Equal(new[] { iMessage }, messages.ToArray());
		// The stage stays at 1 after the refusal.
		Assert.Equal(1, Singleton<Role>.Inst.m_CurStageID);
	}
}
