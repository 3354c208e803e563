/*
 * At start, gives a block the stage theme's texture for its type and hides Fill blocks when the
 * theme disables them. If there is no theme instance, the block keeps its own material.
 */
using UnityEngine;

public class SingleBlock : MonoBehaviour 
{
	public enum BlockType
	{
		Normal1,
		Normal2,
		Fill
	}

	public BlockType type = BlockType.Normal1;
	public MeshRenderer mesh;

	// Use this for initialization
	void Start () 
	{
		if(StageTheme.Instance == null)
			return;

		Texture texture = null;

		switch(type)
		{
		case BlockType.Normal1:
			texture = StageTheme.Instance.GetTexture(StageTheme.TextureType.SingleBlock1);
			break;
		case BlockType.Normal2:
			texture = StageTheme.Instance.GetTexture(StageTheme.TextureType.SingleBlock2);
			break;
		case BlockType.Fill:
			texture = StageTheme.Instance.GetTexture(StageTheme.TextureType.FillBlock);
			break;
		}

		// Only the first material receives the texture.
		mesh.materials[0].mainTexture = texture;

		if(type == BlockType.Fill && !StageTheme.FillBlockEnabled)
			gameObject.SetActive(false);
	}
}
