using UnityEngine;

/// <summary>
/// Blinks the renderers of its object: each blink hides and shows them once.
/// </summary>
public class Blinker : MonoBehaviour
{
	// Seconds a blink's half lasts.
	public float BlinkTime = 0.1f;

	int blinksLeft;
	float timer;

	public void LaunchBlink(int count)
	{
		blinksLeft = count * 2;
		timer = BlinkTime;
	}

	/// <summary>
	/// Stops blinking and leaves the renderers shown or hidden.
	/// </summary>
	public void StopBlink(bool active)
	{
		blinksLeft = 0;
		SetVisible(active);
	}

	void Update()
	{
		if (blinksLeft <= 0)
		{
			return;
		}
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			timer = BlinkTime;
			blinksLeft--;
			SetVisible(blinksLeft % 2 == 0);
		}
	}

	void SetVisible(bool visible)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = visible;
		}
	}
}
