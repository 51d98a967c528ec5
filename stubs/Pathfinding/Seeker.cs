// Stands in for A* Pathfinding Project (Pathfinding): a seeker finds a path for its object; here
// a path is the straight line from start to target, handed back at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public class Path
	{
		public bool error;
		public List<Vector3> vectorPath;
	}

	public class Seeker : MonoBehaviour
	{
		public Path StartPath(Vector3 start, Vector3 end, Action<Path> callback)
		{
			Path _Path = new Path();
			_Path.vectorPath = new List<Vector3> { start, end };
			if (callback != null)
			{
				callback(_Path);
			}
			return _Path;
		}
	}

	/// <summary>
	/// Pulls a path tight along the navmesh's funnel; a straight line is already tight.
	/// </summary>
	public class FunnelModifier : MonoBehaviour
	{
	}

	/// <summary>
	/// Rounds a path's corners at this radius; a straight line has none.
	/// </summary>
	public class RadiusModifier : MonoBehaviour
	{
		public float radius = 1f;
	}

	/// <summary>
	/// Updates a recast graph's tiles every updateInterval seconds; a stand-in scene has none.
	/// </summary>
	public class TileHandlerHelper : MonoBehaviour
	{
		public float updateInterval;
	}
}
