public class Appearance
{
	public Appearance()
	{
	}

	public Appearance(uint iRoleID, EModelKind iKind, ushort iID)
	{
	}

	public Appearance(uint iRoleID, ushort iNpcStageID)
	{
	}

	public Appearance(uint iRoleID, NpcAppearanceData iData)
	{
	}

	public Appearance(uint iRoleID, AppearanceData iData)
	{
	}
}
