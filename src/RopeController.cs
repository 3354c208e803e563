using UnityEngine;

/// <summary>
/// The hero's rope: a tap on a rope anchor hooks the rope on it and the hero swings under it as a
/// pendulum; letting go (or swinging up to ReleaseAngle in front of the anchor) flies on with the
/// swing's speed.
/// </summary>
public class RopeController : MonoBehaviour
{
	// Degrees from straight down, in front of the anchor, where the rope lets go by itself.
	public float ReleaseAngle = 60f;
	public float Gravity = 30f;
	public float MinSwingSpeed = 8f;

	Transform anchor;
	float length;
	// The angle from straight down (radians, forward positive) and its speed.
	float angle;
	float angularSpeed;
	Rigidbody body;

	void Awake()
	{
		body = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// True while the rope holds the hero (hooked only, with attachedOnly; a rope is never out
	/// unhooked here, so both ask the same).
	/// </summary>
	public bool HasRopeActive(bool attachedOnly)
	{
		return anchor != null;
	}

	void Update()
	{
		if (anchor == null && RunnerInputManager.RopeButtonJustPressed && RunnerInputManager.LastRopeAnchorTouched != null
			&& !PlayerDeathController.IsPlayerDead)
		{
			Hook(RunnerInputManager.LastRopeAnchorTouched.transform);
		}
		else if (anchor != null && (RunnerInputManager.RopeButtonJustReleased || PlayerDeathController.IsPlayerDead))
		{
			Release();
		}
	}

	void Hook(Transform ropeAnchor)
	{
		anchor = ropeAnchor;
		Vector3 offset = transform.position - anchor.position;
		length = Mathf.Max(offset.magnitude, 1f);
		angle = Mathf.Atan2(offset.x, -offset.y);
		// The swing starts with the hero's speed along it, and at least MinSwingSpeed forward.
		Vector3 tangent = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
		angularSpeed = Mathf.Max(Vector3.Dot(body.velocity, tangent), MinSwingSpeed) / length;
	}

	void Release()
	{
		anchor = null;
	}

	void FixedUpdate()
	{
		if (anchor == null)
		{
			return;
		}
		angularSpeed -= Gravity / length * Mathf.Sin(angle) * Time.fixedDeltaTime;
		angle += angularSpeed * Time.fixedDeltaTime;
		Vector3 tangent = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
		body.velocity = tangent * angularSpeed * length;
		transform.position = anchor.position + new Vector3(Mathf.Sin(angle), -Mathf.Cos(angle), 0f) * length;
		if (angle * Mathf.Rad2Deg >= ReleaseAngle)
		{
			Release();
		}
	}
}
