using UnityEngine;

/// <summary>
/// The runner's camera: while following, it keeps TargetXOffset ahead of the player and scrolls
/// on at ScrollSpeed at least during play, so a player held back falls behind it; it never goes
/// lower than MinYOffset, so a fall drops out of sight.
/// </summary>
public class CameraFollowRunner : MonoBehaviour
{
	public Transform Target;
	public bool following;
	public float TargetXOffset = 4f;
	public float YOffset = 3f;
	public float MinYOffset = 5f;
	public float ScrollSpeed = 6f;

	/// <summary>
	/// Starts or stops following; immediate puts the camera on its spot at once.
	/// </summary>
	public void SetFollowing(bool follow, bool immediate)
	{
		following = follow;
		if (follow && immediate)
		{
			ForceUpdate();
		}
	}

	/// <summary>
	/// Puts the camera on its spot beside the player.
	/// </summary>
	public void ForceUpdate()
	{
		if (FindTarget())
		{
			transform.position = new Vector3(Target.position.x + TargetXOffset, CameraY(), transform.position.z);
		}
	}

	void LateUpdate()
	{
		if (!following || !FindTarget())
		{
			return;
		}
		Vector3 position = transform.position;
		float x = Target.position.x + TargetXOffset;
		if (PhaseManager.GetInstance != null && PhaseManager.GetInstance.GetCurrentPhase() == PhaseManager.Phases.Game)
		{
			x = Mathf.Max(x, position.x + ScrollSpeed * Time.deltaTime);
		}
		position.x = x;
		position.y = CameraY();
		transform.position = position;
	}

	float CameraY()
	{
		return Mathf.Max(Target.position.y + YOffset, MinYOffset);
	}

	bool FindTarget()
	{
		if (Target == null)
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			Target = player != null ? player.transform : null;
		}
		return Target != null;
	}
}
