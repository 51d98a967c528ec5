// Stand-in for the Unity engine (UnityEngine): Component (anything attached to a GameObject) and
// Behaviour (a component that can be enabled and disabled).

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return (object)m_GameObject == null ? null : m_GameObject.transform; }
		}

		internal override string GetName()
		{
			return (object)m_GameObject == null ? base.GetName() : m_GameObject.name;
		}

		internal override void SetName(string value)
		{
			if ((object)m_GameObject == null)
				base.SetName(value);
			else
				m_GameObject.name = value;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			gameObject.SendMessage(methodName);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		// True between the OnEnable and the OnDisable that the engine sent.
		internal bool m_EnabledState;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if ((object)m_GameObject != null && m_Awoken && !m_Destroyed && m_GameObject.activeInHierarchy)
				{
					if (value)
						EngineLoop.Enable(this);
					else
						EngineLoop.Disable(this);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}
}
