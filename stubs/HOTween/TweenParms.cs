// Stands in for HOTween (Holoville.HOTween): the parameters of a tween, the ease types the game
// uses and the event a completion callback may get.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseOutQuad,
		EaseOutBack,
		EaseOutBounce,
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> m_Props = new List<KeyValuePair<string, object>>();
		internal EaseType m_Ease = EaseType.EaseOutQuad;
		internal float m_Delay;
		internal Action m_OnComplete;
		internal GameObject m_KeepEnabled;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			m_Props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			m_Ease = p_easeType;
			return this;
		}

		public TweenParms Delay(float p_delay)
		{
			m_Delay = p_delay;
			return this;
		}

		public TweenParms OnComplete(Action p_function)
		{
			m_OnComplete = p_function;
			return this;
		}

		/// <summary>
		/// Keeps the object active while the tween runs.
		/// </summary>
		public TweenParms KeepEnabled(GameObject p_gameObject)
		{
			m_KeepEnabled = p_gameObject;
			return this;
		}
	}

	public class TweenEvent
	{
		public object[] parms { get; private set; }
	}
}
