// Stand-in for UnityEngine's Debug: prints messages to the console, errors and exceptions to standard
// error (both streams flush at once, so their order stays as written). A development build: isDebugBuild.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static bool isDebugBuild
		{
			get { return true; }
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message)
		{
			Console.Out.WriteLine(Text(message));
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine(Text(message));
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Console.Out.Flush();
			Console.Error.WriteLine(Text(message));
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Console.Out.Flush();
			Console.Error.WriteLine(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}
}
