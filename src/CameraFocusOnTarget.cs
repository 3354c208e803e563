using UnityEngine;

/// <summary>
/// Turns the camera to a target (the beaten boss): it moves over FocusTime to stand in front of
/// it.
/// </summary>
public class CameraFocusOnTarget : MonoBehaviour
{
	public float FocusTime = 1f;

	Transform target;
	Vector3 start;
	float elapsed;

	public void LaunchFocus(Transform focusTarget)
	{
		target = focusTarget;
		start = transform.position;
		elapsed = 0f;
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		elapsed += Time.unscaledDeltaTime;
		Vector3 end = new Vector3(target.position.x, target.position.y, transform.position.z);
		transform.position = Vector3.Lerp(start, end, Mathf.Clamp01(elapsed / FocusTime));
	}
}
