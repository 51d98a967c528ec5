namespace ResourceManagement
{
	/// <summary>
	/// How long an allocated asset is kept: Fixed until it is released; OnDemand until the cache
	/// needs the room, even after release; Disposable until its last holder releases it.
	/// </summary>
	public enum ResAllocKind
	{
		Fixed,
		OnDemand,
		Disposable,
	}
}
