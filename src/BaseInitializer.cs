using UnityEngine;

/// <summary>
/// Base of the scene initializers: docks the scene's panels at the screen's centre, at its sides
/// or just outside them, slides them there, and takes the back key.
/// </summary>
public class BaseInitializer : MonoBehaviour
{
	public enum DockType
	{
		Center,
		Left,
		Right,
		OutsideLeft,
		OutsideRight,
	}

	// How long a FadeMove slides.
	const float SlideDuration = 0.3f;

	// The scene's main panel.
	public GameObject centerpanel;

	protected virtual void Awake()
	{
	}

	protected virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackButtonClick();
		}
	}

	/// <summary>
	/// The back key: back to the main menu.
	/// </summary>
	protected virtual void OnBackButtonClick()
	{
		KjSoundMaster.CloseMenu();
		ScreenTransition.LoadLevel("MainMenu", 0.5f);
	}

	/// <summary>
	/// Puts the object at the dock at once.
	/// </summary>
	public void Move(GameObject go, DockType dock)
	{
		Move(go, dock, 0f);
	}

	public void Move(GameObject go, DockType dock, float delay)
	{
		Place(go, DockPosition(go, ScreenWidth(go), dock));
	}

	/// <summary>
	/// Slides the object from where it is to the dock, after the delay.
	/// </summary>
	public void FadeMove(GameObject go, DockType dock)
	{
		FadeMove(go, dock, 0f);
	}

	public void FadeMove(GameObject go, DockType dock, float delay)
	{
		Slide(go, DockPosition(go, ScreenWidth(go), dock), delay);
	}

	public static void Move(UIPanel panel, GameObject go, DockType dock)
	{
		Place(go, DockPosition(go, PanelWidth(panel, go), dock));
	}

	public static void FadeMove(UIPanel panel, GameObject go, DockType dock)
	{
		Slide(go, DockPosition(go, PanelWidth(panel, go), dock), 0f);
	}

	static void Place(GameObject go, Vector3 position)
	{
		TweenPosition tween = go.GetComponent<TweenPosition>();
		if (tween != null)
		{
			tween.enabled = false;
		}
		go.SetActive(true);
		go.transform.localPosition = position;
	}

	/// <summary>
	/// The slide is the object's own TweenPosition, so that playing it in reverse moves the object
	/// back.
	/// </summary>
	static void Slide(GameObject go, Vector3 position, float delay)
	{
		go.SetActive(true);
		TweenPosition tween = go.GetComponent<TweenPosition>();
		if (tween == null)
		{
			tween = go.AddComponent<TweenPosition>();
		}
		tween.from = go.transform.localPosition;
		tween.to = position;
		tween.duration = SlideDuration;
		tween.delay = delay;
		tween.PlayForward();
		tween.ResetToBeginning();
	}

	/// <summary>
	/// The centre keeps the object's height; the sides put its edge at the screen's edge, and
	/// outside puts it a whole screen width away.
	/// </summary>
	static Vector3 DockPosition(GameObject go, float width, DockType dock)
	{
		Vector3 position = go.transform.localPosition;
		float half = width / 2f;
		float objectHalf = Mathf.Min(ObjectWidth(go), width) / 2f;
		switch (dock)
		{
		case DockType.Left:
			position.x = -half + objectHalf;
			break;
		case DockType.Right:
			position.x = half - objectHalf;
			break;
		case DockType.OutsideLeft:
			position.x = -width;
			break;
		case DockType.OutsideRight:
			position.x = width;
			break;
		default:
			position.x = 0f;
			break;
		}
		return position;
	}

	static float ObjectWidth(GameObject go)
	{
		UIWidget widget = go.GetComponent<UIWidget>();
		return widget != null ? widget.width : 0f;
	}

	/// <summary>
	/// The width of the screen in the UI's units: the root's height at the screen's aspect.
	/// </summary>
	static float ScreenWidth(GameObject go)
	{
		UIRoot root = go.GetComponentInParent<UIRoot>();
		if (root == null)
		{
			root = FindObjectOfType<UIRoot>();
		}
		float height = root != null ? root.manualHeight : Screen.height;
		return height * Screen.width / Screen.height;
	}

	static float PanelWidth(UIPanel panel, GameObject go)
	{
		if (panel != null && panel.baseClipRegion.z > 0f)
		{
			return panel.baseClipRegion.z;
		}
		return ScreenWidth(panel != null ? panel.gameObject : go);
	}
}
