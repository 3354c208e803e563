using UnityEngine;

/// <summary>
/// The UI root's size on this screen: its manualHeight high and referenceWidth wide, in UI units.
/// </summary>
public class SizeController : MonoBehaviour
{
	public static SizeController instance;

	// The height of the screen the UI was laid out for (960 x 640) when its width is 1.
	public static float _baseScreenHeight = 640f / 960f;

	public float referenceWidth;

	void Awake()
	{
		instance = this;
		referenceWidth = GetComponent<UIRoot>().manualHeight * (float)Screen.width / Screen.height;
	}
}
