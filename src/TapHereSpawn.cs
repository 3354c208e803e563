/*
 * Has no runtime behavior; it only marks its position with a white editor gizmo.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TapHereSpawn : MonoBehaviour
{
	void Start()
	{	
	}
	
	void Update()
	{
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(transform.position, 1);
	}
}
