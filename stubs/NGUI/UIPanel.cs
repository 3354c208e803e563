// Stand-in for NGUI's UIPanel: keeps its alpha, depth and clip region (nothing is clipped or drawn here). Its widgets
// are drawn in one draw call per depth, in depth order, with render queues from 3000 up (nothing is batched by
// material: there is no art). Anchored (SetAnchor), it clips to its target's rectangle moved by the offsets.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	protected float mAlpha = 1f;
	protected int mDepth = 0;
	protected Vector4 mClipRange = Vector4.zero;
	List<UIDrawCall> mDrawCalls = new List<UIDrawCall>();

	const int StartingRenderQueue = 3000;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>
	/// Clip region: x, y = center, z, w = size.
	/// </summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	/// <summary>
	/// The draw call of one of this panel's active widgets (null for another's).
	/// </summary>
	internal UIDrawCall GetDrawCall(UIWidget widget)
	{
		List<int> depths = new List<int>();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			if (w.GetComponentInParent<UIPanel>() == this && !depths.Contains(w.depth)) depths.Add(w.depth);
		}
		depths.Sort();
		int index = depths.IndexOf(widget.depth);
		if (index < 0 || widget.GetComponentInParent<UIPanel>() != this) return null;
		while (mDrawCalls.Count <= index) mDrawCalls.Add(new UIDrawCall());
		mDrawCalls[index].renderQueue = StartingRenderQueue + index;
		return mDrawCalls[index];
	}

	/// <summary>
	/// Clips to the anchor target's rectangle, each side moved by its anchor's offset.
	/// </summary>
	protected override void OnAnchor()
	{
		if (leftAnchor.target == null) return;
		Rect rect = TargetRect(leftAnchor.target);
		float left = Mathf.Lerp(rect.xMin, rect.xMax, leftAnchor.relative) + leftAnchor.absolute;
		float right = Mathf.Lerp(rect.xMin, rect.xMax, rightAnchor.relative) + rightAnchor.absolute;
		float bottom = Mathf.Lerp(rect.yMin, rect.yMax, bottomAnchor.relative) + bottomAnchor.absolute;
		float top = Mathf.Lerp(rect.yMin, rect.yMax, topAnchor.relative) + topAnchor.absolute;
		Vector3 pos = transform.position;
		mClipRange = new Vector4((left + right) * 0.5f - pos.x, (bottom + top) * 0.5f - pos.y, right - left, top - bottom);
	}

	/// <summary>
	/// The target's rectangle in world space (nothing is scaled here, so in UI units): a clipping panel's clip region,
	/// a widget's size around it, else the screen of its UIRoot (manualHeight high).
	/// </summary>
	static Rect TargetRect(Transform target)
	{
		Vector3 center = target.position;
		Vector2 size;
		UIPanel panel = target.GetComponent<UIPanel>();
		UIWidget widget = target.GetComponent<UIWidget>();
		if (panel != null && panel.mClipRange.z > 0f && panel.mClipRange.w > 0f)
		{
			center += new Vector3(panel.mClipRange.x, panel.mClipRange.y, 0f);
			size = new Vector2(panel.mClipRange.z, panel.mClipRange.w);
		}
		else if (widget != null)
		{
			size = widget.localSize;
		}
		else
		{
			UIRoot root = target.GetComponentInParent<UIRoot>();
			float height = (root != null) ? root.manualHeight : Screen.height;
			size = new Vector2(height * Screen.width / Screen.height, height);
			center = (root != null) ? root.transform.position : Vector3.zero;
		}
		return new Rect(center.x - size.x * 0.5f, center.y - size.y * 0.5f, size.x, size.y);
	}
}
