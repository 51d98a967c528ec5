/*
 * Collects the first condition parameter of every achievement row of one kind into an ascending
 * array. Rows with a null or empty parameter array are skipped, and a kind with no rows gives an
 * empty array.
 */
using System;
using System.Collections.Generic;

/// <summary>成就表的查詢</summary>
public class FeatsData : Singleton<FeatsData>
{
	/// <summary>某種成就各階的門檻(ConditionParamete 第一個值), 由小到大</summary>
	public uint[] GetFeatsData(EAchievementkind iKind)
	{
		List<uint> thresholds = new List<uint>();
		foreach (AchievementData2 data in Singleton<Data>.Inst.achievementData2.Values)
		{
			if (data.Condition == iKind && data.ConditionParamete != null && data.ConditionParamete.Length > 0)
				thresholds.Add(data.ConditionParamete[0]);
		}
		thresholds.Sort();
		return thresholds.ToArray();
	}
}
