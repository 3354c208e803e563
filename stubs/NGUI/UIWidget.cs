// Stand-in for NGUI's UIWidget (and UIDrawCall): keeps color, alpha, size and depth. Nothing is drawn; a widget's
// draw call only tells its render queue (see UIPanel).
using UnityEngine;

public class UIWidget : UIRect
{
	protected Color mColor = Color.white;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	/// <summary>
	/// The draw call of the widget's panel that the widget is drawn in; none outside a panel.
	/// </summary>
	public UIDrawCall drawCall
	{
		get
		{
			UIPanel panel = GetComponentInParent<UIPanel>();
			return (panel != null) ? panel.GetDrawCall(this) : null;
		}
	}

	/// <summary>
	/// Sets the size to the widget's art (see the subclasses); a plain widget has none.
	/// </summary>
	public virtual void MakePixelPerfect() { }

	/// <summary>
	/// NGUI finds the widget's panel again here; there is no panel bookkeeping to redo.
	/// </summary>
	public virtual void ParentHasChanged() { }
}

public class UIDrawCall : MonoBehaviour
{
	public int renderQueue { get; set; }
}
