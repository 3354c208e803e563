// Stand-in for UnityEngine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI): a Java
// class name is answered by a C# stand-in the host registers with AndroidJavaRegistry. Calls act by
// reflection on it: static members when the stand-in is a Type, instance members otherwise. A C# object
// returned where an AndroidJavaObject is asked for is wrapped in one. Arguments are passed through; when a
// method takes a single array, the arguments are packed into it (src passes a string[] as the params list).
// A class that nobody registered throws as a missing Java class does.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	// Host-facing (not a Unity API).
	public static class AndroidJavaRegistry
	{
		static Dictionary<string, object> s_StandIns = new Dictionary<string, object>();

		public static void Register(string javaClassName, object standIn)
		{
			s_StandIns[javaClassName] = standIn;
		}

		public static void Clear()
		{
			s_StandIns.Clear();
		}

		internal static object Find(string javaClassName)
		{
			object standIn;
			if (!s_StandIns.TryGetValue(javaClassName, out standIn))
			{
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + javaClassName);
			}
			return standIn;
		}
	}

	public sealed class AndroidJavaException : Exception
	{
		internal AndroidJavaException(string message) : base(message)
		{
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		// A Type for static access, else the instance.
		internal object m_StandIn;

		public AndroidJavaObject(string className, params object[] args)
		{
			object standIn = AndroidJavaRegistry.Find(className);
			Type type = standIn as Type;
			m_StandIn = type != null ? Activator.CreateInstance(type, args) : standIn;
		}

		internal AndroidJavaObject(object standIn)
		{
			m_StandIn = standIn;
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(m_StandIn, methodName, args);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Result<ReturnType>(Invoke(m_StandIn, methodName, args));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke(m_StandIn, methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Result<ReturnType>(Invoke(m_StandIn, methodName, args));
		}

		public FieldType Get<FieldType>(string fieldName)
		{
			return Result<FieldType>(GetMember(m_StandIn, fieldName));
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return Result<FieldType>(GetMember(m_StandIn, fieldName));
		}

		public void Set<FieldType>(string fieldName, FieldType val)
		{
			SetMember(m_StandIn, fieldName, val);
		}

		/// <summary>
		/// Empty in this stub; in Unity, Dispose releases the Java reference.
		/// </summary>
		public void Dispose()
		{
		}

		static BindingFlags Flags(object standIn)
		{
			return BindingFlags.Public | BindingFlags.NonPublic | (standIn is Type ? BindingFlags.Static : BindingFlags.Instance);
		}

		static Type TypeOf(object standIn)
		{
			return standIn as Type ?? standIn.GetType();
		}

		static object Target(object standIn)
		{
			return standIn is Type ? null : standIn;
		}

		static object Invoke(object standIn, string methodName, object[] args)
		{
			if (args == null)
			{
				args = new object[0];
			}
			foreach (MethodInfo method in TypeOf(standIn).GetMethods(Flags(standIn)))
			{
				if (method.Name != methodName)
				{
					continue;
				}
				object[] actual = Arguments(method.GetParameters(), args);
				if (actual == null)
				{
					continue;
				}
				try
				{
					return method.Invoke(Target(standIn), actual);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + methodName + "' in " + TypeOf(standIn).Name);
		}

		// The arguments as the method takes them, or null when they do not fit.
		static object[] Arguments(ParameterInfo[] parameters, object[] args)
		{
			if (parameters.Length == args.Length)
			{
				bool fits = true;
				for (int i = 0; i < args.Length; i++)
				{
					if (!Fits(parameters[i].ParameterType, args[i]))
					{
						fits = false;
						break;
					}
				}
				if (fits)
				{
					return args;
				}
			}
			if (parameters.Length == 1 && parameters[0].ParameterType.IsArray)
			{
				Type elementType = parameters[0].ParameterType.GetElementType();
				Array packed = Array.CreateInstance(elementType, args.Length);
				for (int i = 0; i < args.Length; i++)
				{
					if (!Fits(elementType, args[i]))
					{
						return null;
					}
					packed.SetValue(args[i], i);
				}
				return new object[] { packed };
			}
			return null;
		}

		static bool Fits(Type type, object value)
		{
			return value == null ? !type.IsValueType : type.IsInstanceOfType(value);
		}

		static object GetMember(object standIn, string name)
		{
			Type type = TypeOf(standIn);
			FieldInfo field = type.GetField(name, Flags(standIn));
			if (field != null)
			{
				return field.GetValue(Target(standIn));
			}
			PropertyInfo property = type.GetProperty(name, Flags(standIn));
			if (property != null)
			{
				return property.GetValue(Target(standIn), null);
			}
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no field with name='" + name + "' in " + type.Name);
		}

		static void SetMember(object standIn, string name, object value)
		{
			Type type = TypeOf(standIn);
			FieldInfo field = type.GetField(name, Flags(standIn));
			if (field != null)
			{
				field.SetValue(Target(standIn), value);
				return;
			}
			PropertyInfo property = type.GetProperty(name, Flags(standIn));
			if (property != null)
			{
				property.SetValue(Target(standIn), value, null);
				return;
			}
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no field with name='" + name + "' in " + type.Name);
		}

		static T Result<T>(object value)
		{
			if (value == null)
			{
				return default(T);
			}
			if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(value);
			}
			if (value is T)
			{
				return (T)value;
			}
			return (T)Convert.ChangeType(value, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(AndroidJavaRegistry.Find(className))
		{
		}
	}

	public class AndroidJNI
	{
		public static int AttachCurrentThread()
		{
			return 0;
		}
	}
}
