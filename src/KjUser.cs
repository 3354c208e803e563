using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

/// <summary>
/// The player's session and the game-server calls. Its coroutines run on the singleton object,
/// which lives across scenes.
/// </summary>
public class KjUser : Common.MonoSingleton<KjUser>
{
	public delegate WWW NetworkAPI();

	private const int MaintenanceCode = 100;

	public static BaseUser User;
	public static bool OfflineMode;
	// The tutorial turns the error dialog off while it runs.
	public static bool ShowDialogInNetworkError = true;
	// True during the player's first run through the opening story: the main menu then skips its
	// start-up, and the story's end clears it.
	public static bool FirstPlay;

	// The master data, read by ReadJsonFromFile.Read: each row keyed by its primary field, then
	// column name to value.
	public static Dictionary<string, Dictionary<string, string>> Settings;
	public static Dictionary<string, Dictionary<string, string>> Stages;
	public static Dictionary<string, Dictionary<string, string>> Cards;
	public static Dictionary<string, Dictionary<string, string>> Items;
	public static Dictionary<string, Dictionary<string, string>> ItemSpawns;
	public static Dictionary<string, Dictionary<string, string>> Enemies;
	public static Dictionary<string, Dictionary<string, string>> EnemySpawns;
	public static Dictionary<string, Dictionary<string, string>> Obstacles;
	public static Dictionary<string, Dictionary<string, string>> ObstacleSpawns;
	public static Dictionary<string, Dictionary<string, string>> PlayerExps;
	public static Dictionary<string, Dictionary<string, string>> MigiExps;
	public static Dictionary<string, Dictionary<string, string>> TreasureSpawn;
	public static Dictionary<string, Dictionary<string, string>> Dialogues;
	public static Dictionary<string, Dictionary<string, string>> CardExps;

	public static string GetSettingValue(string key)
	{
		return Settings[key]["value"];
	}

	/// <summary>
	/// Downloads the master data that is newer on the server, loads the user, and then reads the
	/// tables. Without a user (maintenance) the tables are left unread.
	/// </summary>
	public static IEnumerator InitRoutine()
	{
		yield return instance.StartCoroutine(DownloadGameData.DownloadJsonData());
		yield return instance.StartCoroutine(LoadRoutine());
		if (User != null)
		{
			ReadJsonFromFile.Read();
		}
	}

	/// <summary>
	/// Loads the user again from the server.
	/// </summary>
	public static IEnumerator LoadRoutine()
	{
		yield return instance.StartCoroutine(CallAPIRoutine(NorvaNoServerKJ.Load, (string json) => User = BaseUser.JsonToObject(json)));
	}

	/// <summary>
	/// Calls the API once, and runs onMaintenanceOver when the server answers with a code other
	/// than maintenance.
	/// </summary>
	public static IEnumerator CheckMaintenanceRoutine(NetworkAPI api, Action onMaintenanceOver)
	{
		WWW www = api();
		yield return www;
		if (www.error == null && NorvaNoServer.GetKeyFromJson(NorvaNoServer.DecryptRJ256(www.text), "code") != MaintenanceCode.ToString())
		{
			onMaintenanceOver();
		}
	}

	// The status bar shows the user; it comes with the main menu, so there is nothing to show yet.
	public static void RefreshStatus()
	{
	}

	/// <summary>
	/// Calls the API and hands the reply to onSuccess: the decrypted JSON, or the raw text when
	/// decrypt is false.
	/// </summary>
	public static IEnumerator CallAPIRoutine(NetworkAPI api, Action<string> onSuccess, bool decrypt = true)
	{
		WWW reply = null;
		yield return instance.StartCoroutine(CallAPIRoutine(api, (WWW www) => reply = www));
		if (reply != null && onSuccess != null)
		{
			onSuccess(decrypt ? NorvaNoServer.DecryptRJ256(reply.text) : reply.text);
		}
	}

	/// <summary>
	/// Calls the API until it answers. A network error shows the error dialog, whose OK calls again;
	/// with the dialog turned off the call ends without an answer. Code 100 opens the maintenance
	/// screen. Any other answer, result false included, goes to onSuccess, and the request is no
	/// longer kept for replay.
	/// </summary>
	public static IEnumerator CallAPIRoutine(NetworkAPI api, Action<WWW> onSuccess)
	{
		while (true)
		{
			WWW www = api();
			yield return www;

			if (www.error == null)
			{
				string json = NorvaNoServer.DecryptRJ256(www.text);
				if (!string.IsNullOrEmpty(json) && NorvaNoServer.GetKeyFromJson(json, "code") == MaintenanceCode.ToString())
				{
					DebugHelper.Log("CallAPIRoutine: maintenance");
					Maintenance.Show();
					yield break;
				}
				yield return instance.StartCoroutine(NorvaNoAPIRecover.RemoveRequest(www));
				if (onSuccess != null)
				{
					onSuccess(www);
				}
				yield break;
			}

			DebugHelper.Log("CallAPIRoutine: " + www.error);
			if (!ShowDialogInNetworkError)
			{
				yield break;
			}

			bool answered = false;
			KjConfirmDialog dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
			dialog.Title = Localization.instance.Get("Common_Dialog_Title");
			dialog.Content = Localization.instance.Get(NxWWW.GetErrorCode(www.error));
			dialog.Confirmd = () => answered = true;
			while (!answered)
			{
				yield return null;
			}
		}
	}
}
