using UnityEngine;

/// <summary>
/// Draws a rope from its origin to its tip (the hero's hand to what the rope reaches).
/// </summary>
public class RopeRendererController : MonoBehaviour
{
	public Transform Origin;
	public Transform Tip;

	void LateUpdate()
	{
		if (Origin == null || Tip == null)
		{
			return;
		}
		Vector3 from = Origin.position;
		Vector3 to = Tip.position;
		transform.position = (from + to) / 2f;
		Vector3 scale = transform.localScale;
		scale.x = Vector3.Distance(from, to);
		transform.localScale = scale;
	}
}
