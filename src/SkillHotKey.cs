/*
 * A single array field of skill IDs, tagged with myatt.
 */
using System;

/// <summary>一種武器的技能熱鍵(熱鍵1~3)</summary>
public struct SkillHotKey
{
	[myatt(3)]
	public ushort[] skillId;
}
