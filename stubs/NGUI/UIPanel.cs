// Stand-in for NGUI's UIPanel: keeps its alpha, depth and clip region (nothing is clipped or drawn here).
using UnityEngine;

public class UIPanel : UIRect
{
	protected float mAlpha = 1f;
	protected int mDepth = 0;
	protected Vector4 mClipRange = Vector4.zero;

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
}
