/*
 * Each frame after movement, casts a ray from the camera to every target and calls BeTrigger on
 * whatever collider lies between them, except the target itself and roles. A blocker without a
 * ClearSightEvent first gets an AutoCloseGameObject. Destroyed targets are dropped from the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the camera: hides the scenery between the camera and its targets (the player).
/// </summary>
public class ClearSight : MonoBehaviour
{
	private List<Transform> m_Targets = new List<Transform>();

	public void Clear()
	{
		m_Targets.Clear();
	}

	public void AddTarget(Transform iTarget)
	{
		if (iTarget != null && !m_Targets.Contains(iTarget))
		{
			m_Targets.Add(iTarget);
		}
	}

	void LateUpdate()
	{
		// Walks backwards so that RemoveAt does not skip the entry after a destroyed target.
		for (int i = m_Targets.Count - 1; i >= 0; i--)
		{
			if (m_Targets[i] == null)
			{
				m_Targets.RemoveAt(i);
				continue;
			}
			Vector3 from = transform.position;
			Vector3 to = m_Targets[i].position;
			// The distance limit keeps the ray between camera and target, so things behind the
			// target are not hit.
			RaycastHit[] hits = Physics.RaycastAll(from, to - from, Vector3.Distance(from, to));
			for (int j = 0; j < hits.Length; j++)
			{
				GameObject blocker = hits[j].collider.gameObject;
				// Roles and the target itself are never hidden.
				if (blocker.transform == m_Targets[i] || blocker.GetComponent<RoleController>() != null)
				{
					continue;
				}
				ClearSightEvent sightEvent = blocker.GetComponent<ClearSightEvent>();
				if (sightEvent == null)
				{
					// Init runs once here, with the renderers of the blocker and its children;
					// later frames find the component and only call BeTrigger.
					sightEvent = blocker.AddComponent<AutoCloseGameObject>();
					sightEvent.Init(blocker.GetComponentsInChildren<Renderer>());
				}
				sightEvent.BeTrigger();
			}
		}
	}
}
