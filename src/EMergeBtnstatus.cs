/// <summary>
/// MergeData.btnShowType: what the merge screen's button does.
/// </summary>
public enum EMergeBtnstatus : byte
{
	UPGRADE,
	MERGE,
}
