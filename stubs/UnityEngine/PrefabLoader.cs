// Stand-in for Unity's prefab assets (not a Unity API): builds a GameObject tree from a small JSON
// description (written by hand in place of the project's prefabs and scenes):
//   { "name": "X", "active": true, "tag": "Untagged", "layer": 5,
//     "position": [0,0,0], "rotation": [0,0,0], "scale": [1,1,1],          (local; rotation in euler degrees)
//     "components": [ { "type": "UILabel", "enabled": true, "fields": { ... } } ],
//     "children": [ { "name": "Child", ... same shape ... } ] }
// A child { "prefab": "Prefabs/X", "name": ..., "position": ..., "active": ... } is an instance of that prefab in
// src/Resources (its references are by path from its own root), with the name, position and active state given.
// A component type is found by name in the loaded assemblies (global namespace first, then UnityEngine,
// then any namespace; a dotted name is a full name). Fields (public or private, inherited too; else a
// settable property) take: numbers, strings, bools; an enum by name; [x,y(,z(,w))] for Vector2/3/4 and
// Quaternion (three numbers are euler degrees), [r,g,b(,a)] for Color/Color32, [x,y,w,h] for Rect; a JSON
// array for an array or List<T>; {"ref": "A/B"} for an object of this description by path from its root
// ("" is the root), with "component": "Type" for its component of that type (else the GameObject, or the
// field's component type on it, such as its Transform); {"resource": "path", "type": "Texture2D"} for
// Resources.Load; any other JSON object builds a new instance of the field's type (or of "$type") and sets
// its fields the same way (NGUI's EventDelegate lists). An unknown type or field is logged and skipped.
// A described component's public arrays and lists that the description leaves out are empty, not null,
// as Unity's serialization leaves them.
// Build makes an inactive template (a prefab: no script runs on it); Instantiate makes live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using LitJson;

namespace UnityEngine
{
	public static class PrefabLoader
	{
		internal static bool s_BuildingTemplate;
		static Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		class PendingFields
		{
			public object Target;
			public JsonData Fields;
			// The root that the fields' references start from.
			public GameObject Root;
		}

		// A prefab template: kept out of the scene; Object.Instantiate makes live copies of it.
		public static GameObject Build(string json)
		{
			return Make(json, "(json)", true);
		}

		internal static GameObject Build(string json, string file)
		{
			return Make(json, file, true);
		}

		// Live objects in the scene: their scripts' Awake/OnEnable run now (when active), Start before
		// their first Update.
		public static GameObject Instantiate(string json)
		{
			return Make(json, "(json)", false);
		}

		static GameObject Make(string json, string file, bool template)
		{
			JsonData data = JsonMapper.ToObject(json);
			List<PendingFields> pending = new List<PendingFields>();
			bool wasBuilding = s_BuildingTemplate;
			GameObject root;
			s_BuildingTemplate = template;
			try
			{
				root = MakeObject(data, null, file, pending, null);
			}
			finally
			{
				s_BuildingTemplate = wasBuilding;
			}
			// The root stays inactive until every field is set, so no script wakes on a half-built tree.
			foreach (PendingFields fields in pending)
			{
				SetFields(fields.Target, fields.Target.GetType(), fields.Fields, fields.Root, file);
			}
			root.m_ActiveSelf = ReadBool(data, "active", true);
			if (!template && root.IsAlive)
			{
				EngineCore.Activate(root);
			}
			return root;
		}

		static bool ReadBool(JsonData data, string key, bool defaultValue)
		{
			return data.ContainsKey(key) && data[key] != null && data[key].IsBoolean ? (bool)data[key] : defaultValue;
		}

		static float Number(JsonData value)
		{
			if (value.IsDouble)
			{
				return (float)(double)value;
			}
			if (value.IsLong)
			{
				return (long)value;
			}
			return (int)value;
		}

		static Vector3 ReadVector3(JsonData data, string key, Vector3 defaultValue)
		{
			if (!data.ContainsKey(key) || data[key] == null || !data[key].IsArray)
			{
				return defaultValue;
			}
			JsonData array = data[key];
			return new Vector3(array.Count > 0 ? Number(array[0]) : 0f, array.Count > 1 ? Number(array[1]) : 0f, array.Count > 2 ? Number(array[2]) : 0f);
		}

