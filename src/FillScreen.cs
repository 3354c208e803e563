/*
 * Sizes and optionally places this object so it exactly covers a perspective camera's view at a
 * chosen distance, on Awake and optionally every frame.
 */
using UnityEngine;

public class FillScreen : MonoBehaviour
{
	private void Awake()
	{
		this.refreshScale();
	}

	private void refreshScale()
	{
		float distance = this.DistFromCamera;
		// A distance at or inside the near plane would be clipped, so it is pushed 0.01 beyond it.
		if (distance <= this.Camera.nearClipPlane)
		{
			distance = this.Camera.nearClipPlane + 0.01f;
		}
		if (this.UpdatePosition)
		{
			base.transform.position = this.Camera.transform.position + this.Camera.transform.forward * distance;
		}
		// Visible height is 2·d·tan(fov/2): with fov 60 and d 1 that is about 1.155, and width is
		// height times aspect, so a one-unit mesh spans the view.
		float height = Mathf.Tan(this.Camera.fieldOfView * Mathf.Deg2Rad * 0.5f) * distance * 2f;
		base.transform.localScale = new Vector3(height * this.Camera.aspect, height, 0f);
	}

	private void Update()
	{
		if (this.ApplyOnUpdate)
		{
			this.refreshScale();
		}
	}

	public Camera Camera;

	public float DistFromCamera = 1f;

	public bool UpdatePosition = true;

	public bool ApplyOnUpdate = true;
}
