/*
 * Calls Query_ModelID on a bare UIIndianaSingleRunReward through the fixture's Call helper,
 * expecting model 5030 for a male player and 5031 for a woman.
 */
using UnityEngine;
using Xunit;

// The treasure hunt's reward fight (UIIndianaSingleRunReward): the player's model.
public class UIIndianaSingleRunRewardTests : ScreenFixture
{
	[Theory]
	[InlineData(EGender.Male, 5030)]
	[InlineData(EGender.Woman, 5031)]
	public void IndianaReward_FightsWithTheModelOfThePlayersGender(EGender iGender, ushort iModel)
	{
		UIIndianaSingleRunReward ui = new GameObject("UIIndianaSingleRunReward").AddComponent<UIIndianaSingleRunReward>();
		Assert.Equal(iModel, (ushort)Call(ui, "Query_ModelID", iGender));
	}
}
