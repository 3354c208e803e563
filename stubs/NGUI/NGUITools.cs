// Stand-in for NGUI's NGUITools: the helpers src calls.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Activates or deactivates the object.
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}
}
