// Stand-in for NGUI's NGUIMath: the helpers src calls.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// Converts a normalized texture rectangle (0..1, origin at the bottom left, as PackTextures returns) to a pixel
	/// rectangle with its origin at the top left (as atlas sprite rectangles are), rounding the edges if asked.
	/// </summary>
	public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
	{
		float xMin = rect.x * width;
		float xMax = (rect.x + rect.width) * width;
		float yMin = (1f - (rect.y + rect.height)) * height;
		float yMax = (1f - rect.y) * height;
		if (round)
		{
			xMin = Mathf.Round(xMin);
			xMax = Mathf.Round(xMax);
			yMin = Mathf.Round(yMin);
			yMax = Mathf.Round(yMax);
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}
}
