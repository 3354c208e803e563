/*
 * Spawns copies of a point prefab along the upper half of the unit circle, parented to this
 * object. One mode steps x and solves for y, and the other rotates a vector.
 */
using System;
using UnityEngine;

public class DrawPoints : MonoBehaviour
{
	private void Start()
	{
		if (this.useBadQuation)
		{
			for (float x = -1f; x <= 1.0001f; x += 0.1f)
			{
				float ySquared = Mathf.Max(this.radius * this.radius - x * x, 0f);
				float y = Mathf.Sqrt(ySquared);
				Transform point = UnityEngine.Object.Instantiate(this.pointPrefab, new Vector3(x, y, 0f), this.pointPrefab.rotation) as Transform;
				point.parent = base.transform;
			}
		}
		else
		{
			// 180/19 degrees, so the 20 points run from (-1,0) over (0,1) to (1,0).
			float angleStep = 9.473684f;
			for (int i = 0; i < 20; i++)
			{
				Vector3 position = Quaternion.AngleAxis(angleStep * (float)i, Vector3.back) * -Vector3.right;
				Transform point = UnityEngine.Object.Instantiate(this.pointPrefab, position, this.pointPrefab.rotation) as Transform;
				point.parent = base.transform;
			}
		}
	}

	public Transform pointPrefab;

	public bool useBadQuation;

	private float radius = 1f;
}
