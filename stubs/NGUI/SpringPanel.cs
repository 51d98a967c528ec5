// Stand-in for NGUI's SpringPanel: eases its panel's object towards target each frame, shifting
// the panel's clip offset by as much the other way, and stops there.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = SpringLerp(before, target, strength, Time.deltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done)
			after = target;
		t.localPosition = after;

		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector3 offset = after - before;
			Vector2 cr = panel.clipOffset;
			cr.x -= offset.x;
			cr.y -= offset.y;
			panel.clipOffset = cr;
		}

		if (done)
		{
			enabled = false;
			if (onFinished != null)
				onFinished();
		}
	}

	// Each millisecond closes strength thousandths of the remaining distance.
	static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime > 1f)
			deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float keep = Mathf.Pow(1f - Mathf.Clamp01(strength * 0.001f), ms);
		return to + (from - to) * keep;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
			sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
