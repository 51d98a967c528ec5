using UnityEngine;

/// <summary>
/// Puts every renderer of a particle effect shown in the UI into the panel's sorting order, so
/// the effect is drawn with the widgets around it.
/// </summary>
public class ParticleFix : MonoBehaviour
{
	public void FixSortOrder(byte iSortOrder)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sortingOrder = iSortOrder;
		}
	}
}
