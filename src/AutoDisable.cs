using UnityEngine;

/// <summary>
/// Turns its object off once a timed disable runs out (on the real clock, so a paused game still
/// hides its windows); setting AutoDisableObject to false cancels a pending one.
/// </summary>
public class AutoDisable : MonoBehaviour
{
	public bool AutoDisableObject;

	float timer;

	public void SetTimedDisable(float seconds)
	{
		timer = seconds;
		AutoDisableObject = true;
	}

	void Update()
	{
		if (!AutoDisableObject)
		{
			return;
		}
		timer -= Time.unscaledDeltaTime;
		if (timer <= 0f)
		{
			AutoDisableObject = false;
			gameObject.SetActive(false);
		}
	}
}
