/*
 * Checks UIObtain's merging. Within one array, rewards of the same kind and id add their amounts
 * and None entries drop out. Across a list, each page is merged on its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The reward popup (UIObtain): rewards merged.
public class UIObtainTests : ScreenFixture
{
	[Fact]
	public void Obtain_MergesRewardsOfOneKindAndId_PageByPage()
	{
		UIObtain ui = new GameObject("UIObtain").AddComponent<UIObtain>();

		RewardData[] merged = ui.F5_RewardData(new[]
		{
			new RewardData(EReward.Item, 5, 3), new RewardData(EReward.None, 0, 9),
			new RewardData(EReward.Item, 5, 2), new RewardData(EReward.Money, 5, 100),
		});
		// Item 5 amounts 3 + 2 give 5; Money with the same id 5 stays apart because its kind
		// differs.
		Assert.Equal(new[] { "Item 5 5", "Money 5 100" }, Array.ConvertAll(merged, r => r.kind + " " + r.parameters[0] + " " + r.parameters[1]));

		List<RewardData[]> pages = ui.F5_RewardDataList(new List<RewardData[]>
		{
			new[] { new RewardData(EReward.Item, 5, 1), new RewardData(EReward.Item, 5, 1) },
			new[] { new RewardData(EReward.Item, 5, 2) },
		});
		// Each page ends as a single Item 5 of amount 2: the first from 1 + 1, the second as
		// given, so pages are not merged into each other.
		Assert.Equal(new uint[] { 2, 2 }, pages.ConvertAll(page => Assert.Single(page).parameters[1]).ToArray());
	}
}
