/*
 * Applies a sorting layer and order to this object's renderer, or to every renderer under it, at
 * Start and each frame while doUpdate is set, in edit mode too.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SortingHelper : MonoBehaviour
{
	public int sortingLayerID;
	public int sortingOrder;

	private List<Renderer> renderers;
	public string sortingLayerName = string.Empty;

	public bool doChildren = false;
	public bool doUpdate = true;

	void Start()
	{
		if (doChildren)
		{
			renderers = new List<Renderer>(GetComponentsInChildren<Renderer>());
		}
		else
		{
			renderers = new List<Renderer>();
			renderers.Add(renderer);
		}

		foreach (Renderer r in renderers)
		{
			this.UpdateRenderer(r);
		}
	}

	void Update()
	{
		if (doUpdate)
		{
			foreach (Renderer r in renderers)
			{
				this.UpdateRenderer(r);
			}
		}
	}

	void UpdateRenderer(Renderer r)
	{
		if (r == null)
		{
			Debug.LogWarning("Couldn't find a renderer ");
			return;
		}

		r.sortingLayerID = sortingLayerID;

		// A non-empty name is set after the ID, so it wins; an order of 0 leaves each renderer's
		// own order.
		if (sortingLayerName != string.Empty)
		{
			r.sortingLayerName = sortingLayerName;
		}

		if (sortingOrder != 0)
		{
			r.sortingOrder = sortingOrder;
		}
	}
}
