using UnityEngine;

/// <summary>
/// The look of the runner's levels and how far an endless run has gone: the block textures, the
/// number of levels passed, and whether the fill blocks are on (the EnableBlock item).
/// </summary>
public class StageTheme : MonoBehaviour
{
	public enum TextureType
	{
		SingleBlock1,
		SingleBlock2,
		FillBlock,
	}

	public static StageTheme Instance;
	public static bool FillBlockEnabled;

	public Texture SingleBlock1;
	public Texture SingleBlock2;
	public Texture FillBlock;

	// Levels passed in this run.
	public int totalLevelIndex;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public Texture GetTexture(TextureType type)
	{
		switch (type)
		{
		case TextureType.SingleBlock1:
			return SingleBlock1;
		case TextureType.SingleBlock2:
			return SingleBlock2;
		default:
			return FillBlock;
		}
	}

	/// <summary>
	/// On to the next level of the run.
	/// </summary>
	public static void SwitchToNext()
	{
		if (Instance != null)
		{
			Instance.totalLevelIndex++;
		}
	}

	/// <summary>
	/// The run is over: back to its first level, fill blocks off.
	/// </summary>
	public static void Reset()
	{
		FillBlockEnabled = false;
		if (Instance != null)
		{
			Instance.totalLevelIndex = 0;
		}
	}
}
