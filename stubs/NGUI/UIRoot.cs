// Stand-in for NGUI's UIRoot: the top of a UI hierarchy. Enabled roots are kept in UIRoot.list; manualHeight is kept
// (nothing is scaled here).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualHeight = 720;

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
