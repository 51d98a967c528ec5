// Stand-in for the Unity engine (UnityEngine): legacy Animation and Mecanim's Animator. Nothing
// moves; they keep their clips, states and parameters, and a clip plays for its length. An
// Animator's controller may name, for a trigger, the state it enters; that state's clip then plays
// on the frame loop and its events call their functions on the Animator's object as their times
// pass.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Loop = 2,
		PingPong = 4,
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		[SerializeField]
		float m_Length;
		[SerializeField]
		AnimationEvent[] m_Events = new AnimationEvent[0];

		public float length
		{
			get { return m_Length; }
		}

		public AnimationEvent[] events
		{
			get { return m_Events; }
		}
	}

	public class AnimationState
	{
		internal AnimationClip m_Clip;

		public bool enabled;
		public float speed = 1f;
		public float time;

		public static implicit operator bool(AnimationState state)
		{
			return state != null;
		}
	}

	public class Animation : Behaviour
	{
		// The clips, as a view's JSON lists them: [ { "name": "Show", "m_Length": 0.5 } ].
		[SerializeField]
		AnimationClip[] m_Animations = new AnimationClip[0];
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		string m_Playing;
		float m_StartedAt;

		public WrapMode wrapMode;
		public bool playAutomatically = true;

		public AnimationClip GetClip(string name)
		{
			foreach (AnimationClip clip in m_Animations)
				if ((object)clip != null && clip.name == name)
					return clip;
			return null;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!m_States.TryGetValue(name, out state))
				{
					AnimationClip clip = GetClip(name);
					if ((object)clip == null)
						return null;
					state = new AnimationState();
					state.m_Clip = clip;
					m_States[name] = state;
				}
				return state;
			}
		}

		public bool Play()
		{
			return m_Animations.Length > 0 && (object)m_Animations[0] != null && Play(m_Animations[0].name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			state.enabled = true;
			state.time = 0f;
			m_Playing = animation;
			m_StartedAt = Time.time;
			return true;
		}

		public bool IsPlaying(string name)
		{
			if (m_Playing != name || !enabled)
				return false;
			AnimationState state = this[name];
			return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || (Time.time - m_StartedAt) * state.speed < state.m_Clip.length;
		}

		public void Stop()
		{
			m_Playing = null;
			foreach (AnimationState state in m_States.Values)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Rewind()
		{
			m_StartedAt = Time.time;
			foreach (AnimationState state in m_States.Values)
				state.time = 0f;
		}

		public void Sample()
		{
		}
	}

	// A state of a controller: its name, the trigger that enters it and its clip.
	public class AnimatorControllerState
	{
		public string name;
		public string trigger;
		public AnimationClip clip;
	}

	// A .controller file is JSON, as a view's object fields are written:
	// { "m_States": [ { "name": "Create", "trigger": "Create", "clip": { "name": "Create", "m_Length": 2,
	//   "m_Events": [ { "time": 2, "functionName": "CreatePlayer" } ] } } ] } (an empty file has none).
	public class RuntimeAnimatorController : Object
	{
		[SerializeField]
		internal AnimatorControllerState[] m_States = new AnimatorControllerState[0];
	}

	public struct AnimatorStateInfo
	{
		internal int m_NameHash;

		public bool IsName(string name)
		{
			return m_NameHash != 0 && m_NameHash == Animator.StringToHash(name);
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		// The state the animator is in; CrossFade names it. A view's JSON can give the first one.
		[SerializeField]
		string m_State;
		int m_StateHash;

		public float speed = 1f;
		public bool applyRootMotion = true;
		public RuntimeAnimatorController runtimeAnimatorController;

		// The CRC-32 of the name, as Unity hashes state and parameter names.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { m_Floats[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { m_Bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool v; return m_Bools.TryGetValue(id, out v) && v; }
		// A trigger is a bool that stays set until reset (no state machine consumes it here).
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

		public void SetTrigger(int id)
		{
			SetBool(id, true);
			if (runtimeAnimatorController == null)
				return;
			foreach (AnimatorControllerState state in runtimeAnimatorController.m_States)
			{
				if (state.trigger != null && StringToHash(state.trigger) == id)
				{
					m_State = state.name;
					m_Clip = state.clip;
					m_ClipTime = 0f;
					m_NextEvent = 0;
					if (!s_Playing.Contains(this))
						s_Playing.Add(this);
					return;
				}
			}
		}

		internal static readonly List<Animator> s_Playing = new List<Animator>();
		AnimationClip m_Clip;
		float m_ClipTime;
		int m_NextEvent;

		// One frame of the playing clips: the events whose times have passed call their functions.
		internal static void FireEvents()
		{
			foreach (Animator animator in s_Playing.ToArray())
			{
				if (animator == null || animator.m_Clip == null)
				{
					s_Playing.Remove(animator);
					continue;
				}
				if (!animator.isActiveAndEnabled)
					continue;
				animator.m_ClipTime += Time.deltaTime * animator.speed;
				AnimationEvent[] events = animator.m_Clip.events;
				while (animator.m_NextEvent < events.Length && events[animator.m_NextEvent].time <= animator.m_ClipTime)
					animator.gameObject.SendMessage(events[animator.m_NextEvent++].functionName);
				if (animator.m_NextEvent >= events.Length && animator.m_ClipTime >= animator.m_Clip.length)
				{
					animator.m_Clip = null;
					s_Playing.Remove(animator);
				}
			}
		}
		public void ResetTrigger(string name) { SetBool(name, false); }
		public void ResetTrigger(int id) { SetBool(id, false); }

		public void CrossFade(string stateName, float transitionDuration)
		{
			CrossFade(StringToHash(stateName), transitionDuration);
		}

		public void CrossFade(int stateNameHash, float transitionDuration)
		{
			m_State = null;
			m_Clip = null;
			m_StateHash = stateNameHash;
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_NameHash = m_State != null ? StringToHash(m_State) : m_StateHash;
			return info;
		}

		public void Rebind()
		{
			m_Floats.Clear();
			m_Bools.Clear();
		}
	}
}
