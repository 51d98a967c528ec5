using System.Collections.Generic;
using UnityEngine;
using LuaInterface;

/// <summary>
/// One Lua state holding the data scripts; each script (a TextAsset under Resources) runs once.
/// </summary>
public class LuaDataPool
{
	private Lua m_Lua = new Lua();
	private HashSet<string> m_LoadedFiles = new HashSet<string>();

	public LuaTable GetTable(string inFileName, string inTableName)
	{
		if (!m_LoadedFiles.Contains(inFileName))
		{
			TextAsset script = Resources.Load<TextAsset>(inFileName);
			if (script == null)
			{
				D.LogError("Lua data file not found : " + inFileName);
				return null;
			}
			m_Lua.DoString(script.text);
			m_LoadedFiles.Add(inFileName);
		}
		return m_Lua.GetTable(inTableName);
	}
}
