using UnityEngine;

/// <summary>
/// Measured data of one particle effect (the PSData table): its bounding sphere in the effect's
/// own space, and the screen pixels it fills in each frame at 30 frames a second.
/// </summary>
public class ParticleSysData
{
	public Vector3 center;

	public float radius;

	public int frameCount;

	public int[] pixels;
}
