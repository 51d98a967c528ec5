// Stand-in for the Unity engine (UnityEngine): what Object.Instantiate does. A GameObject (or a
// component's GameObject) is copied with its whole tree; each component gets the values of its
// serialized fields, as Unity serializes them: public or [SerializeField] fields of scripts (every
// field of the engine's and plug-ins' own classes), of plain, enum, string, engine object, struct,
// array, List<T> and [Serializable] class types. References into the copied tree point at the
// copies, also inside arrays and lists; others stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component)
				source = ((Component)original).m_GameObject;
			if ((object)source == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject root = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if ((object)from != null && !(from is Transform))
					CopyFields(from, pair.Value, map, from.GetType(), StopType(from));
			}
			root.name = source.name + "(Clone)";
			Transform t = root.m_Transform;
			t.localPosition = position ?? source.m_Transform.position;
			t.localRotation = rotation ?? source.m_Transform.rotation;
			t.localScale = source.m_Transform.localScale;
			EngineLoop.s_Roots.Add(root);
			if (root.activeInHierarchy)
				EngineLoop.ActivationChanged(root, true);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.m_IsTemplate = false;
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			Transform t = copy.m_Transform;
			t.localPosition = source.m_Transform.localPosition;
			t.localRotation = source.m_Transform.localRotation;
			t.localScale = source.m_Transform.localScale;
			if ((object)parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			map[source] = copy;
			map[source.m_Transform] = t;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = copy;
				if (c is Behaviour)
					((Behaviour)cc).m_Enabled = ((Behaviour)c).m_Enabled;
				copy.m_Components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.m_Transform.m_Children)
				if (!child.m_Destroyed)
					CopyTree(child.m_GameObject, t, map);
			return copy;
		}

		// The engine's base classes keep no serialized fields of their own.
		static Type StopType(Component c)
		{
			if (c is MonoBehaviour)
				return typeof(MonoBehaviour);
			if (c is Behaviour)
				return typeof(Behaviour);
			return typeof(Component);
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type type, Type stop)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializableType(f.FieldType))
						continue;
					if (t.Assembly != typeof(Object).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
						continue;
					f.SetValue(to, Copy(f.GetValue(from), map, 0));
				}
			}
		}

		static bool IsSerializableType(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType)
				return true;
			if (typeof(Object).IsAssignableFrom(type))
				return true;
			// Unity does not serialize an array or a list whose elements are themselves arrays or
			// lists, but this test accepts them, so such fields are copied here.
			if (type.IsArray)
				return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(type.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
				return false;
			return type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System"));
		}

		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if ((object)o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = value.GetType();
			if (type.IsValueType || type == typeof(string))
				return value;
			if (depth > 10)
				return null;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(Copy(item, map, depth + 1));
				return list;
			}
			// Unity serializes such a field by its declared type, so a derived instance comes back
			// as the base class and a null field comes back as a new empty object. Here the copy
			// keeps the value's own type, and a null field stays null.
			object obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, obj, map, type, typeof(object));
			return obj;
		}

		// Maps by identity: Object's == would treat destroyed objects as equal.
		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();

			public bool Equals(Object x, Object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(Object obj)
			{
				return RuntimeHelpers.GetHashCode(obj);
			}
		}
	}
}
