// Stand-in for NGUI's UITexture: a widget that keeps the texture it shows.
using UnityEngine;

public class UITexture : UIWidget
{
	protected Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	/// <summary>
	/// Takes the texture's size.
	/// </summary>
	public override void MakePixelPerfect()
	{
		if (mTexture == null) return;
		mWidth = mTexture.width;
		mHeight = mTexture.height;
	}
}
