using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 存在 Setting 中的一個登入帳號與它的本機記錄
/// </summary>
[Serializable]
public class AccountData
{
	public string account = string.Empty;

	public string password = string.Empty;

	/// <summary>
	/// 登入過的伺服器 ID
	/// </summary>
	public List<ushort> serverList = new List<ushort>();

	public string m_ArenaMsg = string.Empty;

	public string m_LoseMsg = string.Empty;

	public Vector3 m_CityPos;

	/// <summary>
	/// key = 伺服器 ID * 1000
	/// </summary>
	public Dictionary<ushort, bool> m_IsNoviceLevel = new Dictionary<ushort, bool>();

	public Dictionary<ushort, c_LocalTeamSave> m_LocalTeam = new Dictionary<ushort, c_LocalTeamSave>();

	/// <summary>
	/// key = 伺服器 ID * 1000 + 俠客索引
	/// </summary>
	public Dictionary<ushort, c_FightingSkillData> m_WarriorsFightingSkill = new Dictionary<ushort, c_FightingSkillData>();

	/// <summary>
	/// 登入種類的圖示 (登入畫面的帳號欄)
	/// </summary>
	public string GetLoginPicture()
	{
		return "login_icon07";
	}
}
