// Stand-in for NGUI's UIAnchor: keeps the side it sticks to. There is no screen to measure, so the object is not
// moved.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Side side = Side.Center;
	public bool runOnlyOnce = true;
}
