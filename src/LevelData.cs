/*
 * Holds static level state shared across scenes: player and friend stats, enemy HP and attack
 * multipliers, distance per level, boss flags and the ordered list of map textures. LoadRun fills
 * that list for the current quest from one of three sources: tutorial maps, free-run difficulty
 * folders, or the stage's own maps. Outside the tutorial, it then shuffles the list unless the
 * stage is sequential, and falls back to the default free-run maps when nothing loaded. Map names
 * pass through AddLevelToList, which resolves a folder and drops names that fail to load.
 * ResetValues restores defaults and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using Extensions;

public static class LevelData
{
    public static bool UseFriend = true;

    public class PlayerCharacteristics
    {
		public AttackController.AttackStyle	Style;
		public int STR = 1;
		public int AGI = 1;
		public int INT = 1;
		public int VIT = 1;
		public int DEX = 1;
		public int LUK = 1;
    }

    public static PlayerCharacteristics PlayerCharacs = new PlayerCharacteristics();
    public static PlayerCharacteristics FriendCharacs = new PlayerCharacteristics();
    public static List<Texture2D> LevelMapList = new List<Texture2D>();
    public static bool SwitchLevel = true;
    public static float DistanceForEachLevel = 500f;

    public static bool IsBossMode = false;
    public static string BossId = string.Empty;
    public static float EnemyHPStart = 1f;
    public static float EnemyAtkStart = 1f;

    public static void ResetValues()
    {
        IsBossMode = false;
        BossId = string.Empty;
        DistanceForEachLevel = 500f;
	    SwitchLevel = true;
	    UseFriend = true;
	    EnemyHPStart = 1;
        EnemyAtkStart = 1;
		
        LevelMapList.Clear();
    }

	/// <summary>
	/// Copies the six stat levels and the attack style from migy into target.
	/// </summary>
	static void LoadCharacs(PlayerCharacteristics target, BaseMigy migy)
	{
		target.STR = migy.str_lv;
		target.AGI = migy.agi_lv;
		target.INT = migy._int_lv;
		target.VIT = migy.vit_lv;
		target.DEX = migy.dex_lv;
		target.LUK = migy.luk_lv;
		target.Style = migy.AttackStyle;
	}

	public static void LoadPlayerCharacs(BaseMigy user)
    {
		// A fresh object is created, so any reference held elsewhere to the previous
		// characteristics keeps its old values.
		PlayerCharacs = new PlayerCharacteristics();
		LoadCharacs(PlayerCharacs, user);
    }
    
    public static void LoadFriendCharacs(BaseMigy user)
    {
		// A null friend turns UseFriend off and leaves FriendCharacs as it was.
		if (user == null)
		{
			UseFriend = false;
			return;
		}
		
		FriendCharacs = new PlayerCharacteristics();
		LoadCharacs(FriendCharacs, user);
    }

    private static int[] ShuffleArray(int count)
    {
        int[] shuffled = new int[count];

        for (int currentIndex = shuffled.Length - 1; currentIndex > 0; --currentIndex)
        {
            int index = UnityEngine.Random.Range(0, currentIndex);

            int swapped = shuffled[currentIndex];
            shuffled[currentIndex] = shuffled[index];
            shuffled[index] = swapped;
        }

        return shuffled;
    }

    public static void LoadRun()
    {
		// Base multipliers come from the quest. In free run they grow by a quarter of the base for
		// each level index, so a base of 1 at index 3 gives 1 + 1 × 0.75 = 1.75.
		EnemyHPStart = KjUser.CurrentQuest.enemy_hp_start;
        EnemyAtkStart = KjUser.CurrentQuest.enemy_atk_start;
        DebugHelper.Log("LoadRun stageid = " + KjUser.CurrentQuest.CurrentStageId);
		
        LevelMapList.Clear();
		
		// Tutorial maps return early, so they skip both the shuffle and the fallback and keep
		// their listed order.
		if (TutorialManager.IsInTutorialMode)
		{
			foreach (string mapToLoad in RunnerConstants.LevelTexturesTutorial)
				AddLevelToList(mapToLoad);

			return;
		}

		if (KjUser.IsFreeRun())
		{
			// Free run, base maps
			EnemyHPStart +=  KjUser.CurrentQuest.enemy_hp_start * (0.25f * StageTheme.Instance.totalLevelIndex);
			EnemyAtkStart += KjUser.CurrentQuest.enemy_atk_start * (0.25f * StageTheme.Instance.totalLevelIndex);

			// Every tenth level (10, 20, …), but not level 0, uses the stage's own maps. Other
			// levels load a whole folder by index: 0–1 easy, 2–3 normal, 4 and above hard.
			if (StageTheme.Instance.totalLevelIndex > 0 && StageTheme.Instance.totalLevelIndex % 10 == 0)
		    {
		    	for (int i = 0; i < KjUser.CurrentQuest.CurrentStage.Maps.Count; i++)
		        	AddLevelToList(KjUser.CurrentQuest.CurrentStage.Maps[i].Name);
		    }
			else
			{
				string strFolder = "MapsEasy_Game/";
				if (StageTheme.Instance.totalLevelIndex >= 4)
					strFolder = "MapsHard_Game/";
				else if (StageTheme.Instance.totalLevelIndex >= 2)
					strFolder = "MapsNormal_Game/";

				// Now take all the maps from the current folder
				Texture2D[] textures = AssetLoader.LoadAllAssets<Texture2D>(string.Empty + strFolder, true);

				foreach (Texture2D textureFile in textures)
					AddLevelToList(textureFile);
			}
		}
		else
		{
			// adventur mode
			for (int i = 0; i < KjUser.CurrentQuest.CurrentStage.Maps.Count; i++)
				AddLevelToList(KjUser.CurrentQuest.CurrentStage.Maps[i].Name);
		}

        // Rebuilds the list by drawing a random remaining entry each pass. The integer Range
        // excludes its maximum, so the index always stays within tmpList.
        if (KjUser.CurrentQuest.CurrentStage.is_sequential == false)//Mélanger l'ordre des maps dans la liste
        {
            List<Texture2D> tmpList = new List<Texture2D>(LevelMapList);
            LevelMapList.Clear();

            while (tmpList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, tmpList.Count);
                AddLevelToList(tmpList[index]);
                tmpList.RemoveAt(index);
            }
        }

		// Fallback in case of missing level, load the default free run maps.
		if (LevelMapList.Count <= 0)
		{
			DebugHelper.Log("No bitmap loaded from database ! loading default freerun maps...");
			// The fallback also marks the stage as non-sequential; this is set again on each pass.
			foreach (string mapToLoad in RunnerConstants.LevelTexturesFreeRun)
			{
				KjUser.CurrentQuest.CurrentStage.is_sequential = false;
				AddLevelToList(mapToLoad);
			}
		}
    }

	static void AddLevelToList(Texture2D textureFile)
	{
		LevelMapList.Add(textureFile);
	}

	/// <summary>
	/// Null or empty names are ignored. A name without '/' gets a folder from its first letter,
	/// case-insensitively: "hard01" loads "MapsHard_Game/hard01", and an unknown letter uses the
	/// generic folder. Names containing '/' are used as given.
	/// </summary>
	static void AddLevelToList(string fileName)
	{	
		if (string.IsNullOrEmpty(fileName))
			return;

		string folder = string.Empty;

		if (false == fileName.Contains("/"))
		{
			if (fileName.StartsWith("e", System.StringComparison.InvariantCultureIgnoreCase))
				folder = "MapsEasy_Game/";
			else if (fileName.StartsWith("n", System.StringComparison.InvariantCultureIgnoreCase))
				folder = "MapsNormal_Game/";
			else if (fileName.StartsWith("h", System.StringComparison.InvariantCultureIgnoreCase))
				folder = "MapsHard_Game/";
			else
			{
				folder = "MapsGeneric_Game/";
				Debug.LogWarning("Trying to load level file without subfolder : " + fileName);
			}
		}

		Texture2D loadedTexture = AssetLoader.LoadAsset(string.Empty + folder + fileName, true) as Texture2D;

		// A texture that fails to load is only logged, so the list can hold fewer maps than the
		// stage names.
		if (null == loadedTexture)
		{
			DebugHelper.Log("No map texture with name : " + fileName);
			return;
		}

		DebugHelper.Log("Add level to list : " + fileName);
		AddLevelToList(loadedTexture);
	}
}
