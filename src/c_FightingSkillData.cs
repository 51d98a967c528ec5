using System;

/// <summary>
/// A hero's three fighting skills as chosen on this device.
/// </summary>
[Serializable]
public class c_FightingSkillData
{
	public ushort[] m_FightingSkill = new ushort[3];
}
