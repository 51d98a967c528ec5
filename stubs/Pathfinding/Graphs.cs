// Stands in for A* Pathfinding Project (Pathfinding): the graph types. No graph is built; the game
// only names these in its own declarations and checks for a recast graph.
namespace Pathfinding
{
	public class AstarData
	{
		public RecastGraph recastGraph;
	}

	public abstract class NavGraph
	{
	}

	public class RecastGraph : NavGraph
	{
	}

	public abstract class GraphNode
	{
	}

	public struct Int3
	{
		public int x;
		public int y;
		public int z;
	}

	public struct GraphHitInfo
	{
	}

	public class GraphUpdateObject
	{
	}

	public struct Progress
	{
	}
}
