/*
 * Draws immediate-mode GUI buttons and labels from rectangles given as fractions of the screen,
 * scaled to pixels by Screen.width and Screen.height. A pressed button sets IsUIHot, which stays
 * true until the next LateUpdate clears it. Instance lazily finds the scene's RunnerUI.
 */
using UnityEngine;

public class RunnerUI : MonoBehaviour {

	private static RunnerUI instance;

	public static bool IsUIHot = false;

	void LateUpdate () {
		// Runs once per frame, so a click stays reported only until here.
		IsUIHot = false;
	}

	public static bool Button(Rect buttonSizeRatio, string text)
	{
		if(GUI.Button(GetRectFromRatio(buttonSizeRatio), text))
		{
			IsUIHot = true;
			return true;
		}
		return false;
	}

	public static void Label(Rect labelSizeRatio, string labelText, GUIStyle style)
	{
		GUI.Label(GetRectFromRatio(labelSizeRatio), labelText, style);
	}

	public static void Label(Rect labelSizeRatio, string labelText)
	{
		Label(labelSizeRatio, labelText, GUIStyle.none);
	}

	public static float GetAbsoluteWidth(float widthRatio)
	{
		return widthRatio * Screen.width;
	}

	public static float GetAbsoluteHeight(float heightRatio)
	{
		return heightRatio * Screen.height;
	}

	public static Vector2 GetPosFromRatio(Vector2 ratioCoord)
	{
		Vector2 result = Vector2.zero;
		result.x = GetAbsoluteWidth(ratioCoord.x);
		result.y = GetAbsoluteHeight(ratioCoord.y);
		return result;
	}

	public static Rect GetRectFromRatio(Rect ratioRect)
	{
		Rect result = new Rect(ratioRect);
		// Example: ratio (0.1, 0.2, 0.5, 0.1) on an 800x600 screen gives x 80, y 120, width 400
		// and height 60.
		result.Set(GetAbsoluteWidth(ratioRect.xMin), GetAbsoluteHeight(ratioRect.yMin), 
		           GetAbsoluteWidth(ratioRect.width), GetAbsoluteHeight(ratioRect.height));
		return result;
	}

	public static RunnerUI Instance
	{
		get 
		{
			if (instance == null)
			{
				// Stays null if no RunnerUI exists, so the search repeats on each access.
				instance = (RunnerUI)FindObjectOfType(typeof(RunnerUI));
			}
			return RunnerUI.instance;
		}
	}

	void OnDestroy()
	{
		// Resets the cache so the next Instance access searches again.
		instance = null;
	}

}
