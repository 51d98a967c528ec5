/*
 * Holds a PVP opponent's level, score, weapon, name and a list of warriors, each with NPC ID,
 * level, fly level, star and score.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR

using System.Collections.Generic;

public class PVPEnemyInfo
{
	public ushort level;

	public uint score;

	public EWeapon weapon;

	public string name = string.Empty;

	public List<PVPEnemyInfo.PVPEnemyWarriorInfo> warriors = new List<PVPEnemyInfo.PVPEnemyWarriorInfo>();

	public struct PVPEnemyWarriorInfo
	{
		public ushort npcId;

		public ushort level;

		public byte flyLevel;

		public byte star;

		public uint score;
	}
}
