/*
 * Turns the player's trail on or off by frame speed. The trail lasts 0.5 at 15 units per second or
 * more and is cleared at 5 or less. Between those limits the previous setting stays. Once
 * InterpolatePosCount positions are recorded, the trail object eases toward a running average of
 * the player's position.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerTrailController : MonoBehaviour {
	
	public TrailRenderer trailRenderer;
	public float XSpeedToActivateTrail = 15;
	public float XSpeedToDeactivateTrail = 5;
	public int InterpolatePosCount = 3;
	
	Vector3 lastPos = Vector3.zero;
	List<Vector3>	posList = new List<Vector3>();
	Vector3 interpolatedPos = Vector3.zero;
	
	Rigidbody localRigidBody;
	Transform localTransform;
	
	void Awake()
	{
		localRigidBody = GetComponent<Rigidbody>();
		localTransform = GetComponent<Transform>();
		lastPos = localTransform.position;
		interpolatedPos = lastPos;
	}
	
	void Update()
	{
		// Averages halfway toward the current position each frame, so older positions fade by half
		// per frame.
		interpolatedPos += localTransform.position;
		interpolatedPos /= 2;
		
		posList.Add(localTransform.position);
		// Caps the history at twice InterpolatePosCount; it is only used as a warm-up count.
		if (posList.Count > InterpolatePosCount * 2)
			posList.RemoveAt(0);
		
		
		// The speed since the last frame, in units a second.
		float speed = (localTransform.position - lastPos).magnitude / Mathf.Max(Time.deltaTime, 0.0001f);
		lastPos = localTransform.position;
		
		if (speed >= XSpeedToActivateTrail)
			trailRenderer.time = 0.5f;
		else if (speed <= XSpeedToDeactivateTrail)
			trailRenderer.time = 0;
		
		if (posList.Count >= InterpolatePosCount)
		{
			trailRenderer.transform.position = Vector3.Lerp(trailRenderer.transform.position, interpolatedPos, 0.5f);
		}
	}
}
