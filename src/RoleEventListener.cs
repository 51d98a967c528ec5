using UnityEngine;

/// <summary>
/// Trigger sphere on the player's role that reports what the role walks into (teleports, NPCs,
/// plant triggers) and out of.
/// </summary>
public class RoleEventListener : MonoBehaviour
{
	public delegate void TriggerEvent(GameObject iTriggerObject);

	public TriggerEvent onEnter;

	public TriggerEvent onExit;

	private RoleController m_Role;

	public void Initialization(RoleController iRole)
	{
		m_Role = iRole;
		SphereCollider sphere = GetComponent<SphereCollider>();
		if (sphere == null)
		{
			sphere = gameObject.AddComponent<SphereCollider>();
		}
		sphere.isTrigger = true;
		sphere.radius = iRole.radius;
		sphere.center = Vector3.up * iRole.height * 0.5f;
		// Unity reports trigger contacts only when one side has a rigidbody.
		Rigidbody body = GetComponent<Rigidbody>();
		if (body == null)
		{
			body = gameObject.AddComponent<Rigidbody>();
		}
		body.isKinematic = true;
		body.useGravity = false;
	}

	void OnTriggerEnter(Collider other)
	{
		if (onEnter != null && m_Role != null && other.gameObject != m_Role.gameObject)
		{
			onEnter(other.gameObject);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (onExit != null && m_Role != null && other.gameObject != m_Role.gameObject)
		{
			onExit(other.gameObject);
		}
	}
}
