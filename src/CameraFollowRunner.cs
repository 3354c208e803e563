using UnityEngine;

/// <summary>
/// The runner camera's follower, on Camera.main: the height it keeps to (an image placed by
/// ResizeToScreen rises by how far the camera is above it).
/// </summary>
public class CameraFollowRunner : MonoBehaviour
{
	public float MinYOffset;
}
