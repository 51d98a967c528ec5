// Stands in for LuaInterface (the Lua state and tables of Unity's Lua bindings): handed on to NLua,
// whose native Lua ships for x64 and Arm.
using System;
using System.Collections;

namespace LuaInterface
{
	public class LuaState : IDisposable
	{
		private readonly NLua.Lua m_Lua = new NLua.Lua();

		public object[] DoFile(string fileName)
		{
			return m_Lua.DoFile(fileName);
		}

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

		public void Dispose()
		{
			m_Lua.Dispose();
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
		public object this[object field]
		{
			get { return Wrap(m_Table[field]); }
		}

		public ICollection Keys
		{
			get { return m_Table.Keys; }
		}

		internal static object Wrap(object value)
		{
			NLua.LuaTable _Table = value as NLua.LuaTable;
			return _Table != null ? new LuaTable(_Table) : value;
		}
	}
}
