/*
 * Keeps local copies of the game's data tables in PlayerPrefs, refreshing each one only when the
 * server reports a newer version. DownloadJsonData first fetches the version list into
 * versionInfo, then walks the tables in a fixed order. OneStepRoutine compares versions through
 * getVersion and stores the encrypted response with its version, while card data is paged in
 * blocks of 200 ids. The Get methods later decrypt the stored strings and return the JSON entry
 * they hold.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class DownloadGameData : MonoBehaviour
{
    #region Constant (File Path)

    /// <summary>
    /// These are the PlayerPrefs keys for the encrypted table JSON and also the names looked up in
    /// versionInfo; card data adds a page number, as in Card_Data1.
    /// </summary>
    const string SETTING_DATA = "Setting_Data";
    const string ITEM_DATA = "Item_Data";
    const string ENEMY_DATA = "Enemy_Data";
    const string STAGE_DATA = "Stage_Data";
    const string CARD_DATA = "Card_Data";
    const string OBSTACLE_DATA = "Obstacle_Data";

    const string ITEM_SPAWN_DATA = "Item_Spawn_Data";
    const string ENEMY_SPAWN_DATA = "Enemy_Spawn_Data";
    const string PLAYER_EXP_DATA = "Player_Exp_Data";
    const string MIGI_EXP_DATA = "Migi_Exp_Data";
    const string OBSTACLE_SPAWN_DATA = "Obstacle_Spawn_Data";
    const string TREASURE_SPAWN_DATA = "Treasure_Spawn_Data";
    const string DIALOGUE_DATA = "Dialogue_Data";
    const string CARD_EXP_DATA = "Card_Exp_Data";

    #endregion

    #region Constant (Version)

    /// <summary>
    /// These are PlayerPrefs int keys holding the version of each stored table; GetInt returns 0
    /// while a key is unset.
    /// </summary>
    const string SETTING_DATA_VERSION = "Setting_Data_Version";
    const string ITEM_DATA_VERSION = "Item_Data_Version";
    const string ITEM_SPAWN_DATA_VERSION = "Item_Spawn_Data_Version";
    const string ENEMY_DATA_VERSION = "Enemy_Data_Version";
    const string STAGE_DATA_VERSION = "Stage_Data_Version";
    const string CARD_DATA_VERSION = "Card_Data_Version";
    const string OBSTACLE_DATA_VERSION = "Obstacle_Data_Version";

    const string ENEMY_SPAWN_DATA_VERSION = "Enemy_Spawn_Data_Version";
    const string PLAYER_EXP_DATA_VERSION = "Player_Exp_Data_Version";
    const string OBSTACLE_SPAWN_DATA_VERSION = "Obstacle_Spawn_Data_Version";
    const string MIGI_EXP_DATA_VERSION = "Migi_Exp_Data_Version";
    const string TREASURE_SPAWN_DATA_VERSION = "Treasure_Spawn_Data_Version";
    const string DIALOGUE_DATA_VERSION = "Dialogue_Data_Version";
    const string CARD_EXP_DATA_VERSION = "Card_Exp_Data_Version";

    #endregion

    #region Static variables

    /// <summary>
    /// Maps a table name to that table's row from the version list, keyed by each row's name field.
    /// It stays null until the list has been fetched.
    /// </summary>
    static Dictionary<string, Dictionary<string, string>> versionInfo;

    #endregion

    #region Special Get Methods

    // A table that is not stored (offline first run, failed download) reads as an empty list.

    public static string GetSettingJSONData()
    {
        // Decrypts the stored string and takes its entry; PlayerPrefs.GetString returns an empty
        // string when the key is missing.
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(SETTING_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetItemJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(ITEM_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetItemSpawnJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(ITEM_SPAWN_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    /// <summary>
    /// Pages start at 1: the first block (ids 1 to 200) is stored as Card_Data1, the next as
    /// Card_Data2.
    /// </summary>
    public static string GetCardJSONData(int page)
    {
        string tempJSON = PlayerPrefs.GetString(CARD_DATA + page);

        // A missing page returns the empty string rather than "[]", so the absence of a page is
        // told apart from an empty one.
        if (string.IsNullOrEmpty(tempJSON))
        {
            return tempJSON;
        }

        tempJSON = NorvaNoServer.DecryptRJ256(tempJSON);

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetEnemyJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(ENEMY_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetEnemySpawnJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(ENEMY_SPAWN_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetStageJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(STAGE_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetObstacleJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(OBSTACLE_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetObstacleSpawnJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(OBSTACLE_SPAWN_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetPlayerExpJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(PLAYER_EXP_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetMigiExpJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(MIGI_EXP_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetTreasureSpawnJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(TREASURE_SPAWN_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetDialogueJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(DIALOGUE_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    public static string GetCardExpJSONData()
    {
        string tempJSON = NorvaNoServer.DecryptRJ256(PlayerPrefs.GetString(CARD_EXP_DATA));

        return NorvaNoServer.GetEntryFromJson(tempJSON, false)?.ToString() ?? "[]";
    }

    #endregion

    #region Download JSON data

    /// <summary>
    /// Returns the server version of table name, read from the version field of its versionInfo
    /// row.
    /// </summary>
    private static int getVersion(string name)
    {
        // Offline, or without the server's version of this table (the version list did not
        // arrive or lacks it), -1 is never above a stored version (0 when unset), so it is not
        // downloaded.
        if (KjUser.OfflineMode || versionInfo == null || !versionInfo.ContainsKey(name))
            return -1;

        // Throws if the version is not an integer.
        var candidate = versionInfo[name];
        // A row without a version field throws KeyNotFoundException.
        var ver = int.Parse(candidate["version"]);

        DebugHelper.Log("getVersion: " + name + ": " + ver);

        return ver;
    }

    /// <summary>
    /// name is both the PlayerPrefs key for the data and the versionInfo key; vname holds the
    /// stored version.
    /// </summary>
    private static IEnumerator OneStepRoutine(string name, string vname, KjUser.NetworkAPI api)
    {
        // Downloads only when the server version is above the stored one. Server 3 over stored 2
        // downloads, and server 3 over stored 3 skips. With nothing stored (0), any server version
        // from 1 up downloads.
        var ver = getVersion(name);
        if (ver > PlayerPrefs.GetInt(vname))
        {
            // Runs on the KjUser singleton and is awaited, so tables are fetched one at a time.
            yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
                KjUser.CallAPIRoutine(api, (encryptjson) =>
                {
                    // The response is stored still encrypted, and the Get methods decrypt it on
                    // each read. Data and version are written in the same callback, so a version
                    // is only recorded together with its data.
                    PlayerPrefs.SetString(name, encryptjson);
                    PlayerPrefs.SetInt(vname, ver);
                }, false)
            );

        }
    }

    /// <summary>
    /// Each step is awaited, so requests go out strictly one after another in this order.
    /// </summary>
    public static IEnumerator DownloadJsonData()
    {
        DebugHelper.Log("Downloading Data files versions");

        // Offline, versionInfo is left as it is, and getVersion returns -1 anyway, so every step
        // below skips its download.
        if (!KjUser.OfflineMode)
        {
            yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
                KjUser.CallAPIRoutine(NorvaNoServerKJ.DataDownload, (json) =>
                {
                    // Replaces the whole map. This has to finish before any getVersion call below,
                    // which is why it is awaited first.
                    versionInfo = ReadJsonFromFile.GetListofDictionaryFromJson(NorvaNoServer.GetEntryFromJson(json, false).ToString(), "name", null);
                }, true)
            );
        }

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(SETTING_DATA, SETTING_DATA_VERSION, NorvaNoServerKJ.GetSetting)
        );

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(ITEM_DATA, ITEM_DATA_VERSION, NorvaNoServerKJ.GetItemList)
        );

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(ITEM_SPAWN_DATA, ITEM_SPAWN_DATA_VERSION, NorvaNoServerKJ.GetItemSpawnData)
        );

        // Cards are fetched in pages of 200 ids until the server reports a count of 0.
        var cardDataVersion = getVersion(CARD_DATA);
        if (cardDataVersion > PlayerPrefs.GetInt(CARD_DATA_VERSION))
        {
            DebugHelper.Log("Downloading Card data..");

            // count starts at 1 only to enter the loop; min and max move up by diff after each
            // non-empty page.
            var count = 1;
            var min = 1;
            var max = 200;
            var diff = 200;
            // Each pass waits for its request to finish before checking count again.
            while (count > 0)
            {
                yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
                    KjUser.CallAPIRoutine(
                        () => NorvaNoServerKJ.GetCardList(min, max),
                        (enjson) =>
                        {
                            string json = NorvaNoServer.DecryptRJ256(enjson);
                            // count is read from the decrypted reply, while the stored copy stays
                            // encrypted; a non-integer count throws.
                            count = int.Parse(NorvaNoServer.GetKeyFromJson(json, "count"));

                            if (count > 0)
                            {
                                // max is always a multiple of diff, so max / diff is the page
                                // number: max 200 gives 1, and max 400 gives 2.
                                string name = CARD_DATA + ((max) / diff).ToString();
                                // Each page is stored encrypted under its own key, overwriting any
                                // page with the same number.
                                PlayerPrefs.SetString(name, enjson);

                                min = min + diff;
                                max = max + diff;
                            }
                            else
                            {
                                // Pages left from a longer earlier list are dropped, as the
                                // reader goes on until a page is missing.
                                for (int page = max / diff; PlayerPrefs.HasKey(CARD_DATA + page); page++)
                                    PlayerPrefs.DeleteKey(CARD_DATA + page);
                                // The version is saved only after the empty page arrives. An
                                // interrupted download therefore leaves the old version in place
                                // and starts over from page 1 next time.
                                PlayerPrefs.SetInt(CARD_DATA_VERSION, cardDataVersion);
                                // Set back to 0 whenever a complete new card set has been stored.
                                PlayerPrefs.SetInt("CARD_DATA_INITIALIZED", 0);
                            }

                        },
                        false)
                );
            }
        }

        // The remaining tables follow the same single-request version check as the first three.
        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(ENEMY_DATA, ENEMY_DATA_VERSION, NorvaNoServerKJ.GetEnemyData)
        );

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(ENEMY_SPAWN_DATA, ENEMY_SPAWN_DATA_VERSION, NorvaNoServerKJ.GetEnemySpawnData)
        );

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(STAGE_DATA, STAGE_DATA_VERSION, NorvaNoServerKJ.GetStages)
        );

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(OBSTACLE_DATA, OBSTACLE_DATA_VERSION, NorvaNoServerKJ.GetObstacleData)
        );

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(OBSTACLE_SPAWN_DATA, OBSTACLE_SPAWN_DATA_VERSION, NorvaNoServerKJ.GetObstacleSpawnData)
        );

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(PLAYER_EXP_DATA, PLAYER_EXP_DATA_VERSION, () => NorvaNoServerKJ.GetPlayerExpData())
        );

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(MIGI_EXP_DATA, MIGI_EXP_DATA_VERSION, () => NorvaNoServerKJ.GetMigiExpData())
        );

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(TREASURE_SPAWN_DATA, TREASURE_SPAWN_DATA_VERSION, NorvaNoServerKJ.GetTreasureSpawnData)
        );

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(DIALOGUE_DATA, DIALOGUE_DATA_VERSION, NorvaNoServerKJ.GetDialogue)
        );

        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
            OneStepRoutine(CARD_EXP_DATA, CARD_EXP_DATA_VERSION, () => NorvaNoServerKJ.GetCardExpData())
        );
    }

    #endregion


}