		static GameObject MakeObject(JsonData data, Transform parent, string file, List<PendingFields> pending, GameObject root)
		{
			if (data.ContainsKey("prefab"))
			{
				return MakePrefabInstance(data, parent, pending);
			}
			GameObject go = new GameObject(data.ContainsKey("name") ? (string)data["name"] : "GameObject");
			if ((object)root == null)
			{
				root = go;
			}
			go.m_ActiveSelf = (object)parent == null ? false : ReadBool(data, "active", true);
			if (data.ContainsKey("tag"))
			{
				go.tag = (string)data["tag"];
			}
			if (data.ContainsKey("layer"))
			{
				go.layer = (int)data["layer"];
			}
			Transform t = go.m_Transform;
			if ((object)parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			t.localPosition = ReadVector3(data, "position", new Vector3(0f, 0f, 0f));
			t.localRotation = Quaternion.Euler(ReadVector3(data, "rotation", new Vector3(0f, 0f, 0f)));
			t.localScale = ReadVector3(data, "scale", new Vector3(1f, 1f, 1f));

			if (data.ContainsKey("components"))
			{
				List<Component> described = new List<Component>();
				JsonData entries = data["components"];
				for (int i = 0; i < entries.Count; i++)
				{
					JsonData entry = entries[i];
					string typeName = entry.ContainsKey("type") ? (string)entry["type"] : null;
					Type type = typeName != null ? FindType(typeName) : null;
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogError("PrefabLoader: " + file + ": unknown component type '" + typeName + "' on '" + go.name + "'");
						continue;
					}
					Component component = null;
					// A component that RequireComponent already added is the one the description means.
					foreach (Component existing in go.m_Components)
					{
						if (existing.GetType() == type && !described.Contains(existing))
						{
							component = existing;
							break;
						}
					}
					if ((object)component == null)
					{
						component = go.AddComponent(type);
					}
					described.Add(component);
					EmptyLists(component);
					if (entry.ContainsKey("enabled") && entry["enabled"] != null && entry["enabled"].IsBoolean)
					{
						Behaviour behaviour = component as Behaviour;
						if ((object)behaviour != null)
						{
							behaviour.m_Enabled = (bool)entry["enabled"];
						}
						else
						{
							SetMember(component, type, "enabled", entry["enabled"], go, file);
						}
					}
					if (entry.ContainsKey("fields") && entry["fields"] != null)
					{
						PendingFields fields = new PendingFields();
						fields.Target = component;
						fields.Fields = entry["fields"];
						fields.Root = root;
						pending.Add(fields);
					}
				}
			}
			if (data.ContainsKey("children"))
			{
				JsonData children = data["children"];
				for (int i = 0; i < children.Count; i++)
				{
					MakeObject(children[i], t, file, pending, root);
				}
			}
			return go;
		}

		static void EmptyLists(Component component)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type type = field.FieldType;
				bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
				if ((type.IsArray || list) && field.GetValue(component) == null)
				{
					field.SetValue(component, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
				}
			}
		}

		static GameObject MakePrefabInstance(JsonData data, Transform parent, List<PendingFields> pending)
		{
			string prefabFile = Resources.FindPrefab((string)data["prefab"]);
			if (prefabFile == null)
			{
				Debug.LogError("PrefabLoader: no prefab '" + (string)data["prefab"] + "'");
				return null;
			}
			GameObject go = MakeObject(JsonMapper.ToObject(System.IO.File.ReadAllText(prefabFile)), parent, prefabFile, pending, null);
			if (data.ContainsKey("name"))
			{
				go.name = (string)data["name"];
			}
			if (data.ContainsKey("position"))
			{
				go.m_Transform.localPosition = ReadVector3(data, "position", Vector3.zero);
			}
			if ((object)parent != null && data.ContainsKey("active"))
			{
				go.m_ActiveSelf = ReadBool(data, "active", true);
			}
			return go;
		}

		// ---------------- types ----------------

