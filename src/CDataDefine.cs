/// <summary>
/// Values the maps share: team battle sizes and group ids, message ids and the message head.
/// </summary>
public static class CDataDefine
{
	/// <summary>
	/// Team slots of each side in a team battle.
	/// </summary>
	public const int TEAMBATTLE_MAX_TEAM_COUNT = 5;
	public const uint TEAMBATTLE_MY_TEAM_UNIT_GROUP_ID = 0;
	public const uint TEAMBATTLE_OTHER_TEAM_UNIT_GROUP_ID = 1;

	/// <summary>
	/// Logs the end of each file manager load when set.
	/// </summary>
	public const bool CONST_FILE_MGR_CHECK_LOAD = false;

	/// <summary>
	/// Message ids are ClientSocket's main kind times 100 plus its sub kind: 11703 is main kind 117,
	/// sub kind 3. The arena controller packs its head with the arena reward's id.
	/// </summary>
	public const uint MSG_REQUEST_MY_INFO = 11701;
	public const uint MSG_MISSION_ARENA_REWARD = 11703;

	public static MsgHead PackMsgHeadWithDefaultValue(uint msgID)
	{
		MsgHead head = new MsgHead();
		head.m_DwKeyID = msgID;
		return head;
	}
}
