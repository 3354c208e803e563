using UnityEngine;

/// <summary>
/// The rope of a ranged attack: its tip flies from the hand to the target, holds there, then comes
/// back; once back it goes (when asked), so that the next attack throws a new one.
/// </summary>
public class FakeRope : MonoBehaviour
{
	enum State
	{
		Idle,
		Launching,
		Attached,
		Retracting,
	}

	RopeRendererController ropeRenderer;
	Transform origin;
	Transform target;
	Vector3 targetPosition;
	float duration;
	float elapsed;
	bool destroyWhenDone;
	State state;

	public void SetRenderer(RopeRendererController rendererController)
	{
		ropeRenderer = rendererController;
	}

	public void LaunchToTarget(Transform from, Transform to, float time)
	{
		origin = from;
		target = to;
		targetPosition = to.position;
		duration = time;
		elapsed = 0f;
		state = State.Launching;
		transform.position = from.position;
		if (ropeRenderer != null)
		{
			ropeRenderer.Origin = from;
			ropeRenderer.Tip = transform;
			ropeRenderer.gameObject.SetActive(true);
		}
	}

	public bool IsRopeAttached()
	{
		return state == State.Attached;
	}

	public void RetractRope(float time, bool destroy)
	{
		duration = time;
		elapsed = 0f;
		destroyWhenDone = destroy;
		state = State.Retracting;
	}

	void Update()
	{
		if (state != State.Launching && state != State.Retracting)
		{
			return;
		}
		if (target != null)
		{
			targetPosition = target.position;
		}
		elapsed += Time.deltaTime;
		float factor = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Vector3 hand = origin != null ? origin.position : transform.position;
		if (state == State.Launching)
		{
			transform.position = Vector3.Lerp(hand, targetPosition, factor);
			if (factor >= 1f)
			{
				state = State.Attached;
			}
		}
		else
		{
			transform.position = Vector3.Lerp(targetPosition, hand, factor);
			if (factor >= 1f)
			{
				state = State.Idle;
				if (ropeRenderer != null)
				{
					ropeRenderer.gameObject.SetActive(false);
				}
				if (destroyWhenDone)
				{
					Destroy(gameObject);
				}
			}
		}
	}
}
