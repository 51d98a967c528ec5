namespace ResourceManagement
{
	/// <summary>
	/// Where a loaded asset came from.
	/// </summary>
	public enum ResAllocType
	{
		Resource,
	}
}
