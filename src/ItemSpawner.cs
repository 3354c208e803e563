/*
 * Spawns with the base behavior and marks its point with a yellow editor gizmo.
 */
using UnityEngine;

public class ItemSpawner : Spawner
{
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, 1);
	}
}
