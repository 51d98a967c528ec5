// Stands in for A* Pathfinding Project (AstarPath): the scene's path finder. It holds the graphs
// and is the active one while it lives; a stand-in scene has no recast graph.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	public AstarData astarData = new AstarData();

	void Awake()
	{
		active = this;
	}

	void OnDestroy()
	{
		if (active == this)
		{
			active = null;
		}
	}
}
