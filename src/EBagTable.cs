/// <summary>
/// Tabs UIBag opens on.
/// </summary>
public enum EBagTable
{
	Shard
}
