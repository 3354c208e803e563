// Stand-in for NGUI's UICamera: the UI event system. There is no pointer here: TouchScreen hands it the object a
// tap lands on, and it sends that object NGUI's events as NGUI does (OnPress(true), OnSelect when the selection
// changes, OnPress(false), OnClick) through SendMessage, so every component on the object that has the method gets
// it (UIButtonMessage, UIButton, UIEventListener, the game's own scripts). UICameras are listed from Awake to
// OnDestroy; events are delivered only while one of them is enabled on an active object (ScreenTransition disables
// it during a fade).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static List<UICamera> list = new List<UICamera>();

	/// <summary>
	/// The object under the touch while it is pressed (null otherwise).
	/// </summary>
	public static GameObject hoveredObject;

	/// <summary>
	/// There are no raycasts here, so this stays empty.
	/// </summary>
	public static RaycastHit lastHit;

	static GameObject mSelected;

	/// <summary>
	/// The first UICamera that is enabled on an active object, or null when UI input is off.
	/// </summary>
	public static UICamera eventHandler
	{
		get
		{
			foreach (UICamera cam in list)
			{
				if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy) return cam;
			}
			return null;
		}
	}

	/// <summary>
	/// The Camera of the event handler.
	/// </summary>
	public static Camera mainCamera
	{
		get
		{
			UICamera cam = eventHandler;
			return (cam != null) ? cam.GetComponent<Camera>() : null;
		}
	}

	/// <summary>
	/// The object that has the selection (an input field after a tap on it). Changing it sends OnSelect(false) to
	/// the old object and OnSelect(true) to the new one.
	/// </summary>
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) Notify(old, "OnSelect", false);
			if (value != null) Notify(value, "OnSelect", true);
		}
	}

	void Awake()
	{
		list.Add(this);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	/// <summary>
	/// Sends the event to the object if it is active.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A touch that goes down and up on the object without moving: press, selection, release, click.
	/// </summary>
	internal static void Tap(GameObject go)
	{
		Press(go);
		Release(go);
	}

	/// <summary>
	/// A touch going down on the object: press, selection.
	/// </summary>
	internal static void Press(GameObject go)
	{
		hoveredObject = go;
		Notify(go, "OnPress", true);
		selectedObject = go;
	}

	/// <summary>
	/// The touch going up where it went down: release, click.
	/// </summary>
	internal static void Release(GameObject go)
	{
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		hoveredObject = null;
	}
}
