/// <summary>
/// A role's state at a recorded hit, for the server to check the hit against.
/// </summary>
public struct UnitVerify
{
	public uint RoleID;

	public uint HP;

	/// <summary>
	/// Up to 40 statuses, as many as a role can hold (FightUnit.CanAddStatus).
	/// </summary>
	[myatt(40)]
	public StatusVerify[] Statuses;

	public UnitVerify(FightUnit iUnit)
	{
		RoleID = iUnit.m_RoleID;
		HP = iUnit.m_CurrentHp;
		Statuses = new StatusVerify[40];
		iUnit.GetStatuses(ref this);
	}
}
