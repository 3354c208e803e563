// Stand-in for NGUI's UIGrid: lays out its active children in cells of cellWidth x cellHeight, filling rows
// (Horizontal) or columns (Vertical) of maxPerLine cells (0 = one line), ordered by name when sorted, otherwise in
// child order. It repositions on Start and whenever repositionNow is set, then calls onReposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool repositionNow = false;
	public OnReposition onReposition;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf) children.Add(child);
		}
		if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int x = 0;
		int y = 0;
		foreach (Transform child in children)
		{
			float z = child.localPosition.z;
			child.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		if (onReposition != null) onReposition();
	}
}
