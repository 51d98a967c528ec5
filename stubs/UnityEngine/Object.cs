// Stand-in for the Unity engine (UnityEngine): the base of every engine object, with Unity's
// null rule (a destroyed object equals null and is false), Instantiate and Destroy.

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID;

		internal int m_InstanceID = ++s_NextInstanceID;
		internal bool m_Destroyed;
		internal bool m_DontDestroyOnLoad;
		string m_Name = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return IsNull(this);
			Object o = other as Object;
			return (object)o != null && this == o;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		/// <summary>
		/// Only these two overloads exist here; Unity also has a generic Instantiate&lt;T&gt; and
		/// overloads taking a parent Transform, so callers cast the result.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			EngineLoop.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target))
				return;
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
				go = ((Component)target).gameObject;
			if ((object)go != null)
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
			else
				target.m_DontDestroyOnLoad = true;
		}

		// A copy with the same field values and an identity of its own.
		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++s_NextInstanceID;
			copy.m_Destroyed = false;
			return copy;
		}

		// Engine-side destruction of a plain object (textures, materials, clips...).
		internal virtual void OnEngineDestroy()
		{
			m_Destroyed = true;
		}
	}
}
