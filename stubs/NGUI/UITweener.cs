// Stand-in for NGUI's UITweener, the base of the Tween* components: each frame while enabled it
// moves its factor by deltaTime / duration (after delay), plays Once, Loop or PingPong, samples the
// curve and, when a Once tween ends, disables itself and calls onFinished with UITweener.current set.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// NGUI's Method also offers BounceIn and BounceOut; this stub has only these four, and Sample
	/// shapes only the three eased ones.
	/// </summary>
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = DefaultCurve();
	// Runs on unscaled time, so a paused game (timeScale 0) still plays it.
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool m_TweenStarted;
	float m_StartTime;
	float m_Duration;
	float m_AmountPerDelta = 1000f;
	float m_Factor;
	float m_LastRealTime;

	static AnimationCurve DefaultCurve()
	{
		return new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	}

	public float amountPerDelta
	{
		get
		{
			if (duration == 0f)
				return 1000f;
			if (m_Duration != duration)
			{
				m_Duration = duration;
				m_AmountPerDelta = Math.Abs(1f / duration) * (m_AmountPerDelta < 0f ? -1f : 1f);
			}
			return m_AmountPerDelta;
		}
	}

	public float tweenFactor
	{
		get { return m_Factor; }
		set { m_Factor = Mathf.Clamp01(value); }
	}

	protected virtual void Start()
	{
		Update();
	}

	void OnEnable()
	{
		m_LastRealTime = Time.realtimeSinceStartup;
	}

	protected void Update()
	{
		float realTime = Time.realtimeSinceStartup;
		float delta;
		if (!ignoreTimeScale)
			delta = Time.deltaTime;
		else if (Time.timeScale > 0f)
			delta = Time.deltaTime / Time.timeScale;
		else
			delta = realTime - m_LastRealTime;
		m_LastRealTime = realTime;
		float time = ignoreTimeScale ? realTime : Time.time;

		if (!m_TweenStarted)
		{
			delta = 0f;
			m_TweenStarted = true;
			m_StartTime = time + delay;
		}
		if (time < m_StartTime)
			return;

		m_Factor += duration == 0f ? 1f : amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (m_Factor > 1f)
				m_Factor -= Mathf.Floor(m_Factor);
		}
		else if (style == Style.PingPong)
		{
			if (m_Factor > 1f)
			{
				m_Factor = 1f - (m_Factor - Mathf.Floor(m_Factor));
				m_AmountPerDelta = -m_AmountPerDelta;
			}
			else if (m_Factor < 0f)
			{
				m_Factor = -m_Factor;
				m_Factor -= Mathf.Floor(m_Factor);
				m_AmountPerDelta = -m_AmountPerDelta;
			}
		}

		if (style == Style.Once && (duration == 0f || m_Factor > 1f || m_Factor < 0f))
		{
			m_Factor = Mathf.Clamp01(m_Factor);
			Sample(m_Factor, true);
			enabled = false;
			if (current != this)
			{
				UITweener before = current;
				current = this;
				try
				{
					// Callbacks may change the list; the ones that stay are kept in front of any added.
					List<EventDelegate> called = onFinished;
					onFinished = new List<EventDelegate>();
					EventDelegate.Execute(called);
					foreach (EventDelegate ed in onFinished)
						if (!called.Contains(ed))
							called.Add(ed);
					onFinished = called;
				}
				finally
				{
					current = before;
				}
			}
		}
		else
			Sample(m_Factor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	void OnDisable()
	{
		m_TweenStarted = false;
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn)
			val = 1f - (float)Math.Sin(0.5 * Math.PI * (1f - val));
		else if (method == Method.EaseOut)
			val = (float)Math.Sin(0.5 * Math.PI * val);
		else if (method == Method.EaseInOut)
			val = val - (float)(Math.Sin(2.0 * Math.PI * val) / (2.0 * Math.PI));
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
	}

	public void Play()
	{
		Play(true);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		m_AmountPerDelta = Math.Abs(amountPerDelta);
		if (!forward)
			m_AmountPerDelta = -m_AmountPerDelta;
		if (!enabled)
		{
			enabled = true;
			m_TweenStarted = false;
		}
		Update();
	}

	public void ResetToBeginning()
	{
		m_TweenStarted = false;
		m_Factor = amountPerDelta < 0f ? 1f : 0f;
		Sample(m_Factor, false);
	}

	// Reverses the direction it plays in.
	public void Toggle()
	{
		if (m_Factor > 0f)
			m_AmountPerDelta = -amountPerDelta;
		else
			m_AmountPerDelta = Math.Abs(amountPerDelta);
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// Unlike NGUI's Begin, which clears onFinished on the component it reuses or adds, this one
	/// leaves the list as it was, so delegates added by an earlier use still run when the new tween
	/// ends.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = null;
		foreach (T t in go.GetComponents<T>())
		{
			if (t.tweenGroup == 0)
			{
				comp = t;
				break;
			}
		}
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.m_TweenStarted = false;
		comp.duration = duration;
		comp.m_Factor = 0f;
		comp.m_AmountPerDelta = Math.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.animationCurve = DefaultCurve();
		comp.enabled = true;
		return comp;
	}
}
