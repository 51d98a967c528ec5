// Stands in for LuaInterface (the Lua state and tables of Unity's Lua bindings): handed on to NLua,
// whose native Lua ships for x64 and Arm.
namespace LuaInterface
{
	public class Lua
	{
		private readonly NLua.Lua m_Lua = new NLua.Lua();

		public object[] DoString(string chunk)
		{
			return m_Lua.DoString(chunk);
		}

		/// <summary>
		/// The table at a dotted path such as "a.b", or null where there is none.
		/// </summary>
		public LuaTable GetTable(string fullPath)
		{
			return LuaTable.Wrap(m_Lua[fullPath]) as LuaTable;
		}
	}

	public class LuaTable
	{
		private readonly NLua.LuaTable m_Table;

		private LuaTable(NLua.LuaTable table)
		{
			m_Table = table;
		}

		/// <summary>
		/// A field's value; a table comes back as a LuaTable, a Lua number as a long or a double.
		/// </summary>
		public object this[string field]
		{
			get { return Wrap(m_Table[field]); }
		}

		internal static object Wrap(object value)
		{
			NLua.LuaTable _Table = value as NLua.LuaTable;
			return _Table != null ? new LuaTable(_Table) : value;
		}
	}
}
