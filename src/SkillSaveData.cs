/*
 * Stores only an ID and a level, and looks up the skill's table row once. Every other value is
 * computed on read by passing a formula ID from that row, together with the level, to
 * Function.GetFormulaResult. When the ID has no row, skillData stays null and every value reads as
 * zero or empty.
 */
using System;

/// <summary>
/// 技能存檔: 技能ID與等級; 其餘數值依技能表的公式按等級求出
/// </summary>
public struct SkillSaveData
{
	public ushort ID;

	public ushort Level;

	public SkillData skillData;

	public SkillSaveData(ushort iID, int iLevel)
	{
		ID = iID;
		// The level is cast to ushort, so a value outside 0–65535 wraps: 70000 becomes 4464.
		Level = (ushort)iLevel;
		Singleton<Data>.Inst.m_SkillData.TryGetValue(iID, out skillData);
	}

	private int Formula(ushort iFormulaId)
	{
		return Function.GetFormulaResult(iFormulaId, Level);
	}

	/// <summary>觸發機率(萬分比)</summary>
	public int TriggerRate { get { return skillData == null ? 0 : Formula(skillData.TriggerRateFormula); } }

	public int CostHP { get { return skillData == null ? 0 : Formula(skillData.CostHPFormula); } }

	/// <summary>公式以0.1秒為單位</summary>
	public float CoolDownSecs { get { return skillData == null ? 0f : Formula(skillData.CoolDownFormula) * 0.1f; } }

	/// <summary>
	/// Same tenths scale as the cooldown: a formula result of 25 gives 2.5 seconds.
	/// </summary>
	public float DurationSecs { get { return skillData == null ? 0f : Formula(skillData.DurationFormula) * 0.1f; } }

	/// <summary>距離以公分為單位</summary>
	public ushort minDistance { get { return skillData == null ? (ushort)0 : skillData.minDistance; } }

	public int maxDistance { get { return skillData == null ? 0 : Formula(skillData.MaxDistanceFormula); } }

	public float minRange { get { return minDistance * 0.01f; } }

	/// <summary>
	/// A max distance of 350 gives a range of 3.5. The min distance comes straight from the table,
	/// not from a formula.
	/// </summary>
	public float maxRange { get { return maxDistance * 0.01f; } }

	public int effectScope1 { get { return skillData == null ? 0 : Formula(skillData.ScopePara1Formula); } }

	public int effectScope2 { get { return skillData == null ? 0 : Formula(skillData.ScopePara2Formula); } }

	/// <summary>升到下一級所需</summary>
	public int UpgradeCostMoney { get { return skillData == null || skillData.UpgradeCond == null ? 0 : Formula(skillData.UpgradeCond.CostMoneyFormula); } }

	public int UpgradeCostItemNum { get { return skillData == null || skillData.UpgradeCond == null ? 0 : Formula(skillData.UpgradeCond.CostItemNumFormula); } }

	public string Description { get { return skillData == null ? string.Empty : Text.Get(skillData.description); } }

	/// <summary>屬性加成的值是公式ID</summary>
	public AttributeEffect GetAttrEffect(int iIndex)
	{
		// An index past the end of the array returns the default effect.
		if (skillData == null || skillData.attributeAdd == null || iIndex >= skillData.attributeAdd.Length)
			return default(AttributeEffect);
		AttributeEffect ae = skillData.attributeAdd[iIndex];
		// The formula result is cast to ushort to become the effect value.
		return new AttributeEffect(ae.kind, (ushort)Formula(ae.value));
	}
}
