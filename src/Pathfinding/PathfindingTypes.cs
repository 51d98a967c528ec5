/*
 * Pathfinding contracts: collider, heuristic optimization, neighbour and ray direction enums, node
 * callbacks, and interfaces for funnel building, navmesh access, path modifiers, raycasts and
 * graph updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public enum ColliderType
	{
		Sphere = 0,
		Capsule = 1,
		Ray = 2,
	}

	public delegate void GraphNodeDelegate(GraphNode node);

	public delegate bool GraphNodeDelegateCancelable(GraphNode node);

	public enum HeuristicOptimizationMode
	{
		None = 0,
		Random = 1,
		RandomSpreadOut = 2,
		Custom = 3,
	}

	public interface IFunnelGraph
	{
		void BuildFunnelCorridor(List<GraphNode> path, int sIndex, int eIndex, List<Vector3> left, List<Vector3> right);
		void AddPortal(GraphNode n1, GraphNode n2, List<Vector3> left, List<Vector3> right);
	}

	public interface INavmesh
	{
		void GetNodes(GraphNodeDelegateCancelable del);
	}

	public interface INavmeshHolder
	{
		Int3 GetVertex(int i);
		int GetVertexArrayIndex(int index);
		void GetTileCoordinates(int tileIndex, out int x, out int z);
	}

	public interface IPathModifier
	{
		int Priority { get; set; }
		/// <summary>
		/// input and output are ModifierData flag values, so several kinds can be combined with
		/// bitwise OR.
		/// </summary>
		ModifierData input { get; }
		ModifierData output { get; }
		void Apply(Path p, ModifierData source);
		void PreProcess(Path p);
	}

	public interface IRaycastableGraph
	{
		bool Linecast(Vector3 start, Vector3 end);
		bool Linecast(Vector3 start, Vector3 end, GraphNode hint);
		bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);
		/// <summary>
		/// The four overloads add, one at a time, a start node hint, a hit info output and a node
		/// trace list.
		/// </summary>
		bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
	}

	public interface IUpdatableGraph
	{
		void UpdateArea(GraphUpdateObject o);
		void UpdateAreaInit(GraphUpdateObject o);
		GraphUpdateThreading CanUpdateAsync(GraphUpdateObject o);
	}

	/// <summary>
	/// Flags enum: Nodes = 3 is StrictNodePath | NodePath, Vector = 12 is StrictVectorPath |
	/// VectorPath, and All = -1 sets every bit. A test such as (x &amp; NodePath) != 0 is therefore
	/// true for both All and Nodes.
	/// </summary>
	[Flags]
	public enum ModifierData
	{
		All = -1,
		StrictNodePath = 1,
		NodePath = 2,
		StrictVectorPath = 4,
		VectorPath = 8,
		Original = 16,
		None = 0,
		Nodes = 3,
		Vector = 12,
	}

	public enum NumNeighbours
	{
		Four = 0,
		Eight = 1,
		Six = 2,
	}

	public enum RayDirection
	{
		Up = 0,
		Down = 1,
		Both = 2,
	}
}
