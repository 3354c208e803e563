// Stand-in for NGUI's UIScrollView and UIDragScrollView: they keep their settings. There is no dragging and no
// content bounds here, so ResetPosition leaves the content where it is.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public Vector2 relativePositionOnReset = Vector2.zero;

	public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
