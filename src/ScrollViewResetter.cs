using UnityEngine;
using Common;

public class ScrollViewResetter : MonoBehaviour
{
	private bool didReset;
	/// <summary>
	/// Frames to wait before resetting. 1 means the reset happens on the second Update.
	/// </summary>
	public int resetFrames = 1; // Default of 1 allows children UIGrids to update.

	void Update()
	{
		// どうやっても処理速度的にこっちのほうが早い
		if (didReset)
		{
			return;
		}

		if (resetFrames <= 0)
		{
			this.GetComponent<UIScrollView>().ResetPosition();

			didReset = true;
			this.enabled = false;
		}
		resetFrames--;
	}
}
