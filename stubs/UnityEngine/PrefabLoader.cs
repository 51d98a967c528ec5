// Stand-in for the Unity engine (UnityEngine): builds a prefab (a view) from its JSON description,
// as Resources.Load and AssetBundle.Load give it. The prefab is a template: never active, never in
// the scene; Instantiate copies it. The format, one object:
//
//   { "name": "UI_Login", "active": true, "layer": 0, "tag": "Untagged",
//     "position": [x, y, z], "rotation": [x, y, z], "scale": [x, y, z],      (local; rotation in Euler degrees)
//     "components": [ { "type": "UILogin", "enabled": true, "fields": { ... } } ],
//     "children": [ { ...the same for each child... } ] }
//
// Every key but "name" may be left out. A component's "type" is its class name (or full name),
// looked up in all loaded assemblies; "Transform" names the object's own transform. Each entry of
// "fields" sets the field (any visibility) or the settable property of that name:
//   numbers, strings, true/false     as they are; an enum by name or by number
//   [a, b, c, ...]                   a struct's fields in their order (Vector2/3/4, Color, Color32,
//                                    Rect, Quaternion: 3 numbers are Euler angles), or an array or
//                                    List<T> of the element type
//   { "ref": "Panel/Title" }         the object at that path from the prefab's root ("" = the root);
//   { "ref": "...", "component": "UILabel" }   that component of it (without "component", the
//                                    field's own component type)
//   { "asset": "Texture/Icon" }      Resources.Load of that path, for an asset-typed field
//   { "name": ..., ... }             a new object of the field's type (a [Serializable] class, or an
//                                    asset such as AnimationClip) whose members are set the same way
//   null                             null
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static GameObject Load(string fileName, byte[] json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root = Build(doc.RootElement, null, fields);
				if (!doc.RootElement.TryGetProperty("name", out _))
					root.name = fileName;
				foreach (KeyValuePair<Component, JsonElement> entry in fields)
					foreach (JsonProperty p in entry.Value.EnumerateObject())
						SetMember(entry.Key, p.Name, p.Value, root);
				return root;
			}
		}

		// An asset that a file writes as JSON, the way a view writes an object field.
		internal static T LoadObject<T>(byte[] json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				return (T)Convert(doc.RootElement, typeof(T), null);
		}

		static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> fields)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", true);
			if ((object)parent != null)
			{
				go.m_IsTemplate = false;
				go.m_Transform.m_Parent = parent;
				parent.m_Children.Add(go.m_Transform);
			}
			if (e.TryGetProperty("active", out v))
				go.m_ActiveSelf = v.GetBoolean();
			if (e.TryGetProperty("layer", out v))
				go.layer = v.GetInt32();
			if (e.TryGetProperty("tag", out v))
				go.tag = v.GetString();
			if (e.TryGetProperty("position", out v))
				go.m_Transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("rotation", out v))
				go.m_Transform.localRotation = (Quaternion)Convert(v, typeof(Quaternion), null);
			if (e.TryGetProperty("scale", out v))
				go.m_Transform.localScale = (Vector3)Convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("components", out v))
			{
				foreach (JsonElement ce in v.EnumerateArray())
				{
					string typeName = ce.GetProperty("type").GetString();
					Type type = FindType(typeName);
					if (type == null)
						throw new InvalidOperationException("Prefab " + go.name + ": no component type " + typeName);
					Component c;
					if (type == typeof(Transform))
						c = go.m_Transform;
					else
					{
						c = (Component)Activator.CreateInstance(type, true);
						c.m_GameObject = go;
						go.m_Components.Add(c);
					}
					JsonElement f;
					if (ce.TryGetProperty("enabled", out f) && c is Behaviour)
						((Behaviour)c).m_Enabled = f.GetBoolean();
					if (ce.TryGetProperty("fields", out f))
						fields.Add(new KeyValuePair<Component, JsonElement>(c, f));
				}
			}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement child in v.EnumerateArray())
					Build(child, go.m_Transform, fields);
			return go;
		}

		// A component class by its name or full name, in any loaded assembly.
		internal static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found))
				return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = ex.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t))
					{
						s_Types[name] = t;
						return t;
					}
				}
			}
			return null;
		}

		static void SetMember(object target, string name, JsonElement value, GameObject root)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (field != null)
				{
					field.SetValue(target, Convert(value, field.FieldType, root));
					return;
				}
				PropertyInfo prop = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (prop != null && prop.CanWrite)
				{
					prop.SetValue(target, Convert(value, prop.PropertyType, root));
					return;
				}
			}
			throw new InvalidOperationException("Prefab " + root.name + ": " + target.GetType().Name + " has no member " + name);
		}

		static object Convert(JsonElement v, Type type, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null)
				return null;
			if (type.IsEnum)
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
			if (type == typeof(string))
				return v.GetString();
			if (type == typeof(bool))
				return v.GetBoolean();
			if (type.IsPrimitive || type == typeof(decimal))
				return System.Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				Array array = Array.CreateInstance(elementType, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray())
					array.SetValue(Convert(item, elementType, root), i++);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in v.EnumerateArray())
					list.Add(Convert(item, type.GetGenericArguments()[0], root));
				return list;
			}
			if (v.ValueKind == JsonValueKind.Array && type.IsValueType)
				return StructFromArray(v, type);
			JsonElement r;
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out r))
				return Reference(r.GetString(), v.TryGetProperty("component", out r) ? r.GetString() : null, type, root);
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("asset", out r))
				return Resources.Load(r.GetString(), type);
			object obj = type.GetConstructor(Members, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			foreach (JsonProperty p in v.EnumerateObject())
				SetMember(obj, p.Name, p.Value, root);
			return obj;
		}

		static object StructFromArray(JsonElement v, Type type)
		{
			if (type == typeof(Quaternion) && v.GetArrayLength() == 3)
				return Quaternion.Euler((Vector3)StructFromArray(v, typeof(Vector3)));
			object value = Activator.CreateInstance(type);
			if (type == typeof(Color))
				value = new Color(0f, 0f, 0f, 1f);
			FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
			int i = 0;
			foreach (JsonElement item in v.EnumerateArray())
			{
				FieldInfo f = fields[i++];
				f.SetValue(value, System.Convert.ChangeType(item.GetDouble(), f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
			}
			return value;
		}

		static object Reference(string path, string componentName, Type type, GameObject root)
		{
			Transform t = path.Length == 0 ? root.m_Transform : root.m_Transform.Find(path);
			if ((object)t == null)
				throw new InvalidOperationException("Prefab " + root.name + ": no object at " + path);
			if (componentName != null)
				return t.m_GameObject.GetComponent(FindType(componentName));
			if (type == typeof(GameObject) || type == typeof(Object))
				return t.m_GameObject;
			return t.m_GameObject.GetComponent(type);
		}
	}
}
