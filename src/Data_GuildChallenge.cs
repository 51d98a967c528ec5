/// <summary>
/// Holds guild challenge data: two guild teams of 100 player slots each, a battle-log record of
/// move and kill events with the roles involved, and schedule entries per guild. A default
/// GuildChallengeTotalData has a null TeamArray, so Init must run before use, and calling it again
/// replaces any existing teams.
/// </summary>
public struct GuildChallengeTotalData
{
	[myatt(2)]
	public GuildChallengeGuildData[] TeamArray;

	public void Init()
	{
		this.TeamArray = new GuildChallengeGuildData[2];
		for (int i = 0; i < this.TeamArray.Length; i++)
		{
			this.TeamArray[i].GuildName = string.Empty;
			// Each of the 100 slots per team gets an empty PlayerName, not null.
			this.TeamArray[i].PlayerData = new GuildChallengePlayerData[100];
			for (int j = 0; j < this.TeamArray[i].PlayerData.Length; j++)
			{
				this.TeamArray[i].PlayerData[j].PlayerName = string.Empty;
			}
		}
	}
}

public class GuildChallengeBattleLog
{
    public float MoveEventTriggerMoment;

    public float KillEventTriggerMoment;

    public bool IsMoveEventTrigger;

    public bool IsKillEventTrigger;

    public GuildChallengePlayerData KillerData;

    public GuildChallengePlayerData DeadGuyData;

    public RoleController KillerRole;

    public RoleController DeadGuyRole;

    public string KillerGuildName;

    public string DeadGuyGuildName;
}

public class GuildChallengeScheduleData
{
    public string GuildName;

    public byte GuildLevel;

    public string LeaderName;

    public ushort GS_ID;

    public byte Wins;

	public bool IsAlreadyLose;
}
