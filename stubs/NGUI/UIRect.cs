// Stand-in for NGUI's UIRect: the base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public GameObject cachedGameObject
	{
		get { return gameObject; }
	}

	// The nearest UIRect above this one.
	public UIRect parent
	{
		get { return transform.parent == null ? null : NGUITools.FindInParents<UIRect>(transform.parent.gameObject); }
	}
}
