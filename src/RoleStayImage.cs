/*
 * Keeps a list of timed snapshots of the role's skinned meshes. Update first takes a new snapshot
 * once the interval has passed. It then ages every image, fading its copied materials, and
 * destroys the image once its age reaches the life time. Create builds the holder object and
 * enables it at once; Enable and Disable only change whether new snapshots are taken.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 残影: afterimages of a fast or teleporting role. While enabled it leaves a copy of the role's
/// meshes every interval (every frame for 0), each fading from the given alpha to nothing over
/// its life time.
/// </summary>
public class RoleStayImage : MonoBehaviour
{
	/// <summary>
	/// One left-behind copy: its root object, one material per part, and the time it was made.
	/// </summary>
	private class Image
	{
		public GameObject gameObject;
		public Material[] materials;
		public float startTime;
	}

	private RoleController m_Role;
	private float m_LifeTime;
	private float m_Interval;
	private float m_Alpha;
	private Color m_Color;
	private bool m_Enabled;
	private float m_NextTime;
	private List<Image> m_Images = new List<Image>();

	public static RoleStayImage Create(RoleController iRole, float iLifeTime, float iInterval, float iAlpha, Color iColor)
	{
		// The holder is a new root object, not a child of the role, so images stay where they were
		// left as the role moves on.
		RoleStayImage stayImage = new GameObject("RoleStayImage_" + iRole.roleId).AddComponent<RoleStayImage>();
		stayImage.m_Role = iRole;
		stayImage.Enable(iLifeTime, iInterval, iAlpha, iColor);
		return stayImage;
	}

	public void Enable(float iLifeTime, float iInterval, float iAlpha, Color iColor)
	{
		m_LifeTime = iLifeTime;
		m_Interval = iInterval;
		m_Alpha = iAlpha;
		m_Color = iColor;
		m_Enabled = true;
		// Setting the next time to now makes the first snapshot happen on the next Update.
		m_NextTime = Time.time;
	}

	/// <summary>
	/// Stops leaving images; those already left fade out.
	/// </summary>
	public void Disable()
	{
		m_Enabled = false;
	}

	void Update()
	{
		if (m_Enabled && m_Role != null && Time.time >= m_NextTime)
		{
			// The next snapshot is timed from now, not from the previous due time, so a late frame
			// delays all later snapshots.
			m_NextTime = Time.time + m_Interval;
			Snapshot();
		}
		// Walks backward so RemoveAt does not skip the entry that follows a removed one.
		for (int i = m_Images.Count - 1; i >= 0; i--)
		{
			Image image = m_Images[i];
			float age = Time.time - image.startTime;
			if (age >= m_LifeTime)
			{
				Destroy(image.gameObject);
				m_Images.RemoveAt(i);
				continue;
			}
			Color color = m_Color;
			// Alpha falls linearly with age: alpha 0.8 and a life time of 0.5 s give 0.4 at age
			// 0.25 s and 0 at 0.5 s.
			color.a = m_Alpha * (1f - age / m_LifeTime);
			for (int j = 0; j < image.materials.Length; j++)
			{
				image.materials[j].color = color;
			}
		}
	}

	private void Snapshot()
	{
		SkinnedMeshRenderer[] skins = m_Role.GetComponentsInChildren<SkinnedMeshRenderer>();
		// A role with no skinned meshes leaves no image.
		if (skins.Length == 0)
		{
			return;
		}
		Image image = new Image();
		image.gameObject = new GameObject("StayImage");
		image.gameObject.transform.parent = transform;
		image.materials = new Material[skins.Length];
		image.startTime = Time.time;
		for (int i = 0; i < skins.Length; i++)
		{
			GameObject part = new GameObject(skins[i].name);
			part.transform.parent = image.gameObject.transform;
			part.transform.position = skins[i].transform.position;
			part.transform.rotation = skins[i].transform.rotation;
			Mesh mesh = new Mesh();
			// BakeMesh freezes the current animated pose into a plain mesh, so the copy keeps the
			// pose of this moment.
			skins[i].BakeMesh(mesh);
			part.AddComponent<MeshFilter>().mesh = mesh;
			// Each part gets its own copy of the renderer's shared material, so fading one image
			// changes neither the role nor any other image.
			image.materials[i] = new Material(skins[i].sharedMaterial);
			image.materials[i].color = m_Color;
			part.AddComponent<MeshRenderer>().material = image.materials[i];
		}
		m_Images.Add(image);
	}

	void OnDestroy()
	{
		// Images are destroyed explicitly along with the holder.
		for (int i = 0; i < m_Images.Count; i++)
		{
			Destroy(m_Images[i].gameObject);
		}
		m_Images.Clear();
	}
}
