/// <summary>
/// 探勘 (主協定 10) 的操作
/// </summary>
public enum ExplorationOperateENUM : byte
{
	RAID = (byte)EActivityRealmPath.ResetStage,
}
