/*
 * Checks that GetStageAchieve for stage 301, a Nightmare stage whose preface is 2, yields 2 after
 * AddPuzzleAchieve(2, 5).
 */
using System.Collections.Generic;
using Xunit;

// A town's saved progress (TownSaveData): the stars a stage counts.
public class TownSaveDataTests : ScreenFixture
{
	[Fact]
	public void TownStageAchieve_ReadsThePuzzleOfTheStagesPreface()
	{
		// The table is replaced so that stage 301 is its only entry.
		Singleton<Data>.Inst.stageData = new Dictionary<ushort, StageData>();
		Singleton<Data>.Inst.stageData[301] = new StageData { m_ID = 301, m_Area = 1, m_StagePreface = 2, m_HardLevel = (byte)EStageDifficulty.Nightmare };
		TownSaveData town = new TownSaveData();
		town.AddPuzzleAchieve(2, 5);

		Assert.Equal(2, town.GetStageAchieve(301));
	}
}
