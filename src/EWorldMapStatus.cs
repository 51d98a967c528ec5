/// <summary>
/// 世界地圖管理的狀態 (WorldMapMgr.m_CurrStatus): 介面串還在進行 (Working) 就是還沒退出完成
/// </summary>
public static class EWorldMapStatus
{
	public const EWorldMapMgrStatusType EXIT_WORLD = EWorldMapMgrStatusType.Working;
}
