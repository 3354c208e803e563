// Stand-in for Unity's message dispatch (not a Unity API): finds a script's methods by name (any access
// level, declared in the class or a base) for SendMessage/BroadcastMessage/SendMessageUpwards, the magic
// methods, StartCoroutine(string) and Invoke; calls them with exceptions logged, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static Dictionary<Type, Dictionary<string, List<MethodInfo>>> s_Methods = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();

		static List<MethodInfo> Candidates(Type type, string name)
		{
			Dictionary<string, List<MethodInfo>> byName;
			if (!s_Methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, List<MethodInfo>>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (method.IsGenericMethodDefinition || method.GetParameters().Length > 1)
						{
							continue;
						}
						List<MethodInfo> list;
						if (!byName.TryGetValue(method.Name, out list))
						{
							list = new List<MethodInfo>();
							byName[method.Name] = list;
						}
						list.Add(method);
					}
				}
				s_Methods[type] = byName;
			}
			List<MethodInfo> found;
			return byName.TryGetValue(name, out found) ? found : null;
		}

		static Dictionary<Type, Dictionary<string, MethodInfo>> s_Magic = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// A parameterless method of that name, or null (cached: the frame loop asks every frame).
		internal static MethodInfo FindMagic(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_Magic.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				s_Magic[type] = byName;
			}
			MethodInfo method;
			if (!byName.TryGetValue(name, out method))
			{
				method = FindMethod(type, name, null, false);
				if (method != null && method.GetParameters().Length != 0)
				{
					method = null;
				}
				byName[name] = method;
			}
			return method;
		}

		// With a value: a one-parameter method that takes it, else a parameterless one. Without: a
		// parameterless method, else a one-parameter one (the caller reports that it needs a value).
		internal static MethodInfo FindMethod(Type type, string name, object value, bool hasValue)
		{
			List<MethodInfo> candidates = Candidates(type, name);
			if (candidates == null)
			{
				return null;
			}
			if (hasValue)
			{
				foreach (MethodInfo method in candidates)
				{
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == 1 && Accepts(parameters[0].ParameterType, value))
					{
						return method;
					}
				}
			}
			foreach (MethodInfo method in candidates)
			{
				if (method.GetParameters().Length == 0)
				{
					return method;
				}
			}
			return hasValue ? null : candidates[0];
		}

		static bool Accepts(Type parameterType, object value)
		{
			if (value == null)
			{
				return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
			}
			return parameterType.IsInstanceOfType(value);
		}

		internal static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// Calls methodName on every script of go; true if one had it.
		static bool Deliver(GameObject go, string methodName, object value, bool hasValue)
		{
			bool received = false;
			foreach (Component component in go.m_Components.ToArray())
			{
				MonoBehaviour script = component as MonoBehaviour;
				if ((object)script == null || script.m_Destroyed)
				{
					continue;
				}
				MethodInfo method = FindMethod(script.GetType(), methodName, value, hasValue);
				if (method == null)
				{
					continue;
				}
				received = true;
				if (method.GetParameters().Length == 1 && !hasValue)
				{
					Debug.LogError("Failed to call function " + methodName + " of class " + script.GetType().Name + "\nCalling function " + methodName + " with no parameters but the function requires 1.");
					continue;
				}
				Invoke(script, method, method.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			return received;
		}

		static void NoReceiver(GameObject go, string methodName, bool received, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Messages are not sent to inactive objects (as Unity's).
		internal static void Send(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = !go.m_Destroyed && go.activeInHierarchy && Deliver(go, methodName, value, hasValue);
			NoReceiver(go, methodName, received, options);
		}

		internal static void SendUpwards(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = go.m_Transform; (object)t != null; t = t.m_Parent)
			{
				GameObject target = t.m_GameObject;
				if (!target.m_Destroyed && target.activeInHierarchy && Deliver(target, methodName, value, hasValue))
				{
					received = true;
				}
			}
			NoReceiver(go, methodName, received, options);
		}

		internal static void Broadcast(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			List<GameObject> targets = new List<GameObject>();
			if (!go.m_Destroyed && go.activeInHierarchy)
			{
				EngineCore.CollectActive(go, targets);
			}
			bool received = false;
			foreach (GameObject target in targets)
			{
				if (!target.m_Destroyed && target.activeInHierarchy && Deliver(target, methodName, value, hasValue))
				{
					received = true;
				}
			}
			NoReceiver(go, methodName, received, options);
		}
	}
}
