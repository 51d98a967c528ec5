namespace ResourceManagement
{
	/// <summary>
	/// An object a pool hands out again: DoReset when it is taken, DoClear when it is given back.
	/// </summary>
	public interface IRecycled
	{
		void DoReset();

		void DoClear();
	}
}
