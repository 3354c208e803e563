/*
 * Each LateUpdate, and also in edit mode, pins this object to Target's position plus
 * PositionOffset and, when RefreshRotation is set, to Target's rotation composed with
 * RotationOffset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ArmController : MonoBehaviour 
{
    public Transform Target;

    public Vector3 PositionOffset = Vector3.zero;
    public Vector3 RotationOffset = Vector3.zero;

    public bool RefreshPosition = true;
    public bool RefreshRotation = false;

    Transform localTransform;

	void Awake() 
    {
        localTransform = transform;
	}

    public void ForceUpdate()
    {
        LateUpdate();
    }

	void LateUpdate () 
    {
        if (Target == null)
            return;

        if (RefreshPosition)
        {
            localTransform.position = Target.position + PositionOffset;
        }

        if (RefreshRotation)
        {
            // The offset multiplies on the right, so it is applied in Target's local frame.
            localTransform.rotation = Target.rotation * Quaternion.Euler(RotationOffset);
        }
	}
}
