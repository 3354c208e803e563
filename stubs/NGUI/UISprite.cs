// Stand-in for NGUI's UISprite, UIAtlas and UISpriteData: the sprite keeps its atlas, sprite name and fill amount;
// the atlas keeps its list of sprite rectangles and its material, and finds a sprite by name in that list (a name
// that is not there has no sprite: the art is blank).
using System.Collections.Generic;
using UnityEngine;

public class UISprite : UIWidget
{
	protected UIAtlas mAtlas;
	protected string mSpriteName;
	protected float mFillAmount = 1f;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Takes the size of the sprite's rectangle in the atlas, when the atlas has it.
	/// </summary>
	public override void MakePixelPerfect()
	{
		UISpriteData sprite = (mAtlas != null) ? mAtlas.GetSprite(mSpriteName) : null;
		if (sprite == null) return;
		mWidth = sprite.width;
		mHeight = sprite.height;
	}
}

public class UIAtlas : MonoBehaviour
{
	protected List<UISpriteData> mSprites = new List<UISpriteData>();
	protected Material mMaterial;

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value; }
	}

	public Material spriteMaterial
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public Texture texture
	{
		get { return (mMaterial != null) ? mMaterial.mainTexture : null; }
	}

	public UISpriteData GetSprite(string name)
	{
		if (mSprites == null || string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sprite in mSprites)
		{
			if (sprite != null && sprite.name == name) return sprite;
		}
		return null;
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;

	public void SetRect(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}
}