		internal static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found))
			{
				return found;
			}
			found = Search(name);
			if (found == null && LoadReferencedAssemblies())
			{
				found = Search(name);
			}
			if (found != null)
			{
				s_Types[name] = found;
			}
			return found;
		}

		// Assemblies load when first used: the game's may not be loaded yet when the host builds a scene.
		static bool LoadReferencedAssemblies()
		{
			bool loadedAny = false;
			HashSet<string> loaded = new HashSet<string>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				loaded.Add(assembly.GetName().Name);
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
				{
					if (loaded.Add(reference.Name))
					{
						try
						{
							Assembly.Load(reference);
							loadedAny = true;
						}
						catch (Exception)
						{
						}
					}
				}
			}
			return loadedAny;
		}

		static Type Search(string name)
		{
			Type found = null;
			List<Type> all = new List<Type>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (name.IndexOf('.') >= 0)
				{
					Type full = assembly.GetType(name);
					if (full != null)
					{
						found = full;
						break;
					}
					continue;
				}
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type != null && type.Name == name)
					{
						all.Add(type);
					}
				}
			}
			if (found == null)
			{
				found = all.Find(type => type.Namespace == null && !type.IsNested)
					?? all.Find(type => type.Namespace == "UnityEngine")
					?? (all.Count > 0 ? all[0] : null);
			}
			return found;
		}

		// ---------------- fields ----------------

		static void SetFields(object target, Type type, JsonData fields, GameObject root, string file)
		{
			foreach (string key in fields.Keys)
			{
				if (key != "$type")
				{
					SetMember(target, type, key, fields[key], root, file);
				}
			}
		}

		static void SetMember(object target, Type type, string key, JsonData json, GameObject root, string file)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(key, Members);
				if (field != null)
				{
					object value;
					if (Convert(json, field.FieldType, root, file, key, out value))
					{
						field.SetValue(target, value);
					}
					return;
				}
			}
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo property = t.GetProperty(key, Members);
				if (property != null && property.GetSetMethod(true) != null && property.GetIndexParameters().Length == 0)
				{
					object value;
					if (Convert(json, property.PropertyType, root, file, key, out value))
					{
						try
						{
							property.SetValue(target, value, null);
						}
						catch (TargetInvocationException e)
						{
							Debug.LogException(e.InnerException ?? e);
						}
					}
					return;
				}
			}
			Debug.LogError("PrefabLoader: " + file + ": " + type.Name + " has no field '" + key + "'");
		}

		static bool Convert(JsonData json, Type type, GameObject root, string file, string key, out object value)
		{
			value = null;
			if (json == null)
			{
				value = type.IsValueType ? Activator.CreateInstance(type) : null;
				return true;
			}
			if (json.IsObject)
			{
				if (json.ContainsKey("ref"))
				{
					return Reference(json, type, root, file, key, out value);
				}
				if (json.ContainsKey("resource"))
				{
					Type assetType = json.ContainsKey("type") ? FindType((string)json["type"]) : type;
					value = Resources.Load((string)json["resource"], assetType ?? type);
					return Fits(value, type, file, key);
				}
				Type instanceType = json.ContainsKey("$type") ? FindType((string)json["$type"]) : type;
				if (instanceType == null || instanceType.IsAbstract || instanceType.IsInterface || typeof(Object).IsAssignableFrom(instanceType))
				{
					Debug.LogError("PrefabLoader: " + file + ": cannot make a '" + (json.ContainsKey("$type") ? (string)json["$type"] : type.Name) + "' for field '" + key + "'");
					return false;
				}
				value = instanceType.IsValueType || instanceType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(instanceType, true)
					: FormatterServices.GetUninitializedObject(instanceType);
				SetFields(value, instanceType, json, root, file);
				return Fits(value, type, file, key);
			}
			if (json.IsArray)
			{
				if (type.IsArray)
				{
					Type elementType = type.GetElementType();
					Array array = Array.CreateInstance(elementType, json.Count);
					for (int i = 0; i < json.Count; i++)
					{
						object element;
						if (Convert(json[i], elementType, root, file, key, out element))
						{
							array.SetValue(element, i);
						}
					}
					value = array;
					return true;
				}
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					Type elementType = type.GetGenericArguments()[0];
					IList list = (IList)Activator.CreateInstance(type);
					for (int i = 0; i < json.Count; i++)
					{
						object element;
						if (Convert(json[i], elementType, root, file, key, out element))
						{
							list.Add(element);
						}
					}
					value = list;
					return true;
				}
				if (type.IsValueType && !type.IsPrimitive && !type.IsEnum)
				{
					return MakeStruct(json, type, file, key, out value);
				}
				Debug.LogError("PrefabLoader: " + file + ": field '" + key + "' (" + type.Name + ") cannot take an array");
				return false;
			}
			object plain;
			if (json.IsString)
			{
				plain = (string)json;
			}
			else if (json.IsBoolean)
			{
				plain = (bool)json;
			}
			else if (json.IsDouble)
			{
				plain = (double)json;
			}
			else if (json.IsLong)
			{
				plain = (long)json;
			}
			else
			{
				plain = (int)json;
			}
			if (type == typeof(object) || type.IsInstanceOfType(plain))
			{
				value = plain;
				return true;
			}
			try
			{
				if (type.IsEnum)
				{
					value = plain is string ? Enum.Parse(type, (string)plain) : Enum.ToObject(type, System.Convert.ToInt64(plain));
				}
				else if (type == typeof(string))
				{
					value = System.Convert.ToString(plain, CultureInfo.InvariantCulture);
				}
				else
				{
					value = System.Convert.ChangeType(plain, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
				}
				return true;
			}
			catch (Exception)
			{
				Debug.LogError("PrefabLoader: " + file + ": field '" + key + "' (" + type.Name + ") cannot take " + json.ToJson());
				return false;
			}
		}

		static bool Fits(object value, Type type, string file, string key)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return true;
			}
			Debug.LogError("PrefabLoader: " + file + ": a " + value.GetType().Name + " does not fit field '" + key + "' (" + type.Name + ")");
			return false;
		}

		static bool Reference(JsonData json, Type type, GameObject root, string file, string key, out object value)
		{
			value = null;
			string path = (string)json["ref"];
			Transform found = string.IsNullOrEmpty(path) ? root.m_Transform : root.m_Transform.Find(path);
			if ((object)found == null)
			{
				Debug.LogError("PrefabLoader: " + file + ": no object '" + path + "' for field '" + key + "'");
				return false;
			}
			GameObject go = found.m_GameObject;
			if (json.ContainsKey("component"))
			{
				string typeName = (string)json["component"];
				Type componentType = FindType(typeName);
				value = componentType != null ? go.GetComponent(componentType) : null;
				if (value == null)
				{
					Debug.LogError("PrefabLoader: " + file + ": no " + typeName + " on '" + path + "' for field '" + key + "'");
					return false;
				}
			}
			else if (type.IsAssignableFrom(typeof(GameObject)))
			{
				value = go;
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				value = go.GetComponent(type);
				if (value == null)
				{
					Debug.LogError("PrefabLoader: " + file + ": no " + type.Name + " on '" + path + "' for field '" + key + "'");
					return false;
				}
			}
			return Fits(value, type, file, key);
		}

		// Vector2/3/4 and Quaternion [x,y,z,w] (three numbers for a Quaternion are euler degrees),
		// Color/Color32 [r,g,b(,a)], Rect [x,y,width,height].
		static bool MakeStruct(JsonData json, Type type, string file, string key, out object value)
		{
			float[] numbers = new float[json.Count];
			for (int i = 0; i < json.Count; i++)
			{
				numbers[i] = Number(json[i]);
			}
			if (type == typeof(Quaternion) && numbers.Length == 3)
			{
				value = Quaternion.Euler(numbers[0], numbers[1], numbers[2]);
				return true;
			}
			value = Activator.CreateInstance(type);
			string[] names;
			if (type == typeof(Rect))
			{
				names = new string[] { "x", "y", "width", "height" };
			}
			else if (type.GetField("r") != null)
			{
				names = new string[] { "r", "g", "b", "a" };
				if (numbers.Length == 3)
				{
					Array.Resize(ref numbers, 4);
					numbers[3] = type.GetField("a").FieldType == typeof(byte) ? 255f : 1f;
				}
			}
			else
			{
				names = new string[] { "x", "y", "z", "w" };
			}
			for (int i = 0; i < numbers.Length && i < names.Length; i++)
			{
				FieldInfo field = type.GetField(names[i]);
				PropertyInfo property = field == null ? type.GetProperty(names[i]) : null;
				if (field == null && (property == null || !property.CanWrite))
				{
					Debug.LogError("PrefabLoader: " + file + ": field '" + key + "' (" + type.Name + ") cannot take " + json.ToJson());
					return false;
				}
				Type memberType = field != null ? field.FieldType : property.PropertyType;
				object number = System.Convert.ChangeType(numbers[i], memberType, CultureInfo.InvariantCulture);
				if (field != null)
				{
					field.SetValue(value, number);
				}
				else
				{
					property.SetValue(value, number, null);
				}
			}
			return true;
		}
	}
}
