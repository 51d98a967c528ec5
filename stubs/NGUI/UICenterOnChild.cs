// Stand-in for NGUI's UICenterOnChild (on the content of a scroll view): CenterOn springs the
// scroll view's panel so that the child sits in the middle of the clip region.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;

	GameObject m_Centered;

	public GameObject centeredObject
	{
		get { return m_Centered; }
	}

	public void CenterOn(Transform target)
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		UIPanel panel = view != null ? view.panel : NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null || target == null)
			return;

		Transform panelTrans = panel.cachedTransform;
		Vector4 clip = panel.baseClipRegion;
		Vector2 offset = panel.clipOffset;
		Vector3 center = new Vector3(clip.x + offset.x, clip.y + offset.y, 0f);
		Vector3 localOffset = panelTrans.InverseTransformPoint(target.position) - center;
		if (view != null && view.movement == UIScrollView.Movement.Horizontal)
			localOffset.y = 0f;
		if (view != null && view.movement == UIScrollView.Movement.Vertical)
			localOffset.x = 0f;
		localOffset.z = 0f;

		m_Centered = target.gameObject;
		SpringPanel.Begin(panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength);
		if (onCenter != null)
			onCenter(m_Centered);
	}
}
