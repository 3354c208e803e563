using UnityEngine;

/// <summary>
/// Logging wrapper used in place of Debug.Log.
/// </summary>
public static class DebugHelper
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void DrawRay(Vector3 start, Vector3 dir, Color color)
	{
		Debug.DrawRay(start, dir, color);
	}
}
