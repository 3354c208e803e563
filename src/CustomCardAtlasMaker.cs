/*
 * Copies sprites out of NGUI atlases into standalone readable-pixel textures. For a list of
 * sprites, it packs them into one new texture wrapped in a new UIAtlas. Creation ends in
 * SetNewAtlas, which first calls ClearAtlas, so each result lives in the static properties until
 * the next creation. The list overload skips that step when it finds no textures. The
 * single-sprite overloads store only a texture; only the list overload also sets
 * LastCreatedUIAtlas and AtlasContainer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds at most one generated atlas at a time; each new creation destroys the previous texture,
/// material, UIAtlas and container.
/// </summary>
public static class CustomCardAtlasMaker {

    /// <summary>
    /// Only the list overload sets this; ClearAtlas destroys it but leaves the reference, which
    /// SetNewAtlas then overwrites.
    /// </summary>
    public static GameObject AtlasContainer = null;

    public static Texture2D LastCreatedAtlas
    {
        get;
        private set;
    }

    public static UIAtlas LastCreatedUIAtlas
    {
        get;
        private set;
    }

    /// <summary>
    /// 현재 생성된 커스텀 아틀라스 정보를 제거한다.
    /// </summary>
    public static void ClearAtlas()
    {
        GameObject.Destroy(LastCreatedAtlas);

        LastCreatedAtlas = null;

        // The list overload's atlas owns the material it was given.
        if (LastCreatedUIAtlas != null)
        {
            GameObject.Destroy(LastCreatedUIAtlas.spriteMaterial);
        }

        GameObject.Destroy(LastCreatedUIAtlas);

        LastCreatedUIAtlas = null;

        if (AtlasContainer != null)
        {
            GameObject.Destroy(AtlasContainer);
        }
    }

    static void SetNewAtlas(Texture2D newAtlas, UIAtlas newUIAtlas, GameObject newAtlasContainer)
    {
        // Old objects are destroyed before the fields are replaced; after assignment they could no
        // longer be reached.
        ClearAtlas();

        LastCreatedAtlas = newAtlas;
        LastCreatedUIAtlas = newUIAtlas;
        AtlasContainer = newAtlasContainer;
    }

    static Texture2D GetTextureFromData(UIAtlas atlas, string spriteName)
    {
        // An unknown sprite name yields null; the single-sprite overloads still clear the previous
        // atlas and then store null.
        if (atlas.GetSprite(spriteName) == null)
        {
            return null;
        }

		int atlasPosX = atlas.GetSprite(spriteName).x; 
		int atlasPosY = atlas.GetSprite(spriteName).y;
		int atlasWidth = atlas.GetSprite(spriteName).width;
		int atlasHeight = atlas.GetSprite(spriteName).height;

		Rect atlasBounds = new Rect(atlasPosX, atlasPosY, atlasWidth, atlasHeight);

		Rect outer = atlasBounds;

		atlasPosX = Mathf.CeilToInt(outer.x);
		// The sprite y counts from the top, GetPixels from the bottom. Example: texture height
		// 1024, sprite y 100 and height 200 give 1024 - 100 - 200 = 724.
		atlasPosY = Mathf.CeilToInt(atlas.texture.height) - Mathf.CeilToInt(outer.y) - Mathf.CeilToInt(outer.height);
		atlasWidth = Mathf.CeilToInt(outer.width);
		atlasHeight = Mathf.CeilToInt(outer.height);

		Debug.Log("Extract texture with x : " + atlasPosX + " + y : " + atlasPosY + " width : " + atlasWidth + " height : " + atlasHeight);

		// Needs a readable Texture2D: GetPixels throws on a non-readable texture, and the cast
		// gives null for other texture types.
		Color[] pixels = (atlas.texture as Texture2D).GetPixels(atlasPosX, atlasPosY, atlasWidth, atlasHeight);

		Texture2D tex = new Texture2D(atlasWidth, atlasHeight);

		tex.SetPixels(pixels);

		tex.Apply();

		tex.name = spriteName;

		return tex;
    }

    public static void CreateCustomAtlas(UIAtlas atlas, string spriteName)
    {
        // texture
        Texture2D spriteTexture = GetTextureFromData(atlas, spriteName);
       
        // new atlas set
        SetNewAtlas(spriteTexture, null, null);
    }

	public static void CreateCustomAtlas(UISprite sprite)
	{
		// texture
		Texture2D spriteTextture = GetTextureFromData(sprite.atlas, sprite.spriteName);

		SetNewAtlas(spriteTextture, null, null);

	}

    public static void CreateCustomAtlas(List<UISprite> spriteList)
    {
        List<Texture2D> textureList = new List<Texture2D>();

        // Sprites that are not found are skipped, so textureList indices can differ from
        // spriteList but line up with packData.
        foreach (var sprite in spriteList)
        {
            Texture2D spriteTexture = GetTextureFromData(sprite.atlas, sprite.spriteName);
            if (spriteTexture != null)
            {
                textureList.Add(spriteTexture);
            }
            Debug.Log("CustomCardAtlasMaker - Add a new texture to list");
        }

        // With no textures found nothing is replaced, and the previous atlas stays.
        if (textureList.Count > 0)
        {
            GameObject atlasContainer = new GameObject("atlasContainer");
            GameObject.DontDestroyOnLoad(atlasContainer);

            UIAtlas newAtlas = atlasContainer.AddComponent<UIAtlas>();
            GameObject.DontDestroyOnLoad(newAtlas);

            List<UISpriteData> newSpriteList = new List<UISpriteData>();

            Texture2D generatedTex = new Texture2D(0, 0);
            // The padding is 1 px and the maximum size 2048. PackTextures returns UV rects in 0..1
            // and shrinks the textures when they do not fit.
            Rect[] packData = generatedTex.PackTextures(textureList.ToArray(), 1 , 2048);

            Debug.Log("CustomCardAtlasMaker - texture packed. rect length : " + packData.Length);

            for (int i = 0; i < textureList.Count; i++)
            {
                Rect rect = NGUIMath.ConvertToPixels(packData[i], generatedTex.width, generatedTex.height, true);

                // A width differing from the source usually means the texture was scaled down to
                // fit within 2048.
                if (Mathf.RoundToInt(rect.width) != textureList[i].width)
                {
                    Debug.Log("ustomCardAtlasMaker - ERROR !");
                }

                UISpriteData newSprite = new UISpriteData();
                newSprite.SetRect(0, 0, textureList[i].width, textureList[i].height);
                newSprite.name = textureList[i].name;
                newSprite.x = Mathf.RoundToInt(rect.x);
                newSprite.y = Mathf.RoundToInt(rect.y);
                newSprite.width = Mathf.RoundToInt(rect.width);
                newSprite.height = Mathf.RoundToInt(rect.height);

                newSpriteList.Add(newSprite);
            }

            // The per-sprite copies are packed into generatedTex and are no longer needed.
            foreach (Texture2D texture in textureList)
            {
                GameObject.Destroy(texture);
            }


            // Shader.Find returns null if the shader is not included in the build; ClearAtlas
            // destroys this material later.
            newAtlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
            newAtlas.spriteMaterial.mainTexture = generatedTex;
            newAtlas.spriteList = newSpriteList;

            SetNewAtlas(generatedTex, newAtlas, atlasContainer);
        }

    }

}
