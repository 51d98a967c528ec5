// Stand-in for the Unity engine (UnityEngine): the frame loop that Unity's player runs. Not part
// of Unity's API: the start and the tests call Step/Run/Reset. It sends the script messages
// (found by name, any visibility, as Unity does), runs coroutines and Invoke timers and destroys
// objects at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Due;
			public float Rate;
		}

		sealed class DestroyEntry
		{
			public Object Target;
			public float Due;
		}

		internal static readonly List<GameObject> s_Roots = new List<GameObject>();
		internal static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<DestroyEntry> s_Destroys = new List<DestroyEntry>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static bool s_InEndOfFrame;
		static float s_FixedTime;

		// Set by Application.Quit; the start stops stepping when it sees it.
		public static bool QuitRequested { get; private set; }

		// One frame of deltaTime unscaled seconds.
		public static void Step(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			// Grows by the step the caller passes in this stub, unlike Unity, where
			// realtimeSinceStartup follows the real clock.
			Time.realtimeSinceStartup += deltaTime;

			foreach (AsyncOperation op in s_Operations.ToArray())
			{
				if (op.m_StartFrame < Time.frameCount)
				{
					s_Operations.Remove(op);
					op.Complete();
				}
			}

			RunStarts();

			float frameDelta = Time.deltaTime;
			s_FixedTime += frameDelta;
			// Runs at most five fixed steps a frame in this stub, and any backlog left after them
			// is dropped below; Unity instead limits catch-up by clamping the frame time to
			// Time.maximumDeltaTime.
			for (int i = 0; i < 5 && Time.fixedDeltaTime > 0f && s_FixedTime >= Time.fixedDeltaTime; i++)
			{
				s_FixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				SendToAll("FixedUpdate", true);
				ResumeCoroutines(co => co.m_Wait is WaitForFixedUpdate && co.m_WaitFrame < Time.frameCount);
			}
			if (s_FixedTime > Time.fixedDeltaTime)
				s_FixedTime = 0f;
			Time.deltaTime = frameDelta;
			Physics.StepTriggers();

			SendToAll("Update", true);
			Animator.FireEvents();
			ResumeCoroutines(IsReadyInUpdate);
			RunInvokes();
			SendToAll("LateUpdate", true);

			s_InEndOfFrame = true;
			ResumeCoroutines(co => co.m_Wait is WaitForEndOfFrame && co.m_WaitFrame <= Time.frameCount);
			s_InEndOfFrame = false;

			foreach (DestroyEntry entry in s_Destroys.ToArray())
			{
				if (entry.Due <= Time.time)
				{
					s_Destroys.Remove(entry);
					DestroyNow(entry.Target);
				}
			}
		}

		public static void Run(int frames, float deltaTime)
		{
			for (int i = 0; i < frames; i++)
				Step(deltaTime);
		}

		// Destroys every object and clears the time (for tests).
		public static void Reset()
		{
			foreach (GameObject go in s_Roots.ToArray())
				DestroyNow(go);
			s_Roots.Clear();
			s_Operations.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			Animator.s_Playing.Clear();
			Physics.Clear();
			s_FixedTime = 0f;
			QuitRequested = false;
			Time.Reset();
			Resources.ClearCache();
		}

		// Sends OnApplicationPause and OnApplicationFocus, as when the player is sent to or back
		// from the background.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed)
					continue;
				CallMessage(mb, "OnApplicationPause", paused);
				CallMessage(mb, "OnApplicationFocus", !paused);
			}
		}

		internal static void Quit()
		{
			if (QuitRequested)
				return;
			QuitRequested = true;
			SendToAll("OnApplicationQuit", false);
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled)
						continue;
					mb.m_Started = true;
					any = true;
					IEnumerator routine = CallMessage(mb, "Start", null) as IEnumerator;
					if (routine != null)
						StartCoroutine(mb, routine);
				}
			}
		}

		static void SendToAll(string message, bool onlyStartedAndEnabled)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed)
					continue;
				if (onlyStartedAndEnabled && (!mb.m_Started || !mb.isActiveAndEnabled))
					continue;
				CallMessage(mb, message, null);
			}
		}

		// Every component of type T on the objects of the scene, active or not.
		internal static List<T> FindComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (GameObject root in s_Roots.ToArray())
				list.AddRange(root.GetComponentsInChildren<T>(true));
			return list;
		}

		// ---- messages ----

		static MethodInfo[] FindMethods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Methods.TryGetValue(type, out byName))
				s_Methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found))
				return found;
			found = new MethodInfo[2];
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					int count = m.GetParameters().Length;
					if (count < 2 && found[count] == null)
						found[count] = m;
				}
			}
			byName[name] = found;
			return found;
		}

		// Calls the method of that name with no argument, or with value when it takes one.
		internal static object CallMessage(MonoBehaviour mb, string name, object value)
		{
			MethodInfo[] methods = FindMethods(mb.GetType(), name);
			MethodInfo m = value != null && methods[1] != null ? methods[1] : methods[0];
			if (m == null)
				return null;
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// ---- activation ----

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Destroyed)
					continue;
				if (go.activeInHierarchy != active)
					return;
				if (active)
					Activate(c);
				else
					Deactivate(c);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf && !child.m_Destroyed)
					ActivationChanged(child.m_GameObject, active);
			}
		}

		// Awake once, then OnEnable when enabled: what a component gets when it becomes active.
		internal static void Activate(Component c)
		{
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if (c is Collider)
					Physics.s_Colliders.Add((Collider)c);
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					s_Behaviours.Add(mb);
					CallMessage(mb, "Awake", null);
				}
			}
			Behaviour b = c as Behaviour;
			if ((object)b != null && b.m_Enabled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
				Enable(b);
		}

		static void Deactivate(Component c)
		{
			Behaviour b = c as Behaviour;
			if ((object)b != null)
				Disable(b);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
				StopCoroutines(mb, co => true);
		}

		internal static void Enable(Behaviour b)
		{
			if (b.m_EnabledState)
				return;
			b.m_EnabledState = true;
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb != null)
				CallMessage(mb, "OnEnable", null);
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.m_EnabledState)
				return;
			b.m_EnabledState = false;
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb != null)
				CallMessage(mb, "OnDisable", null);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float t)
		{
			s_Destroys.Add(new DestroyEntry { Target = obj, Due = Time.time + t });
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				bool wasActive = go.activeInHierarchy;
				go.m_BeingDestroyed = true;
				if (wasActive)
					ActivationChanged(go, false);
				DestroyTree(go);
				Transform parent = go.m_Transform.m_Parent;
				if ((object)parent != null)
					parent.m_Children.Remove(go.m_Transform);
				else
					s_Roots.Remove(go);
				return;
			}
			Component c = obj as Component;
			if ((object)c != null)
			{
				// Keeps a Transform silently in this stub, unlike Unity, which logs an error
				// telling the caller to destroy the game object instead.
				if (c is Transform)
					return;
				if (c is Behaviour)
					Disable((Behaviour)c);
				DestroyComponent(c);
				c.m_GameObject.m_Components.Remove(c);
				return;
			}
			obj.OnEngineDestroy();
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				DestroyComponent(c);
			go.m_Destroyed = true;
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				DestroyTree(child.m_GameObject);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				StopCoroutines(mb, co => true);
				CancelInvoke(mb, null);
				if (mb.m_Awoken)
					CallMessage(mb, "OnDestroy", null);
				s_Behaviours.Remove(mb);
			}
			if (c is Collider)
				Physics.s_Colliders.Remove((Collider)c);
			c.m_Destroyed = true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if ((object)owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Owner == (object)owner && match(co))
					Finish(co);
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			co.m_Stack.Clear();
			s_Coroutines.Remove(co);
		}

		// Runs the coroutine up to its next yield that has to wait.
		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_Done)
					return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.m_Stack.Push((IEnumerator)current);
					continue;
				}
				if (current is Coroutine && ((Coroutine)current).m_Done)
					continue;
				co.m_Wait = current;
				co.m_WaitFrame = s_InEndOfFrame && current is WaitForEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
				WaitForSeconds seconds = current as WaitForSeconds;
				co.m_WaitUntil = seconds == null ? 0f : Time.time + seconds.m_Seconds;
				return;
			}
		}

		static bool IsReadyInUpdate(Coroutine co)
		{
			object wait = co.m_Wait;
			if (wait is WaitForEndOfFrame || wait is WaitForFixedUpdate || co.m_WaitFrame >= Time.frameCount)
				return false;
			if (wait is Coroutine)
				return ((Coroutine)wait).m_Done;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			if (wait is WWW)
				return ((WWW)wait).isDone;
			return !(wait is WaitForSeconds) || Time.time >= co.m_WaitUntil;
		}

		static void ResumeCoroutines(Predicate<Coroutine> ready)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_Owner.m_Destroyed)
					continue;
				if (ready(co))
					Advance(co);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + time, Rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(e => e.Owner == (object)owner && (method == null || e.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(e => e.Owner == (object)owner && e.Method == method);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in s_Invokes.ToArray())
			{
				for (int i = 0; i < 10 && s_Invokes.Contains(entry) && entry.Due <= Time.time; i++)
				{
					if (entry.Owner.m_Destroyed)
					{
						s_Invokes.Remove(entry);
						break;
					}
					if (entry.Rate < 0f)
						s_Invokes.Remove(entry);
					else
						entry.Due = entry.Rate > 0f ? entry.Due + entry.Rate : Time.time + 0.001f;
					CallMessage(entry.Owner, entry.Method, null);
				}
			}
		}
	}
}
