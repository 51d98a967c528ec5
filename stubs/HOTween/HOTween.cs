// Stands in for HOTween (Holoville.HOTween): a tween sets a property or field of its target, found
// by name, from its value at start to the given one over time, eased, on the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		private static readonly List<Tweener> m_Tweens = new List<Tweener>();
		private static HOTweenRunner m_Runner;

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener _Tween = new Tweener(p_target, p_duration, p_parms);
			m_Tweens.Add(_Tween);
			if (m_Runner == null)
			{
				GameObject _Go = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(_Go);
				m_Runner = _Go.AddComponent<HOTweenRunner>();
			}
			return _Tween;
		}

		internal static void Step(float p_deltaTime)
		{
			// Tweens started by a completion callback begin on the next frame.
			foreach (Tweener _Tween in m_Tweens.ToArray())
			{
				if (_Tween.Update(p_deltaTime))
				{
					m_Tweens.Remove(_Tween);
				}
			}
		}
	}

	internal class HOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			HOTween.Step(Time.deltaTime);
		}
	}

	public class Tweener
	{
		private readonly object m_Target;
		private readonly float m_Duration;
		private readonly TweenParms m_Parms;
		private float m_Elapsed;
		private object[] m_From;

		internal Tweener(object p_target, float p_duration, TweenParms p_parms)
		{
			m_Target = p_target;
			m_Duration = p_duration;
			m_Parms = p_parms;
		}

		/// <summary>
		/// Advances the tween; true once it has finished or its target was destroyed.
		/// </summary>
		internal bool Update(float p_deltaTime)
		{
			UnityEngine.Object _UnityTarget = m_Target as UnityEngine.Object;
			if (!ReferenceEquals(_UnityTarget, null) && _UnityTarget == null)
			{
				return true;
			}
			if (m_Parms.m_KeepEnabled != null && !m_Parms.m_KeepEnabled.activeSelf)
			{
				m_Parms.m_KeepEnabled.SetActive(true);
			}

			m_Elapsed += p_deltaTime;
			if (m_Elapsed < m_Parms.m_Delay)
			{
				return false;
			}

			// Start values are read when the delay is over, as the target stands then.
			if (m_From == null)
			{
				m_From = new object[m_Parms.m_Props.Count];
				for (int i = 0; i < m_From.Length; i++)
				{
					m_From[i] = GetValue(m_Parms.m_Props[i].Key);
				}
			}

			float _Time = m_Duration > 0f ? Mathf.Clamp01((m_Elapsed - m_Parms.m_Delay) / m_Duration) : 1f;
			float _Eased = Ease(m_Parms.m_Ease, _Time);
			for (int i = 0; i < m_From.Length; i++)
			{
				SetValue(m_Parms.m_Props[i].Key, Lerp(m_From[i], m_Parms.m_Props[i].Value, _Eased, _Time));
			}

			if (_Time < 1f)
			{
				return false;
			}
			if (m_Parms.m_OnComplete != null)
			{
				m_Parms.m_OnComplete();
			}
			return true;
		}

		private MemberInfo FindMember(string p_name)
		{
			// The most derived member wins where a class hides one of its base's.
			for (Type _Type = m_Target.GetType(); _Type != null; _Type = _Type.BaseType)
			{
				const BindingFlags _Flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				PropertyInfo _Prop = _Type.GetProperty(p_name, _Flags);
				if (_Prop != null)
				{
					return _Prop;
				}
				FieldInfo _Field = _Type.GetField(p_name, _Flags);
				if (_Field != null)
				{
					return _Field;
				}
			}
			throw new MissingMemberException(m_Target.GetType().Name, p_name);
		}

		private object GetValue(string p_name)
		{
			MemberInfo _Member = FindMember(p_name);
			return _Member is PropertyInfo ? ((PropertyInfo)_Member).GetValue(m_Target, null) : ((FieldInfo)_Member).GetValue(m_Target);
		}

		private void SetValue(string p_name, object p_value)
		{
			MemberInfo _Member = FindMember(p_name);
			if (_Member is PropertyInfo)
			{
				((PropertyInfo)_Member).SetValue(m_Target, p_value, null);
			}
			else
			{
				((FieldInfo)_Member).SetValue(m_Target, p_value);
			}
		}

		private static object Lerp(object p_from, object p_to, float p_eased, float p_time)
		{
			if (p_from is float)
			{
				float _From = (float)p_from;
				return _From + (Convert.ToSingle(p_to) - _From) * p_eased;
			}
			if (p_from is Vector3)
			{
				Vector3 _From = (Vector3)p_from, _To = (Vector3)p_to;
				return new Vector3(_From.x + (_To.x - _From.x) * p_eased, _From.y + (_To.y - _From.y) * p_eased, _From.z + (_To.z - _From.z) * p_eased);
			}
			if (p_from is Color)
			{
				Color _From = (Color)p_from, _To = (Color)p_to;
				return new Color(_From.r + (_To.r - _From.r) * p_eased, _From.g + (_To.g - _From.g) * p_eased,
					_From.b + (_To.b - _From.b) * p_eased, _From.a + (_To.a - _From.a) * p_eased);
			}
			// Other kinds of value jump to the end value when the tween ends.
			return p_time < 1f ? p_from : p_to;
		}

		private static float Ease(EaseType p_ease, float t)
		{
			switch (p_ease)
			{
			case EaseType.Linear:
				return t;
			case EaseType.EaseOutBack:
				t -= 1f;
				return t * t * (2.70158f * t + 1.70158f) + 1f;
			case EaseType.EaseOutBounce:
				if (t < 1f / 2.75f)
				{
					return 7.5625f * t * t;
				}
				if (t < 2f / 2.75f)
				{
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				}
				if (t < 2.5f / 2.75f)
				{
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default:
				return t * (2f - t);
			}
		}
	}
}
