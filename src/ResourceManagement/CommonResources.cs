/*
 * One shared pool of coroutine events: stack capacity 16, keeping up to 64.
 */
namespace ResourceManagement
{
	public static class CommonResources
	{
		public static ObjectPool<CoroutineMgr.CoroutineEvent> eventPool = new ObjectPool<CoroutineMgr.CoroutineEvent>(16, 64, null, null);
	}
}
