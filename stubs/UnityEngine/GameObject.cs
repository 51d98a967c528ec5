// Stand-in for the Unity engine (UnityEngine): GameObject, a named node of the scene tree holding
// a Transform and the other components, with its own active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// The root of a loaded prefab: never active, never in the scene, only copied.
		internal bool m_IsTemplate;
		// Set while Destroy sends OnDisable and OnDestroy: the tree counts as inactive.
		internal bool m_BeingDestroyed;
		string m_Tag = "Untagged";

		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool template)
		{
			this.name = name;
			m_IsTemplate = template;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Transform.m_Awoken = true;
			m_Components.Add(m_Transform);
			if (!template)
				EngineLoop.s_Roots.Add(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return m_Tag; }
			// Accepts any string in this stub, unlike Unity, which throws when the tag is not
			// defined in the project's tag list.
			set { m_Tag = value; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (GameObject g = this; (object)g != null; )
				{
					if (!g.m_ActiveSelf || g.m_IsTemplate || g.m_Destroyed || g.m_BeingDestroyed)
						return false;
					Transform p = g.m_Transform.m_Parent;
					g = (object)p == null ? null : p.m_GameObject;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy)
				EngineLoop.ActivationChanged(this, !was);
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
				return m_Transform;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type required in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (required != null && GetComponent(required) == null)
						AddComponent(required);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (activeInHierarchy)
				EngineLoop.Activate(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (c.GetType().Name == type && !c.m_Destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy)
				return default(T);
			T own = GetComponent<T>();
			if (own != null)
				return own;
			foreach (Transform child in m_Transform.m_Children)
			{
				T found = child.m_GameObject.GetComponentInChildren<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed)
					list.Add((T)(object)c);
			foreach (Transform child in m_Transform.m_Children)
				child.m_GameObject.CollectInChildren(list, includeInactive);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// Ignores a method name that no script has in this stub, unlike Unity, whose default
		/// RequireReceiver option logs an error when nothing receives the message.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed)
					EngineLoop.CallMessage(mb, methodName, value);
			}
		}

		// Finds an active object by name, or by a path of names separated by '/'.
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject root in EngineLoop.s_Roots.ToArray())
			{
				GameObject found = FindFrom(root, parts, fromRoot);
				if ((object)found != null)
					return found;
			}
			return null;
		}

		static GameObject FindFrom(GameObject go, string[] parts, bool onlyHere)
		{
			if (!go.m_Destroyed && go.name == parts[0])
			{
				Transform t = go.m_Transform;
				for (int i = 1; i < parts.Length && (object)t != null; i++)
					t = t.Find(parts[i]);
				if ((object)t != null && t.m_GameObject.activeInHierarchy)
					return t.m_GameObject;
			}
			if (onlyHere)
				return null;
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				GameObject found = FindFrom(child.m_GameObject, parts, false);
				if ((object)found != null)
					return found;
			}
			return null;
		}
	}
}
