using UnityEngine;

[ExecuteInEditMode]
public class NGUIRootHelper : MonoBehaviour
{
	UIRoot uiRoot;

	public float ratio = 1f;

	public static bool isTall = false;

	void Awake()
	{
		uiRoot = GetComponent<UIRoot>();
		FixScreen();
	}

	void Start()
	{
		FixScreen();
	}

	void Update()
	{
		FixScreen();
	}

	/// <summary>
	/// Scales manualHeight with the aspect ratio. At 16:9 it is 720. At 4:3, 720/1.333*1.7778 gives
	/// 960, times ratio.
	/// </summary>
	void FixScreen()
	{
		// This is the orthographic size for a 720p display. I had to add in the *1.777777 to get it to work for other resolutions.
		// (unfortunately I don't know the math why this works, but it gets me the needed orthographic camera size for every resolution I tested)
		const float BaseSpriteHeight = 720f;
		float screenAspect = (float)Screen.width / (float)Screen.height;
		// The truncation to int happens before ratio is applied.
		int defaultAspectSize = (int)(BaseSpriteHeight / screenAspect * 1.7777778f);
		uiRoot.manualHeight = (int)(defaultAspectSize * ratio);
	}
}
