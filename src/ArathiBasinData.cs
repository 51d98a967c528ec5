/*
 * Declares plain data holders for a guild basin activity: stage owners, player teams, defense
 * lineups, records and current status. Arrays, lists and strings start non-null, so readers can
 * index them without checks.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR

using System.Collections.Generic;

public class WarriorExtraSkill
{
    public ushort skillId;
    public byte skillLv;
    public byte stack;
}

public class ArathiBasinStageInfo
{
	public uint guildId;

    /// <summary>
    /// Fixed at three role IDs per stage.
    /// </summary>
    public uint[] roleId = new uint[3];
}

public class PlayerTeamInfo
{
	public uint roleId;

	public ushort level;

	public uint score;

	public EWeapon weapon;

	public string name = string.Empty;

    /// <summary>
    /// warrior and warriorLv are parallel five-slot arrays: index i gives one warrior's ID and that
    /// warrior's level.
    /// </summary>
    public ushort[] warrior = new ushort[5];

    public ushort[] warriorLv = new ushort[5];
}

public class ArathiBasinDefenseInfo
{
	public ushort activityId;

	public ushort stageId;

	public string guildName = string.Empty;

	public List<PlayerTeamInfo> playerInfo = new List<PlayerTeamInfo>();
}

public class ArathiBasinRecordData
{
	public uint score;

	public byte guildLv;

	public uint guildScore;

	public string guildName = string.Empty;
}

public class ArathiBasinInfo
{
	public uint guildScore;

	public EWeapon leaderWeapon;

	public uint selfScore;

	public byte currentResource;

	public string guildName = string.Empty;

	public string leaderName = string.Empty;
}
