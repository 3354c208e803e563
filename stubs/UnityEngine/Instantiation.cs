// Stand-in for Unity's Object.Instantiate (not a Unity API itself): copies a GameObject tree with its
// components. Every instance field of a component (public and private, inherited too) is copied; a reference
// to an object or component inside the copied tree points at its copy; arrays and List<T> are copied per
// element the same way; instances of [Serializable] classes (NGUI's EventDelegate, for one) are copied
// field by field; delegates and other framework collections keep what the new component's constructor gave
// it (Unity does not copy them either). The copy is a root object named "<name>(Clone)"; its scripts come
// alive (Awake, OnEnable) when the copy is active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class Instantiation
	{
		sealed class ByReference : IEqualityComparer<object>
		{
			public new bool Equals(object x, object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(object obj)
			{
				return RuntimeHelpers.GetHashCode(obj);
			}
		}

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceGo = original as GameObject;
			Component sourceComponent = original as Component;
			if ((object)sourceGo == null && (object)sourceComponent == null)
			{
				return original.CloneAsset();
			}
			if ((object)sourceGo == null)
			{
				sourceGo = sourceComponent.m_GameObject;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(new ByReference());
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(sourceGo, null, map, pairs);
			copy.name = sourceGo.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, true);
			}
			if (place)
			{
				copy.m_Transform.position = position;
				copy.m_Transform.rotation = rotation;
			}
			// The root was kept inactive while it was put together; now it takes the original's state.
			copy.m_ActiveSelf = sourceGo.m_ActiveSelf;
			if (copy.IsAlive)
			{
				EngineCore.Activate(copy);
			}
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name);
			copy.m_ActiveSelf = (object)parent == null ? false : source.m_ActiveSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.isStatic = source.isStatic;
			map[source] = copy;
			Transform t = copy.m_Transform;
			map[source.m_Transform] = t;
			t.localPosition = source.m_Transform.localPosition;
			t.localRotation = source.m_Transform.localRotation;
			t.localScale = source.m_Transform.localScale;
			if ((object)parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			foreach (Component component in source.m_Components)
			{
				if (component is Transform || component.m_Destroyed)
				{
					continue;
				}
				Component newComponent = (Component)Activator.CreateInstance(component.GetType(), true);
				newComponent.m_GameObject = copy;
				copy.m_Components.Add(newComponent);
				map[component] = newComponent;
				pairs.Add(new KeyValuePair<Component, Component>(component, newComponent));
				EngineCore.ComponentAdded(newComponent);
			}
			foreach (Transform child in source.m_Transform.m_Children)
			{
				CopyTree(child.m_GameObject, t, map, pairs);
			}
			return copy;
		}

		static bool IsEngineBase(Type type)
		{
			return type == typeof(object) || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour);
		}

		static void CopyFields(object source, object target, Type type, Dictionary<object, object> map, bool isComponent)
		{
			if (isComponent)
			{
				Behaviour behaviour = source as Behaviour;
				if (behaviour != null)
				{
					((Behaviour)target).m_Enabled = behaviour.m_Enabled;
				}
			}
			for (Type t = type; t != null && !(isComponent ? IsEngineBase(t) : t == typeof(object)); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value;
					if (CopyValue(field.GetValue(source), map, out value))
					{
						field.SetValue(target, value);
					}
				}
			}
		}

		static bool IsFrameworkType(Type type)
		{
			return type.Assembly == typeof(object).Assembly || type.Assembly.GetName().Name.StartsWith("System");
		}

		// The value the copy's field gets; false keeps what the new instance's constructor gave it.
		static bool CopyValue(object value, Dictionary<object, object> map, out object result)
		{
			result = value;
			if (value == null)
			{
				return true;
			}
			object mapped;
			if (map.TryGetValue(value, out mapped))
			{
				result = mapped;
				return true;
			}
			Type type = value.GetType();
			if (value is Object || value is string || type.IsValueType)
			{
				return true;
			}
			if (value is Delegate)
			{
				return false;
			}
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object element;
					copy.SetValue(CopyValue(source.GetValue(i), map, out element) ? element : source.GetValue(i), i);
				}
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList source = (IList)value;
				IList copy = (IList)Activator.CreateInstance(type, source.Count);
				foreach (object item in source)
				{
					object element;
					copy.Add(CopyValue(item, map, out element) ? element : item);
				}
				result = copy;
				return true;
			}
			if (IsFrameworkType(type))
			{
				return false;
			}
			if (type.IsSerializable)
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: FormatterServices.GetUninitializedObject(type);
				map[value] = copy;
				CopyFields(value, copy, type, map, false);
				result = copy;
				return true;
			}
			return true;
		}
	}
}
