using UnityEngine;

/// <summary>
/// Moves a list (the grid this is on) so that a child stands where the list's first child stood:
/// the list's top. Tells onFinished when it has moved; centeredObject is that child.
/// </summary>
public class UITopOnChild : MonoBehaviour
{
	public GameObject centeredObject;
	public System.Action onFinished;

	bool started;
	Vector3 origin;

	// Where the list stands with its first child at the top.
	Vector3 Origin
	{
		get
		{
			if (!started)
			{
				started = true;
				origin = transform.localPosition;
			}
			return origin;
		}
	}

	public void CenterOn(Transform target)
	{
		Vector3 offset = target.localPosition;
		offset.z = 0f;
		transform.localPosition = Origin - offset;
		centeredObject = target.gameObject;
		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// Centres on the child even when it is centred already.
	/// </summary>
	public void ForceRecenterOn(Transform target)
	{
		CenterOn(target);
	}

	/// <summary>
	/// Centres on the active child nearest to the top.
	/// </summary>
	public void Recenter()
	{
		Transform nearest = null;
		float distance = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			float childDistance = (transform.localPosition + child.localPosition - Origin).sqrMagnitude;
			if (child.gameObject.activeSelf && childDistance < distance)
			{
				nearest = child;
				distance = childDistance;
			}
		}
		if (nearest != null)
		{
			CenterOn(nearest);
		}
	}
}
