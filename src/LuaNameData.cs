using LuaInterface;

/// <summary>
/// Base of the records filled from a named table of a Lua data script.
/// </summary>
public class LuaNameData
{
	protected LuaTable m_rTable;

	/// <summary>
	/// The table is taken whole; initalCount is not needed for that.
	/// </summary>
	public void LuaInit(LuaDataPool inLDP, string inFileName, string inTableName, uint initalCount)
	{
		m_rTable = inLDP.GetTable(inFileName, inTableName);
	}
}
