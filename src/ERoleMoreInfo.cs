/// <summary>
/// Zero is the default; UIMoreInfo through UIEquipmentInfo are one to seven.
/// </summary>
public enum ERoleMoreInfo
{
	Zero,
	UIMoreInfo,
	UIUpgradeInfo,
	UIAlchemyInfo,
	UIOverviewInfo,
	UIConnectionInfo,
	UISkillInfo,
	UIEquipmentInfo
}
