/*
 * Spawns with the base behavior and marks its point with a blue editor gizmo.
 */
using UnityEngine;

public class RopeAnchorSpawner : Spawner
{
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, 1);
	}
}
