/*
 * Keeps this object ZPos units in front of a camera and scales it every frame to cover the
 * camera's view at that distance.
 */
using UnityEngine;

public class ScaleFillScreen : MonoBehaviour {

	public Camera Camera;
	public float ZPos;
	public bool ExecuteOnUpdate = true;
	
	void Awake()
	{
		if (Camera == null)
		{
			Camera = Camera.main;
		}
	}

	void ScaleToFitScreen()
	{
		ZPos = Mathf.Max(ZPos, Camera.nearClipPlane + 0.01f);
		transform.position = Camera.transform.position + Camera.transform.forward * ZPos; 
        // Height is 2·tan(fov/2)·distance. A 60° view at 10 units gives about 11.55.
        float height = Mathf.Tan(Camera.fieldOfView * Mathf.Deg2Rad * 0.5f) * ZPos * 2;

		transform.localScale = new Vector3(height * Camera.aspect, height, height);
	}

	void Update () 
	{
		if (ExecuteOnUpdate)
		{
			ScaleToFitScreen();
		}
	}
}
