// Stand-in for NGUI's UIRect: the base of widgets and panels. Keeps its anchors (target and offsets) as set by
// SetAnchor or a prefab; SetAnchor lays a panel's clip region out from them (UIPanel), nothing else is laid out.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(Transform target, float relative, int absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = absolute;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	/// <summary>
	/// Alpha of the widget or panel (TweenAlpha drives it).
	/// </summary>
	public abstract float alpha { get; set; }

	/// <summary>
	/// Anchors all four sides to the target with the given pixel offsets (left/bottom to its left/bottom edge,
	/// right/top to its right/top edge).
	/// </summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = (go != null) ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
		OnAnchor();
	}

	/// <summary>
	/// Lays the rect out from its anchors (a panel: see UIPanel).
	/// </summary>
	protected virtual void OnAnchor() { }
}
