// Stand-in for the Unity engine (UnityEngine): colliders, the character controller, the
// navigation agent and Physics. There is no physics world: rays hit nothing, and nothing pushes;
// triggers meet other colliders by their world boxes (Physics.StepTriggers).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The collider's box in its object's space: its centre and half size.
		internal virtual void LocalBox(out Vector3 center, out Vector3 extents)
		{
			center = Vector3.zero;
			extents = Vector3.zero;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void LocalBox(out Vector3 center, out Vector3 extents)
		{
			center = this.center;
			extents = size * 0.5f;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override void LocalBox(out Vector3 center, out Vector3 extents)
		{
			center = this.center;
			extents = Vector3.one * radius;
		}
	}

	public class HingeJoint : Component
	{
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float height = 2f;
		public float radius = 0.5f;

		// Nothing stands in the way and there is no ground.
		public bool isGrounded { get; private set; }

		internal override void LocalBox(out Vector3 center, out Vector3 extents)
		{
			center = this.center;
			extents = new Vector3(radius, Mathf.Max(height * 0.5f, radius), radius);
		}

		public void Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
		}
	}

	public class NavMeshAgent : Behaviour
	{
	}

	public static class Physics
	{
		// The colliders that have been active (EngineLoop adds and removes them).
		internal static readonly List<Collider> s_Colliders = new List<Collider>();
		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		// The trigger step, each frame: a trigger collider that starts overlapping another enabled
		// collider on an active object gets OnTriggerEnter, both objects' scripts each with the
		// other's collider, and OnTriggerExit when they stop overlapping. As in Unity, a pair
		// ends without OnTriggerExit when one side is switched off or destroyed.
		internal static void StepTriggers()
		{
			List<Collider> live = s_Colliders.FindAll(c => !c.m_Destroyed && c.enabled && c.gameObject.activeInHierarchy);
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			if (live.Exists(c => c.isTrigger))
			{
				Vector3[] min = new Vector3[live.Count];
				Vector3[] max = new Vector3[live.Count];
				for (int i = 0; i < live.Count; i++)
					WorldBox(live[i], out min[i], out max[i]);
				for (int i = 0; i < live.Count; i++)
				{
					for (int j = 0; j < live.Count && live[i].isTrigger; j++)
					{
						if (j != i && !(live[j].isTrigger && j < i)
							&& min[i].x <= max[j].x && max[i].x >= min[j].x && min[i].y <= max[j].y && max[i].y >= min[j].y && min[i].z <= max[j].z && max[i].z >= min[j].z)
							touching.Add((live[i], live[j]));
					}
				}
			}
			HashSet<(Collider, Collider)> before = s_Touching;
			s_Touching = touching;
			foreach ((Collider, Collider) pair in touching)
			{
				if (!before.Contains(pair))
					Send(pair, "OnTriggerEnter");
			}
			foreach ((Collider, Collider) pair in before)
			{
				if (!touching.Contains(pair) && live.Contains(pair.Item1) && live.Contains(pair.Item2))
					Send(pair, "OnTriggerExit");
			}
		}

		internal static void Clear()
		{
			s_Colliders.Clear();
			s_Touching.Clear();
		}

		static void WorldBox(Collider c, out Vector3 min, out Vector3 max)
		{
			Vector3 center, extents;
			c.LocalBox(out center, out extents);
			Matrix4x4 toWorld = c.transform.localToWorldMatrix;
			min = Vector3.one * float.MaxValue;
			max = Vector3.one * float.MinValue;
			for (int k = 0; k < 8; k++)
			{
				Vector3 corner = toWorld.MultiplyPoint3x4(center + Vector3.Scale(extents, new Vector3((k & 1) == 0 ? -1f : 1f, (k & 2) == 0 ? -1f : 1f, (k & 4) == 0 ? -1f : 1f)));
				min = new Vector3(Mathf.Min(min.x, corner.x), Mathf.Min(min.y, corner.y), Mathf.Min(min.z, corner.z));
				max = new Vector3(Mathf.Max(max.x, corner.x), Mathf.Max(max.y, corner.y), Mathf.Max(max.z, corner.z));
			}
		}

		static void Send((Collider, Collider) pair, string message)
		{
			foreach (MonoBehaviour mb in pair.Item1.gameObject.GetComponents<MonoBehaviour>())
			{
				if (!mb.m_Destroyed)
					EngineLoop.CallMessage(mb, message, pair.Item2);
			}
			foreach (MonoBehaviour mb in pair.Item2.gameObject.GetComponents<MonoBehaviour>())
			{
				if (!mb.m_Destroyed)
					EngineLoop.CallMessage(mb, message, pair.Item1);
			}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			return new RaycastHit[0];
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
