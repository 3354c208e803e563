using UnityEngine;

/// <summary>
/// The point of an enemy that a rope aims at (its lock icon).
/// </summary>
public class TargetLockController : MonoBehaviour
{
	public Transform LockIconTransform;
}
