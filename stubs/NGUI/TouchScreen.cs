// The touch-screen stand-in (host-facing, not an NGUI API): lets the host tap UI objects, hold a finger on them and
// type into input fields the way NGUI delivers a finger's touches (through UICamera), and print the UI as a tree. Objects are named by
// hierarchy path "Root/Child/Grandchild" from a root object, by the end of such a path, or by a name that only one
// active object has; a name that active siblings share takes [n] (from 1), as the tree prints it. Each call that
// cannot act prints why on the console and returns false.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TouchScreen
{
	static GameObject pressed;

	/// <summary>
	/// The active object at the path (see the class comment), or null.
	/// </summary>
	public static GameObject Find(string path)
	{
		string why;
		return Resolve(path, out why);
	}

	/// <summary>
	/// Taps the object: OnPress(true), OnSelect, OnPress(false), OnClick, as UICamera delivers a touch, and presses
	/// the screen there for the next frame (as Input's mouse button). It must be
	/// active and on the screen, have an enabled collider (NGUI finds what a touch hits by raycast), and UI input must be on (an
	/// enabled UICamera). A path that names no object but the caption of a button that OnGUI laid out clicks that button.
	/// </summary>
	public static bool Tap(string path)
	{
		GameObject go;
		if (Find(path) == null && GUIHost.HasButton(path))
		{
			return GUIHost.Click(path) || Refuse("tap", path, "is off the screen: a touch cannot hit it");
		}
		if (!Reachable("tap", path, out go)) return false;
		UICamera.Tap(go);
		PressScreenAt(go);
		return true;
	}

	/// <summary>
	/// Touches the screen where no button is: the game sees only the press (Input's mouse button), at the centre.
	/// </summary>
	public static void Touch()
	{
		Touch(Screen.width / 2f, Screen.height / 2f);
	}

	/// <summary>
	/// Touches the screen at x, y (pixels from the bottom left) where no button is.
	/// </summary>
	public static void Touch(float x, float y)
	{
		EngineHost.PressScreen(new Vector3(x, y, 0f));
	}

	// A touch is also a press of the screen, at the object's place (UI units are pixels here).
	static void PressScreenAt(GameObject go)
	{
		UIRoot root = go.GetComponentInParent<UIRoot>();
		Vector3 p = root != null ? go.transform.position - root.transform.position : Vector3.zero;
		EngineHost.PressScreen(new Vector3(Screen.width / 2f + p.x, Screen.height / 2f + p.y, 0f));
	}

	/// <summary>
	/// Puts a finger down on the object (OnPress(true), OnSelect) and keeps it there until Release, as a long press
	/// does; the same checks as a tap.
	/// </summary>
	public static bool Press(string path)
	{
		GameObject go;
		if (!Reachable("press", path, out go)) return false;
		UICamera.Press(go);
		pressed = go;
		return true;
	}

	/// <summary>
	/// Lifts the finger that Press put down: OnPress(false), OnClick.
	/// </summary>
	public static void Release()
	{
		if (pressed != null) UICamera.Release(pressed);
		pressed = null;
	}

	/// <summary>
	/// Taps the object's UIInput to select it, enters the text as the phone keyboard does (the whole text becomes
	/// the value, cut to characterLimit; onChange runs when it changed), then takes the selection away.
	/// </summary>
	public static bool Type(string path, string text)
	{
		GameObject go;
		if (!Reachable("type", path, out go)) return false;
		UIInput input = go.GetComponent<UIInput>();
		if (input == null) return Refuse("type", path, "has no UIInput");
		UICamera.Tap(go);
		input.Type(text);
		if (UICamera.selectedObject == go) UICamera.selectedObject = null;
		return true;
	}

	/// <summary>
	/// Submits the object's UIInput (runs its onSubmit), as the keyboard's return key does.
	/// </summary>
	public static bool Submit(string path)
	{
		string why;
		GameObject go = Resolve(path, out why);
		if (go == null) return Refuse("submit", path, why);
		UIInput input = go.GetComponent<UIInput>();
		if (input == null) return Refuse("submit", path, "has no UIInput");
		input.Submit();
		return true;
	}

	/// <summary>
	/// The active objects as an indented tree (two spaces a level), one per line: the name, [tap] when a tap can
	/// reach it (enabled collider), the UILabel's text in quotes, and the UIInput's value as input "value". A UI
	/// object off the screen is marked so, without its children. Then what OnGUI laid out (GUIHost.Tree).
	/// </summary>
	public static string Tree()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in EngineHost.AllObjects(false))
		{
			if (go.transform.parent == null) AppendTree(sb, go.transform, 0);
		}
		return sb.Append(GUIHost.Tree()).ToString();
	}

	static void AppendTree(StringBuilder sb, Transform t, int depth)
	{
		GameObject go = t.gameObject;
		if (!go.activeInHierarchy) return;

		sb.Append(' ', depth * 2).Append(NameOf(t));
		if (OffScreen(go))
		{
			sb.Append(" (off the screen)\n");
			return;
		}
		if (HasEnabledCollider(go)) sb.Append(" [tap]");
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) sb.Append(' ').Append(Quote(label.text));
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) sb.Append(" input ").Append(Quote(input.value));
		sb.Append('\n');

		for (int i = 0; i < t.childCount; ++i) AppendTree(sb, t.GetChild(i), depth + 1);
	}

	static string Quote(string s)
	{
		if (s == null) return "\"\"";
		return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
	}

	static bool HasEnabledCollider(GameObject go)
	{
		Collider col = go.GetComponent<Collider>();
		return col != null && col.enabled;
	}

	/// <summary>
	/// A UI object whose centre lies outside the screen, as a slid-away panel's does: no touch reaches it. The UI's
	/// units are the root's manualHeight high (nothing is scaled here).
	/// </summary>
	static bool OffScreen(GameObject go)
	{
		UIRoot root = go.GetComponentInParent<UIRoot>();
		if (root == null) return false;
		Vector3 p = go.transform.position - root.transform.position;
		float height = root.manualHeight;
		float width = height * Screen.width / Screen.height;
		return Mathf.Abs(p.x) > width / 2f || Mathf.Abs(p.y) > height / 2f;
	}

	static bool Reachable(string action, string path, out GameObject go)
	{
		string why;
		go = Resolve(path, out why);
		if (go == null) return Refuse(action, path, why);
		if (OffScreen(go))
		{
			go = null;
			return Refuse(action, path, "is off the screen: a touch cannot hit it");
		}
		if (!HasEnabledCollider(go))
		{
			string reason = (go.GetComponent<Collider>() == null) ? "has no collider" : "has its collider disabled";
			go = null;
			return Refuse(action, path, reason + ": a touch cannot hit it");
		}
		if (UICamera.eventHandler == null)
		{
			go = null;
			return Refuse(action, path, "no enabled UICamera: UI input is off");
		}
		return true;
	}

	static bool Refuse(string action, string path, string why)
	{
		Console.WriteLine("[TouchScreen] " + action + " " + path + ": " + why);
		return false;
	}

	static string PathOf(Transform t)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
		return path;
	}

	/// <summary>
	/// The name, with [n] (from 1) when active siblings share it, as in "QuestItem(Clone)[2]".
	/// </summary>
	static string NameOf(Transform t)
	{
		if (t.parent == null || !t.gameObject.activeSelf) return t.name;
		int index = 0;
		int count = 0;
		for (int i = 0; i < t.parent.childCount; ++i)
		{
			Transform sibling = t.parent.GetChild(i);
			if (sibling.name != t.name || !sibling.gameObject.activeSelf) continue;
			count++;
			if (sibling == t) index = count;
		}
		return count > 1 ? t.name + "[" + index + "]" : t.name;
	}

	// The path with the [n] of shared names.
	static string IndexedPathOf(Transform t)
	{
		string path = NameOf(t);
		for (Transform p = t.parent; p != null; p = p.parent) path = NameOf(p) + "/" + path;
		return path;
	}

	/// <summary>
	/// A full path from a root gives its first active match; the end of a path or a bare name must match exactly
	/// one active object.
	/// </summary>
	static GameObject Resolve(string path, out string why)
	{
		why = null;
		if (string.IsNullOrEmpty(path))
		{
			why = "no path given";
			return null;
		}
		string wanted = path.Trim('/');

		List<GameObject> exact = new List<GameObject>();
		List<GameObject> partial = new List<GameObject>();
		foreach (GameObject go in EngineHost.AllObjects(true))
		{
			string full = PathOf(go.transform);
			string indexed = IndexedPathOf(go.transform);
			if (full == wanted || indexed == wanted) exact.Add(go);
			else if (full.EndsWith("/" + wanted, StringComparison.Ordinal) || indexed.EndsWith("/" + wanted, StringComparison.Ordinal)) partial.Add(go);
		}

		foreach (GameObject go in exact)
		{
			if (go.activeInHierarchy) return go;
		}
		List<GameObject> active = partial.FindAll(go => go.activeInHierarchy);
		if (active.Count == 1) return active[0];
		if (active.Count > 1)
		{
			StringBuilder sb = new StringBuilder("more than one active object matches:");
			foreach (GameObject go in active) sb.Append(' ').Append(PathOf(go.transform));
			why = sb.ToString();
			return null;
		}
		if (exact.Count > 0 || partial.Count > 0)
		{
			GameObject go = (exact.Count > 0) ? exact[0] : partial[0];
			why = PathOf(go.transform) + " is inactive";
			return null;
		}
		why = "no object found";
		return null;
	}
}
